/*
 * Copies reference data from the server database into the local database that the point of sale
 * uses when it works without a connection. AtualizarTabelasLocais opens the local connection,
 * binds the class's local DAO fields to it and starts a transaction. It then opens a server
 * connection and walks the caller's list of keys, loading one group of tables for each recognised
 * key through server DAOs and handing every record to the matching Tab method. TipoCarga narrows
 * which rows are read (RAPIDA, HOJE, 30d or a full load), and the static DesativarAutoIncrementoPM
 * switch decides whether local tables are cleared before reloading. Progress goes into the shared
 * MensagemProcesando and MensagemHora fields, and the local transaction is committed once, after
 * every key has been processed.
 */
using Microsoft.VisualBasic;
using System;
using System.Collections;
using System.Data.SqlClient;

namespace UTEIS
{
    public partial class UteisLocalDB
    {

        #region Recurso PDV Sem Conexão

        /// <summary>
        /// Método que executa a rotina de carga das tabelas do LocalDB
        /// </summary>
        public static bool AtualizarTabelasLocais(String TipoCarga, ArrayList lista)
        {

            // The result starts as true and is set to false only in the catch block, which then
            // rethrows. A caller therefore gets true on normal completion and sees any failure as
            // an exception, never as a false return.
            bool CARGA = true;
            // i numbers tables across the whole run, not per key: each table load increments it
            // once. With a list of EMPRESA then CONFIG, empresa is table 1, empresa_contabilidade
            // is table 2 and config is table 3.
            int i = 0;


            // vInicio marks the start of the run on the server clock. Every later vTempo is
            // measured from it, so the elapsed time shown covers the whole list, not just the
            // current table.
            vInicio = UteisForms.HoraServidor();
            vFim = UteisForms.HoraServidor();
            // Both ends are read at the start, so vTempo begins near zero before any table is
            // processed.
            vTempo = vFim - vInicio;
            // The progress fields are shared class state. They are cleared here so text left from
            // an earlier run is not shown while this one starts.
            MensagemProcesando = "";
            MensagemHora = "";
            CARGA = true;

            try
            {
                //Abrindo conexão LOCALDB
                DB.ConexaoSql.SetarConexao = "2";
                // The static selector set just above must hold the local value when this
                // connection object is built and opened. The order matters because the same static
                // is switched to the server value a few lines later, before the server connection
                // is created.
                conexaoSQLLocal = new DB.ConexaoSql();
                // The local connection stays open for the whole run, and the using block disposes
                // of it when the method leaves, whether it finishes or throws.
                using (connLocal = conexaoSQLLocal.Open())
                {
                    // These class-level DAO fields are rebound to the new local connection on
                    // every call, replacing instances from any earlier run. All of them are
                    // created before the transaction below is started.
                    rmProduto_local = new DAO.ProdutoDAO(connLocal);
                    rmProdutoEan_local = new DAO.ProdutoEanDao(connLocal);
                    rmProdutoPromocaoDAO_local = new DAO.ProdutoPromocaoDAO(connLocal);
                    rmProdutoPromocaoCombo_local = new DAO.ProdutoPromocaoComboDAO(connLocal);
                    rmConfigDAO_local = new DAO.ConfiguracaoSistemaDAO(connLocal);
                    rmGenericDAO_local = new DAO._GenericDAO(connLocal);
                    rmLoginDAO_local = new DAO.LoginDAO(connLocal);
                    rmPermissaoDAO_local = new DAO.PermissoesDAO(connLocal);
                    rmPessoaDAO_local = new DAO.PessoaDAO(connLocal);
                    rmFormaPagamentoDAO_local = new DAO.FormaPagamentoDAO(connLocal);
                    rmFormaPagamentoCartaoDAO_local = new DAO.FormaPagamentoCartaoDAO(connLocal);
                    rmBandeiraCartaoDAO_local = new DAO.BandeiraCartaoDAO(connLocal);
                    rmTerminalDAO_local = new DAO.TerminalDAO(connLocal);
                    rmPromocaoDAO_local = new DAO.PromocaoDAO(connLocal);
                    rmProdutoKitDAO_local = new DAO.ProdutoKitDAO(connLocal);
                    rmProdutoCartaoDescontoDAO_local = new DAO.ProdutoCartaoDescontoDAO(connLocal);
                    rmEmpresaDAO_local = new DAO.EmpresaDAO(connLocal);
                    rmEmpresaContabilidadeDAO_local = new DAO.EmpresaContabilidadeDAO(connLocal);
                    rmTipoVendaDAO_local = new DAO.TipoVendaDAO(connLocal);
                    rmBancoDAO_local = new DAO.BancoDAO(connLocal);
                    rmDepartamentoDAO_local = new DAO.DepartamentoDAO(connLocal);
                    rmPlanoContaDAO_local = new DAO.PlanoContaDAO(connLocal);
                    rmPlanoContaContabilDAO_local = new DAO.PlanoContaContabilDAO(connLocal);
                    rmContaBancariaDAO_local = new DAO.ContaBancariaDAO(connLocal);
                    rmTerminalConfiguracaoDAO_local = new DAO.TerminalConfiguracaoDAO(connLocal);
                    rmUnidadeMedidaDAO_local = new DAO.UnidadeMedidaDAO(connLocal);
                    rmLocalEstoqueDAO_local = new DAO.LocalEstoqueDAO(connLocal);
                    rmAliquotaEcfDAO_local = new DAO.AliquotaEcfDAO(connLocal);
                    rmGrupoDAO_local = new DAO.GrupoDAO(connLocal);
                    rmSecaoDAO_local = new DAO.SecaoDAO(connLocal);
                    rmNaturezaOperacaoDAO_local = new DAO.NaturezaOperacaoDAO(connLocal);
                    rmCfopDAO_local = new DAO.CfopDAO(connLocal);
                    rmTipoPisCofinsDAO_local = new DAO.TipoPisCofinsDAO(connLocal);
                    rmCstPisCofinsDAO_local = new DAO.CstPisCofinsDAO(connLocal);
                    rmIbptDAO_local = new DAO.IbptDAO(connLocal);

                    // The local transaction starts before any server data is read and is committed
                    // only after the key loop. An exception anywhere in the loop skips the commit.
                    tran_local = connLocal.BeginTransaction();

                    //Abrindo conexão Servidor
                    DB.ConexaoSql.SetarConexao = "1";
                    // SetarConexao was switched to 1 just above, so this object targets the server
                    // database. It has to come after the local connection is open because both
                    // read the same static.
                    conexaoSQLServer = new DB.ConexaoSql();
                    // All server DAOs inside the loop share this connection, except the product
                    // and price readers, which open an extra server connection of their own.
                    using (connServer = conexaoSQLServer.Open())
                    {
                        // Each entry of lista is matched by its ToString() text against fixed keys
                        // using independent if statements. The order of the list is the order of
                        // loading, an unrecognised key does nothing, and a repeated key is loaded
                        // again.
                        foreach (var x in lista)
                        {
                            // The selector is set to the server value on every iteration, so a
                            // ConexaoSql created inside a branch, as in PRODUTOS and PRECOS, is
                            // built with the server value.
                            DB.ConexaoSql.SetarConexao = "1";
                            // These totals are reset to zero on every iteration, so the zero
                            // checks below always pass and each branch asks the server for a fresh
                            // row count.
                            int vRegServidor = 0;
                            // vRegServidor1 holds the empresa_contabilidade total separately, so
                            // each of the two EMPRESA tables reports its own total.
                            int vRegServidor1 = 0;
                            //Atualiza empresa
                            if (x.ToString() == "EMPRESA")
                            {
                                // EMPRESA loads two tables in sequence, empresa and then
                                // empresa_contabilidade, each from its own server DAO. Neither
                                // local table is cleared first in this branch.
                                DAO.EmpresaDAO rmEmpresaDAO = new DAO.EmpresaDAO(connServer);
                                int j = 0;
                                i++;
                                if (vRegServidor == 0)
                                    vRegServidor = rmEmpresaDAO.QuantidadeRegistros("");
                                foreach (POJOS.Empresa regEmpresa in rmEmpresaDAO.TodosRegistros(""))
                                {
                                    // TabEmpresa receives one server record at a time. The
                                    // progress fields are refreshed after it returns, so the
                                    // message describes the record just written.
                                    TabEmpresa(regEmpresa);
                                    MensagemProcesando = string.Format("Numero Tabela: {0} - Nome Tabela: empresa_contabilidade - Processando Reg.: {1}/{2}", i, j + 1, vRegServidor);
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    // For a span under one day, TimeSpan.ToString() starts with
                                    // hh:mm:ss, so the first eight characters of 00:03:25.1234567
                                    // give 00:03:25.
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    j++;
                                }

                                // A second server DAO reads empresa_contabilidade, and i advances
                                // again so this table gets its own table number.
                                DAO.EmpresaContabilidadeDAO rmEmpresaContabilidadeDAO = new DAO.EmpresaContabilidadeDAO(connServer);
                                i++;
                                if (vRegServidor1 == 0)
                                    vRegServidor1 = rmEmpresaContabilidadeDAO.QuantidadeRegistros("");
                                // The total shown comes from vRegServidor1, the
                                // empresa_contabilidade row count, not the empresa count.
                                foreach (POJOS.EmpresaContabilidade regEmpresaContabilidade in rmEmpresaContabilidadeDAO.TodosRegistros(""))
                                {
                                    TabEmpresaContabilidade(regEmpresaContabilidade);
                                    MensagemProcesando = string.Format("Numero Tabela: {0} - Nome Tabela: empresa_contabilidade - Processando Reg.: {1}/{2} ", i, j + 1, vRegServidor1); ;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    j++;
                                }

                            }

                            //Atualiza tabela Parametros
                            int vRegServidorConfig = 0;
                            // CONFIG reloads the system configuration for the current company
                            // only: both the count and the read use UteisEmpresa.IdEmpresa.
                            if (x.ToString() == "CONFIG")
                            {
                                // When DesativarAutoIncrementoPM is false, the local config table
                                // is emptied first so the load replaces it. When it is true, the
                                // clearing step is skipped and the server rows go to TabConfig on
                                // top of the existing local data.
                                if (!DB.ConexaoSql.DesativarAutoIncrementoPM)
                                    LimparConfigLocalDB();
                                DAO.ConfiguracaoSistemaDAO rmConfigDAO = new DAO.ConfiguracaoSistemaDAO(connServer);
                                int j = 0;
                                i++;
                                if (vRegServidorConfig == 0)
                                    vRegServidorConfig = rmConfigDAO.QuantidadeRegistros(" WHERE empresa_id = " + UteisEmpresa.IdEmpresa);
                                foreach (POJOS.ConfiguracaoSistema reg in rmConfigDAO.TodosRegistros(UteisEmpresa.IdEmpresa))
                                {
                                    TabConfig(reg);
                                    MensagemProcesando = string.Format("Numero Tabela: {0} - Nome Tabela: config - Processando Reg.: {1}/{2} ", i, j + 1, vRegServidorConfig);
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    ;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    j++;
                                }
                            }

                            //Atualiza tabela Login        
                            if (x.ToString() == "LOGIN")
                            {

                                DAO.PessoaDAO rmPessoaDAO = new DAO.PessoaDAO(connServer);
                                int j = 0;
                                i++;
                                foreach (POJOS.Pessoa regPessoa in rmPessoaDAO.TodosRegistros("", true))
                                {
                                    TabPessoa(regPessoa);
                                    // These messages show the zero-based j, so the first record
                                    // appears as Reg.: 0. The EMPRESA and CONFIG messages add one
                                    // instead.
                                    MensagemProcesando = "Tabela:" + i + " -  Processando Tabela Pessoa -   Reg.: " + j;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    ;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    j++;
                                }

                                // Login and permission tables are cleared only when
                                // DesativarAutoIncrementoPM is false. The clear always runs before
                                // the login read below, so the reload starts from an empty table.
                                if (!DB.ConexaoSql.DesativarAutoIncrementoPM)
                                {
                                    LimparLoginLocalDB();
                                    LimparPermissoesLocalDB();
                                }
                                // j restarts at zero for the login table, while i moves on to the
                                // next table number.
                                DAO.LoginDAO rmLoginDAO = new DAO.LoginDAO(connServer);
                                j = 0;
                                i++;
                                foreach (POJOS.Login regLogin in rmLoginDAO.TodosRegistros(""))
                                {
                                    TabLogin(regLogin);
                                    MensagemProcesando = "Tabela:" + i + " -  Processando Tabela Login -   Reg.: " + j;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    ;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    j++;
                                }
                                // The permissions DAO is created and i advances even when the flag
                                // skips the load, so the table number is used up either way.
                                DAO.PermissoesDAO rmPermissaoDAO = new DAO.PermissoesDAO(connServer);
                                i++;
                                // With DesativarAutoIncrementoPM true, no permissions are copied,
                                // matching the clear that was skipped above.
                                if (!DB.ConexaoSql.DesativarAutoIncrementoPM)
                                {
                                    foreach (POJOS.Permissoes regPermissao in rmPermissaoDAO.TodosRegistros(""))
                                    {
                                        TabPermissoes(regPermissao);
                                        MensagemProcesando = "Tabela:" + i + " -  Processando Tabela Permissoes -   Reg.: " + j;
                                        vFim = UteisForms.HoraServidor();
                                        vTempo = vFim - vInicio;
                                        ;
                                        MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                        j++;
                                    }
                                }
                            }

                            //Atualiza tabela Clientes
                            if (x.ToString() == "CLIENTES")
                            {
                                // CLIENTES clears local logins first, unless the flag is set. It
                                // writes a marker to the LocalDB error log at each step, so after
                                // a failure the last marker shows how far the load got.
                                MensagemProcesando = "Limpando Login...";
                                if (!DB.ConexaoSql.DesativarAutoIncrementoPM)
                                    LimparLoginLocalDB();
                                UteisForms.ArquivoLog(LogsLocalDbErros, "[FIXLDB] -[ |> ]- LimparLoginLocalDB()");

                                // Only non-RAPIDA loads also clear people and permissions; a
                                // RAPIDA load keeps the existing local pessoa and permission rows.
                                if (TipoCarga != "RAPIDA")
                                {
                                    if (!DB.ConexaoSql.DesativarAutoIncrementoPM)
                                    {
                                        MensagemProcesando = "Limpando Pessoa...";
                                        // The delete spares any person referenced by
                                        // conta_pagar_receber, either as pessoa_id or as
                                        // emitente_id. Local receivables keep their person, and
                                        // all other people are removed before the reload.
                                        _LimparTabelasLocalDB("PESSOA", @"DELETE FROM pessoa WHERE pessoa_id  NOT IN (SELECT pessoa_id  FROM conta_pagar_receber (NOLOCK))  and pessoa_id  NOT IN (SELECT emitente_id  FROM conta_pagar_receber (NOLOCK)) ");
                                        UteisForms.ArquivoLog(LogsLocalDbErros, "[FIXLDB] -[ |> ]- LimparPessoaLocalDB()");

                                        MensagemProcesando = "Limpando Permissões...";
                                        LimparPermissoesLocalDB();
                                        UteisForms.ArquivoLog(LogsLocalDbErros, "[FIXLDB] -[ |> ]- LimparPermissoesLocalDB()");
                                    }
                                }

                                // vReg counts records for the tipo_venda loop and is set back to
                                // zero before the pessoa loop.
                                int vReg = 0;
                                // The DAO held in rmTerminalDAO reads tipo_venda. Its count goes
                                // into vRegServidor, which is zero at this point of every
                                // iteration, so the count query always runs.
                                DAO.TipoVendaDAO rmTerminalDAO = new DAO.TipoVendaDAO(connServer);
                                i++;
                                if (vRegServidor == 0)
                                    vRegServidor = rmTerminalDAO.QuantidadeRegistros("");

                                // The server row count is logged before the read, so the log
                                // records how many tipo_venda rows were expected.
                                UteisForms.ArquivoLog(LogsLocalDbErros, $"[FIXLDB] -[ |> ]- QuantidadeRegistros: {vRegServidor}");

                                foreach (POJOS.TipoVenda regTipoVenda in rmTerminalDAO.TodosRegistros(""))
                                {
                                    // Each tipo_venda id is logged before TabTipoVenda runs, so
                                    // after an exception the last logged id identifies the record
                                    // being written. The pessoa loop below logs its ids the same
                                    // way.
                                    UteisForms.ArquivoLog(LogsLocalDbErros, $"[FIXLDB] -[ |> ]- TodosRegistros - TipoVenda: {regTipoVenda.tipo_venda_id}");

                                    TabTipoVenda(regTipoVenda);
                                    MensagemProcesando = string.Format("Numero Tabela: {0} - Nome Tabela: tipo_venda - Processando Reg.: {1}/{2} ", i, vReg + 1, vRegServidor); ;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    vReg++;
                                }


                                DAO.PessoaDAO rmPessoaDAO = new DAO.PessoaDAO(connServer);
                                vReg = 0;
                                i++;
                                string sql = "";
                                // RAPIDA loads people flagged carga_pdv plus employees; any other
                                // TipoCarga loads clients plus employees. Employees, those with
                                // TIPO_FUNCIONARIO = 'S', are included in both cases.
                                if (TipoCarga == "RAPIDA")
                                    sql = " WHERE p.carga_pdv = 'S' OR p.TIPO_FUNCIONARIO = 'S' ";
                                else
                                    sql = " WHERE p.TIPO_CLIENTE = 'S' OR p.TIPO_FUNCIONARIO = 'S' ";
                                // The filter is passed with false as the second argument, the
                                // opposite of the LOGIN branch.
                                foreach (POJOS.Pessoa regPessoa in rmPessoaDAO.TodosRegistros(sql, false))
                                {

                                    UteisForms.ArquivoLog(LogsLocalDbErros, $"[FIXLDB] -[ |> ]- TodosRegistros - Pessoa: {regPessoa.pessoa_id}");

                                    TabPessoa(regPessoa);
                                    MensagemProcesando = "Tabela:" + i + " -  Processando Tabela Pessoa -   Reg.: " + vReg;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    ;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    vReg++;
                                }

                                // Logins and permissions are reloaded after people. The logins are
                                // read with no filter, whatever TipoCarga is.
                                DAO.LoginDAO rmLoginDAO = new DAO.LoginDAO(connServer);
                                i++;
                                foreach (POJOS.Login regLogin in rmLoginDAO.TodosRegistros(""))
                                {
                                    TabLogin(regLogin);
                                    MensagemProcesando = "Tabela:" + i + " -  Processando Tabela Login -   Reg.: " + vReg;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    ;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    vReg++;
                                }
                                DAO.PermissoesDAO rmPermissaoDAO = new DAO.PermissoesDAO(connServer);
                                i++;
                                // As in LOGIN, permissions are read only when
                                // DesativarAutoIncrementoPM is false; the foreach is the only
                                // statement governed by this if.
                                if (!DB.ConexaoSql.DesativarAutoIncrementoPM)
                                    foreach (POJOS.Permissoes regPermissao in rmPermissaoDAO.TodosRegistros(""))
                                    {
                                        TabPermissoes(regPermissao);
                                        MensagemProcesando = "Tabela:" + i + " -  Processando Tabela Permissoes -   Reg.: " + vReg;
                                        vFim = UteisForms.HoraServidor();
                                        vTempo = vFim - vInicio;
                                        ;
                                        MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                        vReg++;
                                    }
                            }


                            // TERMINAIS empties both the local terminal table and
                            // Terminal_configuracao before reloading, again only when
                            // DesativarAutoIncrementoPM is false.
                            if (x.ToString() == "TERMINAIS")
                            {

                                if (!DB.ConexaoSql.DesativarAutoIncrementoPM)
                                {
                                    LimparTerminaisLocalDB();
                                    // _LimparTabelasLocalDB gets a null statement here, whereas
                                    // CLIENTES and PRODUTOS pass an explicit DELETE.
                                    _LimparTabelasLocalDB("Terminal_configuracao", null);
                                }

                                // Terminals are loaded before their configuration rows, and i
                                // advances once for each of the two tables.
                                DAO.TerminalDAO rmTerminalDAO = new DAO.TerminalDAO(connServer);
                                int j = 0;
                                i++;
                                foreach (POJOS.Terminal regTerminal in rmTerminalDAO.TodosRegistros(""))
                                {
                                    TabTerminal(regTerminal);
                                    MensagemProcesando = "Tabela:" + i + " -  Processando Tabela Terminal -   Reg.: " + j;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    j++;
                                }

                                DAO.TerminalConfiguracaoDAO rmTerminalConfiguracaoDAO = new DAO.TerminalConfiguracaoDAO(connServer);
                                i++;
                                foreach (POJOS.TerminalConfiguracao regTerminalConfiguracao in rmTerminalConfiguracaoDAO.TodosRegistros(""))

                                {
                                    // Configuration rows are read with an empty filter, so every
                                    // server row goes to TabTerminalConfiguracao.
                                    TabTerminalConfiguracao(regTerminalConfiguracao);
                                    MensagemProcesando = "Tabela:" + i + " -  Processando Tabela Terminal_configuracao -   Reg.: " + j;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    j++;
                                }
                            }

                            // PRODUTOS loads the support tables first (units, stock locations,
                            // rates, groups, sections and, unless the flag is set, the fiscal
                            // tables), then products, promotions, kits, card discounts and
                            // barcodes, in that order. The branch uses 16 table numbers, or 12
                            // when DesativarAutoIncrementoPM is true.
                            if (x.ToString() == "PRODUTOS")
                            {


                                DAO.UnidadeMedidaDAO rmUnidadeMedidaDAO = new DAO.UnidadeMedidaDAO(connServer);
                                int j = 0;
                                i++;
                                foreach (POJOS.UnidadeMedida regUnidadeMedida in rmUnidadeMedidaDAO.TodosRegistros(""))
                                {
                                    // In this loop the progress text is updated before
                                    // TabUnidadeMedida is called, so the message already names the
                                    // record being written.
                                    MensagemProcesando = "Tabela:" + i + " -  Processando Tabela unidade_medida -   Reg.: " + j;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    TabUnidadeMedida(regUnidadeMedida);
                                    j++;
                                }

                                DAO.LocalEstoqueDAO rmLocalEstoqueDAO = new DAO.LocalEstoqueDAO(connServer);
                                i++;
                                // Stock locations are limited to the current company by a WHERE
                                // clause built from IdEmpresa.
                                foreach (POJOS.LocalEstoque regLocalEstoque in rmLocalEstoqueDAO.TodosRegistros(" WHERE empresa_id=" + UteisEmpresa.IdEmpresa))
                                {
                                    MensagemProcesando = "Tabela:" + i + " -  Processando Tabela LocalEstoque-   Reg.: " + j;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    TabLocalEstoque(regLocalEstoque);
                                    j++;
                                }

                                DAO.AliquotaEcfDAO rmAliquotaEcfDAO = new DAO.AliquotaEcfDAO(connServer);
                                i++;
                                foreach (POJOS.AliquotaEcf regAliquotaEcf in rmAliquotaEcfDAO.TodosRegistros(""))
                                {
                                    TabAliquota(regAliquotaEcf);
                                    MensagemProcesando = "Tabela:" + i + " -  Processando Tabela aliquota_ecf -   Reg.: " + j;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    j++;
                                }


                                DAO.GrupoDAO rmGrupoDAO = new DAO.GrupoDAO(connServer);
                                i++;
                                foreach (POJOS.Grupo regGrupo in rmGrupoDAO.TodosRegistros("SELECT * FROM GRUPO (NOLOCK) ORDER BY GRUPO_ID"))
                                {
                                    TabGrupos(regGrupo);
                                    MensagemProcesando = "Tabela:" + i + " -  Processando Tabela grupo -   Reg.: " + j;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    j++;
                                }

                                DAO.SecaoDAO rmSecaoDAO = new DAO.SecaoDAO(connServer);
                                i++;
                                // Sections are read the same way as groups: a full SELECT with
                                // NOLOCK, ordered by secao_id.
                                foreach (POJOS.Secao regSecao in rmSecaoDAO.TodosRegistros("SELECT * FROM SECAO (NOLOCK) ORDER BY SECAO_ID"))
                                {
                                    TabSecao(regSecao);
                                    MensagemProcesando = "Tabela:" + i + " -  Processando Tabela secao -   Reg.: " + j;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    j++;
                                }


                                // natureza_operacao, CFOP, tipo_piscofins and cst_piscofins are
                                // copied only when DesativarAutoIncrementoPM is false. With the
                                // flag set, i does not advance for them, so every later table
                                // number in this branch is four lower.
                                if (!DB.ConexaoSql.DesativarAutoIncrementoPM)
                                {
                                    DAO.NaturezaOperacaoDAO rmNaturezaOperacaoDAO = new DAO.NaturezaOperacaoDAO(connServer);
                                    i++;
                                    foreach (POJOS.NaturezaOperacao regNaturezaOperacao in rmNaturezaOperacaoDAO.TodosRegistros(""))
                                    {
                                        TabNaturezaOperacao(regNaturezaOperacao);
                                        MensagemProcesando = "Tabela:" + i + " -  Processando Tabela natureza_operacao -   Reg.: " + j;
                                        vFim = UteisForms.HoraServidor();
                                        vTempo = vFim - vInicio;
                                        MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                        j++;
                                    }

                                    DAO.CfopDAO rmCfopDAO = new DAO.CfopDAO(connServer);
                                    i++;
                                    // Only the two CFOP codes listed in this filter are copied.
                                    string sql = " WHERE CFOP  in('5102', '5405')";
                                    foreach (POJOS.Cfop regCFOP in rmCfopDAO.TodosRegistros(sql))
                                    {
                                        TabCFOP(regCFOP);
                                        MensagemProcesando = "Tabela:" + i + " -  Processando Tabela CFOP -   Reg.: " + j;
                                        vFim = UteisForms.HoraServidor();
                                        vTempo = vFim - vInicio;
                                        MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                        j++;
                                    }

                                    DAO.TipoPisCofinsDAO rmTipoPisCofinsDAO = new DAO.TipoPisCofinsDAO(connServer);
                                    i++;
                                    foreach (POJOS.TipoPisCofins regTipoPisCofins in rmTipoPisCofinsDAO.TodosRegistros(""))
                                    {
                                        TabTipoPISCOFINS(regTipoPisCofins);
                                        MensagemProcesando = "Tabela:" + i + " -  Processando Tabela tipo_piscofins -   Reg.: " + j;
                                        vFim = UteisForms.HoraServidor();
                                        vTempo = vFim - vInicio;
                                        MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                        j++;
                                    }

                                    DAO.CstPisCofinsDAO rmCstPisCofinsDAO = new DAO.CstPisCofinsDAO(connServer);
                                    i++;
                                    foreach (POJOS.CstPisCofins regCstPisCofins in rmCstPisCofinsDAO.TodosRegistros(""))
                                    {
                                        TabCST_PisCofins(regCstPisCofins);
                                        MensagemProcesando = "Tabela:" + i + " -  Processando Tabela cst_piscofins -   Reg.: " + j;
                                        vFim = UteisForms.HoraServidor();
                                        vTempo = vFim - vInicio;
                                        MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                        j++;
                                    }
                                }

                                // A second server connection is built for the product read.
                                // SetarConexao still holds the server value set at the top of the
                                // iteration.
                                DB.ConexaoSql conexaoServidorProd = new DB.ConexaoSql();
                                // vDia is the server date at midnight and vHoje30d is that date
                                // less 30 days. Both go through formataData and are then placed
                                // between quotes in the product SQL.
                                DateTime vHoje = UteisForms.DataServidor();
                                vHoje = vHoje.Date;
                                String vDia = UteisForms.formataData(vHoje.ToString());
                                vHoje = UteisForms.DataServidor();
                                vHoje = vHoje.AddDays(-30);
                                vHoje = vHoje.Date;
                                String vHoje30d = UteisForms.formataData(vHoje.ToString());
                                // sql_insert becomes the WHERE and ORDER clause of the product
                                // read. sqlProdutoAtivo is a single space unless the configuration
                                // asks for active products only.
                                string sql_insert = "";
                                string sqlProdutoAtivo = " ";
                                using (SqlConnection vconnServerProd = conexaoServidorProd.Open())
                                {
                                    // The product read runs on the dedicated connection opened
                                    // above.
                                    DAO.ProdutoDAO rmProduto = new DAO.ProdutoDAO(vconnServerProd);
                                    DAO.ProdutoDAO rmProduto1 = new DAO.ProdutoDAO(connServer);
                                    i++;
                                    // When carga_produto_ativos_off is S, the RAPIDA, HOJE and 30d
                                    // filters gain " and P.inativo = 'N' " so inactive products
                                    // are skipped. The full-load filter in the final else does not
                                    // include it.
                                    if (POJOS.ConfiguracaoSistema.carga_produto_ativos_off == "S")
                                    {
                                        sqlProdutoAtivo = " and P.inativo = 'N' ";
                                    }
                                    // Filters by TipoCarga: RAPIDA takes products marked
                                    // carga_produto, HOJE takes those changed on or after the
                                    // server date, and 30d takes those changed in the last 30
                                    // days. Any other value loads every product of the company.
                                    // Every filter requires produto_uso = 'N' and the current
                                    // company on pc.
                                    if (TipoCarga == "RAPIDA")
                                    {
                                        sql_insert = " WHERE pc.empresa_id = " + UteisEmpresa.IdEmpresa + sqlProdutoAtivo + " AND P.carga_produto = 'S' AND  P.produto_uso = 'N' ORDER BY p.produto_id ";
                                    }
                                    else if (TipoCarga == "HOJE")
                                    {
                                        sql_insert = " WHERE pc.empresa_id = " + UteisEmpresa.IdEmpresa + sqlProdutoAtivo + " AND  P.produto_uso = 'N' and cast(P.data_ultima_alteracao as date) >= '" + vDia + "' ";
                                    }
                                    else if (TipoCarga == "30d")
                                    {
                                        sql_insert = " WHERE pc.empresa_id = " + UteisEmpresa.IdEmpresa + sqlProdutoAtivo + " AND P.produto_uso = 'N' and cast(P.data_ultima_alteracao as date) >= '" + vHoje30d + "'  ";
                                    }
                                    else
                                    {
                                        // Only the full load clears local products first. The
                                        // delete keeps any product referenced by nf_saida_itens,
                                        // so local sale items still point to existing rows.
                                        MensagemProcesando = "Limpando produtos...";

                                        if (!DB.ConexaoSql.DesativarAutoIncrementoPM)
                                            _LimparTabelasLocalDB("PRODUTO", @"DELETE FROM produto WHERE produto_id NOT IN (SELECT produto_id FROM nf_saida_itens (NOLOCK))");


                                        sql_insert = " WHERE pc.empresa_id = " + UteisEmpresa.IdEmpresa + "  AND P.produto_uso = 'N' ORDER BY P.produto_id ";
                                    }

                                    // This message is shown while the server query runs, before
                                    // the first record arrives.
                                    MensagemProcesando = "Buscando produtos a serem atualizados...";

                                    foreach (POJOS.Produto regProduto in rmProduto.TodosRegistros(sql_insert))
                                    {
                                        MensagemProcesando = "Tabela:" + i + " -  Processando Tabela produto -   Reg.: " + j;
                                        // Inside this loop, elapsed time comes from this machine's
                                        // clock through DateTime.Now; after the loop the server
                                        // clock is read again to refresh the final elapsed time.
                                        DateTime vHoraSql = System.DateTime.Now;
                                        vFim = vHoraSql.TimeOfDay;
                                        vTempo = vFim - vInicio;
                                        MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                        // TabProdutos runs after the message update, so if it
                                        // throws, the progress text still points at the record
                                        // that failed.
                                        TabProdutos(regProduto);
                                        j++;
                                    }

                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                }

                                // Each promotion table is cleared (unless the flag is set) just
                                // before it is reloaded: promocao, then produto_promocao, then
                                // produto_promocao_combo.
                                if (!DB.ConexaoSql.DesativarAutoIncrementoPM)
                                    LimparPromocaoLocalDB();

                                DAO.PromocaoDAO rmPromocao = new DAO.PromocaoDAO(connServer);
                                i++;
                                // All server promotions are read with no filter, not limited by
                                // company or by TipoCarga.
                                foreach (POJOS.Promocao regPromocao in rmPromocao.TodosRegistros(""))
                                {
                                    TabPromocao(regPromocao);
                                    MensagemProcesando = "Tabela:" + i + " -  Processando Tabela promocao -   Reg.: " + j;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    ;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    j++;
                                }

                                if (!DB.ConexaoSql.DesativarAutoIncrementoPM)
                                    LimparPromocaoProdutosLocalDB();

                                DAO.ProdutoPromocaoDAO rmProdutoPromocao = new DAO.ProdutoPromocaoDAO(connServer);
                                i++;
                                foreach (POJOS.ProdutoPromocao regProdutoPromocao in rmProdutoPromocao.TodosRegistros(""))
                                {
                                    TabProdutoPromocao(regProdutoPromocao);
                                    MensagemProcesando = "Tabela:" + i + " -  Processando Tabela produto_promocao -   Reg.: " + j;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    ;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    j++;
                                }

                                if (!DB.ConexaoSql.DesativarAutoIncrementoPM)
                                    LimparPromocaoProdutoComboLocalDB();

                                DAO.ProdutoPromocaoComboDAO rmProdutoPromocaoCombo = new DAO.ProdutoPromocaoComboDAO(connServer);
                                i++;
                                foreach (POJOS.ProdutoPromocaoCombo regProdutoPromocaoCombo in rmProdutoPromocaoCombo.TodosRegistros(""))
                                {
                                    TabProdutoPromocaoCombo(regProdutoPromocaoCombo);
                                    MensagemProcesando = "Tabela:" + i + " -  Processando Tabela produto_promocao_combo -   Reg.: " + j;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    ;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    j++;
                                }

                                if (!DB.ConexaoSql.DesativarAutoIncrementoPM)
                                    LimparProdutoKITLocalDB(0);

                                DAO.ProdutoKitDAO rmProdutoKit = new DAO.ProdutoKitDAO(connServer);
                                i++;
                                // Kits are read for the current company only, through a filter on
                                // pc.empresa_id.
                                string sql_produtoKit = " WHERE pc.empresa_id = " + UteisEmpresa.IdEmpresa;
                                foreach (POJOS.ProdutoKit regProdutoKit in rmProdutoKit.TodosRegistros(sql_produtoKit))
                                {
                                    TabProdutoKit(regProdutoKit);
                                    MensagemProcesando = "Tabela:" + i + " -  Processando Tabela produto_kit -   Reg.: " + j;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    j++;
                                }

                                if (!DB.ConexaoSql.DesativarAutoIncrementoPM)
                                    LimparProdutoCartaoDescontoLocalDB(0);

                                DAO.ProdutoCartaoDescontoDAO rmProdutoCartaoDesonto = new DAO.ProdutoCartaoDescontoDAO(connServer);
                                i++;
                                // Card discounts are filtered on P.inativo = 'N' whatever
                                // carga_produto_ativos_off says.
                                foreach (POJOS.ProdutoCartaoDesconto regProdutoCartaoDelonto in rmProdutoCartaoDesonto.TodosRegistros("WHERE P.inativo = 'N' "))
                                {
                                    TabProdutoCartaoDesconto(regProdutoCartaoDelonto);
                                    MensagemProcesando = "Tabela:" + i + " -  Processando Tabela TabProdutoCartaoDesconto -   Reg.: " + j;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    ;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    j++;
                                }
                                // The barcode read reuses sqlProdutoAtivo and restarts j at zero;
                                // the check below writes the same active-only text again when the
                                // configuration asks for it.
                                DAO.ProdutoEanDao rmProdutoEanDao = new DAO.ProdutoEanDao(connServer);
                                i++;
                                string sql1 = "";
                                j = 0;
                                if (POJOS.ConfiguracaoSistema.carga_produto_ativos_off == "S")
                                {
                                    sqlProdutoAtivo = " and P.inativo = 'N' ";
                                }
                                if (TipoCarga == "RAPIDA")
                                {
                                    // RAPIDA barcodes follow the same carga_produto flag as the
                                    // product filter and are ordered by produto_ean_id.
                                    sql1 = @"	   SELECT E.produto_ean_id , E.produto_id , E.ean , E.descricao
                                                        FROM produto P(NOLOCK)
                                                        INNER JOIN produto_ean E (NOLOCK)ON(E.produto_id = p.produto_id)
                                                        WHERE p.carga_produto = 'S'  AND P.produto_uso = 'N' " + sqlProdutoAtivo + " ORDER BY E.produto_ean_id  ";

                                }
                                else if (TipoCarga == "HOJE")
                                {
                                    // HOJE barcodes compare the change date for equality with
                                    // vDia, while the product read above uses >= against the same
                                    // value.
                                    sql1 = @"	   SELECT E.produto_ean_id , E.produto_id , E.ean , E.descricao
                                        FROM produto P(NOLOCK)
                                        INNER JOIN produto_ean E (NOLOCK)ON(E.produto_id = p.produto_id)
                                        WHERE P.produto_uso = 'N' " + sqlProdutoAtivo + " and cast(P.data_ultima_alteracao as date) = '" + vDia + "' ORDER BY E.produto_ean_id  ";

                                }
                                else if (TipoCarga == "30d")
                                {
                                    // The 30d barcode read is capped at 2100 rows, newest changes
                                    // first. If 2500 barcodes changed in the window, the 400
                                    // oldest of them are not copied.
                                    sql1 = @"	   SELECT TOP 2100 E.produto_ean_id , E.produto_id , E.ean , E.descricao
                                        FROM produto P(NOLOCK)
                                        INNER JOIN produto_ean E (NOLOCK)ON(E.produto_id = p.produto_id)
                                        WHERE  P.produto_uso = 'N' " + sqlProdutoAtivo + @"  and cast(P.data_ultima_alteracao as date) >= '" + vHoje30d + "' ORDER BY P.data_ultima_alteracao DESC  ";
                                }
                                else
                                {
                                    // The full barcode read has no date filter, and in this branch
                                    // the local produto_ean table is not cleared first.
                                    sql1 = @"	   SELECT E.produto_ean_id , E.produto_id , E.ean , E.descricao
                                        FROM produto P(NOLOCK)
                                        INNER JOIN produto_ean E (NOLOCK)ON(E.produto_id = p.produto_id)
                                        WHERE P.produto_uso = 'N' " + sqlProdutoAtivo + " ORDER BY E.produto_ean_id  ";

                                }
                                foreach (POJOS.ProdutoEan regProdutoEan in rmProdutoEanDao.TodosRegistros_LocalDB(sql1))
                                {
                                    POJOS.ProdutoEan reg = new POJOS.ProdutoEan();
                                    if (regProdutoEan != null)
                                        TabProdutosEan(regProdutoEan);
                                    MensagemProcesando = "Tabela:" + i + " -  Processando Tabela produto_ean -   Reg.: " + j;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    j++;
                                }
                            }

                            // TAB_IBPT runs only for a non-RAPIDA load with
                            // DesativarAutoIncrementoPM false; otherwise the key is ignored and i
                            // does not advance.
                            if (x.ToString() == "TAB_IBPT" && !DB.ConexaoSql.DesativarAutoIncrementoPM && TipoCarga != "RAPIDA")
                            {
                                DAO.IbptDAO rmIbptDAO = new DAO.IbptDAO(connServer);
                                int j = 0;
                                i++;

                                // Every IBPT row on the server is read with no filter and handed
                                // to TabIBPT; the local table is not cleared in this branch.
                                foreach (POJOS.Ibpt regIbpt in rmIbptDAO.TodosRegistros(""))
                                {
                                    TabIBPT(regIbpt);
                                    POJOS.Ibpt reg = new POJOS.Ibpt();
                                    MensagemProcesando = "Tabela:" + i + " -  Processando Tabela ibpt-   Reg.: " + j;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    j++;
                                }
                            }

                            // FORMAPAGAMENTO clears local payment methods before loading banks and
                            // payment methods, then clears card forms and card brands just before
                            // each is reloaded. Departments, both account plans and bank accounts
                            // are loaded without a prior clear.
                            if (x.ToString() == "FORMAPAGAMENTO")
                            {
                                if (!DB.ConexaoSql.DesativarAutoIncrementoPM)
                                    LimparFormasPagamentoLocalDB();

                                DAO.BancoDAO rmBancoDAO = new DAO.BancoDAO(connServer);
                                int j = 0;
                                i++;
                                // Banks are read in full. i advances here and once before each
                                // following table, so this branch uses eight table numbers.
                                foreach (POJOS.Banco regBanco in rmBancoDAO.TodosRegistros(""))
                                {
                                    TabBanco(regBanco);
                                    MensagemProcesando = "Tabela:" + i + " -  Processando Tabela banco -   Reg.: " + j;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    j++;
                                }

                                DAO.FormaPagamentoDAO rmFormaPagamentoDAO = new DAO.FormaPagamentoDAO(connServer);
                                i++;
                                foreach (POJOS.FormaPagamento regFormaPagamento in rmFormaPagamentoDAO.TodosRegistros(""))
                                {
                                    TabFormaPagamento(regFormaPagamento);
                                    MensagemProcesando = "Tabela:" + i + " -  Processando Tabela FormaPagamento -   Reg.: " + j;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    j++;
                                }

                                if (!DB.ConexaoSql.DesativarAutoIncrementoPM)
                                    LimparFormaCartao();

                                DAO.FormaPagamentoCartaoDAO rmFormaPagamentoCartaoDAO = new DAO.FormaPagamentoCartaoDAO(connServer);
                                i++;
                                foreach (POJOS.FormaPagamentoCartao regFormaPagamentoCartao in rmFormaPagamentoCartaoDAO.TodosRegistros(""))
                                {
                                    TabFormaPagamentoCartao(regFormaPagamentoCartao);
                                    MensagemProcesando = "Tabela:" + i + " -  Processando Tabela FormaPagamentoCartao -   Reg.: " + j;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    j++;
                                }

                                if (!DB.ConexaoSql.DesativarAutoIncrementoPM)
                                    LimparBandeiraCartao();
                                DAO.BandeiraCartaoDAO rmBandeiraCartaoDAO = new DAO.BandeiraCartaoDAO(connServer);
                                i++;
                                foreach (POJOS.BandeiraCartao regBandeiraCartao in rmBandeiraCartaoDAO.TodosRegistros(""))
                                {
                                    TabBandeiraCartao(regBandeiraCartao);
                                    MensagemProcesando = "Tabela:" + i + " -  Processando Tabela Bandeira_cartao -   Reg.: " + j;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    j++;
                                }

                                // From here to the end of the branch, the loaded tables are not
                                // cleared first, whatever the flag says.
                                DAO.DepartamentoDAO rmDepartamentoDAO = new DAO.DepartamentoDAO(connServer);
                                i++;
                                foreach (POJOS.Departamento regDepartamento in rmDepartamentoDAO.TodosRegistros(""))
                                {
                                    TabDepartamento(regDepartamento);
                                    MensagemProcesando = "Tabela:" + i + " -  Processando Tabela Departamento -   Reg.: " + j;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    j++;
                                }
                                DAO.PlanoContaDAO rmPlanoContaDAO = new DAO.PlanoContaDAO(connServer);
                                i++;
                                foreach (POJOS.PlanoConta regPlanoConta in rmPlanoContaDAO.TodosRegistros(""))
                                {
                                    TabPlanoConta(regPlanoConta);
                                    MensagemProcesando = "Tabela:" + i + " -  Processando Tabela PlanoContal  -   Reg.: " + j;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    j++;
                                }
                                DAO.PlanoContaContabilDAO rmPlanoContaContabilDAO = new DAO.PlanoContaContabilDAO(connServer);
                                i++;
                                foreach (POJOS.PlanoContaContabil regPlanoContaContabil in rmPlanoContaContabilDAO.TodosRegistros(""))
                                {
                                    TabPlanoContaContabil(regPlanoContaContabil);
                                    MensagemProcesando = "Tabela:" + i + " -  Processando Tabela PlanoContal Contabil -   Reg.: " + j;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    j++;
                                }

                                DAO.ContaBancariaDAO rmContaBancariaDAO = new DAO.ContaBancariaDAO(connServer);
                                i++;
                                foreach (POJOS.ContaBancaria regContaBancaria in rmContaBancariaDAO.TodosRegistros(""))
                                {
                                    TabContaBancaria(regContaBancaria);
                                    MensagemProcesando = "Tabela:" + i + " -  Processando Tabela conta bancaria -   Reg.: " + j;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    j++;
                                }
                            }




                            // PRODUTOS_AUX reloads the auxiliary product tables without clearing
                            // anything and without checking DesativarAutoIncrementoPM.
                            // natureza_operacao and the PIS/COFINS tables are copied here even
                            // when PRODUTOS would skip them, and there is no stock location or
                            // section step; the branch uses seven table numbers.
                            if (x.ToString() == "PRODUTOS_AUX")
                            {
                                int j = 0;

                                DAO.UnidadeMedidaDAO rmUnidadeMedidaDAO = new DAO.UnidadeMedidaDAO(connServer);
                                i++;
                                foreach (POJOS.UnidadeMedida regUnidadeMedida in rmUnidadeMedidaDAO.TodosRegistros(""))
                                {
                                    TabUnidadeMedida(regUnidadeMedida);
                                    MensagemProcesando = "Tabela:" + i + " -  Processando Tabela unidade_medida -   Reg.: " + j;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    j++;
                                }

                                DAO.AliquotaEcfDAO rmAliquotaEcfDAO = new DAO.AliquotaEcfDAO(connServer);
                                i++;
                                foreach (POJOS.AliquotaEcf regAliquotaEcf in rmAliquotaEcfDAO.TodosRegistros(""))
                                {
                                    TabAliquota(regAliquotaEcf);
                                    MensagemProcesando = "Tabela:" + i + " -  Processando Tabela aliquota_ecf -   Reg.: " + j;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    j++;
                                }


                                DAO.GrupoDAO rmGrupoDAO = new DAO.GrupoDAO(connServer);
                                i++;
                                foreach (POJOS.Grupo regGrupo in rmGrupoDAO.TodosRegistros("SELECT * FROM GRUPO (NOLOCK) ORDER BY GRUPO_ID"))
                                {
                                    TabGrupos(regGrupo);
                                    MensagemProcesando = "Tabela:" + i + " -  Processando Tabela grupo -   Reg.: " + j;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    j++;
                                }

                                DAO.NaturezaOperacaoDAO rmNaturezaOperacaoDAO = new DAO.NaturezaOperacaoDAO(connServer);
                                i++;
                                foreach (POJOS.NaturezaOperacao regNaturezaOperacao in rmNaturezaOperacaoDAO.TodosRegistros(""))
                                {
                                    TabNaturezaOperacao(regNaturezaOperacao);
                                    MensagemProcesando = "Tabela:" + i + " -  Processando Tabela natureza_operacao -   Reg.: " + j;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    j++;
                                }

                                DAO.CfopDAO rmCfopDAO = new DAO.CfopDAO(connServer);
                                i++;
                                // The CFOP filter is the same two-code list used in PRODUTOS.
                                string sql = " WHERE CFOP  in('5102', '5405')";
                                foreach (POJOS.Cfop regCFOP in rmCfopDAO.TodosRegistros(sql))
                                {
                                    TabCFOP(regCFOP);
                                    MensagemProcesando = "Tabela:" + i + " -  Processando Tabela CFOP -   Reg.: " + j;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    j++;
                                }

                                DAO.TipoPisCofinsDAO rmTipoPisCofinsDAO = new DAO.TipoPisCofinsDAO(connServer);
                                i++;
                                foreach (POJOS.TipoPisCofins regTipoPisCofins in rmTipoPisCofinsDAO.TodosRegistros(""))
                                {
                                    TabTipoPISCOFINS(regTipoPisCofins);
                                    MensagemProcesando = "Tabela:" + i + " -  Processando Tabela tipo_piscofins -   Reg.: " + j;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    j++;
                                }

                                DAO.CstPisCofinsDAO rmCstPisCofinsDAO = new DAO.CstPisCofinsDAO(connServer);
                                i++;
                                foreach (POJOS.CstPisCofins regCstPisCofins in rmCstPisCofinsDAO.TodosRegistros(""))
                                {
                                    TabCST_PisCofins(regCstPisCofins);
                                    MensagemProcesando = "Tabela:" + i + " -  Processando Tabela cst_piscofins -   Reg.: " + j;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    j++;
                                }
                            }

                            // PROMOCAO clears each promotion-related table unconditionally before
                            // reloading it, unlike PRODUTOS, where the same clears depend on
                            // DesativarAutoIncrementoPM. It uses five table numbers.
                            if (x.ToString() == "PROMOCAO")
                            {
                                LimparPromocaoLocalDB();
                                int j = 0;

                                DAO.PromocaoDAO rmPromocao = new DAO.PromocaoDAO(connServer);
                                i++;
                                foreach (POJOS.Promocao regPromocao in rmPromocao.TodosRegistros(""))
                                {
                                    TabPromocao(regPromocao);
                                    MensagemProcesando = "Tabela:" + i + " -  Processando Tabela promocao -   Reg.: " + j;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    ;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    j++;
                                }

                                LimparPromocaoProdutosLocalDB();
                                DAO.ProdutoPromocaoDAO rmProdutoPromocao = new DAO.ProdutoPromocaoDAO(connServer);
                                i++;
                                foreach (POJOS.ProdutoPromocao regProdutoPromocao in rmProdutoPromocao.TodosRegistros(""))
                                {
                                    TabProdutoPromocao(regProdutoPromocao);
                                    MensagemProcesando = "Tabela:" + i + " -  Processando Tabela produto_promocao -   Reg.: " + j;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    ;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    j++;
                                }

                                LimparPromocaoProdutoComboLocalDB();
                                DAO.ProdutoPromocaoComboDAO rmProdutoPromocaoCombo = new DAO.ProdutoPromocaoComboDAO(connServer);
                                i++;
                                foreach (POJOS.ProdutoPromocaoCombo regProdutoPromocaoCombo in rmProdutoPromocaoCombo.TodosRegistros(""))
                                {
                                    TabProdutoPromocaoCombo(regProdutoPromocaoCombo);
                                    MensagemProcesando = "Tabela:" + i + " -  Processando Tabela produto_promocao_combo -   Reg.: " + j;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    ;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    j++;
                                }

                                LimparProdutoKITLocalDB(0);
                                DAO.ProdutoKitDAO rmProdutoKit = new DAO.ProdutoKitDAO(connServer);
                                i++;
                                // Kits are again limited to the current company.
                                string sql_produtoKit = " WHERE pc.empresa_id = " + UteisEmpresa.IdEmpresa;
                                foreach (POJOS.ProdutoKit regProdutoKit in rmProdutoKit.TodosRegistros(sql_produtoKit))
                                {
                                    TabProdutoKit(regProdutoKit);
                                    MensagemProcesando = "Tabela:" + i + " -  Processando Tabela produto_kit -   Reg.: " + j;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    j++;
                                }

                                LimparProdutoCartaoDescontoLocalDB(0);
                                DAO.ProdutoCartaoDescontoDAO rmProdutoCartaoDesonto = new DAO.ProdutoCartaoDescontoDAO(connServer);
                                i++;
                                foreach (POJOS.ProdutoCartaoDesconto regProdutoCartaoDelonto in rmProdutoCartaoDesonto.TodosRegistros("WHERE P.inativo = 'N' "))
                                {
                                    TabProdutoCartaoDesconto(regProdutoCartaoDelonto);
                                    MensagemProcesando = "Tabela:" + i + " -  Processando Tabela TabProdutoCartaoDesconto -   Reg.: " + j;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    ;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    j++;
                                }
                            }




                            if (x.ToString() == "PRECOS")
                            {
                                int j = 0;
                                j = 0;
                                DB.ConexaoSql conexaoServidorProd = new DB.ConexaoSql();
                                using (SqlConnection vconnServerProd = conexaoServidorProd.Open())
                                {
                                    DAO.ProdutoDAO rmProduto = new DAO.ProdutoDAO(vconnServerProd);
                                    i++;
                                    string sql_insert = "";
                                    if (TipoCarga == "RAPIDA")
                                    {
                                        sql_insert = " WHERE pc.empresa_id = " + UteisEmpresa.IdEmpresa + " and carga_produto = 'S' AND p.INATIVO = 'N' AND P.produto_uso = 'N' ORDER BY p.produto_id ";
                                    }
                                    else
                                    {
                                        sql_insert = " WHERE pc.empresa_id = " + UteisEmpresa.IdEmpresa + " and p.INATIVO = 'N' AND P.produto_uso = 'N' ORDER BY p.produto_id ";
                                    }
                                    // Each ProdutoCusto is passed to TabProdutoCusto; this branch
                                    // clears no local rows before prices are applied.
                                    foreach (POJOS.ProdutoCusto regProduto in rmProduto.TodosProdutosCusto(sql_insert))
                                    {
                                        TabProdutoCusto(regProduto);
                                        MensagemProcesando = "Tabela:" + i + " -  Processando Tabela PREÇOS -   Reg.: " + j;
                                        // As in the product loop, per-record elapsed time uses
                                        // this machine's clock, and the server clock is read once
                                        // after the loop.
                                        vFim = System.DateTime.Now.TimeOfDay;
                                        vTempo = vFim - vInicio;
                                        MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                        j++;
                                    }
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                }
                            }
                            // EAN reloads barcodes on their own, using the same four TipoCarga
                            // filters as the end of PRODUTOS; only the full load clears the local
                            // produto_ean table first.
                            if (x.ToString() == "EAN")
                            {
                                int j = 0;

                                DAO.ProdutoEanDao rmProdutoEanDao = new DAO.ProdutoEanDao(connServer);
                                i++;
                                string sql1 = "";
                                j = 0;

                                // Here vDia and vHoje30d are written as yyyyMMdd text, so it
                                // does not depend on the machine's culture settings.
                                DateTime vHoje = UteisForms.DataServidor();
                                vHoje = vHoje.Date;
                                string vDia = vHoje.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);
                                // vHoje is read again from the server before 30 days are
                                // subtracted, so vHoje30d is 30 days before the current server
                                // date, at midnight.
                                vHoje = UteisForms.DataServidor();
                                vHoje = vHoje.AddDays(-30);
                                vHoje = vHoje.Date;
                                string vHoje30d = vHoje.ToString("yyyyMMdd", System.Globalization.CultureInfo.InvariantCulture);

                                // Here sqlProdutoAtivo starts empty rather than as a single space;
                                // either way it adds nothing unless carga_produto_ativos_off is S.
                                string sqlProdutoAtivo = "";
                                if (POJOS.ConfiguracaoSistema.carga_produto_ativos_off == "S")
                                {
                                    sqlProdutoAtivo = " and P.inativo = 'N' ";
                                }
                                if (TipoCarga == "RAPIDA")
                                {
                                    sql1 = @"	   SELECT E.produto_ean_id , E.produto_id , E.ean , E.descricao
                                        FROM produto P(NOLOCK)
                                        INNER JOIN produto_ean E (NOLOCK)ON(E.produto_id = p.produto_id)
                                        WHERE p.carga_produto = 'S'  AND P.produto_uso = 'N' " + sqlProdutoAtivo + " ORDER BY E.produto_ean_id  ";

                                }
                                else if (TipoCarga == "HOJE")
                                {
                                    sql1 = @"	   SELECT E.produto_ean_id , E.produto_id , E.ean , E.descricao
                                        FROM produto P(NOLOCK)
                                        INNER JOIN produto_ean E (NOLOCK)ON(E.produto_id = p.produto_id)
                                        WHERE P.produto_uso = 'N' " + sqlProdutoAtivo + " and cast(P.data_ultima_alteracao as date) = '" + vDia + "' ORDER BY E.produto_ean_id  ";

                                }
                                else if (TipoCarga == "30d")
                                {
                                    // The same 2100-row cap applies as in the PRODUTOS barcode
                                    // read, with the newest changes first.
                                    sql1 = @"	   SELECT TOP 2100 E.produto_ean_id , E.produto_id , E.ean , E.descricao
                                        FROM produto P(NOLOCK)
                                        INNER JOIN produto_ean E (NOLOCK)ON(E.produto_id = p.produto_id)
                                        WHERE  P.produto_uso = 'N' " + sqlProdutoAtivo + "  and cast(P.data_ultima_alteracao as date) >= '" + vHoje30d + "' ORDER BY P.data_ultima_alteracao DESC  ";

                                }
                                else
                                {
                                    // The full load empties the local produto_ean table before the
                                    // unfiltered read runs.
                                    LimparProdutoEanLocalDB();
                                    sql1 = @"	   SELECT E.produto_ean_id , E.produto_id , E.ean , E.descricao
                                        FROM produto P(NOLOCK)
                                        INNER JOIN produto_ean E (NOLOCK)ON(E.produto_id = p.produto_id)
                                        WHERE P.produto_uso = 'N' " + sqlProdutoAtivo + " ORDER BY E.produto_ean_id  ";
                                }
                                // Null records are skipped without being written but are still
                                // counted in j.
                                foreach (POJOS.ProdutoEan regProdutoEan in rmProdutoEanDao.TodosRegistros_LocalDB(sql1))
                                {
                                    POJOS.ProdutoEan reg = new POJOS.ProdutoEan();
                                    if (regProdutoEan != null)
                                        TabProdutosEan(regProdutoEan);
                                    MensagemProcesando = "Tabela:" + i + " -  Processando Tabela produto_ean -   Reg.: " + j;
                                    vFim = UteisForms.HoraServidor();
                                    vTempo = vFim - vInicio;
                                    MensagemHora = "   Tempo decorrido :  " + vTempo.ToString().Substring(0, 8);
                                    j++;
                                }

                            }
                        }
                    }
                    // Commit runs once, after every key in lista has been handled and the server
                    // connection has been disposed of.
                    tran_local.Commit();

                }
            }
            catch (Exception ex)
            {
                // On any exception, the selector is set back to the server value, because the
                // failure may have happened while it still held the local value. The message is
                // appended to the LocalDB error log, and the exception is rethrown to the caller.
                CARGA = false;
                DB.ConexaoSql.SetarConexao = "1";
                UteisForms.ArquivoLog(LogsLocalDbErros, "AtualizaTabelas " + ex.Message.ToString());
                throw ex;
            }
            // This is reached only when no exception occurred, so the value returned is true.
            return CARGA;

        }
        #endregion
    }
}
