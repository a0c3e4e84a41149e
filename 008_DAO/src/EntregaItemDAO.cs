/*
 * Maps entrega_item rows to EntregaItem objects and back through hand-written SQL on one
 * SqlConnection that the caller supplies, opens and closes. Inserts, updates and deletes run
 * through ExecuteNonQuery. The single and bulk reads share the column list in sSqlPadrao and fill
 * objects by column position, so that list and the reader ordinals must change together. Only
 * insert and delete accept a transaction, and getDataTable skips the mapping to return whatever
 * the given SQL selects. Every failure is rethrown to the caller; the insert first also reports it
 * through MsgErroException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using POJOS;

namespace DAO
{
    public class EntregaItemDAO
    {
        /// <summary>
        /// Every method creates its own command from this connection and none of them opens or
        /// closes it, so the ExecuteReader and ExecuteNonQuery calls need it already open.
        /// </summary>
        SqlConnection _connection;
        private string sSqlPadrao = " SELECT entrega_item_id " +
                                    ",  entrega_id" +
                                    ",  quantidade" +
                                    ",  data_entrega" +
                                    ",  observacao" +
                                    ",  status_entrega" +
                                    ",  data_cadastro" +
                                    ",  usuario_cadastro_id" +
                                    ",  data_ultima_alteracao" +
                                    ",  usuario_alteracao_id " +
                                    ",    produto_id   FROM entrega_item";

        public EntregaItemDAO(SqlConnection connection)
        {
            _connection = connection;
        }


        public EntregaItem InserirRegistro(EntregaItem model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // nome_motorista is written here, but sSqlPadrao does not select it, so
                    // objects built by the read methods never receive it from the database.
                    command.CommandText = " INSERT INTO entrega_item" +
                                          "  (entrega_id " +
                                          ",  quantidade " +
                                          ",  data_entrega" +
                                          ",  observacao" +
                                          ",  nome_motorista" +
                                          ",  status_entrega" +
                                          ",  produto_id " +
                                          ",  usuario_cadastro_id " +
                                          ") VALUES " +
                                          " (@entrega_id " +
                                          ",  @quantidade " +
                                          ",  @data_entrega" +
                                          ",  @observacao" +
                                          ",  @nome_motorista" +
                                          ",  @status_entrega" +
                                          ",  @produto_id " +
                                          ",  @usuario_cadastro_id " +
                                          ") SET @id = SCOPE_IDENTITY()";

                    command.Parameters.Add("@entrega_id", SqlDbType.Int).Value = model.entrega_id;
                    command.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    // A null date or driver name becomes SQL NULL, but a null observacao becomes
                    // an empty string. Rows inserted here therefore never hold NULL in observacao,
                    // and the readers' GetString(4) relies on that.
                    command.Parameters.Add("@data_entrega", SqlDbType.DateTime).Value = (object)model.data_entrega ?? DBNull.Value;
                    command.Parameters.Add("@nome_motorista", SqlDbType.NVarChar).Value = (object)model.nome_motorista ?? DBNull.Value;
                    command.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao ?? "";
                    command.Parameters.Add("@status_entrega", SqlDbType.NVarChar).Value = model.status_entrega;
                    command.Parameters.Add("@produto_id", SqlDbType.Int).Value = model.produto_id;
                    command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    // AddWithValue with 0 types @id as Int. Marking it Output lets the value set
                    // by SCOPE_IDENTITY() flow back after execution.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    // With a null Tran the command runs without a transaction. When the caller has
                    // a transaction open on this connection, SqlClient requires it to be attached
                    // here, otherwise execution throws.
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();

                    model.entrega_item_id = Convert.ToInt32(command.Parameters["@id"].Value);

                }
            }
            catch (Exception e)
            {
                // The failure is reported through MsgErroException before the rethrow, so the
                // caller still receives the exception.
                MsgErroException.GeraMsgException("Metodo : EntregaItemDAO.InsereRegistro\n Erro :" + e.Message);
                throw e;

            }
            return model;
        }

        /// <summary>
        /// Overwrites the editable columns of the row matched by model.entrega_item_id, while
        /// produto_id, nome_motorista and the cadastro columns keep their stored values. It takes
        /// no transaction, so it must run while no transaction is pending on the connection. An id
        /// that matches no row updates zero rows and raises no error.
        /// </summary>
        public void AtualizarRegistro(EntregaItem model)
        {
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE entrega_item " +
                                              "   SET entrega_id = @entrega_id, " +
                                              "          quantidade = @quantidade , " +
                                              "         data_entrega = @data_entrega , " +
                                              "         observacao = @observacao , " +
                                              "         status_entrega = @status_entrega , " +
                                              "         data_ultima_alteracao=@DataUltimaAlteracao, " +
                                              "         usuario_alteracao_id=@usuario_alteracao_id  " +
                                              "  WHERE entrega_item_id = @entrega_item_id";

                    command.Parameters.Add("@entrega_id", SqlDbType.Int).Value = model.entrega_id;
                    command.Parameters.Add("@quantidade", SqlDbType.Decimal).Value = model.quantidade;
                    command.Parameters.Add("@data_entrega", SqlDbType.DateTime).Value = (object)model.data_entrega ?? DBNull.Value;
                    command.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao ?? "";
                    command.Parameters.Add("@status_entrega", SqlDbType.NVarChar).Value = model.status_entrega;
                    command.Parameters.Add("@DataUltimaAlteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    command.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    command.Parameters.Add("@entrega_item_id", SqlDbType.Int).Value = model.entrega_item_id;

                    command.ExecuteNonQuery();
                }


            }
            catch (Exception e)
            {

                throw e;

            }
        }

        /// <summary>
        /// Deletes by model.entrega_item_id only. Returns true when at least one row was removed;
        /// an id with no row gives false rather than an exception.
        /// </summary>
        public bool ExcluirRegistro(EntregaItem model, SqlTransaction Tran)
        {
            bool ret = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM entrega_item " +
                                          " WHERE entrega_item_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.entrega_item_id;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;

                    }

                    if (command.ExecuteNonQuery() > 0)
                    {
                        ret = true;
                    }


                }

            }
            catch (Exception e)
            {
                throw e;
            }
            return ret;
        }


        /// <summary>
        /// Looks up one row by the first key, which is bound as an Int parameter. Extra keys are
        /// ignored, and an empty Keys array throws IndexOutOfRangeException. Returns null when no
        /// row matches, otherwise an object filled from the first row.
        /// </summary>
        public EntregaItem LocalizarRegistro(params object[] Keys)
        {
            EntregaItem ret = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao +
                                          " WHERE entrega_item_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows == true)
                        {
                            ret = new EntregaItem();

                            // HasRows only reports that rows exist; Read is still needed to
                            // position the reader on the first row before any Get call.
                            reader.Read();

                            ret.entrega_item_id = reader.GetInt32(0);
                            ret.entrega_id = reader.GetInt32(1);
                            ret.quantidade = reader.GetInt32(2);
                            // Nullable columns are checked with IsDBNull: the dates become null
                            // and usuario_alteracao_id becomes 0, while the remaining Get calls
                            // throw on a NULL value.
                            ret.data_entrega = (reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3));
                            ret.observacao = reader.GetString(4);
                            ret.status_entrega = reader.GetString(5);
                            ret.data_cadastro = (reader.IsDBNull(6) ? (DateTime?)null : reader.GetDateTime(6));
                            ret.usuario_cadastro_id = reader.GetInt32(7);
                            ret.data_ultima_alteracao = (reader.IsDBNull(8) ? (DateTime?)null : reader.GetDateTime(8));
                            ret.usuario_alteracao_id = (reader.IsDBNull(9) ? 0 : reader.GetInt32(9));
                            ret.produto_id = reader.GetInt32(10);


                        }
                    }

                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return ret;
        }


        /// <summary>
        /// Runs the given SQL text as is and returns every result row in a DataTable.
        /// SqlDataAdapter.Fill opens a closed connection itself and closes it again afterwards, so
        /// unlike the other methods this one also works on a closed connection.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sqlConsulta;

                try
                {
                    SqlDataAdapter adapter = new SqlDataAdapter(command);
                    DataTable ret = new DataTable();
                    adapter.Fill(ret);
                    return ret;
                }
                catch (Exception e)
                {
                    throw e;
                }

            }
        }
        /// <summary>
        /// Works as an iterator: no SQL runs until the caller starts enumerating, and the
        /// connection must stay open for the whole enumeration because the reader stays open
        /// between yields. cWHERE is appended directly to sSqlPadrao, so it needs a leading space.
        /// For example, " WHERE entrega_id = 7" gives ...FROM entrega_item WHERE entrega_id = 7. An
        /// empty or null cWHERE selects every row.
        /// </summary>
        public IEnumerable<EntregaItem> TodosRegistros(string cWHERE)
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
                    command.CommandText = sSqlPadrao +
                        cWHERE;
                }


                using (SqlDataReader reader = command.ExecuteReader())
                {

                    while (reader.Read())
                    {
                        var ret = new EntregaItem
                        {

                            entrega_item_id = reader.GetInt32(0),

                            entrega_id = reader.GetInt32(1),

                            quantidade = reader.GetInt32(2),

                            data_entrega = (reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3)),

                            observacao = reader.GetString(4),

                            status_entrega = reader.GetString(5),

                            data_cadastro = (reader.IsDBNull(6) ? (DateTime?)null : reader.GetDateTime(6)),

                            usuario_cadastro_id = reader.GetInt32(7),

                            data_ultima_alteracao = (reader.IsDBNull(8) ? (DateTime?)null : reader.GetDateTime(8)),

                            usuario_alteracao_id = (reader.IsDBNull(9) ? 0 : reader.GetInt32(9)),

                            produto_id = reader.GetInt32(10)
                        };

                        // Each object is handed out as soon as its row is read. If the caller
                        // stops early, disposing the enumerator closes the reader and the command
                        // through the using blocks.
                        yield return ret;
                    }
                }

            }
        }

    }
}
