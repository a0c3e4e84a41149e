/*
 * Stores and reads phone-book entries in the agenda_telefonica table: name, three phone numbers,
 * whatsapp and email. Each public method builds one parameterized command on the caller's
 * SqlConnection and disposes it before returning. Reads turn NULL columns into 0 or an empty
 * string, so lookup and listing never throw on missing values. Writes catch errors, pass a short
 * message to MsgErroException.GeraMsgException and rethrow. Listing is a lazy iterator, so its
 * query runs only while the caller enumerates.
 */
using Microsoft.SqlServer.Server;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Windows.Forms;

namespace DAO
{
    /// <summary>
    /// Implements IDao&lt;AgendaTelefonica&gt;. It holds no state besides the connection and the
    /// base query, so one instance can serve many calls on the same open connection.
    /// </summary>
    public class AgendaTelefonicaDAO : IDao<AgendaTelefonica>, IDisposable
    {
        /// <summary>
        /// Owned by the caller. No method opens or closes it, and ExecuteNonQuery and ExecuteReader
        /// need it open.
        /// </summary>
        private SqlConnection _connection;
        private string sSqlPadrao = " SELECT agenda_telefonica_id, nome_agenda_telefonica, telefone_comercial, telefone_residencial, telefone_celular, whatsapp, email " +
                                    "FROM agenda_telefonica (NOLOCK) " +
                                    "";

        public AgendaTelefonicaDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        public AgendaTelefonica InserirRegistro(AgendaTelefonica model)
        {
            try
            {
                using(SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // Inserts every column except the key and fetches the generated key in the
                    // same batch. SCOPE_IDENTITY() limits it to this scope's insert.
                    command.CommandText = "INSERT INTO agenda_telefonica " +
                                          "       (nome_agenda_telefonica, telefone_comercial, telefone_residencial, telefone_celular, whatsapp " +
                                          "        , email) " +
                                          " VALUES(@nome_agenda_telefonica, @telefone_comercial, @telefone_residencial, @telefone_celular, @whatsapp, @email) SET @id = SCOPE_IDENTITY()"; 
                    command.Parameters.Add("@nome_agenda_telefonica", SqlDbType.NVarChar).Value = model.nome_agenda_telefonica;
                    command.Parameters.Add("@telefone_comercial", SqlDbType.NVarChar).Value = model.telefone_comercial;
                    command.Parameters.Add("@telefone_residencial", SqlDbType.NVarChar).Value = model.telefone_residencial;
                    command.Parameters.Add("@telefone_celular", SqlDbType.NVarChar).Value = model.telefone_celular;
                    command.Parameters.Add("@whatsapp", SqlDbType.NVarChar).Value = model.whatsapp;
                    command.Parameters.Add("@email", SqlDbType.NVarChar).Value = model.email;

                    // The output parameter starts as an int 0. After execution its value is
                    // converted and stored in model.agenda_telefonica_id, so the caller's object
                    // is updated in place and also returned.
                    command.Parameters.AddWithValue("@id",0).Direction = ParameterDirection.Output;
                    command.ExecuteNonQuery();
                    model.agenda_telefonica_id = Convert.ToInt32(command.Parameters["@id"].Value);
                
                }

            }
            catch (Exception ex)
            {
                // The message names only the method, not the class, and the exception still
                // reaches the caller after logging.
                MsgErroException.GeraMsgException("Metodo: InserirRegistro -  Erro:" + ex.Message);
                throw ex; ;
            }

            return model;
        }

