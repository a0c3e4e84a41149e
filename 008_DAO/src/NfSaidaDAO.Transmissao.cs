/*
 * Writes transmission-related changes for outgoing invoices to four tables: nf_saida, its stored
 * XML documents in nf_saida_xml, and linked rows in nf_entrada and PRE_VENDA. Each method builds
 * one or more parameterized UPDATE or DELETE statements on a command created from the shared
 * _connection field. Every method takes a SqlTransaction, and a null one leaves the command
 * outside any transaction, so callers can group several of these writes into one unit of work by
 * passing the same transaction to each. Several methods reuse one command for a follow-up
 * statement, which keeps the earlier parameters and transaction. Writes to nf_entrada, and the
 * PRE_VENDA write in AtualizaStatusSefaz, run only when ConexaoSql.SetarConexao equals "1", and
 * every failure is rethrown to the caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using DB;
using POJOS;

namespace DAO
{
    public partial class NfSaidaDAO
    {
        /// <summary>
        /// Overwrites the seventeen stored totals and tax bases of one nf_saida row with the values
        /// already held on model. No arithmetic happens here, so the caller must recompute the
        /// totals (for example after removing an item) before calling. The row is chosen by
        /// model.nf_saida_id, and if no row has that id the UPDATE affects nothing and raises no
        /// error.
        /// </summary>
        public void AtualizarExclusaoItem(NfSaida model, SqlTransaction Tran)
        {
            try
            {
                // The command is created on the shared _connection, which must already be open for
                // ExecuteNonQuery to succeed; the using block disposes only the command, not the
                // connection.
                using (SqlCommand cm = _connection.CreateCommand())
                {
                    cm.CommandType = CommandType.Text;
                    // Every listed column is set on each call even if its value did not change, so
                    // a model whose total fields were left at zero would zero those stored totals.
                    cm.CommandText = @" UPDATE nf_saida
                                      SET  
                                       valor_produtos = @valor_produtos,  
                                       valor_frete = @valor_frete,  
                                       valor_ipi = @valor_ipi,  
                                       valor_despesas = @valor_despesas,  
                                       valor_seguro = @valor_seguro,  
                                       valor_desconto = @valor_desconto,  
                                       valor_icms = @valor_icms,  
                                       valor_icms_st = @valor_icms_st,  
                                       valor_iss = @valor_iss,  
                                       valor_pis = @valor_pis,  
                                       valor_cofins = @valor_cofins,  
                                       valor_diferenca = @valor_diferenca,  
                                       valor_nf = @valor_nf,  
                                       base_icms = @base_icms,  
                                       base_icms_st = @base_icms_st,  
                                       base_pis = @base_pis,  
                                       base_cofins = @base_cofins  
                                       WHERE nf_saida_id = @nf_saida_id";
                    // Each money value is sent as a Decimal parameter matching a name in the SET
                    // list; adding a column to the SQL without adding its parameter makes
                    // execution fail on an undeclared variable.
                    cm.Parameters.Add("@valor_produtos", SqlDbType.Decimal).Value = model.valor_produtos;
                    cm.Parameters.Add("@valor_frete", SqlDbType.Decimal).Value = model.valor_frete;
                    cm.Parameters.Add("@valor_ipi", SqlDbType.Decimal).Value = model.valor_ipi;
                    cm.Parameters.Add("@valor_despesas", SqlDbType.Decimal).Value = model.valor_despesas;
                    cm.Parameters.Add("@valor_seguro", SqlDbType.Decimal).Value = model.valor_seguro;
                    cm.Parameters.Add("@valor_desconto", SqlDbType.Decimal).Value = model.valor_desconto;
                    cm.Parameters.Add("@valor_icms", SqlDbType.Decimal).Value = model.valor_icms;
                    cm.Parameters.Add("@valor_icms_st", SqlDbType.Decimal).Value = model.valor_icms_st;
                    cm.Parameters.Add("@valor_iss", SqlDbType.Decimal).Value = model.valor_iss;
                    cm.Parameters.Add("@valor_pis", SqlDbType.Decimal).Value = model.valor_pis;
                    cm.Parameters.Add("@valor_cofins", SqlDbType.Decimal).Value = model.valor_cofins;
                    cm.Parameters.Add("@valor_diferenca", SqlDbType.Decimal).Value = model.valor_diferenca;
                    cm.Parameters.Add("@valor_nf", SqlDbType.Decimal).Value = model.valor_nf;
                    cm.Parameters.Add("@base_icms", SqlDbType.Decimal).Value = model.base_icms;
                    cm.Parameters.Add("@base_icms_st", SqlDbType.Decimal).Value = model.base_icms_st;
                    cm.Parameters.Add("@base_pis", SqlDbType.Decimal).Value = model.base_pis;
                    cm.Parameters.Add("@base_cofins", SqlDbType.Decimal).Value = model.base_cofins;
                    cm.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = model.nf_saida_id;
                    // With a null Tran the command runs on its own; if the connection already has
                    // an open local transaction, ADO.NET rejects a command that is not enlisted in
                    // it, so callers working inside a transaction must pass that transaction.
                    if (Tran != null)
                    {
                        cm.Transaction = Tran;
                    }
                    cm.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a closed connection or a constraint error, reaches the
                // caller as an exception; nothing is swallowed here.
                throw ex;
            }
        }

        /// <summary>
        /// Stores the access key on the nf_saida row with id IdNotaFiscal. When
        /// ConexaoSql.SetarConexao is "1", it also copies the key to the nf_entrada rows linked to
        /// the same outgoing invoice.
        /// </summary>
        public void AtualizarChaveNfe(int IdNotaFiscal ,string ChaveNfe, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cm = _connection.CreateCommand())
                {
                    cm.CommandType = CommandType.Text;
                    cm.CommandText = @" UPDATE nf_saida
                                      SET  
                                       chavenfe = @chavenfe   
                                       WHERE nf_saida_id = @nf_saida_id";
                    cm.Parameters.Add("@chavenfe", SqlDbType.NVarChar).Value = ChaveNfe;
                    cm.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNotaFiscal;
                    if (Tran != null)
                    {
                        cm.Transaction = Tran;
                    }
                    // This first update runs in every configuration; only the copy to nf_entrada
                    // depends on the connection flag.
                    cm.ExecuteNonQuery();
                    // The second statement reuses the same command, so @chavenfe, @nf_saida_id and
                    // the transaction set above carry over without being added again.
                    if (ConexaoSql.SetarConexao == "1")
                    {
                        // Only nf_entrada rows whose chavenfe is still empty are filled, so a key
                        // already stored on an entry row is kept. AtualizarChaveNfeEntrada, by
                        // contrast, overwrites the key regardless of its current value.
                        cm.CommandText = "UPDATE NF_ENTRADA SET chavenfe = @chavenfe WHERE nf_saida_id=@nf_saida_id and chavenfe = ''";
                        cm.ExecuteNonQuery();
                    }
                   
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Records a status text in xml_enviado_sefaz, finding the target row or rows either by
        /// access key or by id.
        /// </summary>
        public void AtualizarStatusXMLEnvio(int IdNotaFiscal, string chaveNfe, string status, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cm = _connection.CreateCommand())
                {
                    cm.CommandType = CommandType.Text;
                    // A non-empty chaveNfe selects rows by key, so IdNotaFiscal is ignored and
                    // every nf_saida row sharing that key is updated. An empty chaveNfe falls back
                    // to the id. Example: ("", 42) updates only row 42, while ("K", 42) updates
                    // all rows whose chavenfe is "K", whatever their id.
                    if(chaveNfe != "")
                    {
                        cm.CommandText = @" UPDATE nf_saida
                                      SET  
                                       xml_enviado_sefaz = @xml_enviado_sefaz   
                                       WHERE chavenfe = @chave_nfe";
                        cm.Parameters.Add("@chave_nfe", SqlDbType.NVarChar).Value = chaveNfe;
                    }
                    else
                    {
                        cm.CommandText = @" UPDATE nf_saida
                                      SET  
                                       xml_enviado_sefaz = @xml_enviado_sefaz   
                                       WHERE nf_saida_id = @nf_saida_id";
                        cm.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNotaFiscal;
                    }
                    // Added after the branch because both SQL texts use it, while each branch adds
                    // only the filter parameter its own WHERE names.
                    cm.Parameters.Add("@xml_enviado_sefaz", SqlDbType.NVarChar).Value = status;                    
                    
                    if (Tran != null)
                    {
                        cm.Transaction = Tran;
                    }
                    cm.ExecuteNonQuery();

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Clears the observation text of one invoice, but only if that row's modelo column is
        /// '65'. For any other model the WHERE matches no row, and the call changes nothing without
        /// raising an error.
        /// </summary>
        public void LimpaObservacaoModelo65(int IdNotaFiscal, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cm = _connection.CreateCommand())
                {
                    cm.CommandType = CommandType.Text;
                    cm.CommandText = @" UPDATE nf_saida
                                      SET  
                                       observacao = ''   
                                       WHERE nf_saida_id = @nf_saida_id AND modelo ='65' ";
                    cm.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNotaFiscal;
                    if (Tran != null)
                    {
                        cm.Transaction = Tran;
                    }
                    cm.ExecuteNonQuery();

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Overwrites chavenfe on every nf_entrada row linked through nf_saida_id to IdNotaFiscal,
        /// without checking the key already stored.
        /// </summary>
        public void AtualizarChaveNfeEntrada(int IdNotaFiscal, string ChaveNfe, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cm = _connection.CreateCommand())
                {
                    cm.CommandType = CommandType.Text;
                    cm.CommandText = @" UPDATE nf_entrada
                                      SET  
                                       chavenfe = @chavenfe    
                                       WHERE nf_saida_id = @nf_saida_id";
                    cm.Parameters.Add("@chavenfe", SqlDbType.NVarChar).Value = ChaveNfe;
                    cm.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNotaFiscal;
                    // When ConexaoSql.SetarConexao is not "1", the command is built but never
                    // executed, so the call returns without touching the database; the transaction
                    // is attached only on the executed path.
                    if (ConexaoSql.SetarConexao == "1")
                    {
                        if (Tran != null)
                        {
                            cm.Transaction = Tran;
                        }
                        cm.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Stores tipo as the nota_devolvida marker of one invoice; the text is written as given,
        /// with no check of allowed values here.
        /// </summary>
        public void AtualizarNotaDevolvida(int IdNotaFiscal, string tipo, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cm = _connection.CreateCommand())
                {
                    cm.CommandType = CommandType.Text;
                    cm.CommandText = @" UPDATE nf_saida
                                     SET
                                      nota_devolvida = @tipo  
                                     WHERE nf_saida_id = @nf_saida_id";
                    cm.Parameters.Add("@tipo", SqlDbType.NVarChar).Value = tipo;
                    cm.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNotaFiscal;
                    if (Tran != null)
                    {
                        cm.Transaction = Tran;
                    }
                    cm.ExecuteNonQuery();

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Sets the access key on nf_saida and the returned XML on nf_saida_xml for the same id,
        /// using two separate commands in that order.
        /// </summary>
        public void AtualizarChaveNfe_xmlRetorno(int IdNotaFiscal, string ChaveNfe, string xmlRetorno, SqlTransaction Tran)
        {
            try
            {

                using (SqlCommand cm = _connection.CreateCommand())
                {
                    cm.CommandType = CommandType.Text;
                    cm.CommandText = @" UPDATE nf_saida
                                      SET  
                                       chavenfe = @chavenfe   
                                       WHERE nf_saida_id = @nf_saida_id";
                    cm.Parameters.Add("@chavenfe", SqlDbType.NVarChar).Value = ChaveNfe;
                    cm.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNotaFiscal;
                    if (Tran != null)
                    {
                        cm.Transaction = Tran;
                    }
                    cm.ExecuteNonQuery();

                }

                // A second command is used because this statement targets a different table; it
                // gets its own parameters and the same transaction. With a shared Tran both
                // updates commit or roll back together, but with a null Tran the key stays written
                // even if this update fails. If no nf_saida_xml row exists for the id, nothing is
                // inserted and the returned XML is not stored.
                using (SqlCommand cm = _connection.CreateCommand())
                {
                    cm.CommandType = CommandType.Text;
                    cm.CommandText = @" UPDATE nf_saida_xml
                                      SET  
                                       xml_retorno = @xml_retorno
                                       WHERE nf_saida_id = @nf_saida_id";
                    cm.Parameters.Add("@xml_retorno", SqlDbType.NVarChar).Value = xmlRetorno;
                    cm.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNotaFiscal;
                    if (Tran != null)
                    {
                        cm.Transaction = Tran;
                    }
                    cm.ExecuteNonQuery();                   
                      
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Stores XML as the returned document and blanks xml_envio in the same statement, so the
        /// sent XML for that invoice is gone afterwards. If no nf_saida_xml row exists for the id,
        /// nothing is written.
        /// </summary>
        public void AtualizarXml(int IdNotaFiscal, string XML, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cm = _connection.CreateCommand())
                {
                    cm.CommandType = CommandType.Text;
                    cm.CommandText = @" UPDATE nf_saida_xml
                                      SET  
                                       xml_retorno = @xml_retorno  ,
                                       xml_envio = ''
                                       WHERE nf_saida_id = @nf_saida_id";
                    cm.Parameters.Add("@xml_retorno", SqlDbType.NVarChar).Value = XML;
                    cm.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNotaFiscal;
                    if (Tran != null)
                    {
                        cm.Transaction = Tran;
                    }
                    cm.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Writes all three stored XML documents (returned, cancellation and sent) in one
        /// statement. Each argument replaces whatever its column held, so the caller must pass
        /// every value it wants kept, not only the one that changed.
        /// </summary>
        public void AtualizarXmlAutorizadoCanceladoEnvio(int IdNotaFiscal, string XML, string XMLEnvio, string XMLCancelado, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cm = _connection.CreateCommand())
                {
                    cm.CommandType = CommandType.Text;
                    cm.CommandText = @" UPDATE nf_saida_xml
                                      SET  
                                       xml_retorno = @xml_retorno  ,
                                       xml_cancelamento = @xml_cancelamento  ,
                                       xml_envio = @xml_envio
                                       WHERE nf_saida_id = @nf_saida_id";
                    cm.Parameters.Add("@xml_retorno", SqlDbType.NVarChar).Value = XML;
                    cm.Parameters.Add("@xml_cancelamento", SqlDbType.NVarChar).Value = XMLCancelado;
                    cm.Parameters.Add("@xml_envio", SqlDbType.NVarChar).Value = XMLEnvio;
                    cm.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNotaFiscal;
                    if (Tran != null)
                    {
                        cm.Transaction = Tran;
                    }
                    cm.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Stamps data_emissao with the database server's GETDATE() rather than the client clock,
        /// so the emission time follows the server's clock and time zone.
        /// </summary>
        public void AtualizarEmissao(int IdNotaFiscal, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cm = _connection.CreateCommand())
                {
                    cm.CommandType = CommandType.Text;
                    cm.CommandText = @" UPDATE nf_saida
                                      SET  
                                       data_emissao = GETDATE() 
                                       WHERE nf_saida_id = @nf_saida_id";
                    cm.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNotaFiscal;
                    if (Tran != null)
                    {
                        cm.Transaction = Tran;
                    }
                    cm.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Replaces only xml_envio on nf_saida_xml, leaving the returned and cancellation XML as
        /// they were.
        /// </summary>
        public void AtualizarXMLEnvio(int IdNotaFiscal, string XML, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cm = _connection.CreateCommand())
                {
                    cm.CommandType = CommandType.Text;
                    cm.CommandText = @" UPDATE nf_saida_xml
                                      SET  
                                       xml_envio = @xml_envio        
                                       WHERE nf_saida_id = @nf_saida_id";
                    cm.Parameters.Add("@xml_envio", SqlDbType.NVarChar).Value = XML;
                    cm.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNotaFiscal;
                    if (Tran != null)
                    {
                        cm.Transaction = Tran;
                    }
                    cm.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Sets status_nf_saida and status_sefaz together, and stamps data_alteracao_status_sefaz
        /// with the server time on every call, even when neither status value actually changes.
        /// </summary>
        public void AtualizaStatusNf(int IdNotaFiscal, string Status, int StatusSefaz, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cm = _connection.CreateCommand())
                {
                    cm.CommandType = CommandType.Text;
                    cm.CommandText = @" UPDATE nf_saida
                                      SET  
                                       status_nf_saida = @status_nf_saida ,  
                                       status_sefaz = @status_sefaz,
                                       data_alteracao_status_sefaz = getdate()
                                       WHERE nf_saida_id = @nf_saida_id";
                    // Parameters are matched by name, so the order in which they are added does
                    // not need to follow the order in the SQL.
                    cm.Parameters.Add("@status_sefaz", SqlDbType.Int).Value = StatusSefaz;
                    cm.Parameters.Add("@status_nf_saida", SqlDbType.NVarChar).Value = Status;
                    cm.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNotaFiscal;
                    if (Tran != null)
                    {
                        cm.Transaction = Tran;
                    }
                    cm.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Changes only status_nf_saida; unlike AtualizaStatusNf, it leaves status_sefaz and its
        /// change timestamp untouched.
        /// </summary>
        public void AtualizaStatusNfSaida(int IdNotaFiscal, string Status, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cm = _connection.CreateCommand())
                {
                    cm.CommandType = CommandType.Text;
                    cm.CommandText = @" UPDATE nf_saida
                                      SET                                      
                                       status_nf_saida = @status_nf_saida
                                       WHERE nf_saida_id = @nf_saida_id";
                    cm.Parameters.Add("@status_nf_saida", SqlDbType.NVarChar).Value = Status;
                    cm.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNotaFiscal;
                    if (Tran != null)
                    {
                        cm.Transaction = Tran;
                    }
                    cm.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Replaces the whole observacao text; to append to it, the caller must read the current
        /// value and merge before calling.
        /// </summary>
        public void AtualizaObsevacao(int IdNotaFiscal, string Observacao, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cm = _connection.CreateCommand())
                {
                    cm.CommandType = CommandType.Text;
                    cm.CommandText = @" UPDATE nf_saida
                                      SET  
                                       observacao = @observacao      
                                       WHERE nf_saida_id = @nf_saida_id";
                    cm.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = Observacao;
                    cm.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNotaFiscal;
                    if (Tran != null)
                    {
                        cm.Transaction = Tran;
                    }
                    cm.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Sets only valor_nf. The other totals written by AtualizarExclusaoItem are not
        /// recalculated, so they can disagree with this value until the caller updates them as
        /// well.
        /// </summary>
        public void AtualizaValorNF(int IdNotaFiscal, decimal valor_nf, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cm = _connection.CreateCommand())
                {
                    cm.CommandType = CommandType.Text;
                    cm.CommandText = @" UPDATE nf_saida
                                      SET  
                                       valor_nf = @valor_nf      
                                       WHERE nf_saida_id = @nf_saida_id";
                    cm.Parameters.Add("@valor_nf", SqlDbType.Decimal).Value = valor_nf;
                    cm.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNotaFiscal;
                    if (Tran != null)
                    {
                        cm.Transaction = Tran;
                    }
                    cm.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Stores a new status_sefaz with a server timestamp. For the values 101 and 3, it also
        /// unlinks the invoice from its pre-sale by zeroing pre_venda_id.
        /// </summary>
        public void AtualizaStatusSefaz(int IdNotaFiscal, int StatusSefaz, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cm = _connection.CreateCommand())
                {
                    // Both SQL texts set the status and the timestamp; only the 101/3 text adds
                    // pre_venda_id = 0. Example: StatusSefaz 3 zeroes pre_venda_id, while
                    // StatusSefaz 100 leaves it as stored.
                    if (StatusSefaz == 101 || StatusSefaz ==3)
                    {
                        cm.CommandType = CommandType.Text;
                        cm.CommandText = @" UPDATE nf_saida
                                      SET 
                                       status_sefaz = @status_sefaz,
                                       data_alteracao_status_sefaz = getdate(),
                                       pre_venda_id = 0  
                                       WHERE nf_saida_id = @nf_saida_id";
                    }
                    else
                    {
                        cm.CommandType = CommandType.Text;
                        cm.CommandText = @" UPDATE nf_saida
                                      SET  
                                       status_sefaz = @status_sefaz ,
                                       data_alteracao_status_sefaz = getdate() 
                                       WHERE nf_saida_id = @nf_saida_id";
                    }
                    
                    cm.Parameters.Add("@status_sefaz", SqlDbType.Int).Value = StatusSefaz;
                    cm.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNotaFiscal;
                    if (Tran != null)
                    {
                        cm.Transaction = Tran;
                    }
                    cm.ExecuteNonQuery();

                    // The reverse link on PRE_VENDA is cleared only for the same two values, and
                    // only when ConexaoSql.SetarConexao is "1". Otherwise the nf_saida side is
                    // unlinked while PRE_VENDA rows still hold this invoice id. The reused command
                    // keeps @nf_saida_id and the transaction from the first statement.
                    if (StatusSefaz == 101 || StatusSefaz == 3)
                    {
                        if (ConexaoSql.SetarConexao == "1")
                        {
                            cm.CommandText = "UPDATE PRE_VENDA SET nf_saida_id = 0 WHERE nf_saida_id=@nf_saida_id";
                            cm.ExecuteNonQuery();
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Links an invoice to the id of another invoice produced by import, and derives
        /// status_sefaz from whether that id is set.
        /// </summary>
        public void AtualizaNfSaidaIdGeradaPorImportacao(int IdNotaFiscal, int IdNovaNota, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cm = _connection.CreateCommand())
                {
                    // sefaz starts at 0, so an IdNovaNota of 0 or less writes status_sefaz 0 and
                    // replaces whatever status was stored. A positive id such as 57 writes
                    // nf_saida_id_gerada 57 and status_sefaz 3.
                    int sefaz = 0;
                    if(IdNovaNota >0)
                    {
                        sefaz = 3;//significa Cancelado sem manifestação apenas 
                    }
                    cm.CommandType = CommandType.Text;
                    cm.CommandText = @" UPDATE nf_saida
                                      SET  
                                       nf_saida_id_gerada = @IdNovaNota,
                                       status_sefaz = @status_sefaz       
                                       WHERE nf_saida_id = @nf_saida_id";
                    cm.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNotaFiscal;
                    cm.Parameters.Add("@IdNovaNota", SqlDbType.Int).Value = IdNovaNota;
                    cm.Parameters.Add("@status_sefaz", SqlDbType.Int).Value = sefaz;
                    // Assigned without a null check; a null Tran simply leaves the command
                    // unenlisted, the same effect as the guarded assignment in the other methods.
                    cm.Transaction = Tran;
                    cm.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Sets status_nf_saida. For modelo "65" with Status "F", it also moves status_sefaz from 0
        /// to 1 in the same statement.
        /// </summary>
        public void AtualizaStatus(int IdNotaFiscal, string Status, string modelo, SqlTransaction Tran)
        {
            try
            {
                string sql = "";               

                // Both conditions must hold, and C# string == is a case-sensitive ordinal
                // comparison, so a Status of "f" takes the plain branch.
                if (modelo == "65" && Status == "F")
                {
                    // The CASE changes status_sefaz only when it is 0: a stored 0 becomes 1, while
                    // a stored 2 stays 2, so any nonzero status is kept.
                    sql = @" UPDATE nf_saida
                            SET status_nf_saida = @status_nf_saida,
                                status_sefaz = CASE
                                                   WHEN status_sefaz = 0 THEN 1
                                                   ELSE status_sefaz
                                               END
                            WHERE nf_saida_id = @nf_saida_id";
                }
                else
                {
                    sql = @" UPDATE nf_saida
                                      SET               
                                       status_nf_saida = @status_nf_saida   
                                       WHERE nf_saida_id = @nf_saida_id";
                }                
                using (SqlCommand cm = _connection.CreateCommand())
                {
                    cm.CommandType = CommandType.Text;
                    cm.CommandText = sql;
                    cm.Parameters.Add("@status_nf_saida", SqlDbType.NVarChar).Value = Status;
                    cm.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNotaFiscal;
                    cm.Transaction = Tran;
                    cm.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Records the receipt, the protocol and status_sefaz with a server timestamp. For the
        /// values 101 and 3, it also clears the pre-sale link in both directions.
        /// </summary>
        public void AtualizarNfeAutorizada(int IdNotaFiscal, string Recibo, string Protocolo, int StatusSefaz, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cm = _connection.CreateCommand())
                {
                    // The two SQL texts differ only by pre_venda_id = 0, so a column added to one
                    // SET list must also be added to the other.
                    if (StatusSefaz == 101 || StatusSefaz ==3)
                    {
                        cm.CommandType = CommandType.Text;
                        cm.CommandText = @" UPDATE nf_saida
                                      SET  
                                       recibo_sefaz = @recibo_sefaz ,  
                                       protocolo_sefaz = @protocolo_sefaz ,       
                                       pre_venda_id = 0,                                
                                       status_sefaz = @status_sefaz,
                                       data_alteracao_status_sefaz = getdate() 
                                       WHERE nf_saida_id = @nf_saida_id";
                    }
                    else
                    {
                        cm.CommandType = CommandType.Text;
                        cm.CommandText = @" UPDATE nf_saida
                                      SET  
                                       recibo_sefaz = @recibo_sefaz ,  
                                       protocolo_sefaz = @protocolo_sefaz ,                                                            
                                       status_sefaz = @status_sefaz,
                                       data_alteracao_status_sefaz = getdate() 
                                       WHERE nf_saida_id = @nf_saida_id";
                    }
                    cm.Parameters.Add("@recibo_sefaz", SqlDbType.NVarChar).Value = Recibo;
                    cm.Parameters.Add("@protocolo_sefaz", SqlDbType.NVarChar).Value = Protocolo;
                    cm.Parameters.Add("@status_sefaz", SqlDbType.Int).Value = StatusSefaz;
                    cm.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNotaFiscal;
                    if (Tran != null)
                    {
                        cm.Transaction = Tran;
                    }
                    cm.ExecuteNonQuery();
                   
                    // Unlike AtualizaStatusSefaz, this PRE_VENDA update does not check
                    // ConexaoSql.SetarConexao, so it runs for 101 and 3 in every configuration.
                    // The transaction is already attached above, so assigning it again changes
                    // nothing.
                    if (StatusSefaz == 101 || StatusSefaz == 3)
                    {                        
                        cm.CommandText = "UPDATE PRE_VENDA SET nf_saida_id = 0 WHERE nf_saida_id=@nf_saida_id";
                        if (Tran != null)
                        {
                            cm.Transaction = Tran;
                        }
                        cm.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Stores the protocol and status_sefaz with a server timestamp. For the values 101 and 3,
        /// it also clears the pre-sale link in both directions, as AtualizarNfeAutorizada does.
        /// </summary>
        public void AtualizarProtocolo(int IdNotaFiscal, string Protocolo, int StatusSefaz, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cm = _connection.CreateCommand())
                {
                    // For 101 and 3 the SQL does not reference @protocolo_sefaz, so the Protocolo
                    // argument is not stored and the existing protocolo_sefaz stays. The parameter
                    // is still added below, and SQL Server ignores a supplied parameter that the
                    // text does not use.
                    if (StatusSefaz == 101 || StatusSefaz == 3)
                    {
                        cm.CommandType = CommandType.Text;
                        cm.CommandText = @" UPDATE nf_saida
                                      SET 
                                       status_sefaz = @status_sefaz,
                                       data_alteracao_status_sefaz = getdate(),
                                       pre_venda_id = 0  
                                       WHERE nf_saida_id = @nf_saida_id";
                    }
                    else
                    {
                        cm.CommandType = CommandType.Text;
                        cm.CommandText = @" UPDATE nf_saida
                                      SET  
                                       protocolo_sefaz = @protocolo_sefaz ,
                                       data_alteracao_status_sefaz = getdate(),
                                       status_sefaz = @status_sefaz     
                                       WHERE nf_saida_id = @nf_saida_id";
                    }
                    cm.Parameters.Add("@protocolo_sefaz", SqlDbType.NVarChar).Value = Protocolo;
                    cm.Parameters.Add("@status_sefaz", SqlDbType.Int).Value = StatusSefaz;
                    cm.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNotaFiscal;
                    if (Tran != null)
                    {
                        cm.Transaction = Tran;
                    }
                    cm.ExecuteNonQuery();

                    // Here too the PRE_VENDA update runs without checking ConexaoSql.SetarConexao,
                    // reusing @nf_saida_id from the first statement.
                    if (StatusSefaz == 101 || StatusSefaz == 3)
                    {
                        cm.CommandText = "UPDATE PRE_VENDA SET nf_saida_id = 0 WHERE nf_saida_id=@nf_saida_id";
                        if (Tran != null)
                        {
                            cm.Transaction = Tran;
                        }
                        cm.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Records a status_sefaz together with an observation, replacing the previous observacao
        /// text rather than adding to it, and stamps the change time on the server.
        /// </summary>
        public void AtualizarNfeErro(int IdNotaFiscal, int StatusSefaz, string observacao, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cm = _connection.CreateCommand())
                {
                    cm.CommandType = CommandType.Text;
                    cm.CommandText = @" UPDATE nf_saida
                                      SET  
                                       status_sefaz = @status_sefaz ,
                                       data_alteracao_status_sefaz = getdate(),
                                       observacao = @observacao     
                                       WHERE nf_saida_id = @nf_saida_id";
                    cm.Parameters.Add("@status_sefaz", SqlDbType.Int).Value = StatusSefaz;
                    cm.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = observacao;
                    cm.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNotaFiscal;
                    if (Tran != null)
                    {
                        cm.Transaction = Tran;
                    }
                    cm.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Replaces only xml_cancelamento, leaving the returned and sent XML as they were.
        /// </summary>
        public void AtualizarXmlCancelado(int IdNotaFiscal, string XML, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand cm = _connection.CreateCommand())
                {
                    cm.CommandType = CommandType.Text;
                    cm.CommandText = @" UPDATE nf_saida_xml
                                      SET  
                                       xml_cancelamento = @xml_cancelamento    
                                       WHERE nf_saida_id = @nf_saida_id";
                    cm.Parameters.Add("@xml_cancelamento", SqlDbType.NVarChar).Value = XML;
                    cm.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNotaFiscal;
                    if (Tran != null)
                    {
                        cm.Transaction = Tran;
                    }
                    cm.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Deletes an invoice row, then clears pre-sale references to its id, and returns true when
        /// either statement changed at least one row.
        /// </summary>
        public bool ExcluirRegistro(NfSaida model, SqlTransaction Tran)
        {
            bool retorno = false;
            try
            {
                using (SqlCommand cm = _connection.CreateCommand())
                {
                    cm.CommandType = CommandType.Text;
                    cm.CommandText = "DELETE FROM nf_saida  WHERE nf_saida_id=@Id";
                    // Only model.nf_saida_id is read from model; no other field affects the
                    // result.
                    cm.Parameters.Add("@Id", SqlDbType.Int).Value = model.nf_saida_id;
                    if (Tran != null)
                    {
                        cm.Transaction = Tran;
                    }
                    // If the DELETE is rejected, for example by a foreign key, the exception
                    // leaves the method before PRE_VENDA is changed. Example results: a deleted
                    // invoice with no linked pre-sale gives 1 then 0 rows and returns true. An id
                    // already gone but still referenced in PRE_VENDA gives 0 then 1 and also
                    // returns true. Only 0 and 0 returns false, so true does not prove the invoice
                    // row existed.
                    if (cm.ExecuteNonQuery() > 0)
                    { retorno = true; }

                    // Runs after the DELETE on the same command, reusing @Id; rows in other tables
                    // that hold the id, such as nf_saida_xml or nf_entrada, are not touched here.
                    cm.CommandText = "UPDATE PRE_VENDA SET nf_saida_id = 0 WHERE nf_saida_id=@Id";
                    if (Tran != null)
                    {
                        cm.Transaction = Tran;
                    }
                    if (cm.ExecuteNonQuery() > 0)
                    { retorno = true; }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retorno;
        }

        /// <summary>
        /// Deletes every nf_entrada row linked through nf_saida_id to IdNfSaida, and returns true
        /// when at least one row was removed.
        /// </summary>
        public bool ExcluirRegistroDevolucao(int IdNfSaida, SqlTransaction Tran)
        {
            bool retorno = false;
            try
            {
                using (SqlCommand cm = _connection.CreateCommand())
                {
                    cm.CommandType = CommandType.Text;
                    cm.CommandText = "DELETE FROM nf_entrada  WHERE nf_saida_id=@Id";
                    cm.Parameters.Add("@Id", SqlDbType.Int).Value = IdNfSaida;
                    // When ConexaoSql.SetarConexao is not "1", nothing is executed and false is
                    // returned. That is the same result as finding no rows, so callers cannot tell
                    // the two cases apart.
                    if (ConexaoSql.SetarConexao == "1")
                    {
                        if (Tran != null)
                        {
                            cm.Transaction = Tran;
                        }
                        if (cm.ExecuteNonQuery() > 0)
                        { retorno = true; }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retorno;
        }
    }
}
