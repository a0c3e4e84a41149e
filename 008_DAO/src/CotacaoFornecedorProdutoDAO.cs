using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using System.Windows.Forms;
using POJOS;

namespace DAO
{
   /// <summary>
   /// Data access for CotacaoFornecedorProduto, plus quote-result queries. It keeps no state
   /// besides the connection.
   /// </summary>
   public class CotacaoFornecedorProdutoDAO:IDao<CotacaoFornecedorProduto>
    {
        private SqlConnection _connection;
        private string sSqlPadrao = "SELECT a.cotacao_fornecedor_id, " +
                             " a.produto_id, " +
                             " pp.ean_principal , " +
                              " pp.nome_produto, " +
                              " a.preco_custo, " +
                              " b.fornecedor_id, " +
                              " P.nome_pessoa, " +
                              " b.cotacao_id" +
                        " FROM cotacao_fornecedor_produto a (NOLOCK) " +

                        " INNER JOIN cotacao_fornecedor b (NOLOCK) " +
                        " on a.cotacao_fornecedor_id = b.cotacao_fornecedor_id " +

                        " INNER JOIN produto pp (NOLOCK) " +
                        " on pp.produto_id = a.produto_id " +

                        " INNER JOIN pessoa p (NOLOCK) " +
                        " on p.pessoa_id = b.fornecedor_id ";