        public void AtualizarRegistro(AgendaTelefonica model)
        {
            try
            {
                using(SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // Overwrites every data column of the row whose key is
                    // model.agenda_telefonica_id. Empty strings produced by the reads are written
                    // back as empty strings, not NULL.
                    command.CommandText = "UPDATE agenda_telefonica " +
                                          "   SET nome_agenda_telefonica = @nome_agenda_telefonica, " +
                                          "       telefone_comercial = @telefone_comercial, " +
                                          "       telefone_residencial = @telefone_residencial, " +
                                          "       telefone_celular = @telefone_celular, " +
                                          "       email = @email, " +
                                          "       whatsapp = @whatsapp " +
                                          " WHERE agenda_telefonica_id = @agenda_telefonica_id" ;
                    // Parameters bind by name, so the order they are added in differs from the SQL
                    // without effect.
                    command.Parameters.Add("@agenda_telefonica_id", SqlDbType.Int).Value = model.agenda_telefonica_id;
                    command.Parameters.Add("@nome_agenda_telefonica", SqlDbType.NVarChar).Value = model.nome_agenda_telefonica;
                    command.Parameters.Add("@telefone_comercial", SqlDbType.NVarChar).Value = model.telefone_comercial;
                    command.Parameters.Add("@telefone_residencial", SqlDbType.NVarChar).Value = model.telefone_residencial;
                    command.Parameters.Add("@telefone_celular", SqlDbType.NVarChar).Value = model.telefone_celular;
                    command.Parameters.Add("@whatsapp", SqlDbType.NVarChar).Value = model.whatsapp;
                    command.Parameters.Add("@email", SqlDbType.NVarChar).Value = model.email;
                    // The affected-row count is discarded. An id with no row updates nothing and
                    // raises no error.
                    command.ExecuteNonQuery();
                    
                }

            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo: AtualizarRegistro -  Erro:" + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Returns true only when ExecuteNonQuery reports at least one deleted row. A missing id
        /// gives false, not an exception.
        /// </summary>
        public bool ExcluirRegistro(AgendaTelefonica model)
        {
            bool teste = false;
            try
            {
                using(SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM agenda_telefonica " +
                                          " WHERE agenda_telefonica_id = @id";
                    command.Parameters.Add("@id", SqlDbType.Int).Value = model.agenda_telefonica_id;
                    if(command.ExecuteNonQuery() > 0)
                    {
                        teste = true;
                    }
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo: ExcluirRegistro -  Erro:" + ex.Message);

                throw ex;
            }
            return teste;
        }

        /// <summary>
        /// Keys[0] is the only key used, and it is bound as an Int. Returns null when the id is not
        /// found. If several rows matched, only the first would be read.
        /// </summary>
        public AgendaTelefonica LocalizarRegistro(params object[] Keys)
        {
            AgendaTelefonica model = null;
            try
            {
                using(SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao +
                                          " WHERE agenda_telefonica_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            model = new AgendaTelefonica();
                            dr.Read();
                            // The IsDBNull checks make NULL columns come back as 0 or "". So after
                            // a round trip a caller cannot tell a NULL phone from an empty one.
                            model.agenda_telefonica_id = !dr.IsDBNull(0) ? dr.GetInt32(0) : 0;
                            model.nome_agenda_telefonica = !dr.IsDBNull(1) ? dr.GetString(1) : "";
                            model.telefone_comercial = !dr.IsDBNull(2) ? dr.GetString(2) : "";
                            model.telefone_residencial = !dr.IsDBNull(3) ? dr.GetString(3) : "";
                            model.telefone_celular = !dr.IsDBNull(4) ? dr.GetString(4) : "";
                            model.whatsapp = !dr.IsDBNull(5) ? dr.GetString(5) : "";
                            model.email = !dr.IsDBNull(6) ? dr.GetString(6) : "";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo: LocalizarRegistro -  Erro:" + ex.Message);
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Lazy: the command is created at the first MoveNext, and the reader is disposed when
        /// enumeration completes or the enumerator is disposed. Exceptions are not caught or logged
        /// here and reach the enumerating code.
        /// </summary>
        public IEnumerable<AgendaTelefonica> TodosRegistros(string cWHERE)
        {
            using(SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // An empty cWHERE selects all rows. Anything else, including null, which
                // concatenates as nothing, is appended after the base query.
                if(cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    command.CommandText = sSqlPadrao + cWHERE;
                }

                using (SqlDataReader dr = command.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        // Each row becomes a new object with the same NULL defaults as
                        // LocalizarRegistro, so both paths give identical objects for the same
                        // row.
                        yield return new AgendaTelefonica()
                        {
                            agenda_telefonica_id = !dr.IsDBNull(0) ? dr.GetInt32(0) : 0,
                            nome_agenda_telefonica = !dr.IsDBNull(1) ? dr.GetString(1) : "",
                            telefone_comercial = !dr.IsDBNull(2) ? dr.GetString(2) : "",
                            telefone_residencial = !dr.IsDBNull(3) ? dr.GetString(3) : "",
                            telefone_celular = !dr.IsDBNull(4) ? dr.GetString(4) : "",
                            whatsapp = !dr.IsDBNull(5) ? dr.GetString(5) : "",
                            email = !dr.IsDBNull(6) ? dr.GetString(6) : ""
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Empty, so disposing the DAO leaves the shared connection untouched.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
