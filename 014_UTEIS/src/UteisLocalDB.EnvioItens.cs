/*
 * Copies sale-note item rows and SPED records between the two database targets chosen through the
 * static switch DB.ConexaoSql.SetarConexao, and fills in missing product cost rows. Every method
 * sets that switch before building a ConexaoSql, so whatever value is left behind is the setting
 * the next new ConexaoSql sees. Some methods that read under "2" do not set it back, so callers
 * reset it after each call. The send methods read rows, replace the note id with the id the caller
 * passes, and hand each row to TabNFSaidaItens or TabRegistroSPED. EnviarItens drives the item
 * copy: it finds notes with no items and calls RecurerarItens for each inside a transaction on a
 * static connection. Errors are caught, written to a log file and turned into false, 0 or nothing.
 */
using DAO;
using POJOS;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Windows.Forms;
using UTEIS;
using System.Net.NetworkInformation;
using System.Security.Cryptography.X509Certificates;
using Newtonsoft.Json.Linq;

using System.Data.Common;
using System.Security.Principal;

namespace UTEIS
{
    public partial class UteisLocalDB
    {
        /// <summary>
        /// Log file paths sit beside the executable, built from Application.StartupPath.
        /// </summary>
        private static string LogItensRecuperadosLocalDb = Application.StartupPath + @"\LogItensRecuperadosLocalDb.txt";
        /// <summary>
        /// Built once, when the class is first initialized: the first ten characters of
        /// UteisForms.DataServidor()'s text, with slashes removed, go into the name. The file name
        /// therefore stays fixed for the life of the process, and its exact form follows the
        /// culture's date format.
        /// </summary>
        private static string LogsLocalDbErros = Application.StartupPath + @"\LogsLocalDbErros -  " + UteisForms.DataServidor().ToString().Substring(0, 10).Replace("/", "") + ".txt";
        private static string ArquivoLogCarga = Application.StartupPath + @"\LogCargaRapida.txt";
        private static TimeSpan? vInicio = null;
        private static TimeSpan? vFim = null;
        private static TimeSpan? vTempo = null;
        private static Int32 idMovimento = 0;
        private static Int32 idCaixaTurno = 0;
        private static DateTime _ultimaPurgaFila = DateTime.MinValue;
        /// <summary>
        /// Server-side connection state that EnviarItens assigns; being static, it is shared by
        /// every caller, and a later call of EnviarItens replaces what an earlier one left here.
        /// </summary>
        private static SqlTransaction tran = null;
        private static SqlConnection connServer = null;
        private static DB.ConexaoSql conexaoSQLServer = null;
        private static DB.ConexaoSql conexaoSQLLocal = null;
        /// <summary>
        /// tran_local is read by EnviarRegistrosSPED but is not assigned by the methods below; it
        /// stays null until other code sets it.
        /// </summary>
        private static SqlTransaction tran_local = null;
        private static SqlConnection connLocal = null;
        private static POJOS.MovimentaEstoque rmMovimentaEstoque = null;
        private static UteisEstoque rmUteisEstoque = null;
        private static DAO.NfSaidaDAO rmNfSaidaDAO = null;
        private static DAO.NfSaidaItensProducaoDAO rmNfSaidaItensProducaoDAO = null;
        private static DAO.ProdutoValidadeDAO rmProdutoValidadeDAO = null;
        private static DAO.NfSaidaItensDAO rmNfSaidaItensDAO = null;
        private static DAO.RegistroSpedDAO rmRegistroSpedDAO = null;
        private static DAO.NfSaidaPagamentoDAO rmNfSaidaPagamentoDAO = null;
        private static DAO.Pessoa_ValeCreditoDAO rmPessoa_ValeCreditoDAO = null;
        private static DAO.PessoaCartaoFidelidadeDAO rmPessoaCartaoFidelidadeDAO = null;
        private static DAO.CaixaMovimentoDAO rmCaixaMovimentoDAO = null;
        private static DAO.CaixaAberturaFechamentoDAO rmCaixaAberturaFechamentoDAO = null;
        private static DAO.CaixaTurnosDAO rmCaixaTurnosDAO = null;
        private static DAO.CaixaTurnosFechamentoDAO rmCaixaTurnosFechamentoDAO = null;
        private static DAO.CaixaFormaPagamentosDAO rmCaixaFormaPagamentosDAO = null;
        private static DAO.ContaPagarReceberDAO rmContasReceberDAO = null;
        private static DAO.ContaMovimentacaoDAO rmContaMovimentacaoDAO = null;
        private static DAO.ContaMovimentacaoDAO rmContaMovimentacaoDAO_local = null;
        private static DAO.CaixaTurnosCancelamentoNfceAbertaDAO rmCaixaTurnosCancelamentoNfceAbertaDAO = null;
        private static DAO.TransacaoTefDAO rmTransacaoTef = null;
        private static DAO.TransacaoPixDAO rmTransacaoPix = null;
        private static DAO.AuditoriaDAO rmAuditoriaDAO = null;
        private static DAO.VendaCartaoDAO rmVendaCartaoDAO = null;

