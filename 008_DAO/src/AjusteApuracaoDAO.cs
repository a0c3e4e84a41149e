/*
 * Reads and writes rows of ajuste_apuracao: amounts (valor) tied to an ajuste_id, a competence
 * date (data_competencia) and a company (empresa_id). It also offers two helpers that empty and
 * fill the separate ajuste table, plus a free-form query into a DataTable. Every method runs on
 * the caller's SqlConnection. The CRUD methods use parameters, while the listing and DataTable
 * methods run caller-built SQL text. data_competencia is the one nullable value: it maps to DBNull
 * when written and back to a null DateTime? when read. Writes to ajuste_apuracao and the ajuste
 * insert log errors through MsgErroException.GeraMsgException before rethrowing.
 */
using Microsoft.SqlServer.Server;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;

namespace DAO
{
    /// <summary>
    /// Implements IDao&lt;AjusteApuracao&gt; and adds the ajuste-table helpers and getDataTable,
    /// all sharing the one connection field.
    /// </summary>
    public class AjusteApuracaoDAO : IDao<AjusteApuracao>, IDisposable
    {
        /// <summary>
        /// Supplied by the constructor and never opened, closed or replaced here. Every command
        /// depends on its state.
        /// </summary>
        private SqlConnection _connection;
        /// <summary>
        /// Ordinals 0 to 5 used by the readers follow this column list: id, ajuste_id, date,
        /// description, value, company. The audit columns after them are selected but never read.
        /// The trailing space lets a WHERE clause be appended.
        /// </summary>
        private string sSqlPadrao = "SELECT ajuste_apuracao_id " +
                                    "        ,ajuste_id " +
                                    "        ,data_competencia " +
                                    "        ,descricao " +
                                    "        ,valor " +
                                    "        ,empresa_id " +
                                    "        ,data_cadastro " +
                                    "        ,data_ultima_alteracao " +
                                    "        ,usuario_cadastro_id " +
                                    "        ,usuario_alteracao_id " +
                                    "    FROM ajuste_apuracao (NOLOCK) " +
                                    "";

