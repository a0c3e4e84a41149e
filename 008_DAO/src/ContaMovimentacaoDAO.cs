/*
 * Reads and writes rows of the conta_movimentacao table over one SqlConnection given at
 * construction, which every method uses as is, so the caller must open it first and keep it open.
 * Inserts, updates and deletes take an optional SqlTransaction and enlist the command in it only
 * when it is non-null, so the caller can group several writes. Reads built on sSqlPadrao map
 * result columns by position into ContaMovimentacao and related models. The report and balance
 * methods either run fixed aggregate queries or execute SQL text passed in by the caller. The
 * list-returning methods are iterators: their query runs only when enumeration starts, and each
 * keeps its SqlDataReader open on the shared connection until enumeration ends or the enumerator
 * is disposed.
 */
using POJOS;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data.SqlTypes;

namespace DAO
{
    public class ContaMovimentacaoDAO
    {
        /// <summary>
        /// Held for the life of the object and shared by every method. No method opens, closes or
        /// disposes it, so its state and lifetime belong to the caller. While an iterator method is
        /// being enumerated, its reader stays open on this connection, so another command on the
        /// same connection fails during that time unless the connection string enables multiple
        /// active result sets.
        /// </summary>
        private SqlConnection _connection;

        private String sSqlPadrao = " SELECT CM.conta_movimentacao_id " +
                                    "   , CM.plano_conta_id " +
                                    "   , CM.conta_bancaria_id " +
                                    "   , CM.pagamento_id " +
                                    "   , CM.centro_receita_id " +
                                    "   , CM.centro_custo_id " +
                                    "   , CM.data_lancamento " +
                                    "   , CM.valor_debito " +
                                    "   , CM.valor_credito " +
                                    "   , CM.observacao " +
                                    "   , CM.historico_id" +
                                    "   , CM.conta_pagar_receber_id " +
                                    "   , CM.nf_entrada_id " +
                                    "   , CM.nf_saida_id " +
                                    "   , CM.forma_pagamento_id " +
                                    "   , CM.data_competencia " +
                                    "   , CM.conta_movimentacao_transferencia_id " +
                                    "   , CM.empresa_id " +
                                    "   , FP.nome_forma_pagamento " +
                                    "   , CB.numero_conta" +
                                    "  FROM conta_movimentacao CM (NOLOCK)" +
                                    "	 LEFT JOIN forma_pagamento (NOLOCK) FP ON (FP.forma_pagamento_ID = CM.forma_pagamento_id)" +
                                    " INNER JOIN conta_bancaria CB (NOLOCK)" +
                                    " ON (CB.conta_bancaria_id = CM.conta_bancaria_id) ";

        /// <summary>
        /// Only stores the connection; nothing is validated or opened here.
        /// </summary>
        public ContaMovimentacaoDAO(SqlConnection connection)
        {
            _connection = connection;
        }