        /// <summary>
        /// Of the _local fields, only rmRegistroSpedDAO_local is read below, by
        /// EnviarRegistrosSPED, and it is null until other code assigns it.
        /// </summary>
        private static DAO.ContaPagarReceberDAO rmContasReceberDAO_local = null;
        private static DAO.ProdutoDAO rmProduto_local = null;
        private static DAO.ProdutoEanDao rmProdutoEan_local = null;
        private static DAO.ProdutoPromocaoDAO rmProdutoPromocaoDAO_local = null;
        private static DAO.ProdutoPromocaoComboDAO rmProdutoPromocaoCombo_local = null;
        private static DAO.RegistroSpedDAO rmRegistroSpedDAO_local = null;
        private static DAO.CaixaTurnosCancelamentoNfceAbertaDAO rmCaixaTurnosCancelamentoNfceAbertaDAO_local = null;
        private static DAO.CaixaAberturaFechamentoDAO rmCaixaAberturaFechamentoDAO_local = null;
        private static DAO.CaixaTurnosDAO rmCaixaTurnosDAO_local = null;
        private static DAO.CaixaTurnosFechamentoDAO rmCaixaTurnosFechamento_local = null;
        private static DAO.TransacaoTefDAO rmTransacaoTef_local = null;
        private static DAO.TransacaoPixDAO rmTransacaoPix_local = null;
        private static DAO.AuditoriaDAO rmAuditoriaDAO_local = null;
        private static DAO.VendaCartaoDAO rmVendaCartaoDAO_local = null;
        private static DAO.CaixaMovimentoDAO rmCaixaMovimentoDAO_local = null;
        private static DAO.NfSaidaDAO rmNfSaidaDAO_local = null;
        private static DAO.NfSaidaItensProducaoDAO rmNfSaidaItensProducaoDAO_local = null;
        private static DAO.CaixaFormaPagamentosDAO rmCaixaFormaPagamentoDAO_local = null;
        private static DAO.Pessoa_ValeCreditoDAO rmPessoa_ValeCreditoDAO_local = null;
        private static DAO.PessoaCartaoFidelidadeDAO rmPessoaCartaoFidelidadeDAO_local = null;
        private static DAO.ConfiguracaoSistemaDAO rmConfigDAO_local = null;
        private static DAO._GenericDAO rmGenericDAO_local = null;
        private static DAO.LoginDAO rmLoginDAO_local = null;
        private static DAO.PermissoesDAO rmPermissaoDAO_local = null;
        private static DAO.PessoaDAO rmPessoaDAO_local = null;
        private static DAO.FormaPagamentoDAO rmFormaPagamentoDAO_local = null;
        private static DAO.FormaPagamentoCartaoDAO rmFormaPagamentoCartaoDAO_local = null;
        private static DAO.BandeiraCartaoDAO rmBandeiraCartaoDAO_local = null;
        private static DAO.TerminalDAO rmTerminalDAO_local = null;
        private static DAO.PromocaoDAO rmPromocaoDAO_local = null;
        private static DAO.ProdutoKitDAO rmProdutoKitDAO_local = null;
        private static DAO.ProdutoCartaoDescontoDAO rmProdutoCartaoDescontoDAO_local = null;
        private static DAO.EmpresaDAO rmEmpresaDAO_local = null;
        private static DAO.EmpresaContabilidadeDAO rmEmpresaContabilidadeDAO_local = null;
        private static DAO.TipoVendaDAO rmTipoVendaDAO_local = null;
        private static DAO.BancoDAO rmBancoDAO_local = null;
        private static DAO.DepartamentoDAO rmDepartamentoDAO_local = null;
        private static DAO.PlanoContaDAO rmPlanoContaDAO_local = null;
        private static DAO.PlanoContaContabilDAO rmPlanoContaContabilDAO_local = null;
        private static DAO.ContaBancariaDAO rmContaBancariaDAO_local = null;
        private static DAO.TerminalConfiguracaoDAO rmTerminalConfiguracaoDAO_local = null;
        private static DAO.UnidadeMedidaDAO rmUnidadeMedidaDAO_local = null;
        private static DAO.LocalEstoqueDAO rmLocalEstoqueDAO_local = null;
        private static DAO.AliquotaEcfDAO rmAliquotaEcfDAO_local = null;
        private static DAO.GrupoDAO rmGrupoDAO_local = null;
        private static DAO.SecaoDAO rmSecaoDAO_local = null;
        private static DAO.NaturezaOperacaoDAO rmNaturezaOperacaoDAO_local = null;
        private static DAO.CfopDAO rmCfopDAO_local = null;
        private static DAO.TipoPisCofinsDAO rmTipoPisCofinsDAO_local = null;
        private static DAO.CstPisCofinsDAO rmCstPisCofinsDAO_local = null;
        private static DAO.IbptDAO rmIbptDAO_local = null;

