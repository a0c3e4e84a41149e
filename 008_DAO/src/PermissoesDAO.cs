/*
 * Stores rows in the permissoes table and maps them to POJOS.Permissoes. Each row ties a login to
 * a form and module, with a set of text-valued flag columns. It uses a caller-supplied
 * SqlConnection that no method opens or closes. The insert and the full update take an optional
 * SqlTransaction; the deletes, the narrow update and the reads run outside any transaction.
 * DB.ConexaoSql.SetarConexao decides how the insert obtains its key, and whether the full update
 * writes the model's change date and time or clears them. Reads share one sixteen-column SELECT
 * that fills nullable audit fields with null or 0.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

using System.Windows.Forms;


namespace DAO
{
    public class PermissoesDAO
    {
        /// <summary>
        /// Every command runs on this connection. It is stored as given, and its open state and
        /// lifetime stay with the caller.
        /// </summary>
        private SqlConnection _connection;

        private string sSqlPadrao = @" SELECT 
permissoes_id 
, login_id
,  nome_forma
,  insere
,  atualiza
,  deleta
,  consulta
,  relatorio
,  permitir
,  data_cadastro
,  hora_cadastro
,  usuario_cadastro_id
,  data_ultima_alteracao
,  hora_ultima_alteracao
,  usuario_alteracao_id
,  modulo 
 FROM permissoes (NOLOCK) ";


        public PermissoesDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts one permission row and returns the same model. In the "1" mode IdPermissoes is
        /// overwritten with the generated key; otherwise it must already hold the key to insert.
        /// </summary>
        public POJOS.Permissoes InserirRegistro(POJOS.Permissoes model,SqlTransaction Tran )
        {
            try
            {
                using (SqlCommand Comando = _connection.CreateCommand())
                {
                    Comando.CommandType = CommandType.Text;

                    // In this mode the table is expected to generate permissoes_id itself.
                    // SCOPE_IDENTITY in the same batch returns that value through @id.
                    if (DB.ConexaoSql.SetarConexao == "1")
                    {
                        Comando.CommandText = @"INSERT INTO permissoes(login_id,nome_forma, insere , atualiza, deleta , consulta, relatorio, permitir,   usuario_cadastro_id, modulo ) 
                            VALUES(@login_id,@nome_forma, @insere , @atualiza, @deleta , @consulta, @relatorio, @permitir,@usuario_cadastro_id, @modulo); SET @id = SCOPE_IDENTITY()";
                    }
                    else
                    {
                        // In any other mode the key is written explicitly from the model, and
                        // there is no output step.
                        Comando.CommandText = @"INSERT INTO permissoes(permissoes_id,login_id,nome_forma, insere , atualiza, deleta , consulta, relatorio, permitir,   usuario_cadastro_id, modulo ) 
                            VALUES(@Id,@login_id,@nome_forma, @insere , @atualiza, @deleta , @consulta, @relatorio, @permitir,@usuario_cadastro_id, @modulo);";
                    }

                    // SqlClient binds parameters by name, so the order they are added in need not
                    // match the column list of either INSERT.
                    Comando.Parameters.Add("@modulo", SqlDbType.NVarChar).Value= model.Modulo;

                    Comando.Parameters.Add("@login_id", SqlDbType.Int).Value= model.IdLogin;


                    Comando.Parameters.Add("@nome_forma", SqlDbType.NVarChar).Value= model.NomeForm;
                    
                    
                    // Each flag is sent as NVarChar text exactly as held on the model; no
                    // conversion or validation happens here.
                    Comando.Parameters.Add("@insere", SqlDbType.NVarChar).Value= model.Insere;
                    
                    
                    Comando.Parameters.Add("@atualiza", SqlDbType.NVarChar).Value= model.Atualiza;
                    
                    
                    Comando.Parameters.Add("@deleta", SqlDbType.NVarChar).Value= model.Deleta;
                    
                    
                    Comando.Parameters.Add("@consulta", SqlDbType.NVarChar).Value= model.Consulta;
                    
                    
                    Comando.Parameters.Add("@relatorio", SqlDbType.NVarChar).Value= model.Relatorio;
                    
                    
                    Comando.Parameters.Add("@permitir", SqlDbType.NVarChar).Value= model.Permitir;
                    
                    
                    Comando.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value= model.IdUsuarioCadastro;
                    // @id plays two roles. It is an int output filled by SCOPE_IDENTITY in the "1"
                    // mode, and an input carrying IdPermissoes in the other mode.
                    if (DB.ConexaoSql.SetarConexao == "1")
                    {
                        Comando.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    }
                    else
                    {
                        // Here the key comes from the caller. If it duplicates an existing key,
                        // the INSERT fails in the database and the exception is rethrown.
                        Comando.Parameters.Add("@id", SqlDbType.Int).Value =model.IdPermissoes;
                    }
                    // A command on a connection with a pending local transaction must be enrolled
                    // in it before it can run. With a null Tran the insert runs on its own.
                    if (Tran != null)
                    {
                        Comando.Transaction = Tran;
                    }

                    
                    Comando.ExecuteNonQuery();
                    // In the "1" mode this stores the generated key. In the other mode it reads
                    // back the input value, so IdPermissoes is unchanged, e.g. 42 stays 42.
                    model.IdPermissoes= Convert.ToInt32(Comando.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return model;
        }
        /// <summary>
        /// Rewrites the six flags and the change audit columns of the row with the model's
        /// IdPermissoes. login_id, nome_forma, modulo and the creation audit columns are left as
        /// they were.
        /// </summary>
        public void AtualizarRegistro(POJOS.Permissoes model,SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand Comando = _connection.CreateCommand())
                {
                    Comando.CommandType = CommandType.Text;
                    Comando.CommandText = @" UPDATE permissoes 
     SET 
         insere = @insere,
          atualiza = @atualiza,
          deleta = @deleta,
          consulta = @consulta,
          relatorio = @relatorio,
          permitir = @permitir,
          data_ultima_alteracao=@DataUltimaAlteracao,
         hora_ultima_alteracao=@HoraUltimaAlteracao,
         usuario_alteracao_id=@UsuarioAlteracaoId  
         WHERE permissoes_id = @permissoes_id";

          
          
                    Comando.Parameters.Add("@insere", SqlDbType.NVarChar).Value = model.Insere;
          
          
                    Comando.Parameters.Add("@atualiza", SqlDbType.NVarChar).Value = model.Atualiza;
          
          
                    Comando.Parameters.Add("@deleta", SqlDbType.NVarChar).Value = model.Deleta;
          
          
                    Comando.Parameters.Add("@consulta", SqlDbType.NVarChar).Value = model.Consulta;
          
          
                    Comando.Parameters.Add("@relatorio", SqlDbType.NVarChar).Value = model.Relatorio;
          
          
                    Comando.Parameters.Add("@permitir", SqlDbType.NVarChar).Value = model.Permitir;
                    // In the "1" mode the model's change date and time are written;
                    // HoraUltimaAlteracao is sent as SQL time, matching the TimeSpan the readers
                    // expect.
                    if (DB.ConexaoSql.SetarConexao == "1")
                    {


                        Comando.Parameters.Add("@DataUltimaAlteracao", SqlDbType.DateTime).Value = model.DataUltimaAlteracao;

                        Comando.Parameters.Add("@HoraUltimaAlteracao", SqlDbType.Time).Value = model.HoraUltimaAlteracao;
                    }
                    else
                    {
                        // In any other mode both change columns are set to NULL, whatever the
                        // model holds. Only the changing user id is recorded.
                        Comando.Parameters.Add("@DataUltimaAlteracao", SqlDbType.DateTime).Value = DBNull.Value;

                        Comando.Parameters.Add("@HoraUltimaAlteracao", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    Comando.Parameters.Add("@UsuarioAlteracaoId", SqlDbType.Int).Value = model.IdUsuarioAlteracao;

                    Comando.Parameters.Add("@permissoes_id", SqlDbType.Int).Value = model.IdPermissoes;
                    // Enrolls the command in the caller's transaction when one is given, as the
                    // insert does.
                    if (Tran != null)
                    {
                        Comando.Transaction = Tran;
                    }

                    // The affected-row count is discarded, so an IdPermissoes that matches no row
                    // completes silently.
                    Comando.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Updates only the permitir flag and the change audit columns of one row. Unlike
        /// AtualizarRegistro, it always writes the model's date and time regardless of
        /// DB.ConexaoSql.SetarConexao, and it takes no transaction.
        /// </summary>
        public void AtualizarNFEC(POJOS.Permissoes model)
        {
            try
            {
                using (SqlCommand Comando = _connection.CreateCommand())
                {
                    Comando.CommandType = CommandType.Text;
                    Comando.CommandText = @" UPDATE permissoes 
     SET 
          permitir = @permitir,
          data_ultima_alteracao=@DataUltimaAlteracao,
         hora_ultima_alteracao=@HoraUltimaAlteracao,
         usuario_alteracao_id=@UsuarioAlteracaoId  
         WHERE permissoes_id = @permissoes_id";

          

                    Comando.Parameters.Add("@permitir", SqlDbType.NVarChar).Value = model.Permitir;

                    Comando.Parameters.Add("@DataUltimaAlteracao", SqlDbType.DateTime).Value = model.DataUltimaAlteracao;

                    Comando.Parameters.Add("@HoraUltimaAlteracao", SqlDbType.Time).Value = model.HoraUltimaAlteracao;

                    Comando.Parameters.Add("@UsuarioAlteracaoId", SqlDbType.Int).Value = model.IdUsuarioAlteracao;

                    Comando.Parameters.Add("@permissoes_id", SqlDbType.Int).Value = model.IdPermissoes;

                    // As in the other updates, a missing row produces no error.
                    Comando.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Deletes by IdPermissoes and returns true only when a row was removed. A key that does
        /// not exist returns false.
        /// </summary>
        public bool ExcluirRegistro(POJOS.Permissoes model)
        {
            bool bDeletado = false;

            try
            {
                using (SqlCommand Comando = _connection.CreateCommand())
                {
                    Comando.CommandType = CommandType.Text;
                    Comando.CommandText = @"DELETE FROM permissoes WHERE permissoes_id=@Id";

                    Comando.Parameters.Add("@Id", SqlDbType.Int).Value = model.IdPermissoes;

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

        /// <summary>
        /// Removes every permission row for one login in one module in a single statement. It
        /// returns true if at least one row went, and false when the pair had none.
        /// </summary>
        public bool ExcluirRegistroPermissoes(POJOS.Permissoes model)
        {
            bool bDeletado = false;

            try
            {
                using (SqlCommand Comando = _connection.CreateCommand())
                {
                    Comando.CommandType = CommandType.Text;
                    // Both conditions must hold, so rows of the same login in other modules
                    // survive.
                    Comando.CommandText = @"DELETE FROM permissoes WHERE login_id=@Id and modulo=@modulo";

                    Comando.Parameters.Add("@Id", SqlDbType.Int).Value = model.IdLogin;

                    Comando.Parameters.Add("@modulo", SqlDbType.NVarChar).Value= model.Modulo;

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



        /// <summary>
        /// Returns the fully mapped row for a permissoes_id, or null when no row matches.
        /// </summary>
        public POJOS.Permissoes LocalizarRegistro(params object[] Keys)
        {
            POJOS.Permissoes model = null;
            try
            {
                using (SqlCommand Comando = _connection.CreateCommand())
                {
                    Comando.CommandType = CommandType.Text;

                    Comando.CommandText = sSqlPadrao + " WHERE permissoes_id=@Id";

                    // Keys[0] is the permissoes_id. Further keys are ignored, and an empty array
                    // throws before the query runs.
                    Comando.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

         

                    using (SqlDataReader reader = Comando.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new POJOS.Permissoes();

                            // HasRows has already confirmed a row exists, so this Read positions
                            // the reader on the first row.
                            reader.Read();
          
          
                            model.IdPermissoes = reader.GetInt32(0);

          
          
                            // Ordinals 1 to 8 are read with no null check, so a NULL login, form
                            // or flag throws instead of being mapped.
                            model.IdLogin = reader.GetInt32(1);

          
          
                            model.NomeForm = reader.GetString(2);

          
          
                            model.Insere = reader.GetString(3);

          
          
                            model.Atualiza = reader.GetString(4);

          
          
                            model.Deleta = reader.GetString(5);

          
          
                            model.Consulta = reader.GetString(6);

          
          
                            model.Relatorio = reader.GetString(7);

          
          
                            model.Permitir = reader.GetString(8);

            	
            	// Nullable audit columns map to null for dates and times and to 0 for user ids.
            	model.DataCadastro = reader.IsDBNull(9) ? (DateTime?)null : reader.GetDateTime(9);
            	
            	model.HoraCadastro = reader.IsDBNull(10) ? (TimeSpan?)null : reader.GetTimeSpan(10);
            	
            	model.IdUsuarioCadastro = reader.IsDBNull(11) ? 0 : reader.GetInt32(11);
            	
            	model.DataUltimaAlteracao = reader.IsDBNull(12) ? (DateTime?)null : reader.GetDateTime(12);
            	
            	model.HoraUltimaAlteracao = reader.IsDBNull(13) ? (TimeSpan?)null : reader.GetTimeSpan(13);
            	
            	model.IdUsuarioAlteracao = reader.IsDBNull(14) ? 0 : reader.GetInt32(14);
            	
            	model.Modulo = reader.IsDBNull(15) ? "NFCe" : reader.GetString(15);

                        
                        }

                    }
                }
            }
            catch (Exception Erro)
            {
                throw Erro;
            }
            return model;
        }

        /// <summary>
        /// Looks up a row by login and module. Keys[0] is the login id and Keys[1] the module text,
        /// so both must be supplied.
        /// </summary>
        public POJOS.Permissoes LocalizarRegistroPermissoes(params object[] Keys)
        {
            POJOS.Permissoes model = null;
            try
            {
                using (SqlCommand Comando = _connection.CreateCommand())
                {
                    Comando.CommandType = CommandType.Text;

                    // With no ORDER BY, the row that is returned when several match the pair is
                    // not defined.
                    Comando.CommandText = sSqlPadrao + " WHERE login_id=@Id AND modulo=@Modulo";

                    Comando.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    Comando.Parameters.Add("@Modulo", SqlDbType.NVarChar).Value = Keys[1];



                    using (SqlDataReader reader = Comando.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new POJOS.Permissoes();

                            reader.Read();


                            // Only IdPermissoes is filled and every other field keeps its default,
                            // so a non-null result shows whether the pair exists and what key it
                            // has.
                            model.IdPermissoes = reader.GetInt32(0);



                        }

                    }
                }
            }
            catch (Exception Erro)
            {
                throw Erro;
            }
            return model;
        }




        /// <summary>
        /// Loads every row of any query into a new DataTable shaped like the query's result, with
        /// no transaction attached.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand Comando = _connection.CreateCommand())
            {
                Comando.CommandType = CommandType.Text;

                Comando.CommandText = sqlConsulta;
                try
                {
                    DataTable tabela = new DataTable();
                    SqlDataAdapter dataAdapter = new SqlDataAdapter(Comando);
                    // Fill opens a closed connection for the duration of the load and closes it
                    // again; an already open connection stays open.
                    dataAdapter.Fill(tabela);
                    return tabela;
                }
                catch (Exception Erro)
                {
                    throw Erro;
                }


            }
        }









        /// <summary>
        /// Streams mapped rows of the base query, optionally filtered. Nothing executes until the
        /// caller begins enumerating, and the reader holds the connection until enumeration ends.
        /// </summary>
        public IEnumerable<POJOS.Permissoes> TodosRegistros(string cWHERE)
        {
            using (SqlCommand Comando = _connection.CreateCommand())
            {
                Comando.CommandType = CommandType.Text;

                // cWHERE is appended as written and must bring its own WHERE keyword, e.g. "WHERE
                // login_id = 5". An empty string returns every row.
                if (cWHERE == "")
                {
                    Comando.CommandText = sSqlPadrao;
                }
                else
                {
                    Comando.CommandText = sSqlPadrao + cWHERE;
                }
                using (SqlDataReader reader = Comando.ExecuteReader())
                {

                    while (reader.Read())
                    {

                        // The mapping matches LocalizarRegistro column for column. Ordinals 0 to 8
                        // have no null check, and a NULL modulo becomes "NFCe".
                        yield return new POJOS.Permissoes
                        {
                            IdPermissoes = reader.GetInt32(0),
 
						 	IdLogin = reader.GetInt32(1),
 
						 	NomeForm = reader.GetString(2),
 
						 	Insere = reader.GetString(3),
 
						 	Atualiza = reader.GetString(4),
 
						 	Deleta = reader.GetString(5),
 
						 	Consulta = reader.GetString(6),
 
						 	Relatorio = reader.GetString(7),
 
						 	Permitir = reader.GetString(8)
							,DataCadastro = reader.IsDBNull(9) ? (DateTime?)null : reader.GetDateTime(9)
							,HoraCadastro = reader.IsDBNull(10) ? (TimeSpan?)null : reader.GetTimeSpan(10)
							,IdUsuarioCadastro = reader.IsDBNull(11) ? 0 : reader.GetInt32(11)
							,DataUltimaAlteracao = reader.IsDBNull(12) ? (DateTime?)null : reader.GetDateTime(12)
							,HoraUltimaAlteracao = reader.IsDBNull(13) ? (TimeSpan?)null : reader.GetTimeSpan(13)
							,IdUsuarioAlteracao = reader.IsDBNull(14) ? 0 : reader.GetInt32(14)
							,Modulo = reader.IsDBNull(15) ? "NFCe" : reader.GetString(15)
        };
                    }
                };
            }
        }
    }
}
