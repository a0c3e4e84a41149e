/*
 * Stores the product lines of a quote in cotacao_produto: which product, in what quantity and in
 * which unit of measure. The methods share the SqlConnection the caller owns. InserirRegistro can
 * join the caller's transaction and writes back the new identity. AtualizarRegistro and
 * ExcluirRegistro work by cotacao_produto_id, and LocalizarRegistro reads one row back.
 * EnviarJSonProduto streams the rows of caller-supplied SQL as CotacaoProdutoJson objects, filling
 * defaults when the unit name or conversion factor is missing.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using System.Windows.Forms;
using POJOS;

namespace DAO
{
    /// <summary>
    /// Data access for CotacaoProduto through IDao. It keeps no state besides the connection.
    /// </summary>
    public class CotacaoProdutoDAO:IDao<CotacaoProduto>
    {
        /// <summary>
        /// Shared by every command. It is opened, closed and disposed by the caller.
        /// </summary>
        private SqlConnection _connection;
        /// <summary>
        /// Base SELECT with no filter. Its five columns are read by index, in this order, in
        /// LocalizarRegistro.
        /// </summary>
        private string sSqlPadrao = "SELECT cotacao_produto_id, cotacao_id, " +
                                    "produto_id, quantidade, unidade_medida_id " +
                   " FROM cotacao_produto (NOLOCK)";

        public CotacaoProdutoDAO(SqlConnection connection)
        {
           _connection = connection; 
        }
        public CotacaoProduto InserirRegistro(CotacaoProduto model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // The INSERT and SET @id = SCOPE_IDENTITY() run as one batch, so @id receives
                    // the identity of this new row.
                    cmd.CommandText = "INSERT INTO cotacao_produto"+
                                        "(cotacao_id, produto_id, quantidade, unidade_medida_id )"+
                                      " VALUES(" +
                                          "@cotacao_id, " +
                                          "@produto_id " +
                                          ",@quantidade"+
                          ",@unidade_medida_id " +
                                      ") SET @id = SCOPE_IDENTITY()";
            cmd.Parameters.Add("@cotacao_id", SqlDbType.Int).Value = model.cotacao_id;
                    // Named parameters make the order of these Add calls irrelevant to the VALUES
                    // list.
                    cmd.Parameters.Add("@unidade_medida_id", SqlDbType.Int).Value = model.unidade_medida_id;
            cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
            // quantidade is sent as Decimal, so fractional quantities are kept as far as the
            // column's scale allows.
            cmd.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
            // The 0 only gives the output parameter an Int type, and the server replaces it.
            cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    // The command must carry the connection's pending transaction when there is
                    // one. A null tran runs the insert on its own.
                    if (tran != null)
                    {
                        cmd.Transaction = tran;
                    }
                    cmd.ExecuteNonQuery();
                    // Example: identity 88 becomes model.cotacao_produto_id = 88 on the returned
                    // instance.
                    model.cotacao_produto_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }
            }
            catch (Exception error)
            {
                // The error is reported through MsgErroException.GeraMsgException and then
                // rethrown to the caller.
                MsgErroException.GeraMsgException("Metodo : ANPDAO.InserirRegistro\n Erro :" + error.Message);
                throw error;
            }
            return model;
        }
        /// <summary>
        /// Overwrites produto_id, quantidade and unidade_medida_id for the row with
        /// cotacao_produto_id. cotacao_id is not in the SET list, so a line stays in its quote. If
        /// the id matches nothing, nothing changes.
        /// </summary>
        public void AtualizarRegistro(CotacaoProduto model)
        {
        try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = " UPDATE cotacao_produto " +
                                    "    SET produto_id= @produto_id, "+
                                    "          quantidade = @quantidade, "+
                                    "         unidade_medida_id = @unidade_medida_id "+
                                  "  WHERE cotacao_produto_id = @cotacao_produto_id";

                    cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    cmd.Parameters.Add("@unidade_medida_id", SqlDbType.Int).Value = model.unidade_medida_id;
                    cmd.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    cmd.Parameters.Add("@cotacao_produto_id", SqlDbType.Int).Value = model.cotacao_produto_id;

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception error)
            {
                MsgErroException.GeraMsgException("Metodo : ANPDAO.AtualizarRegistro\n Erro :" + error.Message);
                throw error;
            }
        }

        public void Dispose()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Deletes by model.cotacao_produto_id. Returns true when a row was removed, otherwise
        /// false.
        /// </summary>
        public bool ExcluirRegistro(CotacaoProduto model)
        {
            bool resp = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM cotacao_produto WHERE cotacao_produto_id=@Id";

                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = model.cotacao_produto_id;

                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        resp = true;
                    }
                }
            }
            catch (Exception error)
            {
                throw error;
            }
            return resp;
        }

        /// <summary>
        /// Uses Keys[0] as cotacao_produto_id, so an empty Keys array throws. Returns null when no
        /// row matches.
        /// </summary>
        public CotacaoProduto LocalizarRegistro(params object[] Keys)
        {
            CotacaoProduto CotacaoProduto = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE cotacao_produto_id=@Id";

                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (var leitura = cmd.ExecuteReader())
                    {
                        if (leitura.HasRows)
                        {
                            CotacaoProduto = new CotacaoProduto();

                            // Only the first row is read, and HasRows has already confirmed it
                            // exists.
                            leitura.Read();

                            CotacaoProduto.cotacao_produto_id = leitura.GetInt32(0);
                            CotacaoProduto.cotacao_id = leitura.GetInt32(1);
                            CotacaoProduto.produto_id = leitura.GetInt32(2);
                            CotacaoProduto.quantidade = leitura.GetDecimal(3);
                            // A NULL unidade_medida_id becomes 0. quantidade must be a non-NULL
                            // decimal, or GetDecimal throws.
                            CotacaoProduto.unidade_medida_id = (!leitura.IsDBNull(4) ? leitura.GetInt32(4) : 0);
                           
                        }
                    }
                }
            }
            catch (Exception error)
            {
                throw error;
            }
            return CotacaoProduto;
        }
        /// <summary>
        /// Runs the caller's SQL as a lazy iterator. Nothing executes until enumeration, and the
        /// reader holds the connection until the loop ends or the enumerator is disposed.
        /// </summary>
        public IEnumerable<CotacaoProdutoJson> EnviarJSonProduto(string sql)
        {
                using (var command = _connection.CreateCommand())
                {

                    command.CommandType = CommandType.Text;
                    command.CommandText = sql;
                    
                    // Executa consulta 
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // The query must return nine columns in this order: cnpj text,
                            // produto_id, ean, nome_produto, decimal quantity, fornecedor_id,
                            // cotacao_id, unit name and decimal conversion factor. A NULL unit
                            // name becomes "" and a NULL factor becomes 1. NULL in any other
                            // column throws.
                            yield return new CotacaoProdutoJson()
                            {
                                cnpj_fornecedor = reader.GetString(0),               
                                produto_id = reader.GetInt32(1),
                                ean = reader.GetString(2),
                                nome_produto = reader.GetString(3),
                                quantidade = reader.GetDecimal(4),
                                fornecedor_id = reader.GetInt32(5),
                                cotacao_id = reader.GetInt32(6),
                                nome_unidade_medida = (!reader.IsDBNull(7) ? reader.GetString(7) : ""),
                                fator_conversao_entrada = (!reader.IsDBNull(8) ? reader.GetDecimal(8) : 1)
                            };
                        }
                    };
                };
        }

        public List<CotacaoProduto> ListaTodosRegistros(CotacaoProduto model)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<CotacaoProduto> TodosRegistros(string cWHERE)
        {
            throw new NotImplementedException();
        }

        public CotacaoProduto InserirRegistro(CotacaoProduto model)
        {
            throw new NotImplementedException();
        }
    }
}
