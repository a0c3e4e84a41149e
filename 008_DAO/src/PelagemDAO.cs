/*
 * Reads and writes rows of the pelagem table over a SqlConnection supplied by the caller, and maps
 * each row to a POJOS.Pelagem. Every method creates a fresh SqlCommand on that shared connection
 * and never opens or closes it, so the caller must pass an open connection and keep it open while
 * the DAO is in use. The insert returns the key the database generates through an output
 * parameter. Updates and deletes find their row by pelagem_id. Both read methods use one base
 * SELECT, and its column order fixes the ordinals the readers use.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

using System.Windows.Forms;


namespace DAO
{
    public class PelagemDAO : DAO.IDao<POJOS.Pelagem>, IDisposable
    { 
        /// <summary>
        /// Every command this class creates runs on this connection. It is stored as given, so its
        /// open state and lifetime stay with the caller.
        /// </summary>
        private SqlConnection _connection;
        private string sSqlPadrao = @"SELECT
pelagem_id
,nome_pelagem
,data_cadastro
,data_ultima_alteracao
,usuario_cadastro_id
,usuario_alteracao_id
    FROM pelagem (NOLOCK) ";
        public PelagemDAO(SqlConnection connection)
        {
            _connection = connection;
        }
        public POJOS.Pelagem InserirRegistro(POJOS.Pelagem model)
        {
            try
            {
                using (SqlCommand Comando = _connection.CreateCommand())
                {
                    Comando.CommandType = CommandType.Text;
                    
                    // Both statements run in one batch, so SCOPE_IDENTITY returns the identity
                    // generated by this INSERT and not one from another session or a trigger.
                    Comando.CommandText = @"INSERT INTO pelagem(nome_pelagem,usuario_cadastro_id ) 
                            VALUES(@nome_pelagem,@usuario_cadastro_id); SET @id = SCOPE_IDENTITY()";

                    Comando.Parameters.Add("@nome_pelagem", SqlDbType.NVarChar).Value = model.nome_pelagem;

                    Comando.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    
                    // The literal 0 gives the parameter an int type. Marking it Output lets the
                    // batch's SET @id pass the new key back once the command has run.
                    Comando.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    
                    Comando.ExecuteNonQuery();
                    // The new key is written into the same model instance that is returned, so a
                    // caller holding the argument also sees the id.
                    model.pelagem_id = Convert.ToInt32(Comando.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                // The method name and error text go to MsgErroException.GeraMsgException before
                // the exception is rethrown to the caller.
                MsgErroException.GeraMsgException("Metodo : PelagemDAO.InserirRegistro\n Erro :" + ex.Message);
                throw ex;
            }
            return model;
        }


        public void AtualizarRegistro(POJOS.Pelagem model)
        {
            try
            {
                using (SqlCommand Comando = _connection.CreateCommand())
                {
                    Comando.CommandType = CommandType.Text;
                    
                    // Only the name and the change audit columns are written; data_cadastro and
                    // usuario_cadastro_id keep the values they had.
                    Comando.CommandText = @" UPDATE pelagem 
                     SET nome_pelagem = @nome_pelagem,
                          data_ultima_alteracao=@DataUltimaAlteracao,
                         usuario_alteracao_id=@UsuarioAlteracaoId  
                         WHERE pelagem_id = @pelagem_id";

                    Comando.Parameters.Add("@nome_pelagem", SqlDbType.NVarChar).Value = model.nome_pelagem;

                    Comando.Parameters.Add("@DataUltimaAlteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;

                    Comando.Parameters.Add("@UsuarioAlteracaoId", SqlDbType.Int).Value = model.usuario_alteracao_id;

                    Comando.Parameters.Add("@pelagem_id", SqlDbType.Int).Value = model.pelagem_id;

                    // The affected-row count is discarded, so an id that matches no row completes
                    // with no error and no signal.
                    Comando.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : PelagemDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }

        public void Dispose()
        {
        }

       
        public bool ExcluirRegistro(POJOS.Pelagem model)
        {
            bool bDeletado = false;

            try
            {
                using (SqlCommand Comando = _connection.CreateCommand())
                {
                    Comando.CommandType = CommandType.Text;
                    Comando.CommandText = @"DELETE FROM pelagem WHERE pelagem_id=@Id";

                    Comando.Parameters.Add("@Id", SqlDbType.Int).Value = model.pelagem_id;

                    // Returns true only when at least one row was removed. A pelagem_id that does
                    // not exist returns false instead of throwing.
                    if (Comando.ExecuteNonQuery() > 0)
                    {
                        bDeletado= true;
                    }
                }
            }
            catch
            {
                throw;
            }
            return bDeletado;
        }



        public POJOS.Pelagem LocalizarRegistro(params object[] Keys)
        {
            POJOS.Pelagem model = null;
            try
            {
                using (SqlCommand Comando = _connection.CreateCommand())
                {
                    Comando.CommandType = CommandType.Text;

                    Comando.CommandText = sSqlPadrao + " WHERE pelagem_id=@Id";

                    // Only the first key is used, as the pelagem_id. A call with no arguments
                    // throws IndexOutOfRangeException before any SQL runs.
                    Comando.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = Comando.ExecuteReader())
                    {
                        // Returns null when nothing matches. On a match only the first row is
                        // read, and only pelagem_id and nome_pelagem are filled; the audit fields
                        // keep their defaults even though the query selects them.
                        if (reader.HasRows)
                        {
                            model = new POJOS.Pelagem();

                            reader.Read();
                            
                            model.pelagem_id = reader.GetInt32(0);

                            model.nome_pelagem = reader.GetString(1);


                        }

                    }
                }
            }
            catch 
            {
                throw;
            }
            return model;
        }

        public IEnumerable<POJOS.Pelagem> TodosRegistros(string cWHERE)
        {
            using (SqlCommand Comando = _connection.CreateCommand())
            {
                Comando.CommandType = CommandType.Text;

                // The filter is appended to the base query as written, so it must carry its own
                // WHERE keyword, e.g. "WHERE nome_pelagem LIKE 'A%'". A null filter also gives the
                // plain base query, because concatenating null adds nothing.
                if (cWHERE == "")
                {
                    Comando.CommandText = sSqlPadrao;
                }
                else
                {
                    Comando.CommandText = sSqlPadrao + cWHERE;
                }
                // As an iterator, this body runs only when the caller starts enumerating. The
                // reader then stays open on the shared connection until the loop ends or the
                // enumerator is disposed, so any other command on that connection during
                // enumeration needs MARS.
                using (SqlDataReader reader = Comando.ExecuteReader())
                {

                    while (reader.Read())
                    {

                        // NULL audit columns become null dates and 0 user ids. pelagem_id and
                        // nome_pelagem are read with no null check, so a NULL in either throws.
                        yield return new POJOS.Pelagem
                        {
                            pelagem_id = reader.GetInt32(0),

                            nome_pelagem = reader.GetString(1)
                            ,data_cadastro = reader.IsDBNull(2) ? (DateTime?)null : reader.GetDateTime(2)
                            ,data_ultima_alteracao = reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3)
                            ,usuario_cadastro_id = reader.IsDBNull(4) ? 0 : reader.GetInt32(4)
                            ,usuario_alteracao_id = reader.IsDBNull(5) ? 0 : reader.GetInt32(5)
                        };
                    }
                };
            }
        }
    }
}
