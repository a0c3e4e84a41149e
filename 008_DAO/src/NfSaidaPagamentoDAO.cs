/*
 * Reads and writes the payment lines of an outgoing note (rows of nf_saida_pagamentos) and runs
 * caller-built payment and sales queries on them. Every method runs on one SqlConnection that the
 * caller passes in and keeps open; no method here opens, closes or commits it. The checks
 * PagamentoNf and CompararValorPagamentoComNf total each note's payments as SUM(valor) minus
 * SUM(troco) and compare that with the note's value. Single-row and list readers share the
 * SqlPadrao SELECT and map its columns by position. Insert and update join an optional
 * transaction; the delete methods do not take one.
 */
using POJOS;
using System;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace DAO
{
    /// <summary>
    /// Data access for payment lines. Each call builds its own command on the shared connection and
    /// disposes it before returning, except the iterator methods, which hold it until enumeration
    /// ends.
    /// </summary>
    public class NfSaidaPagamentoDAO
    {
        /// <summary>
        /// Owned by the caller. ExecuteReader and ExecuteNonQuery need it already open.
        /// </summary>
        SqlConnection _connection;

        public NfSaidaPagamentoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Base SELECT for the row mappers. They read ordinals 0 to 10 in the order listed here, so
        /// adding or moving a column means updating every mapper. The INNER JOIN drops payments
        /// whose forma_pagamento_id has no forma_pagamento row. The NOLOCK hints let the read go
        /// ahead without waiting on locks held by other transactions. Callers add their own WHERE
        /// text after it.
        /// </summary>
        string SqlPadrao = " SELECT E.saida_pagamentos_id " +
        "        ,E.forma_pagamento_id " +
        "   		,f.nome_forma_pagamento " +
        "        ,E.valor " +
        "        ,E.troco " +
        "        ,E.nf_saida_id " + 
        "        ,F.Destino   " +
        "        ,E.cartao " +
        "        ,E.caixa_turnos_id "+
        "        ,F.forma_pagamento_nfe_id "+
        "        ,F.codigo_adm_mfe_sat "+              
        "  FROM nf_saida_pagamentos E (NOLOCK) " +
        "     INNER JOIN forma_pagamento F (NOLOCK) ON (f.forma_pagamento_id = E.forma_pagamento_id) "; 

        /// <summary>
        /// Returns true, after warning the user with a message box, when the net paid total differs
        /// from ValorNota. It returns false when they match exactly, so true means "mismatch
        /// found".
        /// </summary>
        public bool PagamentoNf(int NfSaidaId, decimal ValorNota)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {

                    // An aggregate with no GROUP BY always returns one row. ISNULL makes that row
                    // 0 when the note has no payment lines (SUM over no rows is NULL).
                    string cSQL = "SELECT  ISNULL(SUM(valor) - SUM(troco), 0) AS valor " +
                                  " FROM nf_saida_pagamentos (NOLOCK) " +
                                  " WHERE nf_saida_id =  @nf_saida_id";

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = cSQL;

                    cmd.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = NfSaidaId;

                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            dr.Read();

                            // Exact decimal comparison. Example: payments 100 and 50 with troco 10
                            // give 140; ValorNota 140 returns false, and 139.99 shows the warning.
                            if (dr.GetDecimal(0) != ValorNota)
                            {
                                  MessageBox.Show("Total digitado nas formas de pagamento difere do total da nota!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                  return true;
                            }
                        }
                    }
                }              
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return false;
        }
      
        /// <summary>
        /// Returns net paid minus ValorNota, so a positive result means overpaid and a negative one
        /// underpaid. Example: payments 100 + 50 with troco 10 against a note of 150 return 140 -
        /// 150 = -10. A note with no payments returns -ValorNota.
        /// </summary>
        public decimal CompararValorPagamentoComNf(int NfSaidaId, decimal ValorNota)
        {
            decimal Comp;
            Comp = 0;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {

                    string cSQL = "SELECT  ISNULL(SUM(valor) - SUM(troco), 0) AS valor " +
                                  " FROM nf_saida_pagamentos (NOLOCK) " +
                                  " WHERE nf_saida_id =  @nf_saida_id";

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = cSQL;

                    cmd.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = NfSaidaId;

                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            dr.Read();

                            // The IsDBNull check only adds a second guard, because the query's
                            // ISNULL already turns the empty case into 0.
                            Comp = (!dr.IsDBNull(0) ? dr.GetDecimal(0) : 0) - ValorNota;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return Comp;
        }

        /// <summary>
        /// Sum of change (troco) over all payment lines of the note; 0 when there are none.
        /// </summary>
        public decimal RetornaValorTroco(int NfSaidaId)
        {
            decimal Troco;
            Troco = 0;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {

                    string cSQL = "SELECT  ISNULL(SUM(troco), 0) AS valor " +
                                  " FROM nf_saida_pagamentos (NOLOCK) " +
                                  " WHERE nf_saida_id =  @nf_saida_id";

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = cSQL;

                    cmd.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = NfSaidaId;

                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            dr.Read();

                            Troco = (!dr.IsDBNull(0) ? dr.GetDecimal(0) : 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return Troco;
        }

        /// <summary>
        /// Adds one payment line. The model is returned as passed in: no generated key is read
        /// back, so its saida_pagamentos_id is not set by this call.
        /// </summary>
        public NfSaidaPagamento InserirRegistro(NfSaidaPagamento model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText =

                  " INSERT INTO nf_saida_pagamentos " +
                  "   (valor " +
                  "  ,troco " +
                  "  ,forma_pagamento_id " +
                  "  ,cartao " +
                  "  ,nf_saida_id " +
                  "  ,caixa_turnos_id ) " +
                  "   VALUES " +
                  "  (@valor " +
                  "  ,@troco " +
                  "  ,@forma_pagamento_id " +
                  "  ,@cartao " +
                  "  ,@nf_saida_id " +
                  "  ,@caixa_turnos_id ) ";

                    // Both valor and troco are written as given; the paid-versus-note checks above
                    // are not run here.
                    cmd.Parameters.Add("@valor", SqlDbType.Decimal).Value = model.valor;
                    cmd.Parameters.Add("@troco", SqlDbType.Decimal).Value = model.Troco;
                    cmd.Parameters.Add("@forma_pagamento_id", SqlDbType.NVarChar).Value = model.forma_pagamento_id;
                    cmd.Parameters.Add("@nf_saida_id", SqlDbType.NVarChar).Value = model.nf_saida_id;
                    cmd.Parameters.Add("@cartao", SqlDbType.NVarChar).Value = model.Cartao;
                    cmd.Parameters.Add("@caixa_turnos_id", SqlDbType.Int).Value = model.caixa_turnos_id;
                    

                    // When the connection has a pending local transaction, ADO.NET requires the
                    // command to carry it or execution fails. Passing null runs the insert outside
                    // any transaction.
                    if (tran != null)
                    {
                        cmd.Transaction = tran;
                    }

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return model;
        }

        /// <summary>
        /// Updates valor, troco and forma_pagamento_id of the line whose saida_pagamentos_id
        /// matches the model; the note and caixa_turnos_id are left unchanged.
        /// </summary>
        public void AtualizarRegistro(NfSaidaPagamento model, SqlTransaction tran)
        {

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText =
                        "UPDATE nf_saida_pagamentos " +
                        " SET  " +
                        " valor = @valor," +
                        " troco = @troco," +
                        "      forma_pagamento_id = @forma_pagamento_id " +
                        "  ,                   " +
                        "   saida_pagamentos_id = @saida_pagamentos_id " +
                        "                   " +
                        " WHERE saida_pagamentos_id = @saida_pagamentos_id";

                    // The same @saida_pagamentos_id value feeds both the SET and the WHERE, so the
                    // key keeps its value.
                    cmd.Parameters.Add("@saida_pagamentos_id", SqlDbType.Int).Value = model.saida_pagamentos_id;
                    cmd.Parameters.Add("@valor", SqlDbType.Decimal).Value = model.valor;
                    cmd.Parameters.Add("@troco", SqlDbType.Decimal).Value = model.Troco;
                    cmd.Parameters.Add("@forma_pagamento_id", SqlDbType.NVarChar).Value = model.forma_pagamento_id;
                    cmd.Parameters.Add("@nf_saida_id", SqlDbType.NVarChar).Value = model.nf_saida_id;
                

                    if (tran != null)
                    {
                        cmd.Transaction = tran;
                    }

                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Deletes one payment line by saida_pagamentos_id. Returns true when at least one row was
        /// removed, and false when the id did not exist.
        /// </summary>
        public bool ExcluirRegistro(NfSaidaPagamento model)
        {
            bool result = false;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM nf_saida_pagamentos WHERE saida_pagamentos_id=@Id";
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = model.saida_pagamentos_id;
                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Deletes every payment line of the note. Returns false when the note had none, which is
        /// not an error.
        /// </summary>
        public bool ExcluirRegistroNf(int IdNfSaida)
        {
            bool result = false;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = "DELETE FROM nf_saida_pagamentos WHERE nf_saida_id=@nf_saida_id";
                    cmd.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNfSaida;
                    if (cmd.ExecuteNonQuery() > 0)
                    {
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return result;
        }

        /// <summary>
        /// Looks up one payment line by saida_pagamentos_id, taken from Keys[0]; extra keys are
        /// ignored. Returns null when no row matches.
        /// </summary>
        public NfSaidaPagamento LocalizarRegistro(params object[] Keys)
        {
            NfSaidaPagamento model = null;
            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {

                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = SqlPadrao+ "  WHERE E.saida_pagamentos_id=@Id";
                    // Keys[0] must be convertible to int when the command runs; an empty Keys
                    // array throws IndexOutOfRangeException here.
                    cmd.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];


                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            model = new NfSaidaPagamento();
                            // Only one row is read; saida_pagamentos_id is expected to pick at
                            // most one.
                            dr.Read();

                            model.saida_pagamentos_id = dr.GetInt32(0);
                            model.forma_pagamento_id = dr.GetInt32(1);
                            model.FormaPagamento = dr.GetString(2);
                            model.valor = dr.GetDecimal(3);
                            // Troco and caixa_turnos_id default to 0 when NULL. Ordinals 2, 6 and
                            // 7 are read with GetString and no NULL check, so those columns must
                            // hold values. Ordinals 9 and 10 are not mapped here.
                            model.Troco = !dr.IsDBNull(4) ? dr.GetDecimal(4) : 0;
                            model.nf_saida_id = dr.GetInt32(5);
                            model.Destino = dr.GetString(6);
                            model.Cartao = dr.GetString(7);
                            model.caixa_turnos_id = !dr.IsDBNull(8) ? dr.GetInt32(8) : 0;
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
        /// Returns all SqlPadrao columns for the note's payment lines as a DataTable, for example
        /// for grid binding. An empty table means the note has no payments.
        /// </summary>
        public DataTable getDataTable(int IdNfSaida)
        {
            using (SqlCommand cmd = _connection.CreateCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = SqlPadrao+" WHERE E.nf_saida_id=@Id";
                cmd.Parameters.Add("@Id", SqlDbType.Int).Value = IdNfSaida;

                try
                {
                    SqlDataAdapter da = new SqlDataAdapter(cmd);
                    DataTable tb = new DataTable();
                    // Fill opens the connection itself if it is closed and restores that state
                    // afterwards.
                    da.Fill(tb);
                    return tb;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Iterator: nothing runs until the result is enumerated, and the reader stays open until
        /// enumeration ends. On a connection without MARS, no other command can run on it
        /// meanwhile. cWHERE is appended as raw SQL, so it must start with a space and carry its
        /// own WHERE or ORDER BY keyword.
        /// </summary>
        public IEnumerable<NfSaidaPagamento> TodosRegistros(String cWHERE, SqlTransaction Tran)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                // A null cWHERE also ends up as plain SqlPadrao, because concatenating null adds
                // nothing.
                if (cWHERE == "")
                {
                    command.CommandText = SqlPadrao;
                }
                else
                {
                    command.CommandText = SqlPadrao + cWHERE;
                }

                if (Tran != null)
                {
                    command.Transaction = Tran;
                }
              

                // Maps all eleven SqlPadrao columns. Nullable columns get 0 or "" defaults, and
                // ordinals 2, 6 and 7 must not be NULL.
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new NfSaidaPagamento()
                        {
                            saida_pagamentos_id = reader.GetInt32(0),
                            forma_pagamento_id = reader.GetInt32(1),
                            FormaPagamento = reader.GetString(2),
                            valor = reader.GetDecimal(3),
                            Troco = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,
                            nf_saida_id = reader.GetInt32(5),
                            Destino = reader.GetString(6),
                            Cartao = reader.GetString(7),
                            caixa_turnos_id = !reader.IsDBNull(8) ? reader.GetInt32(8) : 0,
                            forma_pagamento_nfe_id = !reader.IsDBNull(9) ? reader.GetString(9) : "",
                            codigo_adm_mfe_sat = !reader.IsDBNull(10) ? reader.GetString(10) : ""
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Runs a caller-built query. It must return, in order: an int payment-method id, a name
        /// string, a decimal value, and then optional bandeira id, bandeira name and nsu. The last
        /// three may be NULL and default to 0 or "". Execution is deferred until enumeration.
        /// </summary>
        public IEnumerable<NfSaidaPagamento> ListaPagamentosMercaFacilPDV(String cSQL)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = cSQL;               

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new NfSaidaPagamento()
                        {
                            forma_pagamento_id = reader.GetInt32(0),
                            FormaPagamento = reader.GetString(1),
                            valor = reader.GetDecimal(2),
                            bandeira_id = !reader.IsDBNull(3) ? reader.GetInt32(3) : 0,
                            nome_bandeira = !reader.IsDBNull(4) ? reader.GetString(4) : "",
                            nsu = !reader.IsDBNull(5) ? reader.GetString(5) : "",                            
                        };
                    }
                }
            }
        }


        /// <summary>
        /// Runs a caller-built report query. Ordinal 0 must be a date (NULL kept as null) and
        /// ordinal 1 a decimal note value (NULL becomes 0); other fields of NfSaida stay at their
        /// defaults.
        /// </summary>
        public IEnumerable<NfSaida> RelVendasPorForma(String Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;


                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new NfSaida()
                        {
                            data_saida = ((reader.IsDBNull(0)) ? null : (DateTime?)reader.GetDateTime(0)),
                            valor_nf = !reader.IsDBNull(1) ? reader.GetDecimal(1) : 0
                        };
                    }
                }
            }
        }

        public IEnumerable<NfSaidaPagamento> TodosRegistros_Tabela(String cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                if (cWHERE == "")
                {
                    command.CommandText = SqlPadrao;
                }
                else
                {
                    command.CommandText = SqlPadrao + cWHERE;
                }
          
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new NfSaidaPagamento()
                        {

                            saida_pagamentos_id = reader.GetInt32(0),
                            forma_pagamento_id = reader.GetInt32(1),
                            valor = reader.GetDecimal(3),
                            Troco = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,
                            nf_saida_id = reader.GetInt32(5),
                            Cartao = reader.GetString(7),
                            caixa_turnos_id = !reader.IsDBNull(8) ? reader.GetInt32(8) : 0
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Caller-built report query. Ordinals 0 to 2 are the payment name, value and natureza de
        /// operação text, and each NULL is turned into "" or 0.
        /// </summary>
        public IEnumerable<NfSaidaPagamento> RelFormaPagamento(String Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;


                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new NfSaidaPagamento()
                        {
                            FormaPagamento = !reader.IsDBNull(0) ? reader.GetString(0) : "",
                            valor = !reader.IsDBNull(1) ? reader.GetDecimal(1) : 0,
                            NaturezaOperacao = !reader.IsDBNull(2) ? reader.GetString(2) : ""

                        };
                    }
                }
            }
        }

        /// <summary>
        /// Returns how many payment lines reference the given payment method, so 0 means it is
        /// unused. The name reads like a yes/no check, but the result is a count.
        /// </summary>
        public int ExisteFormaSaida(int IdFormaPagamento)
        {
            int ExisteRegistro = 0;

            String cSQL = "SELECT COUNT(*) " +
                          " FROM nf_saida_pagamentos " +
                          " (NOLOCK) " +
                          " WHERE forma_pagamento_id = @forma_pagamento_id ";

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = cSQL;

                    cmd.Parameters.Add("@forma_pagamento_id", SqlDbType.Int).Value = IdFormaPagamento;

                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            dr.Read();
                            // COUNT(*) without GROUP BY always yields one non-NULL row, so
                            // GetInt32 is safe against NULL here.
                            ExisteRegistro = dr.GetInt32(0);                       
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ExisteRegistro;
        }
    }
}