        public AjusteApuracaoDAO(SqlConnection connection)
        {
            _connection = connection;
        }
        public AjusteApuracao InserirRegistro(AjusteApuracao model)
        {
            try
            {
                using(SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // The insert and SCOPE_IDENTITY() run as one batch separated by a semicolon,
                    // so the key read back belongs to this row.
                    command.CommandText = "INSERT INTO ajuste_apuracao" +
                                          "(ajuste_id,data_competencia,descricao, valor , empresa_id ," +
                                          "usuario_cadastro_id)" +
                                          " VALUES" +
                                          "(@ajuste_id,@data_competencia,@descricao, @valor , @empresa_id , " +
                                          "@usuario_cadastro_id); SET @id = SCOPE_IDENTITY()";
                    command.Parameters.Add("@ajuste_id", SqlDbType.Int).Value = model.ajuste_id;
                    // The cast to object makes ?? apply, so a null DateTime? is sent as
                    // DBNull.Value and stored as NULL rather than failing.
                    command.Parameters.Add("@data_competencia", SqlDbType.DateTime).Value = (object)model.data_competencia ?? DBNull.Value;
                    command.Parameters.Add("@descricao", SqlDbType.NVarChar).Value = model.descricao;
                    // No precision or scale is given, so the provider infers them from the decimal
                    // value.
                    command.Parameters.Add("@valor", SqlDbType.Decimal).Value = model.valor;
                    command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;
                    command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    command.ExecuteNonQuery();
                    // The identity comes back through the Int output parameter and is written into
                    // the model, which is also the return value.
                    model.ajuste_apuracao_id = Convert.ToInt32(command.Parameters["@id"].Value);

                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : AjusteApuracaoDAO.InsereRegistro\n Erro :" + ex.Message);
                throw ex; ;
            }

                return model;
        }

        /// <summary>
        /// Updates ajuste_id, date, description, value and the audit fields of the row matched by
        /// ajuste_apuracao_id. empresa_id is not in the SET list, so a row keeps its company after
        /// creation.
        /// </summary>
        public void AtualizarRegistro(AjusteApuracao model)
        {
            try
            {
                using(SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE ajuste_apuracao" +
                                          "      SET ajuste_id = @ajuste_id," +
                                          "           data_competencia = @data_competencia," +
                                          "           descricao = @descricao," +
                                          "           valor = @valor," +
                                          "           data_ultima_alteracao=@DataUltimaAlteracao," +
                                          "          usuario_alteracao_id=@UsuarioAlteracaoId " +
                                          "  WHERE ajuste_apuracao_id = @ajuste_apuracao_id";
                    command.Parameters.Add("@ajuste_apuracao_id", SqlDbType.Int).Value = model.ajuste_apuracao_id;
                    command.Parameters.Add("@ajuste_id", SqlDbType.Int).Value = model.ajuste_id;
                    command.Parameters.Add("@DataUltimaAlteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    command.Parameters.Add("@UsuarioAlteracaoId", SqlDbType.Int).Value = model.usuario_alteracao_id;
                    // Uses the same null-to-DBNull rule as the insert, so an update can clear
                    // data_competencia.
                    command.Parameters.Add("@data_competencia", SqlDbType.DateTime).Value = (object)model.data_competencia ?? DBNull.Value;
                    command.Parameters.Add("@descricao", SqlDbType.NVarChar).Value = model.descricao;
                    command.Parameters.Add("@valor", SqlDbType.Decimal).Value = model.valor;

                    // The row count is ignored. Updating a missing id is silent.
                    command.ExecuteNonQuery();
                }

            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : AjusteApuracaoDAO.AtualizarRegistro\n Erro :"+ ex.Message);
                throw ex; 
            }
        }

        /// <summary>
        /// Empty, so the connection stays open for its owner.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// True means at least one row with that id was removed. False means none matched. Errors
        /// are rethrown without logging.
        /// </summary>
        public bool ExcluirRegistro(AjusteApuracao model)
        {
            bool teste = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM ajuste_apuracao" +
                                          " WHERE ajuste_apuracao_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.ajuste_apuracao_id;
                    if (command.ExecuteNonQuery() > 0)
                    {
                        teste = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return teste;
        }

        /// <summary>
        /// Binds Keys[0] as the id and returns null when nothing matches. Only the first row is
        /// read, after HasRows confirms one exists.
        /// </summary>
        public AjusteApuracao LocalizarRegistro(params object[] Keys)
        {
            AjusteApuracao model = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao +
                                          " WHERE ajuste_apuracao_id=@ajuste_apuracao_id";
                    command.Parameters.Add("@ajuste_apuracao_id", SqlDbType.Int).Value = Keys[0];
                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            model = new AjusteApuracao();
                            dr.Read();
                            model.ajuste_apuracao_id = dr.GetInt32(0);
                            model.ajuste_id = dr.GetInt32(1);
                            // data_competencia is the only column checked for NULL. A NULL
                            // descricao or valor makes GetString or GetDecimal throw, and that
                            // exception is rethrown.
                            model.data_competencia = dr.IsDBNull(2) ? (DateTime?)null : dr.GetDateTime(2);
                            model.descricao = dr.GetString(3);
                            model.valor = dr.GetDecimal(4);
                            model.empresa_id = dr.GetInt32(5);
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
        /// Runs whatever SQL text it is given and buffers the whole result in a new DataTable.
        /// SqlDataAdapter.Fill opens a closed connection itself and restores its state, so this
        /// method, unlike the others, also works when the connection is closed.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sqlConsulta;
                try
                {
                    SqlDataAdapter sda = new SqlDataAdapter(command);
                    DataTable dt = new DataTable();
                    sda.Fill(dt);
                    return dt;
                }
                catch(Exception ex)
                {
                    throw ex;
                }
            }

        }
            /// <summary>
            /// Lazy iterator. The query runs on first MoveNext, and the reader holds the connection
            /// until enumeration finishes. An empty cWHERE returns every row. Otherwise the text,
            /// for example " WHERE empresa_id = 1", is appended to the base query as is.
            /// </summary>
            public IEnumerable<AjusteApuracao> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                if (cWHERE == "")
                {
                    command.CommandText = sSqlPadrao;
                }
                else
                {
                    command.CommandText = sSqlPadrao + cWHERE;
                }

                using(SqlDataReader dr = command.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        // Builds each object with the same mapping as LocalizarRegistro, so lookup
                        // and listing agree for any row.
                        yield return (new AjusteApuracao() {
                            ajuste_apuracao_id = dr.GetInt32(0),
                            ajuste_id = dr.GetInt32(1),
                            data_competencia = dr.IsDBNull(2) ? (DateTime?)null : dr.GetDateTime(2),
                            descricao = dr.GetString(3),
                            valor = dr.GetDecimal(4),
                            empresa_id = dr.GetInt32(5)
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Deletes every row of the ajuste table, not ajuste_apuracao. Returns true if any row was
        /// removed and false if the table was already empty.
        /// </summary>
        public bool ApagaTabelaAjuste()
        {
            bool teste = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM ajuste ";
                    if (command.ExecuteNonQuery() > 0)
                    {
                        teste = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return teste;
        }

        /// <summary>
        /// Adds one row to the ajuste table and returns the same model with ajuste_id set to the
        /// generated key.
        /// </summary>
        public Ajuste InsereTabelaAjuste(Ajuste model)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "INSERT INTO ajuste" +
                                          "(cod_ajur,desc_ajur,dt_ini, dt_fim) " +
                                          " VALUES" +
                                          "(@cod_ajur, @desc_ajur, @dt_ini, @dt_fim); SET @id = SCOPE_IDENTITY()";
                    command.Parameters.Add("@cod_ajur", SqlDbType.NVarChar).Value = model.cod_ajur;
                    command.Parameters.Add("@desc_ajur",SqlDbType.NVarChar).Value = model.desc_ajur;
                    // dt_ini and dt_fim are sent as NVarChar, so their text form is whatever the
                    // model holds, with no date conversion here.
                    command.Parameters.Add("@dt_ini", SqlDbType.NVarChar).Value = model.dt_ini;
                    command.Parameters.Add("@dt_fim", SqlDbType.NVarChar).Value = model.dt_fim;
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                    command.ExecuteNonQuery();
                    // Like the other inserts, the identity from the Int output parameter is copied
                    // into the model after execution.
                    model.ajuste_id = Convert.ToInt32(command.Parameters["@id"].Value);

                }
            }
            catch (Exception ex)
            {
                // Logs through the same helper as the ajuste_apuracao insert, then rethrows.
                MsgErroException.GeraMsgException("Metodo : AjusteApuracaoDAO.InsereRegistro\n Erro :" + ex.Message);
                throw ex; ;
            }

            return model;
        }
    }
}
