/*
 * Rebuilds one product's stock position and movement history by clearing it and replaying every
 * dated event, and separately posts stock for invoice items not yet consolidated. The three stock
 * entry points each open one connection, create the DAOs and begin a read-committed transaction,
 * all kept in static fields. The private helpers then read their source rows through a new
 * connection of their own and post each movement through UteisEstoque.atualizaEstoque with that
 * shared transaction. Most helpers report a caught error by returning false, which makes the entry
 * point roll back and return false. Progress text is exposed in MensagemProcesando, and steps are
 * written to a text log in the startup folder.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;

namespace UTEIS
{
    public static class UteisReprocessa
    {
        /// <summary>
        /// Per-item flag. acertaEstoque_saida_nao_consilidado resets it to false before each item,
        /// and atualizaEstoqueSaidaNaoConsolidade sets it to true when the item was posted through
        /// its production components instead of as itself.
        /// </summary>
        static bool ControleInsumo = false;

        #region Propriedades

        /// <summary>
        /// Step log for ReprocessaEstoque and the daily helpers, placed in the application's
        /// startup folder.
        /// </summary>
        static string ArquivoMensagem = Application.StartupPath + "\\LogReprocesa.txt";

        /// <summary>
        /// Connection and DAOs for the current run, replaced at the start of each stock entry
        /// point. The private helpers read these fields instead of taking parameters, so they only
        /// work after an entry point has set them.
        /// </summary>
        static DB.ConexaoSql conexaoSQL_TRAN = null;
        static SqlConnection conn_TRAN = null;
        /// <summary>
        /// The movement being posted. Both posting methods build a new one on every call.
        /// </summary>
        static POJOS.MovimentaEstoque rmMovimentaEstoque = null;
        static DAO.NfSaidaItensDAO rmNfSaidaItensDAO = null;
        static DAO.NfEntradaItensDAO rmNfEntradaItensDAO = null;
        static DAO.ProdutoValidadeDAO rmProdutoValidadeDAO = null;
        static UteisEstoque rmUteisEstoque = null;
        static DAO.ProdutoEstoqueDAO rmProdutoEstoqueDao = null;
        static DAO.MovimentaEstoqueDAO rmMovimentaEstoqueDao = null;

        /// <summary>
        /// Progress text that is updated as a run advances (the current day, the invoice id and
        /// count, or the row count), so other code can display it.
        /// </summary>
        public static string MensagemProcesando = "";
        #endregion

        #region Metodos

        /// <summary>
        /// Rebuilds the stock of one product at the configured exit location. It zeroes the stock,
        /// history and validity rows, posts the open balance or picks a start date from the first
        /// invoices, then replays each day up to the server date. Returns true only after the
        /// commit; any step that reports false rolls the whole run back and returns false.
        /// DataUltimoBalanco is used as given only when a balance exists; otherwise it is
        /// overwritten.
        /// </summary>
        public static bool ReprocessaEstoque(int idProduto, string DataUltimoBalanco)
        {
            Boolean Retorno = true;
            int idBalanco;

            try
            {
                UteisForms.ArquivoLog(ArquivoMensagem, "Reprocesa Estoque - ANTES TRANSACAO - ProdutoId : " + idProduto.ToString());

                conexaoSQL_TRAN = new DB.ConexaoSql();
                // conn_TRAN carries the transaction and is closed when this block ends, whether by
                // commit, early return or exception.
                using (conn_TRAN = conexaoSQL_TRAN.Open())
                {
                    rmUteisEstoque = new UteisEstoque(conn_TRAN);
                    rmMovimentaEstoqueDao = new DAO.MovimentaEstoqueDAO(conn_TRAN);
                    rmProdutoEstoqueDao = new DAO.ProdutoEstoqueDAO(conn_TRAN);
                    rmProdutoValidadeDAO = new DAO.ProdutoValidadeDAO(conn_TRAN);
                    tran = conn_TRAN.BeginTransaction(System.Data.IsolationLevel.ReadCommitted);

                    // iniciar o reprocesso zerando todo o histórico e estoque de um determinado produto:
                    zeraMovimento(idProduto);

                    #region Acerto Estoque Balanco
                    UteisForms.ArquivoLog(ArquivoMensagem, "Reprocesa Estoque - APOS zeraMovimento - ProdutoId : " + idProduto.ToString());

                    //Se Existir Balanco em Aberto 
                    idBalanco = UteisForms.RetornaIdUltimoBalanco();
                    // A positive id means a balance exists, and its counted quantities become the
                    // starting stock at DataUltimoBalanco. A zero or negative id falls through to
                    // the start date taken from the invoices.
                    if (idBalanco > 0)
                    {
                        // A failed balance posting also rolls back the zeroing done just above.
                        if (acertaEstoque_balanco( idProduto,  idBalanco, DataUltimoBalanco) == false)
                        {
                            tran.Rollback();
                            return false;
                        }
                    }
                    else //reprocessa desde a primeira nota encontrada, de saída ou entrada até hoje
                    {

                        // The earlier of the first entry date and the first exit date becomes the
                        // start, and an empty string means there is no such invoice. Example:
                        // entry 05/03 and exit 02/03 give 02/03; only an entry of 05/03 gives
                        // 05/03; neither gives the server date. Equal dates take the exit date,
                        // which is the same day.
                        string DataEntrada = UteisForms.RetornaDataPrimeiraEntradaNotas();
                        string DataSaida = UteisForms.RetornaDataPrimeiraSaidaNotas();

                        if (DataEntrada == "" && DataSaida == "")
                        {
                            DataUltimoBalanco = UteisForms.DataServidor().ToShortDateString();
                        }
                        else if (DataEntrada != "" && DataSaida == "")
                        {
                            DataUltimoBalanco = DataEntrada;
                        }
                        else if (DataEntrada == "" && DataSaida != "")
                        {
                            DataUltimoBalanco = DataSaida;
                        }
                        else if(System.Convert.ToDateTime(DataEntrada) <  System.Convert.ToDateTime(DataSaida))
                        {
                            DataUltimoBalanco = DataEntrada;
                        }
                        else
                        {
                            DataUltimoBalanco = DataSaida;
                        }

                    };
                    #endregion


                    // Upper bound for the daily replay, taken from the server rather than the
                    // local clock.
                    DateTime dataAcerto = UteisForms.DataServidor();

                    // The string is parsed with the current culture. An unparsable value throws
                    // and reaches the catch below, which passes it on to the caller.
                    DateTime DataInicial = System.Convert.ToDateTime(DataUltimoBalanco);
                    if (idBalanco <= 0)
                    {
                        DataInicial = DataInicial.AddDays(-1);
                    }

                    // The date is advanced before the day's steps run. With a balance the start day
                    // itself is not replayed here, only the balance entries booked on it. Without a
                    // balance the start is moved back one day so the first invoice day is replayed. The last pass
                    // covers the day after the server date. Example: start 10/01, server date
                    // 12/01 gives passes for 11/01, 12/01 and 13/01.
                    while (DataInicial <= dataAcerto)
                    {
                        // The progress text shows the date before it is advanced, so it names the
                        // day before the one the steps below process.
                        MensagemProcesando = "Reprocessando ... " + DataInicial.ToString();
                        DataInicial = DataInicial.AddDays(1);

                        #region Notas Entrada

                        // Within a day, incoming movements are posted first (entry invoices,
                        // recounts, transfers and production in), then outgoing ones, with exit
                        // invoices last. A false from any step rolls back the whole run, so no
                        // partial day is committed.
                        if (acertaEstoque_entrada(1, idProduto, DataInicial) == false)
                        {
                            tran.Rollback();
                            return false;
                        }

                        UteisForms.ArquivoLog(ArquivoMensagem, "Reprocesa Estoque - APOS acertaEstoque_entrada - ProdutoId : " + idProduto.ToString());

                        if (acertaEstoque_recontagem(idProduto, DataInicial) == false)
                        {
                            tran.Rollback();
                            return false;
                        }

                        UteisForms.ArquivoLog(ArquivoMensagem, "Reprocesa Estoque - APOS acertaEstoque_recontagem - ProdutoId : " + idProduto.ToString());


                        if (acertaEstoque_transferencia_entrada(idProduto, DataInicial) == false)
                        {
                            tran.Rollback();
                            return false;
                        }

                        if (acertaEstoque_producao_entrada(idProduto, DataInicial) == false)
                        {
                            tran.Rollback();
                            return false;
                        }

                        if (acertaEstoque_transferencia_saida(idProduto, DataInicial) == false)
                        {
                            tran.Rollback();
                            return false;
                        }

                        if (acertaEstoque_producao_saida(idProduto, DataInicial) == false)
                        {
                            tran.Rollback();
                            return false;
                        }

                        // Posts the components consumed by this product's production rows on exit
                        // invoices dated this day. This helper rethrows instead of returning
                        // false, so its failures leave through the catch below rather than through
                        // this rollback.
                        if (AcertaNfSaidaItensProducao(idProduto, DataInicial) == false )
                        {
                            tran.Rollback();
                            return false;
                        }


                        // Operation 2 marks exits; acertaEstoque_saida switches items whose CFOP
                        // is below 5000 to operation 1.
                        if (acertaEstoque_saida(2, idProduto, DataInicial) == false)
                        {
                            tran.Rollback();
                            return false;
                        }

                        #endregion
                    }

                    UteisForms.ArquivoLog(ArquivoMensagem, "Reprocesa Estoque - APOS acertaEstoque_saida - ProdutoId : " + idProduto.ToString());
                    // The single commit comes after every day has been replayed, so the zeroing
                    // from zeraMovimento and all the rebuilt postings become visible together.
                    tran.Commit();
                    UteisForms.ArquivoLog(ArquivoMensagem, "Reprocesa Estoque - APOS COMMIT - ProdutoId : " + idProduto.ToString());

                }

                return Retorno;

            }
            catch (Exception ex)
            {
                // Exceptions go on to the caller; by this point the using block has already
                // disposed the connection.
                throw ex;
            }
        }

        /// <summary>
        /// Removes the product's validity records for the current company and location inside the
        /// shared transaction, and turns any exception into false. It needs rmProdutoValidadeDAO,
        /// which only ReprocessaEstoque creates.
        /// </summary>
        private static bool ZerarProdutoValidade(int produtoID, int idLocalEstoque)
        {
            try
            {
                return rmProdutoValidadeDAO.ExcluirMovimentoProduto(produtoID, UteisEmpresa.IdEmpresa, idLocalEstoque, tran);
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Posts the quantities counted in balance idBalanco for this one product as the opening
        /// stock, using operation 13, CFOP 1102, the balance cost and the balance date. Rows are
        /// read through a new connection, while the postings use the shared transaction. A caught
        /// error is logged and returned as false, so ReprocessaEstoque rolls back.
        /// </summary>
        private static bool acertaEstoque_balanco( int idProduto, int idBalanco, string DataUltimoBalanco)
        {
            try
            {
                using (SqlConnection conn = new DB.ConexaoSql().Open())
                {
                    DAO.BalancoDAO rmDAO = new DAO.BalancoDAO(conn);

                    // LISTAR PRODUTOS REFERENTE AO BALANÇO:
                    string WhereString = " WHERE b.balanco_id = " + idBalanco.ToString() + "  and p.produto_id = " + idProduto.ToString();

                    // The filter is built from the two integer ids. An empty result posts nothing
                    // and still returns true.
                    foreach (POJOS.BalancoEstoque p in rmDAO.ProdutosBalanco(WhereString))
                    {
                        int idOperacaoEstorno = 0;
                        // Balance, recount, transfer and production postings all go to the
                        // location configured as IdLocalEstoqueSaida, which is the same location
                        // zeraMovimento cleared.
                        int IdLocalEstoque = Convert.ToInt32(POJOS.ConfiguracaoSistema.IdLocalEstoqueSaida);
                        decimal Quantidade = p.quantidade;
                        decimal PrecoVenda = 0, QuantidadeAnterior = 0, PrecoCusto = 0;
                        string CFOP = "1102", Historico = "";
                        int idNfItens = 0;
                        string DataWork = DataUltimoBalanco;


                        PrecoCusto = p.preco_custo;
                        Historico = "(RI)Balanço -  id: " + idBalanco.ToString();
                        QuantidadeAnterior = 0;

                        // Every replay in this class passes QuantidadeAnterior as 0, and the sale
                        // price here is 0 as well.
                        atualizaEstoque(idProduto, IdLocalEstoque, Quantidade, PrecoVenda, Historico, idNfItens, QuantidadeAnterior, 13, idOperacaoEstorno, CFOP, PrecoCusto, 0, 0, Convert.ToDateTime(DataWork));


                    }

                    return true;
                }
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLogErros("FrmCaixa", "AceertaEstoque", ex.Message);


                return false;
            }
        }
        /// <summary>
        /// Posts stock for the unconsolidated items of one exit invoice inside its own transaction.
        /// Returns false after a rollback if the item step reports failure, and true after the
        /// commit otherwise; exceptions are rethrown.
        /// </summary>
        public static bool ReprocessaEstoqueNaoConsolidadoNFSaida(int idNota)
        {
            Boolean Retorno = true;


            try
            {
                conexaoSQL_TRAN = new DB.ConexaoSql();
                using (conn_TRAN = conexaoSQL_TRAN.Open())
                {
                    rmUteisEstoque = new UteisEstoque(conn_TRAN);
                    rmMovimentaEstoqueDao = new DAO.MovimentaEstoqueDAO(conn_TRAN);
                    rmProdutoEstoqueDao = new DAO.ProdutoEstoqueDAO(conn_TRAN);
                    // acertaEstoque_saida_nao_consilidado uses this DAO to pass posted items to
                    // AtualizaConsolidadaEstoque within the same transaction.
                    rmNfSaidaItensDAO = new DAO.NfSaidaItensDAO(conn_TRAN);
                    tran = conn_TRAN.BeginTransaction(System.Data.IsolationLevel.ReadCommitted);

                    #region Notas Saída
                    if (acertaEstoque_saida_nao_consilidado(2, idNota) == false)
                    {
                        tran.Rollback();
                        return false;
                    }
                    #endregion


                    tran.Commit();
                }

                return Retorno;

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Catches up unconsolidated invoices in a date range. Tipo 1 handles entry invoices, Tipo
        /// 2 handles exit invoices, and any other value posts nothing and commits an empty
        /// transaction. The two dates are placed in the SQL as quoted text, so they must be in a
        /// form the database reads as dates.
        /// </summary>
        public static bool ReprocessaEstoqueNaoConsolidado(int Tipo, string data_inicial, string data_final)
        {
            Boolean Retorno = true;


            try
            {
                conexaoSQL_TRAN = new DB.ConexaoSql();
                using (conn_TRAN = conexaoSQL_TRAN.Open())
                {
                    rmUteisEstoque = new UteisEstoque(conn_TRAN);
                    rmMovimentaEstoqueDao = new DAO.MovimentaEstoqueDAO(conn_TRAN);
                    rmProdutoEstoqueDao = new DAO.ProdutoEstoqueDAO(conn_TRAN);
                    rmNfEntradaItensDAO = new DAO.NfEntradaItensDAO(conn_TRAN);
                    rmNfSaidaItensDAO = new DAO.NfSaidaItensDAO(conn_TRAN);
                    tran = conn_TRAN.BeginTransaction(System.Data.IsolationLevel.ReadCommitted);

                    #region Notas Entrada
                    if (Tipo == 1)
                    {
                        if (notas_entrada_nao_consolidadas(1, data_inicial, data_final) == false)
                        {
                            tran.Rollback();
                            Retorno = false;

                        }
                    }

                    #endregion

                    #region Notas Saída
                    if (Tipo == 2 && Retorno)
                    {
                        if (notas_saida_nao_consolidadas(2, data_inicial, data_final) == false)
                        {
                            tran.Rollback();
                            Retorno = false;
                        }
                    }
                    #endregion


                    // Commits only when no branch rolled back, because a transaction that was
                    // rolled back cannot be committed.
                    if (Retorno)
                    {
                        tran.Commit();
                    }
                }

            }
            catch (Exception ex)
            {
                // The flag is set, but the rethrow leaves the method, so the return below is not
                // reached when an exception occurs.
                Retorno = false;
                throw ex;
            }

            return Retorno;
        }
        /// <summary>
        /// Acerta Estoque Notas de Saida: 5.102'
        /// </summary>
        static bool acertaEstoque_saida(int Operacao, int idProduto, DateTime DataUltimoBalanco)
        {
            // Replays this product's exit invoice items for the day. Only items flagged
            // consolida_estoque "S" are posted, each with its own location, quantity, cost, CFOP
            // and invoice id, dated at the invoice's exit date. Any caught error is logged and
            // returned as false.
            try
            {
                using (SqlConnection conn = new DB.ConexaoSql().Open())
                {
                    DAO.NfSaidaItensDAO rmDAO = new DAO.NfSaidaItensDAO(conn);

                    #region Notas Saída
                    foreach (POJOS.NfSaidaItens p in rmDAO.ListarNotas(Convert.ToInt32(POJOS.ConfiguracaoSistema.IdLocalEstoqueSaida), idProduto, DataUltimoBalanco))
                    {
                        // Items flagged "N" are skipped here; acertaEstoque_saida_nao_consilidado
                        // posts those.
                        if (p.consolida_estoque == "S")
                        {
                            int IdOperador = 0;
                            int IdLocalEstoque = p.local_estoque_id;
                            decimal Quantidade = p.quantidade;
                            decimal PrecoVenda = p.preco_venda, QuantidadeAnterior = p.quantidade_anterior;
                            string CFOP = p.cfop, Historico = "";
                            string Codigo = p.EAN;
                            int idNfItens = p.nf_saida_itens_id;
                            string DataWork = p.data_saida.ToString();
                            decimal PrecoCusto = p.valor_custo;
                            int OperacaoItem = Operacao;
                            Historico = "(RI)NF Mod.: " + Codigo + " -  IdNota : " + p.nf_saida_id.ToString();

                            // Items whose CFOP is below 5000 are posted as operation 1 instead of
                            // the exit operation that was passed in. Example: "1202" gives 1, and
                            // "5102" keeps 2. An empty or non-numeric CFOP makes Convert.ToInt32
                            // throw, which ends the method with false.
                            if (Convert.ToInt32(CFOP) < 5000)
                            {
                                OperacaoItem = 1; //GAMBIARRA
                            }

                            QuantidadeAnterior = 0;

                            // The reprocessed idProduto is posted, which is the same id that was
                            // given to ListarNotas as its filter.
                            atualizaEstoque(idProduto, IdLocalEstoque, Quantidade, PrecoVenda, Historico, idNfItens, QuantidadeAnterior, OperacaoItem, IdOperador, CFOP, PrecoCusto, p.nf_saida_id, 0, Convert.ToDateTime(DataWork));
                        }
                    }
                    #endregion

                    return true;
                }
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLogErros("FrmCaixa", "AceertaEstoque", ex.Message);


                return false;
            }
        }

        /// <summary>
        /// Posts this day's outgoing transfers of the product as negative quantities. Example: a
        /// transfer of 4 is written as -4 with operation 21 and CFOP 5102 at the configured
        /// location, dated at the transfer's registration date.
        /// </summary>
        private static bool acertaEstoque_transferencia_saida( int idProduto, DateTime DataUltimoBalanco)
        {
            try
            {
                using (SqlConnection conn = new DB.ConexaoSql().Open())
                {
                    DAO.TransferenciaItensDAO rmDAO = new DAO.TransferenciaItensDAO(conn);

                    UteisForms.ArquivoLog(ArquivoMensagem, "Reprocesa Estoque - ANTES rmDAO.ListarRecontagem - ProdutoId : " + idProduto.ToString());

                    // Rows are read through a separate connection, filtered by company, configured
                    // location, product and day. If none are found, nothing is posted and the
                    // method returns true.
                    foreach (POJOS.TransferenciaItens p in rmDAO.ListarTransferenciasItens_saida(UteisEmpresa.IdEmpresa,Convert.ToInt32(POJOS.ConfiguracaoSistema.IdLocalEstoqueSaida), idProduto, DataUltimoBalanco))
                    {
                        UteisForms.ArquivoLog(ArquivoMensagem, "Reprocesa Estoque - ENTROU rmDAO.ListarRecontagem - ProdutoId : " + idProduto.ToString() + " QTE:" + p.quantidade.ToString());


                        int idOperacaoEstorno = 0;
                        int idProdutoEstoque = p.produto_id;
                        int IdLocalEstoque = Convert.ToInt32(POJOS.ConfiguracaoSistema.IdLocalEstoqueSaida);
                        decimal Quantidade = p.quantidade;
                        decimal PrecoVenda = 0, QuantidadeAnterior = 0, PrecoCusto = 0;
                        string CFOP = "", Historico = "";
                        int idNfItens = 0;
                        string DataWork = p.data_cadastro.ToString();

                        PrecoCusto = p.preco_custo;

                        CFOP = "5102";
                        Quantidade = Quantidade * -1;
                        Historico = "(RI)Transferência Estoque - Transf. Id:  " + p.transferencia_id.ToString();

                        int IdOperacao = 21;

                        QuantidadeAnterior = 0;

                        atualizaEstoque(idProduto, IdLocalEstoque, Quantidade, PrecoVenda, Historico, idNfItens, QuantidadeAnterior, IdOperacao, idOperacaoEstorno, CFOP, PrecoCusto, 0, 0, Convert.ToDateTime(DataWork));

                    }
                }



                return true;
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLogErros("FrmCaixa", "AceertaEstoque", ex.Message);


                return false;
            }
        }
        
        /// <summary>
        /// Posts this day's production consumption of the product, read from
        /// ProducaoItemInsumosDAO, with the listed quantity and its sign unchanged, operation 21
        /// and CFOP 5102, dated at the production date.
        /// </summary>
        private static bool acertaEstoque_producao_saida( int idProduto, DateTime DataUltimoBalanco)
        {
            try
            {
                using (SqlConnection conn = new DB.ConexaoSql().Open())
                {
                    DAO.ProducaoItemInsumosDAO rmDAO = new DAO.ProducaoItemInsumosDAO(conn);

                    UteisForms.ArquivoLog(ArquivoMensagem, "Reprocesa Estoque - ANTES rmDAO.ListarRecontagem - ProdutoId : " + idProduto.ToString());

                    foreach (POJOS.ProducaoItem p in rmDAO.ListarProducaoItens_saida(UteisEmpresa.IdEmpresa, idProduto, DataUltimoBalanco))
                    {
                        UteisForms.ArquivoLog(ArquivoMensagem, "Reprocesa Estoque - ENTROU rmDAO.ListarRecontagem - ProdutoId : " + idProduto.ToString() + " QTE:" + p.quantidade.ToString());


                        int idOperacaoEstorno = 0;
                        int idProdutoEstoque = p.produto_id;
                        int IdLocalEstoque = Convert.ToInt32(POJOS.ConfiguracaoSistema.IdLocalEstoqueSaida);
                        decimal Quantidade = p.quantidade;
                        decimal PrecoVenda = 0, QuantidadeAnterior = 0, PrecoCusto = 0;
                        string CFOP = "", Historico = "";
                        int idNfItens = 0;
                        string DataWork = p.data_producao.ToString();

                        PrecoCusto = p.preco_custo;

                        CFOP = "5102";
                        Quantidade = Quantidade;
                        Historico = "(RI)Produção Estoque - ProducaoId:  " + p.producao_id.ToString();

                        int IdOperacao = 21;

                        QuantidadeAnterior = 0;

                        atualizaEstoque(idProduto, IdLocalEstoque, Quantidade, PrecoVenda, Historico, idNfItens, QuantidadeAnterior, IdOperacao, idOperacaoEstorno, CFOP, PrecoCusto, 0, 0, Convert.ToDateTime(DataWork));

                    }
                }



                return true;
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLogErros("FrmCaixa", "AceertaEstoque", ex.Message);


                return false;
            }
        }
        
        /// <summary>
        /// Replays manual recounts of the product for the day with operation 14, and
        /// quantidade_atual decides the direction. Example: 7 is posted as 7 with CFOP 1102, -3 is
        /// posted as 3 with CFOP 5102, and 0 takes the else branch and is posted as 0 with CFOP
        /// 5102.
        /// </summary>
        private static bool acertaEstoque_recontagem( int idProduto, DateTime DataUltimoBalanco)
        {
            try
            {
                using (SqlConnection conn = new DB.ConexaoSql().Open())
                {
                    DAO.ProdutoRecontagemEstoqueDAO rmDAO = new DAO.ProdutoRecontagemEstoqueDAO(conn);

                    UteisForms.ArquivoLog(ArquivoMensagem, "Reprocesa Estoque - ANTES rmDAO.ListarRecontagem - ProdutoId : " + idProduto.ToString());

                    foreach (POJOS.ProdutoRecontagemEstoque p in rmDAO.ListarRecontagem(Convert.ToInt32(POJOS.ConfiguracaoSistema.IdLocalEstoqueSaida), idProduto, DataUltimoBalanco))
                    {
                        UteisForms.ArquivoLog(ArquivoMensagem, "Reprocesa Estoque - ENTROU rmDAO.ListarRecontagem - ProdutoId : " + idProduto.ToString() + " QTE:" + p.quantidade_atual.ToString());


                        int idOperacaoEstorno = 0;
                        int idProdutoEstoque = p.produto_id;
                        int IdLocalEstoque = Convert.ToInt32(POJOS.ConfiguracaoSistema.IdLocalEstoqueSaida);
                        decimal Quantidade = p.quantidade_atual;
                        decimal PrecoVenda = 0, QuantidadeAnterior = 0, PrecoCusto = 0;
                        string CFOP = "", Historico = "";
                        int idNfItens = 0;
                        string DataWork = p.data_cadastro.ToString();

                        PrecoCusto = p.preco_custo;

                        if (Quantidade > 0)
                        {
                            CFOP = "1102";
                        }
                        else
                        {
                            CFOP = "5102";
                             Quantidade = Quantidade * -1;
                        }


                        Historico = "(RI)Recontagem Manual de Estoque  ";

                        int IdOperacao = 14;

                        QuantidadeAnterior = 0;

                        atualizaEstoque(idProduto, IdLocalEstoque, Quantidade, PrecoVenda, Historico, idNfItens, QuantidadeAnterior, IdOperacao, idOperacaoEstorno, CFOP, PrecoCusto, 0, 0, Convert.ToDateTime(DataWork));

                    }
                }



                return true;
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLogErros("FrmCaixa", "AceertaEstoque", ex.Message);


                return false;
            }
        }

        
        /// <summary>
        /// Posts this day's incoming transfers of the product with their listed quantity, operation
        /// 21 and CFOP 1102 at the configured location, dated at the registration date.
        /// </summary>
        private static bool acertaEstoque_transferencia_entrada( int idProduto, DateTime DataUltimoBalanco)
        {
            try
            {
                using (SqlConnection conn = new DB.ConexaoSql().Open())
                {
                    DAO.TransferenciaItensDAO rmDAO = new DAO.TransferenciaItensDAO(conn);

                    UteisForms.ArquivoLog(ArquivoMensagem, "Reprocesa Estoque - ANTES rmDAO.ListarRecontagem - ProdutoId : " + idProduto.ToString());

                    foreach (POJOS.TransferenciaItens p in rmDAO.ListarTransferenciasItens_entrada(UteisEmpresa.IdEmpresa, Convert.ToInt32(POJOS.ConfiguracaoSistema.IdLocalEstoqueSaida), idProduto, DataUltimoBalanco))
                    {
                        UteisForms.ArquivoLog(ArquivoMensagem, "Reprocesa Estoque - ENTROU rmDAO.ListarRecontagem - ProdutoId : " + idProduto.ToString() + " QTE:" + p.quantidade.ToString());


                        int idOperacaoEstorno = 0;
                        int idProdutoEstoque = p.produto_id;
                        int IdLocalEstoque = Convert.ToInt32(POJOS.ConfiguracaoSistema.IdLocalEstoqueSaida);
                        decimal Quantidade = p.quantidade;
                        decimal PrecoVenda = 0, QuantidadeAnterior = 0, PrecoCusto = 0;
                        string CFOP = "", Historico = "";
                        int idNfItens = 0;
                        string DataWork = p.data_cadastro.ToString();

                        PrecoCusto = p.preco_custo;

                        CFOP = "1102";
                        Historico = "(RI)Transferência Estoque - Transf. Id:  " + p.transferencia_id.ToString();

                        int IdOperacao = 21;

                        QuantidadeAnterior = 0;

                        atualizaEstoque(idProduto, IdLocalEstoque, Quantidade, PrecoVenda, Historico, idNfItens, QuantidadeAnterior, IdOperacao, idOperacaoEstorno, CFOP, PrecoCusto, 0, 0, Convert.ToDateTime(DataWork));

                    }
                }



                return true;
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLogErros("FrmCaixa", "AceertaEstoque", ex.Message);


                return false;
            }
        }
        
        /// <summary>
        /// Posts this day's production output of the product with operation 21 and CFOP 1102 at the
        /// configured location, dated at the production date.
        /// </summary>
        private static bool acertaEstoque_producao_entrada( int idProduto, DateTime DataUltimoBalanco)
        {
            try
            {
                using (SqlConnection conn = new DB.ConexaoSql().Open())
                {
                    DAO.ProducaoItemDAO rmDAO = new DAO.ProducaoItemDAO(conn);

                    UteisForms.ArquivoLog(ArquivoMensagem, "Reprocesa Estoque - ANTES rmDAO.ListarRecontagem - ProdutoId : " + idProduto.ToString());

                    foreach (POJOS.ProducaoItem p in rmDAO.ListarProducaoItens_entrada(UteisEmpresa.IdEmpresa, idProduto, DataUltimoBalanco))
                    {
                        UteisForms.ArquivoLog(ArquivoMensagem, "Reprocesa Estoque - ENTROU rmDAO.ListarRecontagem - ProdutoId : " + idProduto.ToString() + " QTE:" + p.quantidade.ToString());


                        int idOperacaoEstorno = 0;
                        int idProdutoEstoque = p.produto_id;
                        int IdLocalEstoque = Convert.ToInt32(POJOS.ConfiguracaoSistema.IdLocalEstoqueSaida);
                        decimal Quantidade = p.quantidade;
                        decimal PrecoVenda = 0, QuantidadeAnterior = 0, PrecoCusto = 0;
                        string CFOP = "", Historico = "";
                        int idNfItens = 0;
                        string DataWork = p.data_producao.ToString();

                        PrecoCusto = p.preco_custo;

                        CFOP = "1102";
                        Historico = "(RI)Produção Estoque - ProducaoId:  " + p.producao_id.ToString();

                        int IdOperacao = 21;

                        QuantidadeAnterior = 0;

                        atualizaEstoque(idProduto, IdLocalEstoque, Quantidade, PrecoVenda, Historico, idNfItens, QuantidadeAnterior, IdOperacao, idOperacaoEstorno, CFOP, PrecoCusto, 0, 0, Convert.ToDateTime(DataWork));

                    }
                }



                return true;
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLogErros("FrmCaixa", "AceertaEstoque", ex.Message);


                return false;
            }
        }


        /// <summary>
        /// Replays entry invoice items of the product for the given day, posting only items flagged
        /// "S". The unit quantity is used, the net cost fills both the sale-price and cost
        /// arguments, and the entry invoice id is passed so the movement refers to it. Each item
        /// keeps its own location and CFOP.
        /// </summary>
        static bool acertaEstoque_entrada(int Operacao, int idProduto, DateTime DataBalanco)
        {
            try
            {
                using (SqlConnection conn = new DB.ConexaoSql().Open())
                {
                    DAO.NfEntradaItensDAO rmDAO = new DAO.NfEntradaItensDAO(conn);
                    // The listing is filtered by the configured location, but each posting still
                    // uses the item's own local_estoque_id.
                    foreach (POJOS.NfEntradaItens p in rmDAO.ListarNotas(Convert.ToInt32(POJOS.ConfiguracaoSistema.IdLocalEstoqueSaida),idProduto,DataBalanco))
                    {
                        if (p.consolida_estoque == "S")
                        {
                            int idOperador = 0;
                            int IdLocalEstoque = p.local_estoque_id;
                            decimal Quantidade = p.quantidade_unitaria;
                            decimal PrecoVenda = p.preco_custo_liquido, QuantidadeAnterior = p.quantidade_anterior;
                            string CFOP = p.cfop, Historico = "";
                            int idNfItens = p.nf_entrada_itens_id;
                            string DataWork = p.data_entrada.ToString();
                            decimal PrecoCusto = p.preco_custo_liquido;
                            Historico = "(RI)NF Entrada -  id: " + p.nf_entrada_id.ToString();
                            
                            QuantidadeAnterior = 0;

                            atualizaEstoque(idProduto, IdLocalEstoque, Quantidade, PrecoVenda, Historico, idNfItens, QuantidadeAnterior, Operacao, idOperador, CFOP, PrecoCusto, 0, p.nf_entrada_id, Convert.ToDateTime(DataWork));
                        }
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLogErros("FrmCaixa", "AceertaEstoque", ex.Message);

                return false;
            }
        }

        /// <summary>
        /// Posting path for the replays. It fills a new movement with the current company, the
        /// logged-in user and the arguments, then hands it to UteisEstoque.atualizaEstoque inside
        /// the shared transaction. It depends on rmUteisEstoque and tran having been set by a stock
        /// entry point. Errors are logged and rethrown to the calling helper's catch, and most
        /// helpers turn them into false.
        /// </summary>
        private static void atualizaEstoque(int IdProduto, int IdLocalEstoque, decimal Quantidade, decimal PrecoVenda, string Historico, int IdNfItens, decimal QuantidadeAnterior, int Operacao, int IdOperacaoEstorno, string Cfop, decimal PrecoCusto, int IdNfSaida, int IdNfEntrada, DateTime DataMovimento)
        {

            try
            {
                // A new object is built for each posting, so no value carries over from the
                // previous movement.
                rmMovimentaEstoque = new POJOS.MovimentaEstoque();
                rmMovimentaEstoque.IdEmpresa = UteisEmpresa.IdEmpresa;
                rmMovimentaEstoque.IdLocalEstoque = IdLocalEstoque;
                rmMovimentaEstoque.IdProduto = IdProduto;
                rmMovimentaEstoque.IdOperacaoMovimentaEstoque = Operacao;
                rmMovimentaEstoque.Quantidade = Quantidade;
                rmMovimentaEstoque.PrecoCusto = PrecoCusto;
                rmMovimentaEstoque.Historico = Historico;
                rmMovimentaEstoque.IdUsuarioCadastro = POJOS.ConfigRetaguarda.IdLogin;
                rmMovimentaEstoque.IdNfItens = IdNfItens;
                rmMovimentaEstoque.QuantidadeAnterior = QuantidadeAnterior;
                rmMovimentaEstoque.IdOperacaoEstorno = IdOperacaoEstorno;
                rmMovimentaEstoque.CFOP = Cfop;
                rmMovimentaEstoque.data_movimento = DataMovimento;
                rmMovimentaEstoque.nf_entrada_id = IdNfEntrada;
                rmMovimentaEstoque.nf_saida_id = IdNfSaida;


                // The posting joins the shared transaction, so a later rollback removes it as
                // well.
                rmUteisEstoque.atualizaEstoque(rmMovimentaEstoque, tran);

                int idOperacaoMovimentaEstoque = rmMovimentaEstoque.IdOperacaoMovimentaEstoque;
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLogErros("UteisReprocessa", "atualizaestoque", ex.Message);
                throw ex;
            }


        }

        /// <summary>
        /// Variant for unconsolidated exit items. If BaixarEstoqueInsumos finds component rows for
        /// the item, those components are posted instead of the item and ControleInsumo is raised.
        /// Otherwise the item itself is posted, as in atualizaEstoque.
        /// </summary>
        private static void atualizaEstoqueSaidaNaoConsolidade(int IdProduto, int IdLocalEstoque, decimal Quantidade, decimal PrecoVenda, string Historico, int IdNfItens, decimal QuantidadeAnterior, int Operacao, int IdOperacaoEstorno, string Cfop, decimal PrecoCusto, int IdNfSaida, int IdNfEntrada, DateTime DataMovimento)
        {

            try
            {
                rmMovimentaEstoque = new POJOS.MovimentaEstoque();
                rmMovimentaEstoque.IdEmpresa = UteisEmpresa.IdEmpresa;
                rmMovimentaEstoque.IdLocalEstoque = IdLocalEstoque;
                rmMovimentaEstoque.IdProduto = IdProduto;
                rmMovimentaEstoque.IdOperacaoMovimentaEstoque = Operacao;
                rmMovimentaEstoque.Quantidade = Quantidade;
                rmMovimentaEstoque.PrecoCusto = PrecoCusto;
                rmMovimentaEstoque.Historico = Historico;
                rmMovimentaEstoque.IdUsuarioCadastro = POJOS.ConfigRetaguarda.IdLogin;
                rmMovimentaEstoque.IdNfItens = IdNfItens;
                rmMovimentaEstoque.QuantidadeAnterior = QuantidadeAnterior;
                rmMovimentaEstoque.IdOperacaoEstorno = IdOperacaoEstorno;
                rmMovimentaEstoque.CFOP = Cfop;
                rmMovimentaEstoque.data_movimento = DataMovimento;
                rmMovimentaEstoque.nf_entrada_id = IdNfEntrada;
                rmMovimentaEstoque.nf_saida_id = IdNfSaida;

                if (BaixarEstoqueInsumos(IdNfItens, IdNfSaida, IdProduto, rmUteisEstoque, tran, POJOS.ConfigRetaguarda.IdLogin, UteisEmpresa.IdEmpresa) == false)
                {
                    rmUteisEstoque.atualizaEstoque(rmMovimentaEstoque, tran);
                }
                else
                {
                    // Tells the caller that the item was handled through its components, so it is
                    // not passed on to AtualizaConsolidadaEstoque.
                    ControleInsumo = true;
                }

                int idOperacaoMovimentaEstoque = rmMovimentaEstoque.IdOperacaoMovimentaEstoque;
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLogErros("UteisReprocessa", "atualizaestoque", ex.Message);
                throw ex;
            }


        }

        /// <summary>
        /// Looks up the production component rows of one exit invoice item and posts those still
        /// flagged "N" with operation 24, CFOP 5102 and zero price and cost, dated at the current
        /// server date. Returns true when at least one component row exists, even if every row was
        /// already "S" and nothing was posted, and false when the item has none. Exceptions are
        /// rethrown.
        /// </summary>
        private static bool BaixarEstoqueInsumos(int IdNfSaidaItens, int idNota, int idProduto, UteisEstoque rmUteisEstoque, SqlTransaction Tran, int IdOperador, int IdEmpresaId)
        {
            bool Retorno = false;
            try
            {

                //############# LISTAR NA TABELA DE INSUMOS E BAIXAR O PRODUTO ############


                using (SqlConnection conn = new DB.ConexaoSql().Open())
                {
                    DAO.NfSaidaItensProducaoDAO rmDAO = new DAO.NfSaidaItensProducaoDAO(conn);

                    // The filter is built from the integer item id.
                    string Where = " WHERE nf_saida_itens_id   = " + IdNfSaidaItens.ToString();

                    foreach (POJOS.NfSaidaItensProducao p in rmDAO.TodosRegistros(Where))
                    {
                        int idOperacaoEstorno = 0;
                        int idProdutoEstoque = p.produto_id;
                        int IdLocalEstoque = p.local_estoque_Id;
                        decimal Quantidade = p.quantidade;
                        decimal PrecoVenda = 0, QuantidadeAnterior = 0, PrecoCusto = 0;
                        string CFOP = "", Historico = "";

                        PrecoCusto = 0;

                        CFOP = "5102";
                        Historico = "Baixa Insumo: IdNota:" + idNota.ToString() + " ProdutoId - " + idProduto.ToString() + " IdItemNota:" + p.nf_saida_itens_producao_id.ToString();
                        PrecoCusto = PrecoVenda;

                        if (p.consolida_estoque == "N")
                        {
                            // The component's own product and location are posted, and the
                            // production row id goes in the invoice-item argument.
                            atualizaEstoque(idProdutoEstoque, IdLocalEstoque, Quantidade, PrecoVenda, Historico, p.nf_saida_itens_producao_id, 0, 24, idOperacaoEstorno, CFOP, PrecoVenda, p.nf_saida_id, 0, UteisForms.DataServidor());
                        }

                        Retorno = true;
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return Retorno;
        }
        /// <summary>
        /// Acerta Estoque Notas de Saida: 5.102'
        /// </summary>
        static bool acertaEstoque_saida_nao_consilidado(int Operacao, int idNota)
        {
            // Posts the unconsolidated items of one exit invoice. Items flagged "N" whose CFOP is
            // not 5929, 6929, 5922 or 6922 go through atualizaEstoqueSaidaNaoConsolidade with
            // their own product, location and invoice date. Errors are logged and returned as
            // false.
            try
            {
                using (SqlConnection conn = new DB.ConexaoSql().Open())
                {
                    DAO.NfSaidaItensDAO rmDAO = new DAO.NfSaidaItensDAO(conn);

                    #region Notas Saída
                    foreach (POJOS.NfSaidaItens p in rmDAO.ItensNaoConsolidado(idNota))
                    {
                        if (p.consolida_estoque == "N")
                        {
                            int idOperador = 0;
                            int idProduto = p.produto_id;
                            int IdLocalEstoque = p.local_estoque_id;
                            decimal Quantidade = p.quantidade;
                            decimal PrecoVenda = p.preco_venda, QuantidadeAnterior = p.quantidade_anterior;
                            string CFOP = p.cfop, Historico = "";
                            int idNfItens = p.nf_saida_itens_id;
                            decimal PrecoCusto = p.valor_custo;
                            string DataWork = p.data_saida.ToString();
                            Historico = "(RI)NFe -  id: " + idNota.ToString();
                            // Items with these four CFOPs are neither posted nor passed to
                            // AtualizaConsolidadaEstoque.
                            if (CFOP != "5929" && CFOP != "6929" && CFOP != "5922" && CFOP != "6922")
                            {
                                QuantidadeAnterior = 0;

                                // Reset before each item so the flag reflects only this item's
                                // component lookup.
                                ControleInsumo = false;

                                atualizaEstoqueSaidaNaoConsolidade(idProduto, IdLocalEstoque, Quantidade, PrecoVenda, Historico, idNfItens, QuantidadeAnterior, Operacao, idOperador, CFOP, PrecoCusto, p.nf_saida_id, 0, Convert.ToDateTime(DataWork));

                                // Only items posted as themselves are passed to
                                // AtualizaConsolidadaEstoque inside the shared transaction; items
                                // handled through their components are left as they are.
                                if (ControleInsumo == false)
                                {
                                    rmNfSaidaItensDAO.AtualizaConsolidadaEstoque(p, tran);
                                }
                            }
                        }
                    }
                    return true;
                    #endregion
                }
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLogErros("UteisReprocessa", "AceertaEstoque", ex.Message);

                return false;
            }
        }
        /// <summary>
        /// Acerta Estoque Notas de Saida de itens de produção: 5.102'
        /// </summary>
        static bool AcertaNfSaidaItensProducao(int IdProduto, DateTime DataMovimento)
        {
            // Posts the production component rows of the reprocessed product on exit invoices of
            // the given day that are flagged "S", with operation 24, CFOP 5102 and zero price and
            // cost. It returns true whenever no exception occurs, including when no row matches;
            // exceptions are rethrown rather than turned into false.
            bool Retorno = true;
            try
            {
                using (SqlConnection conn = new DB.ConexaoSql().Open())
                {
                    DAO.NfSaidaItensProducaoDAO rmDAO = new DAO.NfSaidaItensProducaoDAO(conn);

                    // The day is written into the SQL with DateTime.ToString, so the text follows
                    // the current culture and includes a time of day. A row matches only if the
                    // database reads that text as the same value as data_saida.
                    string Where = " WHERE a.produto_id  = " + IdProduto.ToString() + " and c.data_saida = '" + DataMovimento.ToString() + "'";

                    #region Notas Saída
                    foreach (POJOS.NfSaidaItensProducao p in rmDAO.ListarPorIdProdudo(Where))
                    {
                        int idOperador = 0;
                        int idProdutoEstoque = p.produto_id;
                        int IdLocalEstoque = p.local_estoque_Id;
                        decimal Quantidade = p.quantidade;
                        decimal PrecoVenda = 0, QuantidadeAnterior = 0, PrecoCusto = 0;
                        string CFOP = "", Historico = "";
                        PrecoVenda = 0;

                        CFOP = "5102";

                        string consolida_estoque = p.consolida_estoque;
                        Historico = "RI-Baixa Insumo: IdNota:" + p.nf_saida_id.ToString() + " ProdutoId - " + IdProduto.ToString() + " IdItemNota:" + p.nf_saida_itens_producao_id.ToString();
                        PrecoCusto = PrecoVenda;

                        if (consolida_estoque == "S")
                        {
                            // The reprocessed IdProduto is posted rather than the row's
                            // produto_id, and the movement is dated at the replayed day.
                            atualizaEstoque(IdProduto, IdLocalEstoque, Quantidade, PrecoVenda, Historico, p.nf_saida_itens_producao_id, 0, 24, idOperador, CFOP, PrecoVenda, p.nf_saida_id, 0, Convert.ToDateTime(DataMovimento));
                        }

                        Retorno = true;
                    }
                    #endregion
                }

            }
            catch (Exception ex)
            {
                Retorno = false;
                throw ex;
            }
            return Retorno;
        }

        /// <summary>
        /// Derives the entry and exit CFOPs for the products linked to one tax-rate row and writes
        /// them, with the row's CST, through ProdutoDAO on a separate connection and outside any
        /// transaction. Errors are logged and returned as false.
        /// </summary>
        static bool atualizaCfopCstProduto(POJOS.AliquotaEcf obj)
        {
            try
            {
                using (SqlConnection conn = new DB.ConexaoSql().Open())
                {
                    DAO.ProdutoDAO rmDAO = new DAO.ProdutoDAO(conn);

                    string CFOP = "1102";
                    string CFOP_SAIDA = obj.cfop_venda;
                    // CST "060" switches to the 1403/5403 pair, and any other CST keeps entry 1102
                    // and exit cfop_venda. Example: CST "060" with cfop_venda "5102" writes entry
                    // 1403 and exit 5403, while cfop_venda is still passed unchanged as the third
                    // argument.
                    if (obj.cod_cst == "060")
                    {
                        CFOP = "1403";
                        CFOP_SAIDA = "5403";
                    }

                    rmDAO.AtualizaCFOP_CST(obj.aliquota_ecf_id, CFOP, obj.cfop_venda, CFOP_SAIDA, obj.cod_cst, UteisEmpresa.IdEmpresa);

                    return true;
                }
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLogErros("UteisReprocessa", "atualizaCfopCstProduto", ex.Message);


                return false;
            }
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal, and turns null
        /// into an empty string. Example: a'b becomes a''b.
        /// </summary>
        static string EscapaAspas(string valor)
        {
            return valor == null ? "" : valor.Replace("'", "''");
        }

        /// <summary>
        /// Finds exit invoices in the date range that have unconsolidated items and hands each one
        /// to acertaEstoque_saida_nao_consilidado, which posts under the transaction opened by
        /// ReprocessaEstoqueNaoConsolidado. The listing runs on a separate connection. Returns true
        /// once the loop ends, and false when an exception reaches this method's catch.
        /// </summary>
        static bool notas_saida_nao_consolidadas(int Operacao, string data_inicial, string data_final)
        {
            try
            {
                using (SqlConnection conn = new DB.ConexaoSql().Open())
                {
                    DAO.NfSaidaDAO rmDAO = new DAO.NfSaidaDAO(conn);

                    int CONT = 0;

                    #region Notas Saída
                    // GROUP BY gives one id per invoice, so an invoice with several qualifying
                    // items is processed once. BETWEEN includes both date bounds.
                    string query_custom = "select b.nf_saida_id from nf_saida_itens (NOLOCK) a "
                    + "   inner join nf_saida (NOLOCK) b on a.nf_saida_id =  b.nf_saida_id "
                    + "where consolida_estoque = 'N' "
                    + "AND b.empresa_id = " + UteisEmpresa.IdEmpresa.ToString() + " "
                    + "and b.status_sefaz not in ( 3, 101) "
                    + "and b.status_nf_saida = 'F' "
                     + "and a.cfop NOT IN('5929', '6929') "
                     + "and b.data_saida BETWEEN '" + EscapaAspas(data_inicial) + "' AND '" + EscapaAspas(data_final) + "' "
                    + "group by b.nf_saida_id ";

                    // Invoices are processed one after another under the caller's transaction, and
                    // the count feeds the progress text.
                    foreach (POJOS.NfSaida p in rmDAO.NotasNaoConsilidadas(query_custom))
                    {
                        CONT++;

                        int IdNota = p.nf_saida_id ;

                        MensagemProcesando = "Reprecessando Saida ...IdNota: " + IdNota.ToString() + " " + CONT.ToString();
                        acertaEstoque_saida_nao_consilidado(Operacao, IdNota);

                    }

                    return true;
                    #endregion
                }
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLogErros("FrmCaixa", "AceertaEstoque", ex.Message);


                return false;
            }
        }
        /// <summary>
        /// Same flow for entry invoices: it lists invoices in the range that have unconsolidated
        /// items and hands each one to acertaEstoque_entrada_nao_consilidado under the caller's
        /// transaction. Errors in the listing are logged and returned as false.
        /// </summary>
        static bool notas_entrada_nao_consolidadas(int Operacao, string data_inicial, string data_final)
        {
            try
            {
                using (SqlConnection conn = new DB.ConexaoSql().Open())
                {
                    int CONT = 0;
                    DAO.NfEntradaDAO rmDAO = new DAO.NfEntradaDAO(conn);

                    #region Notas Entrada

                    // Grouping gives one id per invoice, and both date bounds are escaped with
                    // EscapaAspas and included by BETWEEN.
                    string query_custom = "select b.nf_entrada_id "
                     + "from nf_entrada_itens a (nolock) "
                     + " inner join nf_entrada b (nolock) on a.nf_entrada_id =  b.nf_entrada_id "
                     + "where b.nf_saida_id = 0 " //SOMENTE ENTRADA QUE NÃO SAÍRAM
                     + "AND a.consolida_estoque = 'N' "
                     + "AND b.empresaid = " + UteisEmpresa.IdEmpresa.ToString() + " "
                     + "and b.status_nf_entrada = 'F' "
                     + "and b.data_entrada BETWEEN '" + EscapaAspas(data_inicial) + "' " + "AND '" + EscapaAspas(data_final) + "' "
                    + "GROUP BY b.nf_entrada_id";


                    foreach (POJOS.NfEntrada p in rmDAO.NotasNaoConsilidadas(query_custom))
                    {
                        CONT++;

                        int IdNota = p.nf_entrada_id ;

                        MensagemProcesando = "Reprecessando Entradas ...IdNota: " + IdNota.ToString() + " " + CONT.ToString();
                        acertaEstoque_entrada_nao_consilidado(Operacao, IdNota);

                    }

                    return true;
                    #endregion
                }
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLogErros("FrmCaixa", "AceertaEstoque", ex.Message);


                return false;
            }
        }

        /// <summary>
        /// Posts the unconsolidated items of one entry invoice with their own product, location,
        /// unit quantity and net cost, then passes each item to AtualizaConsolidadaEstoque in the
        /// shared transaction. It needs rmNfEntradaItensDAO, which only
        /// ReprocessaEstoqueNaoConsolidado creates. Errors are logged and returned as false.
        /// </summary>
        static bool acertaEstoque_entrada_nao_consilidado(int Operacao, int idNota)
        {
            try
            {
                using (SqlConnection conn = new DB.ConexaoSql().Open())
                {
                    DAO.NfEntradaItensDAO rmDAO = new DAO.NfEntradaItensDAO(conn);
                    foreach (POJOS.NfEntradaItens p in rmDAO.ItensNaoConsolidado(idNota))
                    {
                        if (p.consolida_estoque == "N")
                        {
                            int idOperador = 0;
                            int idProduto = p.produto_id;
                            int IdLocalEstoque = p.local_estoque_id;
                            decimal Quantidade = p.quantidade_unitaria;
                            decimal PrecoVenda = p.preco_custo_liquido, QuantidadeAnterior = p.quantidade_anterior;
                            string CFOP = p.cfop, Historico = "";
                            int idNfItens = p.nf_entrada_itens_id;
                            string DataWork = p.data_entrada.ToString();
                            decimal PrecoCusto = p.preco_custo_liquido;

                            // An empty CFOP is posted as 1102, while a null CFOP is left
                            // unchanged.
                            if (CFOP == "")
                                CFOP = "1102";

                            Historico = "(RI)NF Entrada -  id: " + idNota.ToString();

                            QuantidadeAnterior = 0;

                            atualizaEstoque(idProduto, IdLocalEstoque, Quantidade, PrecoVenda, Historico, idNfItens, QuantidadeAnterior, Operacao, idOperador, CFOP, PrecoCusto, 0, p.nf_entrada_id, Convert.ToDateTime(DataWork));

                            // This runs after the posting, so an item reaches consolidation only
                            // when its movement was written without an exception.
                            rmNfEntradaItensDAO.AtualizaConsolidadaEstoque(p, tran);
                            }
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLogErros("FrmCaixa", "AceertaEstoque", ex.Message);


                return false;
            }
        }


        /// <summary>
        /// Clears the product at the configured location before a replay: it zeroes the stock,
        /// deletes the movement history and removes the validity records, with the shared
        /// transaction passed to each call. The replay therefore starts from nothing, and a
        /// rollback also undoes the clearing. It needs the DAOs that ReprocessaEstoque creates.
        /// </summary>
        static void zeraMovimento( int idProduto)
        {
            try
            {
                int IdLocalEstoque = Convert.ToInt32(POJOS.ConfiguracaoSistema.IdLocalEstoqueSaida);

                rmProdutoEstoqueDao.ZerarEstoque(IdLocalEstoque, idProduto, tran);

                MensagemProcesando = "Apagamento Historico Movimentação...";
                rmMovimentaEstoqueDao.ApagarMovimento(IdLocalEstoque, idProduto, tran);

                ZerarProdutoValidade(idProduto, IdLocalEstoque);


            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLogErros("UteisReprocessa", "atualizaestoque", ex.Message);
                throw ex;
            }
        }
         
        /// <summary>
        /// Walks every tax-rate row and rewrites its products' CFOP and CST through
        /// atualizaCfopCstProduto, one row at a time and without a transaction. A failing row is
        /// logged inside that call and the loop goes on, so this returns false only when the
        /// listing itself throws.
        /// </summary>
        public static bool reprocessa_produtos_cfop_cst_vasio()
        {
            try
            {
                using (SqlConnection conn = new DB.ConexaoSql().Open())
                {
                    DAO.AliquotaEcfDAO rmDao = new DAO.AliquotaEcfDAO(conn);

                    int CONT = 0;
                    foreach (POJOS.AliquotaEcf p in rmDao.TodosRegistros(""))
                    {
                        CONT++;
                        MensagemProcesando = "Reprecessando " + CONT.ToString();

                        atualizaCfopCstProduto(p);

                    }

                    return true;
                }
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLogErros("FrmCaixa", "AceertaEstoque", ex.Message);


                return false;
            }
        }

        #endregion

        #region Reprocessa
        /// <summary>
        /// Transaction begun by each stock entry point on conn_TRAN. Every write helper passes it,
        /// so helpers only work while an entry point's run is open.
        /// </summary>
        private static SqlTransaction tran = null;
        #endregion
    }
}
