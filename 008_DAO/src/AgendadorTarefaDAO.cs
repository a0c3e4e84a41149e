/*
 * Maps rows of the agendador_tarefa table to POJOS.AgendadorTarefa objects and back, using SQL
 * text commands on one SqlConnection that the caller passes in and that every method shares. An
 * insert writes the task fields and reads the new identity back into the model, while updates and
 * deletes find a row by agendador_tarefa_id. Single-row and list reads both start from the same
 * base SELECT and map columns by position, so the column order of that SELECT and the reader
 * ordinals must change together. The connection must already be open when any method runs, since
 * none of them opens it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{


    public class AgendadorTarefaDAO : IDao<POJOS.AgendadorTarefa>, IDisposable
    {
        /// <summary>
        /// Supplied by the caller and never opened, closed or disposed here; every command in the
        /// class is created from it.
        /// </summary>
        private SqlConnection _connection;
        private string sSqlPadrao = "SELECT agendador_tarefa_id " +
        "        ,nome_tarefa " +
        "        ,comando  " +
        "        ,data_tarefa " +
        "        ,hora_tarefa " +
        "        ,data_cadastro " +
        "        ,data_ultima_alteracao " +
        "        ,usuario_cadastro_id " +
        "        ,usuario_alteracao_id " +
        "    FROM agendador_tarefa (NOLOCK) ";


        public AgendadorTarefaDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts one task and returns the same model instance with agendador_tarefa_id set from
        /// the new identity.
        /// </summary>
        public POJOS.AgendadorTarefa InserirRegistro(POJOS.AgendadorTarefa model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // SCOPE_IDENTITY gives the identity produced by this INSERT in the same batch,
                    // and the SET copies it into the @id output parameter.
                    command.CommandText = "INSERT INTO " +
                                          "agendador_tarefa(nome_tarefa,comando, data_tarefa, hora_tarefa, usuario_cadastro_id ) " +
                                          " VALUES(@nome_tarefa, @comando, @data_tarefa, @hora_tarefa, @usuario_cadastro_id) " +
                                          " SET @id = SCOPE_IDENTITY()";

                    command.Parameters.Add("@comando",
                                                           SqlDbType.NVarChar).Value = model.comando;
                    command.Parameters.Add("@nome_tarefa",
                                                                 SqlDbType.NVarChar).Value = model.nome_tarefa;
                    // A null date or time boxes to null and is replaced by DBNull.Value, so the
                    // column receives SQL NULL rather than a parameter with no value.
                    command.Parameters.Add("@data_tarefa",
                                                        SqlDbType.DateTime).Value = (object)model.data_tarefa ?? DBNull.Value;
                    command.Parameters.Add("@hora_tarefa",
                                                        SqlDbType.Time).Value = (object)model.hora_tarefa ?? DBNull.Value;
                    command.Parameters.Add("@usuario_cadastro_id",
                                                        SqlDbType.Int).Value = model.usuario_cadastro_id;
                                                          
                    // AddWithValue with 0 types the output parameter as Int; after execution it
                    // holds the new id.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    command.ExecuteNonQuery();

                    // This read must come after ExecuteNonQuery, because the output parameter is
                    // filled only once the batch has run.
                    model.agendador_tarefa_id = Convert.ToInt32(command.Parameters["@id"].Value);


                }
            }
            catch (Exception ex)
            {
                // Passes the method name and error text to MsgErroException.GeraMsgException, then
                // rethrows, so callers still see the failure.
                MsgErroException.GeraMsgException("Metodo : AgendadorTarefaDAO.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }
            return model;
        }


        /// <summary>
        /// Rewrites the editable fields of the row whose agendador_tarefa_id matches the model and
        /// leaves the cadastro columns as they are. If no row has that id, the statement affects
        /// nothing and raises no error.
        /// </summary>
        public void AtualizarRegistro(POJOS.AgendadorTarefa model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE agendador_tarefa" +
                                          "  SET comando = @comando," +
                                          "      nome_tarefa = @nome_tarefa, " +
                                          "       data_tarefa=@data_tarefa, " +
                                          "      hora_tarefa=@hora_tarefa, " +
                                          "      data_ultima_alteracao=@DataUltimaAlteracao, " +
                                          "     usuario_alteracao_id=@UsuarioAlteracaoId  " +
                                          "  WHERE agendador_tarefa_id = @agendador_tarefa_id";


                    command.Parameters.Add("@comando",
                                                           SqlDbType.NVarChar).Value = model.comando;

                    command.Parameters.Add("@nome_tarefa",
                                                           SqlDbType.NVarChar).Value = model.nome_tarefa;

                    command.Parameters.Add("@data_tarefa",
                                                           SqlDbType.DateTime).Value = (object)model.data_tarefa ?? DBNull.Value;
                    command.Parameters.Add("@hora_tarefa",
                                                           SqlDbType.Time).Value = (object)model.hora_tarefa ?? DBNull.Value;

                    // A null data_ultima_alteracao is stored as NULL; the value comes from the
                    // model and is not generated here.
                    command.Parameters.Add("@DataUltimaAlteracao",
                                                            SqlDbType.DateTime).Value = (object)model.data_ultima_alteracao ?? DBNull.Value;
                    command.Parameters.Add("@UsuarioAlteracaoId",
                                                           SqlDbType.Int).Value = model.usuario_alteracao_id;

                    command.Parameters.Add("@agendador_tarefa_id",
                                                           SqlDbType.Int).Value = model.agendador_tarefa_id;
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : AgendadorTarefaDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }


        /// <summary>
        /// Does nothing: the connection stays open and remains owned by whoever created it.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Returns true when at least one row was deleted and false when no row carried the model's
        /// id.
        /// </summary>
        public bool ExcluirRegistro(POJOS.AgendadorTarefa model)
        {
            bool resultado = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = @"DELETE FROM agendador_tarefa WHERE agendador_tarefa_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.agendador_tarefa_id;


                    if (command.ExecuteNonQuery() > 0)
                    {
                        resultado = true;
                    }
                }
            }
            catch (Exception oEx)
            {

                throw oEx;
            }

            return resultado;
        }

        /// <summary>
        /// Only Keys[0] is used, as the integer id. An empty Keys array makes Keys[0] throw inside
        /// the try, and the rethrow below passes that exception to the caller.
        /// </summary>
        public POJOS.AgendadorTarefa LocalizarRegistro(params object[] Keys)
        {
            POJOS.AgendadorTarefa model = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao +
                                          @" WHERE agendador_tarefa_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // With no matching row, model stays null and null is returned; otherwise
                        // only the first row is read.
                        if (reader.HasRows)
                        {
                            model = new POJOS.AgendadorTarefa();
                            reader.Read();
                            model.agendador_tarefa_id = reader.GetInt32(0);
                            // nome_tarefa and comando are read with GetString and no null check,
                            // so a NULL in either column throws.
                            model.nome_tarefa = reader.GetString(1);
                            model.comando = reader.GetString(2);

                            model.data_tarefa = (reader.IsDBNull(3) ? null : new DateTime?(reader.GetDateTime(3)));
                            model.hora_tarefa = (reader.IsDBNull(4) ? null : new TimeSpan?(reader.GetTimeSpan(4)));


                            model.data_cadastro = (reader.IsDBNull(5) ? null : new DateTime?(reader.GetDateTime(5)));
                            model.data_ultima_alteracao = (reader.IsDBNull(6) ? null : new DateTime?(reader.GetDateTime(6)));

                            // NULL user ids become 0 rather than null.
                            model.usuario_cadastro_id = (reader.IsDBNull(7) ? 0 : reader.GetInt32(7));
                            model.usuario_alteracao_id = (reader.IsDBNull(8) ? 0 : reader.GetInt32(8));

                        }
                    }

                }
            }
            catch (Exception oEx)
            {

                throw oEx;
            }

            return model;
        }

        /// <summary>
        /// Iterator: no SQL runs until the caller starts enumerating, and the command and reader
        /// stay open on the shared connection until enumeration finishes or the enumerator is
        /// disposed. cWHERE is appended verbatim after the FROM clause, so it must carry its own
        /// leading space and keyword, for example " WHERE nome_tarefa = 'x'".
        /// </summary>
        public IEnumerable<POJOS.AgendadorTarefa> TodosRegistros(string cWHERE)
        {

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // A null cWHERE takes the else branch, but concatenating null adds nothing, so it
                // yields the same bare SELECT as an empty string.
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
                        // Each row gets a new model, mapped with the same ordinals and null rules
                        // as LocalizarRegistro.
                        var model = new POJOS.AgendadorTarefa();
                        model.agendador_tarefa_id = reader.GetInt32(0);
                        model.nome_tarefa = reader.GetString(1);
                        model.comando = reader.GetString(2);

                        model.data_tarefa = (reader.IsDBNull(3) ? null : new DateTime?(reader.GetDateTime(3)));
                        model.hora_tarefa = (reader.IsDBNull(4) ? null : new TimeSpan?(reader.GetTimeSpan(4)));


                        model.data_cadastro = (reader.IsDBNull(5) ? null : new DateTime?(reader.GetDateTime(5)));
                        model.data_ultima_alteracao = (reader.IsDBNull(6) ? null : new DateTime?(reader.GetDateTime(6)));

                        model.usuario_cadastro_id = (reader.IsDBNull(7) ? 0 : reader.GetInt32(7));
                        model.usuario_alteracao_id = (reader.IsDBNull(8) ? 0 : reader.GetInt32(8));

                        yield return model;
                    }
                }
            }
        }
    }
}
