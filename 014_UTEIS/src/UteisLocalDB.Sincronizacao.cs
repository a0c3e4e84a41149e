/*
 * Moves data in both directions between the local database (ConexaoSql.SetarConexao "2") and the
 * central server ("1"). AplicarSincronizacaoIncremental reads the server's change queue from this
 * station's last sequence pointer. It applies the changes to local tables in three dependency
 * passes inside one local transaction, then records the new pointer and sync time on the server.
 * EnviarFechamentoServidor and EnviarVendasServidor push unsynchronized local cash closings and
 * finished sales to the server under a server transaction plus a local one, committing both only
 * when every step succeeds. CorrigirECompletarVendas chains three repair steps over a date range
 * and returns a text summary. The static connection, transaction and DAO fields are reassigned at
 * the start of each public method, and DeletarLocal and GarantirProdutoLocal write through
 * connLocal and tran_local, so they only work while AplicarSincronizacaoIncremental holds that
 * connection open.
 */
using DAO;
using DB;
using POJOS;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Windows.Forms;

namespace UTEIS
{
    public partial class UteisLocalDB
    {

        /// <summary>
        /// Returns false only when an exception escapes the outer try; failures of single queue
        /// entries are logged and do not change the result. The local connection and transaction
        /// are opened first and the server connection is nested inside it, so every server read
        /// happens while local changes are still uncommitted. The local commit comes before the
        /// pointer is written on the server, so if the pointer write fails the same entries are
        /// read again on the next run.
        /// </summary>
        public static Boolean AplicarSincronizacaoIncremental()
        {
            // Sincronização incremental via fila central (sincronizacao_pendente): aplica
            // localmente as mudanças feitas no servidor desde o último
            // ponteiro desta estação, em ordem de dependência. Atualiza o ponteiro + ultima_sincronizacao no servidor.
            Boolean retorno = true;
            // Highest sequence number consumed in this run. It starts at the stored pointer and
            // grows to the largest p.seq seen. Example: pointer 100 with queued seqs 101, 103 and
            // 105 gives fimSeq = 105, whatever order the passes visit them in.
            Int64 fimSeq = 0;
            Int32 idTerminal = 0;
            // Placeholder until the server clock is read; it is only stored on the server when the
            // terminal was found.
            DateTime horaServidor = DateTime.Now;
            // When the machine name is not registered as a terminal, ultimoSeq stays 0, so the
            // whole queue from the start is applied and no pointer is saved; every later run then
            // repeats the full queue.
            Boolean terminalLocalizado = false;
            try
            {
                // The mode must be set before each new ConexaoSql, because the constructor picks
                // the target database from this static switch.
                ConexaoSql.SetarConexao = "2";
                conexaoSQLLocal = new ConexaoSql();

                using (connLocal = conexaoSQLLocal.Open())
                {
                    rmProduto_local = new ProdutoDAO(connLocal);
                    rmProdutoEan_local = new ProdutoEanDao(connLocal);
                    rmProdutoPromocaoDAO_local = new ProdutoPromocaoDAO(connLocal);
                    rmProdutoPromocaoCombo_local = new ProdutoPromocaoComboDAO(connLocal);
                    rmPromocaoDAO_local = new PromocaoDAO(connLocal);
                    rmProdutoKitDAO_local = new ProdutoKitDAO(connLocal);
                    rmProdutoCartaoDescontoDAO_local = new ProdutoCartaoDescontoDAO(connLocal);
                    rmPessoaDAO_local = new PessoaDAO(connLocal);
                    rmUnidadeMedidaDAO_local = new UnidadeMedidaDAO(connLocal);
                    rmAliquotaEcfDAO_local = new AliquotaEcfDAO(connLocal);
                    rmGrupoDAO_local = new GrupoDAO(connLocal);
                    rmSecaoDAO_local = new SecaoDAO(connLocal);
                    rmConfigDAO_local = new ConfiguracaoSistemaDAO(connLocal);
                    rmFormaPagamentoDAO_local = new FormaPagamentoDAO(connLocal);
                    rmLoginDAO_local = new LoginDAO(connLocal);

                    // Every local delete and existence check below enlists in this transaction
                    // through tran_local. If an exception skips the Commit, disposing the
                    // connection at the end of the using block discards the uncommitted work.
                    tran_local = connLocal.BeginTransaction();

                    ConexaoSql.SetarConexao = "1";
                    conexaoSQLServer = new ConexaoSql();

                    using (connServer = conexaoSQLServer.Open())
                    {
                        // The station is matched by Windows machine name plus the current company
                        // id.
                        Terminal terminal = new TerminalDAO(connServer).LocalizaEstacaoPorNome(Environment.MachineName, UteisEmpresa.IdEmpresa);
                        if (terminal != null)
                        {
                            idTerminal = terminal.terminal_id;
                            terminalLocalizado = true;
                        }

                        CargaStatusTerminalDAO statusDAO = new CargaStatusTerminalDAO(connServer);
                        horaServidor = statusDAO.DataHoraServidor(); // marca a ser gravada como nova ultima_sincronizacao
                        Int64 ultimoSeq = terminalLocalizado ? statusDAO.LerUltimoSeq(idTerminal) : 0;       // fonte de verdade = fila por seq
                        if (terminalLocalizado) { statusDAO.LerUltimaSincronizacao(idTerminal); }
                        fimSeq = ultimoSeq;

                        HashSet<Int32> produtosSincronizados = new HashSet<Int32>();
                        // The same list is walked three times, once per dependency level, so no
                        // entry is fetched twice from the queue.
                        List<SincronizacaoPendente> pendentes = new SincronizacaoPendenteDAO(connServer).PendentesDesde(ultimoSeq);

                        // por dependência, em passes (o ponteiro avança pelo seq de TODA mudança, mesmo falha, p/ não travar)
                        foreach (SincronizacaoPendente p in pendentes)
                        {
                            // Level 0 covers every table NivelDependencia does not list, such as
                            // grupo, secao, promocao and config. These go first so that products
                            // (level 1) and product child rows (level 2) find their references
                            // already present locally.
                            if (NivelDependencia(p.nome_tabela) == 0)
                            {
                                // A failing entry is logged with its level, table and key, and the
                                // loop moves on. The sequence still advances past it in the next
                                // line, so that entry is not retried through the pointer.
                                try { AplicarPendenteFila(p, connServer, produtosSincronizados); }
                                catch (Exception ex) { UteisForms.ArquivoLog(LogsLocalDbErros, "SincInc N0 " + p.nome_tabela + ":" + p.chave + " - " + ex.Message); }
                                if (p.seq > fimSeq) { fimSeq = p.seq; }
                            }
                        }
                        foreach (SincronizacaoPendente p in pendentes)
                        {
                            // Second pass: produto and pessoa. Products applied here land in
                            // produtosSincronizados, which lets the third pass skip re-checking
                            // them.
                            if (NivelDependencia(p.nome_tabela) == 1)
                            {
                                try { AplicarPendenteFila(p, connServer, produtosSincronizados); }
                                catch (Exception ex) { UteisForms.ArquivoLog(LogsLocalDbErros, "SincInc N1 " + p.nome_tabela + ":" + p.chave + " - " + ex.Message); }
                                if (p.seq > fimSeq) { fimSeq = p.seq; }
                            }
                        }
                        foreach (SincronizacaoPendente p in pendentes)
                        {
                            // Third pass: product child tables. Each of these first makes sure the
                            // parent product exists locally through GarantirProdutoLocal.
                            if (NivelDependencia(p.nome_tabela) == 2)
                            {
                                try { AplicarPendenteFila(p, connServer, produtosSincronizados); }
                                catch (Exception ex) { UteisForms.ArquivoLog(LogsLocalDbErros, "SincInc N2 " + p.nome_tabela + ":" + p.chave + " - " + ex.Message); }
                                if (p.seq > fimSeq) { fimSeq = p.seq; }
                            }
                        }
                    }

                    // Local changes become permanent here, before the server pointer is moved.
                    tran_local.Commit();
                }

                // Leaves the global switch on the server for the pointer writes and for whatever
                // code runs after this method.
                ConexaoSql.SetarConexao = "1";

                // fora da transação local: só grava os pontos de controle do terminal no servidor (e purga a fila)
                if (terminalLocalizado)
                {
                    ConexaoSql.SetarConexao = "1";
                    using (SqlConnection cnCarga = new ConexaoSql().Open())
                    {
                        CargaStatusTerminalDAO statusDAO = new CargaStatusTerminalDAO(cnCarga);
                        // With no pending entries fimSeq still equals the stored pointer, so the
                        // same value is written back.
                        statusDAO.GravarUltimoSeq(idTerminal, UteisEmpresa.IdEmpresa, fimSeq);
                        // The time stored comes from the server clock read before the queue was
                        // fetched, not from this machine's clock.
                        statusDAO.GravarUltimaSincronizacao(idTerminal, UteisEmpresa.IdEmpresa, horaServidor);

                        // purga periódica dos pendentes da fila (>7 dias)
                        if ((DateTime.Now - _ultimaPurgaFila).TotalHours >= HorasEntrePurgas)
                        {
                            // The purge is throttled by the static _ultimaPurgaFila against
                            // HorasEntrePurgas, and rows older than DiasRetencaoFilaSync days are
                            // removed.
                            try
                            {
                                new SincronizacaoPendenteDAO(cnCarga).Purgar(DiasRetencaoFilaSync);
                                // The timestamp moves only after a successful purge, so a failed
                                // purge is attempted again on the next call; purge errors never
                                // turn the method's result to false.
                                _ultimaPurgaFila = DateTime.Now;
                            }
                            catch (Exception exPurga) { UteisForms.ArquivoLog(LogsLocalDbErros, "PurgarFilaSincronizacao " + exPurga.Message.ToString()); }
                        }
                    }
                }
            }
            catch (Exception ex) { retorno = false; ConexaoSql.SetarConexao = "1"; UteisForms.ArquivoLog(LogsLocalDbErros, "AplicarSincronizacaoIncremental " + ex.Message); }

            return retorno;
        }

