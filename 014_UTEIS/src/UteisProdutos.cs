/*
 * Posts stock movements for the items of an nf_saida note and looks up a CEST code for an NCM. The
 * public stock entry points read the note's items on a fresh connection and skip items whose
 * consolida_estoque is not "N" or whose CFOP is one of four filtered values. For each remaining
 * item they move either its production components (BaixarEstoqueInsumos) or the item itself, and
 * in two of the three paths they also move configured extra locations. Every movement goes through
 * atualizaEstoque, which hands a MovimentaEstoque and the caller's SqlTransaction to UteisEstoque.
 * Extra-location moves are recorded in nf_saida_itens_estoque_adicional so that
 * EstornarLocaisAdicionaisEstoque can reverse and delete them later.
 */
using DAO;
using DB;
using ExcelDataReader;
using System.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;
using POJOS;
using System;
using System.Data;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace UTEIS
{
    public class UteisProdutos
    {
        /// <summary>
        /// Set only by the one-argument constructor and read only by duplicidade. With the
        /// parameterless constructor it stays null, so duplicidade cannot work on such an instance.
        /// </summary>
        private SqlConnection _connection;


        /// <summary>
        /// Stores the connection for duplicidade; nothing in this class opens, closes or disposes
        /// it.
        /// </summary>
        public UteisProdutos(SqlConnection connection)
        {
            _connection = connection;
        }
        public UteisProdutos()
        {            
        }

        /// <summary>
        /// Static, like Descricao, EanPrincipal, Ncm, IdUnidadeMedidaCompra, IdProdutoReferencia
        /// and ChaveManifestacao, so one value is shared by every caller in the process. The
        /// properties declared without static are held per instance.
        /// </summary>
        public static int IdProduto { get; set; }
        public static string Descricao { get; set; }
        public static string EanPrincipal { get; set; }
        public static string Ncm { get; set; }
        public int IdCategoria { get; set; }
        public int IdGrupoTributacao { get; set; }
        public string Gtin { get; set; }
        public int IdGeneroSped { get; set; }
        public int IdTipoSped { get; set; }
        public string IPPT { get; set; }
        public string Referencia { get; set; }
        public int IdAliquotaEcf { get; set; }
        public int IdFornecedor { get; set; }
        public int IdFabricante { get; set; }
        public int IdProdutoCusto { get; set; }
        public string Origem { get; set; }
        public int IdLocalizacaoProduto { get; set; }
        public int ValidadeBalanca { get; set; }
        public decimal Peso { get; set; }
        public string Observacao { get; set; }
        public int IdTipoPiscofins { get; set; }
        public string CodNaturezaReceita { get; set; }
        public decimal EstoqueMinimo { get; set; }
        public decimal EstoqueIdeal { get; set; }
        public string Inativo { get; set; }
        public string ProdutoUso { get; set; }
        public string ProdutoBalanca { get; set; }
        public string ProdutoAcabado { get; set; }
        public string ProdutoKit { get; set; }
        public string ProdutoAnvisa { get; set; }
        public string AlteracaoPreco { get; set; }
        public string AlteracaoDescricao { get; set; }
        public string ListaTabelaPreco { get; set; }
        public decimal MargemMinima { get; set; }
        public decimal MargemMaxima { get; set; }
        public decimal CustoMedio { get; set; }
        public decimal PautaFiscal { get; set; }
        public int IdSecao { get; set; }
        public int IdGrupo { get; set; }
        public int IdSubGrupo { get; set; }
        public string NcmExcecao { get; set; }
        public static int IdUnidadeMedidaCompra { get; set; }
        public decimal MargemPadrao { get; set; }
        public static string IdProdutoReferencia { get; set; }
        public static string ChaveManifestacao { get; set; }

        /// <param name="NCM">NCM - 8 CARACT</param>
        public static string VerificarCEST(string NCM)
        {
            // Two-stage lookup. The first stage checks the rows returned for the full NCM. The
            // fallback checks the 4-character NCM prefix valid at the server date. Returns "" when
            // neither stage finds a row. Any failure, such as an NCM too short for the substrings,
            // is logged and rethrown.
            var ret = "";
            try
            {
                using (SqlConnection cnn = new ConexaoSql().Open())
                {
                    int iDiferenca = 0;
                    CestDAO cestDAO = new CestDAO(cnn);
                    iDiferenca = NCM.Length;
                    foreach (Cest item in cestDAO.VerificaCestPorNCM(NCM))
                    {
                        // Compares all but the last character. Example: NCM "12345678" gives 7, so
                        // a row whose ncm is "12345670" matches on "1234567". Only rows whose own
                        // ncm has exactly 8 characters are compared.
                        iDiferenca = NCM.Length - 1;
                        if (item.ncm.Length == 8)
                        {
                            if (item.ncm.Substring(0, iDiferenca) == NCM.Substring(0, iDiferenca))
                            {
                                ret = item.cest;
                                break;
                            }
                            if (ret != "")
                            {
                                return ret;
                            }
                        }
                    }
                    // A first-stage hit returns here, so the dated fallback query runs only when
                    // nothing matched.
                    if (ret != "")
                    {
                        return ret;
                    }
                    // Round-tripping through the long date text keeps only the calendar date,
                    // dropping the time of day before the value goes to VerificaCest.
                    var DataSistema = UteisForms.DataServidor().ToLongDateString();
                    try
                    {
                        // Fallback on the first 4 characters of NCM. Only a row whose own ncm is
                        // exactly those 4 characters is accepted, e.g. "1234" for NCM "12345678",
                        // and the first such row wins.
                        foreach (Cest item in cestDAO.VerificaCest(NCM.Substring(0, 4), Convert.ToDateTime(DataSistema)))
                        {
                            if (item.ncm.Length==4 &&  item.ncm.Substring(0, 4) == NCM.Substring(0, 4))
                            {
                                ret = item.cest;
                                break;
                            }
                        }
                    }
                    catch (Exception e1)
                    {
                        throw e1;
                    }
                }
            }
            catch (Exception e)
            {
                UteisForms.ArquivoLogErros("UteisProdutos", "BaixaEstoque", e.Message);
                throw e;
            }
            return ret;
        }

        /// <param name="NCM">NCM - 8 CARACT</param>
        public static string VerificarCEST_com_erro_jalmera(string NCM)
        {
            // Variant lookup. The first stage requires all 8 characters to match and logs any
            // returned row whose ncm is not 8 long. The second stage always runs, queries by the
            // 2-character prefix and accepts only an 8-character row equal to an 8-character NCM.
            // A match there replaces any first-stage result.
            var ret = "";
            try
            {
                using (SqlConnection cnn = new ConexaoSql().Open())
                {
                    int iDiferenca = 0;
                    CestDAO cestDAO = new CestDAO(cnn);
                    iDiferenca = NCM.Length;
                    foreach (Cest item in cestDAO.VerificaCestPorNCM(NCM))
                    {
                        iDiferenca = item.ncm.Length;
                        if (iDiferenca == 8)
                        {
                            if (item.ncm.Substring(0, iDiferenca) == NCM.Substring(0, iDiferenca))
                            {
                                ret = item.cest;
                                break;
                            }
                            if (ret != "")
                            {
                                return ret;
                            }
                        }
                        else
                        {
                            // Rows with a non-8-character ncm are never matched; they are only
                            // written to the error log together with the requested NCM.
                            UteisForms.ArquivoLogErros("UteisProdutos", "VerificacaoCEST_e_NCM", " << ERRO AO IMPORTAR TABELA CEST >> NCM: " + item.ncm + " - " + NCM + " -- Invalido");
                        }
                    }
                    var DataSistema = UteisForms.DataServidor().ToLongDateString();
                    foreach (Cest item in cestDAO.VerificaCest(NCM.Substring(0, 2), Convert.ToDateTime(DataSistema)))
                    {
                        iDiferenca = item.ncm.Length;
                        if (item.ncm.Length == 8 && NCM.Length == 8)
                        {
                            if (item.ncm.Substring(0, iDiferenca) == NCM.Substring(0, iDiferenca))
                            {
                                ret = item.cest;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLogErros("UteisProdutos", "BaixaEstoque", ex.Message);
                throw ex;
            }
            return ret;
        }

        public static bool BaixaEstoqueNFSaida(int idNota, string Modelo, string Terminal, UteisEstoque rmUteisEstoque, SqlTransaction Tran, int IdOperador, int IdEmpresaId)
        {
            // Returns true whenever it returns at all. On failure the error is logged and
            // rethrown, so callers see an exception rather than false.
            var ret = true;
            try
            {
                // Operation 2 is fixed for this path. Component moves still use their own
                // operation inside BaixarEstoqueInsumos.
                acertaEstoque(2, idNota, Modelo, Terminal, rmUteisEstoque, Tran, IdOperador, IdEmpresaId); //Aqui estou tirando o estoque
            }
            catch (Exception e)
            {
                UteisForms.ArquivoLogErros("UteisProdutos", "BaixaEstoque", e.Message);
                ret = false;
                throw e;
            }
            return ret;
        }

        public static bool BaixaEstoqueItemNFSaida(NfSaidaItens rm, string Modelo, string Terminal, UteisEstoque rmUteisEstoque, SqlTransaction Tran, int IdOperador, int IdEmpresaId)
        {
            var ret = true;
            try
            {
                // A null item, or one whose consolida_estoque is anything other than "N", leaves
                // stock untouched and the method still returns true.
                if (rm != null && rm.consolida_estoque == "N")
                {  //Se Consolido Estoque não foi BAIXADO pelo PDV
                    // Starts at 0 and becomes 10 only when a previous quantity exists, e.g.
                    // quantidade_anterior 3 gives 10 and 0 keeps 0. It is passed to
                    // atualizaEstoque as IdOperacaoEstorno.
                    int iOperEstorno = 0;
                    string sObs = "Venda (item recuperado) - Terminal: " + Terminal + " Mod: " + Modelo + " IdNota:" + rm.nf_saida_id.ToString();

                    if (rm.quantidade_anterior > 0) //Se foi alterado a Qtde a partir de 2° venda
                        iOperEstorno = 10;

                    if (rm.cfop != "5929" && rm.cfop != "6929" && rm.cfop != "5922" && rm.cfop != "6922")
                    {  //CFOP de consignação nao deve movimentar estoque
                       //Verifica e Baixa Volume Produção (se aplicavel)       
                        if (!BaixarEstoqueInsumos(rm.nf_saida_itens_id, rm.nf_saida_id, rm.produto_id, rmUteisEstoque,Tran, IdOperador, IdEmpresaId))
                        {
                            // Reached only when the item has no production rows. If
                            // BaixarEstoqueInsumos moved components, the sold product itself is
                            // not moved.
                            atualizaEstoque(rm.produto_id, rm.local_estoque_id,
                                       rm.quantidade, rm.preco_venda,
                                       sObs, rm.nf_saida_itens_id,
                                        rm.quantidade_anterior, 2,
                                        iOperEstorno, rm.cfop, rm.valor_custo, rm.nf_saida_id, rmUteisEstoque, Tran, IdOperador, IdEmpresaId); // Operacao Saida NF Consumidor=2
                        }

                        // Runs whether or not components were moved, and uses the item's own
                        // quantity. It returns at once unless Modelo is 55 or 65 and extra
                        // locations are configured.
                        BaixarLocaisAdicionaisEstoque(Modelo, rm.produto_id, rm.local_estoque_id, rm.quantidade, rm.preco_venda, rm.valor_custo, sObs, rm.nf_saida_itens_id, 2, rm.cfop, rm.nf_saida_id, rmUteisEstoque, Tran, IdOperador, IdEmpresaId);
                    }
                }
            }
            catch (Exception e)
            {
                UteisForms.ArquivoLogErros("UteisProdutos", "BaixaEstoqueItemNFSaida", e.Message);
                ret = false;
                throw e;
            }
            return ret;
        }

        public static bool BaixaEstoqueGenerico(int Operacao, int idNota, string Modelo, string Terminal, UteisEstoque rmUteisEstoque, SqlTransaction Tran, int IdOperador, int IdEmpresaId,string Historico)
        {
            var ret = true;
            try
            {
                // Unlike BaixaEstoqueNFSaida, the operation and history text come from the caller,
                // and extra locations are not moved on this path.
                BaixaEstoque(Operacao, idNota, Modelo, Terminal, rmUteisEstoque, Tran, IdOperador, IdEmpresaId,Historico); //Aqui estou tirando o estoque
            }
            catch (Exception e)
            {
                UteisForms.ArquivoLogErros("UteisProdutos", "BaixaEstoque", e.Message);
                ret = false;
                throw e;
            }
            return ret;
        }

        /// <summary>
        /// Walks every item of note idNota and posts its movement with the given Operacao. Items
        /// are read on a new connection with no transaction, while every write goes through Tran,
        /// so the read is not part of the caller's transaction.
        /// </summary>
        private static void acertaEstoque(int Operacao, int idNota, string Modelo, string Terminal, UteisEstoque rmUteisEstoque, SqlTransaction Tran, int IdOperador, int IdEmpresaId)
        {
            try
            {
                using (SqlConnection cnn = new ConexaoSql().Open())
                {
                    NfSaidaItensDAO itensDao = new NfSaidaItensDAO(cnn);

                    foreach (NfSaidaItens item in itensDao.TodosRegistros(idNota, (SqlTransaction)null))
                    {
                        if (item.consolida_estoque == "N")
                        {
                            int iOperEstorno = 0;
                            int iProdutoId = item.produto_id;
                            int iLocalEstoqueId = item.local_estoque_id;
                            decimal iQuantidade = item.quantidade;
                            decimal impPrecoVenda = item.preco_venda;
                            decimal iQtdeAnterior = item.quantidade_anterior;
                            string s_cfop = item.cfop;
                            string spLote = "";
                            int iLancamentoId = item.nf_saida_itens_id;
                            decimal impPrecoCusto = item.valor_custo;


                            // History text identifies terminal, model and note, e.g. "Venda -
                            // Terminal: 01 Mod: 65 IdNota:123".
                            spLote = "Venda - Terminal: " + Terminal + " Mod: " + Modelo + " IdNota:" + idNota.ToString();

                            if (iQtdeAnterior > 0)  //Se foi alterado a Qtde a partir de 2° venda
                                iOperEstorno = 10;

                            if (s_cfop != "5929" && s_cfop != "6929" && s_cfop != "5922" && s_cfop != "6922")
                            {
                                //Verifica e Baixa Volume Produção (se aplicavel)
                                if (!BaixarEstoqueInsumos(iLancamentoId, item.nf_saida_id, iProdutoId, rmUteisEstoque, Tran, IdOperador, IdEmpresaId))
                                {
                                    atualizaEstoque(
                                            iProdutoId, iLocalEstoqueId,
                                            iQuantidade, impPrecoVenda,
                                            spLote, iLancamentoId, iQtdeAnterior, Operacao, iOperEstorno, s_cfop, impPrecoCusto, item.nf_saida_id, rmUteisEstoque, Tran, IdOperador, IdEmpresaId); // Operacao Saida NF Consumidor=2
                                }
                                // Called for every item that passed the CFOP filter, after either
                                // the component moves or the main move.
                                BaixarLocaisAdicionaisEstoque(Modelo, iProdutoId, iLocalEstoqueId, iQuantidade, impPrecoVenda, impPrecoCusto, spLote, iLancamentoId, Operacao, s_cfop, item.nf_saida_id, rmUteisEstoque, Tran, IdOperador, IdEmpresaId);
                            }
                        }
                    }
                }
            }
            catch (Exception erro)
            {
                UteisForms.ArquivoLogErros("FrmCaixa", "AceertaEstoque", erro.Message);
                throw erro;
            }
        }

        /// <summary>
        /// Same loop as acertaEstoque, but the caller's Historico is used for every movement and
        /// there is no extra-location step. Nothing is written to nf_saida_itens_estoque_adicional
        /// here.
        /// </summary>
        private static void BaixaEstoque(int Operacao, int idNota, string Modelo, string Terminal, UteisEstoque rmUteisEstoque, SqlTransaction Tran, int IdOperador, int IdEmpresaId, string Historico)
        {
            try
            {
                using (SqlConnection cnn = new ConexaoSql().Open())
                {
                    NfSaidaItensDAO itensDao = new NfSaidaItensDAO(cnn);
    
                    foreach (NfSaidaItens item in itensDao.TodosRegistros(idNota, (SqlTransaction)null))
                    {
                        if (item.consolida_estoque == "N")
                        {
                            int iOperEstorno = 0;
                            int iProdutoId = item.produto_id;
                            int iLocalEstoqueId = item.local_estoque_id;
                            decimal iQuantidade = item.quantidade;
                            decimal impPrecoVenda = item.preco_venda;
                            decimal iQtdeAnterior = item.quantidade_anterior;
                            string s_cfop = item.cfop;
                            int iLancamentoId = item.nf_saida_itens_id;
                            decimal impPrecoCusto = item.valor_custo;
                            

                            if (iQtdeAnterior > 0)  //Se foi alterado a Qtde a partir de 2° venda
                                iOperEstorno = 10;

                            if (s_cfop != "5929" && s_cfop != "6929" && s_cfop != "5922" && s_cfop != "6922")
                            {
                                //Verifica e Baixa Volume Produção (se aplicavel)
                                if (!BaixarEstoqueInsumos(iLancamentoId, item.nf_saida_id, iProdutoId, rmUteisEstoque, Tran, IdOperador, IdEmpresaId))
                                {
                                    atualizaEstoque(
                                            iProdutoId, iLocalEstoqueId,
                                            iQuantidade, impPrecoVenda,
                                            Historico, iLancamentoId, iQtdeAnterior, Operacao, iOperEstorno, s_cfop, impPrecoCusto, item.nf_saida_id, rmUteisEstoque, Tran, IdOperador, IdEmpresaId); // Operacao Saida NF Consumidor=2
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception erro)
            {
                UteisForms.ArquivoLogErros("FrmCaixa", "AceertaEstoque", erro.Message);
                throw erro;
            }
        }

        /// <summary>
        /// Moves each production row linked to the note item. Returns true if at least one row
        /// existed, which tells callers to skip moving the item itself. Rows are read on a separate
        /// connection, while writes go through Tran.
        /// </summary>
        private static bool BaixarEstoqueInsumos(int IdNfSaidaItens, int idNota, int idProduto, UteisEstoque rmUteisEstoque, SqlTransaction Tran, int IdOperador, int IdEmpresaId)
        {
            var ret = false;
            try
            {
                using (SqlConnection cnn = new ConexaoSql().Open())
                {
                    NfSaidaItensProducaoDAO daoSident = new NfSaidaItensProducaoDAO(cnn);
                    //Verifica se teve Volume de Producao para Baixar (se aplicavel)                   
                    foreach (NfSaidaItensProducao item in daoSident.TodosRegistros(" WHERE nf_saida_itens_id   = " + IdNfSaidaItens.ToString()))
                    {
                        int iProdutoId = item.produto_id;
                        int iLocalEstoqueId = item.local_estoque_Id;
                        decimal iQuantidade = item.quantidade;
                        // Component moves carry price and cost 0, CFOP "5102", operation 24, no
                        // previous quantity and no reversal operation. They are keyed by the
                        // production row id instead of the note item id.
                        decimal sPreco = 0;
                        string sCfop = "5102";
                        string sObs = "Baixa Insumo: IdNota:" + idNota.ToString() + " ProdutoId - " + idProduto.ToString() + " IdItemNota:" + item.nf_saida_itens_producao_id.ToString();

                        atualizaEstoque(iProdutoId, iLocalEstoqueId, iQuantidade, sPreco, sObs, item.nf_saida_itens_producao_id, 0, 24, 0, sCfop, sPreco, idNota, rmUteisEstoque, Tran, IdOperador, IdEmpresaId);
                            
                        // Set only inside the loop, so an item without production rows returns
                        // false.
                        ret = true;
                    }
                }
            }
            catch (Exception es)
            {
                // Rethrown without logging here; each calling method logs it in its own catch.
                throw es;
            }
            return ret;
        }

        /// <summary>
        /// Every stock movement in this class passes through here. The arguments are copied onto a
        /// MovimentaEstoque, which UteisEstoque then applies inside Tran.
        /// </summary>
        public static void atualizaEstoque(int IdProduto, int IdLocalEstoque, decimal Quantidade, decimal PrecoVenda, string Historico, int IdNfItens, decimal QuantidadeAnterior, int Operacao, int IdOperacaoEstorno, string Cfop, decimal PrecoCusto, int IdNfsaida, UteisEstoque rmUteisEstoque, SqlTransaction Tran, int IdOperador, int IdEmpresaId)
        {
            try
            {
                var me = new MovimentaEstoque();

                me.IdEmpresa = IdEmpresaId;
                me.IdLocalEstoque = IdLocalEstoque;
                me.IdProduto = IdProduto;
                me.IdOperacaoMovimentaEstoque = Operacao;
                me.Quantidade = Quantidade;
                me.PrecoCusto = PrecoCusto;
                me.Historico = Historico;
                me.IdUsuarioCadastro = IdOperador;
                me.IdNfItens = IdNfItens;
                me.QuantidadeAnterior = QuantidadeAnterior;
                me.IdOperacaoEstorno = IdOperacaoEstorno;
                me.CFOP = Cfop;
                // The movement date comes from UteisForms.DataServidor, the same source
                // VerificarCEST uses for its fallback date.
                me.data_movimento = UteisForms.DataServidor();
                me.nf_saida_id = IdNfsaida;


                rmUteisEstoque.atualizaEstoque(me, Tran);

            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLogErros("UteisProdutos", "atualizaestoque", ex.Message);
                // A bare throw keeps the original stack trace after logging.
                throw;
            }
        }

        /// <summary>
        /// Baixa estoque nos locais adicionais configurados em ConfiguracaoSistema.LocaisEstoqueAdicionaisSaida.
        /// So opera quando a NF informada e modelo 55 ou 65.
        /// Registra detalhe por item/local em nf_saida_itens_estoque_adicional para rastreio e estorno.
        /// </summary>
        public static void BaixarLocaisAdicionaisEstoque(
            string Modelo,
            int IdProduto, int IdLocalEstoquePrincipal, decimal Quantidade,
            decimal PrecoVenda, decimal PrecoCusto,
            string Historico, int IdNfItens, int Operacao, string Cfop, int IdNfSaida,
            UteisEstoque rmUteisEstoque, SqlTransaction Tran, int IdOperador, int IdEmpresaId)
        {
            // These guards return silently. Other models, an empty setting or no usable
            // transaction mean no extra-location movement and no tracking row.
            if (Modelo != "55" && Modelo != "65") return;
            if (string.IsNullOrEmpty(ConfiguracaoSistema.LocaisEstoqueAdicionaisSaida)) return;
            if (Tran == null || Tran.Connection == null) return;

            // Built on the transaction's own connection, so the tracking inserts commit or roll
            // back together with the movements.
            var dao = new NfSaidaItensEstoqueAdicionalDAO(Tran.Connection);

            // The setting is a ';'-separated list of location ids. Example: "3; 7;x;0;5" with
            // principal location 5 moves stock at 3 and 7 only, because "x" fails parsing, 0 is
            // not positive and 5 is the principal. A repeated id is moved and recorded once per
            // occurrence.
            foreach (var parte in ConfiguracaoSistema.LocaisEstoqueAdicionaisSaida.Split(';'))
            {
                if (!int.TryParse(parte.Trim(), out int idLocal) || idLocal <= 0) continue;
                if (idLocal == IdLocalEstoquePrincipal) continue;

                // Previous quantity and reversal operation are forced to 0 for extra locations.
                atualizaEstoque(IdProduto, idLocal, Quantidade, PrecoVenda, Historico, IdNfItens,
                    0, Operacao, 0, Cfop, PrecoCusto, IdNfSaida, rmUteisEstoque, Tran, IdOperador, IdEmpresaId);

                // Registra detalhe para rastreio e estorno
                var reg = new NfSaidaItensEstoqueAdicional();
                reg.nf_saida_id           = IdNfSaida;
                reg.nf_saida_itens_id     = IdNfItens;
                reg.produto_id            = IdProduto;
                reg.local_estoque_id      = idLocal;
                reg.quantidade            = Quantidade;
                reg.cfop                  = Cfop;
                // Stored as "S", since the movement for this location was already posted just
                // above.
                reg.consolida_estoque     = "S";
                dao.InserirRegistro(reg, Tran);
            }
        }

        /// <summary>
        /// Estorna (ENTRADA) os locais adicionais baixados pelo item informado.
        /// Busca os registros em nf_saida_itens_estoque_adicional e limpa ao final.
        /// </summary>
        public static void EstornarLocaisAdicionaisEstoque(
            int IdNfItens,
            decimal PrecoVenda, decimal PrecoCusto,
            string Historico, int Operacao, int IdNfSaida,
            UteisEstoque rmUteisEstoque, SqlTransaction Tran, int IdOperador, int IdEmpresaId)
        {
            // Without a transaction nothing is reversed and the tracking rows stay in place.
            if (Tran == null || Tran.Connection == null) return;

            var dao = new NfSaidaItensEstoqueAdicionalDAO(Tran.Connection);
            var registros = dao.ListarPorItem(IdNfItens, Tran);
            // No tracking rows means the item had no extra-location moves, so the method returns
            // before the delete.
            if (registros.Count == 0) return;

            foreach (var reg in registros)
            {
                // Operacao 12 vira 6 quando o CFOP do registro e de entrada (CFOP < 5000)
                int operEstorn = Operacao;
                // Example: Operacao 12 with reg.cfop "1102" posts 6, while "5102" or a non-numeric
                // cfop keeps 12. Any other Operacao passes through unchanged.
                if (operEstorn == 12 && int.TryParse(reg.cfop, out int cfopNum) && cfopNum < 5000)
                    operEstorn = 6;

                // Product, location, quantity and CFOP come from each tracking row; prices,
                // history and operation come from the caller.
                atualizaEstoque(reg.produto_id, reg.local_estoque_id, reg.quantidade 
                  , PrecoVenda, Historico, IdNfItens, 0 // Qtd anterior - Estou Forçando = 0 porque não trato alteração de Qtdes na SAIDA de MERCADORIA (ou seja, consolido imediatamente)
                  , operEstorn, 0, reg.cfop, PrecoCusto, IdNfSaida, rmUteisEstoque, Tran, IdOperador, IdEmpresaId);
            }

            // Reached only after every reversal has posted; if one throws, the delete is skipped
            // and the rows remain.
            dao.ExcluirRegistroPorItem(IdNfItens, Tran);
        }

        /// <summary>
        /// Busca o modelo da nota pelo id.
        /// </summary>
        public static string ObterModeloNota(int idNota, SqlConnection conn)
        {
            // A missing row or a NULL modelo gives "", and any exception also yields "" instead of
            // propagating. The value is trimmed, so a padded "55 " matches the "55" check in
            // BaixarLocaisAdicionaisEstoque.
            try
            {
                using (var cmd = conn.CreateCommand())
                {
                    // The NOLOCK hint reads without taking shared locks, so it can see uncommitted
                    // changes from other transactions.
                    cmd.CommandText = "SELECT modelo FROM nf_saida (NOLOCK) WHERE nf_saida_id = @id";
                    cmd.Parameters.Add("@id", SqlDbType.Int).Value = idNota;
                    var r = cmd.ExecuteScalar();
                    return r == null || r == DBNull.Value ? "" : r.ToString().Trim();
                }
            }
            catch { return ""; }
        }

        /// <summary>
        /// Returns true when at least one row of sTabela has sCampo equal to sValor. Requires an
        /// instance built with a connection.
        /// </summary>
        public bool duplicidade(string sCampo, string sTabela, string sValor)
        {
            // Field and table names are concatenated into the SQL text, so they must pass
            // IdentificadorValido first; only the value travels as a parameter.
            if (!IdentificadorValido(sCampo) || !IdentificadorValido(sTabela))
                throw new ArgumentException("Nome de campo ou tabela invalido.");

            var sSql = " SELECT " + sCampo + " as campo " +
                       "   FROM " + sTabela + "   " +
                       "   WHERE " + sCampo + " = @campo";
            try
            {
                using (SqlCommand command = this._connection.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    command.CommandText = sSql;
                    command.Parameters.Add("@campo", SqlDbType.NVarChar).Value = (object)sValor;
                    // ExecuteScalar gives null when no row matches. The equality filter cannot
                    // match a NULL column, so any non-null result means a duplicate.
                    return command.ExecuteScalar() != null;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private static bool IdentificadorValido(string nome)
        {
            // Accepts names that start with a letter, underscore or bracket, followed by letters,
            // digits, underscores, dots or brackets. "dbo.produto" and "[cliente]" pass; "1abc",
            // "a b", "a;b", null and empty fail.
            return !string.IsNullOrEmpty(nome) && Regex.IsMatch(nome, @"^[A-Za-z_\[\]][A-Za-z0-9_\.\[\]]*$");
        }


    }
}