        /// <summary>
        /// Inserts one movement and writes the new key into model.conta_movimentacao_id, returning
        /// the same instance. empresa_id and usuario_cadastro_id are written only by this method,
        /// because AtualizarRegistro does not update them, so the caller must set them correctly
        /// before inserting.
        /// </summary>
        public ContaMovimentacao InserirRegistro(ContaMovimentacao model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    // Runs the INSERT and then SET @id = SCOPE_IDENTITY() as one batch, so the
                    // identity created by this insert in this scope reaches the @id output
                    // parameter. The column list and the VALUES list must stay in the same order.
                    // Parameters are matched by name, so the order of the Add calls below does not
                    // matter.
                    command.CommandText = "INSERT INTO conta_movimentacao (empresa_id, plano_conta_id " +
                                                                        ", conta_bancaria_id " +
                                                                        ", pagamento_id " +
                                                                        
                                                                        ", centro_receita_id" +
                                                                        ", centro_custo_id " +
                                                                        ", data_lancamento " +
                                                                        
                                                                        ", valor_debito " +
                                                                        ", valor_credito " +
                                                                        ", observacao " +
                                                                        ", historico_id" +
                                                                        ", usuario_cadastro_id " +
                                                                        
                                                                        ", conta_pagar_receber_id " +
                                                                        ", nf_entrada_id" +
                                                                        ", nf_saida_id" +
                                                                        ", data_competencia" +
                                                                        ", conta_movimentacao_transferencia_id,forma_pagamento_id) " +
 "                       VALUES             (@empresa_id , @plano_conta_id " +
                                                                        ", @conta_bancaria_id " +
                                                                        ", @pagamento_id " +
                                                                        
                                                                        ", @centro_receita_id " +
                                                                        ", @centro_custo_id , @data_lancamento " +
                                                                        
                                                                        ", @valor_debito , @valor_credito " +
                                                                        ", @observacao , @historico_id " +
                                                                        ", @usuario_cadastro_id " +
                                                                        
                                                                        ", @conta_pagar_receber_id " +
                                                                        ", @nf_entrada_id , @nf_saida_id " +
                                                                        ", @data_competencia,@conta_movimentacao_transferencia_id,@forma_pagamento_id) " +

                                                                        "SET @id = SCOPE_IDENTITY()";

                    // Each value is bound with an explicit SqlDbType, so the server receives Int,
                    // DateTime, Decimal or NVarChar rather than a type inferred from the CLR
                    // value. The integer keys are sent as they are, so a 0 is stored as 0, not as
                    // NULL.
                    command.Parameters.Add("@forma_pagamento_id", System.Data.SqlDbType.Int).Value = model.forma_pagamento_id;

                    command.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = model.empresa_id;
                    // The transfer link is stored as given here; atualizarIdTransferencia can set
                    // it on a row that already has its key.
                    command.Parameters.Add("@conta_movimentacao_transferencia_id", System.Data.SqlDbType.Int).Value = model.conta_movimentacao_transferencia_id;

                    // The cast to object boxes the nullable DateTime, and a null value boxes to
                    // null. The ?? then substitutes DBNull.Value, so the column is written as SQL
                    // NULL. data_lancamento below uses the same pattern.
                    command.Parameters.Add("@data_competencia", System.Data.SqlDbType.DateTime).Value = (object)model.data_competencia ?? DBNull.Value;
                    command.Parameters.Add("@conta_pagar_receber_id", System.Data.SqlDbType.Int).Value = model.conta_pagar_receber_id;
                    command.Parameters.Add("@nf_entrada_id", System.Data.SqlDbType.Int).Value = model.nf_entrada_id;
                    command.Parameters.Add("@nf_saida_id", System.Data.SqlDbType.Int).Value = model.nf_saida_id;
 
                    command.Parameters.Add("@plano_conta_id", System.Data.SqlDbType.Int).Value = model.plano_conta_id;
                    command.Parameters.Add("@conta_bancaria_id", System.Data.SqlDbType.Int).Value = model.conta_bancaria_id;
                    command.Parameters.Add("@pagamento_id", System.Data.SqlDbType.Int).Value = model.pagamento_id;
 
                    command.Parameters.Add("@centro_receita_id", System.Data.SqlDbType.Int).Value = model.centro_receita_id;
                    command.Parameters.Add("@centro_custo_id", System.Data.SqlDbType.Int).Value = model.centro_custo_id;
                    command.Parameters.Add("@data_lancamento", System.Data.SqlDbType.DateTime).Value = (object)model.data_lancamento ?? DBNull.Value;
 
                    command.Parameters.Add("@valor_debito", System.Data.SqlDbType.Decimal).Value = model.valor_debito;
                    command.Parameters.Add("@valor_credito", System.Data.SqlDbType.Decimal).Value = model.valor_credito;
                    command.Parameters.Add("@observacao", System.Data.SqlDbType.NVarChar).Value = model.observacao;
                    command.Parameters.Add("@historico_id", System.Data.SqlDbType.Int).Value = model.historico_id;
                    command.Parameters.Add("@usuario_cadastro_id", System.Data.SqlDbType.Int).Value = model.usuario_cadastro_id;

                    // AddWithValue with the int 0 gives @id the Int type. The Output direction
                    // lets the value assigned by SET @id be read back after ExecuteNonQuery
                    // returns.
                    command.Parameters.AddWithValue("@id", 0).Direction = System.Data.ParameterDirection.Output;

                    // The transaction is attached only when one is given; with null, the insert
                    // commits on its own. SqlClient rejects a command that is not enlisted in a
                    // local transaction already open on its connection, so callers inside a
                    // transaction must pass it.
                    if (tran != null)
                    {
                        command.Transaction = tran;

                    }

                    command.ExecuteNonQuery();
                    // Reads the boxed value of @id and converts it to int. For example, an
                    // identity of 1042 sets conta_movimentacao_id to 1042. This line is reached
                    // only after the batch succeeded, so on failure the model keeps its old key.
                    model.conta_movimentacao_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }
            }
            catch (Exception ex)
            {
                // Passes the method name and the driver message to
                // MsgErroException.GeraMsgException, then throws the same exception object again,
                // so the caller still sees the failure.
                MsgErroException.GeraMsgException("Metodo : ContaMovimentacaoDAO.InsereRegistro" +
                        "\n Erro :" + ex.Message);

                throw ex;
            }