        /// <summary>
        /// Progress text overwritten on each processed record or product; it keeps the last value
        /// after a method finishes.
        /// </summary>
        public static string MensagemProcesando = "";
        public static string MensagemHora = "";


        /// <summary>
        /// Reads every item of local note idNFsaida, rewrites each one's nf_saida_id to
        /// idNFsaidaServidor and passes it to TabNFSaidaItens. Returns true only if every item was
        /// accepted, so a note with no items also returns true.
        /// </summary>
        public static bool EnviarNFSaidaItens(Int32 idNFsaida, int idNFsaidaServidor)
        {
            bool retorna = true;

            Int32 qte_Tabelas = 0;
            DB.ConexaoSql conexaoSQL = null;
            try
            {
                // The static switch is set before ConexaoSql is built, and nothing sets it back on
                // success.
                DB.ConexaoSql.SetarConexao = "2";//forcado local
                conexaoSQL = new DB.ConexaoSql();
                
                using (var conn = conexaoSQL.Open())
                {
                    DAO.NfSaidaItensDAO rm = new DAO.NfSaidaItensDAO(conn);
                    int contador_reg_NfSaidaItens = 0;
                    qte_Tabelas++;


                    // The note id is concatenated straight into the WHERE text; it is an Int32, so
                    // only digits and a sign can appear there.
                    List<POJOS.NfSaidaItens> registros = rm.TodosRegistros(" WHERE NS.nf_saida_id  = " + idNFsaida).ToList();
                    foreach (POJOS.NfSaidaItens rmNfSaidaItens in registros)
                    {
                        // Each row is attached to the note identified by idNFsaidaServidor rather
                        // than the local id before it is saved.
                        rmNfSaidaItens.nf_saida_id = idNFsaidaServidor;

                        UteisForms.ArquivoLog(ArquivoLogCarga, "EnviarVendasServidor() -  EnviarNFSaidaItens - rm.nf_saida_id = " + rmNfSaidaItens.nf_saida_id);
                        // The first refusal ends the loop; rows already passed to TabNFSaidaItens
                        // stay as they are, since nothing here undoes them.
                        if (!TabNFSaidaItens(rmNfSaidaItens))
                        {
                            UteisForms.ArquivoLog(ArquivoLogCarga, "EnviarVendasServidor() -  EnviarNFSaidaItens - rm.nf_saida_id = " + rmNfSaidaItens.nf_saida_id + " nao salvou ");
                            retorna = false;
                            break;
                        }
                        // The counter is shown before it is incremented, so the first record
                        // reports Reg.: 0; qte_Tabelas is always 1 here.
                        MensagemProcesando = "Tabela:" + qte_Tabelas + " -  Processando Tabela NF_SAIDA_ITENS -   Reg.: " + contador_reg_NfSaidaItens;
                        contador_reg_NfSaidaItens++;
                    }

                }
                conexaoSQL.Close();
            }
            catch (Exception err)
            {
                // On an error the switch stays on "2", the message is logged and the method
                // returns false.
                DB.ConexaoSql.SetarConexao = "2";//forcado local
                UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarNFSaidaItens " + err.Message.ToString());
                retorna = false;
            }

            return retorna;
        }

