using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace DAO
{
    public class ConfigBackupLocalDAO  : IDao<ConfigBackupLocal>, IDisposable
    {
        private SqlConnection _connection;

        /// <summary>
        /// The string ends at (NOLOCK) with no trailing space, so any clause appended to it must
        /// begin with a space.
        /// </summary>
        private string sSqlPadrao = "SELECT config_backup_local_id, config_backup_id, local " +
             "FROM config_backup_local (NOLOCK)";

        public ConfigBackupLocalDAO(SqlConnection connection)
        {
            this._connection = connection;
        }

        

        public ConfigBackupLocal InserirRegistro(ConfigBackupLocal model)
        {
            try
            {

               

                using (SqlCommand cmdSql = this._connection.CreateCommand())
                {

                    cmdSql.CommandType = System.Data.CommandType.Text;
                    // The insert and SCOPE_IDENTITY run in one batch, so @id receives the identity
                    // generated by this insert. That value is copied into config_backup_local_id,
                    // and the same model is returned.
                    cmdSql.CommandText = @"INSERT INTO config_backup_local" +
                                         "(config_backup_id, local  ) " +
                                         " VALUES" +
                                         "( @config_backup_id, @local  ) " +
                                         " SET @id = SCOPE_IDENTITY()";


                    cmdSql.Parameters.Add("@config_backup_id", System.Data.SqlDbType.Int).Value = model.config_backup_id;
                    cmdSql.Parameters.Add("@local", System.Data.SqlDbType.NVarChar).Value = model.local;

                    
                    cmdSql.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;

                    cmdSql.ExecuteNonQuery();

                    model.config_backup_local_id = Convert.ToInt32(cmdSql.Parameters["@id"].Value);
                }

            }
            catch (Exception e)
            {

                // The error is reported with this method's name and then rethrown to the caller.
                MsgErroException.GeraMsgException("Metodo : ConfigBackupLocalDAO.InserirRegistro\n Erro :" + e.Message);

                throw e;
            }

            return model;
        }

        public void AtualizarRegistro(ConfigBackupLocal model)
        {
            try
            {

               

                using (SqlCommand cmdSql = this._connection.CreateCommand())
                {
                    cmdSql.CommandType = System.Data.CommandType.Text;
                    // Only local changes. config_backup_id is not in the SET list, so this method
                    // cannot move a row to another backup, and an id that matches no row updates
                    // nothing without an error.
                    cmdSql.CommandText = @" UPDATE config_backup_local " +
                                          "    SET local = @local  " +
                                          "  WHERE config_backup_local_id = @config_backup_local_id";


                    cmdSql.Parameters.Add("@local", System.Data.SqlDbType.NVarChar).Value = model.local;
                   
                    cmdSql.Parameters.Add("@config_backup_local_id", System.Data.SqlDbType.Int).Value = model.config_backup_local_id;

                    cmdSql.ExecuteNonQuery();
                }

            }
            catch (Exception e)
            {

                MsgErroException.GeraMsgException("Metodo : ConfigBackupLocalDAO.AtualizarRegistro\n Erro :" + e.Message);

                throw e;
            }

        }

        /// <summary>
        /// Empty: the class holds no resources of its own, and the connection stays with whoever
        /// passed it in.
        /// </summary>
        public void Dispose()
        {
        }

        public bool ExcluirRegistro(ConfigBackupLocal model)
        {
            bool retorno = false;
            try
            {
                using (SqlCommand cmdSql = this._connection.CreateCommand())
                {
                    cmdSql.CommandType = System.Data.CommandType.Text;
                    cmdSql.CommandText = @"DELETE FROM config_backup_local " +
                                          " WHERE config_backup_local_id=@config_backup_local_id";

                    cmdSql.Parameters.Add("@config_backup_local_id", System.Data.SqlDbType.Int).Value = model.config_backup_local_id;

                    // True when a row was deleted, false when the id matched none.
                    if (cmdSql.ExecuteNonQuery() > 0)
                    {
                        retorno = true;
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return retorno;
        }

        /// <summary>
        /// The model argument is not used, and every row is returned. ToList drains the iterator,
        /// so the reader is closed before the list comes back.
        /// </summary>
        public List<ConfigBackupLocal> ListaTodosRegistros(ConfigBackupLocal model)
        {
            return TodosRegistros("").ToList();
        }

        public ConfigBackupLocal LocalizarRegistro(params object[] Keys)
        {
            ConfigBackupLocal retorno = null;

            try
            {
                using (SqlCommand cmdSql = this._connection.CreateCommand())
                {
                    cmdSql.CommandType = CommandType.Text;
                    cmdSql.CommandText = this.sSqlPadrao + " WHERE config_backup_local_id=@config_backup_local_id";


                    // Only Keys[0] is used, as the config_backup_local_id, and extra keys are
                    // ignored. An empty Keys array throws IndexOutOfRangeException before any
                    // query runs.
                    cmdSql.Parameters.Add("@config_backup_local_id", System.Data.SqlDbType.Int).Value = Keys[0];


                    using (SqlDataReader reader = cmdSql.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            retorno = new ConfigBackupLocal();
                            // The filter is on the primary key, so at most one row is read. local
                            // must be non-NULL because GetString is used without a check. When
                            // nothing matches, retorno stays null.
                            reader.Read();

                            retorno.config_backup_local_id = reader.GetInt32(0);
                            retorno.config_backup_id = reader.GetInt32(1);
                            retorno.local = reader.GetString(2);
                           
                        }
                        
                    }
                }

            }
            catch (Exception e)
            {
                throw e;
            }

            return retorno;

        }

        

        /// <summary>
        /// Execution is deferred, as with any iterator: the query runs on the first MoveNext, and
        /// the reader stays open until enumeration finishes, so the connection must remain open
        /// meanwhile. A null cWHERE concatenates to the bare query, the same as the empty string.
        /// </summary>
        public IEnumerable<ConfigBackupLocal> TodosRegistros(string cWHERE)
        {

            using (SqlCommand cmdSql = this._connection.CreateCommand())
            {
                cmdSql.CommandType = CommandType.Text;

                if (cWHERE == "")
                {
                    cmdSql.CommandText = sSqlPadrao;
                }
                else
                {
                    cmdSql.CommandText = sSqlPadrao + cWHERE;
                }


                
                using (SqlDataReader reader = cmdSql.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new ConfigBackupLocal
                        {
                            config_backup_local_id = reader.GetInt32(0),
                            config_backup_id = reader.GetInt32(1),
                            local = reader.GetString(2),
                           

                        };
                    }
                }
            }
        }

        public DataTable getDataTable(int IdBackup)
        {
            using (SqlCommand cmdSql = this._connection.CreateCommand())
            {
                cmdSql.CommandType = CommandType.Text;
                cmdSql.CommandText = sSqlPadrao + " WHERE config_backup_id=@config_backup_id";

                cmdSql.Parameters.Add("@config_backup_id", System.Data.SqlDbType.Int).Value = IdBackup;

                try
                {
                    SqlDataAdapter ada = new SqlDataAdapter(cmdSql);
                    DataTable dt = new DataTable();
                    ada.Fill(dt);
                    return dt;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }



    }
}
