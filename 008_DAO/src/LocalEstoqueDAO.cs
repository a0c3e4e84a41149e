/*
 * Reads and writes rows of the local_estoque table as LocalEstoque objects, using one
 * SqlConnection that the caller supplies. The shape of the insert and update statements depends on
 * two static settings on DB.ConexaoSql, SetarConexao and DesativarAutoIncrementoPM. These decide
 * whether the database generates the id and hands it back, or the model supplies it. Reads fill
 * only the id, name and company fields, even though the shared SELECT returns seven columns. Every
 * command except getDataTable's adapter fill needs the connection to be open already.
 */
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
namespace DAO
{
    public class LocalEstoqueDAO
    {
        /// <summary>
        /// Owned by the caller; nothing in this class opens, closes or disposes it.
        /// </summary>
        private SqlConnection _connection;
        private string sSqlPadrao = "SELECT local_estoque_id         ,nome         ,empresa_id         ,data_cadastro         ,usuario_cadastro_id         ,data_ultima_alteracao         ,usuario_alteracao_id     " +
                                    "FROM local_estoque (NOLOCK) ";


        public LocalEstoqueDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        public LocalEstoque InserirRegistro(LocalEstoque model, SqlTransaction Tran)
        {
            try
            {
                    string TextoSQLPM = "SET IDENTITY_INSERT[dbo].[local_estoque] ON ";
                    string TextoSQLPMFinal = "SET IDENTITY_INSERT[dbo].[local_estoque] OFF ";
                    string sqlId = "";
                    string sqlValue = "";
                    // The id column is listed only when the model supplies the key; with the flag
                    // on, the statement begins "INSERT INTO local_estoque( local_estoque_id ,
                    // nome," and VALUES begins with "@id , ".
                    if ( DB.ConexaoSql.DesativarAutoIncrementoPM || DB.ConexaoSql.SetarConexao == "2" )
                    {
                        sqlId = " local_estoque_id , ";
                        sqlValue = "@id , ";
                    }

                    string sql = "INSERT INTO local_estoque(" + sqlId +
                                " nome," +
                                "empresa_id," +                             
                                "usuario_cadastro_id " +                                
                                ")" +
                                " VALUES(" + sqlValue +
                                "@nome," +
                                "@empresa_id," +
                                "@usuario_cadastro_id)";
            


                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                
                    if (DB.ConexaoSql.SetarConexao == "1")
                    {
                        if (DB.ConexaoSql.DesativarAutoIncrementoPM)
                        {
                            // An explicit value can only go into an identity column while
                            // IDENTITY_INSERT is ON. It is switched OFF in the same batch so that
                            // later inserts on this session generate ids again.
                            command.CommandText = TextoSQLPM + sql + TextoSQLPMFinal;
                        }
                        else
                        {
                            // The SET runs in the same batch so that SCOPE_IDENTITY() returns the
                            // id produced by this insert, not one from another scope.
                            command.CommandText = sql + " SET @id = SCOPE_IDENTITY()";
                        }
                           
                    }
                    else
                    {
                        if (DB.ConexaoSql.DesativarAutoIncrementoPM )
                        {                            
                            command.CommandText = TextoSQLPM + sql + TextoSQLPMFinal;
                        }
                        else
                        {
                            command.CommandText = sql;
                        }
                    }
                


                    command.Parameters.Add( "@nome", SqlDbType.NVarChar).Value = model.nome;
                    command.Parameters.Add( "@empresa_id", SqlDbType.Decimal).Value = model.empresa_id;                        
                    command.Parameters.Add( "@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;

                    // The @id parameter is added in both branches. It is an output when the
                    // database generates the key, and otherwise an input that carries the model's
                    // id, so the read-back below returns that same value.
                    if (DB.ConexaoSql.SetarConexao == "1" && !DB.ConexaoSql.DesativarAutoIncrementoPM)
                    {
                        command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    }
                    else
                    {
                        command.Parameters.Add("@id", SqlDbType.Int).Value = model.local_estoque_id; 
                    }

                    // SqlClient rejects a command on a connection with a pending local transaction
                    // unless that transaction is attached, so callers inside a transaction must
                    // pass it.
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();
                    model.local_estoque_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }

            }
            catch (Exception e)
            {
                // Logs the method name and message through MsgErroException, then rethrows so the
                // caller still sees the failure.
                MsgErroException.GeraMsgException("Metodo : LocalEstoqueDAO.InsereRegistro\n Erro :" + e.Message);
                throw e;
            }

            return model;
        }

