/*
 * Reads and writes pre-sale payment rows in pre_venda_pagamentos over one SqlConnection that the
 * caller supplies and must open. Every read builds on the shared SqlPadrao query, which joins each
 * payment to its forma_pagamento row, and maps columns by position, so the select list and the
 * reader indexes must change together. Writes and most reads take an optional SqlTransaction,
 * attached to the command only when it is not null. The enumerating methods are iterators: their
 * SQL runs on first enumeration and the reader holds the connection until enumeration ends.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using POJOS;

namespace DAO
{
    public class PreVendaPagamentoDAO 
    {
        /// <summary>
        /// Shared by every method and never opened or closed here, so its lifetime and state belong
        /// to the caller.
        /// </summary>
        private SqlConnection _connection;
        /// <summary>
        /// Base SELECT whose column positions 0 to 10 are read by ordinal. Position 3 is the raw
        /// valor and position 9 is the discounted value, also aliased valor; ordinal access makes
        /// the duplicate alias harmless. The trailing space lets callers append a WHERE or ORDER BY
        /// clause directly.
        /// </summary>
        private string SqlPadrao = " " +
                   " SELECT E.pre_venda_pagamentos_id , "+
                   "        E.forma_pagamento_id ,   "+
                   "		 f.nome_forma_pagamento , "+
                   "         E.valor ,                           "+
                   "         E.troco ,                           "+
                   "         E.pre_venda_id ,                    "+
                   "         F.Destino   ,               "+
                   "         E.cartao ,    "+
                   "         E.percentual_desconto ,    "+
                   "    isnull(E.valor - ((E.valor * E.percentual_desconto) / 100),0)  as valor, "+
                   "    f.finaliza_pv "+
                   "   FROM pre_venda_pagamentos E (NOLOCK)   "+
                   "     INNER JOIN forma_pagamento F (NOLOCK) ON (f.forma_pagamento_id = E.forma_pagamento_id) ";

        public PreVendaPagamentoDAO(SqlConnection connection)
        {
            _connection = connection;
        }

        /// <summary>
        /// Inserts one payment row and returns the same model instance; the database-generated
        /// pre_venda_pagamentos_id is not read back, so the returned model keeps whatever id it
        /// had.
        /// </summary>
        public PreVendaPagamento InserirRegistro(PreVendaPagamento model, SqlTransaction tran)
        {
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " INSERT INTO pre_venda_pagamentos   "+
                     " (valor ,  troco ,  forma_pagamento_id ,  cartao ,  pre_venda_id  , "+
                     " percentual_desconto )    "+
                     "  VALUES  (@valor ,  @troco ,  @forma_pagamento_id ,  @cartao ,  @pre_venda_id , "+
                     "  @percentual_desconto )";

                    command.Parameters.Add("@percentual_desconto", SqlDbType.Decimal).Value = model.PercentualDesconto;
                    command.Parameters.Add("@valor", SqlDbType.Decimal).Value = model.valor;
                    command.Parameters.Add("@troco", SqlDbType.Decimal).Value = model.Troco;
                    command.Parameters.Add("@forma_pagamento_id", SqlDbType.NVarChar).Value = model.forma_pagamento_id;
                    command.Parameters.Add("@pre_venda_id", SqlDbType.NVarChar).Value = model.pre_venda_id;
                    command.Parameters.Add("@cartao", SqlDbType.NVarChar).Value = model.Cartao;
                    // With ADO.NET, a command on a connection that has an open transaction must
                    // carry that transaction or it fails, so callers inside a transaction must
                    // pass it.
                    if (tran != null) { command.Transaction = tran; }
                    command.ExecuteNonQuery();                   
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }

            return model;
        }

        /// <summary>
        /// Updates valor, troco and forma_pagamento_id of the payment whose pre_venda_pagamentos_id
        /// matches the model; percentual_desconto and cartao keep their stored values.
        /// </summary>
        public void AtualizarRegistro(PreVendaPagamento model, SqlTransaction tran)
        {
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "" +
                                          "UPDATE pre_venda_pagamentos  " +
                                          "SET  valor = @valor,  " +
                                            "     troco = @troco,    "+
                                          "     forma_pagamento_id = @forma_pagamento_id  " +
                                          "                  WHERE pre_venda_pagamentos_id = @pre_venda_pagamentos_id";

                    command.Parameters.Add("@pre_venda_pagamentos_id", SqlDbType.Int).Value = model.pre_venda_pagamentos_id;
                    command.Parameters.Add("@valor", SqlDbType.Decimal).Value = model.valor;
                    command.Parameters.Add("@troco", SqlDbType.Decimal).Value = model.Troco;
                    command.Parameters.Add("@forma_pagamento_id", SqlDbType.NVarChar).Value = model.forma_pagamento_id;
                    command.Parameters.Add("@pre_venda_id", SqlDbType.NVarChar).Value = model.pre_venda_id;

                    if (tran != null) { command.Transaction = tran; }
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }
        }

        /// <summary>
        /// Deletes every payment of the model's pre-sale, not one payment, and returns true when at
        /// least one row was removed. No transaction is attached, so this cannot run on a
        /// connection with an open transaction.
        /// </summary>
        public bool ExcluirRegistro(PreVendaPagamento model)
        {
            bool ret = false;

            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM pre_venda_pagamentos WHERE pre_venda_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = model.pre_venda_id;

                    if (command.ExecuteNonQuery() > 0)  { ret = true;    }
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }

            return ret;
        }

        /// <summary>
        /// Same delete as ExcluirRegistro but keyed by a plain id and able to join the caller's
        /// transaction. It returns false when the pre-sale had no payments.
        /// </summary>
        public bool ExcluirRegistroPreVenda(int IdPreVenda, SqlTransaction Tran)
        {
            bool ret = false;

            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = "DELETE FROM pre_venda_pagamentos WHERE pre_venda_id=@pre_venda_id";
                    command.Parameters.Add("@pre_venda_id", SqlDbType.Int).Value = IdPreVenda;
                    if (Tran != null) { command.Transaction = Tran; }

                    if (command.ExecuteNonQuery() > 0) { ret = true; }
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }

            return ret;
        }

        /// <summary>
        /// Only Keys[0] is used, as the payment id; an empty Keys array throws
        /// IndexOutOfRangeException, and a missing row returns null.
        /// </summary>
        public PreVendaPagamento LocalizarRegistro(params object[] Keys)
        {
            PreVendaPagamento model = null;

            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = SqlPadrao + "  WHERE E.pre_venda_pagamentos_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    using (var reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            model = new PreVendaPagamento();
                            // At most one row can match the primary key, so a single Read is
                            // enough.
                            reader.Read();
                            model.pre_venda_pagamentos_id = reader.GetInt32(0);
                            model.forma_pagamento_id = reader.GetInt32(1);
                            // Columns 2, 6, 7 and 8 are read without a DBNull check, so they must
                            // be non-null in the joined rows or the Get call throws.
                            model.FormaPagamento = reader.GetString(2);
                            model.valor = reader.GetDecimal(3);
                            model.Troco = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0;
                            model.pre_venda_id = reader.GetInt32(5);
                            model.Destino = reader.GetString(6);                          
                            model.Cartao = reader.GetString(7);
                            model.PercentualDesconto = reader.GetDecimal(8);
                            // The SQL computes valor minus valor times percentual_desconto over
                            // 100, with NULL turned to 0; for example 100 at 10 percent gives 100
                            // - 1000/100 = 90, which is then rounded to two decimals.
                            model.ValorComDesconto = !reader.IsDBNull(9) ? Decimal.Round(reader.GetDecimal(9), 2) : 0;
                            // A NULL finaliza_pv on the payment form is treated as "N".
                            model.finaliza_pv = !reader.IsDBNull(10) ? reader.GetString(10) : "N";
                        }
                    }
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }

            return model;
        }

        /// <summary>
        /// Returns whether the pre-sale has any payment rows. COUNT(*) always yields one row, so
        /// the result is true exactly when that count is above zero.
        /// </summary>
        public bool LocalizarRegistro_PreVenda(int IdPreVenda)
        {            
            try
            {
                using (var command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " SELECT COUNT(*) FROM  pre_venda_pagamentos WHERE pre_venda_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = IdPreVenda;

                    using (var reader = command.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            reader.Read();                            
                            return reader.GetInt32(0) > 0;
                        }                        
                    }
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }

            return false;
        }

        /// <summary>
        /// cWHERE is appended verbatim after the base query, so it must start with a valid clause
        /// such as " WHERE ...". An empty string gives the base query, and null does the same
        /// because string concatenation treats null as empty.
        /// </summary>
        public IEnumerable<PreVendaPagamento> TodosRegistros(string cWHERE, SqlTransaction Tran)
        {
            using (var command = _connection.CreateCommand())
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
                if (Tran != null) { command.Transaction = Tran; }

                // The reader stays open across each yield, so while enumerating, the same
                // connection cannot run another command unless Multiple Active Result Sets is
                // enabled; the caller's transaction must also outlive the enumeration.
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Builds a new object per row with the same column mapping and defaults as
                        // LocalizarRegistro, so both must be kept in step with SqlPadrao.
                        yield return new PreVendaPagamento()
                        {
                            pre_venda_pagamentos_id = reader.GetInt32(0),
                            forma_pagamento_id = reader.GetInt32(1),
                            FormaPagamento = reader.GetString(2),
                            valor = reader.GetDecimal(3),
                            Troco = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,
                            pre_venda_id = reader.GetInt32(5),
                            Destino = reader.GetString(6),                          
                            Cartao = reader.GetString(7),
                            PercentualDesconto = reader.GetDecimal(8),
                            ValorComDesconto = !reader.IsDBNull(9) ? Decimal.Round(reader.GetDecimal(9), 2) : 0,
                            finaliza_pv = !reader.IsDBNull(10) ? reader.GetString(10) : "N"

                        };
                    }
                }
            }
        }

        /// <summary>
        /// Runs the caller's SQL text unchanged and yields one NfSaida per row. The query must
        /// return a date or NULL in column 0 and a decimal in column 1, with NULL totals mapped to
        /// 0.
        /// </summary>
        public IEnumerable<NfSaida> RelVendasPorForma(string Sql)
        {
            using (var command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = Sql;
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new NfSaida()
                        {

                            data_saida = reader.IsDBNull(0) ? (DateTime?)null : reader.GetDateTime(0),
                            valor_nf = !reader.IsDBNull(1) ? reader.GetDecimal(1) : 0
                           

                        };
                    }
                }
            }
        }

        /// <summary>
        /// Reads pre-sale payments through SqlPadrao but shapes them as NfSaidaPagamento. The
        /// pre-sale payment id fills saida_pagamentos_id and pre_venda_id fills nf_saida_id; the
        /// form name, destination and discount columns are skipped. No transaction can be passed.
        /// </summary>
        public IEnumerable<NfSaidaPagamento> TodosRegistros_Tabela(string cWHERE)
        {
            using (var command = _connection.CreateCommand())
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

                using (var reader = command.ExecuteReader())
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
                            caixa_turnos_id = 0 // a pre-sale payment has no cash turn; column 8 is percentual_desconto

                        };
                    }
                }
            }
        }
    }
}
