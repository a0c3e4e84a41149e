using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace DAO
{
    public class ConfiguracaoSistemaDAO
    {
        private SqlConnection _connection;

        /// <summary>
        /// The column order sets the reader ordinals: 0 parametro, 1 valorparametro, 2 empresa_id.
        /// Unlike the other queries in this project, this one ends with a space, so a clause can be
        /// appended directly.
        /// </summary>
        private string sSqlPadrao = "SELECT parametro , " +
       "       valorparametro , " +
        "      empresa_id " +
        "    FROM config (NOLOCK) ";

        public ConfiguracaoSistemaDAO(SqlConnection connection)
        {
            this._connection = connection;
        }

        

        public ConfiguracaoSistema InserirRegistro(ConfiguracaoSistema model, SqlTransaction tran)
        {
            try
            {

                
               

                using (SqlCommand cmdSql = this._connection.CreateCommand())
                {

                    cmdSql.CommandType = System.Data.CommandType.Text;
                    // No identity is read back, since the caller already supplies the parametro
                    // and empresa_id that the other methods look rows up by. The model is returned
                    // unchanged.
                    cmdSql.CommandText = @"INSERT INTO config"+
                                         "(valorparametro,parametro,empresa_id ) " +
                                         " VALUES" +
                                         "(@valorparametro,@parametro,@empresa_id);";


                    cmdSql.Parameters.Add("@valorparametro", System.Data.SqlDbType.NVarChar).Value = model.ValorParametro;
                    cmdSql.Parameters.Add("@parametro", System.Data.SqlDbType.NVarChar).Value = model.Parametro;
                    cmdSql.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = model.IdEmpresa;

                    // A null tran runs the command outside any transaction. When the connection
                    // has a pending transaction, ADO.NET requires the command's Transaction to be
                    // set, so callers working inside a transaction must pass it.
                    if (tran != null)
                    {
                        cmdSql.Transaction = tran;

                    }

                    cmdSql.ExecuteNonQuery();

                }

            }
            catch (Exception e)
            {

               
                throw e;
            }

            return model;
        }

        public void AtualizarRegistro(ConfiguracaoSistema model, SqlTransaction tran)
        {
            try
            {

               

                using (SqlCommand cmdSql = this._connection.CreateCommand())
                {
                    cmdSql.CommandType = System.Data.CommandType.Text;
                    // Only valorparametro changes. A parametro/company pair that does not exist
                    // updates no rows and raises no error, so a missing pair has to be created
                    // with InserirRegistro.
                    cmdSql.CommandText = @" UPDATE config " +
                                          "    SET valorparametro = @valorparametro  " +
                                          "  WHERE parametro = @parametro and empresa_id = @empresa_id";


                    cmdSql.Parameters.Add("@valorparametro", System.Data.SqlDbType.NVarChar).Value = model.ValorParametro;
                    cmdSql.Parameters.Add("@parametro", System.Data.SqlDbType.NVarChar).Value = model.Parametro;
                    cmdSql.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = model.IdEmpresa;

                    if (tran != null)
                    {
                        cmdSql.Transaction = tran;

                    }

                    cmdSql.ExecuteNonQuery();
                }

            }
            catch (Exception e)
            {

       
                // The exception is rethrown without a MsgErroException report.
                throw e;
            }
        }
     


        /// <summary>
        /// This is an iterator: the query runs when enumeration begins and the reader stays open
        /// until it ends, so the connection must stay open for the whole loop. valorparametro must
        /// be non-NULL in every row of the company because it is read with GetString.
        /// </summary>
        public IEnumerable<ConfiguracaoSistema> TodosRegistros(int IdEmpresa)
        {

            using (SqlCommand cmdSql = this._connection.CreateCommand())
            {
                cmdSql.CommandType = CommandType.Text;
                cmdSql.CommandText = sSqlPadrao + "  WHERE empresa_id = @empresa_id";

                cmdSql.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = IdEmpresa;

                using (SqlDataReader reader = cmdSql.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new ConfiguracaoSistema
                        {
                           Parametro = reader.GetString(0),
                           ValorParametro = reader.GetString(1),
                           IdEmpresa = reader.GetInt32(2)


                        };
                    }
                }
            }
        }

        public IEnumerable<ConfiguracaoSistema> Concentrador (int IdEmpresa)
        {

            using (SqlCommand cmdSql = this._connection.CreateCommand())
            {
                cmdSql.CommandType = CommandType.Text;
                cmdSql.CommandText = sSqlPadrao + "  WHERE empresa_id = @empresa_id";

                cmdSql.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = IdEmpresa;

                using (SqlDataReader reader = cmdSql.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new ConfiguracaoSistema
                        {
                            Parametro = reader.GetString(0),
                            ValorParametro = reader.GetString(1)


                        };
                    }
                }
            }
        }

        





        /// <summary>
        /// Runs the same UPDATE as AtualizarRegistro, but never inside a transaction. Failures are
        /// passed to MsgErroException.GeraMsgException before being rethrown.
        /// </summary>
        public void Atualizar(ConfiguracaoSistema model)
        {
            try
            {

               

                using (SqlCommand cmdSql = this._connection.CreateCommand())
                {
                    cmdSql.CommandType = System.Data.CommandType.Text;
                    cmdSql.CommandText = @" UPDATE config " +
                                          "    SET ValorParametro = @ValorParametro  " +
                                          "  WHERE Parametro = @Parametro AND empresa_id = @empresa_id";


                    cmdSql.Parameters.Add("@ValorParametro", System.Data.SqlDbType.NVarChar).Value = model.ValorParametro;
                    cmdSql.Parameters.Add("@Parametro", System.Data.SqlDbType.NVarChar).Value = model.Parametro;
                    // The company id is bound as NVarChar text, so 3 is sent as "3", and the
                    // server converts it when comparing with empresa_id.
                    cmdSql.Parameters.Add("@empresa_id", System.Data.SqlDbType.NVarChar).Value = model.IdEmpresa;
                    cmdSql.ExecuteNonQuery();


        
                }

            }
            catch (Exception e)
            {

                MsgErroException.GeraMsgException("Metodo : ConfiguracaoSistemaDAO.AtualizarRegistro\n Erro :" + e.Message);

                throw e;
            }

        }

       

        public ConfiguracaoSistema LocalizarRegistro(string NomeParametro, int idEmpresa)
        {
            ConfiguracaoSistema _model = null;

            try
            {
                using (SqlCommand cmdSql = this._connection.CreateCommand())
                {
                    cmdSql.CommandType = CommandType.Text;
                    // Returns the row for this parameter name and company, or null when none
                    // exists.
                    cmdSql.CommandText = this.sSqlPadrao + " WHERE parametro = @parametro and empresa_id = @idEmpresa ";


                    cmdSql.Parameters.Add("@parametro", System.Data.SqlDbType.NVarChar).Value = NomeParametro;
                    cmdSql.Parameters.Add("@idEmpresa", System.Data.SqlDbType.Int).Value = idEmpresa;

                 

                    

                    using (SqlDataReader reader = cmdSql.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            _model = new ConfiguracaoSistema();

                            // There is only one Read, so if duplicate pairs exist, only the first
                            // row returned is used.
                            reader.Read();
                            _model.Parametro = reader.GetString(0);
                            _model.ValorParametro = reader.GetString(1);
                            _model.IdEmpresa = reader.GetInt32(2);
                           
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
        /// Returns only ValorParametro, taken from the company's usuarioemail parameter when its
        /// value contains a fixed substring. Parametro and IdEmpresa are left unset, and the result
        /// is null when the company has no such value.
        /// </summary>
        public ConfiguracaoSistema LocalizarRegistroEmailDiamante(int idEmpresa)
        {
            ConfiguracaoSistema _model = null;

            string sqlPadrao = "SELECT valorparametro from config (nolock) ";

            try
            {
                using (SqlCommand cmdSql = this._connection.CreateCommand())
                {
                    cmdSql.CommandType = CommandType.Text;
                    // The pattern is literal text in the query, and only the company id is a
                    // parameter. Because % is on both sides, LIKE matches the substring anywhere
                    // in the value.
                    cmdSql.CommandText = sqlPadrao + " WHERE parametro = 'usuarioemail' and valorparametro like '%elvavia%' and empresa_id = @idEmpresa ";


                    cmdSql.Parameters.Add("@idEmpresa", System.Data.SqlDbType.Int).Value = idEmpresa;



                    
                    
                    using (SqlDataReader reader = cmdSql.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            _model = new ConfiguracaoSistema();

                            reader.Read();
                           
                            _model.ValorParametro = reader.GetString(0);
                          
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

        public string GetTamanhoBanco(string nomeBanco)
        {
            // sys.master_files reports size in 8 KB pages for each file of each database, so
            // summing the pages and multiplying by 8 / 1024 gives megabytes. For example, a
            // 12800-page data file plus a 1280-page log gives 14080 * 8 / 1024 = 110. Integer
            // division truncates, so a 100-page total reports 0.
            string sqlPadrao =
                "SELECT SUM(size) * 8 / 1024 AS tamanho_MB " +
                "FROM sys.master_files " +
                "WHERE DB_NAME(database_id) = @nomeBanco";



            // "0" is also what comes back for an unknown name, because SUM over no rows yields a
            // single NULL row, which the IsDBNull check skips.
            string retorno = "0";

            try
            {
                using (SqlCommand cmdSql = this._connection.CreateCommand())
                {
                    cmdSql.CommandType = CommandType.Text;
                    cmdSql.CommandText = sqlPadrao;
                    cmdSql.Parameters.Add("@nomeBanco", System.Data.SqlDbType.NVarChar).Value = nomeBanco;


                    using (SqlDataReader reader = cmdSql.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            reader.Read();
                            if (!reader.IsDBNull(0))
                            {
                                // GetInt32 matches the result type, because SUM over the int size
                                // column returns int.
                                retorno = (reader.GetInt32(0)).ToString();
                            }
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

        public string GetCaminhoBanco(string nomeBanco)
        {
            // The type_desc = 'ROWS' filter keeps data files and drops log files. A database with
            // several data files returns one row per file, and only the first row returned is
            // read.
            string sqlPadrao =
                            @"
                            SELECT 
                                physical_name as caminho_banco
                            FROM
                                sys.master_files
                            WHERE
                                DB_NAME(database_id) = @nomeBanco AND type_desc = 'ROWS'";



            // Null, not an empty string, signals that no data file was found for the name.
            string retorno = null;

            try
            {
                using (SqlCommand cmdSql = this._connection.CreateCommand())
                {
                    cmdSql.CommandType = CommandType.Text;
                    cmdSql.CommandText = sqlPadrao;
                    cmdSql.Parameters.Add("@nomeBanco", System.Data.SqlDbType.NVarChar).Value = nomeBanco;


                    using (SqlDataReader reader = cmdSql.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            reader.Read();
                            retorno = (reader.GetString(0));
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
        /// Counts config rows by wrapping sSqlPadrao as a subquery. cWHERE, for example "WHERE
        /// empresa_id = 1", is appended after the alias, so it filters the outer query and can only
        /// use the subquery's columns parametro, valorparametro and empresa_id. A null or empty
        /// cWHERE counts the rows of every company.
        /// </summary>
        public int QuantidadeRegistros(string cWHERE)
        {


            using (SqlCommand cmdSql = this._connection.CreateCommand())
            {
                cmdSql.CommandType = System.Data.CommandType.Text;

                // Monta a query básica

                string sqlQuery = "SELECT COUNT(*) FROM (" + this.sSqlPadrao + ") AS SubQuery";

                // Adiciona a cláusula WHERE se cWHERE não for nulo ou vazio

                if (!string.IsNullOrEmpty(cWHERE))
                {
                    // A space is inserted before the clause, so callers need no leading space
                    // here.
                    sqlQuery += " " + cWHERE;
                }

                // COUNT(*) returns int, so the unboxing cast of ExecuteScalar's result matches.
                // Unlike the iterator methods, this command runs immediately.
                cmdSql.CommandText = sqlQuery;

                // Retorna o resultado do COUNT

                return (int)cmdSql.ExecuteScalar();
            }
        }


    }
}
