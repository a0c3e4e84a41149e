/*
 * Reads and writes rows of the cfop table and maps each row to and from a POJOS.Cfop object, using
 * a SqlConnection that the caller passes in. Each method creates its own SqlCommand on that shared
 * connection. The insert and update methods take an optional SqlTransaction and attach it only
 * when it is non-null, so the caller controls commit and rollback. Single-row lookups add a WHERE
 * clause to the shared SELECT in sSqlPadrao and return null when nothing matches. The listing
 * methods yield rows lazily, and the connection is never opened or closed here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using POJOS;
using System.Collections;
using System.Data.SqlClient;

namespace DAO
{
    public class CfopDAO : IDao<POJOS.Cfop>, IDisposable
    {
        /// <summary>
        /// The connection is used exactly as given, so the caller must open it before any call and
        /// keep it open for as long as results are being enumerated.
        /// </summary>
        private SqlConnection _connection;

        public CfopDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        string sSqlPadrao = " SELECT cfop ,   nome_cfop ,    natureza_operacao_id ,   plano_conta_contabil_id,   nao_movimenta_estoque    FROM cfop (NOLOCK) ";

        /// <summary>
        /// Returns the same model instance it received; nothing is read back from the database
        /// after the insert.
        /// </summary>
        public Cfop InserirRegistro(Cfop model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {                    

                    command.CommandType = CommandType.Text;
                    command.CommandText = "INSERT INTO cfop(cfop , nome_cfop, natureza_operacao_id, plano_conta_contabil_id, nao_movimenta_estoque) VALUES(@cfop , @nome_cfop, @natureza_operacao_id, @plano_conta_contabil_id, @nao_movimenta_estoque)";

                    command.Parameters.Add("@cfop", SqlDbType.NVarChar).Value = model.cfop;
                    command.Parameters.Add("@nome_cfop", SqlDbType.NVarChar).Value = model.nome_cfop;
                    command.Parameters.Add("@natureza_operacao_id", SqlDbType.Int).Value = model.natureza_operacao_id;
                    command.Parameters.Add("@plano_conta_contabil_id", SqlDbType.Int).Value = model.plano_conta_contabil_id;
                    // nao_movimenta_estoque is sent as text, which matches the "N" that the read
                    // methods substitute for NULL.
                    command.Parameters.Add("@nao_movimenta_estoque", SqlDbType.NVarChar).Value = model.nao_movimenta_estoque;

                    // When the connection already has a pending local transaction, SqlClient
                    // requires the command to carry it. Passing null in that situation makes
                    // ExecuteNonQuery throw.
                    if (tran != null)
                        command.Transaction = tran;

                    command.ExecuteNonQuery();
                    
                }
            }
            catch (Exception ex)
            {
                // The error text, tagged with the method name, goes to
                // MsgErroException.GeraMsgException, and the exception is then rethrown so the
                // caller still sees the failure.
                MsgErroException.GeraMsgException("Metodo : CfopDAO.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }

            return model;
        }

        /// <summary>
        /// cfop is only used as the WHERE key and natureza_operacao_id is not in the SET list, so
        /// neither value changes. An update for a cfop that doesn't exist affects zero rows and
        /// raises no error.
        /// </summary>
        public void AtualizarRegistro(Cfop model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE cfop " +
                                            "     SET          nome_cfop = @nome_cfop " +
                                            ",            plano_conta_contabil_id = @plano_conta_contabil_id " +
                                            ",          nao_movimenta_estoque = @nao_movimenta_estoque " +
                                            "  WHERE cfop = @cfop";

                    command.Parameters.Add("@nome_cfop", SqlDbType.NVarChar).Value = model.nome_cfop;
                    command.Parameters.Add("@plano_conta_contabil_id", SqlDbType.Int).Value = model.plano_conta_contabil_id;
                    command.Parameters.Add("@cfop", SqlDbType.NVarChar).Value = model.cfop;
                    command.Parameters.Add("@nao_movimenta_estoque", SqlDbType.NVarChar).Value = model.nao_movimenta_estoque;

                    if (tran != null)
                        command.Transaction = tran;

                    command.ExecuteNonQuery();

                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : CfopDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }

        public void Dispose()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns true only when at least one row was deleted, so a cfop that isn't in the table
        /// yields false. No transaction can be attached to this command.
        /// </summary>
        public bool ExcluirRegistro(Cfop model)
        {
            Boolean bRetorno = false;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM cfop  WHERE cfop=@cfop";

                    command.Parameters.Add("@cfop", SqlDbType.NVarChar).Value = model.cfop;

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


        public List<Cfop> ListaTodosRegistros(Cfop model)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Keys[0] is the cfop code and Keys[1] is the natureza_operacao_id. With fewer than two
        /// keys, indexing Keys[1] throws before the query runs.
        /// </summary>
        public Cfop LocalizarRegistroNaturezaOperacao(params object[] Keys)
        {
            Cfop model = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE cfop=@cfop AND natureza_operacao_id = @natureza_operacao_id ";

                    command.Parameters.Add("@cfop", SqlDbType.NVarChar).Value = Keys[0];
                    command.Parameters.Add("@natureza_operacao_id", SqlDbType.Int).Value = Keys[1];
                    
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // HasRows followed by a single Read takes only the first matching row; any
                        // further matches are ignored.
                        if (reader.HasRows)
                        {
                            model = new Cfop();
                            reader.Read();

                            model.cfop = reader.GetString(0);
                            model.nome_cfop = reader.GetString(1);
                            // No NULL check is needed because the WHERE clause compares this
                            // column to a value, so a matching row cannot hold NULL here.
                            model.natureza_operacao_id = reader.GetInt32(2);
                            // A NULL account id becomes 0 and a NULL stock flag becomes "N", so
                            // callers never receive database nulls in these two fields.
                            model.plano_conta_contabil_id = reader.IsDBNull(3) ? 0 : reader.GetInt32(3);
                            model.nao_movimenta_estoque = reader.IsDBNull(4) ? "N" : reader.GetString(4);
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
        /// Filters on cfop alone, and any keys after Keys[0] are ignored. Since
        /// natureza_operacao_id is not filtered, it may be NULL here, and it is mapped to 0.
        /// </summary>
        public Cfop LocalizarRegistro(params object[] Keys)
        {
            Cfop model = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE cfop=@cfop";

                    command.Parameters.Add("@cfop", SqlDbType.NVarChar).Value = Keys[0];
                    
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new Cfop();
                            reader.Read();

                            model.cfop = reader.GetString(0);
                            model.nome_cfop = reader.GetString(1);
                            model.natureza_operacao_id = reader.IsDBNull(2) ? 0 : reader.GetInt32(2);
                            model.plano_conta_contabil_id = reader.IsDBNull(3) ? 0 : reader.GetInt32(3);
                            model.nao_movimenta_estoque = reader.IsDBNull(4) ? "N" : reader.GetString(4);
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
        /// Same query and mapping as LocalizarRegistroNaturezaOperacao: cfop in Keys[0], natureza
        /// id in Keys[1], and null when no row matches.
        /// </summary>
        public Cfop LocalizarRegistroNatureza(params object[] Keys)
        {
            Cfop model = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE cfop=@cfop and natureza_operacao_id  = @natureza_operacao_id ";

                    command.Parameters.Add("@cfop", SqlDbType.NVarChar).Value = Keys[0];
                    command.Parameters.Add("@natureza_operacao_id", SqlDbType.Int).Value = Keys[1];
                    
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new Cfop();
                            reader.Read();

                            model.cfop = reader.GetString(0);
                            model.nome_cfop = reader.GetString(1);
                            model.natureza_operacao_id = reader.GetInt32(2);
                            model.plano_conta_contabil_id = reader.IsDBNull(3) ? 0 : reader.GetInt32(3);
                            model.nao_movimenta_estoque = reader.IsDBNull(4) ? "N" : reader.GetString(4);
                            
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
        /// Runs the given SQL text unchanged and returns every result column in a new DataTable.
        /// Fill opens and closes the connection itself if it is closed, and otherwise leaves it
        /// open.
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
        /// cWHERE is appended right after the join text, which ends with a space, so it should
        /// begin with a clause such as "WHERE c.cfop = ...". Only cfop, nome_cfop and NomeNatureza
        /// are filled; the other fields keep their defaults. The inner join drops cfop rows that
        /// have no matching natureza_operacao row.
        /// </summary>
        public IEnumerable<Cfop> Relatorio(string cWHERE)
        {

            string sql = "  select c.cfop , c.nome_cfop , N.nome_natureza" +
                         "  from cfop C" +
                         "    inner join natureza_operacao N on (n.natureza_operacao_id = C.natureza_operacao_id) ";

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sql + cWHERE;

                // Because this is an iterator, the query runs only when enumeration starts. The
                // reader stays open until enumeration ends or the enumerator is disposed.
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        Cfop model = new Cfop();

                        model.cfop = reader.GetString(0);
                        model.nome_cfop = reader.GetString(1);
                        model.NomeNatureza = reader.GetString(2);
                       
                        yield return model;
                    }

                }
            }
        }

        public IEnumerable<Cfop> TodosRegistros(string cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                // An empty string selects the whole table. A null cWHERE goes to the else branch,
                // but concatenating null adds nothing, so it also returns every row.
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
                        Cfop model = new Cfop();

                        model.cfop = reader.GetString(0);
                        model.nome_cfop = reader.GetString(1);
                        // Unlike LocalizarRegistro, there is no NULL check here. A row whose
                        // natureza_operacao_id is NULL makes GetInt32 throw partway through
                        // enumeration, after earlier rows have already been yielded.
                        model.natureza_operacao_id = reader.GetInt32(2);
                        model.plano_conta_contabil_id = reader.IsDBNull(3) ? 0 : reader.GetInt32(3);
                        model.nao_movimenta_estoque = reader.IsDBNull(4) ? "N" : reader.GetString(4);

                        // Each row is handed to the caller as soon as it is read. The open reader
                        // keeps the connection busy, so without MARS no other command can run on
                        // it until enumeration finishes.
                        yield return model;
                    }

                }
            }
        }
        public Cfop InserirRegistro(Cfop model)
        {
            throw new NotSupportedException();
        }

        public void AtualizarRegistro(Cfop model)
        {
            throw new NotSupportedException();
        }
    }
}
