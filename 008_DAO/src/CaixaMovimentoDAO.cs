/*
 * Records and queries cash-register movements in caixa_movimento and turns them into shift totals
 * and closing-report rows. Each movement carries a shift, a movement type, an operator, a
 * supervisor, a payment form, an amount, a note, an invoice and a fiscal number, serie and modelo.
 * As in CaixaFormaPagamentosDAO, every method uses the one borrowed SqlConnection with a fresh
 * command, and an optional transaction is attached only when non-null. The sincronizado flag is
 * flipped per shift by ReenviarMovimento and AtualizaSincronizacao. The total methods map a NULL
 * SUM to 0. The RelFechamentoTurno methods run caller SQL and read fixed column positions lazily.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using DB;
using POJOS;

namespace DAO
{
    public class CaixaMovimentoDAO 
    {
        /// <summary>
        /// Borrowed connection shared by every command; this class never opens, closes or disposes
        /// it.
        /// </summary>
        private SqlConnection _connection;

        private string sSqlPadrao = "SELECT caixa_movimento_id , caixa_turnos_id , tipo_movimento, operador_id, supervisor_id, forma_pagamento_id,   valor_movimento, observacao , nf_saida_id, sincronizado, numero_nota, serie, modelo      FROM caixa_movimento (NOLOCK)";
        public CaixaMovimentoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts the movement, including pagamento_id, and writes the identity from
        /// SCOPE_IDENTITY() back into model.IdCaixaMovimento before returning the same object.
        /// </summary>
        public CaixaMovimento InserirRegistro(CaixaMovimento model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "INSERT INTO caixa_movimento(caixa_turnos_id, tipo_movimento , operador_id , supervisor_id ,   forma_pagamento_id , valor_movimento , observacao , nf_saida_id, sincronizado, pagamento_id, numero_nota, serie, modelo)  VALUES(@caixa_turnos_id, @tipo_movimento , @operador_id , @supervisor_id ,   @forma_pagamento_id , @valor_movimento , @observacao , @nf_saida_id, @sincronizado, @pagamento_id, @numero_nota, @serie, @modelo) SET @id = SCOPE_IDENTITY()";

                    // Parameters are bound by name, so the order of these Add calls need not
                    // follow the column list in the INSERT.
                    command.Parameters.Add("@numero_nota", SqlDbType.Int).Value = model.numero_nota;
                    command.Parameters.Add("@serie", SqlDbType.NVarChar).Value = model.serie;
                    command.Parameters.Add("@modelo", SqlDbType.NVarChar).Value = model.modelo;
                    command.Parameters.Add("@pagamento_id", SqlDbType.Int).Value = model.pagamento_id;
                    command.Parameters.Add("@caixa_turnos_id", SqlDbType.Int).Value = model.IdCaixaTurnos;
                    command.Parameters.Add("@operador_id", SqlDbType.Int).Value = model.IdOperador;
                    command.Parameters.Add("@supervisor_id", SqlDbType.Int).Value = model.IdSupervisor;
                    command.Parameters.Add("@forma_pagamento_id", SqlDbType.Int).Value = model.IdFormaPagamento;
                    command.Parameters.Add("@valor_movimento", SqlDbType.Decimal).Value = model.Valor;
                    command.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.Observacao;
                    command.Parameters.Add("@tipo_movimento", SqlDbType.Int).Value = model.Tipo;
                    command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = model.IdNfSaida;
                    command.Parameters.Add("@sincronizado", SqlDbType.NVarChar).Value = model.sincronizado;

                    // This output parameter is typed Int by its initial 0. SET @id =
                    // SCOPE_IDENTITY() fills it after the insert in the same batch.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    if(Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();

                    model.IdCaixaMovimento = Convert.ToInt32(command.Parameters["@id"].Value);

                }
            }
            catch (Exception)
            {
                throw;
            }

            return model;
        }

        /// <summary>
        /// Sets sincronizado to 'N' for every movement of the shift _id, matched against
        /// caixa_turnos_id, so those movements count again in retornaValorNaoSincroizado.
        /// </summary>
        public void ReenviarMovimento(int _id,  SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE caixa_movimento  SET sincronizado = 'N'   WHERE caixa_turnos_id = @id";

                    command.Parameters.Add("@id", SqlDbType.Int).Value = _id;
                    
                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Deletes by model.IdCaixaMovimento and returns whether a row was removed. It takes no
        /// transaction, so it cannot run while a local transaction is pending on the shared
        /// connection.
        /// </summary>
        public bool ExcluirRegistro(CaixaMovimento model)
        {
            bool lRetorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM caixa_movimento  WHERE caixa_movimento_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.IdCaixaMovimento;

                    if (command.ExecuteNonQuery() > 0)
                       lRetorno = true;
                }
            }
            catch (Exception)
            {
                throw;
            }

            return lRetorno;
        }

        /// <summary>
        /// Deletes every movement of an invoice. An idNota of 0 returns false before any SQL runs,
        /// so rows whose nf_saida_id is 0 are never removed here, however many there are.
        /// </summary>
        public bool ExcluirRegistroPorNota(int idNota, SqlTransaction Tran)
        {
            if (idNota == 0)
                return false;

            bool lRetorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM caixa_movimento  WHERE nf_saida_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = idNota;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    if (command.ExecuteNonQuery() > 0)
                        lRetorno = true;
                }
            }
            catch (Exception)
            {
                throw;
            }

            return lRetorno;
        }

        /// <summary>
        /// Same rule keyed on pagamento_id: 0 is refused up front. Otherwise all movements of that
        /// payment are deleted, and true means at least one existed.
        /// </summary>
        public bool ExcluirPagamento(int idPagamento, SqlTransaction Tran)
        {
            if (idPagamento == 0)
                return false;

            bool lRetorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM caixa_movimento  WHERE pagamento_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = idPagamento;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    if (command.ExecuteNonQuery() > 0)
                        lRetorno = true;
                }
            }
            catch (Exception)
            {
                throw;
            }

            return lRetorno;
        }

        /// <summary>
        /// Loads one movement using Keys[0] as the primary key, or returns null when none matches.
        /// Columns 0 to 8 are read without null checks and throw on NULL. Columns 9 to 12 fall back
        /// to "" or 0, so rows with those fields empty still load.
        /// </summary>
        public CaixaMovimento LocalizarRegistro(params object[] Keys)
        {
            CaixaMovimento _CaixaMovimento = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE caixa_movimento_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            _CaixaMovimento = new CaixaMovimento();

                            reader.Read();

                            _CaixaMovimento.IdCaixaMovimento  = reader.GetInt32(0);
                            _CaixaMovimento.IdCaixaTurnos = reader.GetInt32(1);
                            _CaixaMovimento.Tipo = reader.GetInt32(2);
                            _CaixaMovimento.IdOperador = reader.GetInt32(3);
                            _CaixaMovimento.IdSupervisor = reader.GetInt32(4);
                            _CaixaMovimento.IdFormaPagamento = reader.GetInt32(5);
                            _CaixaMovimento.Valor = reader.GetDecimal(6);
                            _CaixaMovimento.Observacao = reader.GetString(7);
                            _CaixaMovimento.IdNfSaida = reader.GetInt32(8);
                            _CaixaMovimento.sincronizado = (!reader.IsDBNull(9)) ? reader.GetString(9) : "";
                            _CaixaMovimento.numero_nota = (!reader.IsDBNull(10)) ? reader.GetInt32(10) : 0;
                            _CaixaMovimento.serie = (!reader.IsDBNull(11)) ? reader.GetString(11) : "";
                            _CaixaMovimento.modelo = (!reader.IsDBNull(12)) ? reader.GetString(12) : "";

                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            return _CaixaMovimento;
        }

        /// <summary>
        /// Removes every movement already marked 'S'. Unlike the other methods, it catches any
        /// exception and returns false instead of throwing. It returns true even when no row was
        /// deleted, and it takes no transaction.
        /// </summary>
        public bool limpa_localDb()
        {
            string cQuery = "DELETE FROM caixa_movimento WHERE SINCRONIZADO='S'";

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;
                    cmd.CommandText = cQuery;
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {

                return false; ;
            }

            return true;
        }

        /// <summary>
        /// Unlike the per-shift method of the same name in CaixaFormaPagamentosDAO, this one totals
        /// unsynchronized movements across all shifts of one caixa_abertura_fechamento row, joined
        /// through caixa_turnos; idCaixa is compared with caixa_abertura_fechamento_id. ISNULL
        /// already yields 0 in SQL, so the IsDBNull test below is a second guard. Example: shifts 5
        /// and 6 of record 3 with 'N' movements of 20.00 and 30.00 give 50.00.
        /// </summary>
        public decimal retornaValorNaoSincroizado(int idCaixa)
        {
            string cSql = " select ISNULL(sum(a.valor_movimento), 0) from caixa_movimento (NOLOCK) a " +
                          " INNER JOIN caixa_turnos (NOLOCK) b on a.caixa_turnos_id = b.caixa_turnos_id " +
                          " INNER JOIN caixa_abertura_fechamento (NOLOCK)  c ON b.caixa_abertura_fechamento_id = c.caixa_abertura_fechamento_id " +
                          "where a.sincronizado = 'N' " +
                          " AND c.caixa_abertura_fechamento_id =  @caixa_abertura_fechamento_id";

            decimal result;
            result = 0;

            try
            {

                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;

                    cmd.Parameters.Add("@caixa_abertura_fechamento_id", SqlDbType.Int).Value = idCaixa ;

                    cmd.CommandText = cSql;

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            reader.Read();

                            result = (!reader.IsDBNull(0)) ? reader.GetDecimal(0) : 0;
                        }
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
        /// Adds every movement of the shift, whatever its tipo_movimento or sincronizado value. No
        /// type is subtracted, so the result is the plain sum of the stored amounts. A shift
        /// without movements gives 0 through the IsDBNull test.
        /// </summary>
        public decimal RetornaSaldoCaixaTurno(int idCaixaTurno)
        {
            string cSql = " SELECT SUM(valor_movimento) AS valor " +
                           "   FROM caixa_movimento (nolock) " +
                           "   WHERE caixa_turnos_id = @idCaixaTurno ";

            decimal result;
            result = 0;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;

                    cmd.Parameters.Add("@idCaixaTurno", SqlDbType.Int).Value = idCaixaTurno;

                    cmd.CommandText = cSql;

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            reader.Read();

                            result = (!reader.IsDBNull(0)) ? reader.GetDecimal(0) : 0;
                        }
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
        /// Same sum, narrowed to one movement type and one payment form within the shift. For
        /// example, matching movements of 40.00 and 60.00 plus a 25.00 movement of another form
        /// give 100.00; no match gives 0.
        /// </summary>
        public decimal RetornaSaldoOperacaoPorFormaPagamento ( int idCaixaTurno, int Idtipo_movimento, int Idforma_pagamento)
        {
            string cSql = " SELECT SUM(valor_movimento) AS valor " +
                           "   FROM caixa_movimento (nolock) " +
                           "   WHERE caixa_turnos_id = @idCaixaTurno and " +
                           "   tipo_movimento = @tipo_movimento and" +
                           "   forma_pagamento_id=@forma_pagamento_id";

            decimal result;
            result = 0;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;

                    cmd.Parameters.Add("@idCaixaTurno", SqlDbType.Int).Value = idCaixaTurno;
                    cmd.Parameters.Add("@tipo_movimento", SqlDbType.Int).Value = Idtipo_movimento;
                    cmd.Parameters.Add("@forma_pagamento_id", SqlDbType.Int).Value = Idforma_pagamento;

                    cmd.CommandText = cSql;

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            reader.Read();

                            result = (!reader.IsDBNull(0)) ? reader.GetDecimal(0) : 0;
                        }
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
        /// Returns two totals for one shift and payment form, both turned into 0 by ISNULL when
        /// nothing matches. One is the sum from caixa_forma_pagamentos; the other is the sum of
        /// caixa_movimento rows with tipo_movimento 4. Both subqueries count rows regardless of
        /// sincronizado.
        /// </summary>
        public CaixaFechamento RetornaTotalVendaPorFormaPagamento(int idCaixaTurno, int Idforma_pagamento)
        {
            string cSql = " SELECT ISNULL((SELECT SUM(CP1.valor_forma_pagamentos) AS valor " +
                          " FROM caixa_forma_pagamentos CP1 " +
                          " where CP1.caixa_turnos_id = @idCaixaTurno" +
                          " and cp1.forma_pagamento_id = @forma_pagamento_id),0) as ValorVenda, " +
                          " ISNULL((SELECT SUM(CP2.valor_movimento) AS valor " +
                          " FROM caixa_movimento CP2 " + 
                          " where CP2.tipo_movimento = '4' AND CP2.caixa_turnos_id = @idCaixaTurno" + 
                          " and cp2.forma_pagamento_id = @forma_pagamento_id),0) as ValorRec "+
                          " FROM forma_pagamento "+
                          " FP(NOLOCK) ";

            CaixaFechamento caixaFechamento;
            caixaFechamento = null;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;

                    cmd.Parameters.Add("@idCaixaTurno", SqlDbType.Int).Value = idCaixaTurno;
                    cmd.Parameters.Add("@forma_pagamento_id", SqlDbType.Int).Value = Idforma_pagamento;

                    cmd.CommandText = cSql;

                    using (SqlDataReader reader = cmd.ExecuteReader())
                    {
                        // The outer FROM forma_pagamento only supplies rows: each of its rows
                        // repeats the same two scalar values, and only the first is read. If
                        // forma_pagamento is empty there is no row, HasRows is false and the
                        // method returns null rather than zeros.
                        if (reader.HasRows)
                        {
                            caixaFechamento = new CaixaFechamento();

                            reader.Read();

                            // valor_movimento receives the ValorVenda column and valor_conferido
                            // receives ValorRec. Example: payments of 100.00 and 50.00 and one
                            // type-4 movement of 30.00 give 150.00 and 30.00.
                            caixaFechamento.valor_movimento = (!reader.IsDBNull(0)) ? reader.GetDecimal(0) : 0;
                            caixaFechamento.valor_conferido = (!reader.IsDBNull(1)) ? reader.GetDecimal(1) : 0;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return caixaFechamento;

        }

        /// <summary>
        /// Runs the caller's SQL text and returns every row in a new DataTable. Fill opens and
        /// closes the connection itself when it is closed.
        /// </summary>
        public DataTable getDataTable(string sqlConsulta)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sqlConsulta;

                try
                {
                    SqlDataAdapter adapter = new SqlDataAdapter(command);
                    DataTable returnTable = new DataTable();
                    adapter.Fill(returnTable);
                    return returnTable;
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }


        /// <summary>
        /// Lazy iterator over sSqlPadrao plus cWHERE. cWHERE is appended verbatim, so the caller
        /// supplies the leading space and WHERE; null behaves like "". The reader holds the
        /// connection until enumeration ends. Column 9 is read without a null check here, unlike
        /// LocalizarRegistro, so a NULL sincronizado throws mid-enumeration after earlier items
        /// were already yielded.
        /// </summary>
        public IEnumerable<CaixaMovimento> TodosRegistros(string cWHERE)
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

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new CaixaMovimento()
                        {
                            IdCaixaMovimento = reader.GetInt32(0),
                           IdCaixaTurnos = reader.GetInt32(1),
                           Tipo = reader.GetInt32(2),
                           IdOperador = reader.GetInt32(3),
                           IdSupervisor = reader.GetInt32(4),
                           IdFormaPagamento = reader.GetInt32(5),
                           Valor = reader.GetDecimal(6),
                           Observacao = reader.GetString(7),
                           IdNfSaida = reader.GetInt32(8),
                           sincronizado = reader.GetString(9),
                           numero_nota = (!reader.IsDBNull(10)) ? reader.GetInt32(10) : 0,
                           serie = (!reader.IsDBNull(11)) ? reader.GetString(11) : "",
                           modelo = (!reader.IsDBNull(12)) ? reader.GetString(12) : ""
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Sets sincronizado to 'S' for all movements of the shift, reversing ReenviarMovimento.
        /// Afterwards those movements drop out of retornaValorNaoSincroizado and fall within
        /// limpa_localDb's delete.
        /// </summary>
        public void AtualizaSincronizacao(int _id, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE caixa_movimento  SET sincronizado = 'S'   WHERE caixa_turnos_id = @id";

                    command.Parameters.Add("@id", SqlDbType.Int).Value = _id;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();

                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Maps caller SQL whose first three columns are a string, an int and a decimal, in that
        /// order. NULLs become "" or 0, but a column of another type makes its Get call throw
        /// InvalidCastException. Execution is deferred until the result is enumerated.
        /// </summary>
        public IEnumerable<RelFechamentoTurno> RelFechamentoTurnoSintetico(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                command.CommandText = Sql;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new RelFechamentoTurno()
                        {
                            tipo = (!reader.IsDBNull(0)) ? reader.GetString(0) : "",
                            nf_saida = (!reader.IsDBNull(1)) ? reader.GetInt32(1) : 0,
                            valor = (!reader.IsDBNull(2)) ? reader.GetDecimal(2) : 0
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Expects six columns: a string, an int, a decimal, then three strings. hora is read with
        /// GetString, so the query must return the time already formatted as text.
        /// </summary>
        public IEnumerable<RelFechamentoTurno> RelFechamentoTurnoOperacao(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                command.CommandText = Sql;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new RelFechamentoTurno()
                        {
                            tipo = (!reader.IsDBNull(0)) ? reader.GetString(0) : "",
                            nf_saida = (!reader.IsDBNull(1)) ? reader.GetInt32(1) : 0,
                            valor = (!reader.IsDBNull(2)) ? reader.GetDecimal(2) : 0,
                            observacao = (!reader.IsDBNull(3)) ? reader.GetString(3) : "",
                            hora = (!reader.IsDBNull(4)) ? reader.GetString(4) : "", 
                            operador = (!reader.IsDBNull(5)) ? reader.GetString(5) : ""};
                    }
                }
            }
        }

        /// <summary>
        /// Expects a datetime, a string, an int and two decimals. Column 0 has no null check, so a
        /// NULL date throws; the other columns fall back to "" or 0.
        /// </summary>
        public IEnumerable<RelFechamentoTurno> RelFechamentoTurnoPeriodo(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                command.CommandText = Sql;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new RelFechamentoTurno()
                        {
                            DataMovimento = reader.GetDateTime(0),
                            Terminal = (!reader.IsDBNull(1)) ? reader.GetString(1) : "",
                            turno = (!reader.IsDBNull(2)) ? reader.GetInt32(2) : 0,
                            valorCaixa = (!reader.IsDBNull(3)) ? reader.GetDecimal(3) : 0,
                            valorVenda = (!reader.IsDBNull(4)) ? reader.GetDecimal(4) : 0
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Expects only a string and a decimal per row, filling tipo and valor and leaving the
        /// other RelFechamentoTurno fields unset.
        /// </summary>
        public IEnumerable<RelFechamentoTurno> RelFechamentoTurnoAnalitico(string Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;

                command.CommandText = Sql;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new RelFechamentoTurno()
                        {
                            tipo = (!reader.IsDBNull(0)) ? reader.GetString(0) : "",
                            valor = (!reader.IsDBNull(1)) ? reader.GetDecimal(1) : 0
                        };
                    }
                }
            }
        }

    }
}
