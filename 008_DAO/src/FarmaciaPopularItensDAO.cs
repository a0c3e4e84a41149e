/*
 * Stores and reads farmacia_popular_itens rows, which are tied to a farmacia_popular header
 * through farmacia_popular_id, over a SQL Server connection that the caller supplies. Insert and
 * update take an optional SqlTransaction, so items can be written inside the same transaction as
 * their header. The insert writes the new identity back into the model. Reads share sSqlPadrao and
 * map seven columns by ordinal into POJOS.FarmaciaPopularItens. LocalizarRegistroMedicamento is a
 * separate lookup against the product tables, not a read of item rows.
 */
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    public class FarmaciaPopularItensDAO
    {
        /// <summary>
        /// Shared by every command. It must be open for each call, and this class never closes it.
        /// </summary>
        private SqlConnection _connection;
        /// <summary>
        /// The readers depend on this column order: ordinal 4 is quantidade_prescrita and ordinal 6
        /// is quantidade_solicitada, the reverse of their order in the INSERT list. The trailing
        /// space lets a filter be appended.
        /// </summary>
        private String sSqlPadrao = "SELECT farmacia_popular_itens_id " +
                                    ",         farmacia_popular_id  " +
                                    ",        produto_id " +
                                    ",        preco_venda " +
                                    ",        quantidade_prescrita " +
                                    ",        total_autorizado " +
                                    ",        quantidade_solicitada " +
                                    "    FROM farmacia_popular_itens (NOLOCK) ";




        public FarmaciaPopularItensDAO(SqlConnection connection)
        {

            this._connection = connection;
        }


        /// <summary>
        /// farmacia_popular_id is written as given, linking the item to a header id. When the
        /// header was saved by FarmaciaPopularDAO.InserirRegistro, that id is the value it placed
        /// in its model. total_autorizado is not in the column list.
        /// </summary>
        public POJOS.FarmaciaPopularItens InserirRegistro(POJOS.FarmaciaPopularItens model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "INSERT INTO farmacia_popular_itens" +
                                           "(farmacia_popular_id, produto_id , preco_venda , quantidade_solicitada , quantidade_prescrita " +
                                           " ) " +
                                           " VALUES" +
                                           "(@farmacia_popular_id, @produto_id , @preco_venda , @quantidade_solicitada , @quantidade_prescrita " +
                                           "); SET @id = SCOPE_IDENTITY()";

                    command.Parameters.Add("@farmacia_popular_id", SqlDbType.Int).Value = model.farmacia_popular_id;
                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    // These decimal parameters are added without Precision or Scale, so SqlClient
                    // infers both from each value.
                    command.Parameters.Add("@preco_venda", SqlDbType.Decimal).Value = model.preco_venda;
                    command.Parameters.Add("@quantidade_solicitada", SqlDbType.Decimal).Value = model.quantidade_solicitada;
                    command.Parameters.Add("@quantidade_prescrita", SqlDbType.Decimal).Value = model.quantidade_prescrita; 
                    // Receives SCOPE_IDENTITY() from the same batch; AddWithValue with 0 makes it
                    // an int output parameter.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;


                    // Whenever a transaction is pending on the connection, that transaction must
                    // be passed, which also lets the header and its items commit or roll back
                    // together. Passing null runs the insert on its own.
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();
                    // For example, a new identity of 120 is read back here into
                    // farmacia_popular_itens_id of the returned instance.
                    model.farmacia_popular_itens_id = Convert.ToInt32(command.Parameters["@id"].Value);

                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : FarmaciaPopularItensDAO.InsereRegistro" + "\n Erro :" + ex.Message);
                throw ex;
            }

            return model;
        }
        /// <summary>
        /// Rewrites the header link, product, price, both quantities and usuario_alteracao_id of
        /// one item, matched by farmacia_popular_itens_id. total_autorizado is left as it is. An id
        /// that matches nothing is not reported, because the row count is discarded.
        /// </summary>
        public void AtualizarRegistro(POJOS.FarmaciaPopularItens model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE farmacia_popular_itens " +
                                          "  SET farmacia_popular_id = @farmacia_popular_id," +
                                          "        produto_id = @produto_id, " +
                                          "    preco_venda=@preco_venda, " +
                                          "    quantidade_solicitada=@quantidade_solicitada, " +
                                          "    quantidade_prescrita =@quantidade_prescrita ," +
                                          "  usuario_alteracao_id=@usuario_alteracao_id " +
                                          "  WHERE farmacia_popular_itens_id = @farmacia_popular_itens_id";

                    command.Parameters.Add("@farmacia_popular_id", SqlDbType.Int).Value = model.farmacia_popular_id;
                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    command.Parameters.Add("@preco_venda", SqlDbType.Decimal).Value = model.preco_venda;
                    command.Parameters.Add("@quantidade_solicitada", SqlDbType.Decimal).Value = model.quantidade_solicitada;
                    command.Parameters.Add("@farmacia_popular_itens_id", SqlDbType.Int).Value = model.farmacia_popular_itens_id;
                    command.Parameters.Add("@quantidade_prescrita", SqlDbType.Decimal).Value = model.quantidade_prescrita;
                    command.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;

                    if (Tran != null) { command.Transaction = Tran; }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : FarmaciaPopularItensDAO.AtualizarRegistro" + "\n Erro :" + ex.Message);
                throw ex;
            }

        }

        /// <summary>
        /// Runs without a transaction, so it works only while none is pending on the connection.
        /// Returns true when at least one row was removed.
        /// </summary>
        public bool ExcluirRegistro(POJOS.FarmaciaPopularItens model)
        {
            bool blRetorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM farmacia_popular_itens WHERE farmacia_popular_itens_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.farmacia_popular_itens_id;

                    if (command.ExecuteNonQuery() > 0)
                    {
                        blRetorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return blRetorno;
        }

        /// <summary>
        /// Looks up one item by Keys[0] and returns null when it is absent. No column is checked
        /// for NULL, so a NULL total_autorizado or quantity makes GetDecimal throw.
        /// </summary>
        public FarmaciaPopularItens LocalizarRegistro(params object[] Keys)
        {
            FarmaciaPopularItens vDados = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE farmacia_popular_itens_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (var reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            vDados = new FarmaciaPopularItens();

                            reader.Read();

                            vDados.farmacia_popular_itens_id = reader.GetInt32(0);
                            vDados.farmacia_popular_id = reader.GetInt32(1);
                            vDados.produto_id = reader.GetInt32(2);
                            vDados.preco_venda = reader.GetDecimal(3);
                            vDados.quantidade_prescrita = reader.GetDecimal(4);
                            vDados.total_autorizado = reader.GetDecimal(5);
                            vDados.quantidade_solicitada = reader.GetDecimal(6);

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return vDados;
        }

        /// <summary>
        /// A deferred iterator over the base SELECT plus cWHERE, appended exactly as written; for
        /// example, " WHERE farmacia_popular_id = 9" lists one header's items. The reader stays
        /// open until enumeration ends or the enumerator is disposed, so the connection must stay
        /// open and have no other active reader meanwhile.
        /// </summary>
        public IEnumerable<FarmaciaPopularItens> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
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


                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {


                        yield return new FarmaciaPopularItens()
                        {
                            farmacia_popular_itens_id = reader.GetInt32(0),
                            farmacia_popular_id  = reader.GetInt32(1),
                            produto_id = reader.GetInt32(2),
                            preco_venda = reader.GetDecimal(3),
                            quantidade_prescrita = reader.GetDecimal(4), 
                            total_autorizado = reader.GetDecimal(5),
                            quantidade_solicitada = reader.GetDecimal(6)

                        };
                    }
                }
            }
        }

        /// <summary>
        /// Reads a product's name, main EAN and sale price, but only when produto_medicamento marks
        /// it with farmacia_popular = 'S' and a produto_custo row exists. Otherwise it returns
        /// null. The returned object has only those three fields set, and its ids stay at their
        /// defaults.
        /// </summary>
        public FarmaciaPopularItens LocalizarRegistroMedicamento(  int IdProduto)
        {
            FarmaciaPopularItens vDados = null;

            string sSQL = "SELECT P.nome_produto , p.ean_principal ,  PC.preco_venda " +
                          "  FROM produto P (NOLOCK) " +
                          " INNER JOIN produto_medicamento M (NOLOCK)ON(M.produto_id = P.produto_id) " +
                          " INNER JOIN produto_custo PC (NOLOCK) ON (PC.produto_id = P.produto_id) " +
                          " WHERE P.produto_id = @produto_id AND M.farmacia_popular = 'S' ";

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSQL;
                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = IdProduto;

                    using (var reader = command.ExecuteReader())
                    {
                        // Only the first row is read. If a product has several produto_custo rows,
                        // the price used depends on the order SQL Server returns them in, because
                        // the query has no ORDER BY.
                        if (reader.HasRows)
                        {
                            vDados = new FarmaciaPopularItens();
                            reader.Read();


                            // Unlike the other readers in these classes, every column is
                            // NULL-guarded: NULL text becomes "" and a NULL price becomes 0.
                            vDados.nome_produto = reader.IsDBNull(0) ? "" : reader.GetString(0);
                            vDados.ean_principal = reader.IsDBNull(1) ? "" : reader.GetString(1);
                            vDados.preco_venda = reader.IsDBNull(2) ? 0 : reader.GetDecimal(2);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return vDados;
        }

    }
}
