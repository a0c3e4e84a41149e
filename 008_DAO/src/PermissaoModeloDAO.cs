/*
 * Maps rows of permissao_modelo to POJOS.PermissaoModelo objects, and does the same for
 * permissao_modelo_temp in one reader, over a caller-supplied SqlConnection that no method opens
 * or closes. The insert and both enumerating readers take an optional SqlTransaction and attach it
 * to their command, so they can run inside a transaction the caller has already started on that
 * connection. The other reads take no transaction. Lookups either key on permissao_modelo_id with
 * the shared base SELECT or run SQL text the caller passes in whole. The mapping readers turn NULL
 * text columns into empty strings.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;

using System.Windows.Forms;


namespace DAO
{
    public class PermissaoModeloDAO
    {
        private SqlConnection _connection;

        private string sSqlPadrao = @" SELECT 
permissao_modelo_id 
,  nome_form
,  modulo 
, nome
, menu
 FROM permissao_modelo ";


        public PermissaoModeloDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts one row and returns the same model with IdPermissaoModelo set to the generated
        /// key. Tran may be null when no transaction is in progress.
        /// </summary>
        public POJOS.PermissaoModelo InserirRegistro(POJOS.PermissaoModelo model,SqlTransaction Tran )
        {
            try
            {
                using (SqlCommand Comando = _connection.CreateCommand())
                {
                    Comando.CommandType = CommandType.Text;
                    
                        // SCOPE_IDENTITY in the same batch gives the identity created by this
                        // INSERT, and SET copies it into the output parameter @id.
                        Comando.CommandText = @"INSERT INTO permissao_modelo(nome_form, Nome , menu, Modulo) 
                            VALUES(@nome_form, @Nome , @menu, @Modulo); SET @id = SCOPE_IDENTITY()";

                    Comando.Parameters.Add("@nome_form", SqlDbType.NVarChar).Value = model.NomeForm;


                    Comando.Parameters.Add("@nome", SqlDbType.NVarChar).Value = model.Nome;

                    Comando.Parameters.Add("@menu", SqlDbType.NVarChar).Value = model.menu;

                    Comando.Parameters.Add("@modulo", SqlDbType.NVarChar).Value = model.Modulo;

                    Comando.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    // When the connection has a pending local transaction, ADO.NET refuses to run
                    // a command not enrolled in it. With a null Tran the insert runs on its own.
                    if (Tran != null)
                    {
                        Comando.Transaction = Tran;

                    }
                    Comando.ExecuteNonQuery();
                    // Convert.ToInt32 turns the output value into the key stored on the model.
                    model.IdPermissaoModelo = Convert.ToInt32(Comando.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return model;
        }
   
    public POJOS.PermissaoModelo LocalizarRegistro(params object[] Keys)
    {
            POJOS.PermissaoModelo model = null;
       
                try
                {
                    using (SqlCommand Comando = _connection.CreateCommand())
                    {
                        Comando.CommandType = CommandType.Text;

                        Comando.CommandText = sSqlPadrao + " WHERE permissao_modelo_id=@Id";

                        // Keys[0] is the permissao_modelo_id. Any further keys are ignored, and an
                        // empty array throws before the query runs.
                        Comando.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                        using (SqlDataReader reader = Comando.ExecuteReader())
                        {
                            // Returns null when no row matches. Otherwise the first row is mapped
                            // and each NULL text column is replaced by an empty string, so a found
                            // record never holds null strings.
                            if (reader.HasRows)
                            {
                                model = new POJOS.PermissaoModelo();

                                reader.Read();

                                model.IdPermissaoModelo = reader.GetInt32(0);

                                model.NomeForm = reader.IsDBNull(1) ? "" : reader.GetString(1);

                                model.Modulo = reader.IsDBNull(2) ? "" : reader.GetString(2);

                                model.Nome = reader.IsDBNull(3) ? "" : reader.GetString(3);

                                model.menu = reader.IsDBNull(4) ? "" : reader.GetString(4);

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
        /// Runs whatever complete SQL text it is given. Returns a model holding only the first
        /// column of the first row as IdPermissaoModelo, or null when the query returns no rows.
        /// </summary>
        public POJOS.PermissaoModelo LocalizarRegistro2(string sql)
        {
            POJOS.PermissaoModelo model = null;

            try
            {
                using (SqlCommand Comando = _connection.CreateCommand())
                {
                    Comando.CommandType = CommandType.Text;

                    Comando.CommandText = sql;

                    using (SqlDataReader reader = Comando.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new POJOS.PermissaoModelo();

                            reader.Read();

                            // The query must put an int in its first column, because GetInt32
                            // throws on any other type or on NULL. All other columns and rows are
                            // ignored.
                            model.IdPermissaoModelo = reader.GetInt32(0);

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
        /// Loads every row of any query into a new DataTable whose columns follow the shape of the
        /// query's result.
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
                    // Fill opens the connection itself if it is closed and closes it again
                    // afterwards; a connection that was already open is left open.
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
        /// Streams every row matching the optional filter, but nothing runs until enumeration
        /// starts. At that point the connection, and Tran if one was given, must still be usable.
        /// </summary>
        public IEnumerable<POJOS.PermissaoModelo> TodosRegistros(string cWHERE,SqlTransaction Tran)
        {
            using (SqlCommand Comando = _connection.CreateCommand())
            {
                Comando.CommandType = CommandType.Text;

                if (Tran != null)
                {
                    Comando.Transaction = Tran;
                }

                // cWHERE is appended as written and must supply its own WHERE keyword. An empty
                // string returns the whole table.
                if (cWHERE == "")
                {
                    Comando.CommandText = sSqlPadrao ;
                }
                else
                {
                    Comando.CommandText = sSqlPadrao + cWHERE;
                }
                using (SqlDataReader reader = Comando.ExecuteReader())
                {

                    while (reader.Read())
                    {

                        // NULL text columns become empty strings, as in LocalizarRegistro. The id
                        // at ordinal 0 is read with no null check.
                        yield return new POJOS.PermissaoModelo
                        {
                            IdPermissaoModelo = reader.GetInt32(0)
                            ,
        NomeForm  = reader.IsDBNull(1) ? "" : reader.GetString(1)
                            ,Modulo =reader.IsDBNull(2) ? "" : reader.GetString(2)
                            , Nome = reader.IsDBNull(3) ? "" : reader.GetString(3)
                            ,menu= reader.IsDBNull(4) ? "" : reader.GetString(4)
                        };
                    }
                };
            }
        }


        public IEnumerable<POJOS.PermissaoModelo> TodosRegistrosPermissaoTemp(string cWHERE, SqlTransaction Tran)
        {

            // The column list and order repeat the base query, so the ordinals in the mapping
            // below are the same for the temp table.
            string sql = @" SELECT 
permissao_modelo_id 
,  nome_form
,  modulo 
, nome
, menu
 FROM permissao_modelo_temp ";

            using (SqlCommand Comando = _connection.CreateCommand())
            {
                Comando.CommandType = CommandType.Text;

                if (Tran != null)
                {
                    Comando.Transaction = Tran;
                }

                if (cWHERE == "")
                {
                    Comando.CommandText = sql;
                }
                else
                {
                    Comando.CommandText = sql + cWHERE;
                }

                using (SqlDataReader reader = Comando.ExecuteReader())
                {

                    while (reader.Read())
                    {

                        yield return new POJOS.PermissaoModelo
                        {
                            IdPermissaoModelo = reader.GetInt32(0)
                            ,
                            NomeForm = reader.IsDBNull(1) ? "" : reader.GetString(1)
                            ,
                            Modulo = reader.IsDBNull(2) ? "" : reader.GetString(2)
                            ,
                            Nome = reader.IsDBNull(3) ? "" : reader.GetString(3)
                            ,
                            menu = reader.IsDBNull(4) ? "" : reader.GetString(4)
                        };
                    }
                };
            }
        }
    }
}
