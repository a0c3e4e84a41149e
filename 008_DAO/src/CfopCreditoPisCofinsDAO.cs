using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using POJOS;
using System.Collections;
using System.Data.SqlClient;

namespace DAO
{
    public class CfopCreditoPisCofinsDAO : IDao<POJOS.CfopCreditoPisCofins>, IDisposable
    {
        private SqlConnection _connection;

        public CfopCreditoPisCofinsDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        string sSqlPadrao = " SELECT TOP 1 cfop_credito_pis_cofins_id ,  CFOP ,  data_inicial ,  data_final ,  datahorarquivo ,  importada,     natureza_bc  FROM cfop_credito_pis_cofins (NOLOCK) ";

        public CfopCreditoPisCofins InserirRegistro(CfopCreditoPisCofins model)
        {
            try
            {
                // The INSERT and the SCOPE_IDENTITY assignment run in one batch, so @id receives
                // the identity generated by this statement in this scope.
                using (SqlCommand command = _connection.CreateCommand())
                {                    
                    command.CommandType = CommandType.Text;
                    command.CommandText = "INSERT INTO cfop_credito_pis_cofins( CFOP, data_inicial ,  data_final , datahorarquivo , importada, natureza_bc )  " +
                                          "VALUES  ( @CFOP, @data_inicial ,  @data_final , @datahorarquivo , @importada, @natureza_bc )  " +
                                          "SET @id = SCOPE_IDENTITY()";

                    // Cfop, natureza_bc and Importada are assigned without a DBNull fallback, so
                    // callers must give them non-null values or the parameter is not supplied.
                    command.Parameters.Add("@CFOP", SqlDbType.NVarChar).Value= model.Cfop;
                    
                    // A nullable date with no value is sent as DBNull.Value, which the server
                    // reads as SQL NULL. A C# null would leave the parameter unsupplied.
                    if ( model.DataInicial != null)
                    {
                        command.Parameters.Add("@data_inicial", SqlDbType.DateTime).Value = model.DataInicial;
                    }
                    else
                    {
                        command.Parameters.Add("@data_inicial", SqlDbType.DateTime).Value = DBNull.Value;
                    }

                    if ( model.DataFinal != null)
                    {
                        command.Parameters.Add("@data_final", SqlDbType.DateTime).Value = model.DataFinal;
                    }
                    else
                    {
                        command.Parameters.Add("@data_final", SqlDbType.DateTime).Value = DBNull.Value;
                    }

                    // The cast to object lets the null-coalescing operator pick between the string
                    // and DBNull.Value.
                    command.Parameters.Add("@datahorarquivo", SqlDbType.NVarChar).Value = (object)model.DataHoraArquivo ?? DBNull.Value;
                    command.Parameters.Add("@natureza_bc", SqlDbType.NVarChar).Value = model.natureza_bc;
                    command.Parameters.Add("@importada", SqlDbType.NVarChar).Value = model.Importada;
                    
                    // AddWithValue infers an int type from the seed value 0. Setting Direction to
                    // Output makes the value SCOPE_IDENTITY assigned readable after execution.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    command.ExecuteNonQuery();
                    // The same model instance comes back with its key filled in. For example, if
                    // the new row gets identity 42, model.IdCfopCreditoPisCofins becomes 42.
                    model.IdCfopCreditoPisCofins = Convert.ToInt32(command.Parameters["@id"].Value);

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return model;
        }

        public void AtualizarRegistro(CfopCreditoPisCofins model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = CommandType.Text;
                    // Every column except the key is overwritten from the model. The number of
                    // affected rows is not checked, so an id with no matching row changes nothing
                    // and raises no error.
                    command.CommandText = "" +
                                          " UPDATE cfop_credito_pis_cofins " +
                                          "     SET    CFOP = @CFOP,  data_inicial = @data_inicial,  data_final = @data_final,  datahorarquivo  = @datahorarquivo,  importada = @importada,  natureza_bc = @natureza_bc " +
                                          "  WHERE cfop_credito_pis_cofins_id = @cfop_credito_pis_cofins_id";


                    command.Parameters.Add("@CFOP", SqlDbType.NVarChar).Value = model.Cfop;
                    
                    if ( model.DataInicial != null )
                    {
                        command.Parameters.Add("@data_inicial", SqlDbType.DateTime).Value = model.DataInicial;
                    }
                    else
                    {
                        command.Parameters.Add("@data_inicial", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    
                    if (model.DataFinal != null )
                    {
                        command.Parameters.Add("@data_final", SqlDbType.DateTime).Value = model.DataFinal;
                    }
                    else
                    {
                        command.Parameters.Add("@data_final", SqlDbType.DateTime).Value = DBNull.Value;
                    }

                    command.Parameters.Add("@datahorarquivo", SqlDbType.NVarChar).Value = (object)model.DataHoraArquivo ?? DBNull.Value;
                    command.Parameters.Add("@importada", SqlDbType.NVarChar).Value = model.Importada;
                    command.Parameters.Add("@natureza_bc", SqlDbType.NVarChar).Value = model.natureza_bc;
                    // The row is chosen only by the id, so the model must carry the key that
                    // InserirRegistro or a reader filled in.
                    command.Parameters.Add("@cfop_credito_pis_cofins_id", SqlDbType.Int).Value = model.IdCfopCreditoPisCofins;

                    command.ExecuteNonQuery();

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void Dispose()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Deletes by primary key. Returns true only when at least one row was removed, and false
        /// for an id that does not exist.
        /// </summary>
        public bool ExcluirRegistro(CfopCreditoPisCofins model)
        {
            Boolean bRetorno = false;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM cfop_credito_pis_cofins  WHERE cfop_credito_pis_cofins_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.IdCfopCreditoPisCofins;

                    if (command.ExecuteNonQuery() > 0)
                        bRetorno = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return bRetorno;
        }

        /// <summary>
        /// Deletes every row except those whose CFOP is '1253'. Returns false when nothing was
        /// deleted, either because the table was empty or because only '1253' rows remained.
        /// </summary>
        public bool ExcluirTodosRegistro()
        {
            Boolean bRetorno = false;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM cfop_credito_pis_cofins WHERE cfop not in('1253') ";

                    if (command.ExecuteNonQuery() > 0)
                        bRetorno = true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return bRetorno;
        }

        public List<CfopCreditoPisCofins> ListaTodosRegistros(CfopCreditoPisCofins model)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Uses only Keys[0], so an empty argument list throws before any query runs. The key is
        /// sent as an Int parameter and compared to the CFOP column.
        /// </summary>
        public CfopCreditoPisCofins LocalizarRegistro(params object[] Keys)
        {
            CfopCreditoPisCofins model = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE CFOP=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // HasRows followed by a single Read takes just the first row. Null is
                        // returned when nothing matches.
                        if (reader.HasRows)
                        {
                            model = new CfopCreditoPisCofins();
                            reader.Read();

                            model.IdCfopCreditoPisCofins = reader.GetInt32(0);
                            model.Cfop = reader.GetString(1);
                            // The two dates and DataHoraArquivo map database NULL to null, and
                            // natureza_bc maps it to an empty string. Id, CFOP and importada are
                            // read without a null check, so NULL in those columns throws.
                            model.DataInicial = reader.IsDBNull(2) ? (DateTime?)null : reader.GetDateTime(2);
                            model.DataFinal = reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3);
                            model.DataHoraArquivo = reader.IsDBNull(4) ? (string)null : reader.GetString(4);
                            model.Importada = reader.GetString(5);
                            model.natureza_bc = reader.IsDBNull(6) ? "" : reader.GetString(6);
                           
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
        /// Looks up by CFOP sent as NVarChar. Tran must be passed when the connection has a pending
        /// local transaction, because SqlClient refuses a command without it in that state. Passing
        /// null is only valid when no transaction is open.
        /// </summary>
        public CfopCreditoPisCofins LocalizarRegistro(string Cfop, SqlTransaction Tran)
        {
            CfopCreditoPisCofins model = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE Cfop=@Cfop";

                    command.Parameters.Add("@Cfop", SqlDbType.NVarChar).Value = Cfop;
                    if (Tran != null)
                        command.Transaction = Tran;


                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new CfopCreditoPisCofins();
                            reader.Read();

                            model.IdCfopCreditoPisCofins = reader.GetInt32(0);
                            model.Cfop = reader.GetString(1);
                            model.DataInicial = reader.IsDBNull(2) ? (DateTime?)null : reader.GetDateTime(2);
                            model.DataFinal = reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3);
                            model.DataHoraArquivo = reader.IsDBNull(4) ? (string)null : reader.GetString(4);
                            model.Importada = reader.GetString(5);
                            model.natureza_bc = reader.IsDBNull(6) ? "" : reader.GetString(6);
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
        /// Runs the unfiltered TOP 1 query and fills only DataHoraArquivo. All other properties
        /// keep their defaults. Returns null when the table is empty.
        /// </summary>
        public CfopCreditoPisCofins retornaDataAtualizacao()
        {
            CfopCreditoPisCofins model = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new CfopCreditoPisCofins();
                            reader.Read();

                            model.DataHoraArquivo = reader.IsDBNull(4) ? (string)null : reader.GetString(4);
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
        /// Executes the caller's SQL text as given and buffers the entire result into a new
        /// DataTable through SqlDataAdapter.Fill.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = sqlConsulta;

                try
                {
                    SqlDataAdapter da = new SqlDataAdapter(command);
                    System.Data.DataTable dt = new System.Data.DataTable();
                    da.Fill(dt);

                    return dt;

                }
                catch (Exception erroPadrao)
                {
                    throw erroPadrao;
                }
            }
        }

        /// <summary>
        /// Lazy iterator: no query runs until enumeration starts. The reader holds the connection
        /// until the loop finishes or the enumerator is disposed, so another command on the same
        /// connection during enumeration can fail unless the connection allows multiple active
        /// result sets.
        /// </summary>
        public IEnumerable<CfopCreditoPisCofins> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                // Only an empty string skips the filter. Any other text is appended directly after
                // the FROM clause, so it must be a complete clause that begins with its own
                // keyword and a leading space. For example, " WHERE importada = 'S'" gives "...
                // FROM cfop_credito_pis_cofins (NOLOCK)  WHERE importada = 'S'".
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao.Replace("SELECT TOP 1 ", "SELECT ");
                }
                else
                {
                    command.CommandText = sSqlPadrao.Replace("SELECT TOP 1 ", "SELECT ") + cWHERE;
                }

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // A new object is created per row, so items a caller has already collected
                        // are not overwritten by later rows.
                        CfopCreditoPisCofins model = new CfopCreditoPisCofins();
                        model.IdCfopCreditoPisCofins = reader.GetInt32(0);
                        model.Cfop = reader.GetString(1);
                        model.DataInicial = reader.IsDBNull(2) ? (DateTime?)null : reader.GetDateTime(2);
                        model.DataFinal = reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3);
                        model.DataHoraArquivo = reader.IsDBNull(4) ? (string)null : reader.GetString(4);
                        model.Importada = reader.GetString(5);
                        model.natureza_bc = reader.IsDBNull(6) ? "" : reader.GetString(6);

                        yield return model;
                    }

                }
            }
        }
    }
}
