/*
 * Stores the delivery data attached to an outgoing invoice in nf_saida_entrega and reads it back
 * joined with nf_saida, which adds data_saida and valor_nf. Writes send each text column as a
 * sized VarChar, turn null fields into DBNull, and send valor_entrega as Decimal(10,4). Update,
 * delete and lookup are keyed by nf_saida_id rather than the row's own id. So update and delete
 * act on every delivery row of that invoice, and lookup returns the first. Both read paths use
 * sSqlPadrao and the shared Map method, which depends on the SELECT's column order. Failures are
 * passed with the method name to MsgErroException.GeraMsgException and then rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using POJOS;

namespace DAO
{
    public class NfSaidaEntregaDAO
    {
        /// <summary>
        /// The connection is owned by the caller and must be open before any method runs.
        /// </summary>
        private SqlConnection _connection;

        // SELECT padrão
        private String sSqlPadrao =
            @"SELECT a.nf_saida_entrega_id, a.nf_saida_id, a.cep, a.codcidade, a.endereco, a.numero, a.bairro, 
                    a.referencia, a.complemento, a.telefone, a.valor_entrega, a.nome_cliente,                               
                    NS.data_saida,
                    NS.valor_nf
               FROM nf_saida_entrega a (NOLOCK) 
                    INNER JOIN nf_saida NS (NOLOCK) ON (a.nf_saida_id = NS.nf_saida_id) ";

        public NfSaidaEntregaDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        // ============================================================
        // INSERT
        // ============================================================
        public NF_Saida_Entrega InserirRegistro(NF_Saida_Entrega model, SqlTransaction Tran)
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;

                    // SET @id runs in the same batch as the INSERT, so SCOPE_IDENTITY yields the
                    // key this insert generated.
                    cmd.CommandText =
                        "INSERT INTO nf_saida_entrega (nf_saida_id, cep, codcidade, endereco, numero, bairro, " +
                        "referencia, complemento, telefone, valor_entrega, nome_cliente) " +
                        "VALUES (@nf_saida_id, @cep, @codcidade, @endereco, @numero, @bairro, " +
                        "@referencia, @complemento, @telefone, @valor_entrega, @nome_cliente); " +
                        "SET @id = SCOPE_IDENTITY();";

                    cmd.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = model.nf_saida_id;

                    // The (object) cast lets ?? fall back to DBNull.Value, which sends SQL NULL. A
                    // parameter left with a null Value would make SqlClient report that it was not
                    // supplied.
                    cmd.Parameters.Add("@nome_cliente", SqlDbType.VarChar, 100).Value = (object)model.nome_cliente ?? DBNull.Value;
                    cmd.Parameters.Add("@cep", SqlDbType.VarChar, 10).Value = (object)model.cep ?? DBNull.Value;

                    cmd.Parameters.Add("@codcidade", SqlDbType.VarChar, 10).Value = (object)model.codcidade ?? DBNull.Value;
                    // The size given to each VarChar parameter caps how many characters are sent
                    // for that column.
                    cmd.Parameters.Add("@endereco", SqlDbType.VarChar, 100).Value = (object)model.endereco ?? DBNull.Value;
                    cmd.Parameters.Add("@numero", SqlDbType.VarChar, 20).Value = (object)model.numero ?? DBNull.Value;

                    cmd.Parameters.Add("@bairro", SqlDbType.VarChar, 100).Value = (object)model.bairro ?? DBNull.Value;
                    cmd.Parameters.Add("@referencia", SqlDbType.VarChar, 100).Value = (object)model.referencia ?? DBNull.Value;
                    cmd.Parameters.Add("@complemento", SqlDbType.VarChar, 100).Value = (object)model.complemento ?? DBNull.Value;

                    cmd.Parameters.Add("@telefone", SqlDbType.VarChar, 50).Value = (object)model.telefone ?? DBNull.Value;

                    // Precision 10 and scale 4 allow up to six digits before the point and four
                    // after, so 15.5 travels as 15.5000. A null valor_entrega becomes SQL NULL.
                    var pValor = cmd.Parameters.Add("@valor_entrega", SqlDbType.Decimal);
                    pValor.Precision = 10;
                    pValor.Scale = 4;
                    pValor.Value = (model.valor_entrega.HasValue ? (object)model.valor_entrega.Value : DBNull.Value);

                    // This output parameter is typed as int from the boxed 0. It receives the
                    // identity set by the batch.
                    cmd.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    if (Tran != null)
                        cmd.Transaction = Tran;

                    cmd.ExecuteNonQuery();

                    // The generated key is written back onto the same model instance that is
                    // returned.
                    model.nf_saida_entrega_id = Convert.ToInt32(cmd.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : NfSaidaEntregaDAO.InserirRegistro\n Erro :" + ex.Message);
                // A bare throw rethrows the caught exception with its original stack trace.
                throw;
            }

            return model;
        }

        // ============================================================
        // UPDATE
        // ============================================================
        public void AtualizarRegistro(NF_Saida_Entrega model, SqlTransaction Tran = null)
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;

                    // The WHERE uses nf_saida_id, so every delivery row of that invoice gets the
                    // same values. The model's nf_saida_entrega_id plays no part.
                    cmd.CommandText =
                        "UPDATE nf_saida_entrega SET " +
                        " cep=@cep, codcidade=@codcidade, endereco=@endereco, numero=@numero, bairro=@bairro, " +
                        " referencia=@referencia, complemento=@complemento, telefone=@telefone, nome_cliente = @nome_cliente, " +
                        " valor_entrega=@valor_entrega WHERE nf_saida_id=@nf_saida_id;";

                    // SqlClient binds parameters by name, so the order they are added need not
                    // follow the SQL text.
                    cmd.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = model.nf_saida_id;
                    cmd.Parameters.Add("@nome_cliente", SqlDbType.VarChar, 100).Value = (object)model.nome_cliente ?? DBNull.Value;
                    cmd.Parameters.Add("@cep", SqlDbType.VarChar, 10).Value = (object)model.cep ?? DBNull.Value;

                    cmd.Parameters.Add("@codcidade", SqlDbType.VarChar, 10).Value = (object)model.codcidade ?? DBNull.Value;
                    cmd.Parameters.Add("@endereco", SqlDbType.VarChar, 100).Value = (object)model.endereco ?? DBNull.Value;
                    cmd.Parameters.Add("@numero", SqlDbType.VarChar, 20).Value = (object)model.numero ?? DBNull.Value;

                    cmd.Parameters.Add("@bairro", SqlDbType.VarChar, 100).Value = (object)model.bairro ?? DBNull.Value;
                    cmd.Parameters.Add("@referencia", SqlDbType.VarChar, 100).Value = (object)model.referencia ?? DBNull.Value;
                    cmd.Parameters.Add("@complemento", SqlDbType.VarChar, 100).Value = (object)model.complemento ?? DBNull.Value;

                    cmd.Parameters.Add("@telefone", SqlDbType.VarChar, 50).Value = (object)model.telefone ?? DBNull.Value;

                    var pValor = cmd.Parameters.Add("@valor_entrega", SqlDbType.Decimal);
                    pValor.Precision = 10;
                    pValor.Scale = 4;
                    pValor.Value = (model.valor_entrega.HasValue ? (object)model.valor_entrega.Value : DBNull.Value);

                    if (Tran != null)
                        cmd.Transaction = Tran;

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : NfSaidaEntregaDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw;
            }
        }

        // ============================================================
        // DELETE
        // ============================================================
        public bool ExcluirRegistro(int nf_saida_id, SqlTransaction Tran = null)
        {
            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // Removes all delivery rows of the invoice. Returns true when at least one was
                    // removed and false when the invoice had none.
                    cmd.CommandText = "DELETE FROM nf_saida_entrega WHERE nf_saida_id=@Id;";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = nf_saida_id;

                    if (Tran != null)
                        cmd.Transaction = Tran;

                    return (cmd.ExecuteNonQuery() > 0);
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : NfSaidaEntregaDAO.ExcluirRegistro\n Erro :" + ex.Message);
                throw;
            }
        }

        // ============================================================
        // LOCALIZAR (por nf_saida_id)
        // ============================================================
        public NF_Saida_Entrega LocalizarRegistro(params object[] Keys)
        {
            NF_Saida_Entrega model = null;

            try
            {
                using (var cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    // Because of the INNER JOIN, a delivery row whose nf_saida_id has no matching
                    // nf_saida row is not found. Only Keys[0] is used, and an empty array throws.
                    cmd.CommandText = sSqlPadrao + " WHERE a.nf_saida_id=@Id;";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (var reader = cmd.ExecuteReader())
                    {
                        // Returns null when nothing matches. When the invoice has several delivery
                        // rows, only the first one the reader returns is mapped, and no ORDER BY
                        // decides which.
                        if (reader.HasRows)
                        {
                            reader.Read();
                            model = Map(reader);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : NfSaidaEntregaDAO.LocalizarRegistro\n Erro :" + ex.Message);
                throw;
            }

            return model;
        }

        // ============================================================
        // LISTA
        // ============================================================
        public IEnumerable<NF_Saida_Entrega> TodosRegistros(string cWHERE)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                // A null or blank cWHERE gives the bare SELECT. Otherwise a space is inserted, so
                // cWHERE needs its own WHERE keyword but no leading space.
                command.CommandText = string.IsNullOrWhiteSpace(cWHERE)
                    ? sSqlPadrao
                    : sSqlPadrao + " " + cWHERE;

                // Execution is deferred until enumeration begins. The reader stays open across
                // each yield, holding the connection until the caller finishes or disposes the
                // enumerator.
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        yield return Map(reader);
                }
            }
        }

        // ============================================================
        // DataTable
        // ============================================================
        public DataTable getDataTable(String sqlConsulta)
        {
            // Runs whatever SQL text it is given, with no parameters and no transaction attached.
            // It returns the first result set as a DataTable, which is empty when no rows come
            // back. SqlDataAdapter.Fill opens the connection itself if it is closed and closes it
            // again afterwards.
            using (var cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = sqlConsulta;

                using (var da = new SqlDataAdapter(cmd))
                {
                    var dt = new DataTable();
                    da.Fill(dt);
                    return dt;
                }
            }
        }

        // ============================================================
        // MAPEAMENTO
        // ============================================================
        private static NF_Saida_Entrega Map(SqlDataReader reader)
        {
            // The key ordinals 0 and 1 are read as int with no DBNull check, so a NULL in either
            // would throw.
            var m = new NF_Saida_Entrega()
            {
                nf_saida_entrega_id = reader.GetInt32(0),
                nf_saida_id = reader.GetInt32(1),
            };

            // índices devem bater EXATAMENTE com o SELECT do sSqlPadrao
            m.cep = reader.IsDBNull(2) ? null : reader.GetString(2);
            m.codcidade = reader.IsDBNull(3) ? null : reader.GetString(3);
            m.endereco = reader.IsDBNull(4) ? null : reader.GetString(4);
            m.numero = reader.IsDBNull(5) ? null : reader.GetString(5);
            m.bairro = reader.IsDBNull(6) ? null : reader.GetString(6);
            m.referencia = reader.IsDBNull(7) ? null : reader.GetString(7);
            m.complemento = reader.IsDBNull(8) ? null : reader.GetString(8);
            m.telefone = reader.IsDBNull(9) ? null : reader.GetString(9);

            m.valor_entrega = reader.IsDBNull(10) ? (decimal?)null : reader.GetDecimal(10);
            m.nome_cliente = reader.IsDBNull(11) ? null : reader.GetString(11);

            // Ordinals 12 and 13 come from the joined nf_saida row. A NULL in either becomes a
            // null nullable value, not a default such as 0.
            m.data_saida = reader.IsDBNull(12) ? (DateTime?)null : reader.GetDateTime(12);
            m.valor_nf = reader.IsDBNull(13) ? (decimal?)null : reader.GetDecimal(13);

            return m;
        }
    }
}
