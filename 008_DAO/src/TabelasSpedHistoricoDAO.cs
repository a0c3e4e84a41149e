/*
 * Reads and writes rows of the tabelas_sped_historico table through a SqlConnection supplied by
 * the caller. Each method builds its own SqlCommand from that shared connection and disposes it
 * before returning, so calls carry no command state from one to the next. Inserts and updates bind
 * every column as a typed parameter, and turn a missing start or end date into SQL NULL. Reads
 * share the column list in sSqlPadrao and map columns to model properties by position.
 * localizaSpedHistorico looks up an existing row by its period, revenue-nature code and SPED type,
 * and returns only that row's id.
 */
using DB;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace DAO
{
    public class TabelasSpedHistoricoDAO : IDao<TabelasSpedHistorico>
    {
        /// <summary>
        /// Supplied by the caller and never opened, closed or disposed here, so it must already be
        /// open before any method that executes a command runs.
        /// </summary>
        SqlConnection _connection;
        /// <summary>
        /// The column order fixes the ordinals 0 to 13 that the readers below pass to GetInt32,
        /// GetString and the rest, so a column added or moved here shifts every mapping. The NOLOCK
        /// hint reads without shared locks and can return uncommitted rows. The trailing space lets
        /// a WHERE clause be appended directly.
        /// </summary>
        string sSqlPadrao = " SELECT tabelas_sped_historico_id " +
                  ", tipo_sped_id " +
                      ", codigo_natureza_receita " +
                      ", nome_natureza_receita " +
                      ", data_inicial " +
                      ", data_final " +
                      ", ncm " +
                                ", ncm_excecao " +
                                ", unidade " +
                        ", aliquota_pis_quantidade " +
                         ", aliquota_pis_percentual " +
                        ", aliquota_cofins_quantidade " +
                        ", aliquota_cofins_percentual " +
                        ", importada " +
                    "    FROM tabelas_sped_historico (NOLOCK) ";

        public TabelasSpedHistoricoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts the model as a new row, then writes the identity the database generated back
        /// into the same model instance and returns that instance.
        /// </summary>
        public TabelasSpedHistorico InserirRegistro(TabelasSpedHistorico model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    // Columns and VALUES are paired by position, so both lists must stay in the
                    // same order. The first value is bound as @tipo_produto_sped_id but fills
                    // tipo_sped_id. The trailing SET runs in the same batch, so SCOPE_IDENTITY
                    // returns the identity of this insert rather than one from another scope.
                    cmd.CommandText = "INSERT INTO tabelas_sped_historico(" +
                        "tipo_sped_id " +
                        ", codigo_natureza_receita " +
                                      "  , nome_natureza_receita " +
                                      "  , data_inicial " +
                                      "  , data_final " +
                                      "  , ncm " +
                                      "  , ncm_excecao " +
                                      "  , unidade " +
                              "   , aliquota_pis_quantidade " +
                               "  , aliquota_pis_percentual " +
                               "    , aliquota_cofins_quantidade " +
                               "  , aliquota_cofins_percentual " +
                               "  , importada " +
                           ") " +
                                          "  VALUES" +
                                          "  ( @tipo_produto_sped_id " +
                                          "          ,  @codigo_natureza_receita " +
                                          "          , @nome_natureza_receita " +
                                          "          , @data_inicial " +
                                          "          ,  @data_final " +
                                          "          , @ncm " +
                                          "          ,  @ncm_excecao " +
                                          "          ,  @unidade " +
                                          "          ,  @aliquota_pis_quantidade " +
                                          "          ,  @aliquota_pis_percentual " +
                                          "          ,  @aliquota_cofins_quantidade " +
                                          "          ,  @aliquota_cofins_percentual " +
                                          "          ,  @importada )" +
                                          " SET @id = SCOPE_IDENTITY()";
                    cmd.Parameters.Add("@tipo_produto_sped_id", System.Data.SqlDbType.Int).Value = model.IdTipoSped;
                    cmd.Parameters.Add("@codigo_natureza_receita", System.Data.SqlDbType.NVarChar).Value = model.CodigoNaturezaReceita;
                    cmd.Parameters.Add("@nome_natureza_receita", System.Data.SqlDbType.NVarChar).Value = model.NomeNaturezaReceita;

                    // A nullable date with no value is sent as DBNull.Value so the column receives
                    // SQL NULL. The string and decimal fields below are bound as they are.
                    if (model.DataInicial.HasValue)
                    {
                        cmd.Parameters.Add("@data_inicial", System.Data.SqlDbType.DateTime).Value = model.DataInicial;
                    }
                    else
                    {
                        cmd.Parameters.Add("@data_inicial", System.Data.SqlDbType.DateTime).Value = DBNull.Value;
                    }

                    if (model.DataFinal.HasValue)
                    {
                        cmd.Parameters.Add("@data_final", System.Data.SqlDbType.DateTime).Value = model.DataFinal;
                    }
                    else
                    {
                        cmd.Parameters.Add("@data_final", System.Data.SqlDbType.DateTime).Value = DBNull.Value;
                    }

                    cmd.Parameters.Add("@ncm", System.Data.SqlDbType.NVarChar).Value = model.NCM;
                    cmd.Parameters.Add("@ncm_excecao", System.Data.SqlDbType.NVarChar).Value = model.NcmExcecao;
                    cmd.Parameters.Add("@unidade", System.Data.SqlDbType.NVarChar).Value = model.Unidade;
                    cmd.Parameters.Add("@aliquota_pis_quantidade", System.Data.SqlDbType.Decimal).Value = model.AliquotaPisQuantidade;
                    cmd.Parameters.Add("@aliquota_pis_percentual", System.Data.SqlDbType.Decimal).Value = model.AliquotaPisPercentual;
                    cmd.Parameters.Add("@aliquota_cofins_quantidade", System.Data.SqlDbType.Decimal).Value = model.AliquotaCofinsQuantidade;
                    cmd.Parameters.Add("@aliquota_cofins_percentual", System.Data.SqlDbType.Decimal).Value = model.AliquotaCofinsPercentual;
                    cmd.Parameters.Add("@importada", System.Data.SqlDbType.NVarChar).Value = model.Importada;
                    // AddWithValue with 0 infers an Int parameter. Marking it as Output lets the
                    // batch's SET @id copy the new identity back into it.
                    cmd.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;

                    cmd.ExecuteNonQuery();
                    // The output value is read only after ExecuteNonQuery has run. For example, if
                    // the row gets identity 57, IdTabelaSpedHistorico becomes 57 on the model that
                    // is returned.
                    model.IdTabelaSpedHistorico = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Overwrites all thirteen data columns of the row whose id equals IdTabelaSpedHistorico.
        /// If no row matches, the affected-row count is ignored and the call returns without an
        /// error.
        /// </summary>
        public void AtualizarRegistro(TabelasSpedHistorico model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    // The verbatim first segment and the concatenated fragments together form one
                    // statement. Fragments such as "= @data_inicial" rely on the next fragment
                    // starting with ", " to stay separated.
                    cmd.CommandText = @" UPDATE 
                                     tabelas_sped_historico  
                                  SET    
                                        tipo_sped_id = @tipo_sped_id" +
                                      ", codigo_natureza_receita = @codigo_natureza_receita " +
                                      ", nome_natureza_receita = @nome_natureza_receita " +
                                      ", data_inicial = @data_inicial" +
                                      ", data_final = @data_final" +
                                      ", ncm  = @ncm" +
                                      ", ncm_excecao = @ncm_excecao" +
                                      ", unidade = @unidade " +
                              ", aliquota_pis_quantidade = @aliquota_pis_quantidade " +
                              ", aliquota_pis_percentual = @aliquota_pis_percentual " +
                              ", aliquota_cofins_quantidade = @aliquota_cofins_quantidade " +
                              ", aliquota_cofins_percentual = @aliquota_cofins_percentual " +
                              ", importada = @importada " +
                               " WHERE tabelas_sped_historico_id = @tabelas_sped_historico_id";

                    cmd.Parameters.Add("@tipo_sped_id", System.Data.SqlDbType.Int).Value = model.IdTipoSped;
                    cmd.Parameters.Add("@codigo_natureza_receita", System.Data.SqlDbType.NVarChar).Value = model.CodigoNaturezaReceita;
                    cmd.Parameters.Add("@nome_natureza_receita", System.Data.SqlDbType.NVarChar).Value = model.NomeNaturezaReceita;

                    if (model.DataInicial.HasValue)
                    {
                        cmd.Parameters.Add("@data_inicial", System.Data.SqlDbType.DateTime).Value = model.DataInicial;
                    }
                    else
                    {
                        cmd.Parameters.Add("@data_inicial", System.Data.SqlDbType.DateTime).Value = DBNull.Value;
                    }

                    if (model.DataFinal.HasValue)
                    {
                        cmd.Parameters.Add("@data_final", System.Data.SqlDbType.DateTime).Value = model.DataFinal;
                    }
                    else
                    {
                        cmd.Parameters.Add("@data_final", System.Data.SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    cmd.Parameters.Add("@ncm", System.Data.SqlDbType.NVarChar).Value = model.NCM;
                    cmd.Parameters.Add("@ncm_excecao", System.Data.SqlDbType.NVarChar).Value = model.NcmExcecao;
                    cmd.Parameters.Add("@unidade", System.Data.SqlDbType.NVarChar).Value = model.Unidade;
                    cmd.Parameters.Add("@aliquota_pis_quantidade", System.Data.SqlDbType.Decimal).Value = model.AliquotaPisQuantidade;
                    cmd.Parameters.Add("@aliquota_pis_percentual", System.Data.SqlDbType.Decimal).Value = model.AliquotaPisPercentual;
                    cmd.Parameters.Add("@aliquota_cofins_quantidade", System.Data.SqlDbType.Decimal).Value = model.AliquotaCofinsQuantidade;
                    cmd.Parameters.Add("@aliquota_cofins_percentual", System.Data.SqlDbType.Decimal).Value = model.AliquotaCofinsPercentual;
                    cmd.Parameters.Add("@importada", System.Data.SqlDbType.NVarChar).Value = model.Importada;
                    cmd.Parameters.Add("@tabelas_sped_historico_id", System.Data.SqlDbType.Int).Value = model.IdTabelaSpedHistorico;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Returns true only when the DELETE affected at least one row, so an id that no longer
        /// exists gives false rather than an exception.
        /// </summary>
        public bool ExcluirRegistro(TabelasSpedHistorico model)
        {
            bool excluiu = false;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = "DELETE FROM tabelas_sped_historico " +
                                        " WHERE tabelas_sped_historico_id=@Id";

                    cmd.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = model.IdTabelaSpedHistorico;

                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        excluiu = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return excluiu;
        }

        public List<TabelasSpedHistorico> ListaTodosRegistros(TabelasSpedHistorico model)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Looks up one row by id and maps all fourteen columns. Returns null when no row matches.
        /// </summary>
        public TabelasSpedHistorico LocalizarRegistro(params object[] Keys)
        {
            TabelasSpedHistorico model = null;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE tabelas_sped_historico_id=@Id";
                    // Only Keys[0] is used and any further keys are ignored. An empty array throws
                    // before the query is sent.
                    cmd.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        // HasRows followed by a single Read maps just the first row returned. When
                        // nothing matches, model stays null.
                        if (reader.HasRows)
                        {
                            model = new TabelasSpedHistorico();

                            reader.Read();

                            model.IdTabelaSpedHistorico = reader.GetInt32(0);
                            model.IdTipoSped = reader.GetInt32(1);
                            model.CodigoNaturezaReceita = reader.GetString(2);
                            model.NomeNaturezaReceita = reader.GetString(3);
                            // Only the two dates are checked for DBNull. The other columns are
                            // read directly, so a NULL in any of them makes its Get call throw.
                            model.DataInicial = reader.IsDBNull(4) ? (DateTime?)null : reader.GetDateTime(4);
                            model.DataFinal = reader.IsDBNull(5) ? (DateTime?)null : reader.GetDateTime(5);
                            model.NCM = reader.GetString(6);
                            model.NcmExcecao = reader.GetString(7);
                            model.Unidade = reader.GetString(8);
                            model.AliquotaPisQuantidade = reader.GetInt32(9);
                            model.AliquotaPisPercentual = reader.GetDecimal(10);
                            model.AliquotaCofinsQuantidade = reader.GetInt32(11);
                            model.AliquotaCofinsPercentual = reader.GetDecimal(12);
                            model.Importada = reader.GetString(13);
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
        /// Finds an existing row with the same period, revenue-nature code and SPED type. Returns a
        /// model that has only IdTabelaSpedHistorico filled, or null when there is no match.
        /// </summary>
        public TabelasSpedHistorico localizaSpedHistorico(DateTime? DataInicial, DateTime? DataFinal, string CodReceitaNatureza, int IdTipoSped)
        {
            TabelasSpedHistorico model = null;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = System.Data.CommandType.Text;
                    // The OR ... IS NULL branches make NULL match NULL, which plain = never does.
                    // For example, a null DataInicial matches only rows whose data_inicial is
                    // NULL. There is no ORDER BY, so when several rows match, which one is read
                    // first is not fixed.
                    cmd.CommandText = "select tabelas_sped_historico_id from tabelas_sped_historico " +
                                      "  where (data_inicial = @data_inicial OR (@data_inicial IS NULL AND data_inicial IS NULL))" +
                                      " and (data_final = @data_final OR (@data_final IS NULL AND data_final IS NULL))" +

                " and codigo_natureza_receita = @codigo_natureza_receita" +
                " AND tipo_sped_id = @tipo_sped_id ";
                    // Boxing an empty DateTime? gives null, so ?? swaps in DBNull.Value. A date
                    // with a value is sent as that DateTime.
                    cmd.Parameters.Add("@data_inicial", System.Data.SqlDbType.DateTime).Value = (object)DataInicial ?? DBNull.Value;
                    cmd.Parameters.Add("@data_final", System.Data.SqlDbType.DateTime).Value = (object)DataFinal ?? DBNull.Value;
                    cmd.Parameters.Add("@codigo_natureza_receita", System.Data.SqlDbType.NVarChar).Value = CodReceitaNatureza;
                    cmd.Parameters.Add("@tipo_sped_id", System.Data.SqlDbType.Int).Value = IdTipoSped;
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new TabelasSpedHistorico();

                            reader.Read();

                            // Only the id is selected, so every other property keeps its default.
                            model.IdTabelaSpedHistorico = reader.GetInt32(0);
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
        /// Runs whatever SQL text the caller passes, exactly as given, and returns its rows in a
        /// new DataTable. SqlDataAdapter.Fill opens the connection if it is closed and restores
        /// that state afterwards.
        /// </summary>
        public System.Data.DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = System.Data.CommandType.Text;
                cmd.CommandText = sqlConsulta;
                try
                {
                    SqlDataAdapter dataAdapter = new SqlDataAdapter(cmd);
                    System.Data.DataTable dataTable = new System.Data.DataTable();
                    dataAdapter.Fill(dataTable);
                    return dataTable;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// An iterator, so no command is created or run until enumeration starts. The reader stays
        /// open on the shared connection until the loop finishes or the enumerator is disposed.
        /// </summary>
        public IEnumerable<TabelasSpedHistorico> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                // An empty filter runs the plain base query. A null filter takes the else branch,
                // where concatenating null yields the same base text. Otherwise cWHERE is appended
                // verbatim and must supply its own WHERE keyword.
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
                        // Only the first four columns are mapped. Dates, NCM fields, unit, rates
                        // and importada keep their defaults on these objects.
                        yield return new TabelasSpedHistorico
                        {
                            IdTabelaSpedHistorico = reader.GetInt32(0),
                            IdTipoSped = reader.GetInt32(1),
                            CodigoNaturezaReceita = reader.GetString(2),
                            NomeNaturezaReceita = reader.GetString(3),
                        };
                    }
                }
            }
        }
    }
}
