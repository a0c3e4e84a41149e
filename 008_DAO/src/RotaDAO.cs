/*
 * Maps Rota objects to rows of the rota table over a SQL Server connection supplied by the caller,
 * using one parameterized command for each insert, update, delete or single-row lookup. Reads
 * share the sSqlPadrao select list, and its column order fixes the ordinals used to rebuild Rota
 * objects. This class never opens or closes the connection, so it must already be open for
 * ExecuteNonQuery and ExecuteReader. Database errors are rethrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using POJOS;

namespace DAO
{
    // Data Access Object (DAO) e um padrao estrutural quem permite separar as camadas de persistencia de uma determinada informacao contida na aplicacao, ou seja, abstrai
    //! fonte de informacao que pode ser banco de dados, arquivos XML, arquivos texto ou webservices.

    public class RotaDAO : IDao<Rota>, IDisposable
    {
        SqlConnection _connection;

        public RotaDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Sends the INSERT and SCOPE_IDENTITY in one batch, so the key read back is the one
        /// generated by this insert. The key is written into model.rota_id and the same object is
        /// returned. For example, if the new row gets key 57, model.rota_id becomes 57.
        /// </summary>
        public Rota InserirRegistro(Rota model)
        {

            try
            {
                using (SqlCommand command = _connection.CreateCommand())

                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "INSERT INTO rota(nome_rota , pessoa_id , usuario_cadastro_id )" +
                        " VALUES(  @nome_rota, @pessoa_id ,  @usuario_cadastro_id) SET @id = SCOPE_IDENTITY()";
                    command.Parameters.Add("@nome_rota", SqlDbType.NVarChar).Value = model.nome_rota;
                    command.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = model.pessoa_id;
                    command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    // AddWithValue with 0 gives the output parameter an int type, and
                    // ExecuteNonQuery replaces its value with the new key.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    command.ExecuteNonQuery();
                    model.rota_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }


            }
            catch (Exception ex)
            {
                throw ex;
            }
            return model;

        }

        /// <summary>
        /// Overwrites the name, person, change date and changing user of the row keyed by
        /// model.rota_id, and leaves data_cadastro and usuario_cadastro_id as they are. The
        /// affected-row count is not checked, so a key that matches no row finishes without error.
        /// </summary>
        public void AtualizarRegistro(Rota model)
        {

            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE Rota " +
                                          "     SET nome_rota = @nome_rota," +
                                          "           pessoa_id=@pessoa_id ," +
                                          "         data_ultima_alteracao=@data_ultima_alteracao," +
                                          "          usuario_alteracao_id=@usuario_alteracao_id " +
                                          "   WHERE rota_id = @rota_id";


                    command.Parameters.Add("@nome_rota", SqlDbType.NVarChar).Value = model.nome_rota;
                    command.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = model.pessoa_id;
                    command.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    command.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    command.Parameters.Add("@rota_id", SqlDbType.Int).Value = model.rota_id;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Empty, so disposing the DAO leaves the shared connection open for whoever owns it.
        /// </summary>
        public void Dispose()

        {
        }

        /// <summary>
        /// Returns true when at least one row with model.rota_id was deleted, and false when the
        /// key matched nothing.
        /// </summary>
        public bool ExcluirRegistro(Rota model)
        {

            bool retorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM rota " +
                                          " WHERE rota_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.rota_id;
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
        /// Ignores the model argument. Copying the lazy sequence into a list reads every row and
        /// closes the reader before the method returns.
        /// </summary>
        public List<Rota> ListaTodosRegistros(Rota model)
        {
            return new List<Rota>(TodosRegistros(""));
        }
        /// <summary>
        /// Column order here sets reader ordinals 0 to 6. There is no trailing space after the
        /// table name, so any text appended to it must start with one.
        /// </summary>
        string sSqlPadrao = " SELECT rota_id, nome_rota, pessoa_id, data_cadastro ," +
         "  usuario_cadastro_id," +
         "          data_ultima_alteracao, " +
         "  usuario_alteracao_id " +
         "         FROM rota";
        /// <summary>
        /// Uses only Keys[0], as rota_id, and an empty array throws. Returns null when no row
        /// matches. Otherwise it fills only the key, name and person, and Read is called because
        /// HasRows does not move the reader.
        /// </summary>
        public Rota LocalizarRegistro(params object[] Keys)
        {
            Rota model = null;
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE rota_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader reader = command.ExecuteReader())

                    {
                        if (reader.HasRows)
                        {
                            model = new Rota();
                            reader.Read();
                            model.rota_id = reader.GetInt32(0);
                            model.nome_rota = reader.GetString(1);
                            model.pessoa_id = reader.GetInt32(2);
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
        /// Runs whatever SQL text the caller passes, with no parameters, and returns every result
        /// row in a new DataTable.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand scom = _connection.CreateCommand())
            {
                scom.CommandType = CommandType.Text;
                scom.CommandText = sqlConsulta;
                try
                {
                    SqlDataAdapter da = new SqlDataAdapter(scom);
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
        /// Iterator: nothing runs until enumeration starts, and the reader keeps the connection
        /// busy until enumeration ends. An empty cWHERE selects all rows. Any other value is
        /// appended verbatim, for example " WHERE pessoa_id = 3".
        /// </summary>
        public IEnumerable<Rota> TodosRegistros(string cWHERE)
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
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // rota_id and nome_rota are read without a null check, so those columns
                        // must not be NULL. NULL int columns become 0, and NULL dates become null.
                        yield return new Rota()
                        {
                            rota_id = reader.GetInt32(0),
                            nome_rota = reader.GetString(1),
                            pessoa_id = (!reader.IsDBNull(2)) ? reader.GetInt32(2) : 0,
                            data_cadastro = (reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3)),
                            usuario_cadastro_id = (!reader.IsDBNull(4)) ? reader.GetInt32(4) : 0,
                            data_ultima_alteracao = (reader.IsDBNull(5) ? (DateTime?)null : reader.GetDateTime(5)),
                            usuario_alteracao_id = (!reader.IsDBNull(6)) ? reader.GetInt32(6) : 0,

                        };
                    }
                }
            }

        }
    }
}