        /// <summary>
        /// Sends the SPED records of local note idNFsaida that are still flagged sincronizado = 'N'
        /// through TabRegistroSPED, with id_nota rewritten to idNFsaidaServidor. Returns false on
        /// the first refusal or on any exception.
        /// </summary>
        public static bool EnviarRegistrosSPED(Int32 idNFsaida, int idNFsaidaServidor)
        {
            bool retorna = true;

            Int32 qte_Tabelas = 0;
            DB.ConexaoSql conexaoSQL = null;
            try
            {
                DB.ConexaoSql.SetarConexao = "2";//forcado local
                conexaoSQL = new DB.ConexaoSql();

                using (var conn = conexaoSQL.Open())
                {
                    DAO.RegistroSpedDAO rm = new DAO.RegistroSpedDAO(conn);
                    int contador_reg_RegistroSPED = 0;
                    qte_Tabelas++;


                    List<POJOS.RegistroSped> registros = rm.TodosRegistros(" WHERE sincronizado = 'N' AND id_nota  = " + idNFsaida).ToList();
                    foreach (POJOS.RegistroSped rmNfSaidaItens in registros)
                    {
                        rmNfSaidaItens.id_nota = idNFsaidaServidor;

                        // Stopping here leaves retorna false, which also skips the synchronization
                        // update below, so none of this note's records are flagged even if some
                        // were already saved.
                        if (!TabRegistroSPED(rmNfSaidaItens))
                        {
                            retorna = false;
                            break;
                        }
                        MensagemProcesando = "Tabela:" + qte_Tabelas + " -  Processando Tabela RegistroSPED -   Reg.: " + contador_reg_RegistroSPED;
                        contador_reg_RegistroSPED++;
                    }

                    // The local records are marked as synchronized through the static local DAO
                    // and tran_local, not through the connection opened above; this line runs only
                    // when every record was saved, and it throws if those statics are
                    // still null, which sends control to the catch and returns false.
                    if (retorna)
                        rmRegistroSpedDAO_local.AtualizaSincronizacao(idNFsaida, tran_local);

                }
                conexaoSQL.Close();
            }
            catch (Exception err)
            {
                DB.ConexaoSql.SetarConexao = "2";//forcado local
                UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarNFSaidaItens " + err.Message.ToString());
                retorna = false;
            }

            return retorna;
        }

        /// <summary>
        /// Deletes one SPED record through a connection opened under "1", then puts the switch back
        /// to "2" on both success and failure. Returns false only when an exception was caught.
        /// </summary>
        public static bool ExcluirRegistrosSPED(POJOS.RegistroSped obj)
        {

            bool retorna = true;
            try
            {
                DB.ConexaoSql.SetarConexao = "1";  
                var conexaoSQL = new DB.ConexaoSql();
                using (var conn = conexaoSQL.Open())
                { 
                    var retRegistroSpedDAO = new DAO.RegistroSpedDAO(conn);
                    retRegistroSpedDAO.ExcluirRegistro(obj);
                }
                DB.ConexaoSql.SetarConexao = "2";
            }
            catch (Exception err)
            {
                DB.ConexaoSql.SetarConexao = "2";  
                UteisForms.ArquivoLog(LogsLocalDbErros, "ExcluirRegisroSped " + err.Message.ToString());
                retorna = false;
            }
            return retorna;
        }



