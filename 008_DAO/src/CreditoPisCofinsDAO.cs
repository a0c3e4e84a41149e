/*
 * Reads and writes rows of tipo_credito_pis_cofins_apuracao, and separately empties and refills
 * credito_pis_cofins, over a SqlConnection supplied by the caller. Every method builds its own
 * SqlCommand on that shared connection and never opens or closes it, so the caller must open it
 * first and owns its lifetime. Inserts read the new key back through an output parameter filled by
 * SCOPE_IDENTITY. Reads map columns by position from the shared SELECT text, so that column order
 * and the reader indexes must change together.
 */
using DB;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace DAO
{
    public class CreditoPisCofinsDAO : IDao<CreditoPisCofins>
    {
        /// <summary>
        /// Set once in the constructor and shared by every command; Dispose leaves it untouched.
        /// </summary>
        private SqlConnection _connection;
        /// <summary>
        /// Readers index these columns by position: 0 is the generated key and 1 to 6 are copied
        /// into the model. Columns 7 to 10, the audit dates and user ids, are fetched but never
        /// read. NOLOCK reads without shared locks, so rows from uncommitted transactions can
        /// appear. The trailing space lets a filter be appended directly.
        /// </summary>
        private string sSqlPadrao = "SELECT tipo_credito_pis_cofins_id         " +
                                        ",credito_pis_cofins_id         " +
                                        ",data_competencia          " +
                                        ",descricao         " +
                                        ",valor_pis         " +
                                        ",valor_cofins         " +
                                        ",empresa_id        " +
                                        ",data_cadastro         " +
                                        ",data_ultima_alteracao        " +
                                        ",usuario_cadastro_id        " +
                                        ",usuario_alteracao_id    " +
                                        "FROM tipo_credito_pis_cofins_apuracao (NOLOCK) ";

        public CreditoPisCofinsDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts one row and writes the generated key into model.tipo_credito_pis_cofins_id,
        /// returning the same instance. data_cadastro, data_ultima_alteracao and
        /// usuario_alteracao_id are not in the column list, so they take the table's defaults or
        /// stay NULL.
        /// </summary>
        public CreditoPisCofins InserirRegistro(CreditoPisCofins model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // Both statements run in one batch so that SCOPE_IDENTITY returns the identity
                    // created by this INSERT, not one created by a trigger or another session.
                    cmd.CommandText = "INSERT INTO tipo_credito_pis_cofins_apuracao" +
                        "(credito_pis_cofins_id," +
                        "data_competencia," +
                        "descricao, " +
                        "valor_pis , " +
                        "valor_cofins, " +
                        " empresa_id " +
                        ",usuario_cadastro_id) " +
                          " VALUES(@credito_pis_cofins_id," +
                          "@data_competencia,@descricao, " +
                          "@valor_pis , @valor_cofins , " +
                          "@empresa_id " +
                          " , @usuario_cadastro_id); SET @id = SCOPE_IDENTITY()";

                    cmd.Parameters.Add("@credito_pis_cofins_id", SqlDbType.Int).Value = model.credito_pis_cofins_id;
                    // A parameter whose Value is null counts as not supplied, so a missing date is
                    // turned into DBNull to store SQL NULL.
                    cmd.Parameters.Add("@data_competencia", SqlDbType.DateTime).Value = (object)model.data_competencia ?? DBNull.Value;
                    cmd.Parameters.Add("@descricao", SqlDbType.NVarChar).Value = model.descricao;
                    cmd.Parameters.Add("@valor_pis", SqlDbType.Decimal).Value = model.valor_pis;
                    cmd.Parameters.Add("@valor_cofins", SqlDbType.Decimal).Value = model.valor_cofins;
                    cmd.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;
                    cmd.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    // AddWithValue with 0 makes this output parameter an Int. After
                    // ExecuteNonQuery it holds the identity, which is converted below because
                    // Value is typed object.
                    cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    cmd.ExecuteNonQuery();

                    model.tipo_credito_pis_cofins_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                // Passes the method label and the database message to
                // MsgErroException.GeraMsgException, then rethrows so the caller still sees the
                // failure.
                MsgErroException.GeraMsgException("Metodo : TipoCreditoPisCofinsDAO.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Overwrites the editable columns of the row whose tipo_credito_pis_cofins_id matches.
        /// empresa_id and the creation audit columns are not in the SET list, so they keep their
        /// stored values. If no row matches, nothing changes and no error is raised.
        /// </summary>
        public void AtualizarRegistro(CreditoPisCofins model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = " UPDATE tipo_credito_pis_cofins_apuracao " +
                     "     SET credito_pis_cofins_id = @credito_pis_cofins_id," +
                     "          data_competencia = @data_competencia," +
                     "          descricao = @descricao," +
                     "          valor_pis = @valor_pis," +
                     "          valor_cofins = @valor_cofins," +
                     "          data_ultima_alteracao=@data_ultima_alteracao," +
                     "         usuario_alteracao_id=@usuario_alteracao_id " +
                     "  WHERE tipo_credito_pis_cofins_id = @tipo_credito_pis_cofins_id";

                    cmd.Parameters.Add("@tipo_credito_pis_cofins_id", SqlDbType.Int).Value = model.tipo_credito_pis_cofins_id;
                    cmd.Parameters.Add("@credito_pis_cofins_id", SqlDbType.Int).Value = model.credito_pis_cofins_id;
                    cmd.Parameters.Add("@data_competencia", SqlDbType.DateTime).Value = (object)model.data_competencia ?? DBNull.Value;
                    cmd.Parameters.Add("@descricao", SqlDbType.NVarChar).Value = model.descricao;
                    cmd.Parameters.Add("@valor_pis", SqlDbType.Decimal).Value = model.valor_pis;
                    cmd.Parameters.Add("@valor_cofins", SqlDbType.Decimal).Value = model.valor_cofins;
                    cmd.Parameters.Add("@usuario_alteracao_id", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    cmd.Parameters.Add("@data_ultima_alteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : TipoCreditoPisCofinsDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Empty because the connection belongs to the caller.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Matches only on tipo_credito_pis_cofins_id and ignores the model's other fields. Returns
        /// true when at least one row was removed and false when the key matched nothing.
        /// </summary>
        public bool ExcluirRegistro(CreditoPisCofins model)
        {
            bool retorno = false;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE " +
                        "FROM tipo_credito_pis_cofins_apuracao " +
                        "WHERE tipo_credito_pis_cofins_id=@Id";

                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = model.tipo_credito_pis_cofins_id;

                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        retorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retorno;
        }

        /// <summary>
        /// Takes the key from Keys[0], which must convert to int; an empty array throws
        /// IndexOutOfRangeException. Returns null when no row matches.
        /// </summary>
        public CreditoPisCofins LocalizarRegistro(params object[] Keys)
        {
            CreditoPisCofins retorno = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = sSqlPadrao + " WHERE tipo_credito_pis_cofins_id=@tipo_credito_pis_cofins_id";

                    cmd.Parameters.Add("@tipo_credito_pis_cofins_id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        // The model is created only after HasRows confirms a row, so null means
                        // not found. A single Read maps just the first matching row.
                        if (reader.HasRows)
                        {
                            retorno = new CreditoPisCofins();
                            reader.Read();
                            retorno.tipo_credito_pis_cofins_id = reader.GetInt32(0);
                            retorno.credito_pis_cofins_id = reader.GetInt32(1);
                            // Only data_competencia is checked for NULL. The columns read with
                            // GetInt32, GetString or GetDecimal must hold values, because those
                            // getters throw on NULL.
                            retorno.data_competencia = (System.DateTime?)(reader.IsDBNull(2) ? null : reader.GetDateTime(2));
                            retorno.descricao = reader.GetString(3);
                            retorno.valor_pis = reader.GetDecimal(4);
                            retorno.valor_cofins = reader.GetDecimal(5);
                            retorno.empresa_id = reader.GetInt32(6);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retorno;
        }

        /// <summary>
        /// Because of yield, the query runs on the first MoveNext, not at the call. The reader then
        /// holds the shared connection until enumeration ends or the enumerator is disposed, so
        /// another command on it inside the loop fails unless MARS is enabled. cWHERE is appended
        /// as SQL text, for example "WHERE empresa_id = 3". Both "" and null return every row,
        /// since concatenating null adds nothing.
        /// </summary>
        public IEnumerable<CreditoPisCofins> TodosRegistros(string cWHERE)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                if (cWHERE == "")
                {
                    cmd.CommandText = sSqlPadrao;
                }
                else
                {
                    cmd.CommandText = sSqlPadrao + cWHERE;
                }

                using (SqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        CreditoPisCofins retorno = new CreditoPisCofins
                        {
                            tipo_credito_pis_cofins_id = reader.GetInt32(0),
                            credito_pis_cofins_id = reader.GetInt32(1),
                            data_competencia = (System.DateTime?)(reader.IsDBNull(2) ? null : reader.GetDateTime(2)),
                            descricao = reader.GetString(3),
                            valor_pis = reader.GetDecimal(4),
                            valor_cofins = reader.GetDecimal(5),
                            empresa_id = reader.GetInt32(6)
                        };

                        yield return retorno;
                    }
                }
            }
        }

        /// <summary>
        /// Deletes every row of credito_pis_cofins, which is not the table the rest of this class
        /// maps. Returns false if that table was already empty. Calling it before a run of
        /// InsereTabelaCreditoPisCofins calls replaces the table's whole contents.
        /// </summary>
        public bool ApagaTabelaCredito()
        {
            bool retorno = false;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE " +
                        "FROM credito_pis_cofins ";

                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        retorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retorno;
        }

        /// <summary>
        /// Adds one row to credito_pis_cofins, stores the generated identity in
        /// model.credito_pis_cofins_id and returns the same instance.
        /// </summary>
        public TipoCreditoPisCofins InsereTabelaCreditoPisCofins(TipoCreditoPisCofins model)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "INSERT INTO credito_pis_cofins " +
                        "(cod_cred," +
                        "desc_cred," +
                        "dt_ini, " +
                        "dt_fim) " +
                          " VALUES(@cod_cred, " +
                          "@desc_cred, " +
                          "@dt_ini, " +
                          "@dt_fim); SET @id = SCOPE_IDENTITY()";

                    cmd.Parameters.Add("@cod_cred", SqlDbType.NVarChar).Value = model.cod_cred;
                    cmd.Parameters.Add("@desc_cred", SqlDbType.NVarChar).Value = model.desc_cred;
                    // Both dates are sent as NVarChar text, so any conversion to a date column
                    // happens inside SQL Server under its date-format settings.
                    cmd.Parameters.Add("@dt_ini", SqlDbType.NVarChar).Value = model.dt_ini;
                    cmd.Parameters.Add("@dt_fim", SqlDbType.NVarChar).Value = model.dt_fim;
                    cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    cmd.ExecuteNonQuery();

                    model.credito_pis_cofins_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : TipoCreditoPisCofinsDAO.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }
            return model;
        }
    }
}
