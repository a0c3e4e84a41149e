/*
 * Reads and writes rows of the conta_pagar_receber table, plus the rateio, recebimento_forma,
 * pagamento_forma, nf_entrada_pagamentos, nf_saida_pagamentos and conta_movimentacao rows tied to
 * it, through ADO.NET commands on a SqlConnection that the caller supplies and keeps open.
 * Maintenance methods build parameterized INSERT, UPDATE and DELETE commands, attach the caller's
 * SqlTransaction when one is given, and execute them; the two static methods open a connection of
 * their own when no transaction is passed. Whole-row reads share the sSqlPadrao projection and
 * index it by column position, so that column order ties the SELECT text to every reader. Report
 * methods run SQL text built by the caller and map its columns by position, yielding results
 * lazily. No method commits, rolls back or swallows an exception; failures reach the caller, some
 * after a message is handed to MsgErroException.
 */
using System;

using System.Collections.Generic;

using System.Linq;

using System.Text;

using POJOS;

using System.Data;

using System.Data.SqlClient;

using DB;
using System.Collections;

namespace DAO
{
    /// <summary>
    /// Holds one SqlConnection and runs every statement on it. Apart from the static lists, the
    /// instance keeps no per-call state, so one object can serve several calls inside the same
    /// transaction. SqlConnection is not meant for concurrent use, so those calls must run one
    /// after another.
    /// </summary>
    public class ContaPagarReceberDAO
    {
        /// <summary>
        /// Connection supplied by the constructor. Methods call ExecuteNonQuery or ExecuteReader on
        /// it directly and never open or close it, so it must already be open when they run.
        /// getDataTable is the one exception: SqlDataAdapter.Fill opens a closed connection itself
        /// and closes it again afterwards.
        /// </summary>
        SqlConnection _connection;

        /// <summary>
        /// Lista de Pagamentos de Titulos
        /// </summary>
        public static ArrayList listaBaixaTitulos { get; set; }

        /// <summary>
        /// Lista de Contas a receber e pagar para Pagamento/ Recebimento
        /// </summary>
        public static ArrayList listaContasPagarReceberPagamento { get; set; }


        /// <summary>
        /// Lista de Cheques Emitidos
        /// </summary>
        public static ArrayList listaChequesEmitidos { get; set; }


        /// <summary>
        /// Lista de Cheques Terceiros
        /// </summary>
        public static ArrayList listaChequesTerceiros { get; set; }

        /// <summary>
        /// Shared projection for every whole-row read. Readers address it by ordinal, so adding or
        /// reordering a column shifts every index used below. For example, 9 is numero_documento,
        /// 12 data_vencimento, 15 valor, 20 data_pagamento, 35 the person's nome_pessoa, 39 the
        /// emitente's nome_pessoa, 42 empresa_id, and 43 to 46 the baixa and boleto columns. Both
        /// joins are INNER, so a row whose pessoa_id or emitente_id has no pessoa row never appears
        /// in any result built on this text. NOLOCK lets these reads see rows that other
        /// transactions have not yet committed.
        /// </summary>
        string sSqlPadrao = "  SELECT CP.conta_pagar_receber_id "
                            + "   ,   CP.tipo "
                            + "   ,   CP.pessoa_id "
                            + "   ,   CP.plano_conta_id "
                            + "   ,   CP.centro_receita_id "
                            + "   ,   CP.departamento_id "
                            + "   ,   CP.tipo_documento_id "
                            + "   ,   CP.nf_entrada_id "
                            + "   ,   CP.nf_saida_id "
                            + "   ,   CP.numero_documento "
                            + "   ,   CP.data_lancamento "
                            + "   ,   CP.data_emissao "
                            + "   ,   CP.data_vencimento "
                            + "   ,   CP.valor_nota "
                            + "   ,   CP.valor_documento "
                            + "   ,   CP.valor "
                            + "   ,   CP.valor_atualizado "
                            + "   ,   CP.valor_desconto "
                            + "   ,   CP.valor_juros "
                            + "   ,   CP.valor_pago "
                            + "   ,   CP.data_pagamento "
                            + "   ,   CP.data_devolucao "
                            + "   ,   CP.conta_bancaria_id "
                            + "   ,   CP.agencia "
                            + "   ,   CP.banco_id "
                            + "   ,   CP.emitente_id "
                            + "   ,   CP.local_pagamento_id "
                            + "   ,   CP.observacao "
                            + "   ,   CP.conciliado "
                            + "   ,   CP.cheque_devolvido "
                            + "   ,   CP.alinea "
                            + "   ,   CP.situacao "
                            + "   ,   CP.receber_pagar "
                            + "  ,  CP.pagamento_id "
                            + "  ,  CP.forma_pagamento_id "
                            + "  ,    p.nome_pessoa "
                            + "  ,     CP.conta_pagar_receber_filha_id "
                            + "  ,    CP.valor_atual "
                            + "  ,    CP.conta_emitente "
                            + "  ,      E.nome_pessoa "
                            + "  ,       P.codigo_migracao"
                            + "  ,     CP.sincronizado "
                            + "  ,     CP.empresa_id"
                            + "  ,     CP.data_hora_baixa"
                            + "  ,      CP.usuario_baixa_id "
                            + "  ,     CP.boleto_impresso "
                            + "  ,     CP.boleto_enviado "
                            + "  FROM conta_pagar_receber CP (NOLOCK) "
                            + "  INNER JOIN pessoa p (NOLOCK) ON (p.pessoa_id = CP.pessoa_id ) "
                            + "  INNER JOIN pessoa E (NOLOCK) ON (E.pessoa_id = CP.emitente_id ) ";




        /// <summary>
        /// Stores the connection without opening it, checking it or taking ownership of it. The
        /// caller decides when it is opened, which transaction runs on it and when it is disposed.
        /// </summary>
        public ContaPagarReceberDAO(SqlConnection connection)
        {
            _connection = connection;
        }


