/*
 * Stores agreement records from the convenio table, each a name plus creation and change audit
 * fields, through the IDao<Convenio> contract, mapping between table rows and Convenio objects.
 * Inserts and updates pass failures to MsgErroException.GeraMsgException before rethrowing them.
 * Reads share the six-column sSqlPadrao query and map it by position. No method takes a
 * transaction, and the connection given to the constructor is used as is, never opened or closed
 * here.
 */
using DB;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    public class ConvenioDAO : IDao<Convenio>, IDisposable
    {
        /// <summary>
        /// Owned by the caller; Dispose leaves it untouched.
        /// </summary>
        private SqlConnection _connection;
        //string para consulta databales
        string sSqlPadrao = @"SELECT convenio_id, nome_convenio, data_cadastro,        data_ultima_alteracao,  usuario_cadastro_id ,usuario_alteracao_id        FROM convenio (NOLOCK)";

        public ConvenioDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Writes only the name and the creating user, then returns the same model with convenio_id
        /// set from the SCOPE_IDENTITY output parameter.
        /// </summary>
        public Convenio InserirRegistro(Convenio model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "INSERT INTO convenio(nome_convenio, usuario_cadastro_id )  " +
                                              "VALUES(  @nome_convenio, @usuario_cadastro_id); SET @id = SCOPE_IDENTITY()";
                    cmd.Parameters.Add("@nome_convenio", SqlDbType.NVarChar).Value = model.nome_convenio;
                    cmd.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;

                    //parametro de saida para verificar o id inserido
                    cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    cmd.ExecuteNonQuery();
                    // Read after ExecuteNonQuery, once the batch has assigned @id.
                    model.convenio_id = Convert.ToInt32(cmd.Parameters["@id"].Value);

                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : ConvenioDAO.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Updates the name and the change-audit pair of the row keyed by convenio_id. Creation
        /// fields keep their inserted values, and a missing row is not reported.
        /// </summary>
        public void AtualizarRegistro(Convenio model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = @" UPDATE convenio 
                     SET nome_convenio = @nome_convenio,  
                          data_ultima_alteracao=@data_ultima_alteracao,
                         usuario_alteracao_id=@UsuarioAlteracaoId   
                    WHERE convenio_id = @convenio_id";

                    cmd.Parameters.Add("@nome_convenio", SqlDbType.NVarChar).Value = model.nome_convenio;
                    cmd.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    // The statement names this parameter @UsuarioAlteracaoId rather than after its
                    // column, so the name here must match that text exactly.
                    cmd.Parameters.Add("@UsuarioAlteracaoId", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    cmd.Parameters.Add("@convenio_id", SqlDbType.Int).Value = model.convenio_id;

                    cmd.ExecuteNonQuery();

                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : ConvenioDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }
        /// <summary>
        /// Releases nothing, because the only resource, the connection, belongs to the caller;
        /// wrapping the DAO in a using block therefore leaves the connection open.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Returns true only when the delete removed a row; an id of 0 still reaches the server and
        /// yields false.
        /// </summary>
        public bool ExcluirRegistro(Convenio model)
        {
            bool blnRetorno = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM convenio WHERE convenio_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = model.convenio_id;
                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        blnRetorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return blnRetorno;
        }

        public List<Convenio> ListaTodosRegistros(Convenio model)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Finds an agreement by the key in Keys[0] and returns null when nothing matches; an empty
        /// key array throws.
        /// </summary>
        public Convenio LocalizarRegistro(params object[] Keys)
        {
            Convenio model = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE convenio_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new Convenio();
                            reader.Read();
                            // nome_convenio and usuario_cadastro_id are read without null checks,
                            // so a NULL in either makes the read throw, while the two dates fall
                            // back to null and usuario_alteracao_id falls back to 0.
                            model.convenio_id = reader.GetInt32(0);
                            model.nome_convenio = reader.GetString(1);
                            model.data_cadastro = (!reader.IsDBNull(2)) ? reader.GetDateTime(2) : (DateTime?)null;
                            model.data_ultima_alteracao = (!reader.IsDBNull(3)) ? reader.GetDateTime(3) : (DateTime?)null;
                            model.usuario_cadastro_id = reader.GetInt32(4);
                            model.usuario_alteracao_id = (!reader.IsDBNull(5)) ? reader.GetInt32(5) : 0;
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
        /// Runs any SQL text into a new DataTable; Fill opens a closed connection for the call and
        /// closes it again afterwards.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sqlConsulta;
                try
                {
                    SqlDataAdapter adapter = new SqlDataAdapter(cmd);
                    DataTable tabela = new DataTable();
                    adapter.Fill(tabela);
                    return tabela;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Lazy: the query runs on first enumeration, and the reader holds the connection until the
        /// loop ends or the enumerator is disposed.
        /// </summary>
        public IEnumerable<Convenio> TodosRegistros(string cWHERE)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                // The base query ends at "(NOLOCK)" with no trailing space, so a filter must begin
                // with one, for example " WHERE convenio_id > 10". An empty filter lists every
                // row.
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
                        Convenio model = new Convenio();
                        model.convenio_id = reader.GetInt32(0);
                        model.nome_convenio = reader.GetString(1);
                        model.data_cadastro = (!reader.IsDBNull(2)) ? reader.GetDateTime(2) : (DateTime?)null;
                        model.data_ultima_alteracao = (!reader.IsDBNull(3)) ? reader.GetDateTime(3) : (DateTime?)null;
                        model.usuario_cadastro_id = reader.GetInt32(4);
                        model.usuario_alteracao_id = (!reader.IsDBNull(5)) ? reader.GetInt32(5) : 0;
                        yield return model;
                    }
                }
            }
        }
    }
}
