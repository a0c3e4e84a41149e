using System;
using System.Linq;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Windows.Forms;

/// <summary>
/// Classe contém funções genericas para pesquisar, inserir, alterar e excluir registros do banco de dados
/// </summary>
namespace UTEIS
{
    public partial class UteisLocalDB
    {
        /// <summary>
        /// Inserts one sale note item on the main server, plus its kit component rows and its
        /// expiry-date exit rows when those apply, all through the shared transaction tran. It
        /// returns true on success, and also when obj is null, in which case nothing is written.
        /// Any exception from the item insert, the kit step or the expiry step is logged to both
        /// ArquivoLogCarga and LogsLocalDbErros and becomes a false result. Rolling back tran is
        /// left to the caller.
        /// </summary>
        private static bool TabNFSaidaItens(POJOS.NfSaidaItens obj)
        {
            try
            {
                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";

                // A null item skips every insert, but the method still resets the switch to "2"
                // and returns true.
                if (obj != null)
                {

                    // The "antes" and "depois" log lines bracket the insert. If the log for a
                    // given nf_saida_id has only the first line, the failure happened inside
                    // InserirRegistro.
                    UteisForms.ArquivoLog(ArquivoLogCarga, "EnviarVendasServidor() -  TabNFSaidaItens - rm.nf_saida_id = " + obj.nf_saida_id.ToString() + " - antes rmNfSaidaItensDAO.InserirRegistro");
                    // The ids used below (nf_saida_itens_id, produto_id, nf_saida_id,
                    // local_estoque_id) and the quantity come from the record this call returns,
                    // not from obj. The kit flag check just after this still reads obj.
                    POJOS.NfSaidaItens nfSaidaItens = rmNfSaidaItensDAO.InserirRegistro(obj, tran);
                    UteisForms.ArquivoLog(ArquivoLogCarga, "EnviarVendasServidor() -  TabNFSaidaItens - rm.nf_saida_id = " + obj.nf_saida_id.ToString() + " - depois  rmNfSaidaItensDAO.InserirRegistro");

                    //Tabela Nota Fiscal Saída Itens Insumo 
                    if (obj.produto_kit_insumos == "S")
                    {
                        // Kit items get one production row per component. Exceptions thrown there
                        // reach this method's catch and make it return false.
                        SalvarRegistroSaidaItemInsumo(nfSaidaItens.nf_saida_itens_id, nfSaidaItens.produto_id, nfSaidaItens.quantidade);
                    }

                    //Caso utilize controle de validade de produto, será gravado o registro de validade
                    //do produto
                    if (POJOS.ConfiguracaoSistema.ValidadeProduto == "S")
                    {
                        // _quantEntrada counts how much of the item quantity has already been
                        // assigned to expiry rows. Example: item quantity 10 and the oldest record
                        // reports 4, so 4 is saved and the counter becomes 4. If the next lookup
                        // reports 8, only the missing 6 is saved, the counter reaches 10 and the
                        // loop ends.
                        decimal _quantEntrada = 0;
                        // With a quantity of zero or less the body never runs and no expiry row is
                        // written. Each pass asks again for the oldest validity record of the same
                        // product and stock location.
                        while (_quantEntrada < nfSaidaItens.quantidade)
                        {
                            // buscar produto com validade mais antiga
                            POJOS.NfSaidaItens item = LocalizarEstoqueValidade(nfSaidaItens.produto_id, nfSaidaItens.local_estoque_id);
                            // item.quantidade here holds the quantidade_saida value that
                            // LocalizarEstoqueValidade copied from the oldest validity record, and
                            // item.data_validade holds that record's date.
                            if (item != null)
                            {
                                // _quant is the amount still missing. With quantity 10 and 4
                                // already assigned, _quant is 6.
                                decimal _quant = nfSaidaItens.quantidade - _quantEntrada;
                                // Equality falls into this branch: a record holding exactly the
                                // missing amount closes the loop in one step.
                                if (item.quantidade >= _quant)
                                {
                                    // O registro de validade cobre todo o restante da quantidade de saída
                                    SalvarProdutoValidadeSaida(nfSaidaItens.nf_saida_itens_id, item.data_validade.ToString(), nfSaidaItens.produto_id, nfSaidaItens.nf_saida_id, _quant, nfSaidaItens.local_estoque_id);
                                    // The counter now equals the item quantity, so the loop ends
                                    // after this pass.
                                    _quantEntrada = _quantEntrada + _quant;
                                }
                                else
                                {
                                    // O registro de validade cobre somente uma parte; o restante vai para o próximo registro
                                    SalvarProdutoValidadeSaida(nfSaidaItens.nf_saida_itens_id, item.data_validade.ToString(), nfSaidaItens.produto_id, nfSaidaItens.nf_saida_id, item.quantidade, nfSaidaItens.local_estoque_id);
                                    // Only the record's own quantity is consumed here. The loop
                                    // then asks again for the oldest record to cover the rest.
                                    _quantEntrada = _quantEntrada + item.quantidade;
                                }
                            }
                            else
                            {
                                // When no record is found, or the lookup failed and returned null,
                                // the counter is forced to the full quantity to stop the loop. Any
                                // uncovered remainder gets no expiry row and no error.
                                _quantEntrada = nfSaidaItens.quantidade;
                            }
                        }
                    }
                }

                // Seta conexão SQLServer Local
                DB.ConexaoSql.SetarConexao = "2";
            }
            catch (Exception ex)
            {
                // Both log files receive the product id, so the failing item can be found in
                // either one along with the note id.
                UteisForms.ArquivoLog(ArquivoLogCarga, "EnviarVendasServidor() -  TabNFSaidaItens - rm.nf_saida_id = " + obj.nf_saida_id.ToString() + " ProdutoId: " + obj.produto_id.ToString() + " -erro = " + ex.Message.ToString());
                UteisForms.ArquivoLog(LogsLocalDbErros, "TabNFSaidaItens : ProdutoId: " + obj.produto_id.ToString() + " -  " + ex.Message.ToString());
                // The switch is reset here as well, because the exception skipped the reset at the
                // end of the try block.
                DB.ConexaoSql.SetarConexao = "2";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Retorna o registro de validade mais antigo de estoque do produto para saída.
        /// </summary>
        /// <param name="IdProduto"></param>
        /// <param name="idLocalEstoque"></param>
        /// <returns></returns>
        public static POJOS.ProdutoValidade RetornaProdutoValidadeMaisAntigo(string IdProduto, int idLocalEstoque)
        {
            POJOS.ProdutoValidade prvalidades = null;

            try
            {
                // The connection goes to whichever server SetarConexao selects at call time.
                // LocalizarEstoqueValidade sets "1" just before calling, so any other caller must
                // set the switch itself.
                using (SqlConnection cn = new DB.ConexaoSql().Open())
                {
                    // int.Parse throws FormatException for a non-numeric IdProduto, and that
                    // exception goes back to the caller. The DAO result, including null when
                    // nothing is found, is returned as is.
                    prvalidades = new DAO.ProdutoValidadeDAO(cn).retornaProdutoValidadeMaisAntigo(int.Parse(IdProduto), idLocalEstoque);
                }
            }
            catch (Exception ex)
            {
                // Any connection, parse or query error reaches the caller.
                // LocalizarEstoqueValidade catches it and shows it in a message box.
                throw ex;
            }
            return prvalidades;
        }

        /// <summary>
        /// Wraps the oldest validity record of a product in a stock location as an NfSaidaItens
        /// that carries only quantidade (taken from quantidade_saida) and data_validade, or returns
        /// null when no record exists. Errors are shown to the user and also yield null, which the
        /// loop in TabNFSaidaItens treats as no more stock to cover. The method sets the switch to
        /// "1" and leaves it there.
        /// </summary>
        private static  POJOS.NfSaidaItens LocalizarEstoqueValidade(int _idProduto, int idLocalEstoque)
        {
            POJOS.NfSaidaItens prproduto = null;

            try
            {
                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";

                // The product id is turned into a string here and parsed back to int inside
                // RetornaProdutoValidadeMaisAntigo.
                POJOS.ProdutoValidade item = RetornaProdutoValidadeMaisAntigo(_idProduto.ToString(), idLocalEstoque);
                if (item != null)
                {
                    prproduto = new POJOS.NfSaidaItens();
                    prproduto.quantidade = item.quantidade_saida;
                    // The date makes a string round trip: UteisForms.formataData formats it and
                    // Convert.ToDateTime parses it back under the current culture, so the two must
                    // agree on the format.
                    prproduto.data_validade = Convert.ToDateTime(UteisForms.formataData(item.data_validade.ToString()));
                }
            }
            catch (Exception ex)
            {
                // A dialog is shown here, so this path needs a thread that can display UI. The
                // method still returns null afterwards.
                MessageBox.Show(ex.Message, "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return prproduto;
        }

        /// <summary>
        /// Inserts one exit-side validity row for a sale item on the main server under tran. The
        /// entry fields are zero, the lot is empty and consolidado is "N". When UteisForms.IsDate
        /// rejects DataValidade, nothing is written and true is still returned. Failures go to the
        /// caller as exceptions, which makes TabNFSaidaItens return false; that caller ignores the
        /// returned value.
        /// </summary>
        private static bool SalvarProdutoValidadeSaida(int idItem, string DataValidade, int produtoID, int idNota, decimal quantidade, int idLocalEstoque)
        {
            bool salvou = true;

            try
            {
                DB.ConexaoSql.SetarConexao = "1";

                if (UteisForms.IsDate(DataValidade))
                {
                    POJOS.ProdutoValidade rm = new POJOS.ProdutoValidade();

                    rm.item_id = idItem;
                    rm.produto_id = produtoID;
                    rm.nf_entrada_id = 0;
                    rm.nf_saida_id = idNota;
                    rm.quantidade_entrada = 0;
                    rm.quantidade_saida = quantidade;
                    // DataValidade was produced by DateTime.ToString in TabNFSaidaItens and is
                    // parsed here under the same current culture.
                    rm.data_validade = Convert.ToDateTime(DataValidade);
                    rm.lote = "";
                    rm.consolidado = "N";
                    rm.local_estoque_id = idLocalEstoque;
                    // The company id comes from the global UteisEmpresa.IdEmpresa, not from the
                    // sale item.
                    rm.empresa_id = UteisEmpresa.IdEmpresa;

                    // The row joins tran, so it is committed or rolled back together with the sale
                    // item that produced it.
                    rmProdutoValidadeDAO.InserirRegistro(rm, tran);
                }
            }
            catch (Exception ex)
            {
                salvou = false;
                throw ex;
            }
            return salvou;
        }

        //******************************************
        // Métodos para salvar insumos do produto de kit
        //**********SALVAR KIT INSUMO*************
        private static void SalvarRegistroSaidaItemInsumo(int idNFSaidaItens, int produtoId, decimal quantidade)
        {
            // Seta conexão SQLServer - principal
            DB.ConexaoSql.SetarConexao = "1";

            try
            {
                // The kit composition is read over a separate connection opened with the "1"
                // setting, outside tran, while the inserts below go through
                // rmNfSaidaItensProducaoDAO under tran.
                using (SqlConnection cn = new DB.ConexaoSql().Open())
                {
                    // The filter is built by concatenating the company id and the kit's product
                    // id. When the product has no kit rows, the loop does nothing and no
                    // production rows are inserted.
                    IList<POJOS.ProdutoKit> ProdKit = new DAO.ProdutoKitDAO(cn).TodosRegistros(string.Format(" WHERE pc.empresa_id= " + UteisEmpresa.IdEmpresa.ToString() + " and pk.produto_id=" + produtoId)).ToList();

                    foreach (POJOS.ProdutoKit p in ProdKit)
                    {
                        POJOS.NfSaidaItensProducao rm = new POJOS.NfSaidaItensProducao();

                        rm.consolida_estoque = "N";
                        rm.nf_saida_itens_id = idNFSaidaItens;
                        // The component quantity scales with the number of kits sold. Example: 2
                        // units of a component per kit and 3 kits sold give 6.
                        rm.quantidade = p.quantidade_kit * quantidade; // O insumo deve ser atualizado na venda por causa do preco de custo que será lançado a saída registro estoque na conclusão da venda.
                        // The row records the component product from produto_id_2, not the kit
                        // product itself.
                        rm.produto_id = p.produto_id_2;

                        rmNfSaidaItensProducaoDAO.InserirRegistro(rm, tran);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors reach TabNFSaidaItens, which logs them and returns false for the whole
                // item.
                throw ex;
            }

        }

        /// SPED ///
        /// - Tabela RegistroSPED
        private static bool TabRegistroSPED(POJOS.RegistroSped obj)
        {
            // A null record writes nothing and returns true. The switch is set to "1" before the
            // insert and back to "2" on both the success path and the error path.
            try
            {
                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";

                if (obj != null)
                {
                    // The SPED record is inserted as given under tran, with no id remapping or
                    // flag changes.
                    rmRegistroSpedDAO.InserirRegistro(obj, tran);
                }

                // Seta conexão SQLServer Local
                DB.ConexaoSql.SetarConexao = "2";
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(LogsLocalDbErros, "TabRegistroSPED  " + ex.Message.ToString());
                DB.ConexaoSql.SetarConexao = "2";
                return false;
            }
            return true;

        }

        /// CAIXA - CARGA ===============================================================================/////
        /// - Tabela CaixaTurnosCancelamentoNfceAberta
        private static bool TabCancelamentos(POJOS.CaixaTurnosCancelamentoNfceAberta obj)
        {
            try
            {
                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";

                if (obj != null)
                {
                    // Cancellation records are inserted unchanged, joining the same transaction as
                    // the rest of the upload.
                    rmCaixaTurnosCancelamentoNfceAbertaDAO.InserirRegistro(obj, tran);
                }

                // Seta conexão SQLServer Local
                DB.ConexaoSql.SetarConexao = "2";
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(LogsLocalDbErros, "TabCancelamentos  " + ex.Message.ToString());
                DB.ConexaoSql.SetarConexao = "2";
                return false;
            }
            return true;
        }

        /// - Tabela TabCaixaTurnosFechamento
        private static bool TabCaixaTurnosFechamento(POJOS.CaixaTurnosFechamento obj)
        {
            try
            {
                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";

                if (obj != null)
                {
                    // The drawer-closing record is inserted as given. A failure is only logged to
                    // LogsLocalDbErros and reported as false.
                    rmCaixaTurnosFechamentoDAO.InserirRegistro(obj, tran);
                }

                // Seta conexão SQLServer Local
                DB.ConexaoSql.SetarConexao = "2";
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(LogsLocalDbErros, "TabCaixaTurnosFechamento " + ex.Message.ToString());
                DB.ConexaoSql.SetarConexao = "2";
                return false;
            }
            return true;
        }

        /// - Tabela TransacaoTef
        private static bool TabTransacaoTef(POJOS.TransacaoTef obj)
        {
            try
            {
                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";

                if (obj != null)
                {
                    // The TEF record's note id is replaced by the value BuscarNumeroNotaServidor
                    // returns for the coupon number, so the row links to the note as numbered
                    // there. Convert.ToInt32 throws on a non-numeric NumCupom, which lands in the
                    // catch and returns false.
                    int nf_saida_id = BuscarNumeroNotaServidor(Convert.ToInt32(obj.NumCupom));
                    obj.nf_saida_id = nf_saida_id;
                    // The record is inserted only after that id is replaced, so the lookup must
                    // succeed before anything is written for this transaction.
                    rmTransacaoTef.InserirRegistro(obj, tran);
                }

                // Seta conexão SQLServer Local
                DB.ConexaoSql.SetarConexao = "2";
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(LogsLocalDbErros, "TabTransacaoTef  " + ex.Message.ToString());
                DB.ConexaoSql.SetarConexao = "2";
                return false;
            }
            return true;
        }

        /// - Tabela TransacaoPix
        private static bool TabTransacaoPix(POJOS.TransacaoPix obj)
        {
            try
            {
                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";

                if (obj != null)
                {
                    // Unlike TabTransacaoTef, the PIX record keeps whatever nf_saida_id it already
                    // carries.
                    rmTransacaoPix.InserirRegistro(obj, tran);
                }

                // Seta conexão SQLServer Local
                DB.ConexaoSql.SetarConexao = "2";
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(LogsLocalDbErros, "TabTransacaoPIX " + ex.Message.ToString());
                DB.ConexaoSql.SetarConexao = "2";
                return false;
            }
            return true;
        }

        /// CAIXA - CARGA ===============================================================================/////

        /// - Tabela Auditoria
        private static bool TabAutoria(POJOS.Auditoria obj)
        {
            try
            {
                if (obj != null)
                {
                    // This method never sets the switch to "1". It builds a new AuditoriaDAO on
                    // connServer for every record, replacing the rmAuditoriaDAO field, and still
                    // inserts under tran.
                    rmAuditoriaDAO  = new DAO.AuditoriaDAO(connServer);
                    rmAuditoriaDAO.InserirRegistro(obj, tran);
                }

                // Seta conexão SQLServer Local
                DB.ConexaoSql.SetarConexao = "2";
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(LogsLocalDbErros, "TabAutoria  " + ex.Message.ToString());
                DB.ConexaoSql.SetarConexao = "2";
                return false;
            }
            return true;
        }

        /// Tabela Nota Fiscal Saida Pagamento
        private static bool TabNFSaidaPagamento(POJOS.NfSaidaPagamento obj)
        {
            try
            {
                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";

                if (obj != null)
                {
                    // Payments are inserted exactly as received; a null record is skipped and
                    // counts as success.
                    rmNfSaidaPagamentoDAO.InserirRegistro(obj, tran);
                }

                // Seta conexão SQLServer Local
                DB.ConexaoSql.SetarConexao = "2";
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(LogsLocalDbErros, "TabNFSaidaPagamento  " + ex.Message.ToString());
                DB.ConexaoSql.SetarConexao = "2";
                return false;
            }
            return true;

        }

        /// Tabela Pessoas_ValeCredito //
        private static bool TabPessoaValeCredito(POJOS.Pessoa_ValeCredito obj)
        {
            try
            {
                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";

                if (obj != null)
                {
                    // Setting sincronizado to "S" changes the caller's object as well as the
                    // inserted row.
                    obj.sincronizado = "S";
                    rmPessoa_ValeCreditoDAO.InserirRegistro(obj, tran);

                }

                // Seta conexão SQLServer Local
                DB.ConexaoSql.SetarConexao = "2";
            }
            catch (Exception ex)
            {
                // The log label reads TabNFSaidaPagamento, so errors from this method appear under
                // that text in LogsLocalDbErros.
                UteisForms.ArquivoLog(LogsLocalDbErros, "TabNFSaidaPagamento  " + ex.Message.ToString());
                DB.ConexaoSql.SetarConexao = "2";
                return false;
            }
            return true;
        }

        /// Tabela PessoaCartaoFidelidadeDAO
        private static bool TabPessoaCartaoFidelidade(POJOS.PessoaCartaoFidelidade obj)
        {
            try
            {
                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";

                if (obj != null)
                {
                    // As with vale credito, the flag is set on the caller's object before the
                    // insert, so it stays "S" even if the insert then fails.
                    obj.sincronizado = "S";
                    rmPessoaCartaoFidelidadeDAO.InserirRegistro(obj, tran);
                }

                // Seta conexão SQLServer Local
                DB.ConexaoSql.SetarConexao = "2";
            }
            catch (Exception ex)
            {
                // Errors from this method are also logged under the TabNFSaidaPagamento label.
                UteisForms.ArquivoLog(LogsLocalDbErros, "TabNFSaidaPagamento  " + ex.Message.ToString());
                DB.ConexaoSql.SetarConexao = "2";
                return false;
            }
            return true;

        }

        //* Config ***** Tabela CONFIG

        // Tabela CONFIG
        private static void TabConfig(POJOS.ConfiguracaoSistema config)
        {
            // The null check returns before the switch changes, so the setting stays as the caller
            // left it. Exceptions are logged, the switch is set back to "1", and the error is
            // rethrown instead of being turned into false.
            try
            {
                // Otimizacao: se não tem registro da carga, sai do programa
                if (config == null)
                    return;

                // Seta conexão SQLServer Local
                DB.ConexaoSql.SetarConexao = "2";

                // The existence check uses its own connection opened with setting "2", outside
                // tran_local. The update or insert goes through rmConfigDAO_local under
                // tran_local.
                DB.ConexaoSql conn = new DB.ConexaoSql();
                using (SqlConnection cn = conn.Open())
                {
                    DAO.ConfiguracaoSistemaDAO rmConfigDAO = new DAO.ConfiguracaoSistemaDAO(cn);
                    // Localiza se o registro existe para alterar, caso contário inclua
                    if (rmConfigDAO.LocalizarRegistro(config.Parametro, UteisEmpresa.IdEmpresa) != null)
                    {
                        // The lookup key is Parametro plus the current company id, so the same
                        // parameter stored for another company counts as absent and is inserted
                        // instead.
                        rmConfigDAO_local.AtualizarRegistro(config, tran_local);
                    }
                    else
                    {
                        rmConfigDAO_local.InserirRegistro(config, tran_local);
                    }
                }
                conn.Close();

                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(LogsLocalDbErros, "TabConfig  " + ex.Message.ToString());
                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
                // Load methods rethrow, so the caller gets the exception rather than a false
                // result.
                throw ex;
            }
        }

        // Tabela PESSOA
        private static void TabPessoa(POJOS.Pessoa pessoa)
        {
            // The switch is restored to "1" in finally. Unlike the sibling load methods, this also
            // happens on the null early return.
            try
            {
                // Otimizacao: se não tem registro da carga, sai do programa
                if (pessoa == null)
                    return;

                // Seta conexão SQLServer Local
                DB.ConexaoSql.SetarConexao = "2";

                using (SqlConnection cn = new DB.ConexaoSql().Open())
                {
                    // Existence is checked with LocalizarRegistroLocalDB by pessoa_id, over a
                    // connection opened with setting "2".
                    POJOS.Pessoa rmTeste = new DAO.PessoaDAO(cn).LocalizarRegistroLocalDB(pessoa.pessoa_id);

                    // Verifica se o registro já existe na base local para alterar, caso contrário inclui
                    if (rmTeste != null)
                    {
                        rmPessoaDAO_local.AtualizarRegistro(pessoa, tran_local);
                    }
                    else
                    {
                        rmPessoaDAO_local.InserirRegistro(pessoa, tran_local);
                    }
                }
            }
            catch (Exception ex)
            {
                // pessoa is not null here, because the null case returns before anything can
                // throw.
                UteisForms.ArquivoLog(LogsLocalDbErros, "TabPessoa  TabPessoa - id:" + pessoa.pessoa_id.ToString() + ex.Message.ToString());
                throw ex;
            }
            finally
            {
                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
            }
        }

        // Tabela BANCO
        private static void TabBanco(POJOS.Banco banco)
        {
            try
            {

                // Otimizacao: se não tem registro da carga, sai do programa
                if (banco == null)
                    return;

                // Seta conexão SQLServer Local
                DB.ConexaoSql.SetarConexao = "2";

                DB.ConexaoSql conn = new DB.ConexaoSql();
                using (SqlConnection cn = conn.Open())
                {
                    DAO.BancoDAO rmBanco = new DAO.BancoDAO(cn);
                    // banco_id decides between update and insert. The lookup runs on this
                    // connection, while the write goes under tran_local.
                    if (rmBanco.LocalizarRegistro(banco.banco_id) != null)
                    {
                        rmBancoDAO_local.AtualizarRegistro(banco, tran_local);
                    }
                    else
                    {
                        rmBancoDAO_local.InserirRegistro(banco, tran_local);
                    }
                }
                conn.Close();

                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
            }
            catch (Exception ex)
            {
                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
                // The switch is set to "1" before logging. The log includes banco_id, which is
                // safe to read because null input returned earlier.
                UteisForms.ArquivoLog(LogsLocalDbErros, "TabBanco  TabBanco - id:" + banco.banco_id.ToString() + ex.Message.ToString());
                throw ex;
            }
        }

        // Tabela CST_PIS_COFINS
        private static void TabCST_PisCofins(POJOS.CstPisCofins obj)
        {
            try
            {
                // Otimizacao: se não tem registro da carga, sai do programa
                if (obj == null)
                    return;

                // Seta conexão SQLServer Local
                DB.ConexaoSql.SetarConexao = "2";

                DB.ConexaoSql conn = new DB.ConexaoSql();
                using (SqlConnection cn = conn.Open())
                {
                    // Keyed by cst_piscofins_id. An existing local row is updated; otherwise the
                    // record is inserted.
                    POJOS.CstPisCofins rmCstPisCofins = new DAO.CstPisCofinsDAO(cn).LocalizarRegistro(obj.cst_piscofins_id);
                    if (rmCstPisCofins != null)
                    {
                        rmCstPisCofinsDAO_local.AtualizarRegistro(obj, tran_local);
                    }
                    else
                    {
                        rmCstPisCofinsDAO_local.InserirRegistro(obj, tran_local);
                    }
                }
                conn.Close();

                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
            }
            catch (Exception ex)
            {
                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
                UteisForms.ArquivoLog(LogsLocalDbErros, "TabCST_PisCofins " + ex.Message.ToString());
                throw ex;
            }
        }

        // Tabela NATUREZA_OPERACAO
        private static void TabNaturezaOperacao(POJOS.NaturezaOperacao natureza)
        {
            try
            {
                // Otimizacao: se não tem registro da carga, sai do programa
                if (natureza == null)
                    return;

                // Seta conexão SQLServer Local
                DB.ConexaoSql.SetarConexao = "2";

                DB.ConexaoSql conn = new DB.ConexaoSql();
                using (SqlConnection cn = conn.Open())
                {
                    // Keyed by natureza_operacao_id, with an empty string passed as the second
                    // lookup argument.
                    POJOS.NaturezaOperacao rmNatureza = new DAO.NaturezaOperacaoDAO(cn).LocalizarRegistro(natureza.natureza_operacao_id, "");
                    if (rmNatureza != null)
                    {
                        rmNaturezaOperacaoDAO_local.AtualizarRegistro(natureza, tran_local);
                    }
                    else
                    {
                        rmNaturezaOperacaoDAO_local.InserirRegistro(natureza, tran_local);
                    }
                }
                conn.Close();

                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
            }
            catch (Exception ex)
            {
                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
                UteisForms.ArquivoLog(LogsLocalDbErros, "TabNaturezaOperacao " + ex.Message.ToString());
                throw ex;
            }
        }

        // Tabela CFOP
        private static void TabCFOP(POJOS.Cfop obj)
        {
            try
            {

                // Otimizacao: se não tem registro da carga, sai do programa
                if (obj == null)
                    return;


                // Seta conexão SQLServer Local
                DB.ConexaoSql.SetarConexao = "2";

                DB.ConexaoSql conn = new DB.ConexaoSql();
                using (SqlConnection cn = conn.Open())
                {
                    // Keyed by the cfop value itself rather than a separate numeric id.
                    POJOS.Cfop rmCfop = new DAO.CfopDAO(cn).LocalizarRegistro(obj.cfop);
                    if (rmCfop != null)
                    {
                        rmCfopDAO_local.AtualizarRegistro(obj, tran_local);
                    }
                    else
                    {
                        rmCfopDAO_local.InserirRegistro(obj, tran_local);
                    }
                }
                conn.Close();

                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
            }
            catch (Exception ex)
            {
                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
                UteisForms.ArquivoLog(LogsLocalDbErros, "TabCFOP " + ex.Message.ToString());
                throw ex;
            }
        }

        // Tabela CONTA_BANCARIA
        private static void TabContaBancaria(POJOS.ContaBancaria conta)
        {
            try
            {

                // Otimizacao: se não tem registro da carga, sai do programa
                if (conta == null)
                    return;


                // Seta conexão SQLServer Local
                DB.ConexaoSql.SetarConexao = "2";

                DB.ConexaoSql conn = new DB.ConexaoSql();
                using (SqlConnection cn = conn.Open())
                {
                    // Keyed by conta_bancaria_id. The connection is opened with the "2" setting
                    // chosen just above.
                    POJOS.ContaBancaria rmConta = new DAO.ContaBancariaDAO(cn).LocalizarRegistro(conta.conta_bancaria_id);
                    if (rmConta != null)
                    {
                        rmContaBancariaDAO_local.AtualizarRegistro(conta, tran_local);
                    }
                    else
                    {
                        rmContaBancariaDAO_local.InserirRegistro(conta, tran_local);
                    }
                }
                conn.Close();

                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
            }
            catch (Exception ex)
            {
                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
                UteisForms.ArquivoLog(LogsLocalDbErros, "TabContaBancaria " + ex.Message.ToString());
                throw ex;
            }
        }

        // Tabela PlanoContaContabil
        private static void TabPlanoContaContabil(POJOS.PlanoContaContabil obj)
        {
            try
            {

                // Otimizacao: se não tem registro da carga, sai do programa
                if (obj == null)
                    return;


                // Seta conexão SQLServer Local
                DB.ConexaoSql.SetarConexao = "2";

                DB.ConexaoSql conn = new DB.ConexaoSql();
                using (SqlConnection cn = conn.Open())
                {
                    // Keyed by plano_conta_contabil_id, with "1" passed as the second lookup
                    // argument.
                    POJOS.PlanoContaContabil rmObj = new DAO.PlanoContaContabilDAO(cn).LocalizarRegistro(obj.plano_conta_contabil_id, "1");
                    if (rmObj != null)
                    {
                        rmPlanoContaContabilDAO_local.AtualizarRegistro(obj, tran_local);
                    }
                    else
                    {
                        rmPlanoContaContabilDAO_local.InserirRegistro(obj, tran_local);
                    }
                }
                conn.Close();

                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
            }
            catch (Exception ex)
            {
                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
                // The log label here is TabPlanoContabil, not the method's full name.
                UteisForms.ArquivoLog(LogsLocalDbErros, "TabPlanoContabil " + ex.Message.ToString());
                throw ex;
            }
        }

        // Tabela Tipo PisCofins
        private static void TabTipoPISCOFINS(POJOS.TipoPisCofins tipo)
        {
            try
            {

                // Otimizacao: se não tem registro da carga, sai do programa
                if (tipo == null)
                    return;


                // Seta conexão SQLServer Local
                DB.ConexaoSql.SetarConexao = "2";

                DB.ConexaoSql conn = new DB.ConexaoSql();
                using (SqlConnection cn = conn.Open())
                {
                    // Keyed by tipo_piscofins_id. The update or insert joins tran_local like the
                    // other load methods.
                    POJOS.TipoPisCofins rmTipo = new DAO.TipoPisCofinsDAO(cn).LocalizarRegistro(tipo.tipo_piscofins_id);
                    if (rmTipo != null)
                    {
                        rmTipoPisCofinsDAO_local.AtualizarRegistro(tipo, tran_local);
                    }
                    else
                    {
                        rmTipoPisCofinsDAO_local.InserirRegistro(tipo, tran_local);
                    }
                }
                conn.Close();

                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
            }
            catch (Exception ex)
            {
                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
                UteisForms.ArquivoLog(LogsLocalDbErros, "TabTipoPisCOFINS " + ex.Message.ToString());
                throw ex;
            }
        }

        // Tabela EMPRESAS CONTABILIDADE
        private static void TabEmpresaContabilidade(POJOS.EmpresaContabilidade obj)
        {
            try
            {

                // Otimizacao: se não tem registro da carga, sai do programa
                if (obj == null)
                    return;


                // Seta conexão SQLServer Local
                DB.ConexaoSql.SetarConexao = "2";

                DB.ConexaoSql conn = new DB.ConexaoSql();
                using (SqlConnection cn = conn.Open())
                {
                    // The lookup uses empresa_id, not empresa_contabilidade_id, although the error
                    // log reports the latter.
                    POJOS.EmpresaContabilidade rmEmpresaContabilidade = new DAO.EmpresaContabilidadeDAO(cn).LocalizarRegistro(obj.empresa_id);

                    if (rmEmpresaContabilidade != null)
                    {
                        rmEmpresaContabilidadeDAO_local.AtualizarRegistro(obj, tran_local);
                    }
                    else
                    {
                        rmEmpresaContabilidadeDAO_local.InserirRegistro(obj, tran_local);
                    }
                }
                conn.Close();

                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
            }
            catch (Exception ex)
            {
                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
                UteisForms.ArquivoLog(LogsLocalDbErros, "TabEmpresaContabilidade  TabEmpresas - id:" + obj.empresa_contabilidade_id.ToString() + ex.Message.ToString());

                throw ex;
            }
        }

        // Tabela FORMA_PAGAMENTO
        private static void TabFormaPagamento(POJOS.FormaPagamento formapagamento)
        {
            try
            {
                // Otimizacao: se não tem registro da carga, sai do programa
                if (formapagamento == null)
                    return;

                // Seta conexão SQLServer Local
                DB.ConexaoSql.SetarConexao = "2";

                DB.ConexaoSql conn = new DB.ConexaoSql();
                using (SqlConnection cn = conn.Open())
                {
                    DAO.FormaPagamentoDAO rmFormaPagamentoDAO = new DAO.FormaPagamentoDAO(cn);
                    // Keyed by forma_pagamento_id, with null as the second lookup argument.
                    if (rmFormaPagamentoDAO.LocalizarRegistro(formapagamento.forma_pagamento_id, null) != null)
                    {
                        rmFormaPagamentoDAO_local.AtualizarRegistro(formapagamento, tran_local);
                    }
                    else
                    {
                        rmFormaPagamentoDAO_local.InserirRegistro(formapagamento, tran_local);
                    }
                }
                conn.Close();

                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
            }
            catch (Exception ex)
            {
                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
                UteisForms.ArquivoLog(LogsLocalDbErros, "TabFormaPagamento " + ex.Message.ToString());
                throw ex;
            }
        }

        // Tabela FORMA_PAGAMENTO_CARTAO
        private static void TabFormaPagamentoCartao(POJOS.FormaPagamentoCartao formapagamento_cartao)
        {
            try
            {

                // Otimizacao: se não tem registro da carga, sai do programa
                if (formapagamento_cartao == null)
                    return;


                // Seta conexão SQLServer Local
                DB.ConexaoSql.SetarConexao = "2";

                DB.ConexaoSql conn = new DB.ConexaoSql();
                using (SqlConnection cn = conn.Open())
                {
                    // Keyed by IdFormaPagamentoCartao, the only field of the incoming record used
                    // for the check.
                    POJOS.FormaPagamentoCartao rmFormaCartao = new DAO.FormaPagamentoCartaoDAO(cn).LocalizarRegistro(formapagamento_cartao.IdFormaPagamentoCartao);
                    if (rmFormaCartao != null)
                    {
                        rmFormaPagamentoCartaoDAO_local.AtualizarRegistro(formapagamento_cartao, tran_local);
                    }
                    else
                    {
                        rmFormaPagamentoCartaoDAO_local.InserirRegistro(formapagamento_cartao, tran_local);
                    }
                }
                conn.Close();

                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
            }
            catch (Exception ex)
            {
                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
                UteisForms.ArquivoLog(LogsLocalDbErros, "TabFormaPagamentoCartao " + ex.Message.ToString());
                throw ex;
            }
        }

        /// Tabela BandeiraCartao
        private static void TabBandeiraCartao(POJOS.BandeiraCartao bandeiracartao)
        {
            try
            {

                // Otimizacao: se não tem registro da carga, sai do programa
                if (bandeiracartao == null)
                    return;


                // Seta conexão SQLServer Local
                DB.ConexaoSql.SetarConexao = "2";

                DB.ConexaoSql conn = new DB.ConexaoSql();
                using (SqlConnection cn = conn.Open())
                {
                    // The lookup takes an object array holding bandeira_cartao_id and a null
                    // second element.
                    POJOS.BandeiraCartao bandeira = new DAO.BandeiraCartaoDAO(cn).LocalizarRegistro(new object[] { bandeiracartao.bandeira_cartao_id, null });
                    if (bandeira != null)
                    {
                        rmBandeiraCartaoDAO_local.AtualizarRegistro(bandeiracartao, tran_local);
                    }
                    else
                    {
                        rmBandeiraCartaoDAO_local.InserirRegistro(bandeiracartao, tran_local);
                    }
                }
                conn.Close();

                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
            }
            catch (Exception ex)
            {
                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
                UteisForms.ArquivoLog(LogsLocalDbErros, "TabBandeiraCartao " + ex.Message.ToString());
                throw ex;
            }
        }

        /// Tabela Departamento
        private static void TabDepartamento(POJOS.Departamento departamento)
        {
            try
            {

                // Otimizacao: se não tem registro da carga, sai do programa
                if (departamento == null)
                    return;


                // Seta conexão SQLServer Local
                DB.ConexaoSql.SetarConexao = "2";

                DB.ConexaoSql conn = new DB.ConexaoSql();
                using (SqlConnection cn = conn.Open())
                {
                    // Same array form as the card-brand lookup: departamento_id followed by null.
                    POJOS.Departamento depto = new DAO.DepartamentoDAO(cn).LocalizarRegistro(new object[] { departamento.departamento_id, null });
                    if (depto != null)
                    {
                        rmDepartamentoDAO_local.AtualizarRegistro(departamento, tran_local);
                    }
                    else
                    {
                        rmDepartamentoDAO_local.InserirRegistro(departamento, tran_local);
                    }
                }
                conn.Close();

                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
            }
            catch (Exception ex)
            {
                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
                UteisForms.ArquivoLog(LogsLocalDbErros, "TabDepartamento " + ex.Message.ToString());
                throw ex;
            }
        }

        /// Tabela PlanoConta
        private static void TabPlanoConta(POJOS.PlanoConta obj)
        {
            try
            {

                // Otimizacao: se não tem registro da carga, sai do programa
                if (obj == null)
                    return;


                // Seta conexão SQLServer Local
                DB.ConexaoSql.SetarConexao = "2";

                DB.ConexaoSql conn = new DB.ConexaoSql();
                using (SqlConnection cn = conn.Open())
                {
                    // Keyed by plano_conta_id. Any exception restores the "1" setting and is
                    // rethrown.
                    POJOS.PlanoConta rmObj = new DAO.PlanoContaDAO(cn).LocalizarRegistro(obj.plano_conta_id);
                    if (rmObj != null)
                    {
                        rmPlanoContaDAO_local.AtualizarRegistro(obj, tran_local);
                    }
                    else
                    {
                        rmPlanoContaDAO_local.InserirRegistro(obj, tran_local);
                    }
                }
                conn.Close();

                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
            }
            catch (Exception ex)
            {
                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
                UteisForms.ArquivoLog(LogsLocalDbErros, "TabPlanoConta " + ex.Message.ToString());
                throw ex;
            }
        }


        // Tabela IBPT
        private static void TabIBPT(POJOS.Ibpt ibpt)
        {
            try
            {

                // Otimizacao: se não tem registro da carga, sai do programa
                if (ibpt == null)
                    return;


                // Seta conexão SQLServer Local
                DB.ConexaoSql.SetarConexao = "2";

                DB.ConexaoSql conn = new DB.ConexaoSql();
                using (SqlConnection cn = conn.Open())
                {
                    // Keyed by an object array of ibpt_id and null. Each call handles a single
                    // IBPT row.
                    POJOS.Ibpt rmIbpt = new DAO.IbptDAO(cn).LocalizarRegistro(new object[] { ibpt.ibpt_id, null });
                    if (rmIbpt != null)
                    {
                        rmIbptDAO_local.AtualizarRegistro(ibpt, tran_local);
                    }
                    else
                    {
                        rmIbptDAO_local.InserirRegistro(ibpt, tran_local);
                    }
                }
                conn.Close();

                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
            }
            catch (Exception ex)
            {
                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
                UteisForms.ArquivoLog(LogsLocalDbErros, "TabIBPT " + ex.Message.ToString());
                throw ex;
            }
        }


        //**** EXCLUIR TODOS REGISTROS
        private static void LimparLoginLocalDB()
        {
            // No connection is opened here. The DELETE is handed to LimpaLocalDb together with
            // tran_local, so it only becomes permanent if that transaction is committed.
            try
            {
                // Seta conexão SQLServer Local
                DB.ConexaoSql.SetarConexao = "2";

                // This statement has no WHERE clause, so every local LOGIN row is removed.
                string sql = "DELETE FROM LOGIN";

                rmGenericDAO_local.LimpaLocalDb(sql, tran_local);

                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
            }
            catch (Exception ex)
            {
                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
                UteisForms.ArquivoLog(LogsLocalDbErros, "LimparLoginLocalDB " + ex.Message.ToString());
                throw ex;
            }
        }

        //**** EXCLUIR TODOS REGISTROS
        private static void LimparConfigLocalDB()
        {
            try
            {
                // Seta conexão SQLServer Local
                DB.ConexaoSql.SetarConexao = "2";

                // Removes every local CONFIG row. TabConfig then inserts each incoming parameter,
                // because its lookup finds nothing.
                string sql = "DELETE FROM CONFIG";

                rmGenericDAO_local.LimpaLocalDb(sql, tran_local);

                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
            }
            catch (Exception ex)
            {
                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
                UteisForms.ArquivoLog(LogsLocalDbErros, "LimparConfigLocalDB " + ex.Message.ToString());
                throw ex;
            }
        }

        //**** EXCLUIR TODOS REGISTROS
        private static void LimparFormasPagamentoLocalDB()
        {
            try
            {
                // Seta conexão SQLServer Local
                DB.ConexaoSql.SetarConexao = "2";

                // The forma_pagamento_ID > 0 filter keeps rows whose id is zero or negative.
                string sql = "DELETE FROM forma_pagamento WHERE forma_pagamento_ID > 0";

                rmGenericDAO_local.LimpaLocalDb(sql, tran_local);

                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
            }
            catch (Exception ex)
            {
                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
                UteisForms.ArquivoLog(LogsLocalDbErros, "LimparFormaPagamentoDB " + ex.Message.ToString());
                throw ex;
            }
        }

        //**** EXCLUIR TODOS REGISTROS
        private static void LimparPessoaLocalDB()
        {
            try
            {
                // Seta conexão SQLServer Local
                DB.ConexaoSql.SetarConexao = "2";

                // Only people with PESSOA_ID greater than zero are deleted; rows with id zero or
                // below survive.
                string sql = "DELETE FROM PESSOA WHERE PESSOA_ID > 0";

                rmGenericDAO_local.LimpaLocalDb(sql, tran_local);

                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
            }
            catch (Exception ex)
            {
                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
                UteisForms.ArquivoLog(LogsLocalDbErros, "LimparPessoaLocalDB " + ex.Message.ToString());
                throw ex;
            }
        }


        /// <summary>
        /// Remove produto (usado pelo localdb carga)
        /// </summary>
        /// <param name="rm"></param>
        private static void ExcluiProdutosLocalDB(POJOS.Produto rm)
        {

            try
            {
                // Seta conexão SQLServer Local
                DB.ConexaoSql.SetarConexao = "2";
                // Removes a single product by produto_id, formatted into the SQL text. A null rm
                // throws inside the try and is logged and rethrown.
                string sql = string.Format("DELETE FROM produto WHERE produto_id={0}", rm.produto_id);

                rmGenericDAO_local.LimpaLocalDb(sql, tran_local);

                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
            }
            catch (Exception ex)
            {
                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
                UteisForms.ArquivoLog(LogsLocalDbErros, "ExcluirProdutosLocalDB " + ex.Message.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// Empties the local bandeira_cartao table under tran_local. Errors are logged as
        /// LimparBandeiraCartaoLocalDB and rethrown after the switch is set to "1".
        /// </summary>
        private static void LimparBandeiraCartao()
        {
            try
            {
                // Seta conexão SQLServer Local
                DB.ConexaoSql.SetarConexao = "2";

                string sql = "DELETE FROM bandeira_cartao";

                rmGenericDAO_local.LimpaLocalDb(sql, tran_local);

                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
            }
            catch (Exception ex)
            {
                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
                UteisForms.ArquivoLog(LogsLocalDbErros, "LimparBandeiraCartaoLocalDB " + ex.Message.ToString());
                throw ex;
            }
        }

        /// <summary>
        /// Empties the local forma_pagamento_cartao table under tran_local, following the same
        /// switch and rethrow pattern as LimparBandeiraCartao.
        /// </summary>
        private static void LimparFormaCartao()
        {
            try
            {
                // Seta conexão SQLServer Local
                DB.ConexaoSql.SetarConexao = "2";

                string sql = "DELETE FROM forma_pagamento_cartao";

                rmGenericDAO_local.LimpaLocalDb(sql, tran_local);

                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
            }
            catch (Exception ex)
            {
                // Seta conexão SQLServer - principal
                DB.ConexaoSql.SetarConexao = "1";
                UteisForms.ArquivoLog(LogsLocalDbErros, "LimparFormaCartaoLocalDB " + ex.Message.ToString());
                throw ex;
            }
        }

    }
}