        /// <summary>
        /// Overwrites nome, empresa_id and the alteration audit columns of the row with the model's
        /// id. data_cadastro and usuario_cadastro_id keep their inserted values, and when no row
        /// matches nothing is reported.
        /// </summary>
        public void AtualizarRegistro(LocalEstoque model, SqlTransaction tran)
        {
            try
            {
                
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;                        
                    command.CommandText = " UPDATE local_estoque " +
                                     " SET nome = @nome, "+
                                     "      empresa_id=@empresa_id,"+                                     
                                     "      data_ultima_alteracao=@DataUltimaAlteracao,"+
                                     "      usuario_alteracao_id=@UsuarioAlteracaoId " +                                
                                      " WHERE local_estoque_id = @local_estoque_id";
                    
                    command.Parameters.Add("@nome", SqlDbType.NVarChar).Value = model.nome;
                    command.Parameters.Add("@empresa_id", SqlDbType.Decimal).Value = model.empresa_id;
                        
                    // With SetarConexao "1" the alteration date comes from the model; otherwise it
                    // is the local clock of this process at the moment of the call.
                    if (DB.ConexaoSql.SetarConexao == "1")
                    {
                        command.Parameters.Add("@DataUltimaAlteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    }
                    else
                    {
                        var hora = DateTime.Now;
                        command.Parameters.Add("@DataUltimaAlteracao", SqlDbType.DateTime).Value = hora;
                    }

                    command.Parameters.Add("@UsuarioAlteracaoId", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    command.Parameters.Add("@local_estoque_id", SqlDbType.Int).Value = model.local_estoque_id;

                    if (tran != null)
                    {
                        command.Transaction = tran;
                    }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                MsgErroException.GeraMsgException("Metodo : LocalEstoqueDAO.AtualizarRegistro\n Erro :" + e.Message);
                throw e;
            }
        }

        /// <summary>
        /// Returns true when at least one row was deleted and false when no row had that id. No
        /// transaction is attached, so the connection must not hold a pending local transaction.
        /// </summary>
        public bool ExcluirRegistro(LocalEstoque model)
        {
            bool flag = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM local_estoque WHERE local_estoque_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.local_estoque_id;

                    if (command.ExecuteNonQuery() > 0)
                    {
                        flag = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return flag;
        }

        /// <summary>
        /// Keys[0] must be the id, and an empty Keys array throws IndexOutOfRangeException before
        /// any query runs. Returns null when no row matches.
        /// </summary>
        public LocalEstoque LocalizarRegistro(params object[] Keys)
        {
            LocalEstoque obj = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao +
                                      " WHERE local_estoque_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader rdr = cmd.ExecuteReader())
                    {
                        if (rdr.HasRows)
                        {
                            obj = new LocalEstoque();

                            // Reads only the first row and copies only id, nome and empresa_id, so
                            // the audit fields keep their defaults.
                            rdr.Read();
                            obj.local_estoque_id = rdr.GetInt32(0);
                            obj.nome = rdr.GetString(1);
                            obj.empresa_id = rdr.GetInt32(2);
                            
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return obj;
        }

        /// <summary>
        /// Runs the given SQL text as is and returns every resulting row in a new DataTable. Fill
        /// opens the connection itself if it is closed and closes it again afterwards.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            
            using (SqlCommand cmd = this._connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sqlConsulta;
                try
                {
                    SqlDataAdapter rdr = new SqlDataAdapter(cmd);
                    DataTable ds = new DataTable();
                    rdr.Fill(ds);

                    return ds;

                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            
        }

        /// <summary>
        /// This is a lazy iterator: no query runs until the result is enumerated. The reader keeps
        /// the connection busy until enumeration finishes or the enumerator is disposed.
        /// </summary>
        public IEnumerable<LocalEstoque> TodosRegistros(string cWHERE) 
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // cWHERE is appended as raw SQL after the base SELECT's trailing space; for
                // example, "WHERE empresa_id = 1" gives "... FROM local_estoque (NOLOCK) WHERE
                // empresa_id = 1". A null cWHERE also yields the bare SELECT, because
                // concatenating null adds nothing.
                if(cWHERE == "" )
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
                        yield return
                            new LocalEstoque
                            {
                                local_estoque_id = reader.GetInt32(0),                                
                                nome = reader.GetString(1),        
                                empresa_id = reader.GetInt32(2)
                            };
                    }
                }
            }
        }     
         
    }
}
