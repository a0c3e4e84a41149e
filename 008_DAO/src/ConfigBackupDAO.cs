using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace DAO
{
    public class ConfigBackupDAO
    {
        /// <summary>
        /// Every command in this class is created from this connection. It is never opened, closed
        /// or disposed here, so its lifetime belongs to the caller.
        /// </summary>
        private SqlConnection _connection;

        /// <summary>
        /// The column order fixes the ordinals the readers use: 0 id, 1 backup_ao_sair_sistema, 2
        /// to 4 the minute and daily hour/minute settings, 5 and 6 the dates, 7 and 8 the user ids,
        /// 9 compressao_dados and 10 caminho_servidor. The string ends right after (NOLOCK) with no
        /// trailing space, so any appended clause must start with a space.
        /// </summary>
        private string sSqlPadrao = "SELECT " +
               "config_backup_id, " +
               "backup_ao_sair_sistema, " +
               "backup_minutos, " +
               "backp_diario_hora, " +
               "backp_diario_minutos,  " +
               "data_cadastro,        " +
               "data_ultima_alteracao, " +
               "usuario_cadastro_id, " +
               "usuario_alteracao_id, " +
               "compressao_dados, " +
               "caminho_servidor " +
              "FROM config_backup (NOLOCK)";

        public ConfigBackupDAO(SqlConnection connection)
        {
            this._connection = connection;
        }

        

        public ConfigBackup InserirRegistro(ConfigBackup model)
        {
            try
            {

               

                using (SqlCommand cmdSql = this._connection.CreateCommand())
                {

                    cmdSql.CommandType = System.Data.CommandType.Text;
                    // The INSERT and the SET run as one batch, so SCOPE_IDENTITY returns the
                    // identity generated by this insert rather than one from another scope.
                    // Columns not listed here, including data_cadastro and the alteration fields,
                    // get whatever the table supplies.
                    cmdSql.CommandText = @"INSERT INTO config_backup" +
                                         "(compressao_dados, backup_ao_sair_sistema, backup_minutos, backp_diario_hora, backp_diario_minutos , usuario_cadastro_id, caminho_servidor ) " +
                                         " VALUES" +
                                         "( @compressao_dados,  @backup_ao_sair_sistema, @backup_minutos, @backp_diario_hora, @backp_diario_minutos, @usuario_cadastro_id, @caminho_servidor ) " +
                                         " SET @id = SCOPE_IDENTITY()";


                    cmdSql.Parameters.Add("@caminho_servidor", System.Data.SqlDbType.NVarChar).Value = model.caminho_servidor;
                    cmdSql.Parameters.Add("@compressao_dados", System.Data.SqlDbType.NVarChar).Value = model.compressao_dados;
                    cmdSql.Parameters.Add("@backup_ao_sair_sistema", System.Data.SqlDbType.NVarChar).Value = model.backup_ao_sair_sistema;
                    cmdSql.Parameters.Add("@backup_minutos", System.Data.SqlDbType.Int).Value = model.backup_minutos;
                    cmdSql.Parameters.Add("@backp_diario_hora", System.Data.SqlDbType.Int).Value = model.backup_diario_hora;
                    cmdSql.Parameters.Add("@backp_diario_minutos", System.Data.SqlDbType.Int).Value = model.backup_diario_minutos;
                   

                    cmdSql.Parameters.Add("@usuario_cadastro_id", System.Data.SqlDbType.Int).Value = model.usuario_cadastro_id;                   

                    
                    // AddWithValue with 0 makes @id an Int parameter. Because it is marked Output,
                    // its value is replaced after execution with the new config_backup_id.
                    cmdSql.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;

                    cmdSql.ExecuteNonQuery();

                    // The same model instance goes back to the caller, now carrying its database
                    // key.
                    model.config_backup_id = Convert.ToInt32(cmdSql.Parameters["@id"].Value);
                }

            }
            catch (Exception e)
            {

                // The message names this method and the database error text. The exception is then
                // rethrown, so callers still see the failure.
                MsgErroException.GeraMsgException("Metodo : ConfigBackupDAO.InserirRegistro\n Erro :" + e.Message);

                throw e;
            }

            return model;
        }

        public void AtualizarRegistro(ConfigBackup model)
        {
            try
            {

               

                using (SqlCommand cmdSql = this._connection.CreateCommand())
                {
                    cmdSql.CommandType = System.Data.CommandType.Text;
                    // Every editable column is overwritten from the model, while
                    // usuario_cadastro_id and data_cadastro are left untouched. The affected-row
                    // count is discarded, so a key that matches no row updates nothing and raises
                    // no error.
                    cmdSql.CommandText = @" UPDATE config_backup " +
                                          "    SET backup_ao_sair_sistema = @backup_ao_sair_sistema,  " +
                                          "        backup_minutos = @backup_minutos , " +
                                          "        backp_diario_hora = @backp_diario_hora , " +
                                          "        backp_diario_minutos = @backp_diario_minutos , " +
                                          "        data_ultima_alteracao=@data_ultima_alteracao, " +
                                          "        compressao_dados=@compressao_dados, " +
                                          "        caminho_servidor=@caminho_servidor," +
                                          "        usuario_alteracao_id=@usuario_alteracao_id " +
                                          "  WHERE config_backup_id = @config_backup_id";


                    cmdSql.Parameters.Add("@caminho_servidor", System.Data.SqlDbType.NVarChar).Value = model.caminho_servidor;
                    cmdSql.Parameters.Add("@compressao_dados", System.Data.SqlDbType.NVarChar).Value = model.compressao_dados;
                    cmdSql.Parameters.Add("@backup_ao_sair_sistema", System.Data.SqlDbType.NVarChar).Value = model.backup_ao_sair_sistema;
                    cmdSql.Parameters.Add("@backup_minutos", System.Data.SqlDbType.Int).Value = model.backup_minutos;
                    cmdSql.Parameters.Add("@backp_diario_hora", System.Data.SqlDbType.Int).Value = model.backup_diario_hora;
                    cmdSql.Parameters.Add("@backp_diario_minutos", System.Data.SqlDbType.Int).Value = model.backup_diario_minutos;                   

                    // The modification timestamp comes from the model, not from the server clock,
                    // so the caller must set data_ultima_alteracao before calling.
                    cmdSql.Parameters.Add("@data_ultima_alteracao", System.Data.SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    cmdSql.Parameters.Add("@usuario_alteracao_id", System.Data.SqlDbType.Int).Value = model.usuario_alteracao_id;                    
                    cmdSql.Parameters.Add("@config_backup_id", System.Data.SqlDbType.Int).Value = model.config_backup_id;

                    cmdSql.ExecuteNonQuery();


        
                }

            }
            catch (Exception e)
            {

                MsgErroException.GeraMsgException("Metodo : ConfigBackupDAO.AtualizarRegistro\n Erro :" + e.Message);

                throw e;
            }

        }

        public bool ExcluirRegistro(ConfigBackup model)
        {
            bool retorno = false;
            try
            {
                using (SqlCommand cmdSql = this._connection.CreateCommand())
                {
                    cmdSql.CommandType = System.Data.CommandType.Text;
                    cmdSql.CommandText = @"DELETE FROM config_backup " +
                                          " WHERE config_backup_id=@config_backup_id";

                    // Only the primary key is used; the model's other fields are ignored.
                    cmdSql.Parameters.Add("@config_backup_id", System.Data.SqlDbType.Int).Value = model.config_backup_id;


                    // Returns true when at least one row was removed and false when the id matched
                    // nothing.
                    if (cmdSql.ExecuteNonQuery() > 0)
                    {
                        retorno = true;
                    }
                }

            }
            catch (Exception e)
            {
                // The exception is rethrown without the MsgErroException report that insert and
                // update make.
                throw e;
            }
            return retorno;
        }

        

        /// <summary>
        /// Runs the whole unfiltered select but builds one object from the first row only. A null
        /// result means the table has no rows.
        /// </summary>
        public ConfigBackup ListaTodosRegistros()
        {
            ConfigBackup _model = null;



            try
            {
                using (SqlCommand cmdSql = this._connection.CreateCommand())
                {
                    cmdSql.CommandType = System.Data.CommandType.Text;
                    cmdSql.CommandText = this.sSqlPadrao;

                  

                    using (SqlDataReader reader = cmdSql.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            _model = new ConfigBackup();
                           
                            // Read is called once, so any later rows are ignored. The query has no
                            // ORDER BY, so which row comes first is up to the server.
                            reader.Read();
                            // Columns 0 to 4 are read without null checks and must be non-NULL.
                            // Columns 5 to 8 (dates and user ids) are not copied and keep the
                            // model's defaults.
                            _model.config_backup_id = reader.GetInt32(0);
                            _model.backup_ao_sair_sistema = reader.GetString(1);
                            _model.backup_minutos = reader.GetInt32(2);
                            _model.backup_diario_hora = reader.GetInt32(3);
                            _model.backup_diario_minutos = reader.GetInt32(4);
                            _model.compressao_dados = !reader.IsDBNull(9) ? reader.GetString(9) : "N";
                            _model.caminho_servidor = !reader.IsDBNull(10) ? reader.GetString(10) : "";
                          
                        }
                        else
                        {
                            _model = null;
                        }
                    }
                }

            }
            catch (Exception e)
            {
                throw e;
            }

            return _model;
        }

        /// <summary>
        /// This is an iterator, so nothing runs until the caller starts enumerating. The command
        /// and reader then stay open until enumeration ends or the enumerator is disposed, and the
        /// connection must stay open for that whole time.
        /// </summary>
        public IEnumerable<ConfigBackup> TodosRegistros(string cWHERE)
        {

            using (SqlCommand cmdSql = this._connection.CreateCommand())
            {
                cmdSql.CommandType = CommandType.Text;

                // cWHERE is appended as raw SQL text, for example " WHERE backup_minutos > 0". The
                // leading space is required because sSqlPadrao ends at (NOLOCK). A null cWHERE
                // takes the else branch, and concatenating null leaves the query unchanged, so
                // null behaves like the empty string.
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
                        // Unlike ListaTodosRegistros, this fills every column. NULL dates become
                        // null, and NULL user ids become 0.
                        yield return new ConfigBackup
                        {
                            config_backup_id = reader.GetInt32(0),
                            backup_ao_sair_sistema = reader.GetString(1),
                            backup_minutos = reader.GetInt32(2),
                            backup_diario_hora = reader.GetInt32(3),
                            backup_diario_minutos = reader.GetInt32(4),
                            data_cadastro = !reader.IsDBNull(5) ? reader.GetDateTime(5) : (DateTime?)null,
                            data_ultima_alteracao = !reader.IsDBNull(6) ? reader.GetDateTime(6) : (DateTime?)null,
                            usuario_cadastro_id = !reader.IsDBNull(7) ? reader.GetInt32(7) : 0,
                            usuario_alteracao_id = !reader.IsDBNull(8) ? reader.GetInt32(8) : 0,
                            compressao_dados = !reader.IsDBNull(9) ? reader.GetString(9) : "N",
                            caminho_servidor = !reader.IsDBNull(10) ? reader.GetString(10) : "",

                        };
                    }
                }
            }
        }

        
    }
}
