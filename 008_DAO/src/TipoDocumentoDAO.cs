using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using POJOS;

namespace DAO
{
    public class TipoDocumentoDAO : IDao<TipoDocumento>, IDisposable
    {
        /// <summary>
        /// Caller-owned connection shared by every method; each call creates and disposes its own
        /// command.
        /// </summary>
        private SqlConnection _connection;

        /// <summary>
        /// Column indexes: 0 tipo_documento_id, 1 nome_tipo_documento, 2 data_cadastro, 3
        /// usuario_cadastro_id, 4 data_ultima_alteracao, 5 usuario_alteracao_id. The text ends at
        /// the table name with no trailing space or NOLOCK, so appended clauses need a leading
        /// space. For example, " WHERE tipo_documento_id &gt; 10" yields "... FROM tipo_documento
        /// WHERE tipo_documento_id &gt; 10".
        /// </summary>
        string sSqlPadrao = @"SELECT tipo_documento_id,
                                     nome_tipo_documento,
                                     data_cadastro,     
                                     usuario_cadastro_id,
                                     data_ultima_alteracao, 
                                     usuario_alteracao_id 
                              FROM tipo_documento";


        public TipoDocumentoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        public TipoDocumento InserirRegistro(TipoDocumento model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = @"INSERT INTO tipo_documento(nome_tipo_documento, 
                                             usuario_cadastro_id
                                        )
                                    VALUES(
                                             @nome_tipo_documento,
                                             @usuario_cadastro_id
                                     ) SET @id = SCOPE_IDENTITY()";

                    command.Parameters.Add("@nome_tipo_documento", SqlDbType.NVarChar).Value = model.nome_tipo_documento;
                    command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;

                    // An Int output parameter; SET @id = SCOPE_IDENTITY() in the batch assigns it
                    // after the insert.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    command.ExecuteNonQuery();
                    model.tipo_documento_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch (Exception e)
            {
                // The label and the exception message are handed to GeraMsgException, and the
                // original exception is then rethrown.
                MsgErroException.GeraMsgException("Metodo : TipoDocumentoDAO.InsereRegistro\n Erro :" + e.Message);
                throw e;
            }

            return model;
        }

        /// <summary>
        /// Overwrites the name, change date and changing user of the row with
        /// model.tipo_documento_id, all taken from the model. If no row matches, nothing changes
        /// and no error is raised.
        /// </summary>
        public void AtualizarRegistro(TipoDocumento model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = @" UPDATE tipo_documento
                                              SET nome_tipo_documento = @nome_tipo_documento,
                                            data_ultima_alteracao=@data_ultima_alteracao,
                                            usuario_alteracao_id=@usuario_alteracao_id
                                        WHERE tipo_documento_id = @tipo_documento_id";

                    command.Parameters.Add("@nome_tipo_documento", SqlDbType.NVarChar).Value = model.nome_tipo_documento;
                    command.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    command.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    command.Parameters.Add("@tipo_documento_id", SqlDbType.Int).Value = model.tipo_documento_id;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                MsgErroException.GeraMsgException("Metodo : TipoDocumentoDAO.AtualizarRegistro\n Erro :" + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Does nothing, so using this class in a using block leaves the connection open.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Deletes by model.tipo_documento_id only. Returns true when a row was removed and false
        /// when no row matched.
        /// </summary>
        public bool ExcluirRegistro(TipoDocumento model)
        {
            bool bRetorno = false;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM tipo_documento"
                                    + "  WHERE tipo_documento_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.tipo_documento_id;

                    if (command.ExecuteNonQuery() > 0)
                    {
                        bRetorno = true;
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return bRetorno;
        }

        public List<TipoDocumento> ListaTodosRegistros(TipoDocumento model)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Uses Keys[0] as the id; an empty Keys array throws IndexOutOfRangeException. Returns
        /// null when no row matches.
        /// </summary>
        public TipoDocumento LocalizarRegistro(params object[] Keys)
        {
            TipoDocumento tipo_documento = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE tipo_documento_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            tipo_documento = new TipoDocumento();
                            reader.Read();
                            // Only the id and name are copied. The audit columns that the query
                            // also returns stay at the model's defaults here.
                            tipo_documento.tipo_documento_id = reader.GetInt32(0);
                            tipo_documento.nome_tipo_documento = reader.GetString(1);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return tipo_documento;
        }

        /// <summary>
        /// Executes the given SQL text as-is and returns all rows. Fill opens and closes the
        /// connection itself when it is closed.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sqlConsulta;

                try
                {
                    SqlDataAdapter dataAdapter = new SqlDataAdapter(command);
                    DataTable dataTable = new DataTable();
                    dataAdapter.Fill(dataTable);
                    return dataTable;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// Streams rows lazily and keeps the reader open across yields until enumeration ends or is
        /// disposed. Unlike LocalizarRegistro, each yielded object carries all six columns. cWHERE
        /// needs its own leading space and WHERE keyword, and a null cWHERE concatenates as empty.
        /// </summary>
        public IEnumerable<TipoDocumento> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                if (cWHERE == "")
                {
                    command.CommandText = this.sSqlPadrao;
                }
                else
                {
                    command.CommandText = this.sSqlPadrao + cWHERE;
                }

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new TipoDocumento()
                        {
                            tipo_documento_id = reader.GetInt32(0),
                            nome_tipo_documento = reader.GetString(1),
                            data_cadastro = (!reader.IsDBNull(2)) ? reader.GetDateTime(2) : (DateTime?)null,
                            usuario_cadastro_id = (!reader.IsDBNull(3)) ? reader.GetInt32(3) : 0,
                            data_ultima_alteracao = (!reader.IsDBNull(4)) ? reader.GetDateTime(4) : (DateTime?)null,
                            usuario_alteracao_id = (!reader.IsDBNull(5)) ? reader.GetInt32(5) : 0
                        };
                    }
                }
            }
        }
    }
}
