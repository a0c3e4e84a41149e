using DB;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    public class CstDAO : IDao<Cst>
    {
        private SqlConnection _connection;
        /// <summary>
        /// The text ends at "(NOLOCK)" with no trailing space, so anything appended must begin with
        /// a space, as the lookup's " WHERE" does.
        /// </summary>
        private string sSqlPadrao = "SELECT " +
                                              " cod_cst" +
                                              ", nome_cst" +
                                              ", data_cadastro" +
                                              ",      data_ultima_alteracao" +
                                              ", usuario_cadastro_id" +
                                              ", usuario_alteracao_id" +
                                              ", csosn " +
                                            " FROM cst (NOLOCK)";

        public CstDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// No identity is generated, so the model comes back unchanged. The caller supplies cod_cst
        /// itself, and data_cadastro, data_ultima_alteracao and usuario_alteracao_id come from the
        /// table.
        /// </summary>
        public Cst InserirRegistro(Cst model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "INSERT INTO cst" +
                        "(cod_cst," +
                        "nome_cst , " +
                        "usuario_cadastro_id, " +
                        "csosn )"+
                          " VALUES(" +
                          "  @cod_cst, " +
                          "@nome_cst , " +
                          "@usuario_cadastro_id, " +
                          "@csosn )";

                    cmd.Parameters.Add("@cod_cst", SqlDbType.NVarChar).Value = model.cod_cst;
                    cmd.Parameters.Add("@nome_cst", SqlDbType.NVarChar).Value = model.nome_cst;
                    cmd.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    cmd.Parameters.Add("@csosn", SqlDbType.NVarChar).Value = model.csosn;

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : CstDAO.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// cod_cst appears only in the WHERE clause, so it cannot be changed here; changing a code
        /// takes a delete followed by an insert. Only nome_cst, csosn and the change audit columns
        /// are written.
        /// </summary>
        public void AtualizarRegistro(Cst model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = " UPDATE cst " +
                     "     SET " +
                     "          nome_cst = @nome_cst ," +
                     "          data_ultima_alteracao=@data_ultima_alteracao," +
                     "         usuario_alteracao_id=@usuario_alteracao_id," +
                     "         csosn=@csosn " +
                     "  WHERE cod_cst = @cod_cst";

                    cmd.Parameters.Add("@cod_cst", SqlDbType.NVarChar).Value = model.cod_cst;
                    cmd.Parameters.Add("@nome_cst", SqlDbType.NVarChar).Value = model.nome_cst;
                    cmd.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    cmd.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    cmd.Parameters.Add("@csosn", SqlDbType.NVarChar).Value = model.csosn;

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : CstDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Deletes by cod_cst and returns true when a row was removed, false when the code matched
        /// nothing.
        /// </summary>
        public bool ExcluirRegistro(Cst model)
        {
            bool retorno = false;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM cst " +
                        " WHERE cod_cst=@cod_cst";

                    cmd.Parameters.Add("@cod_cst", SqlDbType.NVarChar).Value = model.cod_cst;

                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        retorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retorno;
        }

        /// <summary>
        /// Keys[0] is sent as NVarChar and compared with cod_cst. Returns null when no row matches.
        /// </summary>
        public Cst LocalizarRegistro(params object[] Keys)
        {
            Cst retorno = null;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE cod_cst=@cod_cst";

                    cmd.Parameters.Add("@cod_cst", SqlDbType.NVarChar).Value = Keys[0];
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            retorno = new Cst();
                            reader.Read();
                            retorno.cod_cst = reader.GetString(0);
                            retorno.nome_cst = reader.GetString(1);
                            retorno.data_cadastro = (System.DateTime?)(reader.IsDBNull(2) ? null : reader.GetDateTime(2));
                            retorno.data_ultima_alteracao = (System.DateTime?)(reader.IsDBNull(3) ? null : reader.GetDateTime(3));
                            // Unlike the two DAOs above, NULLs are replaced with defaults: 0 for
                            // the user ids and "" for csosn. cod_cst and nome_cst must still be
                            // non-NULL.
                            retorno.usuario_cadastro_id = reader.IsDBNull(4) ? 0 : reader.GetInt32(4);
                            retorno.usuario_alteracao_id = reader.IsDBNull(5) ? 0 : reader.GetInt32(5);
                            retorno.csosn = reader.IsDBNull(6) ? "" : reader.GetString(6);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retorno;
        }

        /// <summary>
        /// Runs the given SQL text as is and loads every row into a new DataTable.
        /// SqlDataAdapter.Fill opens a closed connection for the call and closes it again, while an
        /// open connection is left open.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta )
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sqlConsulta;
                try
                {
                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    DataTable dt = new DataTable();
                    da.Fill(dt);
                    return dt;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// The query runs lazily on the first MoveNext and keeps the reader open on the shared
        /// connection until enumeration ends. cWHERE needs a leading space, for example " WHERE
        /// csosn IS NOT NULL". An empty string or null returns every row.
        /// </summary>
        public IEnumerable<Cst> TodosRegistros(string cWHERE)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                if (cWHERE == "")
                {
                    cmd.CommandText = sSqlPadrao;
                }
                else
                {
                    cmd.CommandText = sSqlPadrao + cWHERE;
                }
                
                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // The NULL handling matches LocalizarRegistro, so a row yields the same
                        // Cst from either method.
                        Cst retorno = new Cst
                        {
                            cod_cst = reader.GetString(0),
                            nome_cst = reader.GetString(1),
                            data_cadastro = (System.DateTime?)(reader.IsDBNull(2) ? null : reader.GetDateTime(2)),
                            data_ultima_alteracao = (System.DateTime?)(reader.IsDBNull(3) ? null : reader.GetDateTime(3)),
                            usuario_cadastro_id = reader.IsDBNull(4) ? 0 : reader.GetInt32(4),
                            usuario_alteracao_id = reader.IsDBNull(5) ? 0 : reader.GetInt32(5),
                            csosn = reader.IsDBNull(6) ? "" : reader.GetString(6)
                    };

                        yield return retorno;
                    }
                }
            }
        }
    }
}
