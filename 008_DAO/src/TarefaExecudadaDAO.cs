/*
 * Stores and reads records of executed tasks in the tarefa_executada table through a SqlConnection
 * supplied by the caller. Each record holds a task name, a station name, a company id and a
 * registration timestamp. Each method creates and disposes its own SqlCommand on that connection.
 * Inserts return the generated id. UltimaDataMovimento reports the date of the most recently
 * inserted record for a given company and task name.
 */
using DB;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace DAO
{
    public class TarefaExecudadaDAO : IDao<TarefaExecutada>
    {
        /// <summary>
        /// Owned by the caller and never opened or closed here, so it must already be open before
        /// commands execute.
        /// </summary>
        SqlConnection _connection;
        /// <summary>
        /// The column order sets the reader ordinals 0 to 3. Unlike the text in the other DAO, this
        /// string has no trailing space, so any appended clause must start with a space, as "
        /// WHERE" in LocalizarRegistro does.
        /// </summary>
        string sSqlPadrao = "SELECT tarefa_executada_id, tarefa_executada_nome, nome_estacao, data_cadastro " +
                                 "     FROM tarefa_executada (NOLOCK)";

        public TarefaExecudadaDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts name, station and company, leaving data_cadastro unwritten. It then stores the
        /// identity from SCOPE_IDENTITY, read in the same batch, into tarefa_executada_id.
        /// </summary>
        public TarefaExecutada InserirRegistro(TarefaExecutada model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = @"INSERT INTO tarefa_executada" +
                                      "(tarefa_executada_nome, nome_estacao, empresa_id)" +
                                      " VALUES(" +
                                      "@tarefa_executada_nome," +
                                      "@nome_estacao," +
                                      "@empresa_id )" +
                " SET @id = SCOPE_IDENTITY()";
                    cmd.Parameters.Add("@tarefa_executada_nome", System.Data.SqlDbType.NVarChar).Value = model.tarefa_executada_nome;
                    cmd.Parameters.Add("@nome_estacao", System.Data.SqlDbType.NVarChar).Value = model.nome_estacao;
                    cmd.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = model.empresa_id;
                    cmd.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;
                    cmd.ExecuteNonQuery();
                    // The output parameter is read after execution. A new identity of 12 makes
                    // model.tarefa_executada_id 12 on the returned instance.
                    model.tarefa_executada_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                // The error text is handed to GeraMsgException before the exception is rethrown.
                MsgErroException.GeraMsgException("Metodo : ANPDAO.InserirRegistro" + "\n" + " Erro :" + ex.Message);
                throw ex;
            }
            return model;

        }

        /// <summary>
        /// Changes only the name and station of the row with the model's id. empresa_id and
        /// data_cadastro stay as they were inserted.
        /// </summary>
        public void AtualizarRegistro(TarefaExecutada model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = @" UPDATE tarefa_executada
                                     SET tarefa_executada_nome = @tarefa_executada_nome, 
                                           nome_estacao = @nome_estacao 
                                   WHERE tarefa_executada_id = @tarefa_executada_id";

                    cmd.Parameters.Add("@tarefa_executada_nome", System.Data.SqlDbType.NVarChar).Value = model.tarefa_executada_nome;
                    cmd.Parameters.Add("@nome_estacao", System.Data.SqlDbType.NVarChar).Value = model.nome_estacao;
                    cmd.Parameters.Add("@tarefa_executada_id", System.Data.SqlDbType.Int).Value = model.tarefa_executada_id;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : ANPDAO.AtualizarRegistro" + "\n" + " Erro :" + ex.Message);
                throw ex;
            }

        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Returns the date part of data_cadastro for the latest inserted record matching both the
        /// company and the task name, or null when there is none.
        /// </summary>
        public DateTime? UltimaDataMovimento(int EmpresaId, string nome)
        {
            DateTime? DataMovimento = null;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    // ORDER BY id DESC with TOP 1 picks the highest id, which is the newest insert
                    // rather than the latest timestamp. CAST AS date drops the time of day, so the
                    // result is midnight of that day.
                    string str =
                        "SELECT TOP 1  cast(data_cadastro as date) FROM tarefa_executada (nolock) WHERE empresa_id = @Id AND tarefa_executada_nome=@Nome order by tarefa_executada_id desc";

                    cmd.CommandText = str;
                    cmd.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = EmpresaId;
                    cmd.Parameters.Add("@Nome", System.Data.SqlDbType.NVarChar).Value = nome;
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            reader.Read();
                            // Stays null both when no row matches and when the matching row's
                            // data_cadastro is NULL.
                            DataMovimento = reader.IsDBNull(0) ? (DateTime?)null : reader.GetDateTime(0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return DataMovimento;
        }

        /// <summary>
        /// Returns true only if the DELETE removed at least one row.
        /// </summary>
        public bool ExcluirRegistro(TarefaExecutada model)
        {
            bool excluiu = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = "DELETE FROM tarefa_executada" +
                                        " WHERE tarefa_executada_id=@Id";

                    cmd.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = model.tarefa_executada_id;

                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        excluiu = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return excluiu;
        }

        /// <summary>
        /// Looks up a single record by the id in Keys[0] and ignores any further keys. Returns null
        /// when no row matches, and maps only the first row read.
        /// </summary>
        public TarefaExecutada LocalizarRegistro(params object[] Keys)
        {
            TarefaExecutada model = null;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE tarefa_executada_id=@Id";
                    cmd.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new TarefaExecutada();

                            reader.Read();
                            model.tarefa_executada_id = reader.GetInt32(0);
                            model.tarefa_executada_nome = reader.GetString(1);
                            model.nome_estacao = reader.GetString(2);
                            // data_cadastro is the only column checked for NULL. NULL name or
                            // station values would make GetString throw.
                            model.data_cadastro = reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3);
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
        /// Deferred iterator: the query runs when enumeration begins. The reader holds the shared
        /// connection open until the loop ends or the enumerator is disposed.
        /// </summary>
        public IEnumerable<TarefaExecutada> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                // An empty filter runs the bare select. Otherwise cWHERE is appended directly
                // after "(NOLOCK)", so it needs a leading space and its own WHERE.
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
                        yield return new TarefaExecutada
                        {
                            tarefa_executada_id = reader.GetInt32(0),
                            tarefa_executada_nome = reader.GetString(1),
                            nome_estacao = reader.GetString(2),
                            data_cadastro = reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3),
                        };
                    }
                }
            }
        }

        public List<TarefaExecutada> ListaTodosRegistros(TarefaExecutada model)
        {
            throw new NotSupportedException();
        }
    }
}