            return model;
        }

        /// <summary>
        /// Sets conta_movimentacao_transferencia_id on the single row identified by
        /// IdContaMovimentacao to IdTransferencia. The affected row count is not checked, so an
        /// unknown id changes nothing and raises no error. Failures are rethrown without the
        /// MsgErroException call that the insert and update make.
        /// </summary>
        public void atualizarIdTransferencia(int IdContaMovimentacao, int IdTransferencia, SqlTransaction tran)
        {
            try
            {

                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = " UPDATE conta_movimentacao " +
                                          "    SET conta_movimentacao_transferencia_id = @conta_movimentacao_transferencia_id " +
                                          "  WHERE conta_movimentacao_id = @conta_movimentacao_id";

                    command.Parameters.Add("@conta_movimentacao_transferencia_id", System.Data.SqlDbType.Int).Value = IdTransferencia;
                    command.Parameters.Add("@conta_movimentacao_id", System.Data.SqlDbType.Int).Value = IdContaMovimentacao;

                    if (tran != null)
                    {
                        command.Transaction = tran;

                    }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex) { throw ex; }
        }


        /// <summary>
        /// Overwrites every column in the SET list of the row whose key is
        /// model.conta_movimentacao_id with the model's current values. The caller must pass a
        /// fully loaded model, for example one from LocalizarRegistro, because any field left at
        /// its default overwrites stored data. empresa_id, pagamento_id, forma_pagamento_id and
        /// usuario_cadastro_id are not in the SET list and keep their values from the insert. The
        /// row count is ignored, so a missing key goes unreported.
        /// </summary>
        public void AtualizarRegistro(ContaMovimentacao model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = " UPDATE conta_movimentacao " +
                                          "    SET plano_conta_id = @plano_conta_id," +
                                          "          conta_bancaria_id = @conta_bancaria_id ," +
                                          "        data_competencia = @data_competencia ," +
                                          "          centro_receita_id = @centro_receita_id ," +
                                          "        centro_custo_id = @centro_custo_id ," +
                                          "        data_lancamento = @data_lancamento ," +
                                          "        valor_debito = @valor_debito ," +
                                          "        valor_credito = @valor_credito ," +
                                          "        observacao = @observacao ," +
                                          "        data_ultima_alteracao=@DataUltimaAlteracao, " +
                                          "         usuario_alteracao_id=@UsuarioAlteracaoId , " +
                                          "         conta_movimentacao_transferencia_id=@conta_movimentacao_transferencia_id , " +

                                          "         conta_pagar_receber_id=@conta_pagar_receber_id , " +
                                          "         nf_entrada_id=@nf_entrada_id , " +
                                          "         nf_saida_id=@nf_saida_id , " +
                                          "         historico_id = @historico_id " +
                                          " WHERE conta_movimentacao_id = @conta_movimentacao_id";
                    command.Parameters.Add("@conta_movimentacao_transferencia_id", System.Data.SqlDbType.Int).Value = model.conta_movimentacao_transferencia_id;
                    command.Parameters.Add("@conta_pagar_receber_id", System.Data.SqlDbType.Int).Value = model.conta_pagar_receber_id;
                    command.Parameters.Add("@nf_entrada_id", System.Data.SqlDbType.Int).Value = model.nf_entrada_id;
                    command.Parameters.Add("@nf_saida_id", System.Data.SqlDbType.Int).Value = model.nf_saida_id;

                    command.Parameters.Add("@data_competencia", System.Data.SqlDbType.DateTime).Value = (object)model.data_competencia ?? DBNull.Value;
                    command.Parameters.Add("@plano_conta_id", System.Data.SqlDbType.Int).Value = model.plano_conta_id;
                    command.Parameters.Add("@conta_bancaria_id", System.Data.SqlDbType.Int).Value = model.conta_bancaria_id;
                    command.Parameters.Add("@centro_receita_id", System.Data.SqlDbType.Int).Value = model.centro_receita_id;
                    command.Parameters.Add("@centro_custo_id", System.Data.SqlDbType.Int).Value = model.centro_custo_id;
                    command.Parameters.Add("@data_lancamento", System.Data.SqlDbType.DateTime).Value = (object)model.data_lancamento ?? DBNull.Value;
                    command.Parameters.Add("@valor_debito", System.Data.SqlDbType.Decimal).Value = model.valor_debito;
                    command.Parameters.Add("@valor_credito", System.Data.SqlDbType.Decimal).Value = model.valor_credito;
                    command.Parameters.Add("@observacao", System.Data.SqlDbType.NVarChar).Value = model.observacao;
                    // The audit time and the user are taken from the model as supplied; this
                    // method does not stamp them itself, so the caller sets them before calling.
                    command.Parameters.Add("@DataUltimaAlteracao", System.Data.SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    command.Parameters.Add("@UsuarioAlteracaoId", System.Data.SqlDbType.Int).Value =model.IdUsuarioAlteracao;
                    command.Parameters.Add("@historico_id", System.Data.SqlDbType.Int).Value = model.historico_id;



                    // Binds the key used by the WHERE clause; the key itself is never changed by
                    // this update.
                    command.Parameters.Add("@conta_movimentacao_id", System.Data.SqlDbType.Int).Value = model.conta_movimentacao_id;
       
                    if (tran != null)
                    {
                        command.Transaction = tran;
                    
                    }

                        command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // Logs through the same helper as the insert, tagged with this method's name, then
                // rethrows.
                MsgErroException.GeraMsgException("Metodo : ContaMovimentacaoDAO.AtualizarRegistro" +
        "\n Erro :" + ex.Message);

                throw ex;
            }

        }

        /// <summary>
        /// Deletes every movement whose conta_movimentacao_transferencia_id equals the model's
        /// value, which can be more than one row. Returns true when at least one row was removed.
        /// </summary>
        public Boolean ExcluirContaMovimentacaoTransferencia(ContaMovimentacao model, SqlTransaction tran)
        {
            Boolean retorno = false;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "DELETE FROM conta_movimentacao " +
                        " WHERE conta_movimentacao_transferencia_id=@Id";

                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = model.conta_movimentacao_transferencia_id;

                    // The parameter is bound before this check, but the DELETE runs only for a
                    // positive id. Without the check, an id of 0 would delete every row whose
                    // column holds 0. Example: id 0 returns false with no DELETE; id 57 matching
                    // two rows makes ExecuteNonQuery return 2, so the method returns true.
                    if (model.conta_movimentacao_transferencia_id > 0)
                    {

                        if (tran != null)
                        {
                            command.Transaction = tran;

                        }

                        if (command.ExecuteNonQuery() > 0)
                        {
                            retorno = true;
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
        /// Same pattern as the transfer delete, keyed on conta_pagar_receber_id, so every movement
        /// carrying that id is removed in one statement.
        /// </summary>
        public Boolean ExcluirContaPagar(ContaMovimentacao model, SqlTransaction tran)
        {
            Boolean retorno = false;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "DELETE FROM conta_movimentacao " +
                        " WHERE conta_pagar_receber_id=@Id";

                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = model.conta_pagar_receber_id;

                    // Only a positive id reaches the database; otherwise the method returns false.
                    if (model.conta_pagar_receber_id > 0)
                    {

                        if (tran != null)
                        {
                            command.Transaction = tran;

                        }

                        if (command.ExecuteNonQuery() > 0)
                        {
                            retorno = true;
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
        /// Deletes the single row with the model's conta_movimentacao_id. False covers both a
        /// non-positive id and a key with no row; true means the row existed and was removed.
        /// </summary>
        public Boolean ExcluirRegistro(ContaMovimentacao model, SqlTransaction tran)
        {
            Boolean retorno = false;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "DELETE FROM conta_movimentacao " +
                        " WHERE conta_movimentacao_id=@Id";

                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = model.conta_movimentacao_id;

                    if (model.conta_movimentacao_id > 0)
                    {

                        if (tran != null)
                        {
                            command.Transaction = tran;

                        }

                        if (command.ExecuteNonQuery() > 0)
                        {
                            retorno = true;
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

        //Metodo para excluir no caso cancelar uma nota.
        public Boolean EstornaLancamento(int IdNfSaida, SqlTransaction Tran)
        {
            // Deletes every movement tied to IdNfSaida in one statement and reports whether any
            // existed. An IdNfSaida of 0 or less skips the DELETE and returns false. Pass Tran
            // when other changes for the same nf_saida_id must commit or roll back together with
            // this one.
            Boolean retorno = false;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "DELETE FROM conta_movimentacao " +
                        " WHERE nf_saida_id=@nf_saida_id";

                    command.Parameters.Add("@nf_saida_id", System.Data.SqlDbType.Int).Value = IdNfSaida;

                    if (IdNfSaida > 0)
                    {

                        if (Tran != null)
                        {
                            command.Transaction = Tran;

                        }

                        if (command.ExecuteNonQuery() > 0)
                        {
                            retorno = true;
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
        /// Removes every movement whose pagamento_id matches the model's value and returns true
        /// when any were deleted. FormaPagamentos reads from this same set of rows for a given
        /// pagamento_id.
        /// </summary>
        public Boolean ExcluirContaMovimentoPagamento(ContaMovimentacao model, SqlTransaction tran)
        {
            Boolean retorno = false;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = "DELETE FROM conta_movimentacao " +
                        " WHERE pagamento_id=@Id";

                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = model.pagamento_id;

                    // Same guard as the other deletes: a pagamento_id of 0 or less returns false
                    // without a DELETE.
                    if (model.pagamento_id > 0)
                    {

                        if (tran != null)
                        {
                            command.Transaction = tran;

                        }

                        if (command.ExecuteNonQuery() > 0)
                        {
                            retorno = true;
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

        public ContaMovimentacao LocalizarRegistro(params object[] Keys)
        {
            ContaMovimentacao model = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = sSqlPadrao + " WHERE conta_movimentacao_id=@Id";
                    command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = Keys[0];

                    using (SqlDataReader reader = command.ExecuteReader())
                    {

                        // HasRows followed by a single Read keeps only the first row returned.
                        // This relies on conta_movimentacao_id matching at most one row.
                        if (reader.HasRows == true)
                        {
                            model = new ContaMovimentacao();

                            reader.Read();

                            // Ordinals follow sSqlPadrao. GetInt32, GetDecimal and GetString throw
                            // on DB null, so those columns must hold values. Only the two dates
                            // and forma_pagamento_id are tested for null: the dates map to null
                            // and forma_pagamento_id maps to 0.
                            model.conta_movimentacao_id = reader.GetInt32(0);
                            model.plano_conta_id = reader.GetInt32(1);
                            model.conta_bancaria_id = reader.GetInt32(2);
                            model.pagamento_id = reader.GetInt32(3);
                            model.centro_receita_id = reader.GetInt32(4);
                            model.centro_custo_id = reader.GetInt32(5);
                            model.data_lancamento = (reader.IsDBNull(6) == true) ? (DateTime?)null : reader.GetDateTime(6);
                            model.valor_debito = reader.GetDecimal(7);
                            model.valor_credito = reader.GetDecimal(8);
                            model.observacao = reader.GetString(9);
                            model.historico_id = reader.GetInt32(10);


                            model.conta_pagar_receber_id = reader.GetInt32(11);
                            model.nf_entrada_id = reader.GetInt32(12);
                            model.nf_saida_id = reader.GetInt32(13);
                            model.forma_pagamento_id = (!reader.IsDBNull(14)) ? reader.GetInt32(14) : 0;
                            model.data_competencia = (reader.IsDBNull(15) == true) ? (DateTime?)null : reader.GetDateTime(15);
                            model.conta_movimentacao_transferencia_id = reader.GetInt32(16);
                            model.empresa_id = reader.GetInt32(17);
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
        /// Returns the balance of one bank account for one company before Data: total credits minus
        /// total debits of all movements whose data_lancamento is strictly earlier than Data.
        /// Example: earlier credits of 1000 and 250 and a debit of 400 give 1250 - 400 = 850. A
        /// movement dated exactly Data is not counted.
        /// </summary>
        public decimal SaldoInicial(DateTime Data, int IdContaBancaria, int IdEmpresa)
        {
            decimal Saldo = 0;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    // ISNULL turns a NULL result into 0. With no earlier rows both SUMs are NULL,
                    // and if either SUM is NULL the subtraction is NULL as well, so that case also
                    // yields 0. An aggregate without GROUP BY returns exactly one row, so HasRows
                    // is true whenever the query succeeds. Rows with a NULL data_lancamento fail
                    // the < test and are never counted.
                    string SQL = "SELECT ISNULL(SUM(valor_credito) - SUM(valor_debito),0) AS saldoanterior " +
                            " FROM conta_movimentacao WHERE data_lancamento < @Data and conta_bancaria_id =  @conta_bancaria_id and empresa_id =  @empresa_id";

                    command.CommandType = System.Data.CommandType.Text;
                    command.CommandText = SQL;
                    command.Parameters.Add("@Data", System.Data.SqlDbType.DateTime).Value = Data;
                    command.Parameters.Add("@conta_bancaria_id", System.Data.SqlDbType.Int).Value = IdContaBancaria;
                    command.Parameters.Add("@empresa_id", System.Data.SqlDbType.Int).Value = IdEmpresa;

                    using (SqlDataReader reader = command.ExecuteReader())
                    {

                        if (reader.HasRows == true)
                        {
                            reader.Read();
                            Saldo = reader.GetDecimal(0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return Saldo;
        }


        /// <summary>
        /// Runs caller-built SQL unchanged and maps each row by position into
        /// MovimentacaoContaCorrente. The query must return these twelve columns in this order with
        /// matching types. Only ordinal 3 (the date) and ordinal 8 (PlanoConta) may be NULL; the
        /// other getters throw on DB null. Nothing executes until the first MoveNext, and the
        /// reader and command are disposed when enumeration finishes or the enumerator is disposed.
        /// </summary>
        public IEnumerable<MovimentacaoContaCorrente>
                       GeraMovimento(String SQL)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = SQL;

                using (SqlDataReader reader = command.ExecuteReader())
                {

                    while (reader.Read())
                    {
                        yield return new MovimentacaoContaCorrente
                        {
                            IdMovimentacaoContaCorrente = reader.GetInt32(0),
                            IdPlanoConta = reader.GetInt32(1),
                            IdContaBancaria = reader.GetInt32(2),
                            Data = (reader.IsDBNull(3) == true) ? (DateTime?)null : reader.GetDateTime(3),
                            Debito = reader.GetDecimal(4),
                            Credito = reader.GetDecimal(5),
                            Historico= reader.GetString(6),
                            ContaBancaria= reader.GetString(7),
                            PlanoConta = (!reader.IsDBNull(8)) ? reader.GetString(8) : "",
                            CentroCusto = reader.GetString(9),
                            CentroReceita = reader.GetString(10),
                            Nome_Historico=reader.GetString(11)
                            
                        };
                        
                    }
                }
            }
        }

        /// <summary>
        /// Same approach as GeraMovimento with a different column layout, so a query written for
        /// one method does not fit the other. PlanoConta moves from ordinal 8 to 11, CentroCusto
        /// and CentroReceita sit at 8 and 9, and ordinals 12 and 13 add NomeCentroCusto and
        /// NomeCentroReceita. The query must return fourteen columns. Ordinals 11 to 13 turn NULL
        /// into an empty string, and a NULL date becomes null.
        /// </summary>
        public IEnumerable<MovimentacaoContaCorrente>
                     RelGeraMovimento(String _sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = _sql;
               
                using (SqlDataReader reader = command.ExecuteReader())
                {

                    while (reader.Read())
                    {
                        yield return new MovimentacaoContaCorrente
                        {
                            IdMovimentacaoContaCorrente = reader.GetInt32(0),
                            IdPlanoConta = reader.GetInt32(1),
                            IdContaBancaria = reader.GetInt32(2),
                            Data = (reader.IsDBNull(3) == true) ? (DateTime?)null : reader.GetDateTime(3),
                            Debito = reader.GetDecimal(4),
                            Credito = reader.GetDecimal(5),
                            Historico = reader.GetString(6),
                            ContaBancaria = reader.GetString(7),
                            CentroCusto = reader.GetString(8),
                            CentroReceita = reader.GetString(9),
                            Nome_Historico = reader.GetString(10),
                            PlanoConta = (!reader.IsDBNull(11)) ? reader.GetString(11) : "",
                            NomeCentroCusto = (!reader.IsDBNull(12)) ? reader.GetString(12) : "",
                            NomeCentroReceita = (!reader.IsDBNull(13)) ? reader.GetString(13) : ""

                        };

                    }
                }
            }
        }

        /// <summary>
        /// Maps caller SQL that returns exactly codigo_conta, nome_conta, a debit amount and a
        /// credit amount, in that order, into DRE rows. None of the four columns may be NULL,
        /// because each getter throws on DB null. As with the other iterators, the query runs only
        /// when enumeration starts.
        /// </summary>
        public IEnumerable<DRE>
                  RelBalancete(String _sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = _sql;
                
                using (SqlDataReader reader = command.ExecuteReader())
                {

                    while (reader.Read())
                    {
                        yield return new DRE
                        {
                            codigo_conta = reader.GetString(0),
                            nome_conta = reader.GetString(1),
                            valor_debito = reader.GetDecimal(2),
                            valor_credito = reader.GetDecimal(3)

                        };

                    }
                }
            }
        }

        //Metodo criado para gerar relatorio.
        public IEnumerable<RelContaMovimento>
                       RelContaMovimento()
        {
            // Totals debits and credits per account per data_lancamento across the whole table,
            // for every empresa_id, with no filter and no ORDER BY, so rows come back in whatever
            // order the server groups them. Example: two movements on account 3 on the same day
            // with debits 100 and 50 give one row with Debito 150. Movements with a NULL
            // data_lancamento form one group per account and map to a null DataLancamento.
            String SQL = " select conta_bancaria_id , data_lancamento , sum(valor_debito) as Debito , sum(valor_credito) as Credito" +
                         " from conta_movimentacao " +
                         " group by  conta_bancaria_id , data_lancamento";

            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = SQL;
                
                using (SqlDataReader reader = command.ExecuteReader())
                {

                    while (reader.Read())
                    {
                        yield return new RelContaMovimento
                        {
                            IdContaBancaria = reader.GetInt32(0),
                            DataLancamento = (reader.IsDBNull(1) == true) ? (DateTime?)null : reader.GetDateTime(1),
                            ValorDebito = reader.GetDecimal(2),
                            ValorCredito = reader.GetDecimal(3)
                        };

                    }
                }
            }
        }

        public IEnumerable<ContaMovimentacao> TodosRegistros(String cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;

                // Both branches produce the same text for an empty string. A null cWHERE fails
                // this test, but concatenating null adds nothing, so it also runs the unfiltered
                // query.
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
                    // Ordinals follow sSqlPadrao. Ordinals 6 and 15 become null dates when NULL,
                    // 14 becomes 0, and 18 becomes an empty string. numero_conta at 19 is always
                    // present because of the INNER JOIN.
                    while (reader.Read())
                    {
                        yield return new ContaMovimentacao {
                            conta_movimentacao_id = reader.GetInt32(0),
                            plano_conta_id = reader.GetInt32(1),
                            conta_bancaria_id = reader.GetInt32(2),
                            pagamento_id = reader.GetInt32(3),
                            centro_receita_id = reader.GetInt32(4),
                            centro_custo_id = reader.GetInt32(5),
                            data_lancamento = (reader.IsDBNull(6) == true) ? (DateTime?)null : reader.GetDateTime(6),
                            valor_debito = reader.GetDecimal(7),
                            valor_credito = reader.GetDecimal(8),
                            observacao = reader.GetString(9),
                            historico_id = reader.GetInt32(10),
                            conta_pagar_receber_id= reader.GetInt32(11),
                            nf_entrada_id= reader.GetInt32(12),
                            nf_saida_id= reader.GetInt32(13),
                            //O campo esta null.Como eh int colocar o nao nulo.
                            forma_pagamento_id = (!reader.IsDBNull(14)) ? reader.GetInt32(14) : 0,
                            data_competencia= (reader.IsDBNull(15) == true) ? (DateTime?)null : reader.GetDateTime(15),
                            conta_movimentacao_transferencia_id= reader.GetInt32(16),
                            empresa_id=reader.GetInt32(17),
                            nome_forma_pagamento=(!reader.IsDBNull(18)) ? reader.GetString(18) : "",
                            numero_conta=reader.GetString(19)
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Maps caller SQL into ContaBancaria objects and fills only three fields: ordinal 0 goes
        /// to numero_conta, ordinal 1 to agencia, and the decimal at ordinal 2 to valor_multa, with
        /// NULL becoming 0. Whatever amount the query computes in its third column is carried in
        /// valor_multa, so code consuming the result must read it from there.
        /// </summary>
        public IEnumerable<ContaBancaria> SaldoContas(String cSQL)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;
                command.CommandText = cSQL;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new ContaBancaria
                        {
                            numero_conta = reader.GetString(0),
                            agencia = reader.GetString(1),
                            valor_multa = (!reader.IsDBNull(2)) ? reader.GetDecimal(2) : 0
                        };
                    }
                }
            }
        }

        public IEnumerable<ContaMovimentacao> TodosRegistros_Tabela(String cWHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;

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
                        yield return new ContaMovimentacao
                        {
                            conta_movimentacao_id = reader.GetInt32(0),
                            plano_conta_id = reader.GetInt32(1),
                            conta_bancaria_id = reader.GetInt32(2),
                            pagamento_id = reader.GetInt32(3),
                            centro_receita_id = reader.GetInt32(4),
                            centro_custo_id = reader.GetInt32(5),
                            data_lancamento = (reader.IsDBNull(6) == true) ? (DateTime?)null : reader.GetDateTime(6),
                            valor_debito = reader.GetDecimal(7),
                            valor_credito = reader.GetDecimal(8),
                            observacao = reader.GetString(9),
                            historico_id = reader.GetInt32(10),
                            conta_pagar_receber_id = reader.GetInt32(11),
                            nf_entrada_id = reader.GetInt32(12),
                            nf_saida_id = reader.GetInt32(13),
                            //O campo esta null.Como eh int colocar o nao nulo.
                            forma_pagamento_id = (!reader.IsDBNull(14)) ? reader.GetInt32(14) : 0,
                            data_competencia = (reader.IsDBNull(15) == true) ? (DateTime?)null : reader.GetDateTime(15),
                            conta_movimentacao_transferencia_id = reader.GetInt32(16),
                            empresa_id = reader.GetInt32(17),
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Lists the movements of one pagamento_id as display rows. Each row holds
        /// nome_forma_pagamento (empty when the LEFT JOIN finds none), the account number placed in
        /// NomeContaBancaria, the launch date, both amounts and observacao. It reads ordinals 6 to
        /// 9, 18 and 19 of sSqlPadrao, so changes to that column list must be reflected here.
        /// Unlike the other sSqlPadrao readers that take a filter, it binds the filter as a
        /// parameter instead of taking SQL text.
        /// </summary>
        public IEnumerable<ContaMovimentacaoFormaPagamento> FormaPagamentos(int IdPagamento)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = System.Data.CommandType.Text;

                    command.CommandText = sSqlPadrao + " WHERE CM.pagamento_id =@Id ";
                // An IdPagamento of 0 or less is queried as is; there is no guard like the one in
                // the delete methods.
                command.Parameters.Add("@Id", System.Data.SqlDbType.Int).Value = IdPagamento;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        yield return new ContaMovimentacaoFormaPagamento
                        {
                            FormaPagamento = (!reader.IsDBNull(18)) ? reader.GetString(18) : "",
                            NomeContaBancaria=reader.GetString(19),
                            DataLancamento = (reader.IsDBNull(6) == true) ? (DateTime?)null : reader.GetDateTime(6),
                            ValorDebito = reader.GetDecimal(7),
                            ValorCredito = reader.GetDecimal(8),
                            Observacao = reader.GetString(9)
                        };
                    }
                }
            }
        }
    }
}
