/*
 * Copies cash-register and sale records from the local database to the server database and
 * rewrites their foreign keys to server ids on the way. Each public Enviar method sets
 * ConexaoSql.SetarConexao to "2" and opens its own connection to read pending rows through a DAO.
 * It hands each row to a private Tab method, which switches the setting to "1", writes through a
 * shared DAO inside the shared transaction tran and sets it back to "2". Several Enviar methods
 * then flag the rows they sent through a *_local DAO inside tran_local, but only when no row
 * failed. The static idCaixaTurno carries the server turn id from EnviarTurnos into
 * EnviarCancelamentos and EnviarConferenciaTurnos, so the order of calls matters. Exceptions are
 * caught, logged to LogsLocalDbErros and turned into false or 0, and no method here commits or
 * rolls back either transaction.
 */
using DAO;
using DB;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;

namespace UTEIS
{
    public partial class UteisLocalDB
    {
        /// <summary>
        /// Loyalty-card rows are selected by the local invoice id and inserted with the server
        /// invoice id idNFsaidaServidor.
        /// </summary>
        public static bool EnviarPessoaCartaoFidelidade(int idNFsaida, int idNFsaidaServidor)
        {
            // Starts true, so an invoice with no loyalty-card rows counts as sent. The first
            // failing row sets it false and ends the loop, while the rows before it stay written
            // in tran.
            bool resultado = true;
            int nrTabela = 0;

            ConexaoSql conexao = null;

            try
            {
                // Set before new ConexaoSql() so conn2 opens with the "2" setting. The Tab call
                // inside the loop switches it to "1" and puts it back.
                ConexaoSql.SetarConexao = "2";

                conexao = new ConexaoSql();

                using (SqlConnection conn2 = conexao.Open())
                {
                    DAO.PessoaCartaoFidelidadeDAO rmPessoaCartaoFidelidadeDAO = new DAO.PessoaCartaoFidelidadeDAO(conn2);
                    int contador_cartao = 0;

                    nrTabela++;
                    // The filter is built by appending the local id as text, so idNFsaida 15 gives
                    // " WHERE a.nf_saida_id  = 15".
                    foreach (var obj in rmPessoaCartaoFidelidadeDAO.TodosRegistros(" WHERE a.nf_saida_id  = " + idNFsaida.ToString()))
                    {
                        obj.nf_saida_id = idNFsaidaServidor;

                        if (!TabPessoaCartaoFidelidade(obj))
                        {
                            resultado = false;
                            break;
                        }
                        // The counter is incremented after the message is built, so the first row
                        // reports "Reg.: 0".
                        MensagemProcesando = "Tabela:" + nrTabela.ToString() + " -  Processando Tabela NF_SAIDA_PAGAMENTO -   Reg.: " + contador_cartao.ToString();
                        contador_cartao++;
                    }
                }
                // Nothing in this method marks the rows as sent, so a second call for the same
                // invoice selects the same rows again.
                conexao.Close();

            }
            catch (Exception ex)
            {
                // The error path also resets the setting to "2", so the next caller starts from
                // the same value as on success.
                ConexaoSql.SetarConexao = "2";
                UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarValeCredito " + ex.Message.ToString());
                return false;
            }
            return resultado;
        }
        /// <summary>
        /// Sends the cancellation rows of one local turn. turnoID only selects the rows; each row
        /// is stamped with the static idCaixaTurno, so the caller must already have set it to the
        /// matching server turn, as EnviarTurnos does.
        /// </summary>
        public static bool EnviarCancelamentos(int turnoID)
        {
            bool resultado = true;
            int nrTabela = 0;

            ConexaoSql conexao = null;

            try
            {
                ConexaoSql.SetarConexao = "2";

                conexao = new ConexaoSql();

                using (SqlConnection conn2 = conexao.Open())
                {
                    DAO.CaixaTurnosCancelamentoNfceAbertaDAO rmCaixaTurnosCancelamentoNfceAbertaDAODAO = new DAO.CaixaTurnosCancelamentoNfceAbertaDAO(conn2);
                    int contador_cartao = 0;

                    nrTabela++;
                    foreach (var obj in rmCaixaTurnosCancelamentoNfceAbertaDAODAO.TodosRegistros(" WHERE " +
                                                                                                 " caixa_turnos_id = " + turnoID.ToString()))
                    {
                        obj.caixa_turnos_id = idCaixaTurno;

                        if (!TabCancelamentos(obj))
                        {
                            resultado = false;
                            break;
                        }
                        MensagemProcesando = "Tabela:" + nrTabela.ToString() + " -  Processando Tabela MovimentoCaixa -   Reg.: " + contador_cartao.ToString();
                        contador_cartao++;
                    }

                    // The flag is written by the local turn id in tran_local only when no row
                    // failed. A turn with zero cancellation rows still has its flag update run.
                    if (resultado)
                    {
                        rmCaixaTurnosCancelamentoNfceAbertaDAO_local.AtualizaSincronizacao(turnoID, tran_local);
                    }
                }
                conexao.Close();

            }
            catch (Exception ex)
            {
                ConexaoSql.SetarConexao = "2";

                UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarCancelamentos " + ex.Message.ToString());
                return false;
            }
            return resultado;
        }
        /// <summary>
        /// Sends the closing-check rows of one local turn and stamps them with the static
        /// idCaixaTurno, as EnviarCancelamentos does. Unlike that method, it writes no sync flag
        /// afterward, so a repeated call selects the same rows again.
        /// </summary>
        public static bool EnviarConferenciaTurnos(int turnoID)
        {
            bool resultado = true;
            int nrTabela = 0;

            ConexaoSql conexao = null;

            try
            {
                ConexaoSql.SetarConexao = "2";

                conexao = new ConexaoSql();

                using (SqlConnection conn2 = conexao.Open())
                {
                    DAO.CaixaTurnosFechamentoDAO rmCaixaTurnosFechamentoDAO = new DAO.CaixaTurnosFechamentoDAO(conn2);
                    int contador_cartao = 0;

                    nrTabela++;
                    foreach (var obj in rmCaixaTurnosFechamentoDAO.TodosRegistros(" WHERE " +
                                                                                  " caixa_turnos_id = " + turnoID.ToString()))
                    {
                        // The server turn id comes from the shared field rather than from a
                        // parameter, so the result depends on what the last caller stored there.
                        obj.caixa_turnos_id = idCaixaTurno;

                        if (!TabCaixaTurnosFechamento(obj))
                        {
                            resultado = false;
                            break;
                        }
                        MensagemProcesando = "Tabela:" + nrTabela.ToString() + " -  Processando Tabela CaixaTurnosFechamento -   Reg.: " + contador_cartao.ToString();
                        contador_cartao++;
                    }
                }
                conexao.Close();

            }
            catch (Exception ex)
            {
                ConexaoSql.SetarConexao = "2";

                UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarCaixaTurnosFechamento " + ex.Message.ToString());
                return false;
            }
            return resultado;
        }
        /// <summary>
        /// Sends all local card-terminal transactions for this terminal, not just those of one
        /// invoice. On full success, the rows sent are flagged by their ids.
        /// </summary>
        public static bool EnviarTransacaoTef()
        {
            bool resultado = true;
            int nrTabela = 0;

            ConexaoSql conexao = null;

            try
            {
                ConexaoSql.SetarConexao = "2";

                conexao = new ConexaoSql();

                using (SqlConnection conn2 = conexao.Open())
                {
                    DAO.TransacaoTefDAO rmTransacaoTefDAO = new DAO.TransacaoTefDAO(conn2);
                    int contador_cartao = 0;

                    nrTabela++;
                    List<int> enviados = new List<int>();
                    // Rows are chosen by the terminal id in POJOS.ConfigFrenteCaixa, with no
                    // invoice filter.
                    foreach (var obj in rmTransacaoTefDAO.TodosRegistrosLOCALDB(POJOS.ConfigFrenteCaixa.IdTerminal))
                    {
                        // The id is recorded before the write. If that write fails, resultado
                        // becomes false and the list is never used, so no row is flagged.
                        enviados.Add(obj.IdTransacaoTef);
                        if (!TabTransacaoTef(obj))
                        {
                            resultado = false;
                            break;
                        }
                        MensagemProcesando = "Tabela:" + nrTabela.ToString() + " -  Processando Tabela MovimentoCaixa -   Reg.: " + contador_cartao.ToString();
                        contador_cartao++;
                    }

                    if (resultado)
                    {
                        // Each sent row is flagged by its own local id in tran_local. This differs
                        // from the invoice-level flag used by EnviarTransacaoPix.
                        foreach (int idLocal in enviados)
                            rmTransacaoTef_local.AtualizaSincronizacao(idLocal, tran_local);
                    }
                }
                conexao.Close();

            }
            catch (Exception ex)
            {
                ConexaoSql.SetarConexao = "2";
                UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarTransacaoTef " + ex.Message.ToString());
                return false;
            }
            return resultado;
        }
        /// <summary>
        /// Sends the TransacaoPix rows of one local invoice on this terminal with the server
        /// invoice id stamped into them. On full success it flags them by the local invoice id in
        /// tran_local.
        /// </summary>
        public static bool EnviarTransacaoPix(int idNFsaida, int idNFsaidaServidor)
        {
            bool resultado = true;
            int nrTabela = 0;

            ConexaoSql conexao = null;

            try
            {
                ConexaoSql.SetarConexao = "2";

                conexao = new ConexaoSql();

                using (SqlConnection conn2 = conexao.Open())
                {
                    DAO.TransacaoPixDAO rmTransacaoPixDAO = new DAO.TransacaoPixDAO(conn2);
                    int contador_cartao = 0;

                    nrTabela++;
                    foreach (var obj in rmTransacaoPixDAO.TodosRegistros_LocalDB(POJOS.ConfigFrenteCaixa.IdTerminal, idNFsaida))
                    {
                        obj.nf_saida_id = idNFsaidaServidor;

                        if (!TabTransacaoPix(obj))
                        {
                            resultado = false;
                            break;
                        }
                        MensagemProcesando = "Tabela:" + nrTabela.ToString() + " -  Processando Tabela MovimentoCaixa -   Reg.: " + contador_cartao.ToString();
                        contador_cartao++;
                    }

                    if (resultado)
                    {
                        // Flags by idNFsaida, the local invoice id, because the local rows still
                        // carry that id; idNFsaidaServidor exists only on the copies sent.
                        rmTransacaoPix_local.AtualizaSincronizacao(idNFsaida, tran_local);
                    }
                }
                conexao.Close();

            }
            catch (Exception ex)
            {
                ConexaoSql.SetarConexao = "2";

                UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarTransacaoPix " + ex.Message.ToString());
                return false;
            }
            return resultado;
        }
        /// <summary>
        /// Copies the buyhelp row of one local invoice to the server under the server invoice id.
        /// The read is a direct parameterized query instead of a DAO.
        /// </summary>
        public static bool EnviarNFSaidaBuyHelp(int idNFsaida, int idNFsaidaServidor)
        {
            bool resultado = true;

            ConexaoSql conexao = null;

            try
            {
                ConexaoSql.SetarConexao = "2";
                conexao = new ConexaoSql();

                using (SqlConnection conn2 = conexao.Open())
                {
                    string codigo = null;

                    decimal valor;
                    valor = 0;

                    bool encontrado = false;

                    using (SqlCommand cmd = conn2.CreateCommand())
                    {
                        // (NOLOCK) lets the read proceed without waiting on locks held by other
                        // writers. Only the first row returned is used.
                        cmd.CommandText = "SELECT codigo_cesta, valor_desconto FROM nf_saida_buyhelp (NOLOCK) WHERE nf_saida_id = @id";
                        cmd.Parameters.AddWithValue("@id", idNFsaida);

                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                // A NULL code becomes "" and a NULL value becomes 0, so
                                // TabNfSaidaBuyHelp never receives a null code from this caller.
                                codigo = reader.IsDBNull(0) ? "" : reader.GetString(0);
                                valor = reader.IsDBNull(1) ? 0 : reader.GetDecimal(1);
                                encontrado = true;
                            }
                        }
                    }
                    // When the invoice has no buyhelp row, encontrado stays false and the method
                    // returns true without touching the server.
                    if (encontrado && !TabNfSaidaBuyHelp(idNFsaidaServidor, codigo, valor))
                    {
                        resultado = false;
                    }
                }
                conexao.Close();
            }
            catch (Exception ex)
            {
                ConexaoSql.SetarConexao = "2";
                UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarNFSaidaBuyHelp " + ex.Message.ToString());
                return false;
            }
            return resultado;
        }
        /// <summary>
        /// Writes through the shared connServer and tran instead of opening a connection, so it
        /// joins the same server transaction as the Tab methods that use shared DAOs.
        /// </summary>
        static bool TabNfSaidaBuyHelp(int nfSaidaIdServidor, string codigo, decimal valor)
        {
            try
            {
                ConexaoSql.SetarConexao = "1";

                using (SqlCommand cmd = connServer.CreateCommand())
                {
                    cmd.Transaction = tran;

                    // The IF NOT EXISTS guard turns a repeated send into a no-op. For example, a
                    // second call with server invoice 900 inserts nothing once a row for 900
                    // exists.
                    cmd.CommandText =
                        "IF NOT EXISTS(SELECT 1 FROM nf_saida_buyhelp WHERE nf_saida_id = @id) " +
                        "  INSERT INTO nf_saida_buyhelp(nf_saida_id, codigo_cesta, valor_desconto) VALUES(@id, @cod, @val)";

                    cmd.Parameters.AddWithValue("@id", nfSaidaIdServidor);
                    // AddWithValue with a C# null would leave the parameter without a value, so
                    // null is mapped to DBNull.Value and stored as SQL NULL.
                    cmd.Parameters.AddWithValue("@cod", (object)codigo ?? System.DBNull.Value);
                    cmd.Parameters.AddWithValue("@val", valor);

                    cmd.ExecuteNonQuery();
                }

                // Reset here and in the catch, so the caller's next new ConexaoSql() again opens
                // with "2".
                ConexaoSql.SetarConexao = "2";
                return true;
            }
            catch (System.Exception ex)
            {
                UteisForms.ArquivoLog(LogsLocalDbErros, "TabNfSaidaBuyHelp " + ex.Message.ToString());
                ConexaoSql.SetarConexao = "2";
                return false;
            }
        }
        /// <summary>
        /// Sends every audit record still flagged 'N', whatever its invoice or turn. The records
        /// sent are flagged by their ids, on the local connection inside tran_local.
        /// </summary>
        public static bool EnviarAuditoria()
        {
            bool resultado = true;
            int nrTabela = 0;

            ConexaoSql conexao = null;

            try
            {
                ConexaoSql.SetarConexao = "2";

                conexao = new ConexaoSql();

                using (SqlConnection conn2 = conexao.Open())
                {
                    DAO.AuditoriaDAO rmAuditoriaDAO = new DAO.AuditoriaDAO(conn2);
                    int contador_cartao = 0;

                    nrTabela++;
                    List<int> enviados = new List<int>();
                    // Rows are chosen by the flag alone, so a row that failed to send is selected
                    // again on the next call until its flag is set.
                    foreach (var obj in rmAuditoriaDAO.TodosRegistros(" WHERE sincronizado = 'N'"))
                    {
                        enviados.Add(obj.auditoria_id);
                        if (!TabAutoria(obj))
                        {
                            resultado = false;
                            break;
                        }
                        MensagemProcesando = "Tabela:" + nrTabela.ToString() + " -  Processando Tabela MovimentoCaixa -   Reg.: " + contador_cartao.ToString();
                        contador_cartao++;
                    }

                    if (resultado)
                    {
                        // The shared local DAO is rebuilt on connLocal each time this branch runs,
                        // replacing whatever the field held before.
                        rmAuditoriaDAO_local = new DAO.AuditoriaDAO(connLocal);
                        foreach (int idLocal in enviados)
                            rmAuditoriaDAO_local.AtualizaSincronizacao(idLocal, tran_local);
                    }
                }
                conexao.Close();

            }
            catch (Exception ex)
            {
                ConexaoSql.SetarConexao = "2";

                UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarAuditoria " + ex.Message.ToString());
                return false;
            }
            return resultado;
        }
        /// <summary>
        /// Sends the receivable rows of one local invoice with the server invoice id stamped into
        /// them. On full success it flags them by the local invoice id.
        /// </summary>
        public static bool EnviarContasReceber(int idNFsaida, int idNFsaidaServidor)
        {
            bool resultado = true;
            int nrTabela = 0;

            ConexaoSql conexao = null;

            try
            {
                ConexaoSql.SetarConexao = "2";

                conexao = new ConexaoSql();

                using (SqlConnection conn2 = conexao.Open())
                {
                    DAO.ContaPagarReceberDAO rmContasReceberDAO = new DAO.ContaPagarReceberDAO(conn2);
                    int contador_cartao = 0;

                    nrTabela++;
                    // The explicit null transaction keeps this read outside both tran and
                    // tran_local.
                    foreach (var obj in rmContasReceberDAO.TodosRegistros(" WHERE nf_saida_id  = " + idNFsaida.ToString(), (SqlTransaction)null))
                    {
                        obj.nf_saida_id = idNFsaidaServidor;

                        if (!TabContasReceber(obj))
                        {
                            resultado = false;
                            break;
                        }
                        MensagemProcesando = "Tabela:" + nrTabela.ToString() + " -  Processando Tabela Contas a Receber -   Reg.: " + contador_cartao.ToString();
                        contador_cartao++;
                    }
                }
                conexao.Close();

                // The flag is written after conn2 is closed, through the shared local DAO and
                // tran_local, so it does not depend on conn2.
                if (resultado)
                {
                    rmContasReceberDAO_local.AtualizaSincronizacao(idNFsaida, tran_local);
                }
            }
            catch (Exception ex)
            {
                ConexaoSql.SetarConexao = "2";

                UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarVendaCartao " + ex.Message.ToString());
                return false;
            }
            return resultado;
        }
        /// <summary>
        /// Sends the account-movement rows of one local invoice with the server invoice id stamped
        /// into them. No sync flag is written, so repeated calls select the same rows again.
        /// </summary>
        public static bool EnviarContaMovimentacao(int idNFsaida, int idNFsaidaServidor)
        {
            bool resultado = true;
            int nrTabela = 0;

            ConexaoSql conexao = null;

            try
            {
                ConexaoSql.SetarConexao = "2";

                conexao = new ConexaoSql();

                using (SqlConnection conn2 = conexao.Open())
                {
                    DAO.ContaMovimentacaoDAO rmContaMovimentacaoDAO = new DAO.ContaMovimentacaoDAO(conn2);
                    int contador_cartao = 0;

                    nrTabela++;
                    foreach (var obj in rmContaMovimentacaoDAO.TodosRegistros(" WHERE nf_saida_id  = " + idNFsaida.ToString()))
                    {
                        obj.nf_saida_id = idNFsaidaServidor;

                        if (!TabContaMovimentacao(obj))
                        {
                            resultado = false;
                            break;
                        }
                        MensagemProcesando = "Tabela:" + nrTabela.ToString() + " -  Processando Tabela ContaMovimentacao -   Reg.: " + contador_cartao.ToString();
                        contador_cartao++;
                    }
                }
                conexao.Close();

            }
            catch (Exception ex)
            {
                ConexaoSql.SetarConexao = "2";

                UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarVendaCartao " + ex.Message.ToString());
                return false;
            }
            return resultado;
        }
        /// <summary>
        /// Sends the card-sale rows of one local invoice that are not yet synchronized. It stamps
        /// them with the server invoice id and flags them by the local invoice id after full
        /// success.
        /// </summary>
        public static bool EnviarVendaCartao(int idNFsaida, int idNFsaidaServidor)
        {
            bool resultado = true;
            int nrTabela = 0;

            ConexaoSql conexao = null;

            try
            {
                ConexaoSql.SetarConexao = "2";

                conexao = new ConexaoSql();

                using (SqlConnection conn2 = conexao.Open())
                {
                    DAO.VendaCartaoDAO rmVendaCartaoDAO = new DAO.VendaCartaoDAO(conn2);
                    int contador_cartao = 0;

                    nrTabela++;
                    // The SINCRONIZADO = 'N' filter skips rows already flagged, so a rerun after a
                    // successful send selects nothing.
                    foreach (var obj in rmVendaCartaoDAO.TodosRegistros(" WHERE SINCRONIZADO = 'N' AND nf_saida_id  = " + idNFsaida.ToString()))
                    {
                        // This type names its invoice key IdNfSaida, unlike the nf_saida_id used
                        // by the other row types in this group.
                        obj.IdNfSaida = idNFsaidaServidor;

                        if (!TabVendaCARTAO(obj))
                        {
                            resultado = false;
                            break;
                        }
                        MensagemProcesando = "Tabela:" + nrTabela.ToString() + " -  Processando Tabela VendaCartao -   Reg.: " + contador_cartao.ToString();
                        contador_cartao++;
                    }
                }
                conexao.Close();

                if (resultado)
                {
                    rmVendaCartaoDAO_local.AtualizaSincronizacao(idNFsaida, tran_local);
                }
            }
            catch (Exception ex)
            {
                ConexaoSql.SetarConexao = "2";

                UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarVendaCartao " + ex.Message.ToString());
                return false;
            }
            return resultado;
        }
        /// <summary>
        /// Sends the payment-method rows of one local movement in one local turn. It replaces three
        /// foreign keys with server ids supplied by the caller.
        /// </summary>
        public static bool EnviarCaixaFormaPagamento(int idCaixaMovimentoLocal, int idCaixaMovimento, int idTurnoLocal, int idTurnoServer
                                                   , int idNfSaidaServer)
        {
            bool resultado = true;
            int nrTabela = 0;

            ConexaoSql conexao = null;

            try
            {
                ConexaoSql.SetarConexao = "2";

                conexao = new ConexaoSql();

                using (SqlConnection conn2 = conexao.Open())
                {
                    DAO.CaixaFormaPagamentosDAO rmCaixaFormaPagamentoDAO = new DAO.CaixaFormaPagamentosDAO(conn2);
                    int contador_cartao = 0;

                    nrTabela++;
                    // Both local ids form the filter. For example, movement 40 in turn 3 gives "
                    // WHERE  caixa_movimento_id = 40 AND caixa_turnos_id = 3".
                    foreach (var obj in rmCaixaFormaPagamentoDAO.TodosRegistros(" WHERE " +
                                                                                " caixa_movimento_id = " + idCaixaMovimentoLocal.ToString() +
                                                                                " AND caixa_turnos_id = " + idTurnoLocal.ToString()))
                    {
                        // idNfSaidaServer is 0 when LocalizarNotaServidor found no server invoice,
                        // and it is stored as given.
                        obj.IdNfSaida = idNfSaidaServer;
                        obj.IdCaixaMovimento = idCaixaMovimento;
                        obj.IdCaixaTurnos = idTurnoServer;
                        
                        if (!TabCaixaFormaPagamento(obj))
                        {
                            resultado = false;
                            break;
                        }
                        MensagemProcesando = "Tabela:" + nrTabela.ToString() + " -  Processando Tabela MovimentoCaixa -   Reg.: " + contador_cartao.ToString();
                        contador_cartao++;
                    }
                }
                // No flag is written here; EnviarTurnos flags payment methods afterward by turn
                // id.
                conexao.Close();

            }
            catch (Exception ex)
            {
                ConexaoSql.SetarConexao = "2";

                UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarCaixaFormaPagamento " + ex.Message.ToString());
                return false;
            }
            return resultado;
        }
        /// <summary>
        /// Sends the unsynchronized turns of one local opening, or a single pending turn. Each
        /// turn's movements, cancellations and closing checks go out before the next turn is read,
        /// and the first failure stops the whole loop.
        /// </summary>
        public static bool EnviarTurnos(int idCaixaAbertura, int idCaixaAberturaServidor, int idCaixaTurnoPendente)
        {
            bool resultado = true;
            int nrTabela = 0;
            int contador_cartao = 0;

            int TurnoIDLocal = 0;
            int TurnoIDServer = 0;

            ConexaoSql conexao = null;

            try
            {
                ConexaoSql.SetarConexao = "2";

                conexao = new ConexaoSql();

                using (SqlConnection conn2 = conexao.Open())
                {
                    var rmCaixaTurnosDAO = new DAO.CaixaTurnosDAO(conn2);
                    nrTabela++;
                    string Filtro = "";

                    // A pending turn id takes precedence. For example, idCaixaTurnoPendente 7
                    // filters on T.caixa_turnos_id = 7, while 0 or a negative value falls back to
                    // filtering by the opening id.
                    if (idCaixaTurnoPendente > 0)
                    {
                        Filtro = "  WHERE SINCRONIZADO = 'N' AND T.caixa_turnos_id = " + idCaixaTurnoPendente.ToString();
                    }
                    else
                    {
                        Filtro = "  WHERE SINCRONIZADO = 'N' AND T.caixa_abertura_fechamento_id = " + idCaixaAbertura.ToString();
                    }

                    List<int> enviados = new List<int>();
                    foreach (var obj in rmCaixaTurnosDAO.TodosRegistros(Filtro))
                    {
                        // The rows are stamped with the server opening id before TabCaixaTurnos
                        // writes them, and TabCaixaTurnos also uses it in its lookup key.
                        obj.IdCaixaAberturaFechamento = idCaixaAberturaServidor;

                        // The local id is captured before TabCaixaTurnos, because the value read
                        // after that call is passed on as TurnoIDServer. The child rows are still
                        // selected by the local id.
                        TurnoIDLocal = obj.IdCaixaTurnos;
                        enviados.Add(TurnoIDLocal);

                        if (!TabCaixaTurnos(obj))
                        {
                            resultado = false;
                            break;
                        }

                        TurnoIDServer = obj.IdCaixaTurnos;
                        idCaixaTurno = TurnoIDServer;

                        // Movements must be sent before cancellations and closing checks.
                        // EnviarMovimentoCaixaTurno sets the shared idCaixaTurno to the server
                        // turn id, and the two later calls copy it into their rows. It is also set
                        // just above, so a turn with no movements still uses its own server id.
                        if (!EnviarMovimentoCaixaTurno(TurnoIDLocal, TurnoIDServer))
                        {
                            resultado = false;
                            break;
                        }

                        if (!EnviarCancelamentos(TurnoIDLocal))
                        {
                            resultado = false;
                            break;
                        }

                        if (!EnviarConferenciaTurnos(TurnoIDLocal))
                        {
                            resultado = false;
                            break;
                        }

                        // The counter counts turns, not child rows, and starts at 0 for the first
                        // turn.
                        MensagemProcesando = "Tabela:" + nrTabela.ToString() + " -  Processando Tabela NF_SAIDA_ITENS -   Reg.: " + contador_cartao.ToString();
                        contador_cartao++;
                    }

                    // The turns sent are marked by their local ids. The payment methods are marked by
                    // TurnoIDLocal, which holds only the last turn processed in the loop.
                    if (resultado)
                    {
                        foreach (int idLocal in enviados)
                            rmCaixaTurnosDAO_local.AtualizaSincronizacao(idLocal, tran_local);
                        rmCaixaFormaPagamentoDAO_local.AtualizaSincronizacao(TurnoIDLocal, tran_local);
                    }
                }
                conexao.Close();

            }
            catch (Exception ex)
            {
                ConexaoSql.SetarConexao = "2";

                UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarNFSaidaItens " + ex.Message.ToString());
                return false;
            }
            return resultado;
        }
        /// <summary>
        /// Sends one turn's unsynchronized movements, each followed at once by its payment methods.
        /// On full success it flags the movements by local turn id in tran_local.
        /// </summary>
        public static bool EnviarMovimentoCaixaTurno(int TurnoIDLocal, int TurnoIDServer)
        {
            bool resultado = true;
            int nrTabela = 0;
            int contador_cartao = 0;

            int idMovimentoLocal = 0;
            ConexaoSql conexao = null;

            try
            {
                ConexaoSql.SetarConexao = "2";

                conexao = new ConexaoSql();

                using (SqlConnection conn2 = conexao.Open())
                {
                    DAO.CaixaMovimentoDAO rmCaixaMovimentoDAO = new DAO.CaixaMovimentoDAO(conn2);
                    nrTabela++;

                    foreach (var obj in rmCaixaMovimentoDAO.TodosRegistros(" WHERE SINCRONIZADO = 'N' AND caixa_turnos_id = " + TurnoIDLocal.ToString()))
                    {
                        obj.IdCaixaTurnos = TurnoIDServer;
                        // The local movement id is captured before the insert, because payment
                        // rows are selected by it but stamped with idMovimento, which is read
                        // after TabMovimentoCaixa.
                        idMovimentoLocal = obj.IdCaixaMovimento;

                        //Ponteiro para o Id do servidor, pois o id usado no chave estrangeira
                        //é do servidor e não do local.
                        int idNFSaidaServidor_serie_numero = LocalizarNotaServidor(new POJOS.NfSaida()
                        {
                            serie = obj.serie,
                            numero_nota = obj.numero_nota,
                            modelo = obj.modelo 
                        });

                        // LocalizarNotaServidor returns 0 when no server invoice matches or the
                        // lookup throws, and that 0 is stored in the movement as is.
                        obj.IdNfSaida = idNFSaidaServidor_serie_numero;

                        if (!TabMovimentoCaixa(obj))
                        {
                            resultado = false;
                            break;
                        }

                        // These shared fields change on every row, so after the loop they hold the
                        // last movement's values. They keep their previous values when the turn
                        // has no movements.
                        idMovimento = obj.IdCaixaMovimento;
                        idCaixaTurno = obj.IdCaixaTurnos;

                        if (!EnviarCaixaFormaPagamento(idMovimentoLocal, idMovimento, TurnoIDLocal, TurnoIDServer, idNFSaidaServidor_serie_numero))
                        {
                            resultado = false;
                            break;
                        }
                        MensagemProcesando = "Tabela:" + nrTabela.ToString() + " -  Processando Tabela MovimentoCaixa -   Reg.: " + contador_cartao.ToString();
                        contador_cartao++;
                    }

                    if (resultado)
                    {
                        // Flags by the local turn id, the same key used to select the rows, so
                        // every movement of the turn is marked at once.
                        rmCaixaMovimentoDAO_local.AtualizaSincronizacao(TurnoIDLocal, tran_local);
                    }
                }
                conexao.Close();

            }
            catch (Exception ex)
            {
                ConexaoSql.SetarConexao = "2";

                UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarMovimentoCaixaTurno " + ex.Message.ToString());
                return false;
            }
            return resultado;
        }
        /// <summary>
        /// Sends the unsynchronized movements of one local invoice with the server invoice id
        /// stamped into them, without their payment methods. On full success it flags them by the
        /// local invoice id.
        /// </summary>
        public static bool EnviarMovimentoCaixa(int idNFSaidaLocal, int idNFsaidaServidor, int idTurnoLocal)
        {
            bool resultado = true;
            int nrTabela = 0;
            int contador_cartao = 0;

            ConexaoSql conexao = null;

            try
            {
                ConexaoSql.SetarConexao = "2";

                conexao = new ConexaoSql();

                using (SqlConnection conn2 = conexao.Open())
                {
                    DAO.CaixaMovimentoDAO rmCaixaMovimentoDAO = new DAO.CaixaMovimentoDAO(conn2);
                    nrTabela++;

                    foreach (var obj in rmCaixaMovimentoDAO.TodosRegistros(" WHERE SINCRONIZADO = 'N' AND nf_saida_id = " + idNFSaidaLocal.ToString()))
                    {
                        obj.IdNfSaida = idNFsaidaServidor;

                        if (!TabMovimentoCaixa(obj))
                        {
                            resultado = false;
                            break;
                        }

                        // These shared fields end up holding the last movement's values and are
                        // left unchanged when the invoice has no movements.
                        idMovimento = obj.IdCaixaMovimento;
                        idCaixaTurno = obj.IdCaixaTurnos;

                        MensagemProcesando = "Tabela:" + nrTabela.ToString() + " -  Processando Tabela MovimentoCaixa -   Reg.: " + contador_cartao.ToString();
                        contador_cartao++;
                    }

                    if (resultado)
                    {
                        rmCaixaMovimentoDAO_local.AtualizaSincronizacao(idNFSaidaLocal, tran_local);
                    }
                }
                conexao.Close();

            }
            catch (Exception ex)
            {
                ConexaoSql.SetarConexao = "2";

                UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarCaixaMovimento " + ex.Message.ToString());
                return false;
            }
            return resultado;
        }
        /// <summary>
        /// Inserts an invoice on the server unless one with the same serie, numero_nota, modelo and
        /// UteisEmpresa.IdEmpresa already exists there.
        /// </summary>
        static bool TabNFSaida(POJOS.NfSaida obj)
        {
            // Stays false for a null obj and for a duplicate, so a caller cannot tell those two
            // cases apart from the result. A duplicate also has its local row marked as
            // synchronized.
            bool resultado = false;
            try
            {
                if (obj != null)
                {
                    ConexaoSql.SetarConexao = "1";
                    using (SqlConnection conn_servidor = new ConexaoSql().Open())
                    {
                        var rmNFSaida = new DAO.NfSaidaDAO(conn_servidor);
                        // The duplicate check runs on its own new connection under setting "1",
                        // not through tran.
                        var objAuxiliar = rmNFSaida.LocalizarNota(obj.serie, obj.numero_nota, obj.modelo, UteisEmpresa.IdEmpresa);
                        if (objAuxiliar == null)
                        {
                            // The insert goes through the shared rmNfSaidaDAO inside tran, unlike
                            // the lookup above.
                            rmNfSaidaDAO.InserirRegistro(obj, tran);
                            resultado = true;
                        }
                        else
                        {
                            SincronizarNotaDuplicada(obj);
                        }
                    }
                }
                ConexaoSql.SetarConexao = "2";
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(LogsLocalDbErros, "TabNFSaida - idNfsaida : " + obj.nf_saida_id.ToString() + "  " + ex.Message.ToString());
                ConexaoSql.SetarConexao = "2";
                return resultado;
            }
            return resultado;
        }
        /// <summary>
        /// Returns the server nf_saida_id of the invoice matching serie, numero_nota, modelo and
        /// the current company. It returns 0 when obj is null, when no invoice matches, or when the
        /// lookup throws.
        /// </summary>
        static int LocalizarNotaServidor(POJOS.NfSaida obj)
        {
            int resultado = 0;
            try
            {
                if (obj != null)
                {
                    POJOS.NfSaida objAuxiliar = null;
                    ConexaoSql.SetarConexao = "1";
                    using (SqlConnection conn_servidor = new ConexaoSql().Open())
                    {
                        var rmNFSaida = new DAO.NfSaidaDAO(conn_servidor);
                        objAuxiliar = rmNFSaida.LocalizarNota(obj.serie, obj.numero_nota, obj.modelo, UteisEmpresa.IdEmpresa);
                        if (objAuxiliar != null)
                        {
                            resultado = objAuxiliar.nf_saida_id;
                        }
                    }
                }
                ConexaoSql.SetarConexao = "2";
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(LogsLocalDbErros, "TabNFSaida - idNfsaida : " + obj.nf_saida_id.ToString() + "  " + ex.Message.ToString());
                ConexaoSql.SetarConexao = "2";
                return resultado;
            }
            return resultado;
        }
        /// <summary>
        /// Returns what LocalizarNotaPagamentos gives for id on a new connection under setting "1",
        /// or 0 when that call throws.
        /// </summary>
        static int LocalizarPagamentoServidor(int id)
        {
            int resultado = 0;
            try
            {
                ConexaoSql.SetarConexao = "1";
                using (SqlConnection conn_servidor = new ConexaoSql().Open())
                {
                    var rmNFSaida = new DAO.NfSaidaDAO(conn_servidor);
                    resultado = rmNFSaida.LocalizarNotaPagamentos(id);                  
                }
                ConexaoSql.SetarConexao = "2";
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(LogsLocalDbErros, "TabNFSaida - idNfsaida : " + id.ToString() + "  " + ex.Message.ToString());
                ConexaoSql.SetarConexao = "2";
                return resultado;
            }
            return resultado;
        }
        /// <summary>
        /// Sets the local invoice's sync flag to "S" and logs its number and serie. The write uses
        /// a fresh connection under "2" with no transaction, so it is not part of tran_local. The
        /// method returns true for a null obj without writing anything.
        /// </summary>
        static bool SincronizarNotaDuplicada(POJOS.NfSaida obj)
        {
            try
            {
                if (obj != null)
                {
                    ConexaoSql.SetarConexao = "2";
                    ConexaoSql conexao = new ConexaoSql();
                    using (SqlConnection conn = conexao.Open())
                    {
                        var itensDAO = new DAO.NfSaidaDAO(conn);
                        itensDAO.AtualizaSincronizacao(obj.nf_saida_id, "S", (SqlTransaction)null);
                        UteisForms.ArquivoLog(LogsLocalDbErros, "SincronizarNotaDuplicada : Numero Nota" + obj.numero_nota.ToString() + " Serie:" + obj.serie);
                    }
                    conexao.Close();
                }
                ConexaoSql.SetarConexao = "2";
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(LogsLocalDbErros, "SincronizarNotaDuplicada  " + ex.Message.ToString());
                ConexaoSql.SetarConexao = "2";
                return false;
            }
            return true;
        }
        /// <summary>
        /// Updates or inserts an opening/closing record on the server, keyed by
        /// IdCaixaAberturaFechamento and IdTerminal and looked up on a separate connection. The
        /// write goes through the shared DAO inside tran.
        /// </summary>
        static bool TabCaixaAberturaFechamento(POJOS.CaixaAberturaFechamento obj)
        {
            try
            {
                // A null obj returns false before the connection setting is touched, so no reset
                // is needed.
                if (obj == null)
                {
                    return false;
                }

                ConexaoSql.SetarConexao = "1";
                ConexaoSql conexao = new ConexaoSql();

                using (SqlConnection conn = conexao.Open())
                {
                    POJOS.CaixaAberturaFechamento objAuxiliar;
                    var caixaFechamentoDAO = new DAO.CaixaAberturaFechamentoDAO(conn);
                    objAuxiliar = caixaFechamentoDAO.LocalizarRegistro_localdb(new object[] { obj.IdCaixaAberturaFechamento, obj.IdTerminal });
                    if (objAuxiliar != null)
                    {
                        rmCaixaAberturaFechamentoDAO.AtualizarRegistro(obj, tran);
                    }
                    else
                    {
                        rmCaixaAberturaFechamentoDAO.InserirRegistro(obj, tran);
                    }
                }
                conexao.Close();
                ConexaoSql.SetarConexao = "2";
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarCaixaMovimento  " + ex.Message.ToString());
                ConexaoSql.SetarConexao = "2";
                return false;
            }
            return true;
        }
        /// <summary>
        /// Updates or inserts a turn on the server, keyed by IdCaixaTurnos and
        /// IdCaixaAberturaFechamento. By this point EnviarTurnos has already replaced the second
        /// key with the server opening id.
        /// </summary>
        static bool TabCaixaTurnos(POJOS.CaixaTurnos obj)
        {
            try
            {
                if (obj == null)
                {
                    return false;
                }

                ConexaoSql.SetarConexao = "1";
                ConexaoSql conexao = new ConexaoSql();

                using (SqlConnection conn = conexao.Open())
                {
                    POJOS.CaixaTurnos objAuxiliar;
                    var turnoDAO = new DAO.CaixaTurnosDAO(conn);
                    obj.HoraFechamento = obj.HoraFechamento;
                    // The object handed to the DAO is marked "S" before the write, whichever
                    // branch runs below.
                    obj.sincronizado = "S";
                    objAuxiliar = turnoDAO.LocalizarRegistro_LocalDB(new object[] { obj.IdCaixaTurnos,
                                                                                     obj.IdCaixaAberturaFechamento
                                                                                   });
                    if (objAuxiliar != null)
                    {
                        rmCaixaTurnosDAO.AtualizarRegistro(obj, tran);
                    }
                    else
                    {
                        rmCaixaTurnosDAO.InserirRegistro(obj, tran);
                    }
                }
                conexao.Close();
                ConexaoSql.SetarConexao = "2";
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarCaixaMovimento  " + ex.Message.ToString());
                ConexaoSql.SetarConexao = "2";
                return false;
            }
            return true;
        }
        /// <summary>
        /// Insert-only, with no existence check, so sending the same movement twice attempts two
        /// inserts. A null obj returns true with nothing written.
        /// </summary>
        static bool TabMovimentoCaixa(POJOS.CaixaMovimento obj)
        {
            try
            {
                ConexaoSql.SetarConexao = "1";
                if (obj != null)
                {
                    rmCaixaMovimentoDAO.InserirRegistro(obj, tran);
                }
                ConexaoSql.SetarConexao = "2";
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarCaixaMovimento  " + ex.Message.ToString());
                ConexaoSql.SetarConexao = "2";
                return false;
            }
            return true;
        }
        /// <summary>
        /// Insert-only through the shared card-sale DAO inside tran. A null obj still returns true.
        /// </summary>
        static bool TabVendaCARTAO(POJOS.VendaCartao obj)
        {
            try
            {
                ConexaoSql.SetarConexao = "1";
                if (obj != null)
                {
                    rmVendaCartaoDAO.InserirRegistro(obj, tran);
                }
                ConexaoSql.SetarConexao = "2";
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarCaixaMovimento  " + ex.Message.ToString());
                ConexaoSql.SetarConexao = "2";
                return false;
            }
            return true;
        }
        /// <summary>
        /// Insert-only, passing a null ContaPagarReceberRateio so the receivable is written without
        /// an allocation. A null obj returns true.
        /// </summary>
        static bool TabContasReceber(POJOS.ContaPagarReceber obj)
        {
            try
            {
                ConexaoSql.SetarConexao = "1";
                if (obj != null)
                {
                    rmContasReceberDAO.InserirRegistro(obj, (DAO.ContaPagarReceberRateio)null, tran);
                }
                ConexaoSql.SetarConexao = "2";
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarCaixaMovimento  " + ex.Message.ToString());
                ConexaoSql.SetarConexao = "2";
                return false;
            }
            return true;
        }
        /// <summary>
        /// Insert-only through the shared account-movement DAO inside tran. A null obj returns true
        /// without writing.
        /// </summary>
        static bool TabContaMovimentacao(POJOS.ContaMovimentacao obj)
        {
            try
            {
                ConexaoSql.SetarConexao = "1";
                if (obj != null)
                {
                    rmContaMovimentacaoDAO.InserirRegistro(obj, tran);
                }
                ConexaoSql.SetarConexao = "2";
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarCaixaMovimento  " + ex.Message.ToString());
                ConexaoSql.SetarConexao = "2";
                return false;
            }
            return true;
        }
        /// <summary>
        /// Insert-only through the shared payment-method DAO inside tran. The setting is restored
        /// to "2" on both paths before returning.
        /// </summary>
        static bool TabCaixaFormaPagamento(POJOS.CaixaFormaPagamentos obj)
        {
            try
            {
                ConexaoSql.SetarConexao = "1";
                if (obj != null)
                {
                    rmCaixaFormaPagamentosDAO.InserirRegistro(obj, tran);
                }
                ConexaoSql.SetarConexao = "2";
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(LogsLocalDbErros, "TabCaixaFormaPagamento  " + ex.Message.ToString());
                ConexaoSql.SetarConexao = "2";
                return false;
            }
            return true;
        }
    }
}
