using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using POJOS;

namespace DAO
{
    public class CestDAO
    {
        /// <summary>
        /// Supplied by the caller and shared by every command; Dispose does not close it.
        /// </summary>
        private SqlConnection _connection;
        /// <summary>
        /// NOLOCK reads without taking shared locks, so rows from uncommitted transactions can
        /// appear. Readers map ordinals 0 to 7; data_cadastro and usuario_cadastro_id are selected
        /// but not read.
        /// </summary>
        private string sSqlPadrao = @"SELECT cest_id 
        ,cest 
        ,ncm 
        ,descricao 
        ,item 
        ,categoria 
        ,data_vigencia_inicial 
        ,data_vigencia_final
        ,data_cadastro 
        ,usuario_cadastro_id     FROM cest (NOLOCK) ";

        public CestDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts one CEST with its validity window and writes the generated identity into
        /// model.cest_id, returning the same instance.
        /// </summary>
        public Cest InserirRegistro(Cest model)
        {
            try
            {
                using (var comm = _connection.CreateCommand())
                {
                    comm.CommandType = CommandType.Text;
                    // The semicolon ends the INSERT before SET copies SCOPE_IDENTITY() into the
                    // output parameter @id.
                    comm.CommandText = @"INSERT INTO cest(cest,ncm,descricao,item,categoria,usuario_cadastro_id, data_vigencia_inicial, data_vigencia_final  ) 
                                          VALUES(@cest,@ncm,@descricao,@item,@categoria,@usuario_cadastro_id, @data_vigencia_inicial, @data_vigencia_final);
                                          SET @id = SCOPE_IDENTITY()";
                    comm.Parameters.Add("@cest", SqlDbType.NVarChar).Value = model.cest;
                    comm.Parameters.Add("@ncm", SqlDbType.NVarChar).Value = model.ncm;
                    comm.Parameters.Add("@descricao", SqlDbType.NVarChar).Value = model.descricao;
                    comm.Parameters.Add("@item", SqlDbType.NVarChar).Value = model.item;
                    comm.Parameters.Add("@categoria", SqlDbType.NVarChar).Value = model.categoria;
                    comm.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    comm.Parameters.Add("@data_vigencia_inicial", SqlDbType.DateTime).Value = model.data_vigencia_inicial;
                    // A null end date is sent as DBNull.Value, because a parameter whose Value is
                    // null counts as not supplied and fails the command instead of storing NULL.
                    if (model.data_vigencia_final != null)
                        comm.Parameters.Add("@data_vigencia_final", SqlDbType.DateTime).Value = model.data_vigencia_final;
                    else
                        comm.Parameters.Add("@data_vigencia_final", SqlDbType.DateTime).Value = DBNull.Value;
                    comm.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    comm.ExecuteNonQuery();
                    // Read after ExecuteNonQuery, once the server has set the output parameter.
                    model.cest_id = Convert.ToInt32(comm.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : CestDAO.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }

            return model;
        }


        /// <summary>
        /// Adds a code and start date to cest_sped. No id is generated or read back, so the model
        /// is returned unchanged.
        /// </summary>
        public Cest InserirRegistroSped(Cest model)
        {
            try
            {
                using (var comm = _connection.CreateCommand())
                {
                    comm.CommandType = CommandType.Text;
                    comm.CommandText = @"INSERT INTO cest_sped(cest, data_vigencia_inicial)                                          VALUES(@cest, @data_vigencia_inicial);";
                    comm.Parameters.Add("@cest", SqlDbType.NVarChar).Value = model.cest;
                    comm.Parameters.Add("@data_vigencia_inicial", SqlDbType.DateTime).Value = model.data_vigencia_inicial;
                    comm.ExecuteNonQuery();
                
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : CestDAO.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }

            return model;
        }




        /// <summary>
        /// Updates the descriptive fields and alteration audit columns of the row matching
        /// model.cest_id. The validity dates are not touched here; AtualizarVigencia changes the
        /// start date.
        /// </summary>
        public void AtualizarRegistro(Cest model)
        {
            try
            {
                using (var comm = _connection.CreateCommand())
                {
                    comm.CommandType = CommandType.Text;
                    comm.CommandText = @" UPDATE cest 
                     SET cest = @cest, 
                          ncm = @ncm,  
                         descricao=@descricao,
                         item=@item, 
                         categoria=@categoria, 
                         data_ultima_alteracao=@DataUltimaAlteracao, 
                         usuario_alteracao_id=@UsuarioAlteracaoId 
                   WHERE cest_id = @cest_id";
                    comm.Parameters.Add("@cest", SqlDbType.NVarChar).Value = model.cest;
                    comm.Parameters.Add("@ncm", SqlDbType.NVarChar).Value = model.ncm;
                    comm.Parameters.Add("@descricao", SqlDbType.NVarChar).Value = model.descricao;
                    comm.Parameters.Add("@item", SqlDbType.NVarChar).Value = model.item;
                    comm.Parameters.Add("@categoria", SqlDbType.NVarChar).Value = model.categoria;
                    comm.Parameters.Add("@DataUltimaAlteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    comm.Parameters.Add("@UsuarioAlteracaoId", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    comm.Parameters.Add("@cest_id", SqlDbType.Int).Value = model.cest_id;
                    comm.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : CestDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }


        /// <summary>
        /// Sets the start date on every cest_sped row whose code equals model.cest. With no match,
        /// nothing changes and no error is raised.
        /// </summary>
        public void AtualizarRegistroSped(Cest model)
        {
            try
            {
                using (var comm = _connection.CreateCommand())
                {
                    comm.CommandType = CommandType.Text;
                    comm.CommandText = @" UPDATE cest_sped 
                     SET  data_vigencia_inicial=@data_vigencia_inicial   WHERE cest = @cest";
                    comm.Parameters.Add("@cest", SqlDbType.NVarChar).Value = model.cest;
                    comm.Parameters.Add("@data_vigencia_inicial", SqlDbType.DateTime).Value = model.data_vigencia_inicial;
                    comm.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : CestDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }



        /// <summary>
        /// Keyed by the cest code rather than cest_id, so every cest row sharing that code receives
        /// the same start date.
        /// </summary>
        public void AtualizarVigencia(Cest model)
        {
            try
            {
                using (var comm = _connection.CreateCommand())
                {
                    comm.CommandType = CommandType.Text;
                    comm.CommandText = @" UPDATE cest 
                     SET data_vigencia_inicial=@data_vigencia_inicial  WHERE cest = @cest";
                     comm.Parameters.Add("@data_vigencia_inicial", SqlDbType.DateTime).Value = model.data_vigencia_inicial;
                     comm.Parameters.Add("@cest", SqlDbType.NVarChar).Value = model.cest;
                     comm.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : CestDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }



        /// <summary>
        /// Empty, so the connection's lifetime stays with the caller.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// True when the row with model.cest_id was deleted, false when no row matched.
        /// </summary>
        public bool ExcluirRegistro(Cest model)
        {
            bool vRetorno = false;
            try
            {
                using (var comm = _connection.CreateCommand())
                {
                    comm.CommandType = CommandType.Text;
                    comm.CommandText = "DELETE FROM cest WHERE cest_id=@Id";
                    comm.Parameters.Add("@Id", SqlDbType.Int).Value = model.cest_id;
                    if (comm.ExecuteNonQuery() > 0)
                    {
                        vRetorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return vRetorno;
        }

        /// <summary>
        /// Deletes every row of cest. Returns false when the table was already empty, since no rows
        /// were affected.
        /// </summary>
        public bool ExcluirTodosRegistros()
        {
            bool vRetorno = false;
            try
            {
                using (SqlCommand comm = _connection.CreateCommand())
                {
                    comm.CommandType = CommandType.Text;
                    comm.CommandText = "DELETE FROM cest ";
                    if (comm.ExecuteNonQuery() > 0)
                    {
                        vRetorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return vRetorno;
        }

        /// <summary>
        /// Keys[0] is the integer cest_id, and the method returns null when no row matches. The
        /// string columns use GetString, which throws on a NULL value, while the two dates map NULL
        /// to null.
        /// </summary>
        public Cest LocalizarRegistro(params object[] Keys)
        {
            Cest model = null;
            try
            {
                using (var comm = _connection.CreateCommand())
                {
                    comm.CommandType = CommandType.Text;
                    comm.CommandText = sSqlPadrao + " WHERE cest_id=@Id";
                    comm.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (var reader = comm.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new Cest();

                            // HasRows ensures this Read lands on the first row; any further rows
                            // are ignored.
                            reader.Read();
                            model.cest_id = reader.GetInt32(0);
                            model.cest = reader.GetString(1);
                            model.ncm = reader.GetString(2);
                            model.descricao = reader.GetString(3);
                            model.item = reader.GetString(4);
                            model.categoria = reader.GetString(5);
                            model.data_vigencia_inicial = reader.IsDBNull(6) ? (DateTime?)null : reader.GetDateTime(6);
                            model.data_vigencia_final = reader.IsDBNull(7) ? (DateTime?)null : reader.GetDateTime(7);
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
        /// Looks up cest_sped by code and returns a Cest carrying only cest and
        /// data_vigencia_inicial, or null when the code is absent.
        /// </summary>
        public Cest LocalizarRegistroSped(string CodCest)
        {
            Cest model = null;
            string sSQL = @"SELECT cest, data_vigencia_inicial from cest_sped (nolock) ";

            try
            {
                using (var comm = _connection.CreateCommand())
                {
                    comm.CommandType = CommandType.Text;
                    comm.CommandText = sSQL + " WHERE cest=@Id";
                    comm.Parameters.Add("@Id", SqlDbType.NVarChar).Value = CodCest;

                    using (var reader = comm.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new Cest();
                            reader.Read();
                            model.cest = reader.GetString(0);
                            model.data_vigencia_inicial = reader.IsDBNull(1) ? (DateTime?)null : reader.GetDateTime(1);
                            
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
        /// Executes arbitrary SQL text and returns the whole result. Fill opens a closed connection
        /// for the call and closes it afterwards.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (var comm = _connection.CreateCommand())
            {
                comm.CommandType = CommandType.Text;
                comm.CommandText = sqlConsulta;
                try
                {
                    SqlDataAdapter adap = new SqlDataAdapter(comm);
                    DataTable dt = new DataTable();
                    adap.Fill(dt);
                    return dt;
                }
                catch (Exception Ex)
                {
                    throw Ex;
                }
            }
        }

        /// <summary>
        /// Deferred iterator: the query runs on the first MoveNext. The command and reader are
        /// disposed only when enumeration completes or the enumerator is disposed.
        /// </summary>
        public IEnumerable<Cest> TodosRegistros(string cWHERE)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // cWHERE is concatenated after the trailing space of sSqlPadrao, so it must
                // include the WHERE keyword. An empty or null value returns every row.
                if (cWHERE == "")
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
                        yield return new Cest
                        {
                            cest_id = reader.GetInt32(0),
                            cest = reader.GetString(1),
                            ncm = reader.GetString(2),
                            descricao = reader.GetString(3),
                            item = reader.GetString(4),
                            categoria = reader.GetString(5),
                            data_vigencia_inicial = reader.IsDBNull(6) ? (DateTime?)null : reader.GetDateTime(6),
                            data_vigencia_final = reader.IsDBNull(7) ? (DateTime?)null : reader.GetDateTime(7),
                        };
                    }
                }
            }
        }


        /// <summary>
        /// Matches NCMs containing the argument anywhere; for example, "8471" matches both
        /// "84713012" and "38471000". The ORDER BY casts NCM to integer, so a non-numeric NCM among
        /// the matches makes the server raise a conversion error. Larger values come first.
        /// </summary>
        public IEnumerable<Cest> VerificaCestPorNCM(string NCM)
        {
            string cSQL = @"SELECT NCM, CEST FROM cest WHERE NCM LIKE @NCM ORDER BY CAST(NCM AS INTEGER) DESC";

            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = cSQL;
                // Wildcards on both sides make this a substring test, not a prefix test.
                command.Parameters.Add("@NCM", SqlDbType.NVarChar).Value = "%" + NCM + "%";
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new Cest
                        {
                            ncm = reader.GetString(0),
                            cest = reader.GetString(1),
                        };
                    }
                }
            }


        }

        /// <summary>
        /// Returns CEST codes in force on the given date whose NCM shares its first four characters
        /// with the argument. For example, "84713012" builds the pattern "%8471%", which, tested
        /// against the stored four-character prefix, matches only NCMs starting with "8471". Rows
        /// with a NULL start date never satisfy the &lt;= test.
        /// </summary>
        public IEnumerable<Cest> VerificaCest(string NCM, DateTime VigenciaInicial)
        {
            string cSQL = @"SELECT NCM, CEST FROM cest WHERE data_vigencia_inicial <= @VigenciaInicial and SUBSTRING(NCM,1,4) LIKE @NCM ORDER BY CAST(NCM AS INTEGER) DESC";

            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = cSQL;
                command.Parameters.Add("@VigenciaInicial", SqlDbType.DateTime).Value = VigenciaInicial;
                // Substring(0, 4) requires an NCM of at least four characters. Because this is an
                // iterator, that exception, like the one from a null NCM, surfaces on the first
                // MoveNext rather than at the call.
                command.Parameters.Add("@NCM", SqlDbType.NVarChar).Value = "%" + NCM.Substring(0, 4) + "%";
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new Cest
                        {
                            ncm = reader.GetString(0),
                            cest = reader.GetString(1),
                        };
                    }
                }
            }
        }



    }
}