        /// <summary>
        /// Copies items matched by note number, series, model and company from a connection opened
        /// under "2", each reassigned to idNFsaidaServidor and passed to TabNFSaidaItens. Unlike
        /// EnviarNFSaidaItens, it ignores TabNFSaidaItens' result, so it returns true whenever no
        /// exception escapes, even if rows were refused.
        /// </summary>
        public static bool RecurerarItens(int NumeroNota, string serie, string modelo, int EmpresaId, int idNFsaidaServidor)
        {

            Int32 qte_Tabelas = 0;
            DB.ConexaoSql conexaoSQL = null;

            try
            {
                // The switch is left on "2" when this method returns.
                DB.ConexaoSql.SetarConexao = "2";
                conexaoSQL = new DB.ConexaoSql();

                using (var conn = conexaoSQL.Open())
                {
                    DAO.NfSaidaItensDAO rm = new DAO.NfSaidaItensDAO(conn);
                    int contador_reg_NfSaidaItens = 0;
                    qte_Tabelas++;

                    List<POJOS.NfSaidaItens> registros = rm.RecuperaItens(NumeroNota, serie, modelo, EmpresaId).ToList();
                    foreach (POJOS.NfSaidaItens rmNfSaidaItens in registros)
                    {
                        rmNfSaidaItens.nf_saida_id = idNFsaidaServidor;
                        TabNFSaidaItens(rmNfSaidaItens);
                        MensagemProcesando = "Tabela:" + qte_Tabelas + " -  Processando Tabela NF_SAIDA_ITENS -   Reg.: " + contador_reg_NfSaidaItens;
                        contador_reg_NfSaidaItens++;
                    }
                }
                conexaoSQL.Close();
            }
            catch (Exception err)
            {
                DB.ConexaoSql.SetarConexao = "2";
                UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarNFSaidaItens " + err.Message.ToString());
                return false;
            }

            return true;
        }

        /// <summary>
        /// Walks every product in id order and calls VerificaProdutoCusto for each. Errors inside
        /// VerificaProdutoCusto are logged there and the loop goes on; only a failure while opening
        /// or reading the product list reaches this catch and ends the walk.
        /// </summary>
        private static void CorrigirProdutoCusto()
        {
            try
            {
                int qte = 0;
                DB.ConexaoSql.SetarConexao = "2";
                // This connection stays open for the whole walk while each check opens further
                // connections of its own.
                using (var conn_master = new DB.ConexaoSql().Open())
                {

                    string sql = " SELECT produto_id , ean_principal   " +
                                 " FROM produto (NOLOCK) " +
                                 " ORDER BY produto_id ";

                    DAO.ProdutoDAO rmProdutoDAO = new DAO.ProdutoDAO(conn_master);
                    foreach (POJOS.Produto rmProduto in rmProdutoDAO.ProdutosCadastrados(sql))
                    {
                        MensagemProcesando = "Verificando Produto Custo.. " + qte;
                        VerificaProdutoCusto(rmProduto.produto_id);
                        qte++;
                    }


                }

            }
            catch (Exception err)
            {
                UteisForms.ArquivoLogErros("RotinasInternas", "RepreocessaDataEmissao_XmlRetorno", err.Message);
            }
        }