        /// <summary>
        /// Maps a queue table name to its pass: 0, 1 or 2. Example: "produto_kit" returns 2,
        /// "pessoa" returns 1, and "grupo", "config" or any unlisted name returns 0, so every entry
        /// falls into exactly one pass.
        /// </summary>
        static Int32 NivelDependencia(String nomeTabela)
        {
            switch (nomeTabela)
            {
                case "produto":
                case "pessoa": return 1;
                case "produto_ean":
                case "produto_kit":
                case "produtos_promocao":
                case "produto_promocao_combo":
                case "produto_cartao_desconto": return 2;
                default: return 0;
            }
        }

        /// <summary>
        /// Applies one queue entry. A "D" operation deletes the local row by key; any other
        /// operation re-reads the current record from the server and hands it to the matching Tab*
        /// writer. When the server no longer has the record, nothing is written locally. Exceptions
        /// are not caught here; the calling pass logs them and continues.
        /// </summary>
        static void AplicarPendenteFila(SincronizacaoPendente p, SqlConnection connServer, HashSet<Int32> produtosSincronizados)
        {
            // Deletes never query the server. They work for any table PkDaTabela knows, including
            // config, whose key is a parameter name.
            if (p.operacao == "D")
            {
                DeletarLocal(p.nome_tabela, PkDaTabela(p.nome_tabela), p.chave);
                return;
            }

            // 'config' usa o nome do parâmetro como chave (string), não o id numérico
            if (p.nome_tabela == "config")
            {
                // Looked up by parameter name for the current company; a missing parameter leaves
                // the local copy untouched.
                ConfiguracaoSistema cfg = new ConfiguracaoSistemaDAO(connServer).LocalizarRegistro(p.chave, UteisEmpresa.IdEmpresa);
                if (cfg != null) { TabConfig(cfg); }
                return;
            }

            // Runs for every non-delete, non-config entry, even tables the switch ignores. A
            // non-numeric key throws FormatException here, which the calling pass logs.
            Int32 id = Convert.ToInt32(p.chave);
            switch (p.nome_tabela)
            {
                case "produto":
                    // The product DAO takes the key as text with the column to search, so p.chave
                    // is passed rather than the converted id.
                    Produto prod = new ProdutoDAO(connServer).LocalizarRegistro(p.chave, "produto_id", null, UteisEmpresa.IdEmpresa, false);
                    // Recording the id lets later child rows in this run skip the local existence
                    // check for this product.
                    if (prod != null) { TabProdutos(prod); produtosSincronizados.Add(prod.produto_id); }
                    break;
                case "pessoa":
                    Pessoa pess = new PessoaDAO(connServer).LocalizarRegistro(id);
                    if (pess != null) { TabPessoa(pess); }
                    break;
                case "grupo":
                    Grupo grupo = new GrupoDAO(connServer).LocalizarRegistro(id);
                    if (grupo != null) { TabGrupos(grupo); }
                    break;
                case "secao":
                    Secao secao = new SecaoDAO(connServer).LocalizarRegistro(id);
                    if (secao != null) { TabSecao(secao); }
                    break;
                case "aliquota_ecf":
                    AliquotaEcf aliq = new AliquotaEcfDAO(connServer).LocalizarRegistro(id);
                    if (aliq != null) { TabAliquota(aliq); }
                    break;
                case "unidade_medida":
                    UnidadeMedida um = new UnidadeMedidaDAO(connServer).LocalizarRegistro(id);
                    if (um != null) { TabUnidadeMedida(um); }
                    break;
                case "promocao":
                    Promocao promoc = new PromocaoDAO(connServer).LocalizarRegistro(id);
                    if (promoc != null) { TabPromocao(promoc); }
                    break;
                case "produto_ean":
                    ProdutoEan ean = new ProdutoEanDao(connServer).LocalizarRegistroID(p.chave, null);
                    // The parent product is ensured before the EAN row is written, so the EAN does
                    // not reference a product missing locally.
                    if (ean != null) { GarantirProdutoLocal(ean.produto_id, connServer, produtosSincronizados); TabProdutosEan(ean); }
                    break;
                case "produtos_promocao":
                    ProdutoPromocao pp = new ProdutoPromocaoDAO(connServer).LocalizarRegistro(id, (SqlTransaction)null);
                    // Same parent guarantee, using the IdProduto property of the promotion row.
                    if (pp != null) { GarantirProdutoLocal(pp.IdProduto, connServer, produtosSincronizados); TabProdutoPromocao(pp); }
                    break;
                case "produto_promocao_combo":
                    ProdutoPromocaoCombo ppc = new ProdutoPromocaoComboDAO(connServer).LocalizarRegistro(id, (SqlTransaction)null);
                    if (ppc != null) { GarantirProdutoLocal(ppc.produto_id, connServer, produtosSincronizados); TabProdutoPromocaoCombo(ppc); }
                    break;
                case "produto_kit":
                    ProdutoKit pk = new ProdutoKitDAO(connServer).LocalizarRegistro(id);
                    // A kit references two products, and both are ensured before the kit row is
                    // written.
                    if (pk != null) { GarantirProdutoLocal(pk.produto_id, connServer, produtosSincronizados); GarantirProdutoLocal(pk.produto_id_2, connServer, produtosSincronizados); TabProdutoKit(pk); }
                    break;
                case "produto_cartao_desconto":
                    ProdutoCartaoDesconto pcd = new ProdutoCartaoDescontoDAO(connServer).LocalizarRegistro(id, (SqlTransaction)null);
                    if (pcd != null) { GarantirProdutoLocal(pcd.produto_id, connServer, produtosSincronizados); TabProdutoCartaoDesconto(pcd); }
                    break;
                case "forma_pagamento":
                    FormaPagamento forma = new FormaPagamentoDAO(connServer).LocalizarRegistro(id, (SqlTransaction)null);
                    if (forma != null) { TabFormaPagamento(forma); }
                    break;
                case "login":
                    Login login = new LoginDAO(connServer).LocalizarRegistro(id);
                    if (login != null) { TabLogin(login); }
                    break;
                // Unknown tables are ignored for inserts and updates, and their entries still
                // advance the pointer in the calling pass.
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns the primary-key column used by DeletarLocal. It returns null for unknown tables,
        /// which turns their deletes into no-ops. config uses the text column "parametro" instead
        /// of a numeric id.
        /// </summary>
        static String PkDaTabela(String nomeTabela)
        {
            switch (nomeTabela)
            {
                case "produto": return "produto_id";
                case "pessoa": return "pessoa_id";
                case "grupo": return "grupo_id";
                case "secao": return "secao_id";
                case "aliquota_ecf": return "aliquota_ecf_id";
                case "unidade_medida": return "unidade_medida_id";
                case "promocao": return "promocao_id";
                case "produto_ean": return "produto_ean_id";
                case "produtos_promocao": return "produtos_promocao_id";
                case "produto_promocao_combo": return "produto_promocao_combo_id";
                case "produto_kit": return "produto_kit_id";
                case "produto_cartao_desconto": return "produto_cartao_desconto_id";
                case "forma_pagamento": return "forma_pagamento_id";
                case "login": return "login_id";
                case "config": return "parametro";
                default: return null;
            }
        }

        /// <summary>
        /// Deletes one local row inside tran_local. The table and column names go into the SQL
        /// text, and the key goes in as a parameter. The statement only runs when pkColuna is
        /// non-null, which limits tabela to the names PkDaTabela maps. A key with no matching row
        /// deletes nothing and raises no error.
        /// </summary>
        static void DeletarLocal(String tabela, String pkColuna, String chave)
        {
            if (pkColuna == null) { return; }
            try
            {
                using (SqlCommand cmd = connLocal.CreateCommand())
                {
                    cmd.Transaction = tran_local;
                    cmd.CommandText = "DELETE FROM " + tabela + " WHERE " + pkColuna + " = @id"; // @ garante quoting (ex: parametro)
                    if (pkColuna == "parametro")
                    {
                        cmd.Parameters.Add("@id", SqlDbType.VarChar, 60).Value = chave;
                    }
                    else
                    {
                        // Numeric keys are converted here; a non-numeric key throws and ends up in
                        // the catch below.
                        cmd.Parameters.Add("@id", SqlDbType.Int).Value = Convert.ToInt32(chave);
                    }
                    cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex) { UteisForms.ArquivoLog(LogsLocalDbErros, "DeletarLocal " + tabela + ":" + chave + " - " + ex.Message); }
        }

        /// <summary>
        /// Makes sure a product referenced by a child row exists locally before that row is
        /// written. An id of 0 or less means no product reference and is skipped. Ids already
        /// handled in this run return at once. An existing local product is not refreshed; only a
        /// missing one is fetched from the server and written. The id is recorded even when the
        /// server lacks the product, so it is not queried again in the same run. Exceptions
        /// propagate to the calling pass.
        /// </summary>
        static void GarantirProdutoLocal(Int32 produtoId, SqlConnection connServer, HashSet<Int32> produtosSincronizados)
        {
            if (produtoId <= 0) { return; }
            if (produtosSincronizados.Contains(produtoId)) { return; }

            bool existe;
            using (SqlCommand cmd = connLocal.CreateCommand())
            {
                // The command has to enlist in tran_local: ADO.NET rejects commands on a
                // connection with a pending transaction unless they carry that transaction, and
                // enlisting also lets this check see products inserted earlier in the run.
                cmd.Transaction = tran_local;
                cmd.CommandText = "SELECT 1 FROM produto WHERE produto_id = @id";
                cmd.Parameters.Add("@id", SqlDbType.Int).Value = produtoId;
                existe = cmd.ExecuteScalar() != null;
            }

            if (existe) { produtosSincronizados.Add(produtoId); return; }

            Produto prod = new ProdutoDAO(connServer).LocalizarRegistro(produtoId.ToString(), "produto_id", null, UteisEmpresa.IdEmpresa, false);
            if (prod != null) { TabProdutos(prod); }
            produtosSincronizados.Add(produtoId);
        }

        /// <summary>
        /// Loads products from the server by flag and change date and writes each one locally,
        /// recording its id. Automatic mode needs a date mark and returns at once without one.
        /// Manual mode always adds carga_produto = 'S' and adds the date filter only when a mark is
        /// given. Exceptions are not caught here.
        /// </summary>
        static void SincronizarProdutosFlagData(Boolean automatica, DateTime? marca, SqlConnection connServer, HashSet<Int32> produtosSincronizados)
        {
            if (automatica && marca == null) { return; }

            // When the carga_produto_ativos_off setting is "S", only products with inativo = 'N'
            // are loaded; otherwise inactive products come too.
            String strProdutoAtivo = ConfiguracaoSistema.carga_produto_ativos_off == "S" ? " and P.inativo = 'N' " : " ";

            String strWhere = " WHERE pc.empresa_id = " + UteisEmpresa.IdEmpresa.ToString() + strProdutoAtivo + " AND P.produto_uso = 'N' ";
            if (!automatica) { strWhere += " AND P.carga_produto = 'S' "; } // carga manual: apenas produtos marcados p/ carga
            if (marca != null)
            {
                // The mark is written as an ISO-style literal with a "T" separator and whole
                // seconds, and only products changed strictly after it match.
                strWhere += " AND P.data_ultima_alteracao > '" + marca.Value.ToString("yyyy-MM-ddTHH:mm:ss") + "' ";
            }
            // Results come in product id order, so local writes happen in ascending id order.
            strWhere += " ORDER BY P.produto_id ";

            ProdutoDAO prodDAO = new ProdutoDAO(connServer);
            List<Produto> lProdutos = prodDAO.TodosRegistros(strWhere).Cast<Produto>().ToList();

            foreach (Produto l in lProdutos)
            {
                TabProdutos(l);
                produtosSincronizados.Add(l.produto_id);
            }
        }

        /// <summary>
        /// Loads people from the server and writes each locally. Automatic mode filters only by
        /// change date and needs a mark. Manual mode filters only by carga_pdv = 'S' and ignores
        /// any mark. Errors, including a returned item that is not a Pessoa, are logged and end the
        /// run without propagating.
        /// </summary>
        static void SincronizarPessoasFlagData(Boolean automatica, DateTime? marca, SqlConnection connServer)
        {
            try
            {
                String strWhere;
                if (automatica)
                {
                    if (marca == null) { return; }
                    strWhere = " WHERE P.data_ultima_alteracao > '" + marca.Value.ToString("yyyy-MM-ddTHH:mm:ss") + "' ";
                }
                else
                {
                    strWhere = " WHERE P.carga_pdv = 'S' ";
                }

                PessoaDAO pessoaDAO = new PessoaDAO(connServer);
                List<Object> lPessoas = pessoaDAO.TodosRegistros(strWhere, false).Cast<Object>().ToList();

                // Declaring the loop variable as Pessoa casts each Object element; the first
                // element of another type throws InvalidCastException, which the catch below logs.
                foreach (Pessoa l in lPessoas)
                {
                    TabPessoa(l);
                }
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(LogsLocalDbErros, "SincronizarPessoasFlagData " + ex.Message);
            }
        }



        /// <summary>
        /// Sends closed cash sessions from the local database to the server. Each selected closing
        /// is flagged, written, has its shifts sent and is marked locally. TEF transactions and
        /// audit records are then sent. retorno starts false and becomes true only inside the loop,
        /// so when no closing matches, both transactions are rolled back and false is returned even
        /// if TEF and audit succeeded. The server commit happens before the local one.
        /// </summary>
        public static Boolean EnviarFechamentoServidor(int idCaixaTurnoPendente, int idCaixaAberturaFechamento)
        {
            Boolean retorno = false;

            int contTab = 0;
            // vInicio and vFim start from the same server time, so the elapsed time shown in the
            // progress message starts near zero.
            vInicio = UteisForms.HoraServidor();
            vFim = UteisForms.HoraServidor();
            vTempo = vFim - vInicio;

            ConexaoSql conexaoSQLConsulta = null;
            try
            {
                // Server first: the server transaction tran must exist before any Enviar* helper
                // writes through it.
                ConexaoSql.SetarConexao = "1";
                conexaoSQLServer = new ConexaoSql();

                using (connServer = conexaoSQLServer.Open())
                {
                    rmCaixaMovimentoDAO = new CaixaMovimentoDAO(connServer);
                    rmCaixaAberturaFechamentoDAO = new CaixaAberturaFechamentoDAO(connServer);
                    rmCaixaTurnosDAO = new CaixaTurnosDAO(connServer);
                    rmCaixaTurnosFechamentoDAO = new CaixaTurnosFechamentoDAO(connServer);
                    rmCaixaFormaPagamentosDAO = new CaixaFormaPagamentosDAO(connServer);
                    rmContasReceberDAO = new ContaPagarReceberDAO(connServer);
                    rmCaixaTurnosCancelamentoNfceAbertaDAO = new CaixaTurnosCancelamentoNfceAbertaDAO(connServer);
                    rmCaixaFormaPagamentosDAO = new CaixaFormaPagamentosDAO(connServer);
                    rmTransacaoTef = new TransacaoTefDAO(connServer);
                    rmTransacaoPix = new TransacaoPixDAO(connServer);
                    rmAuditoriaDAO = new AuditoriaDAO(connServer);

                    //transacao
                    tran = connServer.BeginTransaction();

                    // Switching to "2" here also makes the separate read connection created below
                    // point at the local database.
                    ConexaoSql.SetarConexao = "2";
                    conexaoSQLLocal = new ConexaoSql();
                    using (connLocal = conexaoSQLLocal.Open())
                    {
                        rmCaixaAberturaFechamentoDAO_local = new CaixaAberturaFechamentoDAO(connLocal);
                        rmContasReceberDAO_local = new ContaPagarReceberDAO(connLocal);
                        rmCaixaTurnosDAO_local = new CaixaTurnosDAO(connLocal);
                        rmCaixaMovimentoDAO_local = new CaixaMovimentoDAO(connLocal);
                        rmCaixaTurnosCancelamentoNfceAbertaDAO_local = new CaixaTurnosCancelamentoNfceAbertaDAO(connLocal);
                        rmCaixaFormaPagamentoDAO_local = new CaixaFormaPagamentosDAO(connLocal);
                        rmTransacaoTef_local = new TransacaoTefDAO(connLocal);
                        rmTransacaoPix_local = new TransacaoPixDAO(connLocal);
                        rmAuditoriaDAO_local = new AuditoriaDAO(connLocal);

                        tran_local = connLocal.BeginTransaction();

                        //Pesquisa dados a transferir 
                        int idCaixaAberturaFechamentoLocal = 0;
                        int cont = 0;
                        contTab++;
                        idMovimento = 0;
                        idCaixaTurno = 0;
                        
                        // Reads run on a third connection with no transaction. Inside this block
                        // the local variable connLocal hides the static field, while the sync mark
                        // below still goes through the static rmCaixaAberturaFechamentoDAO_local
                        // and tran_local.
                        conexaoSQLConsulta = new ConexaoSql();
                        using (SqlConnection connLocal = conexaoSQLConsulta.Open())
                        {
                            CaixaAberturaFechamentoDAO caixaAberturaFechamentoDAO_local = new CaixaAberturaFechamentoDAO(connLocal);

                            string strWhere = "";
                            // An id of 0 selects every unsynchronized closing that already has a
                            // closing date. A specific id selects that closing whatever its
                            // sincronizado flag or closing date.
                            if(idCaixaAberturaFechamento == 0 )
				                strWhere = " WHERE SINCRONIZADO = 'N' and data_fechamento IS NOT NULL ";
                            else
                                strWhere = " WHERE caixa_abertura_fechamento_id = " + idCaixaAberturaFechamento;

                            List<CaixaAberturaFechamento> lCaixa = caixaAberturaFechamentoDAO_local.TodosRegistros(strWhere).ToList();

                            //pesquisa registros
                            foreach (CaixaAberturaFechamento l in lCaixa)
                            {
                                retorno = true;
                                idCaixaAberturaFechamentoLocal = l.IdCaixaAberturaFechamento;

                                //Altera para sincronizado no banco
                                l.sincronizado = "S";
                                // The flag is set before the write, so the record handed to
                                // TabCaixaAberturaFechamento already carries sincronizado "S".
                                TabCaixaAberturaFechamento(l);
                                // faz tranferencia das turnos
                                if (!EnviarTurnos(idCaixaAberturaFechamentoLocal, l.IdCaixaAberturaFechamento, idCaixaTurnoPendente))
                                {
                                    retorno = false;
                                    // Stopping here leaves later closings untouched and, because
                                    // retorno is false, rolls back both transactions, including
                                    // closings already processed in this loop.
                                    break;
                                }

                                MensagemProcesando = "Tabela:" + contTab.ToString() + " -  Processando Tabela NF_SAIDA -   Reg.: " + cont.ToString();
                                vFim = UteisForms.HoraServidor();
                                vTempo = vFim - vInicio;
                                // TimeSpan text starts as hh:mm:ss, so the first 8 characters drop
                                // the fraction: "00:01:23.4560000" becomes "00:01:23".
                                MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);

                                // marca os itens como processados
                                rmCaixaAberturaFechamentoDAO_local.AtualizaSincronizacao(idCaixaAberturaFechamentoLocal, tran_local);

                                cont = cont + 1;
                            }
                        }

                        // Sent after the loop even when it stopped early, and a failure here
                        // forces the rollback of everything.
                        if (!EnviarTransacaoTef())
                            retorno = false;

                        if (!EnviarAuditoria())
                            retorno = false;

                        if (retorno)
                        {
                            //efetua commit na transferencia dos itens
                            tran.Commit();
                            // Local commit runs only after the server commit has succeeded.
                            tran_local.Commit();
                        }
                        else
                        {
                            //rollback caso aconteça o erro
                            tran_local.Rollback();
                        }
                    }

                    // The server rollback runs after the local connection block has closed; on
                    // success tran has already been committed and this is skipped.
                    if (!retorno)
                    {
                        //rollback caso aconteça o erro
                        tran.Rollback();
                    }
                    conexaoSQLConsulta.Close();
                }
                conexaoSQLServer.Close();
            }
            catch (Exception ex)
            {
                // After a failure the global switch is left on the local database, and closing the
                // server connection discards its uncommitted transaction.
                ConexaoSql.SetarConexao = "2";
                UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarFechamentoServidor " + ex.Message.ToString());
                conexaoSQLServer.Close();
                retorno = false;
            }            
            return retorno;
        }
        
        /// <summary>
        /// Sends finished local sales to the server one invoice at a time. Each invoice goes
        /// through TabNFSaida, then its items, payments, buyhelp, vale credit, fidelity card, card
        /// sale, receivables, SPED records, account movement and PIX transactions in that fixed
        /// order, then the server-side stock decrement. The first helper that returns false stops
        /// the loop and rolls back both transactions, so every invoice of the run stays pending.
        /// With no eligible invoice, retorno stays false and both transactions are rolled back.
        /// </summary>
        public static Boolean EnviarVendasServidor()
        {
            Boolean retorno = false;

            int contTab = 0;
            ConexaoSql conexaoSQLConsulta = null;

            try
            {
                UteisForms.ArquivoLog(ArquivoLogCarga, "EnviarVendasServidor() -  entrou ");
                // Server connection and transaction come first because every Enviar* helper and
                // the stock decrement write through tran.
                ConexaoSql.SetarConexao = "1";
                conexaoSQLServer = new ConexaoSql();

                using (connServer = conexaoSQLServer.Open())
                {
                    rmNfSaidaDAO = new NfSaidaDAO(connServer);
                    rmNfSaidaItensDAO = new NfSaidaItensDAO(connServer); 
                    rmNfSaidaItensProducaoDAO = new NfSaidaItensProducaoDAO(connServer);  
                    rmProdutoValidadeDAO = new ProdutoValidadeDAO(connServer);
                    rmNfSaidaPagamentoDAO = new NfSaidaPagamentoDAO(connServer);
                    rmPessoa_ValeCreditoDAO = new Pessoa_ValeCreditoDAO(connServer);
                    rmPessoaCartaoFidelidadeDAO = new PessoaCartaoFidelidadeDAO(connServer);
                    rmRegistroSpedDAO = new RegistroSpedDAO(connServer);
                    rmContasReceberDAO = new ContaPagarReceberDAO(connServer);
                    rmTransacaoPix = new TransacaoPixDAO(connServer);
                    rmVendaCartaoDAO = new VendaCartaoDAO(connServer);
                    rmUteisEstoque = new UteisEstoque(connServer);
                    rmContaMovimentacaoDAO = new ContaMovimentacaoDAO(connServer);

                    //transacao
                    tran = connServer.BeginTransaction();
                                        
                    //seleciona as notas fiscais que ainda não foram sincronizadas e envia para o banco
                    ConexaoSql.SetarConexao = "2";
                    conexaoSQLLocal = new ConexaoSql();
                    using (connLocal = conexaoSQLLocal.Open())
                    {
                        rmNfSaidaDAO_local = new NfSaidaDAO(connLocal);
                        rmContasReceberDAO_local = new ContaPagarReceberDAO(connLocal);
                        rmRegistroSpedDAO_local = new RegistroSpedDAO(connLocal);
                        rmPessoa_ValeCreditoDAO_local = new Pessoa_ValeCreditoDAO(connLocal);
                        rmPessoaCartaoFidelidadeDAO_local = new PessoaCartaoFidelidadeDAO(connLocal);
                        rmContaMovimentacaoDAO_local = new ContaMovimentacaoDAO(connLocal);
                        rmTransacaoPix_local = new TransacaoPixDAO(connLocal);
                        rmVendaCartaoDAO_local = new VendaCartaoDAO(connLocal);
                        

                        tran_local = connLocal.BeginTransaction();

                        //Pesquisa dados a transferir 
                        int idNfSaidaLocal = 0;
                        int cont = 0;
                        contTab++;
                        idMovimento = 0;
                        idCaixaTurno = 0;

                        conexaoSQLConsulta = new ConexaoSql();
                        using (SqlConnection connLocal = conexaoSQLConsulta.Open())
                        {                                                   
                            NfSaidaDAO nfSaidaDAO_local = new NfSaidaDAO(connLocal);                            
                            // Only finished ('F') unsynchronized invoices created more than 90
                            // seconds before the local database clock are taken, in id order.
                            // Example: an invoice created 60 seconds ago waits for a later run.
                            List<NfSaida> lNFSaida = nfSaidaDAO_local.TodosRegistrosVendasLocalDB(" WHERE  NS.data_cadastro < DATEADD(SECOND, -90, GETDATE()) AND SINCRONIZADO = 'N' AND status_nf_saida = 'F' ORDER BY NS.nf_saida_id").ToList();

                            foreach (NfSaida l in lNFSaida)
                            {
                                idNfSaidaLocal = l.nf_saida_id;
                                // retorno turns true as soon as any invoice is found, and only a
                                // failing step turns it back to false.
                                retorno = true;
                                // When TabNFSaida returns false, all dependent sends and the stock
                                // decrement are skipped, yet the invoice is still marked "S"
                                // below.
                                if (TabNFSaida(l))
                                {
                                    // faz tranferencia dos itens
                                    if (!EnviarNFSaidaItens(idNfSaidaLocal, l.nf_saida_id))
                                    {
                                        retorno = false;
                                        break;
                                    }
                                    // faz tranferencia dos pagamentos
                                    if (!EnviarNFSaidaPagamentos(idNfSaidaLocal, l.nf_saida_id))
                                    {
                                        retorno = false;
                                        break;
                                    }
                                    // se existirem buyhelp faz tranferencia
                                    if (!EnviarNFSaidaBuyHelp(idNfSaidaLocal, l.nf_saida_id))
                                    {
                                        retorno = false;
                                        break;
                                    }
                                    // se existirem valecredito faz tranferencia
                                    if (!EnviarPessoaValeCredito(idNfSaidaLocal, l.nf_saida_id))
                                    {
                                        retorno = false;
                                        break;
                                    }
                                    // se existirem cartaofidelidade faz tranferencia
                                    if (!EnviarPessoaCartaoFidelidade(idNfSaidaLocal, l.nf_saida_id))
                                    {
                                        retorno = false;
                                        break;
                                    }
                                    // se existirem vendacarto faz tranferencia
                                    if (!EnviarVendaCartao(idNfSaidaLocal, l.nf_saida_id))
                                    {
                                        retorno = false;
                                        break;
                                    }
                                    //enviar contas a receber 
                                    if (!EnviarContasReceber(idNfSaidaLocal, l.nf_saida_id))
                                    {
                                        retorno = false;
                                        break;
                                    }
                                    // registros do SPED se existirem faz tranferencia
                                    if (!EnviarRegistrosSPED(idNfSaidaLocal, l.nf_saida_id))
                                    {
                                        retorno = false;
                                        break;
                                    }
                                    //enviar conta movimentacao
                                    if (!EnviarContaMovimentacao(idNfSaidaLocal, l.nf_saida_id))
                                    {
                                        retorno = false;
                                        break;
                                    }
                                    //enviar transacao pix
                                    if (!EnviarTransacaoPix(idNfSaidaLocal, l.nf_saida_id))
                                    {
                                        retorno = false;
                                        break;
                                    }

                                    //Baixar o Estoque
                                    ConexaoSql.SetarConexao = "1";
                                    // The stock decrement uses the server transaction tran, so it
                                    // is committed or rolled back together with the invoice it
                                    // belongs to.
                                    if (!UteisProdutos.BaixaEstoqueNFSaida(
                                        l.nf_saida_id,
                                        l.modelo,
                                        l.terminal_id.ToString(),
                                        rmUteisEstoque,
                                        tran,
                                        l.usuario_cadastro_id,
                                        l.empresa_id))
                                    {
                                        // The switch is returned to local on both the failure and
                                        // success paths, because later ConexaoSql objects in this
                                        // run must target the local database.
                                        ConexaoSql.SetarConexao = "2";
                                        retorno = false;
                                        break;
                                    }
                                    ConexaoSql.SetarConexao = "2";

                                    MensagemProcesando = "Tabela:" + contTab.ToString() + " -  Processando Tabela NF_SAIDA -   Reg.: " + cont.ToString();
                                }
                                // marca os itens como processados
                                rmNfSaidaDAO_local.AtualizaSincronizacao(idNfSaidaLocal, "S", tran_local);

                                cont = cont + 1;
                            }
                        }
  
                        // Server commit comes first; if it fails, the local transaction is rolled
                        // back and the sales stay pending to be sent again.
                        if (retorno)
                        {
                            //efetua commit na transferencia dos itens
                            tran.Commit();
                            tran_local.Commit();
                        }
                        else
                        {
                            //rollback caso aconteça o erro
                            tran_local.Rollback();
                        }
                    }

                    // Rolls back the server side after the local block has closed; on success tran
                    // has already been committed.
                    if (!retorno)
                    {
                        //rollback caso aconteça o erro
                        tran.Rollback();
                    }
                    // Closes the separate read connection; it is still null if an exception
                    // happened before it was created, and that case goes to the catch instead.
                    conexaoSQLConsulta.Close();
                }
                conexaoSQLServer.Close();
            }
            catch (Exception ex)
            {
                // A failure leaves the switch on local, and the uncommitted work on both
                // connections is discarded when they are disposed.
                ConexaoSql.SetarConexao = "2";
                UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarVendasServidor " + ex.Message.ToString());
                conexaoSQLServer.Close();
                retorno = false;
            }            
            return retorno;
        }

        /// <summary>
        /// Runs three repair steps in order over a date range and returns a plain-text summary of
        /// their counters. An exception in any step skips the remaining steps and appends the error
        /// to the summary. The summary is always written to LogItensRecuperadosLocalDb, and the
        /// global switch is left on the local database on every path.
        /// </summary>
        public static string CorrigirECompletarVendas(DateTime dataIni, DateTime dataFinal)
        {
            StringBuilder resumo = new StringBuilder();
            try
            {
                UteisForms.ArquivoLog(LogItensRecuperadosLocalDb, "==== CorrigirECompletarVendas iniciou " + UteisForms.DataServidor().ToString()
                    + " (range " + dataIni.ToString("yyyy-MM-dd") + " a " + dataFinal.ToString("yyyy-MM-dd") + ") ====");

                // 1) Corrige vendas (já enviadas ou pendentes) que chegaram com IdProduto trocado por engano,
                //    remapeando para o produto correto pelo EAN do item e reconstituindo as características.
                int prodCorrigidos, prodSemMatch, prodSemEan;
                // The three counters come back through out parameters and are reported as fixed,
                // without a match, and without a local EAN.
                RemapearProdutosOrfaosRange(dataIni, dataFinal, out prodCorrigidos, out prodSemMatch, out prodSemEan);
                resumo.AppendLine("[1] Correcao de produtos (id trocado por EAN):");
                resumo.AppendLine("    corrigidos: " + prodCorrigidos + " | sem correspondencia: " + prodSemMatch + " | sem ean local: " + prodSemEan);

                // 2) Reenvia pendentes (item órfão remapeado, vira INSERT correto)
                ConexaoSql.SetarConexao = "2";
                // The range is passed as text in year/month/day order with slashes, unlike the
                // dash format used in the log line.
                ReEnviarVendasServidor(dataIni.ToString("yyyy/MM/dd"), dataFinal.ToString("yyyy/MM/dd"));
                // This line is added whenever the resend call returns without throwing; nothing
                // else about its outcome is checked.
                resumo.AppendLine("[2] Reenvio das notas pendentes do periodo: executado.");

                // 3) Completa itens faltantes (itens que falharam antes da correção)
                int notas, itensIns, itensNaoRec;
                // Runs after the resend, so only items still missing on the server after step 2
                // are counted as inserted or not recovered.
                CompletarItensFaltantesRange(dataIni, dataFinal, out notas, out itensIns, out itensNaoRec);
                resumo.AppendLine("[3] Itens faltantes completados no servidor:");
                resumo.AppendLine("    notas completadas: " + notas + " | itens inseridos: " + itensIns + " | itens nao recuperados: " + itensNaoRec);
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(LogsLocalDbErros, "CorrigirECompletarVendas " + ex.Message.ToString());
                ConexaoSql.SetarConexao = "2";
                resumo.AppendLine("ERRO: " + ex.Message.ToString());
            }

            ConexaoSql.SetarConexao = "2";
            resumo.AppendLine();
            resumo.AppendLine("Detalhes em: " + LogItensRecuperadosLocalDb);
            UteisForms.ArquivoLog(LogItensRecuperadosLocalDb, "---- RESUMO CorrigirECompletarVendas ----\r\n" + resumo.ToString()
                + "==== CorrigirECompletarVendas fim " + UteisForms.DataServidor().ToString() + " ====");
            // The same text that was just logged is returned to the caller.
            return resumo.ToString();
        }

      
    }
}
