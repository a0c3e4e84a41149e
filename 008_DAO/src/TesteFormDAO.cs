using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using POJOS;

namespace DAO
{
    public class TesteFormDAO : IDao<TesteForm>, IDisposable
    {
        /// <summary>
        /// Caller-owned connection shared by every method; each call creates and disposes its own
        /// command.
        /// </summary>
        private SqlConnection _connection;

        /// <summary>
        /// Column indexes used by both readers: 0 teste_form_id, 1 teste_form_nome, 2
        /// data_cadastro, 3 usuario_cadastro_id, 4 data_ultima_alteracao, 5 usuario_alteracao_id.
        /// The trailing space after NOLOCK lets a WHERE clause be appended directly.
        /// </summary>
        string sSqlPadrao = @" SELECT teste_form_id , 
      teste_form_nome,
        data_cadastro, 
        usuario_cadastro_id,
        data_ultima_alteracao, 
        usuario_alteracao_id 
    FROM teste_form (NOLOCK) ";


        public TesteFormDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts only the name and the creating user. The generated key is then copied into the
        /// model. For example, if the new row gets identity 8, model.teste_form_id becomes 8 and
        /// the same instance is returned.
        /// </summary>
        public TesteForm InserirRegistro(TesteForm model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = @"INSERT INTO teste_form(
                                           teste_form_nome ,
                                            usuario_cadastro_id 
                                        )
                                    VALUES(
                                           @teste_form_nome,
                                           @usuario_cadastro_id
                                     ) SET @id = SCOPE_IDENTITY()";

                    command.Parameters.Add("@teste_form_nome", SqlDbType.NVarChar).Value = model.teste_form_nome;
                    command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;

                    // AddWithValue with 0 makes the parameter an Int. As an Output parameter its
                    // initial value is not sent, and the SET @id in the batch fills it.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    command.ExecuteNonQuery();
                    model.teste_form_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch (Exception e)
            {
                // The message combines a method label with e.Message, and the original exception
                // is then rethrown.
                MsgErroException.GeraMsgException("Metodo : TesteFormDAO.InsereRegistro\n Erro :" + e.Message);
                throw e;
            }

            return model;
        }

        /// <summary>
        /// Updates the name, change date and changing user of the row with model.teste_form_id. The
        /// change date always comes from the model; it is never taken from the clock here.
        /// </summary>
        public void AtualizarRegistro(TesteForm model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = @" UPDATE teste_form
                                              SET teste_form_nome = @teste_form_nome,
                                        data_ultima_alteracao=@data_ultima_alteracao,
                                        usuario_alteracao_id=@usuario_alteracao_id
                                    WHERE teste_form_id = @teste_form_id";

                    command.Parameters.Add("@teste_form_nome", SqlDbType.NVarChar).Value = model.teste_form_nome;
                    command.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    command.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    command.Parameters.Add("@teste_form_id", SqlDbType.Int).Value = model.teste_form_id;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                MsgErroException.GeraMsgException("Metodo : TesteFormDAO.InsereRegistro\n Erro :" + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Empty by design of this class: the connection is neither closed nor disposed here.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Deletes by model.teste_form_id. Returns true when at least one row was removed and false
        /// when none matched.
        /// </summary>
        public bool ExcluirRegistro(TesteForm model)
        {
            bool bRetorno = false;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM teste_form"
                                    + "  WHERE teste_form_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.teste_form_id;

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

        public List<TesteForm> ListaTodosRegistros(TesteForm model)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Only Keys[0] is used, as teste_form_id; an empty Keys array throws before the query
        /// runs. Returns null when no row matches.
        /// </summary>
        public TesteForm LocalizarRegistro(params object[] Keys)
        {
            TesteForm testeForm = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE teste_form_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            testeForm = new TesteForm();
                            reader.Read();
                            testeForm.teste_form_id = reader.GetInt32(0);
                            // The name is read without a null check, so the row must have one. The
                            // audit columns fall back to null dates and zero user ids.
                            testeForm.teste_form_nome = reader.GetString(1);
                            testeForm.data_cadastro = (!reader.IsDBNull(2)) ? reader.GetDateTime(2) : (DateTime?)null;
                            testeForm.usuario_cadastro_id = (!reader.IsDBNull(3)) ? reader.GetInt32(3) : 0;
                            testeForm.data_ultima_alteracao = (!reader.IsDBNull(4)) ? reader.GetDateTime(4) : (DateTime?)null;
                            testeForm.usuario_alteracao_id = (!reader.IsDBNull(5)) ? reader.GetInt32(5) : 0;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }

            return testeForm;
        }

        

        /// <summary>
        /// An iterator, so the query runs only when enumeration begins, and the reader holds the
        /// connection until enumeration ends or is disposed. cWHERE must include its own WHERE
        /// keyword. A null cWHERE concatenates as empty.
        /// </summary>
        public IEnumerable<TesteForm> TodosRegistros(string cWHERE)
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
                        yield return new TesteForm()
                        {
                            teste_form_id = reader.GetInt32(0),
                            teste_form_nome = reader.GetString(1),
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
