/*
 * Stores and queries rows of caixa_forma_pagamentos, each tying an amount and a payment form to a
 * cash movement, an outgoing invoice (nf_saida_id) and a shift (caixa_turnos_id). Every method
 * borrows the one SqlConnection given to the constructor and builds a new command per call. None
 * of them opens the connection, so the reader and non-query methods need it open already. Write
 * methods that take a SqlTransaction enlist in it only when it is non-null. The sincronizado flag
 * is set for a whole shift, 'N' by ReenviarMovimento and 'S' by AtualizaSincronizacao, and
 * retornaValorNaoSincroizado totals that shift's 'N' rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using DB;
using POJOS;

namespace DAO
{
    public class CaixaFormaPagamentosDAO
    {
        /// <summary>
        /// Borrowed connection shared by all commands; this class never opens, closes or disposes
        /// it.
        /// </summary>
        private SqlConnection _connection;
        private string sSqlPadrao = "SELECT caixa_forma_pagamentos_id , caixa_movimento_id , forma_pagamento_id , nf_saida_id, valor_forma_pagamentos , caixa_turnos_id, sincronizado      FROM caixa_forma_pagamentos (NOLOCK)";
        public CaixaFormaPagamentosDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        public CaixaFormaPagamentos InserirRegistro(CaixaFormaPagamentos model, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "INSERT INTO caixa_forma_pagamentos(caixa_movimento_id, forma_pagamento_id , nf_saida_id , valor_forma_pagamentos  , caixa_turnos_id , sincronizado)  VALUES(@caixa_movimento_id, @forma_pagamento_id , @nf_saida_id , @valor_forma_pagamentos , @caixa_turnos_id, @sincronizado) SET @id = SCOPE_IDENTITY()";

                    command.Parameters.Add("@caixa_movimento_id", SqlDbType.Int).Value = model.IdCaixaMovimento;
                    command.Parameters.Add("@forma_pagamento_id", SqlDbType.Int).Value = model.IdFormaPagamento;
                    command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = model.IdNfSaida;
                    command.Parameters.Add("@valor_forma_pagamentos", SqlDbType.Decimal).Value = model.Valor;
                    command.Parameters.Add("@caixa_turnos_id", SqlDbType.Int).Value = model.IdCaixaTurnos;
                    command.Parameters.Add("@sincronizado", SqlDbType.NVarChar).Value = model.Sincronizado;

                    // AddWithValue with 0 makes @id an Int parameter. SCOPE_IDENTITY() is limited
                    // to this batch, so identities produced by triggers on other tables do not
                    // leak into it.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();

                    model.IdCaixaFormaPagamentos = Convert.ToInt32(command.Parameters["@id"].Value);

                }
            }
            catch (Exception)
            {
                throw;
            }

            return model;
        }

        /// <summary>
        /// Marks every row of the shift passed as _id as not synchronized; _id is compared with
        /// caixa_turnos_id, not with the row key. retornaValorNaoSincroizado then counts those rows
        /// again. A shift with no rows simply updates nothing.
        /// </summary>
        public void ReenviarMovimento(int _id, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE caixa_forma_pagamentos  SET sincronizado = 'N'   WHERE caixa_turnos_id = @id";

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
        /// Totals the unsynchronized amounts of one shift. SUM over no matching rows still returns
        /// one row holding NULL, so HasRows is true and the IsDBNull test is what turns an empty
        /// shift into 0. Example: shift 7 with 'N' rows of 10.50 and 4.50 and an 'S' row of 3.00
        /// returns 15.00.
        /// </summary>
        public decimal retornaValorNaoSincroizado(int idTurno )
        {
            string cSql = " SELECT sum(valor_forma_pagamentos) AS tValor FROM caixa_forma_pagamentos (NOLOCK) where sincronizado = 'N' AND caixa_turnos_id = @caixa_turnos_id";

            decimal result;
            result = 0;

            try
            {
                using (SqlCommand cmd = _connection.CreateCommand())
                {
                    cmd.CommandType = CommandType.Text;

                    cmd.Parameters.Add("@caixa_turnos_id", SqlDbType.Int).Value = idTurno;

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
        /// Removes every payment row of the given invoice and reports whether at least one was
        /// deleted. An invoice with three payment rows yields true; a second call for it yields
        /// false because nothing is left.
        /// </summary>
        public bool EstornaLancamento(int IdNfSaida, SqlTransaction Tran)
        {
            bool lRetorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM caixa_forma_pagamentos  WHERE nf_saida_id=@nf_saida_id";

                    command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNfSaida;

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
        /// Deletes one row by model.IdCaixaFormaPagamentos. It takes no transaction, so it cannot
        /// run while a local transaction is pending on the shared connection, because SqlClient
        /// rejects a command that lacks that transaction.
        /// </summary>
        public bool ExcluirRegistro(CaixaFormaPagamentos model)
        {
            bool lRetorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM caixa_forma_pagamentos  WHERE caixa_forma_pagamentos_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.IdCaixaFormaPagamentos;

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
        /// Deletes all rows of a shift and returns false when the shift had none; like
        /// ExcluirRegistro, it runs outside any transaction.
        /// </summary>
        public bool ExcluirRegistroDoTurno(int TurnoId)
        {
            bool lRetorno = false;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM caixa_forma_pagamentos  WHERE caixa_turnos_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = TurnoId;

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
        /// Looks up one row by primary key. Only Keys[0] is used: extra keys are ignored and an
        /// empty array throws IndexOutOfRangeException. Returns null when no row matches.
        /// </summary>
        public CaixaFormaPagamentos LocalizarRegistro(params object[] Keys)
        {
            CaixaFormaPagamentos _CaixaFormaPagamentos = null;
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE caixa_forma_pagamentos_id=@Id";

                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            _CaixaFormaPagamentos = new CaixaFormaPagamentos();

                            reader.Read();

                            // There are no IsDBNull checks here: a NULL in any of the seven
                            // columns makes its Get call throw SqlNullValueException, so rows read
                            // this way must have every column filled.
                            _CaixaFormaPagamentos.IdCaixaFormaPagamentos = reader.GetInt32(0);
                            _CaixaFormaPagamentos.IdCaixaMovimento = reader.GetInt32(1);
                            _CaixaFormaPagamentos.IdFormaPagamento = reader.GetInt32(2);
                            _CaixaFormaPagamentos.IdNfSaida = reader.GetInt32(3);
                            _CaixaFormaPagamentos.Valor = reader.GetDecimal(4);
                            _CaixaFormaPagamentos.IdCaixaTurnos = reader.GetInt32(5);
                            _CaixaFormaPagamentos.Sincronizado = reader.GetString(6);
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }

            return _CaixaFormaPagamentos;
        }


        /// <summary>
        /// Counterpart of ReenviarMovimento: sets sincronizado to 'S' for every row of the shift,
        /// after which retornaValorNaoSincroizado returns 0 for it.
        /// </summary>
        public void AtualizaSincronizacao(int _id, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE caixa_forma_pagamentos  SET sincronizado = 'S'   WHERE caixa_turnos_id = @id";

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
        /// Runs whatever SQL text the caller passes and returns all result rows in a new DataTable.
        /// SqlDataAdapter.Fill opens the connection itself if it is closed and closes it again
        /// afterwards, unlike the reader-based methods.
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
        /// Iterator: the query runs only when enumeration starts, and the reader stays open on the
        /// shared connection until the loop ends or the enumerator is disposed. cWHERE is appended
        /// verbatim and must carry its own leading space and WHERE. A null cWHERE fails the == ""
        /// test but concatenates to nothing, so it also returns every row.
        /// </summary>
        public IEnumerable<CaixaFormaPagamentos> TodosRegistros(string cWHERE)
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
                        yield return new CaixaFormaPagamentos()
                        {
                            IdCaixaFormaPagamentos = reader.GetInt32(0),
                            IdCaixaMovimento = reader.GetInt32(1),
                            IdFormaPagamento = reader.GetInt32(2),
                            IdNfSaida = reader.GetInt32(3),
                            Valor = reader.GetDecimal(4),
                            IdCaixaTurnos = reader.GetInt32(5),
                            Sincronizado = reader.GetString(6)
                        };
                    }
                }
            }
        }
    }
}