        /// <summary>
        /// Inserts one conta_pagar_receber row and, when Rateio is given, one
        /// conta_pagar_receber_rateio row that points at it, both on the caller's transaction. The
        /// new identities are written back into model.conta_pagar_receber_id and
        /// Rateio.IdContaPagarReceberRateio, and the same model instance is returned. If the second
        /// statement fails, the first is already executed; only a rollback of tran removes it, and
        /// with a null tran it stays committed.
        /// </summary>
        public ContaPagarReceber InserirRegistro(ContaPagarReceber model, DAO.ContaPagarReceberRateio Rateio, SqlTransaction tran)
        {

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    // The trailing SET @id = SCOPE_IDENTITY() runs in the same batch. It returns
                    // the identity generated by this INSERT in this scope, not one produced by a
                    // trigger or by another session, and hands it back through the output
                    // parameter added below.
                    command.CommandText = " INSERT INTO conta_pagar_receber ("
                                         + "tipo , "
                                         + " pessoa_id , "
                                         + " plano_conta_id , "
                                         + " centro_receita_id , "
                                         + " valor_atualizado , "
                                         + " departamento_id , "
                                         + " tipo_documento_id , "
                                         + " nf_entrada_id , "
                                         + " nf_saida_id , "
                                         + " data_lancamento , "
                                         + " data_emissao , "
                                         + " data_vencimento , "
                                         + " data_pagamento , "
                                         + " data_devolucao , "
                                         + " numero_documento , "
                                         + " valor_nota , "
                                         + " valor_documento , "
                                         + " valor , "
                                         + " valor_desconto , "
                                         + " valor_juros , "
                                         + " valor_pago , "
                                         + " conta_bancaria_id , "
                                         + " agencia , "
                                         + " banco_id , "
                                         + " emitente_id , "
                                         + " local_pagamento_id , "
                                         + " observacao , "
                                         + " conciliado , "
                                         + " cheque_devolvido , "
                                         + " receber_pagar, "
                                         + " pagamento_id , "
                                         + " forma_pagamento_id , conta_pagar_receber_filha_id , "
                                         + " valor_atual , sincronizado, "
                                         + " conta_emitente , empresa_id , conhecimento_frete_id , alinea "
                                         + " ) "

                                         + " VALUES ("
                                         + "@tipo , "
                                         + "@pessoa_id , "
                                         + "@plano_conta_id , "
                                         + "@centro_receita_id , "
                                         + "@valor_atualizado , "
                                         + "@departamento_id , "
                                         + "@tipo_documento_id , "
                                         + "@nf_entrada_id , "
                                         + "@nf_saida_id , "
                                         + "@data_lancamento , "
                                         + "@data_emissao , "
                                         + "@data_vencimento , "
                                         + "@data_pagamento , "
                                         + "@data_devolucao , "
                                         + "@numero_documento , "
                                         + "@valor_nota , "
                                         + "@valor_documento , "
                                         + "@valor , "
                                         + "@valor_desconto , "
                                         + "@valor_juros , "
                                         + "@valor_pago , "
                                         + "@conta_bancaria_id , "
                                         + "@agencia , "
                                         + "@banco_id , "
                                         + "@emitente_id , "
                                         + "@local_pagamento_id , "
                                         + "@observacao , "
                                         + "@conciliado , "
                                         + "@cheque_devolvido , "
                                        + "@receber_pagar,"
                                        + "@pagamento_id ,"
                                        + "@forma_pagamento_id , @conta_pagar_receber_filha_id , "
                                         + "@valor_atual , @sincronizado,"
                                         + "@conta_emitente , @empresa_id , @conhecimento_frete_id , @alinea ) SET @id = SCOPE_IDENTITY()";
                    // Parameters are bound by name, so the order of these Add calls does not have
                    // to follow the column list. Every @name in the text must still be added
                    // exactly once, or the server rejects the batch because a variable is
                    // undeclared.
                    command.Parameters.Add("@conhecimento_frete_id", SqlDbType.Int).Value = model.conhecimento_frete_id;

                    command.Parameters.Add("@empresa_id", SqlDbType.Int).Value = model.empresa_id;
                    // Strings and non-nullable values are passed as they are. A string property
                    // left null is not sent as SQL NULL: ADO.NET treats a parameter whose Value is
                    // null as not supplied. Callers must therefore fill these fields, at least
                    // with an empty string.
                    command.Parameters.Add("@sincronizado", SqlDbType.NVarChar).Value = model.sincronizado;
                    command.Parameters.Add("@conta_emitente", SqlDbType.NVarChar).Value = model.conta_emitente;
                    command.Parameters.Add("@valor_atual", SqlDbType.Decimal).Value = model.valor_atual;
                    command.Parameters.Add("@conta_pagar_receber_filha_id", SqlDbType.Int).Value = model.conta_pagar_receber_filha_id;
                    command.Parameters.Add("@forma_pagamento_id", SqlDbType.Int).Value=model.forma_pagamento_id;
                    command.Parameters.Add("@pagamento_id", SqlDbType.Int).Value = model.pagamento_id;
                    command.Parameters.Add("@receber_pagar", SqlDbType.NVarChar).Value=model.receber_pagar;

                    command.Parameters.Add("@tipo", SqlDbType.NVarChar).Value = model.tipo;
                    command.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = model.pessoa_id;
                    command.Parameters.Add("@plano_conta_id", SqlDbType.Int).Value = model.plano_conta_id;
                    command.Parameters.Add("@centro_receita_id", SqlDbType.Int).Value = model.centro_receita_id;
                    command.Parameters.Add("@valor_atualizado", SqlDbType.Decimal).Value = model.valor_atualizado;
                    command.Parameters.Add("@departamento_id", SqlDbType.Int).Value = model.departamento_id;
                    command.Parameters.Add("@tipo_documento_id", SqlDbType.Int).Value = model.tipo_documento_id;
                    command.Parameters.Add("@nf_entrada_id", SqlDbType.Int).Value = model.nf_entrada_id;
                    command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = model.nf_saida_id;
                    // Nullable dates go through HasValue so that an empty date becomes
                    // DBNull.Value and is stored as NULL. Boxing an empty DateTime? would give a
                    // null Value, which the provider treats as a missing parameter.
                    if (model.data_lancamento.HasValue)
                    {
                        command.Parameters.Add("@data_lancamento", SqlDbType.DateTime).Value = model.data_lancamento;
                    }
                    else
                    {
                        command.Parameters.Add("@data_lancamento", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    if (model.data_emissao.HasValue)
                    {
                        command.Parameters.Add("@data_emissao", SqlDbType.DateTime).Value = model.data_emissao;
                    }
                    else
                    {
                        command.Parameters.Add("@data_emissao", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    if (model.data_vencimento.HasValue)
                    {
                        command.Parameters.Add("@data_vencimento", SqlDbType.DateTime).Value = model.data_vencimento;
                    }
                    else
                    {
                        command.Parameters.Add("@data_vencimento", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    if (model.data_pagamento.HasValue)
                    {
                        command.Parameters.Add("@data_pagamento", SqlDbType.DateTime).Value = model.data_pagamento;
                    }
                    else
                    {
                        command.Parameters.Add("@data_pagamento", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    if (model.data_devolucao.HasValue)
                    {
                        command.Parameters.Add("@data_devolucao", SqlDbType.DateTime).Value = model.data_devolucao;
                    }
                    else
                    {
                        command.Parameters.Add("@data_devolucao", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    command.Parameters.Add("@numero_documento", SqlDbType.NVarChar).Value = model.numero_documento;
                    command.Parameters.Add("@valor_nota", SqlDbType.Decimal).Value = model.valor_nota;
                    command.Parameters.Add("@valor_documento", SqlDbType.Decimal).Value = model.valor_documento;
                    command.Parameters.Add("@valor", SqlDbType.Decimal).Value = model.valor;
                    command.Parameters.Add("@valor_desconto", SqlDbType.Decimal).Value = model.valor_desconto;
                    command.Parameters.Add("@valor_juros", SqlDbType.Decimal).Value = model.valor_juros;
                    command.Parameters.Add("@valor_pago", SqlDbType.Decimal).Value = model.valor_pago;
                    command.Parameters.Add("@conta_bancaria_id", SqlDbType.Int).Value = model.conta_bancaria_id;
                    command.Parameters.Add("@agencia", SqlDbType.NVarChar).Value = model.agencia;
                    command.Parameters.Add("@banco_id", SqlDbType.Int).Value = model.banco_id;
                    command.Parameters.Add("@emitente_id", SqlDbType.Int).Value = model.emitente_id;
                    command.Parameters.Add("@local_pagamento_id", SqlDbType.Int).Value = model.local_pagamento_id;
                    command.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;
                    command.Parameters.Add("@conciliado", SqlDbType.NVarChar).Value = model.conciliado;
                    command.Parameters.Add("@cheque_devolvido", SqlDbType.NVarChar).Value = model.cheque_devolvido;
                    command.Parameters.Add("@alinea", SqlDbType.NVarChar).Value = model.alinea;
                    // AddWithValue with 0 infers an int parameter. Marking it Output lets the
                    // batch write the identity back into it once the command completes.
                    command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                    // When the connection has a pending local transaction, a SqlCommand must carry
                    // that transaction or execution throws. That is why every command in this
                    // class attaches tran when one is passed; with null, the statement commits on
                    // its own.
                    if (tran != null)
                    {
                        command.Transaction = tran;
                    }

                    command.ExecuteNonQuery();

                    // The key can be read only after ExecuteNonQuery, because output parameters
                    // are filled when the command completes. The rateio insert below stores this
                    // key, so the two statements must run in this order.
                    model.conta_pagar_receber_id = Convert.ToInt32(command.Parameters["@id"].Value);
                }

                // A null Rateio skips the second INSERT, leaving the new account with no
                // conta_pagar_receber_rateio row at all.
                if (Rateio != null)
                {
                    using (SqlCommand command = _connection.CreateCommand())
                    {
                        command.CommandType = CommandType.Text;
                        command.CommandText = "INSERT INTO conta_pagar_receber_rateio(conta_pagar_receber_id,percentual,centro_custo_id ) "
                                              + " VALUES(@conta_pagar_receber_id,@percentual,@centro_custo_id); SET @id = SCOPE_IDENTITY()";

                        // Uses the identity just written into model, so the rateio row references
                        // the account row inserted a moment ago on the same transaction.
                        command.Parameters.Add("@conta_pagar_receber_id", SqlDbType.Int).Value = model.conta_pagar_receber_id;
                        command.Parameters.Add("@percentual", SqlDbType.Decimal).Value = Rateio.Percentual;
                        command.Parameters.Add("@centro_custo_id", SqlDbType.Int).Value = Rateio.IdCentroCusto;
                        command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                        if (tran != null)
                        {
                            command.Transaction = tran;
                        }

                        command.ExecuteNonQuery();

                        // Writes the new rateio identity back into the caller's object. After the
                        // call, Rateio carries its own key, and in the database its row carries
                        // the account key taken from model.
                        Rateio.IdContaPagarReceberRateio = Convert.ToInt32(command.Parameters["@id"].Value);
                    }
                }






            }


            catch (Exception ex)
            {
                // Passes a label and the exception text to MsgErroException.GeraMsgException and
                // then rethrows, so the caller still receives the failure. The return below is
                // reached only when both inserts succeeded.
                MsgErroException.GeraMsgException("Metodo : ContaPagarReceberDAO.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }

            return model;
        }

        /// <summary>
        /// Adds a rateio row for an account that already exists, taking the account key as a plain
        /// int instead of a model. With a null Rateio nothing is executed and null is returned.
        /// Otherwise the same Rateio object comes back with IdContaPagarReceberRateio filled from
        /// SCOPE_IDENTITY.
        /// </summary>
        public ContaPagarReceberRateio InserirRegistroRateio(int conta_pagar_receber_id, DAO.ContaPagarReceberRateio Rateio, SqlTransaction tran)
        {

            try
            {


                if (Rateio != null)
                {
                    using (SqlCommand command = _connection.CreateCommand())
                    {
                        command.CommandType = CommandType.Text;
                        // Same INSERT text as the second step of InserirRegistro. If the rateio
                        // columns change, both copies need the same edit.
                        command.CommandText = "INSERT INTO conta_pagar_receber_rateio(conta_pagar_receber_id,percentual,centro_custo_id ) "
                                              + " VALUES(@conta_pagar_receber_id,@percentual,@centro_custo_id); SET @id = SCOPE_IDENTITY()";

                        command.Parameters.Add("@conta_pagar_receber_id", SqlDbType.Int).Value = conta_pagar_receber_id;
                        command.Parameters.Add("@percentual", SqlDbType.Decimal).Value = Rateio.Percentual;
                        command.Parameters.Add("@centro_custo_id", SqlDbType.Int).Value = Rateio.IdCentroCusto;
                        command.Parameters.AddWithValue("@id", 0).Direction = ParameterDirection.Output;

                        if (tran != null)
                        {
                            command.Transaction = tran;
                        }

                        command.ExecuteNonQuery();

                        Rateio.IdContaPagarReceberRateio = Convert.ToInt32(command.Parameters["@id"].Value);
                    }
                }






            }


            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : ContaPagarReceberDAO.InsereRegistro\n Erro :" + ex.Message);
                throw ex;
            }

            return Rateio;
        }

        /// <summary>
        /// Sets sincronizado to 'S' on every conta_pagar_receber row whose nf_saida_id equals _id;
        /// the row key is not involved. For example, an nf_saida_id with three rows gets all three
        /// updated, and an id with no rows changes nothing and raises no error.
        /// </summary>
        public void AtualizaSincronizacao(int _id, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = " UPDATE conta_pagar_receber  "
                                        + "   SET sincronizado = 'S'  "
                                        + "   WHERE nf_saida_id = @id";

                    command.Parameters.Add("@id", SqlDbType.Int).Value = _id;


                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // The catch only rethrows. It adds no message and does not roll back Tran, which
                // stays the caller's to handle.
                throw ex;
            }

        }

        /// <summary>
        /// Excluir os pagamentos de faturas
        /// </summary>
        /// <param name="Tran"></param>
        /// <param name="Tipo"></param>
        /// <param name="Id"></param>
        public void ExcluiPagamentos(SqlTransaction Tran, string Tipo, int Id, Boolean RefazerBoleto)
        {
            // Undoes the payment records of one document chosen by Tipo: 'R' and 'P' treat Id as a
            // pagamento_id, 'E' as an nf_entrada_id and 'S' as an nf_saida_id. First go the
            // recebimento_forma, pagamento_forma, nf_entrada_pagamentos or nf_saida_pagamentos
            // rows. Then, when RefazerBoleto is true, conta_pagar_receber rows are reset or
            // deleted. Last, the conta_movimentacao rows with the same key are deleted whatever
            // RefazerBoleto is. All steps share Tran, so a failure part way leaves the earlier
            // deletes in place unless the caller rolls back.
            try
            {

                /// exclui os pagamentos de faturas
                #region Pagamentos de Cliente
                if (Tipo == "R")
                {
                    // This delete, like the other three per-table deletes before the RefazerBoleto
                    // blocks, has no Id > 0 guard. An Id of 0 still executes and matches rows
                    // keyed by 0.
                    using (SqlCommand command = _connection.CreateCommand())
                    {
                        String cSQL = " DELETE FROM recebimento_forma WHERE pagamento_id = @pagamento_id ";


                        command.CommandType = CommandType.Text;
                        command.Parameters.Add("@pagamento_id", SqlDbType.Int).Value = Id;
                        command.CommandText = cSQL;

                        if (Tran != null)
                        {
                            command.Transaction = Tran;
                        }

                        command.ExecuteNonQuery();
                    }
                }
                #endregion

                #region Pagamentos de Fornecedores
                // For 'P' the matching table is pagamento_forma; 'R' and 'P' never both apply, so
                // at most one of these two deletes runs.
                if (Tipo == "P")
                {
                    using (SqlCommand command = _connection.CreateCommand())
                    {
                        String cSQL = " DELETE FROM pagamento_forma WHERE pagamento_id = @pagamento_id ";

                        command.CommandType = CommandType.Text;
                        command.Parameters.Add("@pagamento_id", SqlDbType.Int).Value = Id;
                        command.CommandText = cSQL;

                        if (Tran != null)
                        {
                            command.Transaction = Tran;
                        }
                        command.ExecuteNonQuery();
                    }
                }
                #endregion


                /// volta a data de pagamento para nula e observacao para vazio nos cheques recebidos
                #region Contas Receber e Pagar
                if (RefazerBoleto)
                {
                    // Runs only for 'P' and 'R'. Rows of tipo 'CHR' with this pagamento_id get
                    // data_pagamento NULL, an empty observacao and forma_pagamento_id 0, but keep
                    // their pagamento_id. For 'P' the later DELETE skips 'CHR', so these rows
                    // survive with their payment fields cleared. For 'R' the later DELETE has no
                    // tipo filter and removes them as well.
                    if (Tipo == "P" || Tipo == "R")
                    {
                        using (SqlCommand command = _connection.CreateCommand())
                        {
                            String cSQL = "";

                            command.CommandType = CommandType.Text;

                            cSQL = " UPDATE conta_pagar_receber "
                                    + " SET "
                                    + "  data_pagamento = null , "
                                    + "   observacao = '',"
                                    + " forma_pagamento_id = 0";

                            cSQL += "  WHERE pagamento_id = @pagamento_id";
                            command.Parameters.Add("@pagamento_id", SqlDbType.Int).Value = Id;

                            // The tipo filter is appended after the WHERE clause, giving "WHERE
                            // pagamento_id = @pagamento_id and tipo = 'CHR'". The parameter was
                            // added between the two string steps, which works because binding
                            // happens only when the command executes.
                            cSQL += " and tipo = 'CHR' ";


                            command.CommandText = cSQL;

                            if (Tran != null)
                            {
                                command.Transaction = Tran;
                            }

                            command.ExecuteNonQuery();
                        }
                    }
                }
                #endregion

                #region Pagamentos de Entrada
                // 'E' removes the nf_entrada_pagamentos rows with this nf_entrada_id, also without
                // the Id > 0 guard.
                if (Tipo == "E")
                {
                    using (SqlCommand command = _connection.CreateCommand())
                    {
                        String cSQL = " DELETE FROM nf_entrada_pagamentos WHERE nf_entrada_id = @nf_entrada_id ";

                        command.CommandType = CommandType.Text;
                        command.Parameters.Add("@nf_entrada_id", SqlDbType.Int).Value = Id;
                        command.CommandText = cSQL;

                        if (Tran != null)
                        {
                            command.Transaction = Tran;
                        }

                        command.ExecuteNonQuery();
                    }
                }

                #endregion

                #region Pagamentos de Saida
                // 'S' removes the nf_saida_pagamentos rows with this nf_saida_id. 'S' has no 'CHR'
                // reset step, so its rows in conta_pagar_receber are handled only by the DELETE
                // further down.
                if (Tipo == "S")
                {
                    using (SqlCommand command = _connection.CreateCommand())
                    {
                        String cSQL = " DELETE FROM nf_saida_pagamentos WHERE nf_saida_id = @nf_saida_id ";

                        command.CommandType = CommandType.Text;
                        command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = Id;
                        command.CommandText = cSQL;

                        if (Tran != null)
                        {
                            command.Transaction = Tran;
                        }

                        command.ExecuteNonQuery();
                    }
                }

                #endregion




                /// volta a data de pagamento para nula e observacao para vazio nos cheques recebidos
                #region Contas Receber e Pagar
                if (RefazerBoleto && Tipo == "E")
                {
                    // For 'E', the 'CHR' rows keyed by nf_entrada_id get the same reset as in the
                    // 'P'/'R' block above. The DELETE that follows excludes 'CHR' for 'E', so
                    // these rows stay in the table with nf_entrada_id still set and their payment
                    // date cleared.
                    using (SqlCommand command = _connection.CreateCommand())
                    {
                        String cSQL = "";

                        command.CommandType = CommandType.Text;

                        cSQL = " UPDATE conta_pagar_receber "
                                + " SET "
                                + "  data_pagamento = null , "
                                + "   observacao = '',"
                                + " forma_pagamento_id = 0";

                        cSQL += "  WHERE nf_entrada_id = @nf_entrada_id";
                        command.Parameters.Add("@nf_entrada_id", SqlDbType.Int).Value = Id;

                        cSQL += " and tipo = 'CHR' ";


                        command.CommandText = cSQL;

                        if (Tran != null)
                        {
                            command.Transaction = Tran;
                        }

                        command.ExecuteNonQuery();
                    }
                }
                #endregion

                // Deletes the document's conta_pagar_receber rows. The WHERE clause depends on
                // Tipo: 'E' and 'P' keep 'CHR' rows, while 'S' and 'R' delete every matching row.
                // CommandText is assigned only inside the branch that matches, so callers must
                // pass one of these four values.
                if (RefazerBoleto)
                {
                    #region Contas Receber e Pagar
                    using (SqlCommand command = _connection.CreateCommand())
                    {
                        String cSQL = " DELETE FROM conta_pagar_receber ";


                        command.CommandType = CommandType.Text;

                        if (Tipo == "E")
                        {

                            // A worked case is Tipo 'E', Id 8, RefazerBoleto true. The
                            // nf_entrada_pagamentos rows of 8 go, the 'CHR' rows of 8 are reset
                            // above, the remaining rows of 8 are deleted here, and the
                            // conta_movimentacao rows of 8 are deleted below.
                            cSQL += "  WHERE nf_entrada_id = @nf_entrada_id and tipo <> 'CHR' ";


                            command.Parameters.Add("@nf_entrada_id", SqlDbType.Int).Value = Id;
                            command.CommandText = cSQL;

                        }
                        if (Tipo == "S")
                        {
                            cSQL += "  WHERE nf_saida_id = @nf_saida_id";
                            command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = Id;
                            command.CommandText = cSQL;
                        }

                        if (Tipo == "P")
                        {
                            cSQL += "  WHERE pagamento_id = @pagamento_id and tipo <> 'CHR' ";


                            command.Parameters.Add("@pagamento_id", SqlDbType.Int).Value = Id;
                            command.CommandText = cSQL;
                        }

                        if (Tipo == "R")
                        {
                            cSQL += "  WHERE pagamento_id = @pagamento_id";


                            command.Parameters.Add("@pagamento_id", SqlDbType.Int).Value = Id;
                            command.CommandText = cSQL;
                        }

                        // An Id of 0 or less skips execution, so a document without a key never
                        // reaches this DELETE; the command is still built and then disposed. With
                        // any Tipo outside the four handled, CommandText stays empty and
                        // ExecuteNonQuery throws InvalidOperationException.
                        if (Id > 0)
                        {
                            if (Tran != null)
                            {
                                command.Transaction = Tran;
                            }

                            command.ExecuteNonQuery();
                        }
                    }
                    #endregion

                }

                #region Movimentacao Bancaria
                // Runs on every call, not only when RefazerBoleto is true, so the bank movements
                // tied to the document are always removed. 'P' and 'R' both key on pagamento_id
                // here.
                using (SqlCommand command = _connection.CreateCommand())
                {
                    String cSQL = " DELETE FROM conta_movimentacao ";


                    command.CommandType = CommandType.Text;

                    if (Tipo == "E")
                    {

                        cSQL += "  WHERE nf_entrada_id = @nf_entrada_id";


                        command.Parameters.Add("@nf_entrada_id", SqlDbType.Int).Value = Id;
                        command.CommandText = cSQL;

                    }
                    if (Tipo == "S")
                    {
                        cSQL += "  WHERE nf_saida_id = @nf_saida_id";
                        command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = Id;
                        command.CommandText = cSQL;
                    }

                    if (Tipo == "P" || Tipo == "R")
                    {
                        cSQL += "  WHERE pagamento_id = @pagamento_id";


                        command.Parameters.Add("@pagamento_id", SqlDbType.Int).Value = Id;
                        command.CommandText = cSQL;
                    }

                    // Same guard as above. With an unknown Tipo and Id > 0, CommandText is empty
                    // and ExecuteNonQuery throws, after the earlier steps have already run on
                    // Tran.
                    if (Id > 0)
                    {
                        if (Tran != null)
                        {
                            command.Transaction = Tran;
                        }

                        command.ExecuteNonQuery();
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Deletes every conta_pagar_receber row linked to one conhecimento_frete_id, whatever its
        /// tipo or payment state. An Id of 0 or less executes nothing. Without that guard, an Id of
        /// 0 would match every row inserted with conhecimento_frete_id 0, as InserirRegistro stores
        /// it.
        /// </summary>
        public void ExcluiContaReceberConhecimentoFrete(SqlTransaction Tran, int Id)
        {
            try
            {

                #region Contas a Receber Conhecimento Frete
                using (SqlCommand command = _connection.CreateCommand())
                {
                    String cSQL = " DELETE FROM conta_pagar_receber ";


                    command.CommandType = CommandType.Text;


                    cSQL += "  WHERE conhecimento_frete_id = @conhecimento_frete_id";
                    command.Parameters.Add("@conhecimento_frete_id", SqlDbType.Int).Value = Id;
                    command.CommandText = cSQL;



                    if (Id > 0)
                    {
                        if (Tran != null)
                        {
                            command.Transaction = Tran;
                        }

                        command.ExecuteNonQuery();
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Estornar o pagamento das Contas a Pagar / Receber
        /// </summary>
        /// <param name="Tran"></param>
        /// <param name="Tipo"></param>
        public void EstornarContasPagarReceber(SqlTransaction Tran, String Tipo, int Id)
        {
            // Reverses a payment identified by pagamento_id without deleting any
            // conta_pagar_receber row. 'CR' deletes recebimento_forma rows and 'CP' deletes
            // pagamento_forma rows. 'CP', 'CR', 'CHR' and 'CHE' all then reset the amounts, date,
            // observacao and forma_pagamento_id on rows with that pagamento_id. Any other Tipo
            // does nothing.
            try
            {
                #region Pagamentos de Cliente
                if (Tipo == "CR")
                {
                    using (SqlCommand command = _connection.CreateCommand())
                    {
                        String cSQL = " DELETE FROM recebimento_forma WHERE pagamento_id = @pagamento_id ";


                        command.CommandType = CommandType.Text;
                        command.Parameters.Add("@pagamento_id", SqlDbType.Int).Value = Id;
                        command.CommandText = cSQL;

                        if (Tran != null)
                        {
                            command.Transaction = Tran;
                        }

                        command.ExecuteNonQuery();
                    }
                }
                #endregion

                #region Pagamentos de Fornecedores
                if (Tipo == "CP")
                {
                    using (SqlCommand command = _connection.CreateCommand())
                    {
                        String cSQL = " DELETE FROM pagamento_forma WHERE pagamento_id = @pagamento_id ";

                        command.CommandType = CommandType.Text;
                        command.Parameters.Add("@pagamento_id", SqlDbType.Int).Value = Id;
                        command.CommandText = cSQL;

                        if (Tran != null)
                        {
                            command.Transaction = Tran;
                        }
                        command.ExecuteNonQuery();
                    }
                }
                #endregion

                #region Contas Receber e Pagar
                // The reset sets valor_pago, valor_desconto and valor_juros to 0 but leaves
                // pagamento_id in place. The rows therefore stay linked to the payment id, and a
                // later call with the same Id matches them again. estornoPagamento, by contrast,
                // also sets pagamento_id to 0.
                if (Tipo == "CP" || Tipo == "CR" || Tipo == "CHR" || Tipo == "CHE")
                {
                    using (SqlCommand command = _connection.CreateCommand())
                    {
                        String cSQL = "";

                        command.CommandType = CommandType.Text;

                        cSQL = " UPDATE conta_pagar_receber "
                                + " SET "
                                + "  valor_pago = 0 , "
                                + "  valor_desconto = 0 , "
                                + "  valor_juros = 0 , "
                                + "  data_pagamento = null , "
                                + "  observacao = '',"
                                + " forma_pagamento_id = 0";


                        cSQL += "  WHERE pagamento_id = @pagamento_id";
                        command.Parameters.Add("@pagamento_id", SqlDbType.Int).Value = Id;


                        command.CommandText = cSQL;

                        if (Tran != null)
                        {
                            command.Transaction = Tran;
                        }

                        command.ExecuteNonQuery();
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Links one row, chosen by model.conta_pagar_receber_id, to a payment. It stores
        /// model.data_pagamento and model.pagamento_id and forces valor_pago to 0 whatever the
        /// model holds; no other column changes.
        /// </summary>
        public void efetuarPagamentoChequeTerceiros(ContaPagarReceber model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = " UPDATE conta_pagar_receber "
                                        + " SET "
                                        + "  data_pagamento = @data_pagamento , "
                                        + "  valor_pago = 0,  "
                                        + "  pagamento_id = @pagamento_id "

                                       + "   WHERE conta_pagar_receber_id = @conta_pagar_receber_id";

                    // data_pagamento is passed without the HasValue check used in InserirRegistro.
                    // The model must therefore carry a date, because an empty DateTime? reaches
                    // the provider as a missing parameter.
                    command.Parameters.Add("@data_pagamento", SqlDbType.DateTime).Value = model.data_pagamento;
                    command.Parameters.Add("@pagamento_id", SqlDbType.Int).Value = model.pagamento_id;


                    command.Parameters.Add("@conta_pagar_receber_id", SqlDbType.Int).Value = model.conta_pagar_receber_id;

                    if (tran != null)
                    {
                        command.Transaction = tran;
                    }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Efetua a baixa de titulos
        /// </summary>
        /// <param name="model"></param>
        /// <param name="tran"></param>
        public static void baixarTitulos(ContaPagarReceber model, SqlTransaction tran)
        {
            // Marks one row as settled: it sets data_pagamento and observacao from the model and
            // valor_pago to 0, keyed by model.conta_pagar_receber_id. Being static, it cannot use
            // the instance connection. It runs on tran.Connection when a transaction is given and
            // opens its own connection otherwise.
            try
            {
                // With no transaction, new ConexaoSql().Open() supplies a connection that this
                // using disposes when the update ends. With a transaction, the using variable is
                // null, which using accepts and simply does not dispose, so the caller's
                // connection stays open.
                using (SqlConnection _conexaoPropria = tran == null ? new ConexaoSql().Open() : null)
                {
                    // This local shares its name with the instance field, but inside a static
                    // method it is the only connection in scope. The command below is created on
                    // it, and when tran is given the command also carries tran, as the server
                    // requires.
                    SqlConnection _connection = tran != null ? tran.Connection : _conexaoPropria;
                    using (SqlCommand command = _connection.CreateCommand())
                    {
                        command.CommandType = CommandType.Text;

                        command.CommandText = " UPDATE conta_pagar_receber "
                                            + " SET "
                                            + "  data_pagamento = @data_pagamento , "
                                            + "  valor_pago = 0,  "
                                            + "  observacao = @observacao "
                                           + "   WHERE conta_pagar_receber_id = @conta_pagar_receber_id";

                        command.Parameters.Add("@data_pagamento", SqlDbType.DateTime).Value = model.data_pagamento;
                        command.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;
                        command.Parameters.Add("@conta_pagar_receber_id", SqlDbType.Int).Value = model.conta_pagar_receber_id;

                        if (tran != null)
                        {
                            command.Transaction = tran;
                        }

                        command.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Estorna o pagamento dos titulos
        /// </summary>
        /// <param name="IdContaPagarReceber"></param>
        /// <param name="tran"></param>
        public static void estornoPagamento(int IdContaPagarReceber, SqlTransaction tran)
        {
            // Clears payment data on one row. data_pagamento becomes NULL, and valor_pago,
            // valor_juros, valor_desconto, conta_bancaria_id, local_pagamento_id, pagamento_id and
            // forma_pagamento_id become 0. It uses the same own-connection-or-tran.Connection
            // pattern as baixarTitulos, so it can be called without a DAO instance.
            try
            {
                using (SqlConnection _conexaoPropria = tran == null ? new ConexaoSql().Open() : null)
                {
                    SqlConnection _connection = tran != null ? tran.Connection : _conexaoPropria;
                    using (SqlCommand command = _connection.CreateCommand())
                    {
                        command.CommandType = CommandType.Text;

                        command.CommandText = " UPDATE conta_pagar_receber "
                                            + " SET "
                                            + "  data_pagamento = null , "
                                            + "  valor_pago = 0,  "
                                            + "  valor_juros = 0 , "
                                            + "  valor_desconto = 0 , "
                                            + "  conta_bancaria_id = 0,"
                                            + " local_pagamento_id = 0 , "
                                            + "  pagamento_id = 0 , "
                                            + " forma_pagamento_id = 0"
;

                        // The WHERE clause is appended to CommandText after the SET list; the
                        // leading spaces keep the two fragments apart. Without this clause every
                        // row of the table would be reset, so the key is always part of the
                        // statement.
                        command.CommandText += "  WHERE conta_pagar_receber_id = @conta_pagar_receber_id";
                        command.Parameters.Add("@conta_pagar_receber_id", SqlDbType.Int).Value = IdContaPagarReceber;
                        if (tran != null)
                        {
                            command.Transaction = tran;
                        }

                        command.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }



        /// <summary>
        /// Records a settlement on one row. It writes payment date, valor_pago, valor_juros,
        /// valor_desconto, bank account, local_pagamento_id, pagamento_id, forma_pagamento_id,
        /// usuario_baixa_id and data_hora_baixa. Every value comes straight from the model and
        /// nothing is computed here, so the amounts must already be final when the call is made.
        /// </summary>
        public void efetuarPagamento(ContaPagarReceber model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = " UPDATE conta_pagar_receber "
                                        + " SET "
                                        + "  data_pagamento = @data_pagamento , "
                                        + "  data_hora_baixa = @data_hora_baixa , "
                                        + "  usuario_baixa_id = @usuario_baixa_id,"
                                        + " valor_pago = @valor_pago,  "
                                        + "  valor_juros = @valor_juros , "
                                        + "  valor_desconto = @valor_desconto , "
                                        + "  conta_bancaria_id = @conta_bancaria_id,"
                                        + " local_pagamento_id = @local_pagamento_id , "
                                        + "  pagamento_id = @pagamento_id , "
                                        + " forma_pagamento_id = @forma_pagamento_id"



                                       + "   WHERE conta_pagar_receber_id = @conta_pagar_receber_id";

                    command.Parameters.Add("@forma_pagamento_id", SqlDbType.Int).Value = model.forma_pagamento_id;
                    command.Parameters.Add("@local_pagamento_id", SqlDbType.Int).Value = model.local_pagamento_id;

                    command.Parameters.Add("@conta_bancaria_id", SqlDbType.Int).Value = model.conta_bancaria_id;
                    command.Parameters.Add("@valor_pago", SqlDbType.Decimal).Value = model.valor_pago;
                    command.Parameters.Add("@valor_juros", SqlDbType.Decimal).Value = model.valor_juros;

                    command.Parameters.Add("@valor_desconto", SqlDbType.Decimal).Value = model.valor_desconto;
                    // data_pagamento and data_hora_baixa are sent without a HasValue check, so
                    // both must hold a date for the command to run.
                    command.Parameters.Add("@data_pagamento", SqlDbType.DateTime).Value = model.data_pagamento;
                    command.Parameters.Add("@conta_pagar_receber_id", SqlDbType.Int).Value = model.conta_pagar_receber_id;
                    command.Parameters.Add("@pagamento_id", SqlDbType.Int).Value = model.pagamento_id;
                    command.Parameters.Add("@data_hora_baixa", SqlDbType.DateTime).Value = model.data_hora_baixa;
                    command.Parameters.Add("@usuario_baixa_id", SqlDbType.Int).Value = model.usuario_baixa_id;



                    if (tran != null)
                    {
                        command.Transaction = tran;
                    }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Stamps one row with terminal_id, usuario_baixa_id and data_hora_baixa only. Payment
        /// date, amounts and links are left as they are.
        /// </summary>
        public void efetuarBaixa(ContaPagarReceber model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = " UPDATE conta_pagar_receber "
                                        + " SET "
                                        + "  terminal_id = @terminal_id , "
                                        + "  usuario_baixa_id = @usuario_baixa_id,"
                                        + "  data_hora_baixa = @data_hora_baixa " +
                                      "   WHERE conta_pagar_receber_id = @conta_pagar_receber_id";

                    command.Parameters.Add("@terminal_id", SqlDbType.Int).Value = model.terminal_id;

                    command.Parameters.Add("@usuario_baixa_id", SqlDbType.Int).Value = model.usuario_baixa_id;
                    command.Parameters.Add("@data_hora_baixa", SqlDbType.DateTime).Value = model.data_hora_baixa;

                    command.Parameters.Add("@conta_pagar_receber_id", SqlDbType.Int).Value = model.conta_pagar_receber_id;

                    if (tran != null)
                    {
                        command.Transaction = tran;
                    }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public void efetuarBaixaDevolucao(ContaPagarReceber model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    // @data_hora_baixa appears twice in the text but is added once below. A named
                    // parameter may be referenced any number of times in one batch.
                    command.CommandText = " UPDATE conta_pagar_receber "
                                        + " SET "
                                        + "  terminal_id = @terminal_id , "
                                        + "  usuario_baixa_id = @usuario_baixa_id,"
                                        +"   observacao = @observacao,"
                                        + "  data_hora_baixa = @data_hora_baixa, " 
                                        + "  data_pagamento = @data_hora_baixa " +
                                      "   WHERE conta_pagar_receber_id = @conta_pagar_receber_id";
                    command.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;

                    command.Parameters.Add("@terminal_id", SqlDbType.Int).Value = model.terminal_id;

                    command.Parameters.Add("@usuario_baixa_id", SqlDbType.Int).Value = model.usuario_baixa_id;
                    command.Parameters.Add("@data_hora_baixa", SqlDbType.DateTime).Value = model.data_hora_baixa;

                    command.Parameters.Add("@conta_pagar_receber_id", SqlDbType.Int).Value = model.conta_pagar_receber_id;

                    if (tran != null)
                    {
                        command.Transaction = tran;
                    }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Efetuar Recebimento Recibo
        /// </summary>
        /// <param name="model"></param>
        /// <param name="tran"></param>
        public void efetuarRecebimento(ContaPagarReceber model, SqlTransaction tran)
        {
            // Records a receipt on one row. It writes the same columns as efetuarPagamento plus
            // valor_atual and emitente_id, so the emitente given at receipt time replaces whatever
            // the row held.
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = " UPDATE conta_pagar_receber "
                                        + " SET "
                                        + "  data_pagamento = @data_pagamento , "
                                        + "  data_hora_baixa = @data_hora_baixa , "
                                        +"   valor_pago = @valor_pago,  "
                                        + "  valor_juros = @valor_juros , "
                                        + "  valor_desconto = @valor_desconto , "
                                        + "  valor_atual = @valor_atual , "
                                        + "  conta_bancaria_id = @conta_bancaria_id,"
                                        + " local_pagamento_id = @local_pagamento_id , "
                                        + "  usuario_baixa_id = @usuario_baixa_id ,"
                                        + "  pagamento_id = @pagamento_id , "
                                        + " forma_pagamento_id = @forma_pagamento_id,"
                                        + " emitente_id = @emitente_id " 
                                       + "   WHERE conta_pagar_receber_id = @conta_pagar_receber_id";

                    command.Parameters.Add("@emitente_id", SqlDbType.Int).Value = model.emitente_id;
                    command.Parameters.Add("@forma_pagamento_id", SqlDbType.Int).Value = model.forma_pagamento_id;
                    command.Parameters.Add("@local_pagamento_id", SqlDbType.Int).Value = model.local_pagamento_id;

                    command.Parameters.Add("@conta_bancaria_id", SqlDbType.Int).Value = model.conta_bancaria_id;
                    command.Parameters.Add("@valor_pago", SqlDbType.Decimal).Value = model.valor_pago;
                    command.Parameters.Add("@valor_atual", SqlDbType.Decimal).Value = model.valor_atual;
                    command.Parameters.Add("@valor_juros", SqlDbType.Decimal).Value = model.valor_juros;

                    command.Parameters.Add("@valor_desconto", SqlDbType.Decimal).Value = model.valor_desconto;
                    command.Parameters.Add("@data_pagamento", SqlDbType.DateTime).Value = model.data_pagamento;
                    command.Parameters.Add("@conta_pagar_receber_id", SqlDbType.Int).Value = model.conta_pagar_receber_id;
                    command.Parameters.Add("@pagamento_id", SqlDbType.Int).Value = model.pagamento_id;
                    command.Parameters.Add("@data_hora_baixa", SqlDbType.DateTime).Value = model.data_hora_baixa;
                    command.Parameters.Add("@usuario_baixa_id", SqlDbType.Int).Value = model.usuario_baixa_id;



                    if (tran != null)
                    {
                        command.Transaction = tran;
                    }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Attaches one row to a document by overwriting data_pagamento, forma_pagamento_id,
        /// observacao, nf_entrada_id, nf_saida_id and pagamento_id from the model. All three links
        /// are written on every call, so the model must carry every value the row should keep, not
        /// only the one that changes.
        /// </summary>
        public void pagaChequeTerceiro(ContaPagarReceber model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = " UPDATE conta_pagar_receber "
                                        + " SET "
                                        + " data_pagamento = @data_pagamento , "
                                        + " forma_pagamento_id = @forma_pagamento_id , "
                                        +" nf_entrada_id = @nf_entrada_id , "
                                        +" nf_saida_id = @nf_saida_id , "
                                        + "pagamento_id = @pagamento_id , "
                                        + " observacao = @observacao "
                                       + " WHERE conta_pagar_receber_id = @conta_pagar_receber_id";

                    command.Parameters.Add("@data_pagamento", SqlDbType.DateTime).Value = model.data_pagamento;
                    command.Parameters.Add("@forma_pagamento_id", SqlDbType.Int).Value = model.forma_pagamento_id;

                    command.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;

                    command.Parameters.Add("@nf_entrada_id", SqlDbType.Int).Value = model.nf_entrada_id;
                    command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = model.nf_saida_id;
                    command.Parameters.Add("@pagamento_id", SqlDbType.Int).Value = model.pagamento_id;



                    command.Parameters.Add("@conta_pagar_receber_id", SqlDbType.Int).Value = model.conta_pagar_receber_id;

                    if (tran != null)
                    {
                        command.Transaction = tran;
                    }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Settles one row with payment date, valor_pago, bank account, local_pagamento_id,
        /// pagamento_id, forma_pagamento_id and observacao. Unlike efetuarPagamento, it leaves
        /// valor_juros, valor_desconto and the baixa columns unchanged.
        /// </summary>
        public void compensarCheque(ContaPagarReceber model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = " UPDATE conta_pagar_receber "
                                        + " SET "
                                        + "  data_pagamento = @data_pagamento , "
                                         + " valor_pago = @valor_pago,  "
                                        + "  conta_bancaria_id = @conta_bancaria_id,"
                                        + " local_pagamento_id = @local_pagamento_id , "
                                        + "  pagamento_id = @pagamento_id , "
                                        + " forma_pagamento_id = @forma_pagamento_id,"
                                        + " observacao = @observacao " 
                                       + " WHERE conta_pagar_receber_id = @conta_pagar_receber_id";

                    command.Parameters.Add("@forma_pagamento_id", SqlDbType.Int).Value = model.forma_pagamento_id;
                    command.Parameters.Add("@local_pagamento_id", SqlDbType.Int).Value = model.local_pagamento_id;

                    command.Parameters.Add("@conta_bancaria_id", SqlDbType.Int).Value = model.conta_bancaria_id;
                    command.Parameters.Add("@valor_pago", SqlDbType.Decimal).Value = model.valor_pago;
                   
                    command.Parameters.Add("@data_pagamento", SqlDbType.DateTime).Value = model.data_pagamento;
                   
                    command.Parameters.Add("@pagamento_id", SqlDbType.Int).Value = model.pagamento_id;

                    command.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;
                    command.Parameters.Add("@conta_pagar_receber_id", SqlDbType.Int).Value = model.conta_pagar_receber_id;


                    if (tran != null)
                    {
                        command.Transaction = tran;
                    }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Instance counterpart of estornoPagamento. The SET list is the same, it is keyed by
        /// model.conta_pagar_receber_id, and no other field of the model is read.
        /// </summary>
        public void estornarCheque(ContaPagarReceber model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = " UPDATE conta_pagar_receber "
                                        + " SET "
                                        + "  data_pagamento = null , "
                                        + "  valor_pago = 0,  "
                                        + "  valor_juros = 0 , "
                                        + "  valor_desconto = 0 , "
                                        + "  conta_bancaria_id = 0,"
                                        + " local_pagamento_id = 0 , "
                                        + "  pagamento_id = 0 , "
                                        + " forma_pagamento_id = 0"



                                       + "   WHERE conta_pagar_receber_id = @conta_pagar_receber_id";
                    command.Parameters.Add("@conta_pagar_receber_id", SqlDbType.Int).Value = model.conta_pagar_receber_id;

                    if (tran != null)
                    {
                        command.Transaction = tran;
                    }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Rewrites data_vencimento, numero_documento, observacao, valor_documento and valor of one
        /// row. A missing due date is stored as NULL through the HasValue branch.
        /// </summary>
        public void AtualizarFaturas(ContaPagarReceber model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = " UPDATE conta_pagar_receber "
                                        + " SET "
                                        + "  data_vencimento = @data_vencimento,"
                                        + "  numero_documento = @numero_documento,"
                                        + "  observacao = @observacao,"
                                        + "  valor_documento = @valor_documento, "
                                        + "  valor = @valor "
                                       + "   WHERE conta_pagar_receber_id = @conta_pagar_receber_id";
                    if (model.data_vencimento.HasValue)
                    {
                        command.Parameters.Add("@data_vencimento", SqlDbType.DateTime).Value = model.data_vencimento;
                    }
                    else
                    {
                        command.Parameters.Add("@data_vencimento", SqlDbType.DateTime).Value = DBNull.Value;
                    }

                    command.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;
                    command.Parameters.Add("@numero_documento", SqlDbType.NVarChar).Value = model.numero_documento;
                    command.Parameters.Add("@valor_documento", SqlDbType.Decimal).Value = model.valor_documento;
                    command.Parameters.Add("@valor", SqlDbType.Decimal).Value = model.valor;
                    command.Parameters.Add("@conta_pagar_receber_id", SqlDbType.Int).Value = model.conta_pagar_receber_id;


                    if (tran != null)
                    {
                        command.Transaction = tran;
                    }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Changes only observacao, valor_documento and valor, leaving the due date and document
        /// number as they are.
        /// </summary>
        public void AtualizarFaturasDevolucao(ContaPagarReceber model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = " UPDATE conta_pagar_receber "
                                        + " SET "
                                        + "  observacao = @observacao,"
                                        + "  valor_documento = @valor_documento, "
                                        + "  valor = @valor "
                                       + "   WHERE conta_pagar_receber_id = @conta_pagar_receber_id";

                  
                    command.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;
                    command.Parameters.Add("@valor_documento", SqlDbType.Decimal).Value = model.valor_documento;
                    command.Parameters.Add("@valor", SqlDbType.Decimal).Value = model.valor;
                    command.Parameters.Add("@conta_pagar_receber_id", SqlDbType.Int).Value = model.conta_pagar_receber_id;


                    if (tran != null)
                    {
                        command.Transaction = tran;
                    }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Writes observacao and the two amounts like AtualizarFaturasDevolucao, and also clears
        /// the stamp left by efetuarBaixa or efetuarBaixaDevolucao: terminal_id and
        /// usuario_baixa_id become 0 and data_hora_baixa becomes NULL. data_pagamento is not in the
        /// SET list and keeps its value.
        /// </summary>
        public void EstornarFaturasDevolucao(ContaPagarReceber model, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = " UPDATE conta_pagar_receber "
                                        + " SET "
                                        + "  observacao = @observacao,"
                                        + "  valor_documento = @valor_documento, "
                                        + "  valor = @valor, "
                                        + "  terminal_id = 0 ,"
                                        + "  usuario_baixa_id = 0,"
                                        + "  data_hora_baixa = null "
                                       + "   WHERE conta_pagar_receber_id = @conta_pagar_receber_id";


                    command.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;
                    command.Parameters.Add("@valor_documento", SqlDbType.Decimal).Value = model.valor_documento;
                    command.Parameters.Add("@valor", SqlDbType.Decimal).Value = model.valor;
                    command.Parameters.Add("@conta_pagar_receber_id", SqlDbType.Int).Value = model.conta_pagar_receber_id;


                    if (tran != null)
                    {
                        command.Transaction = tran;
                    }

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Overwrites most columns of one row from the model and, when Rateio is given, updates
        /// that account's rateio rows. Columns outside the SET list keep their stored values. These
        /// include receber_pagar, pagamento_id, forma_pagamento_id, conta_pagar_receber_filha_id,
        /// valor_atual, conta_emitente, empresa_id, conhecimento_frete_id, situacao, and the baixa
        /// and boleto columns.
        /// </summary>
        public void AtualizarRegistro(ContaPagarReceber model, ContaPagarReceberRateio Rateio, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = " UPDATE conta_pagar_receber "
                                        + " SET "
                                        + "  tipo = @tipo,"
                                        + " pessoa_id = @pessoa_id,"
                                        + " plano_conta_id = @plano_conta_id,"
                                        + " centro_receita_id = @centro_receita_id,"
                                        + " valor_atualizado = @valor_atualizado,"
                                        + " departamento_id = @departamento_id,"
                                        + " tipo_documento_id = @tipo_documento_id,"
                                        + " nf_entrada_id = @nf_entrada_id,"
                                        + " nf_saida_id = @nf_saida_id,"
                                        + " data_lancamento = @data_lancamento ,"
                                        + "  data_emissao = @data_emissao ,"
                                        + "  data_vencimento = @data_vencimento ,"
                                        + "  data_pagamento = @data_pagamento ,"
                                        + "  data_devolucao = @data_devolucao ,"
                                        + "  numero_documento = @numero_documento ,"
                                        + "  valor_nota = @valor_nota ,"
                                        + "  valor_documento = @valor_documento ,"
                                        + "  valor = @valor ,"
                                        + "  valor_desconto = @valor_desconto ,"
                                        + "  valor_juros = @valor_juros ,"
                                        + "  valor_pago = @valor_pago ,"
                                        + "  conta_bancaria_id = @conta_bancaria_id,"
                                        + " agencia = @agencia ,"
                                        + "  banco_id = @banco_id ,"
                                        + "  emitente_id = @emitente_id ,"
                                        + "  local_pagamento_id = @local_pagamento_id ,"
                                        + "  observacao = @observacao ,"
                                        + "  conciliado = @conciliado ,"
                                        + "  cheque_devolvido = @cheque_devolvido , "
                                        + " sincronizado = @sincronizado,"
                                        + " alinea = @alinea "
                                       + "   WHERE conta_pagar_receber_id = @conta_pagar_receber_id";
                    command.Parameters.Add("@sincronizado", SqlDbType.NVarChar).Value = model.sincronizado;
                    command.Parameters.Add("@tipo", SqlDbType.NVarChar).Value = model.tipo;
                    command.Parameters.Add("@pessoa_id", SqlDbType.Int).Value = model.pessoa_id;
                    command.Parameters.Add("@plano_conta_id", SqlDbType.Int).Value = model.plano_conta_id;
                    command.Parameters.Add("@centro_receita_id", SqlDbType.Int).Value = model.centro_receita_id;
                    command.Parameters.Add("@valor_atualizado", SqlDbType.Decimal).Value = model.valor_atualizado;
                    command.Parameters.Add("@departamento_id", SqlDbType.Int).Value = model.departamento_id;
                    command.Parameters.Add("@tipo_documento_id", SqlDbType.Int).Value = model.tipo_documento_id;
                    command.Parameters.Add("@nf_entrada_id", SqlDbType.Int).Value = model.nf_entrada_id;
                    command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = model.nf_saida_id;
                    // Same DBNull handling as in InserirRegistro. An empty date on the model
                    // clears the stored date instead of leaving it unchanged, so the model must
                    // hold every date the row should keep.
                    if (model.data_lancamento.HasValue)
                    {
                        command.Parameters.Add("@data_lancamento", SqlDbType.DateTime).Value = model.data_lancamento;
                    }
                    else
                    {
                        command.Parameters.Add("@data_lancamento", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    if (model.data_emissao.HasValue)
                    {
                        command.Parameters.Add("@data_emissao", SqlDbType.DateTime).Value = model.data_emissao;
                    }
                    else
                    {
                        command.Parameters.Add("@data_emissao", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    if (model.data_vencimento.HasValue)
                    {
                        command.Parameters.Add("@data_vencimento", SqlDbType.DateTime).Value = model.data_vencimento;
                    }
                    else
                    {
                        command.Parameters.Add("@data_vencimento", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    if (model.data_pagamento.HasValue)
                    {
                        command.Parameters.Add("@data_pagamento", SqlDbType.DateTime).Value = model.data_pagamento;
                    }
                    else
                    {
                        command.Parameters.Add("@data_pagamento", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    if (model.data_devolucao.HasValue)
                    {
                        command.Parameters.Add("@data_devolucao", SqlDbType.DateTime).Value = model.data_devolucao;
                    }
                    else
                    {
                        command.Parameters.Add("@data_devolucao", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    command.Parameters.Add("@numero_documento", SqlDbType.NVarChar).Value = model.numero_documento;
                    command.Parameters.Add("@valor_nota", SqlDbType.Decimal).Value = model.valor_nota;
                    command.Parameters.Add("@valor_documento", SqlDbType.Decimal).Value = model.valor_documento;
                    command.Parameters.Add("@valor", SqlDbType.Decimal).Value = model.valor;
                    command.Parameters.Add("@valor_desconto", SqlDbType.Decimal).Value = model.valor_desconto;
                    command.Parameters.Add("@valor_juros", SqlDbType.Decimal).Value = model.valor_juros;
                    command.Parameters.Add("@valor_pago", SqlDbType.Decimal).Value = model.valor_pago;
                    command.Parameters.Add("@conta_bancaria_id", SqlDbType.Int).Value = model.conta_bancaria_id;
                    command.Parameters.Add("@agencia", SqlDbType.NVarChar).Value = model.agencia;
                    command.Parameters.Add("@banco_id", SqlDbType.Int).Value = model.banco_id;
                    command.Parameters.Add("@emitente_id", SqlDbType.Int).Value = model.emitente_id;
                    command.Parameters.Add("@local_pagamento_id", SqlDbType.Int).Value = model.local_pagamento_id;
                    command.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;
                    command.Parameters.Add("@conciliado", SqlDbType.NVarChar).Value = model.conciliado;
                    command.Parameters.Add("@cheque_devolvido", SqlDbType.NVarChar).Value = model.cheque_devolvido;
                    command.Parameters.Add("@alinea", SqlDbType.NVarChar).Value = model.alinea;

                    command.Parameters.Add("@conta_pagar_receber_id", SqlDbType.Int).Value = model.conta_pagar_receber_id;




                    if (tran != null)
                    {
                        command.Transaction = tran;
                    }

                    command.ExecuteNonQuery();
                }


                // Sets centro_custo_id on every rateio row of the account and leaves percentual
                // alone. If the account has no rateio row, the UPDATE affects nothing and raises
                // no error, so this call never creates one.
                if (Rateio != null)
                {
                    using (SqlCommand command = _connection.CreateCommand())
                    {
                        command.CommandType = CommandType.Text;

                        command.CommandText = " UPDATE conta_pagar_receber_rateio "
                                        + " SET "

                                        + " centro_custo_id = @centro_custo_id "

                                       + "   WHERE conta_pagar_receber_id = @conta_pagar_receber_id";
                        command.Parameters.Add("@conta_pagar_receber_id", SqlDbType.Int).Value = model.conta_pagar_receber_id;
                        command.Parameters.Add("@centro_custo_id", SqlDbType.Int).Value = Rateio.IdCentroCusto;



                        if (tran != null)
                        {
                            command.Transaction = tran;
                        }

                        command.ExecuteNonQuery();
                    }
                }







            }


            catch (Exception ex)
            {
                // Same reporting as in InserirRegistro before the exception is rethrown. Any
                // update already executed stays pending on tran.
                MsgErroException.GeraMsgException("Metodo : ContaPagarReceberDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Edits valor_atualizado, data_vencimento, valor_documento, tipo_documento_id, observacao,
        /// plano_conta_id, centro_receita_id, numero_documento, valor and the two boleto flags of
        /// one row. It then applies the same rateio update as AtualizarRegistro. Person, payment
        /// and invoice links are not touched.
        /// </summary>
        public void EditarRegistro(ContaPagarReceber model, DAO.ContaPagarReceberRateio Rateio, SqlTransaction tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = " UPDATE conta_pagar_receber "
                                        + " SET "

                                        + " valor_atualizado = @valor_atualizado,"
                                        + "  data_vencimento = @data_vencimento ,"

                                        + "  valor_documento = @valor_documento ,"

                                        + "  tipo_documento_id = @tipo_documento_id ,"
                                        + "  observacao = @observacao ,"
                                        + " plano_conta_id = @plano_conta_id ,"
                                        + " boleto_impresso = @boleto_impresso ,"
                                        + " centro_receita_id = @centro_receita_id ,"
                                        + " numero_documento = @numero_documento ,"
                                        + " boleto_enviado = @boleto_enviado ,"
                                        + "  valor = @valor "
                                       + "   WHERE conta_pagar_receber_id = @conta_pagar_receber_id";
                    command.Parameters.Add("@centro_receita_id", SqlDbType.Int).Value = model.centro_receita_id;
                    command.Parameters.Add("@numero_documento", SqlDbType.NVarChar).Value = model.numero_documento;
                    command.Parameters.Add("@tipo_documento_id", SqlDbType.Int).Value = model.tipo_documento_id;
                    command.Parameters.Add("@plano_conta_id", SqlDbType.Int).Value = model.plano_conta_id;
                    command.Parameters.Add("@observacao", SqlDbType.NVarChar).Value = model.observacao;
                    // The boleto flags are written from the model, so values that are stale
                    // overwrite what AtualizaSituacaoImpressao or AtualizaSituacaoEnvio set, and
                    // null fails as a missing parameter. A model loaded with LocalizarRegistro
                    // carries them, defaulting to 'N' when the column is NULL.
                    command.Parameters.Add("@boleto_enviado", SqlDbType.NVarChar).Value = model.boleto_enviado;
                    command.Parameters.Add("@boleto_impresso", SqlDbType.NVarChar).Value = model.boleto_impresso;
                    command.Parameters.Add("@valor_atualizado", SqlDbType.Decimal).Value = model.valor_atualizado;
                    if (model.data_vencimento.HasValue)
                    {
                        command.Parameters.Add("@data_vencimento", SqlDbType.DateTime).Value = model.data_vencimento;
                    }
                    else
                    {
                        command.Parameters.Add("@data_vencimento", SqlDbType.DateTime).Value = DBNull.Value;
                    }
                    command.Parameters.Add("@valor_documento", SqlDbType.Decimal).Value = model.valor_documento;
                    command.Parameters.Add("@valor", SqlDbType.Decimal).Value = model.valor;


                    command.Parameters.Add("@conta_pagar_receber_id", SqlDbType.Int).Value = model.conta_pagar_receber_id;

                    if (tran != null)
                    {
                        command.Transaction = tran;
                    }

                    command.ExecuteNonQuery();
                }


                if (Rateio != null)
                {
                    using (SqlCommand command = _connection.CreateCommand())
                    {
                        command.CommandType = CommandType.Text;

                        command.CommandText = " UPDATE conta_pagar_receber_rateio "
                                        + " SET "

                                        + " centro_custo_id = @centro_custo_id "

                                       + "   WHERE conta_pagar_receber_id = @conta_pagar_receber_id";
                        command.Parameters.Add("@conta_pagar_receber_id", SqlDbType.Int).Value = model.conta_pagar_receber_id;
                        command.Parameters.Add("@centro_custo_id", SqlDbType.Int).Value = Rateio.IdCentroCusto;



                        if (tran != null)
                        {
                            command.Transaction = tran;
                        }

                        command.ExecuteNonQuery();
                    }
                }







            }


            catch (Exception ex)
            {
                MsgErroException.GeraMsgException("Metodo : ContaPagarReceberDAO.AtualizarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
        }





        /// <summary>
        /// Deletes every row with one nf_saida_id and returns true when at least one row was
        /// removed. An IdNfSaida of 0 or less returns false without running the DELETE, which keeps
        /// rows stored with nf_saida_id 0 out of reach. For example, an nf_saida_id with four rows
        /// gives true and removes all four, and a second call then gives false.
        /// </summary>
        public bool EstornaLancamento(int IdNfSaida, SqlTransaction Tran)
        {
            bool _ret = false;

            try
            {
                using (SqlCommand Command = _connection.CreateCommand())
                {
                    Command.CommandType = CommandType.Text;
                    Command.CommandText = "DELETE FROM conta_pagar_receber "
                                            + " WHERE nf_saida_id=@nf_saida_id";

                    Command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNfSaida;

                    if (IdNfSaida > 0)
                    {
                        if (Tran != null)
                        {
                            Command.Transaction = Tran;
                        }

                        if (Command.ExecuteNonQuery() > 0)
                        {
                            _ret = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return _ret;
        }


        /// <summary>
        /// Cancela ou Ativa a conta NF-eX
        /// </summary>
        /// <param name="IdNfSaida"></param>
        /// <param name="Situacao"></param>
        /// <param name="Tran"></param>
        /// <returns></returns>
        public bool CancelarAtivarConta(int IdNfSaida, String Situacao, SqlTransaction Tran)
        {
            // Sets situacao to the given text on every row with one nf_saida_id. Returns true when
            // at least one row was updated. Returns false when no row matches, and also when
            // IdNfSaida is 0 or less, in which case nothing runs.
            bool _ret = false;

            try
            {
                using (SqlCommand Command = _connection.CreateCommand())
                {
                    Command.CommandType = CommandType.Text;
                    Command.CommandText = "UPDATE conta_pagar_receber "
                                        + " SET situacao = @situacao"
                                        + " WHERE nf_saida_id=@nf_saida_id";

                    Command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNfSaida;
                    Command.Parameters.Add("@situacao", SqlDbType.NVarChar).Value = Situacao;

                    if (IdNfSaida > 0)
                    {
                        if (Tran != null)
                        {
                            Command.Transaction = Tran;
                        }

                        if (Command.ExecuteNonQuery() > 0)
                        {
                            _ret = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return _ret;
        }


        /// <summary>
        /// Deletes a single row by its key and reports whether it existed. A model with key 0, such
        /// as one never inserted, returns false without running the command.
        /// </summary>
        public bool ExcluirRegistro(ContaPagarReceber model, SqlTransaction tran)
        {
            bool _ret = false;

            try
            {
                using (SqlCommand Command = _connection.CreateCommand())
                {
                    Command.CommandType = CommandType.Text;
                    Command.CommandText = "DELETE FROM conta_pagar_receber WHERE conta_pagar_receber_id=@Id";

                    Command.Parameters.Add("@Id", SqlDbType.Int).Value = model.conta_pagar_receber_id;

                    if (model.conta_pagar_receber_id > 0)
                    {
                        if (tran != null)
                        {
                            Command.Transaction = tran;
                        }

                        if (Command.ExecuteNonQuery() > 0)
                        {
                            _ret = true;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return _ret;
        }


        /// <summary>
        /// Deletes every row whose conta_pagar_receber_filha_id equals
        /// model.conta_pagar_receber_filha_id; the model's own key is not used. With a model
        /// holding filha id 57, all rows carrying 57 in that column are removed, including the
        /// model's own row if it carries 57. A filha id of 0 runs nothing and returns false.
        /// </summary>
        public bool ExcluirFilha(ContaPagarReceber model, SqlTransaction tran)
        {
            bool _ret = false;

            try
            {
                using (SqlCommand Command = _connection.CreateCommand())
                {
                    Command.CommandType = CommandType.Text;
                    Command.CommandText = "DELETE FROM conta_pagar_receber WHERE conta_pagar_receber_filha_id=@Id";

                    Command.Parameters.Add("@Id", SqlDbType.Int).Value = model.conta_pagar_receber_filha_id;

                    if (model.conta_pagar_receber_filha_id > 0)
                    {
                        if (tran != null)
                        {
                            Command.Transaction = tran;
                        }

                        if (Command.ExecuteNonQuery() > 0)
                        {
                            _ret = true;
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return _ret;
        }



        /// <summary>
        /// Loads the first row that carries the given pagamento_id into a new model, or returns
        /// null when none does. Several rows can share a pagamento_id, and the query has no ORDER
        /// BY, so which one comes first is not fixed. No transaction is attached, so the call fails
        /// while the connection has a pending one.
        /// </summary>
        public ContaPagarReceber LocalizarPagamento(int IdPagamento)
        {
            ContaPagarReceber ret = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao
                                            + " WHERE CP.pagamento_id =@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = IdPagamento;

                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {

                            ret = new ContaPagarReceber();

                            // HasRows guarantees that a row exists, so this single Read positions
                            // on it. Any later rows are left unread and discarded when the reader
                            // is disposed.
                            dr.Read();



                            // The key is read by column name and parsed from its text form, while
                            // every other column uses its ordinal in sSqlPadrao.
                            ret.conta_pagar_receber_id = int.Parse(dr["conta_pagar_receber_id"].ToString());
                            ret.tipo = dr.GetString(1);
                            // Plain GetInt32, GetString and GetDecimal throw on a database NULL,
                            // so these columns must be non-NULL in every row. Only columns wrapped
                            // in IsDBNull get a default here: '' for observacao and Emitente, '0'
                            // for codigo_migracao and 'N' for sincronizado.
                            ret.pessoa_id = dr.GetInt32(2);
                            ret.plano_conta_id = dr.GetInt32(3);
                            ret.centro_receita_id = dr.GetInt32(4);
                            ret.departamento_id = dr.GetInt32(5);
                            ret.tipo_documento_id = dr.GetInt32(6);
                            ret.nf_entrada_id = dr.GetInt32(7);
                            ret.nf_saida_id = dr.GetInt32(8);
                            ret.numero_documento = dr.GetString(9);
                            ret.data_lancamento = dr.IsDBNull(10) ? (DateTime?)null : dr.GetDateTime(10);
                            ret.data_emissao = dr.IsDBNull(11) ? (DateTime?)null : dr.GetDateTime(11);
                            ret.data_vencimento = dr.IsDBNull(12) ? (DateTime?)null : dr.GetDateTime(12);
                            ret.valor_nota = dr.GetDecimal(13);
                            ret.valor_documento = dr.GetDecimal(14);
                            ret.valor = dr.GetDecimal(15);
                            ret.valor_atualizado = dr.GetDecimal(16);
                            ret.valor_desconto = dr.GetDecimal(17);
                            ret.valor_juros = dr.GetDecimal(18);
                            ret.valor_pago = dr.GetDecimal(19);
                            ret.data_pagamento = dr.IsDBNull(20) ? (DateTime?)null : dr.GetDateTime(20);
                            ret.data_devolucao = dr.IsDBNull(21) ? (DateTime?)null : dr.GetDateTime(21);
                            ret.conta_bancaria_id = dr.GetInt32(22);
                            ret.agencia = dr.GetString(23);
                            ret.banco_id = dr.GetInt32(24);
                            ret.emitente_id = dr.GetInt32(25);
                            ret.local_pagamento_id = dr.GetInt32(26);
                            ret.observacao = dr.IsDBNull(27) ? "" : dr.GetString(27);
                            ret.conciliado = dr.GetString(28);
                            ret.cheque_devolvido = dr.GetString(29);
                            ret.alinea = dr.GetString(30);
                            ret.situacao = dr.GetString(31);
                            ret.receber_pagar = dr.GetString(32);
                            ret.pagamento_id = dr.GetInt32(33);
                            ret.forma_pagamento_id = dr.GetInt32(34);
                            // NomePessoa is read without a NULL check here, while
                            // LocalizarRegistro guards the same ordinal.
                            ret.NomePessoa = dr.GetString(35);
                            ret.conta_pagar_receber_filha_id = dr.GetInt32(36);

                            ret.valor_atual = dr.GetDecimal(37);

                            ret.conta_emitente = dr.GetString(38);

                            ret.Emitente = dr.IsDBNull(39) ? "" : dr.GetString(39);

                            ret.codigo_migracao = dr.IsDBNull(40) ? "0" : dr.GetString(40);

                            // Reading stops at ordinal 41, so empresa_id and the baixa and boleto
                            // columns keep the model's defaults. LocalizarRegistro reads those
                            // columns.
                            ret.sincronizado = dr.IsDBNull(41) ? "N" : dr.GetString(41);

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return ret;
        }

        /// <summary>
        /// Valida se já existe um cheque cadastrado com numero, conta e agencia iguais
        /// </summary>
        /// <param name="numeroCheque"></param>
        /// <returns></returns>
        public Boolean ValidarCheque(String numeroCheque, String contaBancaria, String Agencia)
        {
            // Returns true when some row already has this numero_documento, conta_emitente and
            // agencia, and false otherwise. The three values are compared as stored text, so
            // '00123' and '123' count as different numbers.
            String sSql = "SELECT conta_pagar_receber_id from conta_pagar_receber where numero_documento=@numeroCheque and conta_emitente=@contaBancaria and agencia=@Agencia";
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = CommandType.Text;
                    command.CommandText = sSql;
                    command.Parameters.Add("@numeroCheque", SqlDbType.NVarChar).Value = numeroCheque;
                    command.Parameters.Add("@contaBancaria", SqlDbType.NVarChar).Value = contaBancaria;
                    command.Parameters.Add("@Agencia", SqlDbType.NVarChar).Value = Agencia;
                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            dr.Read();
                            return true;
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
        /// Returns false as soon as any row with this nf_entrada_id has a data_pagamento. Returns
        /// true when none does, including when the id has no rows at all. For example, three rows
        /// of which one is paid give false, and three unpaid rows give true.
        /// </summary>
        public Boolean VerificaBoletoFechado(int IdNfEntrada)
        {
            // TOP 1 ends the search at the first paid row, since only whether such a row exists
            // matters.
            String sSql = " SELECT TOP 1 nf_entrada_id "
                        + " FROM conta_pagar_receber(NOLOCK) "
                        + "  WHERE nf_entrada_id = @nf_entrada_id "
                       + "  AND data_pagamento IS NOT NULL ";
            

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = CommandType.Text;
                    command.CommandText = sSql;
                    command.Parameters.Add("@nf_entrada_id", SqlDbType.Int).Value = IdNfEntrada;
                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return true;
        }



        /// <summary>
        /// Same test as VerificaBoletoFechado, keyed by nf_saida_id: false when any matching row
        /// has a payment date, true otherwise or when there are no rows.
        /// </summary>
        public Boolean VerificaBoletoFechadoSaida(int IdNfSaida)
        {
            String sSql = " SELECT TOP 1 nf_saida_id "
                        + " FROM conta_pagar_receber(NOLOCK) "
                        + "  WHERE nf_saida_id = @nf_saida_id "
                       + "  AND data_pagamento IS NOT NULL ";
            

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = CommandType.Text;
                    command.CommandText = sSql;
                    command.Parameters.Add("@nf_saida_id", SqlDbType.Int).Value = IdNfSaida;
                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            return false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return true;
        }






        /// <summary>
        /// Loads one row by key with every column of sSqlPadrao. The caller's transaction is used
        /// when given, so the row reflects what that transaction has written. Returns null when no
        /// row has the key, and also when the row's person or emitente is missing from pessoa,
        /// because of the inner joins.
        /// </summary>
        public ContaPagarReceber LocalizarRegistro(int IdContaPagarReceber, SqlTransaction tran)
        {
            ContaPagarReceber ret = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = CommandType.Text;
                    command.CommandText = sSqlPadrao
                                             + " WHERE conta_pagar_receber_id=@Id";
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = IdContaPagarReceber;
                    // Needed for the read to run while tran is pending on the connection, and for
                    // it to see rows inserted or changed earlier on that transaction.
                    if (tran != null)
                    {
                        command.Transaction = tran;
                    }

                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            ret = new ContaPagarReceber();
                            dr.Read();

                            ret.conta_pagar_receber_id = int.Parse(dr["conta_pagar_receber_id"].ToString());
                            ret.tipo = dr.GetString(1);
                            ret.pessoa_id = dr.GetInt32(2);
                            ret.plano_conta_id = dr.GetInt32(3);
                            ret.centro_receita_id = dr.GetInt32(4);
                            ret.departamento_id = dr.GetInt32(5);
                            ret.tipo_documento_id = dr.GetInt32(6);
                            ret.nf_entrada_id = dr.GetInt32(7);
                            ret.nf_saida_id = dr.GetInt32(8);
                            ret.numero_documento = dr.GetString(9);
                            ret.data_lancamento = dr.IsDBNull(10) ? (DateTime?)null : dr.GetDateTime(10);
                            ret.data_emissao = dr.IsDBNull(11) ? (DateTime?)null : dr.GetDateTime(11);
                            ret.data_vencimento = dr.IsDBNull(12) ? (DateTime?)null : dr.GetDateTime(12);
                            ret.valor_nota = dr.GetDecimal(13);
                            ret.valor_documento = dr.GetDecimal(14);
                            ret.valor = dr.GetDecimal(15);
                            ret.valor_atualizado = dr.GetDecimal(16);
                            ret.valor_desconto = dr.GetDecimal(17);
                            ret.valor_juros = dr.GetDecimal(18);
                            ret.valor_pago = dr.GetDecimal(19);
                            ret.data_pagamento = dr.IsDBNull(20) ? (DateTime?)null : dr.GetDateTime(20);
                            ret.data_devolucao = dr.IsDBNull(21) ? (DateTime?)null : dr.GetDateTime(21);
                            ret.conta_bancaria_id = dr.GetInt32(22);
                            ret.agencia = dr.GetString(23);
                            ret.banco_id = dr.GetInt32(24);
                            ret.emitente_id = dr.GetInt32(25);
                            ret.local_pagamento_id = dr.GetInt32(26);
                            ret.observacao = dr.IsDBNull(27) ? "" : dr.GetString(27);
                            ret.conciliado = dr.GetString(28);
                            ret.cheque_devolvido = dr.GetString(29);
                            ret.alinea = dr.GetString(30);
                            ret.situacao = dr.GetString(31);
                            ret.receber_pagar = dr.GetString(32);
                            ret.pagamento_id = dr.GetInt32(33);
                            ret.forma_pagamento_id = dr.GetInt32(34);
                            // NomePessoa falls back to '' on NULL here. conta_emitente at ordinal
                            // 38 is still read without a check and must be non-NULL.
                            ret.NomePessoa = dr.IsDBNull(35) ? "" : dr.GetString(35);
                            ret.conta_pagar_receber_filha_id = dr.GetInt32(36);

                            ret.valor_atual = dr.GetDecimal(37);

                            ret.conta_emitente = dr.GetString(38);

                            ret.Emitente = dr.IsDBNull(39) ? "" : dr.GetString(39);

                            ret.codigo_migracao = dr.IsDBNull(40) ? "0" : dr.GetString(40);

                            ret.sincronizado = dr.IsDBNull(41) ? "N" : dr.GetString(41);

                            // Ordinal 42, empresa_id, is skipped, and reading resumes at 43 with
                            // data_hora_baixa. usuario_baixa_id must be non-NULL, while the two
                            // boleto flags default to 'N'.
                            ret.data_hora_baixa = dr.IsDBNull(43) ? (DateTime?)null : dr.GetDateTime(43);
                            ret.usuario_baixa_id = dr.GetInt32(44);


                            ret.boleto_impresso = dr.IsDBNull(45) ? "N" : dr.GetString(45);
                            ret.boleto_enviado = dr.IsDBNull(46) ? "N" : dr.GetString(46);

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return ret;
        }

        /// <summary>
        /// Lists the rows of one document: 'E' by nf_entrada_id, and 'S' by nf_saida_id ordered by
        /// due date. Only numero_documento, data_vencimento, valor_nota and valor_documento are
        /// filled. Any other Tipo leaves CommandText empty, and the first step of enumeration
        /// throws.
        /// </summary>
        public IEnumerable<ContaPagarReceber> FaturaNfe(int IdNotaFiscal, String Tipo)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {

                command.CommandType = CommandType.Text;
                if (Tipo == "E")
                {
                    command.CommandText = sSqlPadrao
                                            + " WHERE nf_entrada_id=@Id ";
                }
                else if (Tipo == "S")
                {
                    command.CommandText = sSqlPadrao
                        + " WHERE nf_saida_id=@Id ORDER BY CP.data_vencimento ";
                }


                command.Parameters.Add("@Id", SqlDbType.Int).Value = IdNotaFiscal;

                // As an iterator, the method runs nothing until the caller enumerates, so query
                // errors surface at the caller's foreach rather than at the call. The open reader
                // keeps the connection busy until enumeration ends or the enumerator is disposed.
                // No Transaction is set, so the command fails while the connection has a pending
                // local transaction.
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {

                        ContaPagarReceber ret = new ContaPagarReceber();

                        ret.numero_documento = reader.GetString(9);
                        ret.data_vencimento = reader.IsDBNull(12) ? (DateTime?)null : reader.GetDateTime(12);
                        ret.valor_nota = reader.GetDecimal(13);
                        ret.valor_documento = reader.GetDecimal(14);

                        yield return ret;

                    }
                }
            }
        }


        /// <summary>
        /// Yields the 'CHR' rows that already have a data_pagamento for a document: 'E' by
        /// nf_entrada_id, 'S' by nf_saida_id and 'P' by pagamento_id, so IdNotaFiscal holds a
        /// payment id in the 'P' case. Each row becomes a ChequeTerceiro with the key, number,
        /// emitente name, due date and valor.
        /// </summary>
        public IEnumerable<ChequeTerceiro> ChequeTerceiro(int IdNotaFiscal, String Tipo)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {

                command.CommandType = CommandType.Text;
                if (Tipo == "E")
                {
                    command.CommandText = sSqlPadrao+ " WHERE nf_entrada_id=@Id and tipo = 'CHR' and data_pagamento is not null ";
                }
                else if (Tipo == "S")
                {
                    command.CommandText = sSqlPadrao + " WHERE nf_saida_id=@Id and tipo = 'CHR' and data_pagamento is not null ";
                }
                else if (Tipo == "P")
                {
                    command.CommandText = sSqlPadrao + " WHERE CP.pagamento_id=@Id and CP.tipo = 'CHR' and CP.data_pagamento is not null ";
                }

                command.Parameters.Add("@Id", SqlDbType.Int).Value = IdNotaFiscal;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {

                        // Vencimento uses GetDateTime without an IsDBNull check. A matching row
                        // with a NULL due date therefore throws mid-enumeration, after earlier
                        // items have already been yielded.
                        yield return new ChequeTerceiro
                        {
                            IdCheque = int.Parse(reader["conta_pagar_receber_id"].ToString()),
                            Numero = reader.GetString(9),
                            Emitente = reader.GetString(39),

                            Vencimento = reader.GetDateTime(12),
                            Valor = reader.GetDecimal(15)

                        };

                    }
                }
            }
        }

        /// <summary>
        /// Yields unpaid rows of a document through its own short query, with the key column and
        /// tipo chosen by Tipo. 'E' uses nf_entrada_id with 'CHE', 'S' nf_saida_id with 'CHR', 'P'
        /// pagamento_id with 'CHE', 'R' pagamento_id with 'CHR', and 'E_S' nf_saida_id with 'CHE'.
        /// </summary>
        public IEnumerable<ChequeProprio> ChequeProprio(int Id, String Tipo)
        {
            // The inner joins to conta_bancaria and departamento drop any row whose
            // conta_bancaria_id or departamento_id has no matching row. Unlike sSqlPadrao, this
            // text uses no NOLOCK hint.
            String cSqlPadrao = " SELECT CR.numero_documento , CR.data_vencimento , CR.valor , CB.conta_bancaria_id , D.departamento_id "
                                + " FROM conta_pagar_receber CR "
                                + " INNER JOIN conta_bancaria CB ON (CB.conta_bancaria_id = CR.conta_bancaria_id)"
                                + " INNER JOIN departamento D ON (D.departamento_id = CR.departamento_id)";
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                if (Tipo == "E")
                {
                    command.CommandText = cSqlPadrao + " WHERE CR.nf_entrada_id=@Id and CR.tipo = 'CHE' and CR.data_pagamento is null ";
                }
                else if (Tipo == "S")
                {
                    command.CommandText = cSqlPadrao + " WHERE CR.nf_saida_id=@Id and CR.tipo = 'CHR' and CR.data_pagamento is null ";
                }
                else if (Tipo == "P")
                {
                    command.CommandText = cSqlPadrao + " WHERE CR.pagamento_id=@Id and CR.tipo = 'CHE' and CR.data_pagamento is null ";
                }
                else if (Tipo == "R")
                {
                    command.CommandText = cSqlPadrao + " WHERE CR.pagamento_id=@Id and CR.tipo = 'CHR' and CR.data_pagamento is null ";
                }
                else if (Tipo == "E_S")
                {
                    command.CommandText = cSqlPadrao + " WHERE CR.nf_saida_id=@Id and CR.tipo = 'CHE' and CR.data_pagamento is null ";
                }

                command.Parameters.Add("@Id", SqlDbType.Int).Value = Id;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {

                        // Ordinals follow cSqlPadrao: 0 number, 1 due date, 2 valor, 3
                        // conta_bancaria_id and 4 departamento_id. The initializer lists 4 before
                        // 3, but each property reads the column meant for it. Due date and number
                        // must be non-NULL.
                        yield return new ChequeProprio
                        {
                            Numero = reader.GetString(0),

                            Vencimento = reader.GetDateTime(1),
                           
                            Valor = reader.GetDecimal(2),
                            Departamento=reader.GetInt32(4),
                            ContaBancaria=reader.GetInt32(3)

                        };

                    }
                }
            }
        }

        /// <summary>
        /// Yields a document's rows as ContaPagarReceberFaturas. 'E' gives tipo 'CP' rows by
        /// nf_entrada_id, 'S' gives tipo 'CR' rows by nf_saida_id, 'E_S' gives tipo 'CP' rows by
        /// nf_saida_id, and 'CF' gives all rows of a conhecimento_frete_id. For 'S' and 'E_S', only
        /// rows with conta_pagar_receber_filha_id 0 are returned.
        /// </summary>
        public IEnumerable<ContaPagarReceberFaturas> Faturas(int IdNotaFiscal, String Tipo)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {

                command.CommandType = CommandType.Text;
                if (Tipo == "E")
                {
                    command.CommandText = sSqlPadrao + " WHERE nf_entrada_id=@Id and tipo = 'CP'";
                }
                else if (Tipo == "S")
                {
                    command.CommandText = sSqlPadrao + " WHERE nf_saida_id=@Id and tipo = 'CR' and conta_pagar_receber_filha_id =  0";
                }
                else if (Tipo == "E_S")
                {
                    command.CommandText = sSqlPadrao + " WHERE nf_saida_id=@Id and tipo = 'CP' and conta_pagar_receber_filha_id =  0";
                }
                else if (Tipo == "CF")
                {
                    command.CommandText = sSqlPadrao + " WHERE conhecimento_frete_id=@Id";
                }

                command.Parameters.Add("@Id", SqlDbType.Int).Value = IdNotaFiscal;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {

                        // Copies ordinals 1 to 15 and conta_bancaria_id. The row key and payment
                        // data are not copied, so a result cannot be traced back to its source row
                        // by key.
                        ContaPagarReceberFaturas ret = new ContaPagarReceberFaturas();


                        ret.Tipo = reader.GetString(1);
                        ret.IdPessoa = reader.GetInt32(2);
                        ret.IdplanoConta = reader.GetInt32(3);
                        ret.IdCentroReceita = reader.GetInt32(4);
                        ret.IdDepartamento = reader.GetInt32(5);
                        ret.IdTipoDocumento = reader.GetInt32(6);
                        ret.IdNfEntrada = reader.GetInt32(7);
                        ret.IdNfSaida = reader.GetInt32(8);
                        ret.NumeroDocumento = reader.GetString(9);
                        ret.DataLancamento = reader.IsDBNull(10) ? (DateTime?)null : reader.GetDateTime(10);
                        ret.DataEmissao = reader.IsDBNull(11) ? (DateTime?)null : reader.GetDateTime(11);
                        ret.DataVencimento = reader.IsDBNull(12) ? (DateTime?)null : reader.GetDateTime(12);
                        ret.ValorNota = reader.GetDecimal(13);
                        ret.ValorDocumento = reader.GetDecimal(14);
                        ret.Valor = reader.GetDecimal(15);
                        ret.IdContaBancaria = reader.GetInt32(22);


                        yield return ret;

                    }
                }
            }
        }

        /// <summary>
        /// Counts the rows of one document and sums their valor. An aggregate without GROUP BY
        /// returns exactly one row, so once the query runs the result is never null. With no
        /// matching rows, Parcelas is 0 and, because SUM over nothing is NULL, valor_nota is 0. For
        /// example, rows of 100, 150 and 250 give Parcelas 3 and valor_nota 500. A Tipo other than
        /// 'E' or 'S' leaves CommandText empty and throws.
        /// </summary>
        public ContaPagarReceber LocalizarFatura(int IdNotaFiscal, String Tipo)
        {
            ContaPagarReceber ret = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = CommandType.Text;
                    String cSQL = "SELECT COUNT(*) as parcelas, Sum(valor) as Total FROM conta_pagar_receber (NOLOCK) ";

                    if (Tipo == "E")
                    {
                        command.CommandText = cSQL + " WHERE nf_entrada_id=@Id";
                    }
                    else if (Tipo == "S")
                    {
                        command.CommandText = cSQL + " WHERE nf_saida_id=@Id";
                    }
                    command.Parameters.Add("@Id", SqlDbType.Int).Value = IdNotaFiscal;

                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            ret = new ContaPagarReceber();
                            dr.Read();

                            // The total is stored in valor_nota, not in valor, so callers must
                            // read it from there.
                            ret.Parcelas = !dr.IsDBNull(0) ? dr.GetInt32(0) : 0;
                            ret.valor_nota = !dr.IsDBNull(1) ? dr.GetDecimal(1) : 0;

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return ret;
        }

        /// <summary>
        /// Fetches banco_id, agencia and conta_emitente from the first row with this emitente_id
        /// and conta_emitente, or returns null when there is none. Rows of any tipo or payment
        /// state qualify. With no ORDER BY, if several rows match with different bank data, which
        /// one is returned is not fixed.
        /// </summary>
        public ContaPagarReceber DadosEmitente(int IdEmitente, String ContaEmitente)
        {
            ContaPagarReceber ret = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = CommandType.Text;
                    String cSQL = "  SELECT banco_id , agencia , conta_emitente "
                                    + "  FROM conta_pagar_receber "
                                  + "  WHERE emitente_id = @emitente_id and conta_emitente = @conta_emitente";


                    command.CommandText = cSQL;
                    command.Parameters.Add("@emitente_id", SqlDbType.Int).Value = IdEmitente;
                    command.Parameters.Add("@conta_emitente", SqlDbType.NVarChar).Value = ContaEmitente;

                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            ret = new ContaPagarReceber();
                            dr.Read();

                            ret.banco_id = dr.GetInt32(0);
                            ret.agencia = dr.GetString(1);
                            ret.conta_emitente = dr.GetString(2);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return ret;
        }

        /// <summary>
        /// Fills a DataTable with every sSqlPadrao column for the rows selected by WHERE. The text
        /// is appended directly, so it must begin with a space and contain the keyword, as in "
        /// WHERE CP.pessoa_id = 5", with any values written inline. An empty string returns every
        /// row.
        /// </summary>
        public DataTable getDataTable(String WHERE)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = sSqlPadrao + WHERE;

                try
                {
                    SqlDataAdapter adapter = new SqlDataAdapter(command);
                    DataTable dtb = new DataTable();

                    // Fill opens the connection if it is closed and closes it again afterwards,
                    // and leaves an already open connection open. No transaction is attached, so
                    // the call fails while the connection has a pending one.
                    adapter.Fill(dtb);

                    return dtb;
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Yields a full model for each row selected by cWHERE, reading ordinals 0 to 42 of
        /// sSqlPadrao. An empty string gives every row, and so does null, because concatenating
        /// null adds nothing. Tran is attached when given, so the rows reflect that transaction's
        /// own writes.
        /// </summary>
        public IEnumerable<ContaPagarReceber> TodosRegistros(String cWHERE, SqlTransaction Tran)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {

                command.CommandType = CommandType.Text;
                if (Tran != null)
                {
                    command.Transaction = Tran;
                }
                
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

                        ContaPagarReceber ret = new ContaPagarReceber();

                        ret.conta_pagar_receber_id = int.Parse(reader["conta_pagar_receber_id"].ToString());
                        ret.tipo = reader.GetString(1);
                        ret.pessoa_id = reader.GetInt32(2);
                        ret.plano_conta_id = reader.GetInt32(3);
                        ret.centro_receita_id = reader.GetInt32(4);
                        ret.departamento_id = reader.GetInt32(5);
                        ret.tipo_documento_id = reader.GetInt32(6);
                        ret.nf_entrada_id = reader.GetInt32(7);
                        ret.nf_saida_id = reader.GetInt32(8);
                        ret.numero_documento = reader.GetString(9);
                        ret.data_lancamento = reader.IsDBNull(10) ? (DateTime?)null : reader.GetDateTime(10);
                        ret.data_emissao = reader.IsDBNull(11) ? (DateTime?)null : reader.GetDateTime(11);
                        ret.data_vencimento = reader.IsDBNull(12) ? (DateTime?)null : reader.GetDateTime(12);
                        ret.valor_nota = reader.GetDecimal(13);
                        ret.valor_documento = reader.GetDecimal(14);
                        ret.valor = reader.GetDecimal(15);
                        ret.valor_atualizado = reader.GetDecimal(16);
                        ret.valor_desconto = reader.GetDecimal(17);
                        ret.valor_juros = reader.GetDecimal(18);
                        ret.valor_pago = reader.GetDecimal(19);
                        ret.data_pagamento = reader.IsDBNull(20) ? (DateTime?)null : reader.GetDateTime(20);
                        ret.data_devolucao = reader.IsDBNull(21) ? (DateTime?)null : reader.GetDateTime(21);
                        ret.conta_bancaria_id = reader.GetInt32(22);
                        ret.agencia = reader.GetString(23);
                        ret.banco_id = reader.GetInt32(24);
                        ret.emitente_id = reader.GetInt32(25);
                        ret.local_pagamento_id = reader.GetInt32(26);
                        ret.observacao = reader.IsDBNull(27) ? "" : reader.GetString(27);
                        ret.conciliado = reader.GetString(28);
                        ret.cheque_devolvido = reader.GetString(29);
                        ret.alinea = reader.GetString(30);
                        ret.situacao = reader.GetString(31);
                        ret.receber_pagar = reader.GetString(32);
                        ret.pagamento_id = reader.GetInt32(33);
                        ret.forma_pagamento_id = reader.GetInt32(34);
                        // NomePessoa and ordinals 0 to 37, apart from observacao, are read without
                        // NULL checks. When NULL, conta_emitente and Emitente become '',
                        // codigo_migracao '0', sincronizado 'N' and empresa_id 0.
                        ret.NomePessoa = reader.GetString(35);
                        ret.conta_pagar_receber_filha_id = reader.GetInt32(36);

                        ret.valor_atual = reader.GetDecimal(37);

                        ret.conta_emitente = reader.IsDBNull(38) ? "" : reader.GetString(38);

                        ret.Emitente = reader.IsDBNull(39) ? "" : reader.GetString(39);

                        ret.codigo_migracao = reader.IsDBNull(40) ? "0" : reader.GetString(40);

                        ret.sincronizado = reader.IsDBNull(41) ? "N" : reader.GetString(41);

                        // empresa_id is filled here, but not by LocalizarRegistro or
                        // LocalizarPagamento. The baixa and boleto columns at ordinals 43 to 46
                        // are not read.
                        ret.empresa_id = reader.IsDBNull(42) ? 0 : reader.GetInt32(42);

                        yield return ret;
                    }
                }
            }
        }



        public IEnumerable<ContaPagarReceber> TodosRegistros_Tabela(String cWHERE, SqlTransaction Tran)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {

                command.CommandType = CommandType.Text;
                if (Tran != null)
                {
                    command.Transaction = Tran;
                }
                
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

                        ContaPagarReceber ret = new ContaPagarReceber();

                        ret.conta_pagar_receber_id = int.Parse(reader["conta_pagar_receber_id"].ToString());
                        ret.tipo = reader.GetString(1);
                        ret.pessoa_id = reader.GetInt32(2);
                        ret.plano_conta_id = reader.GetInt32(3);
                        ret.centro_receita_id = reader.GetInt32(4);
                        ret.departamento_id = reader.GetInt32(5);
                        ret.tipo_documento_id = reader.GetInt32(6);
                        ret.nf_entrada_id = reader.GetInt32(7);
                        ret.nf_saida_id = reader.GetInt32(8);
                        ret.numero_documento = reader.GetString(9);
                        ret.data_lancamento = reader.IsDBNull(10) ? (DateTime?)null : reader.GetDateTime(10);
                        ret.data_emissao = reader.IsDBNull(11) ? (DateTime?)null : reader.GetDateTime(11);
                        ret.data_vencimento = reader.IsDBNull(12) ? (DateTime?)null : reader.GetDateTime(12);
                        ret.valor_nota = reader.GetDecimal(13);
                        ret.valor_documento = reader.GetDecimal(14);
                        ret.valor = reader.GetDecimal(15);
                        ret.valor_atualizado = reader.GetDecimal(16);
                        ret.valor_desconto = reader.GetDecimal(17);
                        ret.valor_juros = reader.GetDecimal(18);
                        ret.valor_pago = reader.GetDecimal(19);
                        ret.data_pagamento = reader.IsDBNull(20) ? (DateTime?)null : reader.GetDateTime(20);
                        ret.data_devolucao = reader.IsDBNull(21) ? (DateTime?)null : reader.GetDateTime(21);
                        ret.conta_bancaria_id = reader.GetInt32(22);
                        ret.agencia = reader.GetString(23);
                        ret.banco_id = reader.GetInt32(24);
                        ret.emitente_id = reader.GetInt32(25);
                        ret.local_pagamento_id = reader.GetInt32(26);
                        ret.observacao = reader.IsDBNull(27) ? "" : reader.GetString(27);
                        ret.conciliado = reader.GetString(28);
                        ret.cheque_devolvido = reader.GetString(29);
                        ret.alinea = reader.GetString(30);
                        ret.situacao = reader.GetString(31);
                        ret.receber_pagar = reader.GetString(32);
                        ret.pagamento_id = reader.GetInt32(33);
                        ret.forma_pagamento_id = reader.GetInt32(34);
                        ret.conta_pagar_receber_filha_id = reader.GetInt32(36);

                        ret.valor_atual = reader.GetDecimal(37);

                        ret.conta_emitente = reader.IsDBNull(38) ? "" : reader.GetString(38);

                        yield return ret;
                    }
                }
            }
        }

        /// <summary>
        /// Runs caller-built SQL and maps each row to a ContaPagarReceberTitulo. The SELECT must
        /// expose a column named conta_pagar_receber_id, which is read by name. It must then place
        /// due date, valor, document number, person name, cpf, street, number, bairro, city, state,
        /// cep and email at ordinals 1 to 12. None of these is checked for NULL.
        /// </summary>
        public IEnumerable<ContaPagarReceberTitulo> TitulosSemImpressao(String Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {

                command.CommandType = CommandType.Text;

                command.CommandText = Sql;


                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {

                        yield return new ContaPagarReceberTitulo
                        {
                            conta_pagar_receber_id = int.Parse(reader["conta_pagar_receber_id"].ToString()),

                            data_vencimento = reader.GetDateTime(1),

                            valor = reader.GetDecimal(2),
                            numero_documento = reader.GetString(3),
                            nome_pessoa = reader.GetString(4),
                            cpf = reader.GetString(5),
                            logradouro = reader.GetString(6),
                            numero = reader.GetString(7),
                            bairro = reader.GetString(8),
                            cidade = reader.GetString(9),
                            estado = reader.GetString(10),
                            cep = reader.GetString(11),
                            email = reader.GetString(12),
                        };
                    }
                }
            }
        }




        /// <summary>
        /// Maps caller-built SQL by position: 0 numero_documento, 1 document type name, 2 person
        /// name, 3 data_emissao, 4 due date, 5 valor, 6 valor_pago, 7 payment date, 8 observacao, 9
        /// conta_emitente, 10 bank name, 11 plano_conta_id, 12 plano_conta_nome. NULLs become '', 0
        /// or null. A query that returns fewer columns fails with an out-of-range ordinal instead
        /// of a default.
        /// </summary>
        public IEnumerable<ContaPagarReceber> ContaPagarAnalitico(String Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {

                command.CommandType = CommandType.Text;

                command.CommandText = Sql;


                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {

                        yield return new ContaPagarReceber
                        {
                            numero_documento = !reader.IsDBNull(0) ? reader.GetString(0) : "",
                            nome_tipo_documento = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            nome_pessoa = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            data_emissao = reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3),

                            data_vencimento = reader.IsDBNull(4) ? (DateTime?)null : reader.GetDateTime(4),

                            valor = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,
                            valor_pago = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0,
                            data_pagamento = reader.IsDBNull(7) ? (DateTime?)null : reader.GetDateTime(7),
                            observacao = !reader.IsDBNull(8) ? reader.GetString(8) : "",
                            conta_emitente= !reader.IsDBNull(9) ? reader.GetString(9) : "",
                            nome_banco = !reader.IsDBNull(10) ? reader.GetString(10) : "",
                            plano_conta_id=!reader.IsDBNull(11)? reader.GetInt32(11):0,
                             plano_conta_nome=!reader.IsDBNull(12)? reader.GetString(12):""

                        };
                    }
                }
            }
        }

        /// <summary>
        /// Same positional mapping for its first six columns as ContaPagarAnalitico (number, type
        /// name, person name, emission date, due date, valor). It then reads the full address text
        /// at 6 and the phone at 7, each defaulting to '' when NULL.
        /// </summary>
        public IEnumerable<ContaPagarReceber> RelCartaCobranca(String Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {

                command.CommandType = CommandType.Text;

                command.CommandText = Sql;


                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {

                        yield return new ContaPagarReceber
                        {
                            numero_documento = !reader.IsDBNull(0) ? reader.GetString(0) : "",
                            nome_tipo_documento = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            nome_pessoa = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            data_emissao = reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3),

                            data_vencimento = reader.IsDBNull(4) ? (DateTime?)null : reader.GetDateTime(4),

                            valor = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,
                            endereco_completo = !reader.IsDBNull(6) ? reader.GetString(6) : "",
                            telefone_cliente=!reader.IsDBNull(7) ? reader.GetString(7):""

                        };
                    }
                }
            }
        }



        /// <summary>
        /// Uses the first nine ordinals as ContaPagarAnalitico does, then reads tipo at 9 and
        /// plano_conta_nome at 10. The caller's query therefore needs exactly this order for the
        /// report grouping to make sense.
        /// </summary>
        public IEnumerable<ContaPagarReceber> PlanoContaAnalitico(String Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {

                command.CommandType = CommandType.Text;

                command.CommandText = Sql;


                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {

                        yield return new ContaPagarReceber
                        {
                            numero_documento = !reader.IsDBNull(0) ? reader.GetString(0) : "",
                            nome_tipo_documento = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            nome_pessoa = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            data_emissao = reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3),

                            data_vencimento = reader.IsDBNull(4) ? (DateTime?)null : reader.GetDateTime(4),

                            valor = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,
                            valor_pago = !reader.IsDBNull(6) ? reader.GetDecimal(6) : 0,
                            data_pagamento = reader.IsDBNull(7) ? (DateTime?)null : reader.GetDateTime(7),
                            observacao = !reader.IsDBNull(8) ? reader.GetString(8) : "",
                            tipo = !reader.IsDBNull(9) ? reader.GetString(9) : "",
                            plano_conta_nome = !reader.IsDBNull(10) ? reader.GetString(10) : ""

                        };
                    }
                }
            }
        }

        /// <summary>
        /// Maps cheque rows by position: 0 number, 1 bank name, 2 conta_emitente, 3 agencia, 4
        /// person name, 5 data_emissao, 6 due date, 7 valor, 8 valor_pago, 9 payment date. Every
        /// column is NULL-tolerant with '', 0 or null.
        /// </summary>
        public IEnumerable<ContaPagarReceber> ChequesRecebidosAnalitico(String Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {

                command.CommandType = CommandType.Text;

                command.CommandText = Sql;


                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {

                        yield return new ContaPagarReceber
                        {
                            numero_documento = !reader.IsDBNull(0) ? reader.GetString(0) : "",
                            nome_banco = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            conta_emitente = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            agencia = !reader.IsDBNull(3) ? reader.GetString(3) : "",

                            nome_pessoa = !reader.IsDBNull(4) ? reader.GetString(4) : "",

                            data_emissao = reader.IsDBNull(5) ? (DateTime?)null : reader.GetDateTime(5),

                            data_vencimento = reader.IsDBNull(6) ? (DateTime?)null : reader.GetDateTime(6),

                            valor = !reader.IsDBNull(7) ? reader.GetDecimal(7) : 0,
                            valor_pago = !reader.IsDBNull(8) ? reader.GetDecimal(8) : 0,
                            data_pagamento = reader.IsDBNull(9) ? (DateTime?)null : reader.GetDateTime(9)
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Maps by position: 0 number, 1 person name, 2 data_emissao, 3 due date, 4 valor, 5
        /// valor_pago, 6 payment date, 7 conta_emitente, 8 agencia. This order differs from
        /// ChequesRecebidosAnalitico, so the two queries are not interchangeable.
        /// </summary>
        public IEnumerable<ContaPagarReceber> ChequesEmitidosAnalitico(String Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {

                command.CommandType = CommandType.Text;

                command.CommandText = Sql;


                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {

                        yield return new ContaPagarReceber
                        {
                            numero_documento = !reader.IsDBNull(0) ? reader.GetString(0) : "",
                            nome_pessoa = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            data_emissao = reader.IsDBNull(2) ? (DateTime?)null : reader.GetDateTime(2),

                            data_vencimento = reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3),

                            valor = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,
                            valor_pago = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,
                            data_pagamento = reader.IsDBNull(6) ? (DateTime?)null : reader.GetDateTime(6),
                            conta_emitente = !reader.IsDBNull(7) ? reader.GetString(7) : "",
                            agencia = !reader.IsDBNull(8) ? reader.GetString(8) : "",
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Reads plano_conta_cod_conta, plano_descricao, valor and tipo from ordinals 0 to 3, with
        /// '' or 0 for NULL.
        /// </summary>
        public IEnumerable<ResumoFinanceiro> RelResumoFinanceiro(String Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {

                command.CommandType = CommandType.Text;

                command.CommandText = Sql;


                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {

                        yield return new ResumoFinanceiro
                        {
                            plano_conta_cod_conta = !reader.IsDBNull(0) ? reader.GetString(0) : "",
                            plano_descricao = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            valor = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0,
                            tipo = !reader.IsDBNull(3) ? reader.GetString(3) : "",
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Reads forma_pagamento_id, forma_pagamento_nome and tipo from ordinals 0 to 2 and valor
        /// from ordinal 4. Ordinal 3 is never read, so the query needs at least five columns, with
        /// the amount in the fifth.
        /// </summary>
        public IEnumerable<ResumoFinanceiro> RelResumoFinanceiroFormaPagamento(String Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {

                command.CommandType = CommandType.Text;

                command.CommandText = Sql;


                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {

                        yield return new ResumoFinanceiro
                        {
                            forma_pagamento_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            forma_pagamento_nome = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            tipo = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            
                            valor = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,
                        };
                    }
                }
            }
        }


        /// <summary>
        /// Maps summary rows: 0 codigo, 1 Nome, then Valor, ValorPago, ValorDesconto and ValorJuros
        /// at 2 to 5. NULL amounts become 0, so a group with no payments shows ValorPago 0 rather
        /// than nothing.
        /// </summary>
        public IEnumerable<RelContasPagarReceberSintetico> ContaPagarSintetico(String Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {

                command.CommandType = CommandType.Text;

                command.CommandText = Sql;


                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {

                        yield return new RelContasPagarReceberSintetico
                        {
                            codigo = !reader.IsDBNull(0) ? reader.GetString(0) : "",
                            Nome = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            Valor = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0,
                            ValorPago = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,
                            ValorDesconto = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,
                            ValorJuros = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0,
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Reads only Nome, Valor and ValorPago from ordinals 0 to 2. codigo, ValorDesconto and
        /// ValorJuros keep the defaults of RelContasPagarReceberSintetico.
        /// </summary>
        public IEnumerable<RelContasPagarReceberSintetico> ChequesEmitidosSintetico(String Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {

                command.CommandType = CommandType.Text;

                command.CommandText = Sql;


                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {

                        yield return new RelContasPagarReceberSintetico
                        {
                            Nome = !reader.IsDBNull(0) ? reader.GetString(0) : "",
                            Valor = !reader.IsDBNull(1) ? reader.GetDecimal(1) : 0,
                            ValorPago = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0,
                        };
                    }
                }
            }
        }


        /// <summary>
        /// Maps rows to DRE with the debit amount first at ordinal 0, then account code, account
        /// name and tipo_despesa. NULL amounts become 0 and NULL text becomes ''.
        /// </summary>
        public IEnumerable<DRE> DRE_Despesas(String Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {

                command.CommandType = CommandType.Text;

                command.CommandText = Sql;


                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {

                        yield return new DRE
                        {
                            valor_debito = !reader.IsDBNull(0) ? reader.GetDecimal(0) : 0,
                            codigo_conta = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            nome_conta = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            tipo_despesa = !reader.IsDBNull(3) ? reader.GetString(3) : ""
                        };
                    }
                }
            }
        }


        /// <summary>
        /// Sets boleto_impresso to 'S' on one row, on the caller's transaction when given. A key
        /// with no row changes nothing and raises no error.
        /// </summary>
        public void AtualizaSituacaoImpressao(int IdContaPagarReceber, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = " UPDATE conta_pagar_receber "
                                        + " SET "

                                        + "  boleto_impresso = 'S' "

                                       + "   WHERE conta_pagar_receber_id = @conta_pagar_receber_id";
                    command.Parameters.Add("@conta_pagar_receber_id", SqlDbType.Int).Value = IdContaPagarReceber;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Sets boleto_enviado to 'S' and stores numero_remessa on one row, so each row records the
        /// remessa number of the batch in which it was sent.
        /// </summary>
        public void AtualizaSituacaoEnvio(int IdContaPagarReceber, int numero_remessa, SqlTransaction Tran)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = " UPDATE conta_pagar_receber "
                                        + " SET "

                                        + "  boleto_enviado = 'S', "
                                        + "  numero_remessa = @numero_remessa "

                                       + "   WHERE conta_pagar_receber_id = @conta_pagar_receber_id";
                    command.Parameters.Add("@conta_pagar_receber_id", SqlDbType.Int).Value = IdContaPagarReceber;
                    command.Parameters.Add("@numero_remessa", SqlDbType.Int).Value = numero_remessa;

                    if (Tran != null)
                    {
                        command.Transaction = Tran;
                    }
                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Maps rows to FluxoCaixa: 0 date, then contas_receber, contas_pagar, cheques_emitidos,
        /// cheques_recebidos and cartoes at 1 to 5. A NULL amount becomes 0, so a day with no
        /// movement of one kind shows 0 in that column.
        /// </summary>
        public IEnumerable<FluxoCaixa> RelFluxoCaixa(String Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {

                command.CommandType = CommandType.Text;
                command.CommandText = Sql;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {

                        yield return new FluxoCaixa
                        {
                            Data = reader.IsDBNull(0) ? (DateTime?)null : reader.GetDateTime(0),
                            contas_receber = !reader.IsDBNull(1) ? reader.GetDecimal(1) : 0,
                            contas_pagar = !reader.IsDBNull(2) ? reader.GetDecimal(2) : 0,
                            cheques_emitidos = !reader.IsDBNull(3) ? reader.GetDecimal(3) : 0,
                            cheques_recebidos = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,
                            cartoes = !reader.IsDBNull(5) ? reader.GetDecimal(5) : 0
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Sets boleto_enviado to 'S' without touching numero_remessa. It takes no transaction, so
        /// it runs in autocommit and fails while the connection has a pending local transaction.
        /// AtualizaSituacaoEnvio sets the same flag plus the remessa number on a given transaction.
        /// </summary>
        public void AtualizaSituacaoEnviados(int IdContaPagarReceber)
        {
            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;

                    command.CommandText = " UPDATE conta_pagar_receber "
                                        + " SET "

                                        + "  boleto_enviado = 'S' "

                                       + "   WHERE conta_pagar_receber_id = @conta_pagar_receber_id";
                    command.Parameters.Add("@conta_pagar_receber_id", SqlDbType.Int).Value = IdContaPagarReceber;

                    command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Maps short rows of number, tipo, person name, due date and valor from ordinals 0 to 4,
        /// each NULL-tolerant.
        /// </summary>
        public IEnumerable<ContaPagarReceber> ListaContaPagarReceberAppDash(String Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {

                command.CommandType = CommandType.Text;

                command.CommandText = Sql;


                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {

                        yield return new ContaPagarReceber
                        {
                            numero_documento = !reader.IsDBNull(0) ? reader.GetString(0) : "",
                            tipo = !reader.IsDBNull(1) ? reader.GetString(1) : "",
                            nome_pessoa = !reader.IsDBNull(2) ? reader.GetString(2) : "",
                            data_vencimento = reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3),

                            valor = !reader.IsDBNull(4) ? reader.GetDecimal(4) : 0,
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Maps pessoa_id, valor, due date, data_emissao and vendedor_id from ordinals 0 to 4. NULL
        /// ids and amounts become 0 and NULL dates become null.
        /// </summary>
        public IEnumerable<ContaPagarReceber> CargaMobileContasReceber(String Sql)
        {
            using (SqlCommand command = _connection.CreateCommand())
            {

                command.CommandType = CommandType.Text;

                command.CommandText = Sql;


                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {

                        yield return new ContaPagarReceber
                        {
                            pessoa_id = !reader.IsDBNull(0) ? reader.GetInt32(0) : 0,
                            valor = !reader.IsDBNull(1) ? reader.GetDecimal(1) : 0,

                            data_vencimento = reader.IsDBNull(2) ? (DateTime?)null : reader.GetDateTime(2),

                            data_emissao = reader.IsDBNull(3) ? (DateTime?)null : reader.GetDateTime(3),
                            vendedor_id = !reader.IsDBNull(4) ? reader.GetInt32(4) : 0



                        };
                    }
                }
            }
        }




        /// <summary>
        /// Returns document number, person name, cpfcnpj and due date for one row, or null. Both
        /// joins are inner, so a row whose person has no pessoa_documento row yields null. A person
        /// with several documento rows yields several result rows, of which only the first is read,
        /// and with no ORDER BY which one that is is not fixed.
        /// </summary>
        public ContaPagarReceber DadosTitulo(int IdContaReceber)
        {
            String cSql = "SELECT C.numero_documento , P.nome_pessoa , PD.cpfcnpj, C.data_vencimento "
                      + " FROM conta_pagar_receber C(NOLOCK)"
                      + " INNER JOIN pessoa P (NOLOCK)ON(P.pessoa_id = C.pessoa_id)"
                        + " INNER JOIN pessoa_documento PD "
                      + " ON (PD.pessoa_id = P.pessoa_id) "
                      + "  WHERE C.conta_pagar_receber_id = @conta_pagar_receber_id";

            ContaPagarReceber ret = null;

            try
            {
                using (SqlCommand command = _connection.CreateCommand())
                {

                    command.CommandType = CommandType.Text;
                    command.CommandText = cSql;
                    command.Parameters.Add("@conta_pagar_receber_id", SqlDbType.Int).Value = IdContaReceber;

                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            ret = new ContaPagarReceber();
                            dr.Read();


                            // Every column here is NULL-tolerant, unlike LocalizarRegistro: text
                            // falls back to '' and the due date to null.
                            ret.numero_documento = !dr.IsDBNull(0) ? dr.GetString(0) : "";
                            ret.nome_pessoa = !dr.IsDBNull(1) ? dr.GetString(1) : "";
                            ret.cpfcnpj = !dr.IsDBNull(2) ? dr.GetString(2) : "";
                            ret.data_vencimento = dr.IsDBNull(3) ? (DateTime?)null : dr.GetDateTime(3);



                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return ret;
        }
    }
}
