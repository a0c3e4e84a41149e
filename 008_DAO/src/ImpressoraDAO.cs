/*
 * Inserts, updates, deletes and reads rows of the impressora table as Impressora objects,
 * implementing IDao<Impressora> over a SqlConnection owned by the caller. Inserts read the new
 * identity back through SCOPE_IDENTITY. Updates and deletes match on impressora_id, and the
 * lookups extend the shared column list sSqlPadrao and read columns by ordinal. None of the
 * commands is given a transaction, and Dispose does nothing, so disposing the DAO leaves the
 * connection as it was.
 */
using POJOS;
using System;
using System.Collections.Generic;

using System.Data.SqlClient;

namespace DAO
{
    public class ImpressoraDAO : IDao<Impressora>, IDisposable
    {
        /// <summary>
        /// Connection behind every command here; the class never opens, closes or disposes it, so
        /// it must already be open when a method runs.
        /// </summary>
        private SqlConnection _connection;
        /// <summary>
        /// The column order fixes the ordinals the readers use: impressora_id 0, nome_impressora 1,
        /// setor_id 2, caminho_impressora 3. The text ends right after (NOLOCK), so any appended
        /// clause must start with a space.
        /// </summary>
        private string sSqlPadrao = "SELECT impressora_id " +
                ", nome_impressora " +
                ",  setor_id" +
                ", caminho_impressora " +
                ",  data_cadastro" +
                ",  data_ultima_alteracao" +
                ", usuario_cadastro_id" +
                ", usuario_alteracao_id " +
                "      FROM impressora (NOLOCK)";
        public ImpressoraDAO(SqlConnection connection)
        {
            this._connection = connection;
        }

        public Impressora InserirRegistro(Impressora model)
        {
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "INSERT INTO impressora" +
                                                "(nome_impressora " +
                                                ", setor_id" +         
                                                ", caminho_impressora " +
                                                ", usuario_cadastro_id" + 
                                                " )" +
                                                " VALUES" +
                                                "(@nome_impressora " +
                                                ", @setor_id" +
                                                ", @caminho_impressora " +
                                                ", @usuario_cadastro_id " + 
                                                " ) " +
                                                " SET @id = SCOPE_IDENTITY()";

                    command.Parameters.Add("@nome_impressora", System.Data.SqlDbType.NVarChar).Value = model.nome_impressora;
                    command.Parameters.Add("@setor_id", System.Data.SqlDbType.Int).Value = model.setor_id;
                    command.Parameters.Add("@caminho_impressora", System.Data.SqlDbType.NVarChar).Value = model.caminho_impressora;
                    command.Parameters.Add("@usuario_cadastro_id", System.Data.SqlDbType.Int).Value = model.usuario_cadastro_id;

                    command.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;
                    command.ExecuteNonQuery();

                    model.impressora_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                // Sends the method name and message to MsgErroException.GeraMsgException, then
                // rethrows so the caller still sees the failure.
                MsgErroException.GeraMsgException("Metodo : ImpressoraDAO.InserirRegistro\n Erro :" + ex.Message);
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Updates setor_id, caminho_impressora, nome_impressora and the two change columns of the
        /// row matching model.impressora_id. data_ultima_alteracao is taken straight from the
        /// model, so the caller must set it. An id with no matching row updates nothing and raises
        /// no error.
        /// </summary>
        public void AtualizarRegistro(Impressora model)
        {
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = " UPDATE impressora" +
                                          "    SET setor_id = @setor_id" +
                                          "        , caminho_impressora = @caminho_impressora " +
                                          "        , nome_impressora = @nome_impressora " +
                                          "        ,data_ultima_alteracao=@data_ultima_alteracao" +
                                          "        ,usuario_alteracao_id=@usuario_alteracao_id " +
                                          "   WHERE impressora_id = @impressora_id";

                    command.Parameters.Add("@nome_impressora", System.Data.SqlDbType.NVarChar).Value = model.nome_impressora;
                    command.Parameters.Add("@impressora_id", System.Data.SqlDbType.Int).Value = model.impressora_id;
                    command.Parameters.Add("@setor_id", System.Data.SqlDbType.Int).Value = model.setor_id;
                    command.Parameters.Add("@caminho_impressora", System.Data.SqlDbType.NVarChar).Value = model.caminho_impressora;
                    command.Parameters.Add("@data_ultima_alteracao", System.Data.SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    command.Parameters.Add("@usuario_alteracao_id", System.Data.SqlDbType.Int).Value = model.usuario_alteracao_id;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : ImpressoraDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// The body is empty, so disposing the DAO leaves the connection and any enumeration still
        /// in progress untouched.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Returns true when the DELETE removed at least one row, and false when no row had
        /// model.impressora_id.
        /// </summary>
        public bool ExcluirRegistro(Impressora model)
        {
            var excluido = false;

            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "DELETE FROM impressora " +
                                    " WHERE impressora_id=@Id";
                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = model.impressora_id;

                    var resultados = command.ExecuteNonQuery();

                    if (resultados > 0)
                    {
                        excluido = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return excluido;
        }

        public List<Impressora> ListaTodosRegistros(Impressora model)
        {
            return new List<Impressora>(TodosRegistros(""));
        }

        /// <summary>
        /// Looks up a row using Keys[0] as impressora_id and returns null when none matches; an
        /// empty Keys array throws IndexOutOfRangeException. Only the first four columns are copied
        /// into the result, so its date and user fields are not set here.
        /// </summary>
        public Impressora LocalizarRegistro(params object[] Keys)
        {
            Impressora entidadeAtual = null;
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = this.sSqlPadrao +
                                          " WHERE impressora_id=@Id";
                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = Keys[0];

                    using (var reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            entidadeAtual = new Impressora();
                            reader.Read();
                            entidadeAtual.impressora_id = reader.GetInt32(0);
                            entidadeAtual.nome_impressora = reader.GetString(1);
                            entidadeAtual.setor_id = reader.GetInt32(2);
                            entidadeAtual.caminho_impressora = reader.GetString(3);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return entidadeAtual;
        }

        /// <summary>
        /// Deferred: the query runs on the first enumeration, and the reader keeps the connection
        /// busy until enumeration ends or is disposed. cWHERE is appended verbatim and needs its
        /// own leading space. An empty or null value returns every row.
        /// </summary>
        public IEnumerable<Impressora> TodosRegistros(string cWHERE)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                if (cWHERE == "")
                {
                    command.CommandText = this.sSqlPadrao;
                }
                else
                {
                    command.CommandText = this.sSqlPadrao + cWHERE;
                }

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new Impressora
                        {
                            impressora_id = reader.GetInt32(0),
                            nome_impressora = reader.GetString(1),
                            setor_id = reader.GetInt32(2),
                            caminho_impressora = reader.GetString(3),
                        };
                    }
                }
            }
        }
    }
}
