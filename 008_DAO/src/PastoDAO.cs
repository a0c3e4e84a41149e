using POJOS;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace DAO
{
    public class PastoDAO : IDao<Pasto>, IDisposable
    {
        private SqlConnection _connection;
        /// <summary>
        /// Ordinals: 0 pasto_id, 1 nome_pasto, 2 tipo, 3 empresa_id, 4 data_cadastro, 5
        /// data_ultima_alteracao, 6 usuario_cadastro_id, 7 usuario_alteracao_id. The NOLOCK hint
        /// reads without shared locks, so results can include rows that are not yet committed.
        /// </summary>
        private string sSqlPadrao = "SELECT pasto_id " +
                                              "        ,nome_pasto " +
                                              "        ,tipo " +
                                              "        ,empresa_id " +
                                              "        ,data_cadastro " +
                                              "        ,data_ultima_alteracao " +
                                              "        ,usuario_cadastro_id " +
                                              "        ,usuario_alteracao_id " +
                                              "     FROM pasto (NOLOCK) ";

        public PastoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// The batch inserts the row and then stores SCOPE_IDENTITY(), which is the identity
        /// generated in this batch's own scope, so ids created by triggers do not leak into it.
        /// data_cadastro and the alteration columns are not written.
        /// </summary>
        public Pasto InserirRegistro(Pasto model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;

                    command.CommandText = "INSERT INTO pasto" +
                        "(nome_pasto,tipo,empresa_id,usuario_cadastro_id )" +
                        "VALUES" +
                        "(@nome_pasto,@tipo,@empresa_id,@usuario_cadastro_id); SET @id = SCOPE_IDENTITY()";

                    command.Parameters.Add("@nome_pasto", System.Data.SqlDbType.NVarChar).Value = model.nome_pasto;
                    command.Parameters.Add("@tipo", System.Data.SqlDbType.NVarChar).Value = model.tipo;
                    command.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = model.empresa_id;
                    command.Parameters.Add("@usuario_cadastro_id", System.Data.SqlDbType.Int).Value = model.usuario_cadastro_id;
                    // AddWithValue with 0 types the parameter as Int, and Output makes SQL Server
                    // write @id back, where it is read after ExecuteNonQuery into model.pasto_id.
                    command.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;

                    command.ExecuteNonQuery();
                    model.pasto_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {

                // The message is built from ex.Message, and the original exception is then
                // rethrown to the caller.
                MsgErroException.GeraMsgException("Metodo : LoteDAO.InserirRegistro\n Erro :" + ex.Message);

                throw ex;
            }

            return model;
        }

        /// <summary>
        /// Rewrites name, tipo, empresa_id and the alteration audit fields of the row matching
        /// model.pasto_id; the creation fields are not touched, and an unmatched id changes nothing
        /// silently.
        /// </summary>
        public void AtualizarRegistro(Pasto model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;

                    command.CommandText = " UPDATE pasto " +
                                      "      SET nome_pasto = @nome_pasto, " +
                                      "          tipo=@tipo, " +
                                      "          empresa_id=@empresa_id, " +
                                      "          data_ultima_alteracao=@data_ultima_alteracao, " +
                                      "          usuario_alteracao_id=@usuario_alteracao_id " +
                                      "   WHERE pasto_id = @pasto_id";

                    command.Parameters.Add("@nome_pasto", System.Data.SqlDbType.NVarChar).Value = model.nome_pasto;
                    command.Parameters.Add("@tipo", System.Data.SqlDbType.NVarChar).Value = model.tipo;
                    command.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = model.empresa_id;
                    command.Parameters.Add("@data_ultima_alteracao", System.Data.SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    command.Parameters.Add("@usuario_alteracao_id", System.Data.SqlDbType.Int).Value = model.usuario_alteracao_id;
                    command.Parameters.Add("@pasto_id", System.Data.SqlDbType.Int).Value = model.pasto_id;

                    command.ExecuteNonQuery();
                }

            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : PastoDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Empty: the connection stays open and remains the caller's to close.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Returns true when a row with model.pasto_id was removed, false when none matched;
        /// failures are rethrown without the message report used by insert and update.
        /// </summary>
        public bool ExcluirRegistro(Pasto model)
        {
            bool retorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "DELETE FROM pasto " +
                        " WHERE pasto_id=@Id";

                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = model.pasto_id;

                    if (command.ExecuteNonQuery() > 0)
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
        /// Only Keys[0] is used, as pasto_id; an empty array throws IndexOutOfRangeException, no
        /// match returns null, and only the first four columns are mapped, so the audit fields keep
        /// their defaults.
        /// </summary>
        public Pasto LocalizarRegistro(params object[] Keys)
        {
            Pasto model = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE pasto_id=@Id";
                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new Pasto();
                            reader.Read();
                            model.pasto_id = reader.GetInt32(0);
                            model.nome_pasto = reader.GetString(1);
                            model.tipo = reader.GetString(2);
                            model.empresa_id = reader.GetInt32(3);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Deferred until enumeration; cWHERE is appended verbatim after the "(NOLOCK)" hint, and
        /// an empty or null value returns every row.
        /// </summary>
        public IEnumerable<Pasto> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {

                command.CommandType = System.Data.CommandType.Text;
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    command.CommandText = sSqlPadrao + cWHERE;
                }
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Columns 0 to 3 are read without null checks and must be non-null. A NULL
                        // date becomes a null DateTime?, and a NULL user id becomes 0, so 0 here
                        // means no user was recorded.
                        var model = new Pasto()
                        {
                            pasto_id = reader.GetInt32(0),
                            nome_pasto = reader.GetString(1),
                            tipo = reader.GetString(2),
                            empresa_id = reader.GetInt32(3),
                            data_cadastro = reader.IsDBNull(4) ? (DateTime?)null : reader.GetDateTime(4),
                            data_ultima_alteracao = reader.IsDBNull(5) ? (DateTime?)null : reader.GetDateTime(5),
                            usuario_cadastro_id = reader.IsDBNull(6) ? 0 : reader.GetInt32(6),
                            usuario_alteracao_id = reader.IsDBNull(7) ? 0 : reader.GetInt32(7)
                        }; 
                        yield return model;
                    }
                }
            }
        }
    }
}