        /// <summary>
        /// Returns what RetornaIdNotaServidor gives for the current company, the configured
        /// terminal and the given local number, read under "2"; 0 is returned when an exception was
        /// caught.
        /// </summary>
        private static int BuscarNumeroNotaServidor(int numero_nota_local)
        {
            try
            {
                DB.ConexaoSql.SetarConexao = "2";
                using (var conn = new DB.ConexaoSql().Open())
                {
                    var retNfSaidaDAO = new DAO.NfSaidaDAO(conn).RetornaIdNotaServidor(UteisEmpresa.IdEmpresa, POJOS.ConfigFrenteCaixa.IdTerminal, numero_nota_local);
                    return retNfSaidaDAO;
                }
            }
            catch (Exception err)
            {
                UteisForms.ArquivoLogErros("RotinasInternas", "RepreocessaDataEmissao_XmlRetorno", err.Message);
            }
            return 0;
        }

        /// <summary>
        /// Inserts a zeroed cost row only when LocalizarProdutoCusto returns null for this product
        /// and UteisEmpresa.IdEmpresa; an existing row is left untouched.
        /// </summary>
        private static void VerificaProdutoCusto(Int32 IdProduto)
        {
            try
            {
                DB.ConexaoSql.SetarConexao = "2";
                using (var conn = new DB.ConexaoSql().Open())
                {
                    DAO.ProdutoDAO rmProdutoDAO = new DAO.ProdutoDAO(conn);
                    POJOS.ProdutoCusto objProdutoCusto = new POJOS.ProdutoCusto();

                    if (rmProdutoDAO.LocalizarProdutoCusto(IdProduto, UteisEmpresa.IdEmpresa) == null)
                    {
                        // InsereProdutoCusto opens a second connection while this one is still
                        // open, so two connections are held for each missing product.
                        InsereProdutoCusto(IdProduto);
                    }

                }


            }
            catch (Exception err)
            {
                UteisForms.ArquivoLogErros("RotinasInternas", "RepreocessaDataEmissao_XmlRetorno", err.Message);
            }
        }

        /// <summary>
        /// Builds a ProdutoCusto with every cost, margin and tax value at zero and no purchase
        /// date, then inserts it. Errors are logged and swallowed, so the caller cannot tell
        /// whether the insert happened.
        /// </summary>
        private static void InsereProdutoCusto(Int32 IdProduto)
        {
            try
            {
                DB.ConexaoSql.SetarConexao = "2";
                using (var conn = new DB.ConexaoSql().Open())
                {

                    POJOS.ProdutoCusto dadosCusto = new POJOS.ProdutoCusto();

                    dadosCusto.produto_id = IdProduto;
                    dadosCusto.data_compra = null;
                    dadosCusto.qte_emb = 0;
                    dadosCusto.quantidade = 0;
                    dadosCusto.nf_entrada_id = 0;
                    dadosCusto.custo_fornecedor1 = 0;
                    dadosCusto.custo_fornecedor2 = 0;
                    dadosCusto.desconto = 0;
                    dadosCusto.icms_credito = 0;
                    dadosCusto.valor_frete = 0;
                    dadosCusto.valor_ipi = 0;
                    dadosCusto.valor_despesas = 0;
                    dadosCusto.valor_seguro = 0;
                    dadosCusto.valor_antecipacaoparcial = 0;
                    dadosCusto.valor_st = 0;
                    dadosCusto.valor_bonificacao = 0;
                    dadosCusto.custo_liquido = 0;
                    dadosCusto.custo_final = 0;
                    dadosCusto.margem_lucro1 = 0;
                    dadosCusto.markup = 0;
                    dadosCusto.mva = 0;
                    dadosCusto.reducao_base_calculo = 0;
                    dadosCusto.Icms_Credito_Mva = 0;
                    dadosCusto.Icms_Debito_Mva = 0;
                    dadosCusto.Valor_St_Mva = 0;
                    dadosCusto.despesa_financeira = 0;
                    dadosCusto.margem_lucro2 = 0;

                    new DAO.ProdutoDAO(conn).InserirRegistroProdutoCusto(dadosCusto, null);

                }


            }
            catch (Exception err)
            {
                UteisForms.ArquivoLogErros("RotinasInternas", "RepreocessaDataEmissao_XmlRetorno", err.Message);
            }
        }


