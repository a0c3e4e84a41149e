/*
 * Maps rows of the setor table to Setor objects through commands created on a SqlConnection that
 * the caller supplies, opens and owns. Inserting writes the new identity back into the model,
 * while updating and deleting match on setor_id. Lookup and listing share one base SELECT but fill
 * only setor_id and nome_setor. Insert and update pass errors to MsgErroException.GeraMsgException
 * before rethrowing them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using POJOS;

namespace DAO
{
    public class SetorDAO : IDao<Setor>
    {
        /// <summary>
        /// Shared by every command this class creates; nothing here opens, closes or disposes it.
        /// </summary>
        private SqlConnection _connection;

        /// <summary>
        /// Readers read columns by position, so setor_id must stay first and nome_setor second. The
        /// trailing space lets a WHERE clause be appended directly.
        /// </summary>
        string sSqlPadrao = "SELECT setor_id" +
         "         ,nome_setor" +
          "         ,data_cadastro" +
          "         ,data_ultima_alteracao" +
          "         ,usuario_cadastro_id" +
         "         ,usuario_alteracao_id " +
         "     FROM setor (NOLOCK) ";

        public SetorDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        public Setor InserirRegistro(Setor model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    // The identity is read in the same batch. SCOPE_IDENTITY returns the value
                    // generated in this scope, so identities created by triggers on other tables
                    // are not picked up. data_cadastro is not set here.
                    command.CommandText = "INSERT INTO setor(nome_setor,usuario_cadastro_id )  " +
                                      "VALUES(@nome_setor,@usuario_cadastro_id); SET @id = SCOPE_IDENTITY()";

                    command.Parameters.Add("@nome_setor", SqlDbType.NVarChar).Value = model.nome_setor;
                    command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    // Marked as output. After execution it holds the identity generated by the
                    // INSERT.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    command.ExecuteNonQuery();

                    // The passed-in model is updated in place and also returned, so the caller's
                    // object carries the new id.
                    model.setor_id = Convert.ToInt32(command.Parameters["@id"].Value);
                    

                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : SetorDAO.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }

            return model;
          
        }

        public void AtualizarRegistro(Setor model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;


                    command.CommandText = " UPDATE setor" +
                     "     SET " +
                     "          nome_setor = @nome_setor," +
                     "           data_ultima_alteracao=@DataUltimaAlteracao," +
                     "         usuario_alteracao_id=@UsuarioAlteracaoId" +
                     "  WHERE setor_id = @setor_id";

                    // The change date comes from the model, not the server clock. Parameters bind
                    // by name, so their order does not matter.
                    command.Parameters.Add("@DataUltimaAlteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    command.Parameters.Add("@nome_setor", SqlDbType.NVarChar).Value = model.nome_setor;
                    command.Parameters.Add("@UsuarioAlteracaoId", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    command.Parameters.Add("@setor_id", SqlDbType.Int).Value = model.setor_id;
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : SetorDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }

        }

        public bool ExcluirRegistro(Setor model)
        {
            // Stays false when no row matches, for example when the id was already deleted.
            bool Excluiu = false;

            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM setor WHERE setor_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.setor_id;

                    // ExecuteNonQuery returns the number of affected rows. One or more means the
                    // row was removed.
                    if (command.ExecuteNonQuery() > 0)
                    {
                        Excluiu = true;
                    }
                }

               

            }
            catch (Exception ex)
            {

                throw ex;
            }
            return Excluiu;
        }

        /// <summary>
        /// Only Keys[0] is used. An empty array throws IndexOutOfRangeException before any query
        /// runs.
        /// </summary>
        public Setor LocalizarRegistro(params object[] Keys)
        {
            Setor objetoRetorno = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE setor_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                       
                            // With no matching row the method returns null. Otherwise only the
                            // first row is read, and only its id and name are filled.
                            if (reader.HasRows)
                            {
                                objetoRetorno= new Setor();
                                reader.Read();

                                objetoRetorno.setor_id = reader.GetInt32(0);

                                objetoRetorno.nome_setor = reader.GetString(1);
                            }
                        
                    }
                }
            }
            catch (Exception ex)
            {

                throw ex;
            }

            return objetoRetorno;
        }

        /// <summary>
        /// This is an iterator, so nothing runs until enumeration starts. The connection must be
        /// open at that point and stays busy with the open reader until enumeration ends.
        /// </summary>
        public IEnumerable<Setor> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {

                command.CommandType = CommandType.Text;
                

                // An empty cWHERE lists all rows. A null one also does, because concatenating null
                // adds nothing. Any other text is appended unchanged, so it must start with its
                // own clause keyword, for example " WHERE setor_id > 10".
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    command.CommandText = sSqlPadrao+ cWHERE;
                }

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {

                        yield return new Setor()
                        {
                            setor_id = reader.GetInt32(0),
                            nome_setor = reader.GetString(1)
                        };
                    }
                }

            }
        }
    
        /// <summary>
        /// Empty, so the connection is left to its owner.
        /// </summary>
        public void Dispose()
        {
        }
}
}