        public  CotacaoFornecedorProdutoDAO(SqlConnection connection)
        {
           _connection = connection; 
        }
        /// <summary>
        /// Inserts one price row and writes the new identity into
        /// model.cotacao_fornecedor_produto_id. It works the same way as the other InserirRegistro
        /// methods that take a transaction.
        /// </summary>
        public CotacaoFornecedorProduto InserirRegistro(CotacaoFornecedorProduto model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // SCOPE_IDENTITY() in the same batch yields the identity made by this INSERT.
                    // That value comes back through the @id output parameter.
                    cmd.CommandText = "INSERT INTO cotacao_fornecedor_produto" +
                                        "(cotacao_fornecedor_id, " +
                                        "produto_id, preco_custo)" +
                                      " VALUES(" +
                                          "@cotacao_fornecedor_id, " +
                                          "@produto_id, " +
                                          "@preco_custo" +
                                      ") SET @id = SCOPE_IDENTITY()";
            cmd.Parameters.Add("@cotacao_fornecedor_id", SqlDbType.Int).Value = model.cotacao_fornecedor_id;
            cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
            // preco_custo is sent as Decimal. No precision or scale is set here, so the column
            // definition governs rounding on the server.
            cmd.Parameters.Add("@preco_custo", SqlDbType.Decimal).Value = model.preco_custo;
            cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    // A connection with a pending transaction requires the command to carry it. A
                    // null tran runs the insert outside any transaction.
                    if (tran != null)
                    {
                        cmd.Transaction = tran;
                    }
                    cmd.ExecuteNonQuery();
            // Example: a new row with identity 312 leaves model.cotacao_fornecedor_produto_id at
            // 312, and the same model is returned.
            model.cotacao_fornecedor_produto_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
        }
            }
            catch (Exception error)
            {
                MsgErroException.GeraMsgException("Metodo : ANPDAO.InserirRegistro\n Erro :" + error.Message);
        throw error;
            }
        return model;
    }
        /// <summary>
        /// Changes only preco_custo, found by cotacao_fornecedor_produto_id. The supplier, product
        /// and quote links stay as they are. If the id matches nothing, nothing changes and no
        /// error is raised.
        /// </summary>
        public void AtualizarRegistro(CotacaoFornecedorProduto model)
        {
        try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = " UPDATE cotacao_fornecedor_produto " +
                                     "  SET preco_custo = @preco_custo " +
                                   "WHERE cotacao_fornecedor_produto_id = @cotacao_fornecedor_produto_id";

                    cmd.Parameters.Add("@cotacao_fornecedor_produto_id", SqlDbType.Int).Value = model.cotacao_fornecedor_produto_id;
                    cmd.Parameters.Add("@preco_custo", SqlDbType.Decimal).Value = model.preco_custo;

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
        /// Deletes by model.cotacao_fornecedor_produto_id. Returns true when a row was removed and
        /// false when none matched.
        /// </summary>
        public bool ExcluirRegistro(CotacaoFornecedorProduto model)
        {
            bool resp = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM cotacao_fornecedor_produto WHERE cotacao_fornecedor_produto_id=@Id";

                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = model.cotacao_fornecedor_produto_id;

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
        /// Keys[0] is the cotacao_id and Keys[1] is the fornecedor_id, so fewer than two keys
        /// throws IndexOutOfRangeException. Because the base query starts from price rows, a
        /// supplier with no prices in that quote gives null.
        /// </summary>
        public CotacaoFornecedorProduto LocalizarRegistro(params object[] Keys)
        {
            CotacaoFornecedorProduto CotacaoFornecedorProduto = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE b.cotacao_id=@Id AND b.fornecedor_id=@FornecedorId";

                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    cmd.Parameters.Add("@FornecedorId", SqlDbType.Int).Value = Keys[1];

                    using (var leitura = cmd.ExecuteReader())
                    {
                        if (leitura.HasRows)
                        {
                            CotacaoFornecedorProduto = new CotacaoFornecedorProduto();

                            leitura.Read();

                            // Only cotacao_fornecedor_id is filled, from the first matching row.
                            // The other properties keep their defaults.
                            CotacaoFornecedorProduto.cotacao_fornecedor_id = leitura.GetInt32(0);

                        }
                    }
                }
            }
            catch (Exception error)
            {
                throw error;
            }
            return CotacaoFornecedorProduto;
        }
        public List<CotacaoFornecedorProduto> ListaTodosRegistros(CotacaoFornecedorProduto model)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// cWHERE is concatenated right after the base query, so it must start with its own
        /// keyword, for example " WHERE b.cotacao_id = 5". An empty string lists all rows. A null
        /// also gives the bare query, because string concatenation treats null as empty. This is a
        /// lazy iterator, so the SQL runs when enumeration begins.
        /// </summary>
        public IEnumerable<CotacaoFornecedorProduto> TodosRegistros(string cWHERE)
        {
                using (var command = _connection.CreateCommand())
                {

                    command.CommandType = CommandType.Text;
                    if (cWHERE == "")
                    {
                        command.CommandText = sSqlPadrao;
                    }
                    else
                    {
                        command.CommandText = sSqlPadrao + cWHERE;
                    }
                    // Executa consulta 
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // ean, nome_produto and nome_pessoa are read with GetString, so a NULL
                            // in any of them throws. preco_custo must be a decimal column.
                            yield return new CotacaoFornecedorProduto()
                            {
                                cotacao_fornecedor_id = reader.GetInt32(0),
                                produto_id = reader.GetInt32(1),
                                ean = reader.GetString(2),
                                nome_produto = reader.GetString(3),
                                preco_custo = reader.GetDecimal(4),
                                fornecedor_id = reader.GetInt32(5),
                                nome_pessoa = reader.GetString(6),
                                cotacao_id = reader.GetInt32(7)
                            };
                        }
                    };
                };
        }

        /// <summary>
        /// Yields one CotacaoResultado per product line of the quote, ordered by produto_id. Each
        /// result carries the lowest price above zero any supplier offered in that quote, and the
        /// cotacao_fornecedor_id of a supplier offering it. Both values are 0 when no supplier
        /// priced the product above zero.
        /// </summary>
        public IEnumerable<CotacaoResultado> Resultado(int idCotacao) {
           
            // Example: product 10 is offered at 0, 12.50 and 11.90. Zero is excluded by
            // preco_custo > 0, so the minimum is 11.90, and the second subquery returns the row id
            // of the offer at 11.90. If two suppliers tie at the minimum, TOP 1 has no ORDER BY,
            // so which id comes back is not fixed. DISTINCT removes repeated identical product
            // lines. idCotacao is written into the text in four places.
            string ssql = "SELECT DISTINCT CP.produto_id , " +
                        "      CP.quantidade, " +
                        "      P.unidade_medida_id, " +
                        "      P.ean_principal , " +
                        "      P.nome_produto," +
                        "    ISNULL((select min(b.preco_custo) " +
                        "			 from cotacao_fornecedor_produto b (nolock) " +
                        "               INNER JOIN cotacao_fornecedor CF2(NOLOCK) ON(CF2.cotacao_fornecedor_id = b.cotacao_fornecedor_id) " +
                        "             WHERE b.preco_custo > 0 and b.produto_id = CP.produto_id " +
                        "			  AND CF2.cotacao_id = " + idCotacao.ToString() + "),0), " +
                        "    ISNULL((select top 1 c.cotacao_fornecedor_id " +
                        "	    from cotacao_fornecedor_produto c (nolock) " +
                        "            INNER JOIN cotacao_fornecedor CF2(NOLOCK) ON(CF2.cotacao_fornecedor_id = c.cotacao_fornecedor_id) " +
                        "            WHERE c.produto_id = CP.produto_id " +
                        "			 AND CF2.cotacao_id = " + idCotacao.ToString() + " " +
                        "			 and c.preco_custo = " +
                        "						(select min(b.preco_custo)  " +
                        "						from cotacao_fornecedor_produto b (nolock) " +
                        "                        INNER JOIN cotacao_fornecedor CF2(NOLOCK) ON(CF2.cotacao_fornecedor_id = b.cotacao_fornecedor_id) " +
                        "						WHERE b.preco_custo > 0 and CF2.cotacao_id = " + idCotacao.ToString() + " AND b.produto_id = CP.produto_id)),0) " +
                        "   FROM cotacao_produto CP (NOLOCK) " +
                        "   INNER JOIN produto P(NOLOCK) ON(P.produto_id = CP.produto_id) " +
                        "   WHERE CP.cotacao_id = " + idCotacao.ToString()+" order by CP.produto_id";
 
                // Iterator: the query runs and the reader stays open only while the caller
                // enumerates.
                using (var command = _connection.CreateCommand())
                {

                    command.CommandType = CommandType.Text;
                   
                        command.CommandText = ssql;
                    
                    // Executa consulta 
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Column 5 is the decimal minimum price, defaulted by ISNULL. Column 6
                            // is the int supplier row id, also defaulted to 0. fornecedor_id and
                            // nome_pessoa are not set here, and RetornaFornecedorCotacao can
                            // supply them from that row id.
                            yield return new CotacaoResultado()
                            {
                                produto_id = reader.GetInt32(0),
                                quantidade = reader.GetDecimal(1),
                                unidade_medida_id = reader.GetInt32(2),
                                ean = reader.GetString(3),
                                nome_produto = reader.GetString(4),
                                preco_custo = reader.GetDecimal(5),
                                cotacao_fornecedor_id = reader.GetInt32(6)
                            };
                        }
                    };
                };
        }

        /// <summary>
        /// Finds the supplier id and name for a cotacao_fornecedor row. It goes through
        /// cotacao_fornecedor_produto, so it returns null when that supplier row has no price rows
        /// yet. With several price rows, the first is read, and all of them carry the same
        /// supplier.
        /// </summary>
        public CotacaoResultado RetornaFornecedorCotacao(int cotacao_fornecedor_id)
        {
            CotacaoResultado CotacaoResultado = null;
            string ssql = "SELECT b.fornecedor_id, p.nome_pessoa " +
                        "from cotacao_fornecedor_produto a (nolock) " +

                        "INNER JOIN cotacao_fornecedor b (nolock) ON a.cotacao_fornecedor_id = b.cotacao_fornecedor_id " +
                        "INNER JOIN pessoa p ON b.fornecedor_id = p.pessoa_id ";

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = ssql + " WHERE a.cotacao_fornecedor_id=@Id";

                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = cotacao_fornecedor_id;

                    using (var leitura = cmd.ExecuteReader())
                    {
                        if (leitura.HasRows)
                        {
                            CotacaoResultado = new CotacaoResultado();

                            leitura.Read();

                            CotacaoResultado.fornecedor_id = leitura.GetInt32(0);
                            CotacaoResultado.nome_pessoa = leitura.GetString(1);
                        }
                    }
                }
            }
            catch (Exception error)
            {
                throw error;
            }
            return CotacaoResultado;
        }

        /// <summary>
        /// Returns the cotacao_fornecedor_id that links this supplier to this quote, or 0 when none
        /// exists. If several rows match, the first one returned is used.
        /// </summary>
        public int RetornaCotacaoFornecedorId(int cotacao_id, int fornecedor_id)
        {
            int idretorno = 0;

            string ssql = "SELECT cotacao_fornecedor_id from cotacao_fornecedor (nolock) ";
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = ssql + " WHERE fornecedor_id=@Id and cotacao_id=@CotacaId";

                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = fornecedor_id;
                    cmd.Parameters.Add("@CotacaId", SqlDbType.Int).Value = cotacao_id;

                    using (var leitura = cmd.ExecuteReader())
                    {
                        if (leitura.HasRows)
                        {
                            leitura.Read();

                            idretorno = leitura.GetInt32(0);
                        }
                    }
                }
            }
            catch (Exception error)
            {
                throw error;
            }
            return idretorno;
        }

        /// <summary>
        /// Returns the price row id for one product under one supplier row, or 0 when the product
        /// has not been priced there. With duplicates, the first row read wins.
        /// </summary>
        public int RetornaCotacaoFornecedorProdutoId(int cotacao_fornecedor_id, int produto_id)
        {
            int idretorno = 0;

            string ssql = "SELECT cotacao_fornecedor_produto_id from cotacao_fornecedor_produto (nolock) ";
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = ssql + " WHERE cotacao_fornecedor_id=@Id and produto_id=@produto_id";

                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = cotacao_fornecedor_id;
                    cmd.Parameters.Add("@produto_id", SqlDbType.Int).Value = produto_id;

                    using (var leitura = cmd.ExecuteReader())
                    {
                        if (leitura.HasRows)
                        {
                            leitura.Read();

                            idretorno = leitura.GetInt32(0);
                        }
                    }
                }
            }
            catch (Exception error)
            {
                throw error;
            }
            return idretorno;
        }

        public CotacaoFornecedorProduto InserirRegistro(CotacaoFornecedorProduto model)
        {
            throw new NotImplementedException();
        }
    }
}