        /// <summary>
        /// Copies the configured connection type into the static switch: Tipo_ConexaoBanco 1
        /// selects "1", and every other value, such as 0 or 3, selects "2".
        /// </summary>
        public static void VerificaEstadoConexao()
        {
            if (POJOS.ConfigFrenteCaixa.Tipo_ConexaoBanco == 1)//server
                DB.ConexaoSql.SetarConexao = "1";
            else
            {
                DB.ConexaoSql.SetarConexao = "2";
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted SQL literal; for example
        /// a'b becomes a''b. Null is returned as null, and concatenating it yields the empty
        /// literal ''.
        /// </summary>
        private static string TextoSql(string valor)
        {
            return valor == null ? null : valor.Replace("'", "''");
        }

        /// <summary>
        /// Finds notes that have no rows in nf_saida_itens, for the configured model, the given
        /// series and the current company, issued between DataInicial and DataFinal. For each one
        /// it copies items with RecurerarItens under the nf_saida_id from that query. The dates go
        /// in as quoted text, so their format must be one the database accepts for data_emissao.
        /// </summary>
        public static void EnviarItens(String DataInicial, String DataFinal, String Serie)
        {
            // BETWEEN includes both ends of the date range.
            string sql = "  SELECT numero_nota , nf_saida_id " +
                         "    FROM nf_saida WHERE nf_saida_id NOT IN (SELECT nf_saida_id  FROM nf_saida_itens) " +
                         "     AND data_emissao BETWEEN '"+ TextoSql(DataInicial) +"' AND '"+ TextoSql(DataFinal) +"' " +
                         "     AND modelo = '" + TextoSql(POJOS.ConfigFrenteCaixa.ModeloNota) + "'  AND SERIE  = '" + TextoSql(Serie) + "' and empresa_id = " + UteisEmpresa.IdEmpresa;

            try 
            {
                // The switch is set to "1" before both ConexaoSql objects are built, so the second
                // connection below is also opened while it reads "1".
                DB.ConexaoSql.SetarConexao = "1";
                conexaoSQLServer = new DB.ConexaoSql();
                using (connServer = conexaoSQLServer.Open())
                {
                    // The server DAOs and tran go into static fields rather than locals, so other
                    // members of the class can see them while this method runs.
                    rmNfSaidaDAO = new DAO.NfSaidaDAO(connServer);
                    rmNfSaidaItensDAO = new DAO.NfSaidaItensDAO(connServer);
                    tran = connServer.BeginTransaction();

                    using (var conn_local = (new DB.ConexaoSql()).Open())
                    {
                        DB.ConexaoSql.SetarConexao = "1";
                        // Inside RecurerarItens, each note's items are fetched under "2" by
                        // number, series and model, then attached to the nf_saida_id from this
                        // query.
                        foreach (POJOS.NfSaida rmNFe in new DAO.NfSaidaDAO(conn_local).EnviarItens(sql, null))
                        {
                            RecurerarItens(rmNFe.numero_nota, Serie, POJOS.ConfigFrenteCaixa.ModeloNota, UteisEmpresa.IdEmpresa, rmNFe.nf_saida_id);
                            // RecurerarItens leaves the switch on "2", so it is set back to "1"
                            // before the next note.
                            DB.ConexaoSql.SetarConexao = "1";
                        }

                    }

                    // Commit runs only if the loop ends without an exception; RecurerarItens
                    // catches its own errors, so one failed note does not stop the others.
                    tran.Commit();
                }
                conexaoSQLServer.Close();
            }
            catch (Exception err)
            {
                // The switch goes back to "2" only when the configured connection type is 2;
                // otherwise it keeps whatever value it had when the error arose.
                if (POJOS.ConfigFrenteCaixa.Tipo_ConexaoBanco == 2)
                {
                    DB.ConexaoSql.SetarConexao = "2";//forcado local
                }
                UteisForms.ArquivoLog(LogsLocalDbErros, "EnviarItens" + err.Message.ToString());
                conexaoSQLServer.Close();
            }
        }
    }
}
