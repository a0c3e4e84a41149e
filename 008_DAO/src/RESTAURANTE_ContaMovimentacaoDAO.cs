/*
 * Reads and writes rows of the conta_movimentacao table through one SqlConnection handed in at
 * construction. Each method builds its own SqlCommand on that connection and disposes it before
 * returning. Insert, update and delete methods take an optional SqlTransaction and attach it only
 * when it is non-null, so a caller can group several calls in one transaction it controls. The
 * single-row and list reads share the column list in sSqlPadrao and map results by ordinal, so the
 * SELECT text and the reader mappings must change together. The IEnumerable methods are iterators:
 * their query runs on the first MoveNext, and the reader stays open until enumeration ends or the
 * enumerator is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using POJOS;
using System.Data;
using DAO;

namespace DAO
{
    /// <summary>
    /// Data access class for movement rows. It keeps no state besides the connection and the shared
    /// SELECT text, so one instance can serve many calls on the same connection.
    /// </summary>
    public class RESTAURANTE_ContaMovimentacaoDAO 
    {
        /// <summary>
        /// Supplied by the caller and never opened, closed or disposed here. It must already be
        /// open whenever a method runs, including when an iterator method is first enumerated.
        /// Unless Multiple Active Result Sets is enabled, no other command can run on this
        /// connection while one of the iterators still has its reader open.
        /// </summary>
        private SqlConnection _connection;
        /// <summary>
        /// Base SELECT for the read methods, and its positions are a contract. Ordinals 0 to 17 are
        /// conta_movimentacao columns in the order the readers map them, 18 is the payment form
        /// name and 19 the account number. Adding a column at the end keeps every ordinal valid,
        /// but inserting one in the middle shifts all later reads. The INNER JOINs mean a movement
        /// appears only when it matches both a forma_pagamento row and a conta_bancaria row. NOLOCK
        /// reads without shared locks, so results can include uncommitted rows. The text has no
        /// WHERE, so any appended filter starts with a space.
        /// </summary>
        private string sSqlPadrao = " SELECT CM.conta_movimentacao_id " +
                                    " ,   CM.plano_conta_id " +
                                    " ,  CM.conta_bancaria_id " +
                                    " ,  CM.pagamento_id " +
                                    " ,  CM.centro_receita_id " +
                                    " ,  CM.centro_custo_id " +
                                    " ,  CM.data_lancamento " +
                                    " ,  CM.valor_debito" +
                                    " ,  CM.valor_credito " +
                                    " ,  CM.observacao " +
                                    " ,  CM.historico_id " +
                                    " ,  CM.conta_pagar_receber_id " +
                                    " ,  CM.nf_entrada_id " +
                                    " ,  CM.nf_saida_id " +
                                    " ,  CM.forma_pagamento_id " +
                                    " ,  CM.data_competencia " +
                                    " ,  CM.conta_movimentacao_transferencia_id " +
                                    " ,  CM.empresa_id " +
                                    
                                    " ,  FP.nome_forma_pagamento " +
                                    " ,  CB.numero_conta " + 
                                    " FROM conta_movimentacao CM (NOLOCK) " +
                                    "\t INNER JOIN forma_pagamento (NOLOCK) FP ON (FP.forma_pagamento_ID = CM.forma_pagamento_id) " +
                                    " INNER JOIN conta_bancaria CB (NOLOCK) " +
                                    " ON (CB.conta_bancaria_id = CM.conta_bancaria_id) ";



        /// <summary>
        /// Stores the connection only; nothing is checked or executed until a method is called.
        /// </summary>
        public RESTAURANTE_ContaMovimentacaoDAO(SqlConnection connection)
        {
            _connection = connection;
        }
        /// <summary>
        /// Inserts one movement and returns the same model object with conta_movimentacao_id set to
        /// the identity the database generated. Columns that are not in the INSERT list, such as
        /// data_ultima_alteracao and usuario_alteracao_id, take whatever the table defines. On any
        /// failure the exception is logged and propagates, so no model is returned.
        /// </summary>
        public ContaMovimentacao InserirRegistro(ContaMovimentacao model, SqlTransaction tran )
        {
            try
            {
                // The using block disposes the command whether the insert succeeds or throws.
                using (SqlCommand _command = _connection.CreateCommand())
                {
                    _command.CommandType = CommandType.Text;
                    // The INSERT and the SET run as one batch, so SCOPE_IDENTITY() returns the
                    // identity created by this INSERT in this scope, not one produced by a trigger
                    // or another session. The column list and the VALUES list must stay in the
                    // same order, because values are matched to columns by position.
                    _command.CommandText = "INSERT INTO conta_movimentacao " +
                                  "(empresa_id, plano_conta_id ,  conta_bancaria_id ,   pagamento_id , " +
                                       "centro_receita_id , centro_custo_id ,  data_lancamento , " +
                                      "valor_debito ,  valor_credito ,  observacao ,   historico_id , usuario_cadastro_id , " +
                                     "conta_pagar_receber_id ,   nf_entrada_id , nf_saida_id , data_competencia , conta_movimentacao_transferencia_id,forma_pagamento_id) " +
                                 " VALUES " +
                              "(@empresa_id ,  @plano_conta_id ,  @conta_bancaria_id ,   @pagamento_id , " +
                                      "@centro_receita_id , @centro_custo_id ,  @data_lancamento , " +
                                      "@valor_debito ,  @valor_credito ,  @observacao ,   @historico_id  , @usuario_cadastro_id , " +
                                     "@conta_pagar_receber_id ,   @nf_entrada_id , @nf_saida_id , @data_competencia , @conta_movimentacao_transferencia_id,@forma_pagamento_id) " +
                                 " SET @id = SCOPE_IDENTITY()"
                                 ;

                    // SqlClient binds these parameters by name, so the order of the Add calls need
                    // not follow the INSERT text. Int ids are sent as they are, so a model holding
                    // 0 in a link column stores 0, not NULL.
                    _command.Parameters.Add("@forma_pagamento_id", SqlDbType.Int).Value = model.forma_pagamento_id;
                    _command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;
                    _command.Parameters.Add("@conta_movimentacao_transferencia_id", SqlDbType.Int).Value = model.conta_movimentacao_transferencia_id;
                    // The cast boxes the nullable DateTime, and a null value boxes to null. The ??
                    // then turns it into DBNull.Value, so the column is written as SQL NULL
                    // instead of the parameter counting as not supplied. data_lancamento below
                    // follows the same pattern.
                    _command.Parameters.Add("@data_competencia", SqlDbType.DateTime).Value = (object)model.data_competencia ?? DBNull.Value;
                    _command.Parameters.Add("@conta_pagar_receber_id", SqlDbType.Int).Value = model.conta_pagar_receber_id;
                    _command.Parameters.Add("@nf_entrada_id", SqlDbType.Int).Value = model.nf_entrada_id;
                    _command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = model.nf_saida_id;

                    _command.Parameters.Add("@plano_conta_id", SqlDbType.Int).Value = model.plano_conta_id;
                    _command.Parameters.Add("@conta_bancaria_id", SqlDbType.Int).Value = model.conta_bancaria_id;
                    _command.Parameters.Add("@pagamento_id", SqlDbType.Int).Value = model.pagamento_id;
                    _command.Parameters.Add("@centro_receita_id", SqlDbType.Int).Value = model.centro_receita_id;
                    _command.Parameters.Add("@centro_custo_id", SqlDbType.Int).Value = model.centro_custo_id;
                    _command.Parameters.Add("@data_lancamento", SqlDbType.DateTime).Value = (object)model.data_lancamento ?? DBNull.Value;
                    _command.Parameters.Add("@valor_debito", SqlDbType.Decimal).Value = model.valor_debito;
                    _command.Parameters.Add("@valor_credito", SqlDbType.Decimal).Value = model.valor_credito;
                    _command.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;
                    _command.Parameters.Add("@historico_id", SqlDbType.Int).Value = model.historico_id;
                    _command.Parameters.Add("@usuario_cadastro_id", SqlDbType.Int).Value = model.usuario_cadastro_id;
     
                    // AddWithValue with 0 gives the output parameter an Int type. After execution
                    // it holds the value assigned by SET @id.
                    _command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;
                     
                    
                    // While a local transaction is pending on the connection, SqlClient requires
                    // each command to carry it. Passing null runs the insert by itself.
                    if (tran  != null)
                    {
                        _command.Transaction = tran;
                    }
                    
                    _command.ExecuteNonQuery();
                    // Output values are available only after execution completes, which is why
                    // this read follows ExecuteNonQuery. Convert.ToInt32 turns the returned
                    // numeric value into the model's int key; for example, a new row with identity
                    // 1057 comes back as conta_movimentacao_id = 1057.
                    model.conta_movimentacao_id = Convert.ToInt32(_command.Parameters["@id"].Value);
                }//using (SqlCommand _command = _connection.CreateCommand())
            }
            catch (Exception ex)
            {
                // Records the method name and error text through MsgErroException, then rethrows
                // so the caller still receives the failure.
                MsgErroException.GeraMsgException("Metodo : ContaMovimentacaoDAO.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }
            return model;
        }
        /// <summary>
        /// Changes only conta_movimentacao_transferencia_id on the row whose id is
        /// IdContaMovimentacao and leaves every other column as it was. A link id that becomes
        /// known only after another row is inserted can be written back this way without a full
        /// AtualizarRegistro. The row count is not checked, so an id that matches nothing completes
        /// without error.
        /// </summary>
        public void atualizarIdTransferencia(int IdContaMovimentacao, int IdTransferencia, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand _command = _connection.CreateCommand())
                {
                    _command.CommandType = CommandType.Text;
                    _command.CommandText =  " UPDATE conta_movimentacao " +
                                            "    SET conta_movimentacao_transferencia_id = @conta_movimentacao_transferencia_id " +
                                            "  WHERE conta_movimentacao_id = @conta_movimentacao_id";

                    _command.Parameters.Add("@conta_movimentacao_transferencia_id", SqlDbType.Int).Value = IdTransferencia;
                    _command.Parameters.Add("@conta_movimentacao_id", SqlDbType.Int).Value = IdContaMovimentacao;

                    if (tran  != null)
                    {
                        _command.Transaction = tran;
                    }

                    _command.ExecuteNonQuery();

                    

                }
            }
            catch (Exception ex)
            {
                
                throw ex;
            }
        }

        /// <summary>
        /// Rewrites the listed columns of the one row chosen by model.conta_movimentacao_id.
        /// empresa_id, pagamento_id, forma_pagamento_id and usuario_cadastro_id are not in the SET
        /// list, so their insert-time values stay untouched. Every listed column takes the model's
        /// current value, so a caller should start from a loaded record, for example from
        /// LocalizarRegistro, and change only what it needs. Otherwise, fields it never set
        /// overwrite the stored values with the model's defaults.
        /// </summary>
        public void AtualizarRegistro(ContaMovimentacao model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand _command = _connection.CreateCommand())
                {
                    _command.CommandType = CommandType.Text;
                    _command.CommandText =  " UPDATE conta_movimentacao " +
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
                                            "         usuario_alteracao_id=@UsuarioAlteracaoId ," + 
                                            "         conta_movimentacao_transferencia_id=@conta_movimentacao_transferencia_id ," + 
                                            "         conta_pagar_receber_id=@conta_pagar_receber_id ," + 
                                            "         nf_entrada_id=@nf_entrada_id ," + 
                                            "         nf_saida_id=@nf_saida_id ," +
                                            "         historico_id = @historico_id " +
                                            " WHERE conta_movimentacao_id = @conta_movimentacao_id";

                    _command.Parameters.Add("@conta_movimentacao_transferencia_id", SqlDbType.Int).Value = model.conta_movimentacao_transferencia_id;
                    _command.Parameters.Add("@conta_pagar_receber_id", SqlDbType.Int).Value = model.conta_pagar_receber_id;
                    _command.Parameters.Add("@nf_entrada_id", SqlDbType.Int).Value = model.nf_entrada_id;
                    _command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = model.nf_saida_id;
                    // Same null-to-DBNull conversion as in the insert, so clearing a date on the
                    // model clears it in the table.
                    _command.Parameters.Add("@data_competencia", SqlDbType.DateTime).Value = (object)model.data_competencia ?? DBNull.Value;
                    _command.Parameters.Add("@plano_conta_id", SqlDbType.Int).Value = model.plano_conta_id;
                    _command.Parameters.Add("@conta_bancaria_id", SqlDbType.Int).Value = model.conta_bancaria_id;
                    _command.Parameters.Add("@centro_receita_id", SqlDbType.Int).Value = model.centro_receita_id;
                    _command.Parameters.Add("@centro_custo_id", SqlDbType.Int).Value = model.centro_custo_id;
                    _command.Parameters.Add("@data_lancamento", SqlDbType.DateTime).Value = (object)model.data_lancamento ?? DBNull.Value;
                    _command.Parameters.Add("@valor_debito", SqlDbType.Decimal).Value = model.valor_debito;
                    _command.Parameters.Add("@valor_credito", SqlDbType.Decimal).Value = model.valor_credito;
                    _command.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;
                    // The audit columns come straight from the model; this method stamps neither
                    // the current time nor the user itself. The caller therefore sets
                    // data_ultima_alteracao and IdUsuarioAlteracao before calling.
                    _command.Parameters.Add("@DataUltimaAlteracao", SqlDbType.DateTime).Value = model.data_ultima_alteracao;
                    _command.Parameters.Add("@UsuarioAlteracaoId", SqlDbType.Int).Value = model.IdUsuarioAlteracao;
                    _command.Parameters.Add("@historico_id", SqlDbType.Int).Value = model.historico_id;
                    _command.Parameters.Add("@conta_movimentacao_id", SqlDbType.Int).Value = model.conta_movimentacao_id;

                    if (tran != null)
                    {
                        _command.Transaction = tran;
                    }

                    // The affected row count is discarded, so an id that matches no row completes
                    // without error.
                    _command.ExecuteNonQuery();



                }
            }
            catch (Exception ex)
            {
                // Logs the method name and message through MsgErroException before rethrowing, the
                // same as the insert.
                MsgErroException.GeraMsgException("Metodo : ContaMovimentacaoDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Deletes every row whose conta_movimentacao_transferencia_id equals the model's, so all
        /// rows carrying the same transfer link are removed at once. For example, two rows both
        /// linked with 42 are both deleted, and the method returns true. It returns false when the
        /// id is 0 or less, without touching the database, and also when no row matched.
        /// </summary>
        public bool ExcluirContaMovimentacaoTransferencia(ContaMovimentacao model, SqlTransaction tran)
        {
            bool ret = false;
            try
            {
                using (SqlCommand _command = _connection.CreateCommand())
                {
                    _command.CommandType = CommandType.Text;
                    _command.CommandText = "DELETE FROM conta_movimentacao " +
                                            " WHERE conta_movimentacao_transferencia_id=@Id";

                    _command.Parameters.Add("@Id", SqlDbType.Int).Value = model.conta_movimentacao_transferencia_id;
                    
                    // This guard keeps a model with no transfer link (0) from deleting every row
                    // that stores 0 in that column.
                    if (model.conta_movimentacao_transferencia_id > 0)
                    {
                        if (tran != null)
                        {
                            _command.Transaction = tran;
                        }
                        // ExecuteNonQuery returns the number of rows deleted, and any count above
                        // zero counts as success.
                        if (_command.ExecuteNonQuery() > 0)
                        {
                            ret = true;
                        }
                    }
                }//using (SqlCommand _command = _connection.CreateCommand())
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ret;
        }
        /// <summary>
        /// Deletes every movement whose conta_pagar_receber_id equals the model's; for example, two
        /// rows sharing id 15 are both removed. The guard and the result follow the transfer
        /// delete: false for ids of 0 or less, or when no row matched.
        /// </summary>
        public bool ExcluirContaPagar(ContaMovimentacao model, SqlTransaction tran)
        {
            bool ret = false;
            try
            {
                using (SqlCommand _command = _connection.CreateCommand())
                {
                    _command.CommandType = CommandType.Text;
                    _command.CommandText = "DELETE FROM conta_movimentacao " +
                                            " WHERE conta_pagar_receber_id=@Id";

                    _command.Parameters.Add("@Id", SqlDbType.Int).Value = model.conta_pagar_receber_id;

                    if (model.conta_pagar_receber_id > 0)
                    {
                        if (tran != null)
                        {
                            _command.Transaction = tran;
                        }
                        if (_command.ExecuteNonQuery() > 0)
                        {
                            ret = true;
                        }
                    }
                }//using (SqlCommand _command = _connection.CreateCommand())
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ret;
        }
        /// <summary>
        /// Deletes the single row identified by model.conta_movimentacao_id. Rows that point to it
        /// through the transfer, payment or invoice columns stay in place unless the caller also
        /// runs the matching delete. Returns true only when a row was removed.
        /// </summary>
        public bool ExcluirRegistro(ContaMovimentacao model, SqlTransaction tran)
        {
            bool ret = false;
            try
            {
                using (SqlCommand _command = _connection.CreateCommand())
                {
                    _command.CommandType = CommandType.Text;
                    _command.CommandText = "DELETE FROM conta_movimentacao " +
                                            " WHERE conta_movimentacao_id=@Id";

                    _command.Parameters.Add("@Id", SqlDbType.Int).Value = model.conta_movimentacao_id;
                    
                    // Skipping ids of 0 or less means a model that was never inserted deletes
                    // nothing and returns false.
                    if (model.conta_movimentacao_id > 0)
                    {
                        if (tran != null)
                        {
                            _command.Transaction = tran;
                        }
                        if (_command.ExecuteNonQuery() > 0)
                        {
                            ret = true;
                        }
                    }
                }//using (SqlCommand _command = _connection.CreateCommand())
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ret;
        }
        /// <summary>
        /// Removes every movement whose nf_saida_id equals IdNfSaida in a single statement, taking
        /// the id directly instead of a model. An id of 0 or less returns false without executing,
        /// which also keeps it from deleting rows that hold 0 in that column.
        /// </summary>
        public bool EstornaLancamento(int IdNfSaida, SqlTransaction Tran)
        {
            
            bool ret = false;
            try
            {
                using (SqlCommand _command = _connection.CreateCommand())
                {
                    _command.CommandType = CommandType.Text;
                    _command.CommandText = "DELETE FROM conta_movimentacao " +
                                            " WHERE nf_saida_id=@nf_saida_id";

                    _command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNfSaida;
                    
                    if (IdNfSaida > 0)
                    {
                        if (Tran != null)
                        {
                            _command.Transaction = Tran;
                        } 
                        if (_command.ExecuteNonQuery() > 0)
                        {
                            ret = true;
                        }
                    }
                }//using (SqlCommand _command = _connection.CreateCommand())
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ret;
            
        }
        /// <summary>
        /// Deletes every movement whose pagamento_id equals the model's. These are the rows
        /// FormaPagamentos lists for the same id, plus any that the joins there leave out, because
        /// this statement has no joins. The guard and the true/false result work as in the other
        /// delete methods.
        /// </summary>
        public bool ExcluirContaMovimentoPagamento(ContaMovimentacao model, SqlTransaction tran)
        {
            bool ret = false;
            try
            {
                using (SqlCommand _command = _connection.CreateCommand())
                {
                    _command.CommandType = CommandType.Text;
                    _command.CommandText = "DELETE FROM conta_movimentacao " +
                                            " WHERE pagamento_id=@Id";

                    _command.Parameters.Add("@Id", SqlDbType.Int).Value = model.pagamento_id;

                    if (model.pagamento_id > 0)
                    {
                        if (tran != null)
                        {
                            _command.Transaction = tran;
                        }
                        if (_command.ExecuteNonQuery() > 0)
                        {
                            ret = true;
                        }
                    }
                }//using (SqlCommand _command = _connection.CreateCommand())
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ret;
        }
        /// <summary>
        /// Loads one movement by primary key and returns null when no row matches. Only Keys[0] is
        /// used. It is sent as an Int parameter, so it must be convertible to int, and a call with
        /// no arguments throws IndexOutOfRangeException. The command carries no transaction, so
        /// call this only when no transaction is pending on the connection.
        /// </summary>
        public ContaMovimentacao LocalizarRegistro(params object[] Keys)
        {
            ContaMovimentacao ret = null;
            try
            {
                using (SqlCommand _command = _connection.CreateCommand())
                {
                    _command.CommandType = CommandType.Text;
                    _command.CommandText = sSqlPadrao +
                                            " WHERE conta_movimentacao_id=@Id";
                    _command.Parameters.Add("@Id", SqlDbType.Int).Value = Keys[0];
                    
                    using (SqlDataReader _dr = _command.ExecuteReader())
                    {
                        // HasRows followed by a single Read: the primary-key filter yields at most
                        // one row, and only that row is mapped.
                        if (_dr.HasRows)
                        {
                            ret = new ContaMovimentacao();
                             _dr.Read();
                            ret.conta_movimentacao_id = _dr.GetInt32(0);
                            ret.plano_conta_id = _dr.GetInt32(1);
                            ret.conta_bancaria_id = _dr.GetInt32(2);
                            ret.pagamento_id = _dr.GetInt32(3);
                            ret.centro_receita_id = _dr.GetInt32(4);
                            ret.centro_custo_id = _dr.GetInt32(5);
                            // Only the nullable columns are checked with IsDBNull. The other typed
                            // Get calls require non-null values, because SqlDataReader throws when
                            // a typed getter meets NULL.
                            ret.data_lancamento = _dr.IsDBNull(6) ? (DateTime?)null : _dr.GetDateTime(6);
                            ret.valor_debito = _dr.GetDecimal(7);
                            ret.valor_credito = _dr.GetDecimal(8);
                            ret.observacao = _dr.GetString(9);
                            ret.historico_id = _dr.GetInt32(10);
                            ret.conta_pagar_receber_id = _dr.GetInt32(11);
                            ret.nf_entrada_id = _dr.GetInt32(12);
                            ret.nf_saida_id = _dr.GetInt32(13);
                            // A NULL payment form is mapped to 0 instead of throwing.
                            ret.forma_pagamento_id = !_dr.IsDBNull(14) ? _dr.GetInt32(14) : 0;
                            ret.data_competencia = _dr.IsDBNull(15) ? (DateTime?)null : _dr.GetDateTime(15);
                            ret.conta_movimentacao_transferencia_id = _dr.GetInt32(16);
                            // Columns 18 and 19 are selected but not read here, so
                            // nome_forma_pagamento and numero_conta stay at their defaults on the
                            // returned model.
                            ret.empresa_id = _dr.GetInt32(17);

                        }
                    }//using (SqlDataReader _dr = _command.ExecuteReader())
                }//using (SqlCommand _command = _connection.CreateCommand())
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ret;
            
        }//LocalizarRegistro
        /// <summary>
        /// Returns credits minus debits of every movement on account IdContaBancaria dated strictly
        /// before Data. For example, earlier credits of 1000.00 and debits of 350.00 give 650.00. A
        /// movement stamped exactly at Data, time part included, is excluded by the &lt;
        /// comparison. Rows with a NULL data_lancamento never satisfy it either.
        /// </summary>
        public decimal SaldoInicial(DateTime Data, int IdContaBancaria, int IdEmpresa)
        {
            decimal retorno = 0;
            try
            {
                using (SqlCommand _command = _connection.CreateCommand())
                {
                    // With no earlier rows both sums are NULL, the difference is NULL, and ISNULL
                    // returns 0.
                    string SQl = "SELECT ISNULL(SUM(valor_credito) - SUM(valor_debito),0) AS saldoanterior " + 
                                 " FROM conta_movimentacao WHERE data_lancamento < @Data and conta_bancaria_id =  @conta_bancaria_id";

                    _command.CommandType = CommandType.Text;
                    _command.CommandText = SQl;

                    _command.Parameters.Add("@Data", SqlDbType.DateTime).Value = Data;
                    _command.Parameters.Add("@conta_bancaria_id", SqlDbType.Int).Value = IdContaBancaria;

                  
                    using (SqlDataReader _dr = _command.ExecuteReader())
                    {
                        // An aggregate with no GROUP BY returns exactly one row even when nothing
                        // matches, so Read succeeds and the ISNULL default is what gets read.
                        if (_dr.HasRows)
                        {
                            _dr.Read();
                            retorno = _dr.GetDecimal(0);
                        }
                    }//using (SqlDataReader _dr = _command.ExecuteReader())
                }//using (SqlCommand _command = _connection.CreateCommand())
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retorno;
        }
        /// <summary>
        /// Runs the caller's complete SQL text and yields one MovimentacaoContaCorrente per row.
        /// The query must return 11 columns in this order: three non-null ints for the three id
        /// properties, a nullable date, debit and credit decimals, then five non-null strings.
        /// Nothing runs until enumeration starts, and the connection must be open at that moment.
        /// </summary>
        public IEnumerable<MovimentacaoContaCorrente> GeraMovimento(string SQL)
        {
            using (SqlCommand _command = _connection.CreateCommand())
            {
                _command.CommandType = CommandType.Text;
                _command.CommandText = SQL;

                using (SqlDataReader _dr = _command.ExecuteReader())
                {
                    // yield return inside the using blocks keeps the command and reader open
                    // between items. Breaking out of a foreach disposes the enumerator, which
                    // closes the reader early.
                    while (_dr.Read())
                    {
                        var pModel = new MovimentacaoContaCorrente
                        {
                            IdMovimentacaoContaCorrente = _dr.GetInt32(0),
                            IdPlanoConta = _dr.GetInt32(1),
                            IdContaBancaria = _dr.GetInt32(2),
                            Data =_dr.IsDBNull(3)?(DateTime?)null:_dr.GetDateTime(3),
                            Debito = _dr.GetDecimal(4),
                            Credito = _dr.GetDecimal(5),
                            Historico = _dr.GetString(6),
                            ContaBancaria = _dr.GetString(7),
                            CentroCusto = _dr.GetString(8),
                            CentroReceita = _dr.GetString(9),
                            Nome_Historico = _dr.GetString(10)
                        };

                        yield return pModel;

                    }// while (_dr.Read())
                }//using (SqlDataReader _dr = _command.ExecuteReader())
            }//using (SqlCommand _command = _connection.CreateCommand())

        }
        /// <summary>
        /// Maps rows exactly as GeraMovimento does and expects the same 11-column order, so any
        /// change to the expected columns has to be made in both methods.
        /// </summary>
        public IEnumerable<MovimentacaoContaCorrente> RelGeraMovimento(string _sql)
        {
            using (SqlCommand _command = _connection.CreateCommand())
            {
                _command.CommandType = CommandType.Text;
                _command.CommandText = _sql;

                using (SqlDataReader _dr = _command.ExecuteReader())
                {
                    while (_dr.Read())
                    {
                        var pModel = new MovimentacaoContaCorrente
                        {
                            IdMovimentacaoContaCorrente = _dr.GetInt32(0),
                            IdPlanoConta = _dr.GetInt32(1),
                            IdContaBancaria = _dr.GetInt32(2),
                            Data = _dr.IsDBNull(3) ? (DateTime?)null : _dr.GetDateTime(3),
                            Debito = _dr.GetDecimal(4),
                            Credito = _dr.GetDecimal(5),
                            Historico = _dr.GetString(6),
                            ContaBancaria = _dr.GetString(7),
                            CentroCusto = _dr.GetString(8),
                            CentroReceita = _dr.GetString(9),
                            Nome_Historico = _dr.GetString(10),
                        };
                        yield return pModel;

                    }// while (_dr.Read())
                }//using (SqlDataReader _dr = _command.ExecuteReader())
            }//using (SqlCommand _command = _connection.CreateCommand())

        }
        /// <summary>
        /// Runs caller-supplied SQL and yields one DRE per row from four non-null columns: code and
        /// name strings, then debit and credit decimals. Any totals or grouping come from the SQL
        /// itself; no arithmetic happens here.
        /// </summary>
        public IEnumerable<DRE> RelBalancete(string _sql)
        {
            using (SqlCommand _command = _connection.CreateCommand())
            {
                _command.CommandType = CommandType.Text;
                _command.CommandText = _sql;

                using (SqlDataReader _dr = _command.ExecuteReader())
                {
                    while (_dr.Read())
                    {
                        var pModel = new DRE()
                        {
                            codigo_conta = _dr.GetString(0),
                            nome_conta = _dr.GetString(1),
                            valor_debito = _dr.GetDecimal(2),
                            valor_credito = _dr.GetDecimal(3)
                        };
                        yield return pModel;

                    }// while (_dr.Read())
                }//using (SqlDataReader _dr = _command.ExecuteReader())
            }//using (SqlCommand _command = _connection.CreateCommand())

        }

        /// <summary>
        /// Yields debit and credit totals across the whole table with no filter, one item per
        /// distinct pair of conta_bancaria_id and data_lancamento. For example, two rows for
        /// account 3 with the same data_lancamento and debits of 10 and 15 produce one item with
        /// ValorDebito 25. Grouping uses the full datetime value, so two entries on the same day at
        /// different times form separate items.
        /// </summary>
        public IEnumerable<RelContaMovimento> RelContaMovimento()
        {
            string SQLComand = " select conta_bancaria_id , data_lancamento , sum(valor_debito) as Debito , sum(valor_credito) as Credito from conta_movimentacao group by  conta_bancaria_id , data_lancamento";
            
            
            
            
            using (SqlCommand _command = _connection.CreateCommand())
            {
                _command.CommandType = CommandType.Text;
                _command.CommandText = SQLComand;

                using (SqlDataReader _dr = _command.ExecuteReader())
                {
                    while (_dr.Read())
                    {
                        // The ordinals follow the SELECT above: account id, date, debit sum,
                        // credit sum.
                        RelContaMovimento pModel = new RelContaMovimento
                        {
                            IdContaBancaria = _dr.GetInt32(0),
                            DataLancamento = _dr.IsDBNull(1) ? (DateTime?)null : _dr.GetDateTime(1),
                            ValorDebito = _dr.GetDecimal(2),
                            ValorCredito = _dr.GetDecimal(3)
                            

                        };
                        
                        yield return pModel;
                        
                    }// while (_dr.Read())
                }//using (SqlDataReader _dr = _command.ExecuteReader())
            }//using (SqlCommand _command = _connection.CreateCommand())

        }

        /// <summary>
        /// Returns every movement matching cWHERE, with the payment form name and account number
        /// filled from the joins. cWHERE is appended right after the joins, so it must start with a
        /// space and include the keyword, for example " WHERE CM.empresa_id = 1 ORDER BY
        /// CM.data_lancamento". Column names that also exist in the joined tables need the CM
        /// alias.
        /// </summary>
        public IEnumerable<ContaMovimentacao> TodosRegistros(string cWHERE)
        {
            using (SqlCommand _command = _connection.CreateCommand())
            {
                _command.CommandType = CommandType.Text;
                // An empty string selects the whole joined set. Null gives the same result through
                // the else branch, because concatenating null adds nothing.
                if (cWHERE == "")
                {
                    _command.CommandText = sSqlPadrao;
                }
                else
                {
                    _command.CommandText = sSqlPadrao + cWHERE;
                }

                using (SqlDataReader _dr = _command.ExecuteReader())
                {
                    while (_dr.Read())
                    {
                        // Columns 18 and 19 come from the INNER JOINs and are read without
                        // IsDBNull checks, so the joined name and account number must be non-null.
                        ContaMovimentacao pModel = new ContaMovimentacao
                        {
                            conta_movimentacao_id = _dr.GetInt32(0),
                            plano_conta_id = _dr.GetInt32(1),
                            conta_bancaria_id = _dr.GetInt32(2),
                            pagamento_id = _dr.GetInt32(3),
                            centro_receita_id = _dr.GetInt32(4),
                            centro_custo_id = _dr.GetInt32(5),
                            data_lancamento = _dr.IsDBNull(6) ? (DateTime?)null : _dr.GetDateTime(6),
                            valor_debito = _dr.GetDecimal(7),
                            valor_credito = _dr.GetDecimal(8),
                            observacao = _dr.GetString(9),
                            historico_id = _dr.GetInt32(10),
                            conta_pagar_receber_id = _dr.GetInt32(11),
                            nf_entrada_id = _dr.GetInt32(12),
                            nf_saida_id = _dr.GetInt32(13),
                            forma_pagamento_id = !_dr.IsDBNull(14) ? _dr.GetInt32(14) : 0,
                            data_competencia = _dr.IsDBNull(15) ? (DateTime?)null: _dr.GetDateTime(15),
                            conta_movimentacao_transferencia_id = _dr.GetInt32(16),
                            empresa_id = _dr.GetInt32(17),
                            nome_forma_pagamento=_dr.GetString(18),
                            numero_conta=_dr.GetString(19)
                        };
                        

                        yield return pModel;


                    }// while (_dr.Read())
                }//using (SqlDataReader _dr = _command.ExecuteReader())
            }//using (SqlCommand _command = _connection.CreateCommand())

        }

        /// <summary>
        /// Runs caller SQL and yields one ContaBancaria per row from three columns: numero_conta
        /// and agencia as strings, then a decimal stored in valor_multa, where NULL becomes 0. The
        /// other ContaBancaria members stay at their defaults, and the third column holds whatever
        /// figure the SQL computes.
        /// </summary>
        public IEnumerable<ContaBancaria> SaldoContas(string cSQL)
        {
            using (SqlCommand _command = _connection.CreateCommand())
            {
                _command.CommandType = CommandType.Text;
                _command.CommandText = cSQL;

                using (SqlDataReader _dr = _command.ExecuteReader())
                {
                    while (_dr.Read())
                    {
                        var pModel = new ContaBancaria
                        {
                            numero_conta = _dr.GetString(0),
                            agencia = _dr.GetString(1),
                            valor_multa = !_dr.IsDBNull(2) ? _dr.GetDecimal(2) : 0
                        };
                        yield return pModel;
                        
                    }// while (_dr.Read())
                }//using (SqlDataReader _dr = _command.ExecuteReader())
            }//using (SqlCommand _command = _connection.CreateCommand())

        }

        public IEnumerable<ContaMovimentacao> TodosRegistros_Tabela(string cWHERE)
        {
            using (SqlCommand _command = _connection.CreateCommand())
            {
                _command.CommandType = CommandType.Text;
                if (cWHERE == "")
                {
                    _command.CommandText = sSqlPadrao;
                }
                else
                {
                    _command.CommandText = sSqlPadrao + cWHERE;
                }

                using (SqlDataReader _dr = _command.ExecuteReader())
                {
                    while (_dr.Read())
                    {
                        var pModel = new ContaMovimentacao
                        {
                            conta_movimentacao_id = _dr.GetInt32(0),
                            plano_conta_id = _dr.GetInt32(1),
                            conta_bancaria_id = _dr.GetInt32(2),
                            pagamento_id = _dr.GetInt32(3),
                            centro_receita_id = _dr.GetInt32(4),
                            centro_custo_id = _dr.GetInt32(5),
                            data_lancamento = _dr.IsDBNull(6) ? (DateTime?)null : _dr.GetDateTime(6),
                            valor_debito = _dr.GetDecimal(7),
                            valor_credito = _dr.GetDecimal(8),
                            observacao = _dr.GetString(9),
                            historico_id = _dr.GetInt32(10),
                            conta_pagar_receber_id = _dr.GetInt32(11),
                            nf_entrada_id = _dr.GetInt32(12),
                            nf_saida_id = _dr.GetInt32(13),
                            forma_pagamento_id = !_dr.IsDBNull(14) ? _dr.GetInt32(14) : 0,
                            data_competencia = _dr.IsDBNull(15) ? (DateTime?)null : _dr.GetDateTime(15),
                            conta_movimentacao_transferencia_id = _dr.GetInt32(16),
                            empresa_id = _dr.GetInt32(17)
                        };
                        yield return pModel;


                    }// while (_dr.Read())
                }//using (SqlDataReader _dr = _command.ExecuteReader())
            }//using (SqlCommand _command = _connection.CreateCommand())
        }
        /// <summary>
        /// Lists the movements of one pagamento_id as ContaMovimentacaoFormaPagamento items. For
        /// example, a payment recorded as one cash row and one card row yields two items. The id
        /// travels as a typed parameter, so the query text stays fixed.
        /// </summary>
        public IEnumerable<ContaMovimentacaoFormaPagamento> FormaPagamentos(int IdPagamento)
        {
            using (SqlCommand _command = _connection.CreateCommand())
            {
                _command.CommandType = CommandType.Text;
                // The filter is qualified with CM because the base query joins other tables.
                _command.CommandText = sSqlPadrao + " WHERE CM.pagamento_id =@Id ";
                _command.Parameters.Add("@Id", SqlDbType.Int).Value = IdPagamento;

                using (SqlDataReader _dr = _command.ExecuteReader())
                {
                    while (_dr.Read())
                    {
                        // Reads by position from sSqlPadrao: 18 is the payment form name, 6 to 9
                        // are the date, debit, credit and note, and 19 is the account number
                        // stored in NomeContaBancaria.
                        var pModel = new ContaMovimentacaoFormaPagamento
                        {
                            FormaPagamento = _dr.GetString(18),
                            DataLancamento = _dr.IsDBNull(6) ? (DateTime?)null : _dr.GetDateTime(6),
                            ValorDebito = _dr.GetDecimal(7),
                            ValorCredito = _dr.GetDecimal(8),
                            Observacao= _dr.GetString(9),
                            NomeContaBancaria = _dr.GetString(19)

                        };
                        yield return pModel;


                    }// while (_dr.Read())
                }//using (SqlDataReader _dr = _command.ExecuteReader())
            }//using (SqlCommand _command = _connection.CreateCommand())
        }
    }
}
