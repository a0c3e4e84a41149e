/*
 * Opens table accounts, adds items to them, removes single items or whole accounts, changes table
 * status, and prints both kitchen order slips and customer receipts. Each write method opens one
 * connection, begins a ReadUncommitted transaction and keeps both in instance fields. It then
 * calls private helpers that depend on those fields, so the helpers only work between that setup
 * and the commit. Lookups each open their own short-lived connection outside any transaction.
 * Printing first loads the account, its items and its payments into instance fields, then draws
 * them through a paged PrintDocument handler or sends them as ESC/POS bytes.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data.SqlClient;
using System.Data;
using DB;
using DAO;
using POJOS;
using UTEIS;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using System.Drawing.Imaging;
using System.Linq;

namespace BLL
{
    public class GerenciadorMesaBLL
    {
        /// <summary>
        /// Log file for the order-slip printing steps, kept in the application start folder and
        /// separate from the daily log below.
        /// </summary>
        private String ArquivoMensagem = Application.StartupPath + @"\LogComandas.txt";
        /// <summary>
        /// Evaluated once, when the instance is created. It takes the first ten characters of the
        /// server date text and removes the slashes, so with a dd/MM/yyyy culture the file name
        /// ends in eight digits. An instance that stays alive keeps writing to the file named at
        /// creation.
        /// </summary>
        private String ArquivoMensagemFecha = Application.StartupPath + @"\log_dia\LogFechaVenda-" + UteisForms.DataServidor().ToString().Substring(0, 10).Replace("/", "") + ".txt";

        // --------------- IMPRESSÃO -------------- //
        private PrintDocument oPrintDocument = new PrintDocument();
        /// <summary>
        /// Item rows filled by DadosItens and read by SalvarItensCanceladosConta and by both
        /// receipt renderers, so DadosItens has to run before any of them. When the query fails,
        /// the table keeps whatever an earlier call left in it.
        /// </summary>
        private DataTable LeitorItens;
        /// <summary>
        /// Payment rows filled by DadosPagamento. They are read only while printing the totals
        /// block of a receipt.
        /// </summary>
        private DataTable LeitorPagamentos;
        // --------------- LISTA DE IMPRESSÃO -------------- //
        private ArrayList ListaImpressao = null;
        /// <summary>
        /// Scratch holder for the slip row being built in DadosImpressao. It is replaced for every
        /// matching grid row.
        /// </summary>
        private ListaImpressaoComanda rmListaImpressaoComanda = null;
        /// <summary>
        /// Page counter for the PrintDocument receipt. ImprimeConta resets it to 0 and
        /// pdImpressaoConta increments it on each page, drawing the header only when it is 1.
        /// </summary>
        private int PaginaAtual = 0;
        /// <summary>
        /// Reset to 0 by ImprimeConta. The receipt totals block is drawn only while it is 0.
        /// </summary>
        private int NovaImpressao = 0;
        /// <summary>
        /// Index of the next LeitorItens row to draw. It carries over between PrintPage calls so
        /// each page continues where the previous one stopped, and it is reset to 0 once the totals
        /// are drawn.
        /// </summary>
        private int registro_atual = 0;
        /// <summary>
        /// Counts the item rows drawn on the receipt and is reset with the other counters.
        /// </summary>
        private int UltimoItem = 0;
        /// <summary>
        /// Number of people sharing the bill. A per-person line is printed only when the value is
        /// above 1, which also keeps the division away from zero.
        /// </summary>
        private int QteDividirConta = 1;

        /// <summary>
        /// Page counter for the PrintDocument slip, reset by oPrintDocument_BeginPrint at the start
        /// of every job.
        /// </summary>
        private int _paginaAtual;
        /// <summary>
        /// Position in _listaImpressao of the next slip item to draw. It survives between PrintPage
        /// calls so a long slip continues on the next page.
        /// </summary>
        private int _printIndex;
        /// <summary>
        /// Typed copy of ListaImpressao that the paged slip handler walks by index.
        /// </summary>
        private List<ListaImpressaoComanda> _listaImpressao;

        /// <summary>
        /// Couvert value passed in by the caller. The couvert lines are printed only when it is
        /// above zero.
        /// </summary>
        private decimal ValorCouvert = 0;
        /// <summary>
        /// When true, the printed couvert is ValorCouvert instead of the amount computed from the
        /// configuration.
        /// </summary>
        private bool AlterouCouvert = false;
        // ---------------------- // ---------------------- // ---------------------- // ------------------- //
        private PermissaoNFEC rmPemissao = new PermissaoNFEC();
        /// <summary>
        /// Account being printed. It is set by SetaContaMesa for slips and by ImprimeConta or
        /// ImprimeContaESCPOS for receipts, and every renderer reads it for the header.
        /// </summary>
        private ContaMesa rmContaMesa = null;
        private POJOS.Pessoa rmPessoa = null;
        /// <summary>
        /// conn_TRAN, tran and the DAO fields below are set by each public write method and then
        /// used by the private helpers. AtualizaSubTotal, AtualizaStatusMesa, CadastraMesa,
        /// SalvarRegistroContaMesa, SalvarRegistroContaMesaItem and SalvarItensCanceladosConta can
        /// only work after such a method has opened the connection and begun the transaction.
        /// </summary>
        private DB.ConexaoSql conexaoSQL_TRAN = null;
        private SqlConnection conn_TRAN = null;
        private DAO.ContaMesaDAO rmContaMesaDAO = null;
        private DAO.ContaMesaItensDAO rmContaMesaItensDAO = null;
        private DAO.ContaMesaItensCanceladosDAO rmContaMesaItensCanceladosDAO = null;
        private DAO.MesaDAO rmMesaDAO = null;
        private SqlTransaction tran = null;
        private DAO.AuditoriaDAO rmAuditoriaDAO = null;
        private Auditoria rmAuditoria = null;
        /// <summary>
        /// Id of the account being saved or printed. SalvarRegistroContaMesa sets it after the
        /// header is written, SalvarRegistroContaMesaItem attaches every item to it, and
        /// SetaContaMesa clears and reloads it for slips.
        /// </summary>
        private int IdContaMesa = 0;
        private string Status_mesa = "";

        // ---------------------- // ---------------------- // --------------------- // ------------------- // 
        #region CONSULTAS
        // ---------------------- // ------------------- // 
        public Produto LocalizarRegistroProduto(string ProdutoId)
        {
            // Opens a connection for this lookup alone and searches by produto_id within the
            // current company. Whatever the DAO returns, including null, is passed back, and any
            // exception is rethrown after the connection is disposed.
            Produto data = null;
            try
            {
                using (SqlConnection conn = new DB.ConexaoSql().Open())
                {
                    ProdutoDAO dao = new ProdutoDAO(conn);
                    data = dao.LocalizarRegistro(ProdutoId, "produto_id", null, UteisEmpresa.IdEmpresa, false);
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }
            return data;
        }

        public POJOS.Pessoa BuscaPessoa(string IdPessoa, string TipoPessoa)
        {
            // TipoPessoa selects one of three lookups. "tipo_guia" reads a Guia and copies only
            // its name, and its commission placed in a new PessoaVenda, into a new Pessoa.
            // "tipo_cliente" reads a client, and any other value reads a seller by id. Every path
            // runs int.Parse on IdPessoa, so non-numeric text throws FormatException. When nothing
            // is found the result stays null.
            POJOS.Pessoa rm = null;
            POJOS.Guia rmGuia = null;
            try
            {
                DB.ConexaoSql conexao = new DB.ConexaoSql();
                if (TipoPessoa == "tipo_guia")
                {
                    using (SqlConnection conn = conexao.Open())
                    {
                        GuiaDAO dao = new GuiaDAO(conn);
                        rmGuia = dao.LocalizarRegistro((int.Parse (IdPessoa)));
                        if (rmGuia != null)
                        {
                            rm = new POJOS.Pessoa();
                            rm.nome_pessoa = rmGuia.nome;
                            POJOS.PessoaVenda nPessoaVenda = new POJOS.PessoaVenda();
                            nPessoaVenda.comissao_venda = rmGuia.comissao;
                            rm.VendaPessoa = nPessoaVenda;
                        }
                    }
                }
                else
                {
                    using (SqlConnection conn = conexao.Open())
                    {
                        POJOS.Pessoa rm2 = null;
                        PessoaDAO dao = new PessoaDAO(conn);
                        if (TipoPessoa == "tipo_cliente")
                        {
                            rm2 = dao.LocalizarRegistro(int.Parse(IdPessoa), TipoPessoa);
                            if (rm2 != null)
                            {
                                rm = rm2;
                            }
                        }
                        else
                        {
                            // VENDEDOR SELECIONADO
                            rm = dao.LocalizarVendedor(int.Parse(IdPessoa)); 
                        }
                    }
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }
            return rm; // objeto ou nulo
        }

        public int BuscaPessoaPorTelefone(string Telefone)
        {
            POJOS.Pessoa rm = null;
            // Stays 0 when the DAO finds no person for the phone, so callers have to read 0 as
            // "not found".
            int pessoa_id= 0;
            try
            {
                DB.ConexaoSql conexao = new DB.ConexaoSql();
               
                
                    using (SqlConnection conn = conexao.Open())
                    {
                        PessoaDAO dao = new PessoaDAO(conn);

                        rm = dao.LocalizarRegistroTelefone(Telefone);
                        if (rm != null)
                        {
                            pessoa_id = rm.pessoa_id;
                        }
                    }
                
            }
            catch (Exception erro)
            {
                throw erro;
            }
            return pessoa_id; // Idpessoa
        }
        public List<Acompanhamento> CarregaAcompanhamento(int IdGrupo)
        {
            // busca de todos que se encaixam na busca realizada.
            List<Acompanhamento> rmLeitor = null;
            try
            {
                DB.ConexaoSql conexao = new DB.ConexaoSql();
                using (SqlConnection conn = conexao.Open())
                {
                    AcompanhamentoDAO dao = new AcompanhamentoDAO(conn);
                    // The list is created only when the first row arrives. A group with no
                    // accompaniments therefore returns null rather than an empty list, and callers
                    // must check for null.
                    int a = 0;
                    // IdGrupo is an int, so the clause holds its decimal text. For example, 12
                    // gives " WHERE grupo_id = 12".
                    foreach (Acompanhamento rm in dao.TodosRegistros(" WHERE grupo_id = " + IdGrupo.ToString()))
                    {
                        if (a == 0)
                        {
                            if (rm != null)
                            {
                                rmLeitor = new List<Acompanhamento>();
                            }
                        }
                        a++;
                        rmLeitor.Add(rm);
                    }
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }
            return rmLeitor;
        }
        // ---------------------- // ---------------------- // ---------------------- // ------------------- // 
        public Produto PesquisaEan(string ean)
        {
            POJOS.Produto rm = null;
            try
            {
                DB.ConexaoSql conexao = new DB.ConexaoSql();
                using (SqlConnection conn = conexao.Open())
                {
                    // The EAN goes into the clause as a quoted literal, so single quotes are
                    // doubled first and a null EAN becomes an empty literal. For example, 78'9
                    // becomes '78''9'. The clause refers to the aliases pc and p, so it only fits
                    // the query that LocalizarIdProdutoEan appends it to.
                    string clausula = " WHERE pc.empresa_id = " + UteisEmpresa.IdEmpresa.ToString() + " and  p.ean_principal = '" + (ean ?? "").Replace("'", "''") + "'";
                    DAO.ProdutoDAO dao = new DAO.ProdutoDAO(conn);
                    rm = dao.LocalizarIdProdutoEan(clausula);
                }
                
            }
            catch (Exception erro)
            {
                throw erro;
            }
            return rm;
        }
        // ---------------------- // ---------------------- // ---------------------- // ------------------- 
        #endregion CONSULTAS
        // ---------------------- // ---------------------- // ---------------------- // ------------------- 
        #region METODOS 

        /// <summary>
        /// SALVAR REGISTRO 
        /// </summary>
        /// <param name="nomeMesa"></param>
        /// <param name="codVendedor"></param>
        /// <param name="codGuia"></param>
        /// <param name="dg"></param>
        /// <param name="quantidadePessoas"></param>
        /// <returns></returns>
        public int SalvarRegistro(string _IdContaMesa, string nomeMesa, string codVendedor, string codGuia, List<CardapioItens> dg, string quantidadePessoas, int idPessoa, string TipoMesa, decimal TaxaEntrega)
        {
            // Saves an account and its new items in one transaction. SalvarRegistroContaMesa
            // writes the header and sets IdContaMesa, SalvarRegistroContaMesaItem inserts the
            // items against that id, AtualizaSubTotal recomputes the total, and the table row is
            // then set to "A" or created. The order matters because the items and the subtotal
            // query both read IdContaMesa, which is known only after the header is saved. The
            // method returns the account id, or logs and rethrows. In that case Commit is never
            // reached and the disposed connection rolls the work back.
            int retorno = 0;
            try
            {
                conexaoSQL_TRAN = new DB.ConexaoSql();
                // Using the conn_TRAN field as the using variable lets the private helpers reach
                // the same connection. The DAOs created next are bound to it as well.
                using (conn_TRAN = conexaoSQL_TRAN.Open())
                {
                    rmContaMesaDAO = new DAO.ContaMesaDAO(conn_TRAN);
                    rmContaMesaItensDAO = new DAO.ContaMesaItensDAO(conn_TRAN);
                    rmMesaDAO = new DAO.MesaDAO(conn_TRAN);
                    rmAuditoriaDAO = new DAO.AuditoriaDAO(conn_TRAN);
                    // Every write below passes this transaction. The instance holds only one at a
                    // time, in the tran field.
                    tran = conn_TRAN.BeginTransaction(IsolationLevel.ReadUncommitted);
                    // An empty id means a new account, and "0" takes the same path. Any other text
                    // must parse as an integer, or Convert.ToInt32 throws before anything is
                    // written.
                    if (_IdContaMesa != "")
                    {
                        IdContaMesa = Convert.ToInt32(_IdContaMesa); // localiza conta conforme numero conta inserido na pesquisa.
                    }
                    else
                    {
                        IdContaMesa = 0;
                    }


                    if (IdContaMesa == 0)
                    {
                        // NOVA CONTA 
                        retorno = SalvarRegistroContaMesa(nomeMesa, codVendedor, codGuia, quantidadePessoas, IdContaMesa, idPessoa, TaxaEntrega, TipoMesa);
                        // Built after SalvarRegistroContaMesa, so it carries the id just given to
                        // the new account rather than 0.
                        string Descricao = "Abertura Conta:" + IdContaMesa.ToString() + " Mesa: " + nomeMesa;
                        UteisForms.ArquivoLog(ArquivoMensagemFecha, String.Format("[GerenciaadorBll.SalvarRegistroContaMesa - IdConta =  {0} - Apos (Abertura Conta) ", IdContaMesa));

                        bool Resultado2 = SalvarRegistroContaMesaItem(dg);
                        UteisForms.ArquivoLog(ArquivoMensagemFecha, String.Format("[GerenciaadorBll.SalvarRegistroContaMesa - IdConta =  {0} - Apos (SalvarRegistroContaMesaItem)  - Resultado2 = {1}", IdContaMesa ,Resultado2));

                        // SalvarRegistroContaMesaItem either returns true or throws, so this audit
                        // row is written whenever the items were saved.
                        if (Resultado2)
                        {
                            Auditoria(ConfigFrenteCaixa.IdOperador, "Abertura Conta", Descricao, "FrmGerenciadorMesa", tran, rmAuditoriaDAO);
                        }

                    }
                    else
                    {
                        // An existing account gets its header rewritten with the form values and
                        // status "N" before the new items are added. Earlier items are left as
                        // they are.
                        retorno = SalvarRegistroContaMesa(nomeMesa, codVendedor, codGuia, quantidadePessoas, IdContaMesa, idPessoa, TaxaEntrega, TipoMesa);

                        bool Resultado2 = SalvarRegistroContaMesaItem(dg);
                        UteisForms.ArquivoLog(ArquivoMensagemFecha, String.Format("[GerenciaadorBll.SalvarRegistroContaMesa - IdConta =  {0} - Apos (SalvarRegistroContaMesaItem)  - Resultado2 = {1}", IdContaMesa, Resultado2));

                        if (Resultado2)
                        {
                            string Descricao = "Lançamento Conta:" + IdContaMesa.ToString() + " Mesa: " + nomeMesa;
                            Auditoria(ConfigFrenteCaixa.IdOperador, "Lançamento Conta", Descricao, "FrmGerenciadorMesa", tran, rmAuditoriaDAO);
                        }

                    }

                    // ATUALIZA SUB TOTAL DA CONTA

                    AtualizaSubTotal(IdContaMesa.ToString());
                    UteisForms.ArquivoLog(ArquivoMensagemFecha, String.Format("[GerenciaadorBll.SalvarRegistroContaMesa - IdConta =  {0} - Apos (AtualizaSubTotal)  ", IdContaMesa));

                    // LocalizarRegistroMesa uses a separate connection, not this transaction. An
                    // existing table is switched to status "A". A name with no table row gets one
                    // created with that status and the given type.
                    if (LocalizarRegistroMesa(nomeMesa) != null)
                    {
                        AtualizaStatusMesa("A", nomeMesa, UteisEmpresa.IdEmpresa);
                    }
                    else
                    {
                        CadastraMesa("A", nomeMesa, TipoMesa);
                    }
                    UteisForms.ArquivoLog(ArquivoMensagemFecha, String.Format("[GerenciaadorBll.SalvarRegistroContaMesa - IdConta =  {0} - Apos (LocalizarRegistroMesa(nomeMesa))  ", IdContaMesa));

                    // Commit makes the header, items, audit rows, subtotal and table status
                    // permanent together.
                    tran.Commit();
                    
                }
            }
            catch (Exception erro)
            {
                // The id logged here is as far as the save got. For a new account it is still 0 if
                // the header insert failed.
                UteisForms.ArquivoLog(ArquivoMensagemFecha, String.Format("[GerenciaadorBll.SalvarRegistro - IdConta =  {0} - Erro  = {1}", IdContaMesa, erro.Message));

                retorno = 0;
                throw erro;

            }
            return retorno;
        }

        /// <summary>
        /// Baxa automatica das comandas abertas pelo garcon no Tablet 
        /// </summary>
        /// <param name="dg"></param>
        /// <param name="idContaMesa"></param>
        /// <param name="mesa"></param>
        /// <returns></returns>

        public bool BaixaComandas(ArrayList dg, int idContaMesa, string mesa)
        {
            // Runs ContaMesaDAO.BaixaComandas for the table name inside a transaction, writes an
            // audit row in the same transaction, logs, and commits. The DAO's own result is
            // overwritten with true after the commit, so the method returns true or throws.
            // idContaMesa only appears in the audit and log text, because the DAO works from the
            // table name.
            bool resultado = false;
            try
            {
                // **********  BAIXAR COMANDAS DO TABLET ENVIADAS PELO GARCON **********//
                

                conexaoSQL_TRAN = new DB.ConexaoSql();
                using (conn_TRAN = conexaoSQL_TRAN.Open())
                {
                    rmContaMesaDAO = new DAO.ContaMesaDAO(conn_TRAN);
                    rmAuditoriaDAO = new DAO.AuditoriaDAO(conn_TRAN);
                    tran = conn_TRAN.BeginTransaction(IsolationLevel.ReadUncommitted);
                    resultado = rmContaMesaDAO.BaixaComandas(mesa, tran);

                    string Descricao = "Baixa Comanda Tablets:" + idContaMesa.ToString() + " Mesa: " + mesa;
                    Auditoria(ConfigFrenteCaixa.IdOperador, "Baixa Comandas", Descricao, "FrmGerenciadorMesa", tran, rmAuditoriaDAO);

                    UteisForms.ArquivoLog(ArquivoMensagemFecha, "[GerenciaadorBll.BaixaComandas] " + Descricao);

                    tran.Commit();
                    resultado = true;
                }
                
            }
            catch (Exception erro)
            {
                UteisForms.ArquivoLog(ArquivoMensagemFecha, "[GerenciaadorBll.BaixaComandas] IdConta = " + idContaMesa.ToString() + " Mesa: " + mesa + " erro = " + erro.Message);
                throw erro;
            }
            return resultado;
        }

        /// <summary>
        ///  ATUALIZASUBTOTAL
        /// </summary>
        /// <param name="IConta"></param>
        private void AtualizaSubTotal(String IConta)
        {
            // Recomputes conta_mesa.subtotal inside the current transaction as the sum of quantity
            // × price over the account's items with pizza_mista 'N', or 0 when there are none. For
            // example, 2 × 10.00 plus 1 × 5.50 gives 25.50. Rows flagged 'S' add nothing. IConta
            // is concatenated into the SQL, so callers pass an integer's text, and conn_TRAN and
            // tran must already be set.
            try
            {
                
                UteisDB.ExecutaComandoSQl_Transacao(" Update conta_mesa set subtotal =   ISNULL((SELECT SUM(quantidade * preco_venda)  FROM conta_mesa_itens (NOLOCK) WHERE conta_mesa_itens.conta_mesa_id = conta_mesa.conta_mesa_id and pizza_mista = 'N'), 0)   WHERE conta_mesa.conta_mesa_id = " + IConta, conn_TRAN, tran);

                
            }
            catch (Exception erro)
            {
                throw erro;
            }
        }

        /// <summary>
        ///  AtualizaStatusMesa
        /// </summary>
        /// <param name="StatusMesa"></param>
        /// <param name="NomeMesa"></param>
        /// <param name="empresa_id"></param>
        private void AtualizaStatusMesa(string StatusMesa, string NomeMesa, int empresa_id)
        {
            // Uses the MesaDAO in rmMesaDAO and the instance transaction, so the calling public
            // method must have set both fields.
            try
            {
                rmMesaDAO.AtualizarStatusMesa(StatusMesa, NomeMesa, empresa_id, tran);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Inserts a row for a table name not yet registered, in the current transaction, with
        /// mesa_criada "S", atendimento_balcao "N" and the current company. It relies on rmMesaDAO
        /// and tran, so SalvarRegistro's setup must have run.
        /// </summary>
        private void CadastraMesa(string StatusMesa, string NomeMesa, string TipoMesa)
        {
            try
            {
                Mesa nMesa = new Mesa();
                nMesa.nome_mesa = NomeMesa;
                nMesa.status_mesa = StatusMesa;
                nMesa.mesa_criada = "S";
                nMesa.tipo = TipoMesa;
                nMesa.atendimento_balcao = "N";
                nMesa.empresa_id = UteisEmpresa.IdEmpresa;
                rmMesaDAO.InserirRegistro(nMesa, tran);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Builds a ContaMesa from the form values. It inserts the account when IdConta is 0 and
        /// otherwise updates the row with that id, then copies conta_mesa_id into the IdContaMesa
        /// field and returns it. The object is a local that hides the rmContaMesa field, so
        /// printing state is left alone.
        /// </summary>
        private int SalvarRegistroContaMesa(string nomeMesa, string codVendedor, string codGuia, string quantidadePessoas, int IdConta, int idPessoa, decimal TaxaEntrega, string TipoMesa)
        {
            int retorno = 0;
            try
            {
                POJOS.ContaMesa rmContaMesa = new POJOS.ContaMesa();
                rmContaMesa.nome_mesa = nomeMesa;
                rmContaMesa.data_movimento = UteisForms.DataServidor();
                rmContaMesa.usuario_cadastro_id = ConfigRetaguarda.IdUsuario;
                rmContaMesa.guia_id = 0;
                rmContaMesa.pessoa_id = idPessoa; // cliente
                rmContaMesa.turno_id = 0;
                rmContaMesa.empresa_id = UteisEmpresa.IdEmpresa;
                rmContaMesa.taxa_entrega = TaxaEntrega;
                rmContaMesa.tipo_mesa = TipoMesa;


                // Empty text leaves the number of people, the guide and the seller at their
                // defaults, with guia_id explicitly 0. Non-empty text must be numeric, or
                // Convert.ToInt32 throws before the DAO is called.
                if (quantidadePessoas != "")
                {
                    rmContaMesa.quantidade_pessoas = Convert.ToInt32(quantidadePessoas);
                }

                if (codGuia != "")
                {
                    rmContaMesa.guia_id = Convert.ToInt32(codGuia);
                }
                if (codVendedor != "")
                {
                    rmContaMesa.vendedor_id = Convert.ToInt32(codVendedor);
                }

               

                // Only an update sets the change date, the changing user and conta_mesa_status
                // "N". On an insert these are left to whatever the object and DAO default to.
                if (IdConta != 0)
                {
                    rmContaMesa.conta_mesa_id = IdConta;
                    rmContaMesa.data_ultima_alteracao = UteisForms.DataServidor();
                    rmContaMesa.usuario_alteracao_id  = ConfigRetaguarda.IdUsuario;
                    rmContaMesa.conta_mesa_status = "N";

                    rmContaMesaDAO.AtualizarRegistro(rmContaMesa, tran);
                }
                else
                {
                    rmContaMesaDAO.InserirRegistro(rmContaMesa, tran);
                }

                // After an insert the id is read back from the object passed to the DAO. After an
                // update it is simply IdConta.
                IdContaMesa = rmContaMesa.conta_mesa_id;

                retorno = IdContaMesa; 
            }
            catch (Exception erro)
            {
                throw erro;

            }
            return retorno;
        }

        /// <summary>
        /// Inserts each CardapioItens as a conta_mesa_itens row of the account in IdContaMesa,
        /// auditing and logging each one inside the instance transaction. On error it logs the last
        /// product id reached and rethrows. SalvarRegistro rethrows as well, so a partial item list
        /// is never committed.
        /// </summary>
        private bool SalvarRegistroContaMesaItem(List<CardapioItens> dg)
        {
            bool retorno = true;
            int ErroProdId = 0;
            try
            {
                // Id of the most recent whole item, not a mixed part, whose menu name contains
                // "PIZZA". Mixed parts that follow are linked to it. It starts at 0, so parts
                // listed before any such pizza get parent 0. For example, PIZZA GRANDE inserted as
                // id 501 followed by two "S" halves links both halves to 501.
                int IdMistoPai = 0;

                foreach (CardapioItens dr in dg)
                {
                    // INSERIR

                    POJOS.ContaMesaItens nContaMesaItens = new POJOS.ContaMesaItens();

                    // Every item is tied to IdContaMesa, which SalvarRegistroContaMesa set earlier
                    // in the same transaction.
                    nContaMesaItens.conta_mesa_id = IdContaMesa;
                    nContaMesaItens.quantidade = dr.quantidade;
                    nContaMesaItens.preco_venda = dr.preco_venda;
                    string obs = dr.observacao;

                    // Notes longer than 300 characters keep only their first 300. A 320-character
                    // note keeps characters 0 to 299.
                    if (obs.Length > 300)
                    {
                        obs = obs.Substring(0, 300);
                    }

                    nContaMesaItens.observacoes = obs;
                    nContaMesaItens.cardapio_id = dr.cardapio_id;
                    ErroProdId = dr.cardapio_id;
                    
                    nContaMesaItens.vendedor_id = dr.vendedor_id;
                    nContaMesaItens.comissao_garcon = dr.comissao_garcon;
                    nContaMesaItens.comissao_guia = dr.comissao_guia;

                    // A null or empty pizza_mista counts as a whole item: flag "N" and an empty
                    // composition.
                    if (dr.pizza_mista == "" || dr.pizza_mista == null)
                    {
                        nContaMesaItens.pizza_mista = "N";
                        nContaMesaItens.composicao_pizza = "";
                    }
                    else
                    {
                        nContaMesaItens.pizza_mista = dr.pizza_mista;
                        nContaMesaItens.composicao_pizza = dr.composicao_pizza;
                    }

                    if (nContaMesaItens.pizza_mista == "S")
                    { // RELACIONA PIZZA INTEIRA NO MOMENTO DA IMPRESSAO
                        nContaMesaItens.conta_mesa_itens_id_pai = IdMistoPai;
                    }

                    nContaMesaItens.lugar = dr.lugar;




                    UteisForms.ArquivoLog(ArquivoMensagemFecha, "[GerenciaadorBll.SalvarRegistroContaMesaItem] [ antes Lançamento Item ]  -  IdContaMesa = " + IdContaMesa.ToString() + " produto_id: " + nContaMesaItens.cardapio_id.ToString() + " qte = " + nContaMesaItens.quantidade.ToString() + " IdVendedor = " + nContaMesaItens.vendedor_id.ToString() + " dr.origem = " + dr.origem);

                    // Items whose origem is "pizza" are only logged in the else branch below. They
                    // get no audit row and never become IdMistoPai.
                    if (dr.origem != "pizza")
                    {
                        // itens com origem "pizza" não são inseridos aqui.

                        nContaMesaItens = rmContaMesaItensDAO.InserirRegistro(nContaMesaItens, tran);
                        
                        // The audit text reads conta_mesa_itens_id from the object the DAO
                        // returned, so it carries the id of the row just inserted.
                        string Descricao = "Lançamento Item : IdContaMesa= " + IdContaMesa.ToString() + " produto_id : " + nContaMesaItens.cardapio_id.ToString() + " qte=" + nContaMesaItens.quantidade.ToString() + " IdVendedor=" + nContaMesaItens.vendedor_id.ToString() + " ContaMesaItensId = " + nContaMesaItens.conta_mesa_itens_id.ToString();
                        Auditoria(ConfigFrenteCaixa.IdOperador, "Lançamento Conta", Descricao, "FrmGerenciadorMesa", tran, rmAuditoriaDAO);
                        UteisForms.ArquivoLog(ArquivoMensagemFecha, "[GerenciaadorBll.SalvarRegistroContaMesaItem] [ apos Lançamento Item ]  -  GRAVOU Auditoria " + Descricao);




                        // Checked after the insert so the new row's id is available. Contains is
                        // case-sensitive, so only an upper-case "PIZZA" in the name makes the item
                        // a parent.
                        if (nContaMesaItens.pizza_mista == "N" && dr.nome_cardapio.Contains("PIZZA"))
                        {
                            IdMistoPai = nContaMesaItens.conta_mesa_itens_id;
                        }

                    }
                    else
                    {
                        UteisForms.ArquivoLog(ArquivoMensagemFecha, "[GerenciaadorBll.SalvarRegistroContaMesaItem] [ NAO Lançou Item ] -  dr.origem = " + dr.origem + " produto_id : " + nContaMesaItens.cardapio_id.ToString() + " qte=" + nContaMesaItens.quantidade.ToString() + " OBS = " + nContaMesaItens.observacoes);
                    }
                }

            }
            catch (Exception erro)
            {
                retorno = false;
                UteisForms.ArquivoLog(ArquivoMensagemFecha, "[GerenciaadorBll.SalvarRegistroContaMesaItem]  -  IdContaMesa = " + IdContaMesa.ToString() + " ProdutoId = " + ErroProdId.ToString() + " Erro = " + erro.Message);

                throw erro;
            }
            return retorno;
        }

        /// <summary>
        /// Reads a person by id over its own connection. Unlike the other lookups it does not
        /// rethrow: an error is shown in a message box and null is returned, so null covers both
        /// "not found" and "failed".
        /// </summary>
        private POJOS.Pessoa LocalizaPessoa(int IdPessoa)
        {
            POJOS.Pessoa rm = null;
            try
            {
                DB.ConexaoSql conexao = new DB.ConexaoSql();
                using (SqlConnection conn = conexao.Open())
                {
                    PessoaDAO dao = new PessoaDAO(conn);
                    rm = dao.LocalizarRegistro(IdPessoa);
                }
            }
            catch (Exception erro)
            {
                System.Windows.Forms.MessageBox.Show("Erro :  " + erro.Message, "Atenção!", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return rm;
        }

        /// <summary>
        /// Returns the setor_id of the table with this name in the current company, or 0 when no
        /// such table exists.
        /// </summary>
        public int RetornaSetorMesa(string mesa)
        {
            int setorId = 0;
            POJOS.Mesa rm = null;
            try
            {
                DB.ConexaoSql conexao = new DB.ConexaoSql();
                using (SqlConnection conn = conexao.Open())
                {
                    MesaDAO dao = new MesaDAO(conn);
                    rm = dao.LocalizarRegistroNome(mesa, UteisEmpresa.IdEmpresa);
                    if (rm != null)
                    {
                        setorId = rm.setor_id;
                    }
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }
            return setorId;
        }

        /// <summary>
        /// tipoCampo 0 searches by table name and status within the current company. Any other
        /// value searches by account id, and status is then not used. The result is null when
        /// nothing matches.
        /// </summary>
        public POJOS.ContaMesa LocalizarRegistroContaMesa(string busca, int tipoCampo, string status)
        {

            POJOS.ContaMesa rm = null;
            try
            {
                DB.ConexaoSql conexao = new DB.ConexaoSql();
                using (SqlConnection conn = conexao.Open())
                {
                    ContaMesaDAO dao = new ContaMesaDAO(conn);
                    if (tipoCampo == 0)
                    {
                        rm = dao.LocalizarRegistro(busca, status, UteisEmpresa.IdEmpresa);
                    }
                    else
                    {
                        rm = dao.LocalizarRegistroContaMesaId(busca);
                    }
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }

            return rm;
        }

        /// <summary>
        /// Looks up a table by name in the current company over its own connection. Null means the
        /// name is not registered, and SalvarRegistro uses that to choose between updating the
        /// table and creating it.
        /// </summary>
        public POJOS.Mesa LocalizarRegistroMesa(string nomeMesa)
        {
            POJOS.Mesa rm = null;
            try
            {
                DB.ConexaoSql conexao = new DB.ConexaoSql();
                using (SqlConnection conn = conexao.Open())
                {
                    DAO.MesaDAO dao = new DAO.MesaDAO(conn);
                    rm = dao.LocalizarRegistroNome(nomeMesa, UteisEmpresa.IdEmpresa);
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }
            return rm;
        }

        /// <summary>
        /// Deletes a whole account in one transaction. Every item is recorded as cancelled with
        /// motive "CC", an audit row with the account total is written, the account is deleted, and
        /// the table goes back to status "L". The cancellations must come before the delete because
        /// they are built from the account's items. Returns true after the commit; otherwise it
        /// logs and rethrows.
        /// </summary>
        public bool ExcluirContaMesa(string conta, string mesa, string nomeForm, POJOS.ContaMesa model, int idLogin)
        {
            try
            {
                conexaoSQL_TRAN = new DB.ConexaoSql();
                using (conn_TRAN = conexaoSQL_TRAN.Open())
                {
                    rmContaMesaDAO = new DAO.ContaMesaDAO(conn_TRAN);
                    rmContaMesaItensCanceladosDAO = new DAO.ContaMesaItensCanceladosDAO(conn_TRAN);
                    rmAuditoriaDAO = new DAO.AuditoriaDAO(conn_TRAN);
                    rmMesaDAO= new DAO.MesaDAO(conn_TRAN);

                    tran = conn_TRAN.BeginTransaction(IsolationLevel.ReadUncommitted);

                    // This runs inside the transaction below. It reads the items through a
                    // separate connection.
                    SalvarItensCanceladosConta(idLogin, model, mesa);

                    // The total in the audit text comes from the model the caller passed, not from
                    // a fresh read of the database.
                    string Descricao = "Exc. Conta: " + conta + " mesa:" + mesa + " Total Conta: " + model.valor_total.ToString();
                    Auditoria(idLogin, "Exclusão Conta", Descricao, nomeForm, tran, rmAuditoriaDAO);

                    rmContaMesaDAO.ExcluirRegistro(model, tran);
                    // The table is found by name within the current company, and the status change
                    // joins the same transaction as the delete.
                    AtualizaStatusMesa("L", mesa, UteisEmpresa.IdEmpresa);

                    UteisForms.ArquivoLog(ArquivoMensagemFecha, "[GerenciaadorBll.ExcluirContaMesa] IdConta = " + conta + " Mesa: " + mesa);

                    tran.Commit();
                }
                return true;
            }
            catch (Exception erro)
            {
                UteisForms.ArquivoLog(ArquivoMensagemFecha, "[GerenciaadorBll.ExcluirContaMesa] IdConta = " + conta + " Mesa: " + mesa + " erro = " + erro.Message);
                throw erro;
            }
        }

        /// <summary>
        /// Writes one audit row stamped with the server date and the current company. With a
        /// transaction it uses the passed DAO, which has to be bound to that transaction's
        /// connection. With null it opens a connection of its own and writes outside any
        /// transaction. The DAO parameter hides the rmAuditoriaDAO field of the same name.
        /// </summary>
        public void Auditoria(int IdUsuario, string Operacao, string Descricao, string nomeForm, SqlTransaction _TRAN, DAO.AuditoriaDAO rmAuditoriaDAO)
        {
            try
            {
                POJOS.Auditoria rm = new POJOS.Auditoria();
                rm.usuario_id = IdUsuario;
                rm.data_cadastro = UteisForms.DataServidor();
                rm.nome_form = nomeForm;
                rm.operacao = Operacao;
                rm.descricao = Descricao;
                rm.empresa_id = UteisEmpresa.IdEmpresa;
                if (_TRAN != null)
                {
                    rm = rmAuditoriaDAO.InserirRegistro(rm, _TRAN);
                }
                else
                {
                    using (SqlConnection conn = new DB.ConexaoSql().Open())
                    {
                        DAO.AuditoriaDAO dao = new DAO.AuditoriaDAO(conn);
                        rm = dao.InserirRegistro(rm, null);
                    }
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }
        }

        /// <summary>
        /// Removes one item in a transaction. It deletes the item and its child rows, stores a
        /// cancellation with motive "CI", audits, and recomputes the subtotal after the deletes so
        /// the total excludes them. Unlike the other writes, a failure is logged and returned as
        /// false instead of being rethrown.
        /// </summary>
        public bool ExcluirContasItem(int IdContaMesaItens, POJOS.ContaMesaItens model, string NomeForm, int IdLogin)
        {
            try
            {
                conexaoSQL_TRAN = new DB.ConexaoSql();
                using (conn_TRAN = conexaoSQL_TRAN.Open())
                {
                    rmContaMesaDAO = new DAO.ContaMesaDAO(conn_TRAN);
                    rmContaMesaItensDAO = new DAO.ContaMesaItensDAO(conn_TRAN);
                    rmContaMesaItensCanceladosDAO = new DAO.ContaMesaItensCanceladosDAO(conn_TRAN);
                    rmAuditoriaDAO = new DAO.AuditoriaDAO(conn_TRAN);

                    tran = conn_TRAN.BeginTransaction(IsolationLevel.ReadUncommitted);

                    // The cancellation copies the item's seller, product, quantity, table and
                    // account, and adds the current user, this machine's name and the front-desk
                    // shift.
                    POJOS.ContaMesaItensCancelados rmCan = new ContaMesaItensCancelados();

                    /* CANCELAMENTO POR (CI) CANCELAMENTO DE ITEM */
                    rmCan.usuario_id = IdLogin;
                    rmCan.vendedor_id = model.vendedor_id;
                    rmCan.produto_id = model.cardapio_id;
                    rmCan.quantidade = model.quantidade;
                    rmCan.nome_mesa = model.nome_mesa;
                    rmCan.conta_mesa_id = model.conta_mesa_id;
                    rmCan.data_cancelamento = UteisForms.DataServidor();
                    rmCan.motivo = "CI"; /* CANCELAMENTO DE ITEM */
                    rmCan.nome_estacao = System.Environment.MachineName;
                    rmCan.caixa_turnos_id = ConfigFrenteCaixa.IdCaixaTurnos;


                    // The item and its child rows are deleted under the same transaction, so both
                    // deletions commit together or not at all.
                    rmContaMesaItensDAO.ExcluirRegistro(model, tran);
                    rmContaMesaItensDAO.ExcluirRegistroFilhos(model, tran); // obtendo o id_pai do prod. pizza e excluindo os item de acompanhem.

                    rmContaMesaItensCanceladosDAO.InserirRegistro(rmCan, tran);

                    string Descricao = "Exc. item - Conta:" + model.conta_mesa_id.ToString() + " Mesa: " + model.nome_mesa + " IdProduto:" + model.cardapio_id.ToString() + "-" + model.nome_cardapio + " qte.:" + model.quantidade.ToString() ;
                    Auditoria(IdLogin, "Exclusão Item", Descricao, NomeForm, tran, rmAuditoriaDAO);

                    AtualizaSubTotal(model.conta_mesa_id.ToString());
                    UteisForms.ArquivoLog(ArquivoMensagemFecha, "[GerenciaadorBll.ExcluirContasItem] " + Descricao);

                    tran.Commit();
                }
                return true;
            }
            catch (Exception erro)
            {
                UteisForms.ArquivoLog(ArquivoMensagemFecha, "[GerenciaadorBll.ExcluirContasItem] IdConta = " + model.conta_mesa_id.ToString() + " Mesa: " + model.nome_mesa + " erro = " + erro.Message);
                return false;
            }
        }

        #region IMPRESSÃO

        /// <summary>
        /// Fills LeitorItens with the account's printable items, leaving out mixed-pizza part rows.
        /// With resumir_itens_conta "S", rows are grouped by product, price, unit, notes and
        /// composition. For example, two rows of product 10 at 5.00 with quantities 1 and 2 and the
        /// same notes become one row of 3 with total 15.00, while rows with different notes stay
        /// apart. Otherwise each item row stays separate. On error a message box is shown and
        /// LeitorItens keeps its previous value.
        /// </summary>
        private void DadosItens(int IdNota)
        {
            string strSQL = "";

            try
            {
                if (ConfiguracaoSistema.resumir_itens_conta == "S")
                {
                    strSQL = String.Format(@"SELECT 
	                            p.produto_id, 
	                            SUM(I.quantidade) as quantidade, 
	                            I.preco_venda, 
	                            (SUM(I.quantidade) * I.preco_venda)  as valor_total, 
	                            SUM(i.valor_desconto) AS valor_desconto, 
	                            SUM(i.valor_taxa_servico) AS valor_taxa_servico, 
	                            P.EAN_PRINCIPAL, 
	                            P.nome_produto, 
	                            U.sigla_saida, 
	                            (i.composicao_pizza + i.observacoes) as  observacoes    
                            FROM 
	                            conta_mesa_itens I (NOLOCK)  
                            INNER JOIN 
	                            produto P (NOLOCK) ON (P.produto_id = I.cardapio_id)  
                            INNER JOIN 
	                            unidade_medida U (NOLOCK) ON (U.unidade_medida_id = P.unidade_medida_id)  
                            WHERE 
	                            I.pizza_mista = 'N' AND 
	                            I.conta_mesa_id =  {0}  
                            GROUP BY 
	                            p.produto_id, 
	                            I.preco_venda, 
	                            P.EAN_PRINCIPAL, 
	                            P.nome_produto, 
	                            U.sigla_saida, 
	                            i.observacoes, 
	                            i.composicao_pizza", IdNota);
                }
                else
                {

                    strSQL = string.Format(@"SELECT 
	                            p.produto_id, 
	                            I.quantidade, 
	                            I.preco_venda, 
	                            (I.quantidade * I.preco_venda) as valor_total, 
	                            i.valor_desconto, 
	                            i.valor_taxa_servico, 
	                            P.EAN_PRINCIPAL, 
	                            P.nome_produto, 
	                            U.sigla_saida, 
	                            (i.composicao_pizza + i.observacoes) as  observacoes
                            FROM 
	                            conta_mesa_itens I(NOLOCK)  
                            INNER JOIN 
	                            produto P (NOLOCK) ON (P.produto_id = I.cardapio_id)  
                            INNER JOIN 
	                            unidade_medida U (NOLOCK) ON (U.unidade_medida_id = P.unidade_medida_id)  
                            WHERE 
	                            I.pizza_mista = 'N' AND 
	                            I.conta_mesa_id = {0}", IdNota);

                }

                LeitorItens = UteisForms.getDataTable(strSQL);
            }
            catch (Exception erro)
            {
                System.Windows.Forms.MessageBox.Show(erro.Message);
            }
        }

        /// <summary>
        /// Inserts one cancellation with motive "CC" per LeitorItens row, using the instance
        /// transaction and rmContaMesaItensCanceladosDAO, so ExcluirContaMesa must have set both.
        /// Because the rows come from DadosItens, summary mode records merged quantities (one row
        /// of 3 instead of rows of 1 and 2), and mixed-pizza parts are not recorded.
        /// </summary>
        private void SalvarItensCanceladosConta(int idLogin, POJOS.ContaMesa model, string NomeMesa)
        {
            int contagem = 0;
            try
            {
                DadosItens(model.conta_mesa_id);
                // Walks the rows from 0 to Count − 1. An account with no items inserts nothing.
                for (; LeitorItens.Rows.Count > contagem; contagem++)
                {
                    int produto_id = Convert.ToInt32(LeitorItens.Rows[contagem]["produto_id"].ToString());
                    decimal quantidade = Convert.ToDecimal(LeitorItens.Rows[contagem]["quantidade"].ToString());
                    POJOS.ContaMesaItensCancelados rCan = new ContaMesaItensCancelados();

                    rCan.usuario_id = idLogin;
                    rCan.vendedor_id = model.vendedor_id;
                    rCan.produto_id = produto_id;
                    rCan.quantidade = quantidade;
                    rCan.nome_mesa = NomeMesa;
                    rCan.conta_mesa_id = model.conta_mesa_id;
                    rCan.data_cancelamento = UteisForms.DataServidor();                    
                    rCan.nome_estacao = System.Environment.MachineName;
                    rCan.caixa_turnos_id = ConfigFrenteCaixa.IdCaixaTurnos;
                    rCan.motivo = "CC"; /* CANCELAMENTO DE CONTA */

                    rmContaMesaItensCanceladosDAO.InserirRegistro(rCan, tran);
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }

        }

        /// <summary>
        /// Fills LeitorPagamentos with the account's payments, with valor net of change. For
        /// example, 50.00 handed over with 7.50 change gives valor 42.50 and troco 7.50. Errors
        /// only show a message box and leave the previous table in place.
        /// </summary>
        private void DadosPagamento(int IdNota)
        {
            string strSQL = " select fp.forma_pagamento_id, fp.nome_forma_pagamento, (cp.valor - cp.troco)  as valor, cp.troco from conta_mesa_pagamentos cp (nolock)   inner join forma_pagamento fp(nolock) on(cp.forma_pagamento_id = fp.forma_pagamento_id)" +
                "  WHERE cp.conta_mesa_id =  " + IdNota.ToString();

            try
            {
                LeitorPagamentos = UteisForms.getDataTable(strSQL);
            }
            catch (Exception erro)
            {
                System.Windows.Forms.MessageBox.Show(erro.Message);
            }
        }
        #endregion IMPRESSÃO
        #region IMPRIME COMANDA
        #region COMANDAS

        /// <summary>
        /// Prints the order slips of an account, one job per printer. It loads the account into
        /// rmContaMesa, sorts the items by printer and binds them to the grid, then reads the
        /// distinct printer names from the grid and prints each printer's rows. Everything after
        /// the sort reads the grid by cell position: printer, name, quantity, note, place.
        /// </summary>
        public void SetaDadosImpressao(int idConta, List<POJOS.ImprimeComanda> ListaImprimeComanda, DataGridView _gridCardapioImpressora)
        {
            SetaContaMesa(idConta);
            OrdenaGridImpressao(ListaImprimeComanda, _gridCardapioImpressora);
            foreach (string impressora in MontaListaImpressora(_gridCardapioImpressora))
            {
                DadosImpressao(impressora, _gridCardapioImpressora);
            }
        }

        /// <summary>
        /// Takes the printer name from column 0 of every row, skips cells whose value is null, and
        /// removes duplicates so each printer gets one job however many items it has.
        /// </summary>
        private List<string> MontaListaImpressora(DataGridView _gridCardapioImpressora)
        {
            List<string> retorno = new List<string>();
            for (int X = 0; X < _gridCardapioImpressora.Rows.Count; X++)
            {
                // The ?. operator gives null for an empty cell, so that row is skipped instead of
                // adding a blank name.
                string impressora = _gridCardapioImpressora.Rows[X].Cells[0].Value?.ToString();
                if (impressora != null)
                    retorno.Add(impressora);
            }
            return retorno.Distinct().ToList();
        }

        /// <summary>
        /// Collects the rows whose column 0 equals the given printer and sends them to
        /// ImprimeComanda. ListaImpressao, read by the ESC/POS path and the empty-page check, and
        /// _listaImpressao, read by the paged drawing, are both replaced here, so each job sees
        /// only its own printer's rows. PassouNull becomes true once any row matches; with no match
        /// nothing is printed.
        /// </summary>
        private void DadosImpressao(string impressora, DataGridView gridCardapioImpressora)
        {
            bool PassouNull = false;
            ListaImpressao = new ArrayList();
            rmListaImpressaoComanda = new ListaImpressaoComanda();
            _listaImpressao = new List<ListaImpressaoComanda>();

            for (int X = 0; X < gridCardapioImpressora.Rows.Count; X++)
            {
                if (gridCardapioImpressora.RowCount > 0)
                {
                    if (X == 0)
                    {
                        ListaImpressao = new ArrayList();
                    }
                    if (gridCardapioImpressora.Rows[X].Cells[0].Value?.ToString() == impressora)
                    {
                        rmListaImpressaoComanda = new ListaImpressaoComanda();
                        rmListaImpressaoComanda.nome_impressora = gridCardapioImpressora.Rows[X].Cells[0].Value.ToString();
                        rmListaImpressaoComanda.nome_cardapio = gridCardapioImpressora.Rows[X].Cells[1].Value.ToString();
                        rmListaImpressaoComanda.quantidade = Convert.ToDecimal(gridCardapioImpressora.Rows[X].Cells[2].Value.ToString());
                        rmListaImpressaoComanda.observacao = gridCardapioImpressora.Rows[X].Cells[3].Value.ToString();
                        // A null place cell becomes an empty string, which both slip renderers
                        // treat as "no place".
                        rmListaImpressaoComanda.lugar = gridCardapioImpressora.Rows[X].Cells[4].Value?.ToString() ?? string.Empty;
                        ListaImpressao.Add(rmListaImpressaoComanda);
                        PassouNull = true;
                    }
                }
            }
            if (PassouNull)
            {
                foreach (object itemList in ListaImpressao)
                {
                    _listaImpressao.Add((ListaImpressaoComanda)itemList);
                }
                ImprimeComanda(impressora);
            }
        }
        #endregion
        /// <summary>
        /// Ordena grid de Imptessão por Impressora
        /// </summary>
        /// <param name="ListaImprimeComanda"></param>
        /// <param name="gridCardapioImpressora"></param>
        /// <returns></returns>
        private DataGridView OrdenaGridImpressao(List<POJOS.ImprimeComanda> ListaImprimeComanda, DataGridView gridCardapioImpressora)
        {
            // teste is the caller's list itself, not a copy, so the sort reorders
            // ListaImprimeComanda. Null printer names sort first and the rest follow string
            // CompareTo, so [B, null, A] becomes [null, A, B]. List.Sort is not stable, so items
            // for the same printer may change their relative order.
            List<POJOS.ImprimeComanda> teste = new List<POJOS.ImprimeComanda>();
            teste = ListaImprimeComanda;
            teste.Sort((x, y) =>
               // ambos nulos, iguais
               (x.nome_impressora == null && y.nome_impressora == null) ? 0 :
               // x não nulo: compara com y, ou x é maior se y for nulo
               (x.nome_impressora != null) ?
                  (y.nome_impressora != null) ? x.nome_impressora.CompareTo(y.nome_impressora) : 1 :
               // x nulo e y não nulo, y é maior
               -1);

            // Clearing DataSource first makes the grid rebind even when the sorted list is the
            // same object it was already bound to.
            gridCardapioImpressora.DataSource = null;
            gridCardapioImpressora.DataSource = teste;

            return gridCardapioImpressora;
        }

        /// <summary>
        /// Loads the account by id into rmContaMesa for the slip header. tipoCampo is 1, so the "N"
        /// status argument is ignored. IdContaMesa is cleared first, so it stays 0 when the account
        /// is missing or the lookup fails; a failure only shows a message box.
        /// </summary>
        private void SetaContaMesa(int idConta)
        {
            IdContaMesa = 0;
            try
            {
                rmContaMesa = LocalizarRegistroContaMesa(idConta.ToString(), 1, "N");
                if (rmContaMesa != null)
                {
                    IdContaMesa = rmContaMesa.conta_mesa_id;
                    Status_mesa = rmContaMesa.status_mesa;
                }
            }
            catch (Exception erro)
            {
                MessageBox.Show(erro.Message, "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Prints the current slip list to the named printer. When impressao_conta_escpos is "S" it
        /// sends ESC/POS bytes; otherwise it uses a PrintDocument whose BeginPrint resets the
        /// paging counters and whose PrintPage draws the slips. Errors are logged to both files and
        /// not rethrown, so one failing printer does not stop SetaDadosImpressao from moving on to
        /// the next.
        /// </summary>
        private void ImprimeComanda(string Caminho)
        {
            try
            {
                UteisForms.ArquivoLog(ArquivoMensagem, "ImprimeComanda() - <<TRY>> - Caminho: " + Caminho);

                if (ConfiguracaoSistema.impressao_conta_escpos == "S")
                {
                    ImprimeComandaEscPos(Caminho);
                }
                else
                {
                    oPrintDocument = new System.Drawing.Printing.PrintDocument();
                    oPrintDocument.PrinterSettings.PrinterName = Caminho;
                    // Print raises BeginPrint and every PrintPage before it returns, so the
                    // Dispose below runs only after all pages are drawn.
                    oPrintDocument.BeginPrint += new PrintEventHandler(this.oPrintDocument_BeginPrint);
                    oPrintDocument.PrintPage += new PrintPageEventHandler(this.pdImprimeComanda);
                    oPrintDocument.Print();
                    oPrintDocument.Dispose();
                }
            }
            catch (Exception erro)
            {
                UteisForms.ArquivoLog(ArquivoMensagem, "ImprimeComanda() - <<CATCH>> - Erro: " + erro.Message);

                UteisForms.ArquivoLog(ArquivoMensagemFecha, "[GerenciaadorBll.ImprimeComanda() - <<CATCH>> - Erro: " + erro.Message);
            }
        }

        /// <summary>
        /// Renders the slip as a 48-character ESC/POS document. The bold header shows table,
        /// account number, waiter and server date. Each item gets its place, its name wrapped at
        /// 28, its quantity, its notes and a row of "=". Three blank lines, a cut and a raw send to
        /// the printer finish the job. Errors are logged and rethrown to ImprimeComanda.
        /// </summary>
        private void ImprimeComandaEscPos(string portaImpressora)
        {
            try
            {
                UteisForms.ArquivoLog(ArquivoMensagem, "ImprimeComandaEscPos() - <<TRY>> - Impressora: " + portaImpressora);

                var p = new EscPosBuilder().Init().SetLineWidth(48);
                p.SetStyle(EscFontStyle.Bold);
                p.AddLine(new EscPosLine($"MESA.....: {rmContaMesa.nome_mesa}", EscAlign.Left, EscFontSize.Large, EscFontStyle.Bold));
                p.SetStyle(EscFontStyle.Normal);
                // PadLeft pads the account number with zeros to seven digits, so 42 prints as
                // 0000042.
                p.AddLine(new EscPosLine($"CONTA....: {rmContaMesa.conta_mesa_id.ToString().PadLeft(7, '0')}", EscAlign.Left));
                p.AddLine(new EscPosLine($"GARCON...: {rmContaMesa.vendedor_id.ToString()}-{rmContaMesa.nome_vendedor}", EscAlign.Left));
                p.AddLine(new EscPosLine($"Data.....: {UteisForms.DataServidor().ToString()}", EscAlign.Left));
                p.AddLine(new EscPosLine(new string('-', 48), EscAlign.Left));
                p.AddLine(new EscPosLine("***** COMANDA *****", EscAlign.Center, EscFontSize.Normal, EscFontStyle.Bold));
                p.AddLine(new EscPosLine(new string('-', 48), EscAlign.Left));

                UteisForms.ArquivoLog(ArquivoMensagem, $"ImprimeComandaEscPos() - <<TRY>> - Itens: {(ListaImpressao != null ? ListaImpressao.Count : 0)}");

                if (ListaImpressao != null)
                {
                    foreach (ListaImpressaoComanda rm in ListaImpressao)
                    {
                        var nome = rm.nome_cardapio ?? "";
                        var qtd = rm.quantidade;
                        var obs = rm.observacao ?? "";
                        var lugar = rm.lugar ?? "";

                        // Lugar (se tiver)
                        if (!string.IsNullOrWhiteSpace(lugar))
                        {
                            p.AddLine(new EscPosLine(lugar, EscAlign.Left, EscFontSize.Normal, EscFontStyle.Bold));
                        }

                        // Names and notes are wrapped to 28 characters by QuebraAutomaticaDeLinha,
                        // narrower than the 48-character line. A null or empty result prints no
                        // name lines and no blank line.
                        var linhasNome = UteisForms.QuebraAutomaticaDeLinha(28, nome);

                        if (linhasNome != null && linhasNome.Count > 0)
                        {
                            p.SetStyle(EscFontStyle.Bold);
                            foreach (var l in linhasNome)
                                p.AddLine(new EscPosLine(l, EscAlign.Left));
                            p.SetStyle(EscFontStyle.Normal);
                            p.AddEmpty(1);
                        }

                        // Quantidade
                        p.AddLine(new EscPosLine($"Quantidade: {qtd.ToString("###,##0.00")}", EscAlign.Left, EscFontSize.Normal, EscFontStyle.Bold));

                        // Observações
                        if (!string.IsNullOrWhiteSpace(obs))
                        {
                            p.AddLine(new EscPosLine("--------- OBSERVACOES ---------", EscAlign.Left, EscFontSize.Normal, EscFontStyle.Normal));
                            var linhasObs = UteisForms.QuebraAutomaticaDeLinha(28, obs);
                            foreach (var l in linhasObs)
                                if (!string.IsNullOrWhiteSpace(l))
                                    p.AddLine(new EscPosLine(l, EscAlign.Left, EscFontSize.Normal, EscFontStyle.Bold));
                            p.AddEmpty(1);

                        }
                        p.AddLine(new EscPosLine(new string('=', 48), EscAlign.Left));
                    }
                }
                // Three blank lines are fed before the cut so the last item clears the cutter.
                p.AddEmpty(3);
                p.Cut(false);
                RawPrinter.Send(portaImpressora, p.Build());

                UteisForms.ArquivoLog(ArquivoMensagem, "ImprimeComandaEscPos() - <<OK>>");
            }
            catch (Exception erro)
            {
                UteisForms.ArquivoLog(ArquivoMensagem, $"ImprimeComandaEscPos() - <<CATCH>> - Erro: {erro}");
                UteisForms.ArquivoLog(ArquivoMensagemFecha, $"[GerenciadorBll.ImprimeComandaEscPos] - Erro: {erro}");
                throw;
            }
        }

        #region ################# IMPRIME COMANDA ###################
        /// <summary>
        /// Runs at the start of each PrintDocument job. The counters are fields, so without this
        /// reset a second printer's job would start from the page and index where the previous job
        /// stopped and draw no items.
        /// </summary>
        private void oPrintDocument_BeginPrint(object sender, PrintEventArgs e)
        {
            _paginaAtual = 0;
            _printIndex = 0;
        }
        /// <summary>
        /// Draws one slip page per call, resuming from _printIndex, and sets HasMorePages while
        /// items remain. The header appears only on page 1; later pages start 30 units lower
        /// instead. Page capacity is MarginBounds.Height divided by the 10-point font's height, for
        /// example 900 / 15 = 60. Only item lines count against that capacity, and every line
        /// advances y by a fixed 15 whatever font draws it.
        /// </summary>
        private void pdImprimeComanda(object sender, PrintPageEventArgs e)
        {
            if (ListaImpressao == null || ListaImpressao.Count == 0)
            {
                e.HasMorePages = false;
                return;
            }

            _paginaAtual++;

            float left = 5f;
            float y = 15f;

            // Every pen, font and format used on the page is created and disposed within this
            // call.
            using (Pen p = new Pen(Color.Black, 1))
            using (Font fontRegular = new Font("Consolas", 9f, FontStyle.Bold))
            using (Font fontBold = new Font("Consolas", 13f, FontStyle.Bold))
            using (Font fontSmall = new Font("Consolas", 12f, FontStyle.Bold))
            using (Font fontTiny = new Font("Consolas", 8f))
            using (Font fontRegular2 = new Font("Consolas", 10f))
            using (StringFormat sfRight = new StringFormat())
            using (StringFormat sfCenter = new StringFormat())
            {
                sfRight.Alignment = StringAlignment.Far;
                sfRight.LineAlignment = StringAlignment.Far;

                sfCenter.Alignment = StringAlignment.Center;
                sfCenter.LineAlignment = StringAlignment.Center;

                // helper local pra não repetir linhas
                Action<float> add = h => y += h;

                if (_paginaAtual == 1)
                {
                    UteisForms.ArquivoLog(ArquivoMensagem, "pdImprimeComanda() - Cabecalho pagina 1");

                    e.Graphics.DrawString("MESA.....: " + rmContaMesa.nome_mesa, fontSmall, Brushes.Black, left + 4, y);
                    add(15);

                    e.Graphics.DrawString("CONTA.......: " + rmContaMesa.conta_mesa_id.ToString().PadLeft(7, '0'), fontRegular2, Brushes.Black, left + 4, y);
                    add(15);

                    e.Graphics.DrawString("GARÇON......: " + rmContaMesa.vendedor_id + "-" + rmContaMesa.nome_vendedor, fontRegular2, Brushes.Black, left + 4, y);
                    add(15);

                    e.Graphics.DrawString("Data........: " + UteisForms.DataServidor().ToString(), fontRegular2, Brushes.Black, left + 4, y);
                    add(15);

                    e.Graphics.DrawString(new string('-', 47), fontRegular2, Brushes.Black, left + 4, y);
                    add(15);

                    e.Graphics.DrawString("***** COMANDA *****", fontSmall, Brushes.Black, left + 4, y);
                    add(15);

                    e.Graphics.DrawString(new string('-', 47), fontRegular2, Brushes.Black, left + 4, y);
                    add(15);
                }
                else
                {
                    y += 30;
                }

                // calcula quantas linhas cabem na página (pra não estourar a área útil)
                int maxLines = (int)(e.MarginBounds.Height / fontRegular2.GetHeight(e.Graphics));
                int usedLines = 0;

                // Stops when every item is drawn or the page's line budget is used up. The next
                // PrintPage call continues from _printIndex.
                while (_printIndex < _listaImpressao.Count && usedLines < maxLines)
                {
                    ListaImpressaoComanda item = _listaImpressao[_printIndex];

                    var nome = item.nome_cardapio ?? "";
                    var qtd = item.quantidade;
                    var obs = item.observacao ?? "";
                    var lugar = item.lugar ?? "";

                    // 1) nome do produto (normalizado)
                    nome = nome.Replace("\r\n", "\n").Replace("\r", "\n");

                    // The name is split only at explicit line breaks, after CR and CRLF are
                    // normalised to LF, so long lines are not wrapped here. The first line gets
                    // the quantity in 0.### form: 2 prints "2x" and 1.5 prints "1.5x" in a
                    // dot-decimal culture.
                    string[] linhasNome = nome.Split('\n');

                    float xProduto = left + 4;
                    float xQte = left + 4;

                    for (int i = 0; i < linhasNome.Length; i++)
                    {
                        if (usedLines >= maxLines) break;

                        if (i == 0)
                        {
                            // 1ª linha → quantidade + nome
                            e.Graphics.DrawString($"{qtd:0.###}x {linhasNome[i]}", fontRegular, Brushes.Black, xProduto, y);
                        }
                        else
                        {
                            // demais linhas → só o nome
                            e.Graphics.DrawString(linhasNome[i], fontRegular, Brushes.Black, xQte, y);
                        }

                        y += 15f;
                        usedLines++;
                    }

                    // 2) LOCAL (se existir)
                    if (!string.IsNullOrWhiteSpace(lugar))
                    {
                        e.Graphics.DrawString("Local.....: " + lugar, fontRegular2, Brushes.Black, left + 4, y);
                        add(15);
                        usedLines++;
                    }

                    // 3) OBSERVAÇÕES
                    var linhas = QuebrarEmLinhas(obs, 38);
                    foreach (var l in linhas)
                    {
                        if (usedLines >= maxLines) break;

                        e.Graphics.DrawString(l, fontSmall, Brushes.Black, left + 4, y);
                        add(15);
                        usedLines++;
                    }

                    // separador por item
                    if (usedLines < maxLines)
                    {
                        e.Graphics.DrawString(new string('-', 47), fontRegular2, Brushes.Black, left + 4, y);
                        add(15);
                        usedLines++;
                    }

                    _printIndex++;
                }

                // Another page is requested only while unprinted items remain.
                e.HasMorePages = (_printIndex < _listaImpressao.Count);
                UteisForms.ArquivoLog(ArquivoMensagem, $"pdImprimeComanda() - pagina={_paginaAtual} index={_printIndex}/{ListaImpressao.Count} hasMore={e.HasMorePages}");
            }
        }

        /// <summary>
        /// Trims the text and yields consecutive pieces of at most max characters. Null, empty or
        /// whitespace-only input yields nothing. With max 38, a 90-character text yields pieces of
        /// 38, 38 and 14. As an iterator, it runs only as the caller enumerates it.
        /// </summary>
        private static IEnumerable<string> QuebrarEmLinhas(string texto, int max)
        {
            if (string.IsNullOrEmpty(texto)) yield break;

            texto = texto.Trim();
            for (int i = 0; i < texto.Length; i += max)
            {
                int len = Math.Min(max, texto.Length - i);
                yield return texto.Substring(i, len);
            }
        }

        private void pdImprimeComandaANTOGO(object sender, PrintPageEventArgs e)
        {
            float formHeight = 0;
            float newHeight = 0;
            int vezes = 0;

            float left = 5;
            Pen p = new Pen(Color.Black, 1);
            Font fonteSmall = null;
            Font fonteRegular2 = null;
            Font fonteBold = new Font("Consolas", 9, FontStyle.Bold);
            Font fonteLarge = new Font("Consolas", 13, FontStyle.Bold);
            fonteSmall = new Font("Consolas", 12, FontStyle.Bold);
            Font fonteTiny = new Font("Consolas", 8);
            fonteRegular2 = new Font("Consolas", 9);

            StringFormat right = new StringFormat();
            right.Alignment = StringAlignment.Far;
            right.LineAlignment = StringAlignment.Far;
            StringFormat center = new StringFormat();
            center.Alignment = StringAlignment.Center;
            center.LineAlignment = StringAlignment.Center;

            UteisForms.ArquivoLog(ArquivoMensagem, "pdImprimeComanda() - <<TRY>> - 1");
            vezes = 0;
            PaginaAtual++;
            if (PaginaAtual == 1)
            {
                newHeight = 15;
                e.Graphics.DrawString("MESA.....: " + rmContaMesa.nome_mesa, fonteSmall, Brushes.Black, left + 4, newHeight);
                newHeight += 15;
                vezes++;
                e.Graphics.DrawString("CONTA.......: " + rmContaMesa.conta_mesa_id.ToString().PadLeft(7, '0'), fonteRegular2, Brushes.Black, left + 4, newHeight);
                newHeight += 15;
                vezes++;
                e.Graphics.DrawString("GARÇON......: " + rmContaMesa.vendedor_id + "-" + rmContaMesa.nome_vendedor, fonteRegular2, Brushes.Black, left + 4, newHeight);
                newHeight += 15;
                vezes++;
                e.Graphics.DrawString("Data........: " + UteisForms.DataServidor().ToString(), fonteRegular2, Brushes.Black, left + 4, newHeight);
                newHeight += 15;
                vezes++;
                e.Graphics.DrawString(new string('-', 47), fonteRegular2, Brushes.Black, left + 4, newHeight);
                newHeight += 15;
                vezes++;
                e.Graphics.DrawString("***** COMANDA ***** ", fonteSmall, Brushes.Black, left + 4, newHeight);
                newHeight += 15;
                vezes++;
                e.Graphics.DrawString(new string('-', 47), fonteRegular2, Brushes.Black, left + 4, newHeight);
                newHeight += 15;
                vezes++;
            }
            else
            {
                vezes++;
            }
            UteisForms.ArquivoLog(ArquivoMensagem, "pdImprimeComanda() - <<TRY>> - 2");
            formHeight = Convert.ToInt32(e.MarginBounds.Height / fonteRegular2.GetHeight(e.Graphics));

            if (PaginaAtual > 1)
            {
                newHeight = (newHeight + 30);
            }
            UteisForms.ArquivoLog(ArquivoMensagem, "pdImprimeComanda() - <<TRY>> - 3");
            int Registro = 0;
            foreach (ListaImpressaoComanda rm in ListaImpressao)
            {
                string nome_cardapio = rm.nome_cardapio;
                decimal quantidade = rm.quantidade;
                string observacao = rm.observacao;
                string _lugar = rm.lugar;

                if (_lugar != "")
                {
                    e.Graphics.DrawString(_lugar, fonteSmall, Brushes.Black, left + 4, newHeight);
                    newHeight += 15;
                    vezes++;
                }
                UteisForms.ArquivoLog(ArquivoMensagem, "pdImprimeComanda() - <<TRY>> - 4");

                List<string> Quebrado = UteisForms.QuebraAutomaticaDeLinha(28, nome_cardapio);
                if (Quebrado.Count > 0)
                {
                    foreach (string quebra in Quebrado)
                    {
                        e.Graphics.DrawString(quebra, fonteSmall, Brushes.Black, left + 4, newHeight);
                        newHeight += 15;
                        vezes++;
                    }
                    newHeight += 15;
                    vezes++;
                }
                e.Graphics.DrawString("Quantidade :" + quantidade.ToString("###,##0.00"), fonteSmall, Brushes.Black, left + 4, newHeight);
                newHeight += 15;
                vezes++;
                UteisForms.ArquivoLog(ArquivoMensagem, "pdImprimeComanda() - <<TRY>> - 5");

                if (observacao != "")
                {
                    e.Graphics.DrawString("--------- OBSERVACOES --------- :", fonteRegular2, Brushes.Black, left + 4, newHeight);
                    newHeight += 15;
                    vezes++;

                    foreach (string quebra in UteisForms.QuebraAutomaticaDeLinha(28, observacao)) //QUEBRA DE LINHA PARA A COMANDA
                    {
                        e.Graphics.DrawString(quebra, fonteSmall, Brushes.Black, left + 4, newHeight);
                        newHeight += 15;
                        vezes++;
                    }
                    newHeight += 15;
                    vezes++;
                }

                e.Graphics.DrawString(new string('=', 47), fonteRegular2, Brushes.Black, left + 4, newHeight);
                newHeight += 15;
                vezes++;
                Registro++;
            }

            UteisForms.ArquivoLog(ArquivoMensagem, "pdImprimeComanda() - <<TRY>> - 6");
            if (vezes + 2 > formHeight)
            {
                e.HasMorePages = true;
            }
            else
            {
                if (NovaImpressao == 0)
                {
                    e.HasMorePages = false;
                }
            }

            UteisForms.ArquivoLog(ArquivoMensagem, "pdImprimeComanda() - <<TRY>> - 7");

        }
        #endregion
        /// <summary>
        /// Prints the customer receipt through a PrintDocument. The split count and couvert values
        /// go into fields because pdImpressaoConta reads them during Print. The account is found by
        /// id when IdContaMesa &gt; 0, otherwise by table name and status. The person, items and
        /// payments are then loaded, and the paging counters are reset so the job starts at page 1
        /// and item 0.
        /// </summary>
        public void ImprimeConta(int IdContaMesa, string mesa, string status, int _QteDividirConta , bool _AlterouConvert, decimal _ValorCouvert)
        {
            try
            {
                QteDividirConta = _QteDividirConta;
                AlterouCouvert = _AlterouConvert;
                ValorCouvert = _ValorCouvert;
                if (IdContaMesa > 0)
                {
                    rmContaMesa = LocalizarRegistroContaMesa(IdContaMesa.ToString(), 1, status);
                }
                else
                {
                    rmContaMesa = LocalizarRegistroContaMesa(mesa, 0, status);
                }

                // Every receipt reads rmPessoa, for the client line of a table or the address
                // block of a delivery.
                rmPessoa = LocalizaPessoa(rmContaMesa.pessoa_id);

                // DADOS DOS ITENS DE NOTAS A SEREM IMPRESSOS
                DadosItens(rmContaMesa.conta_mesa_id);
                DadosPagamento(rmContaMesa.conta_mesa_id);


                UltimoItem = 0;
                PaginaAtual = 0;
                NovaImpressao = 0;
                registro_atual = 0;
                // A new document is created for each call with only the PrintPage handler
                // attached. The counter resets above do the work a BeginPrint handler does for
                // slips. Without a configured default printer, the system default is used.
                oPrintDocument = new System.Drawing.Printing.PrintDocument();
                oPrintDocument.PrintPage += new PrintPageEventHandler(this.pdImpressaoConta);
                if (ConfigFrenteCaixa.ImpressoraPadrao != "")
                {
                    oPrintDocument.PrinterSettings.PrinterName = ConfigFrenteCaixa.ImpressoraPadrao;
                }
                oPrintDocument.Print();
                oPrintDocument.Dispose();
            }
            catch (Exception erro)
            {
                throw erro;
            }

        }

        /// <summary>
        /// Loads data the same way as ImprimeConta, but ImprimirContaEscPos builds the receipt as
        /// ESC/POS bytes and sends it to the configured default printer, so no paging counters are
        /// involved.
        /// </summary>
        public void ImprimeContaESCPOS(int IdContaMesa, string mesa, string status, int _QteDividirConta, bool _AlterouConvert, decimal _ValorCouvert)
        {
            try
            {
                QteDividirConta = _QteDividirConta;
                AlterouCouvert = _AlterouConvert;
                ValorCouvert = _ValorCouvert;
                if (IdContaMesa > 0)
                {
                    rmContaMesa = LocalizarRegistroContaMesa(IdContaMesa.ToString(), 1, status);
                }
                else
                {
                    rmContaMesa = LocalizarRegistroContaMesa(mesa, 0, status);
                }

                rmPessoa = LocalizaPessoa(rmContaMesa.pessoa_id);

                // DADOS DOS ITENS DE NOTAS A SEREM IMPRESSOS
                DadosItens(rmContaMesa.conta_mesa_id);
                DadosPagamento(rmContaMesa.conta_mesa_id);

                ImprimirContaEscPos(ConfigFrenteCaixa.ImpressoraPadrao);

            }
            catch (Exception erro)
            {
                throw erro;
            }

        }

        private void pdImpressaoConta(object sender, PrintPageEventArgs e)
        {
            decimal ValorAdiantamento = 0;
            // The advance total is queried from the database on every page, because this handler
            // runs once per page.
            ValorAdiantamento = CalculaAdiantamento(rmContaMesa.conta_mesa_id);


            float formHeight = 0;
            float newHeight = 0;
            int Reg = 0;
            float left = 5;
            Pen p = new Pen(Color.Black, 1);
            Font fonteRegular = null;
            Font fonteLarge = null;
            Font fonteSmall = null;
            fonteRegular = new Font("Consolas", 9, FontStyle.Bold);
            Font fonteBold = new Font("Consolas", 9, FontStyle.Bold);
            fonteLarge = new Font("Consolas", 13, FontStyle.Bold);
            fonteSmall = new Font("Consolas", 12, FontStyle.Bold);
            Font fonteLargeRegular = new Font("Consolas", 8);
            Font fonteTiny = new Font("Consolas", 8);


            StringFormat right = new StringFormat();
            right.Alignment = StringAlignment.Far;
            StringFormat center = new StringFormat();
            center.Alignment = StringAlignment.Center;
            center.LineAlignment = StringAlignment.Center;

            // Default couvert from the configuration. When charged per person it is the configured
            // value times the number of people, with 0 people counted as 1: 10.00 × 4 = 40.00, or
            // 10.00 when quantidade_pessoas is 0. It is printed only when the caller passed
            // ValorCouvert above zero.
            decimal AuxCouvert = 0;
            if (Convert.ToDecimal(ConfiguracaoSistema.valor_couvert) > 0)
            { // se tem couvert. ....
                if (ConfiguracaoSistema.cobrar_couvert_por_pessoa == "S")
                {
                    int TotalPessoas = 1;
                    if (rmContaMesa.quantidade_pessoas > 0)
                    {
                        TotalPessoas = rmContaMesa.quantidade_pessoas;
                    }

                    AuxCouvert = (Convert.ToDecimal(ConfiguracaoSistema.valor_couvert) * TotalPessoas);

                }
                else
                {
                    AuxCouvert = Convert.ToDecimal(ConfiguracaoSistema.valor_couvert);
                }
            }

            Reg = 0;
            // PaginaAtual persists between PrintPage calls, and ImprimeConta resets it before each
            // job.
            PaginaAtual++;

            #region rmContaMesa

            if (PaginaAtual == 1)
            {
                e.Graphics.DrawString("***NÃO É VALIDO COMO DOCUMENTO FISCAL****", fonteTiny, Brushes.Black, left + 4, newHeight);
                newHeight += 15;
                Reg++;

                // Accounts with tipo_mesa "D" get this delivery banner, the client address block
                // below, and the delivery fee in place of the service tax in the totals.
                if (rmContaMesa.tipo_mesa == "D")
                {
                    e.Graphics.DrawString("*** NOTA DE ENTREGA ****", fonteSmall, Brushes.Black, left + 4, newHeight);
                    newHeight += 15;
                    Reg++;
                }

                e.Graphics.DrawString(UteisEmpresa.NomeEmpresa, fonteSmall, Brushes.Black, left + 4, newHeight);
                newHeight += 15;
                Reg++;
                e.Graphics.DrawString(new string('-', 47), fonteTiny, Brushes.Black, left + 4, newHeight);
                newHeight += 15;
                Reg++;
                // Substring(0, 10) and Substring(0, 8) keep the date and time parts of the server
                // values' default text. This relies on formats such as dd/MM/yyyy and HH:mm:ss.
                e.Graphics.DrawString("IMPRESSÃO......: " + UteisForms.DataServidor().ToString().Substring(0, 10) + "/" + UteisForms.HoraServidor().ToString().Substring(0, 8), fonteTiny, Brushes.Black, left + 4, newHeight);
                newHeight += 15;
                Reg++;

                // With an open shift (Turno not null), the movement date, shift and operator come
                // from the front-desk configuration. Otherwise the server date is printed as the
                // movement date.
                if (ConfigFrenteCaixa.Turno != null)
                {
                    e.Graphics.DrawString("DATA MOVIMENTO :" + UteisForms.formataData(ConfigFrenteCaixa.DataMovimento.ToString()), fonteTiny, Brushes.Black, left + 4, newHeight);
                    newHeight += 15;
                    Reg++;
                    e.Graphics.DrawString("TURNO......... : " + ConfigFrenteCaixa.Turno, fonteTiny, Brushes.Black, left + 4, newHeight);
                    newHeight += 15;
                    Reg++;
                    e.Graphics.DrawString("OPERADOR..... .: " + ConfigFrenteCaixa.IdOperador.ToString() + " - " + ConfigFrenteCaixa.NomeOperador.ToString(), fonteTiny, Brushes.Black, left + 4, newHeight);
                    newHeight += 15;
                    Reg++;
                }
                else
                {
                    e.Graphics.DrawString("DATA MOVIMENTO :" + UteisForms.formataData(UteisForms.DataServidor().ToString()), fonteTiny, Brushes.Black, left + 4, newHeight);
                    newHeight += 15;
                    Reg++;
                }

                e.Graphics.DrawString("CONTA ....... .: " + rmContaMesa.conta_mesa_id.ToString(), fonteTiny, Brushes.Black, left + 4, newHeight);
                newHeight += 15;
                Reg++;
                e.Graphics.DrawString("MESA. ....... .: " + rmContaMesa.nome_mesa.ToString(), fonteTiny, Brushes.Black, left + 4, newHeight);
                newHeight += 15;
                Reg++;
                string pessoa = "";

                // Time at the table is the current server time minus the account's creation time,
                // both rebuilt from HH:mm:ss text. Opened at 19:30:00 and printed at 21:05:10
                // gives 01:35:10. Only times of day are compared; the dates are not used.
                string Qtehora = UteisForms.HoraServidor().ToString().Substring(0, 8);
                string qteHoraIni = Convert.ToDateTime(rmContaMesa.data_cadastro).ToLongTimeString();
                TimeSpan HoraIni = new TimeSpan(Convert.ToInt32(qteHoraIni.Substring(0, 2)), Convert.ToInt32(qteHoraIni.Substring(3, 2)), Convert.ToInt32(qteHoraIni.Substring(6, 2)));
                TimeSpan HoraFim = new TimeSpan(Convert.ToInt32(Qtehora.Substring(0, 2)), Convert.ToInt32(Qtehora.Substring(3, 2)), Convert.ToInt32(Qtehora.Substring(6, 2)));
                TimeSpan Tempo = HoraFim - HoraIni;
                e.Graphics.DrawString("Tempo Permanencia: " + Tempo.ToString(), fonteTiny, Brushes.Black, left + 4, newHeight);
                newHeight += 15;
                Reg++;
                if (rmContaMesa.tipo_mesa == "D")
                {

                    pessoa = rmPessoa.pessoa_id.ToString() + " - " + rmPessoa.nome_pessoa;
                    e.Graphics.DrawString("CLIENTE ....... .: " + pessoa, fonteTiny, Brushes.Black, left + 4, newHeight);
                    newHeight += 15;
                    Reg++;

                    e.Graphics.DrawString("ENDEREÇO : " + rmPessoa.EnderecoPessoa.logradouro + " " + rmPessoa.EnderecoPessoa.numero, fonteTiny, Brushes.Black, left + 4, newHeight);
                    newHeight += 15;
                    Reg++;

                    e.Graphics.DrawString("Bairro : " + rmPessoa.EnderecoPessoa.bairro, fonteTiny, Brushes.Black, left + 4, newHeight);
                    newHeight += 15;
                    Reg++;
                    if (rmPessoa.EnderecoPessoa.complemento.Trim() != "")
                    {
                        string comp1 = "";
                        string comp2 = "";
                        // A complement over 25 characters takes two lines: a 40-character
                        // complement prints 25 characters after the label and the remaining 15 on
                        // the next line. The reference below follows the same rule.
                        if (rmPessoa.EnderecoPessoa.complemento.Length > 25)
                        {
                            comp1 = rmPessoa.EnderecoPessoa.complemento.Substring(0, 25);
                            comp2 = rmPessoa.EnderecoPessoa.complemento.Substring(25, rmPessoa.EnderecoPessoa.complemento.Length - 25);
                        }
                        else
                        {
                            comp1 = rmPessoa.EnderecoPessoa.complemento;
                        }

                        e.Graphics.DrawString("Complem. : " + comp1, fonteTiny, Brushes.Black, left + 4, newHeight);
                        newHeight += 15;
                        Reg++;

                        if (comp2 != "")
                        {
                            e.Graphics.DrawString(comp2, fonteTiny, Brushes.Black, left + 4, newHeight);
                            newHeight += 15;
                            Reg++;
                        }
                    }

                    if (rmPessoa.EnderecoPessoa.referencia.Trim() != "")
                    {
                        string comp3 = "";
                        string comp4 = "";
                        if (rmPessoa.EnderecoPessoa.referencia.Length > 25)
                        {
                            comp3 = rmPessoa.EnderecoPessoa.referencia.Substring(0, 25);
                            comp4 = rmPessoa.EnderecoPessoa.referencia.Substring(25, rmPessoa.EnderecoPessoa.referencia.Length - 25);
                        }
                        else
                        {
                            comp3 = rmPessoa.EnderecoPessoa.referencia;
                        }

                        e.Graphics.DrawString("Referencia : " + comp3, fonteTiny, Brushes.Black, left + 4, newHeight);
                        newHeight += 15;
                        Reg++;

                        if (comp4 != "")
                        {
                            e.Graphics.DrawString(comp4, fonteTiny, Brushes.Black, left + 4, newHeight);
                            newHeight += 15;
                            Reg++;
                        }
                    }

                    if (rmPessoa.ContatoPessoa.telefone_celular.Trim() != "")
                    {
                        e.Graphics.DrawString("TELEFONE : " + rmPessoa.ContatoPessoa.telefone_celular, fonteTiny, Brushes.Black, left + 4, newHeight);
                        newHeight += 15;
                        Reg++;
                    }
                }
                else
                {
                    // MESA
                    if (rmPessoa.pessoa_id > 0)
                    {
                        pessoa = rmPessoa.pessoa_id.ToString() + " - " + rmPessoa.nome_pessoa;
                        e.Graphics.DrawString("CLIENTE ....... .: " + pessoa, fonteTiny, Brushes.Black, left + 4, newHeight);
                        newHeight += 15;
                        Reg++;
                    }
                    e.Graphics.DrawString("GARÇON....... .: " + rmContaMesa.vendedor_id.ToString() + " - " + rmContaMesa.nome_vendedor.ToString(), fonteTiny, Brushes.Black, left + 4, newHeight);
                    newHeight += 15;
                    Reg++;
                }

                // Reg goes up once more without drawing anything, reserving an extra line in the
                // page budget.
                Reg++;
                e.Graphics.DrawString(new string('-', 47), fonteTiny, Brushes.Black, left + 4, newHeight);
                newHeight += 15;
                Reg++;

                // Column titles sit at fixed x offsets. Qte, Pr.Un and Total are right-aligned at
                // their x, and the item values below use offsets 190, 240 and 300.
                e.Graphics.DrawString("Cod", fonteBold, Brushes.Black, left + 4, newHeight);
                e.Graphics.DrawString("Descrição", fonteBold, Brushes.Black, left + 60, newHeight);


                e.Graphics.DrawString("Qte", fonteBold, Brushes.Black, left + 190, newHeight, right);
                e.Graphics.DrawString("Pr.Un", fonteBold, Brushes.Black, left + 260, newHeight, right);
                e.Graphics.DrawString("Total", fonteBold, Brushes.Black, left + 300, newHeight, right);
                newHeight += 15;
                Reg++;
                e.Graphics.DrawString(new string('-', 47), fonteTiny, Brushes.Black, left + 4, newHeight);
                newHeight += 15;
                Reg++;
            }
            else
            {
                // Continuation pages count one line before the items. Their y position starts 30
                // units down, set just below.
                Reg++;
            }

            #endregion

            // formHeight is how many lines of the 8-point font fit in the margin area, rounded by
            // Convert.ToInt32. For example, 900 / 13 gives 69. Reg counts the lines already used
            // on this page, header included.
            formHeight = Convert.ToInt32(e.MarginBounds.Height / fonteTiny.GetHeight(e.Graphics));
            // SE FOR POSTERIOR A PAGINA 1 DESLOCA A POSIÇÃO INICIAL
            if (PaginaAtual > 1)
            {
                newHeight = (newHeight + 30);
            }
            int contaLinha = 0;

            // Continues from registro_atual, which survives between pages, so each item row is
            // drawn on exactly one page. Names are cut to 20 characters for the description
            // column.
            for (; Reg < formHeight && LeitorItens.Rows.Count > registro_atual; contaLinha++)
            {
                int produto_id = Convert.ToInt32(LeitorItens.Rows[registro_atual]["produto_id"].ToString());
                string nome_produto = LeitorItens.Rows[registro_atual]["nome_produto"].ToString();
                decimal quantidade = Convert.ToDecimal(LeitorItens.Rows[registro_atual]["quantidade"].ToString());
                decimal preco_venda = Convert.ToDecimal(LeitorItens.Rows[registro_atual]["preco_venda"].ToString());
                decimal valor_total = Convert.ToDecimal(LeitorItens.Rows[registro_atual]["valor_total"].ToString());
                decimal valor_desconto = Convert.ToDecimal(LeitorItens.Rows[registro_atual]["valor_desconto"].ToString());
                string observacoes = LeitorItens.Rows[registro_atual]["observacoes"].ToString();

                e.Graphics.DrawString(produto_id.ToString(), fonteTiny, Brushes.Black, left + 0, newHeight);
                if (nome_produto.Length > 20)
                {
                    nome_produto = nome_produto.Substring(0, 20);
                }
                e.Graphics.DrawString(nome_produto, fonteTiny, Brushes.Black, left + 20, newHeight);
                // Values use the ###,##0.00 format: 1234.5 prints as 1,234.50 in a culture with
                // comma grouping and a dot decimal.
                e.Graphics.DrawString(Convert.ToDouble(quantidade).ToString("###,##0.00"), fonteTiny, Brushes.Black, left + 190, newHeight, right);  //quantidade
                e.Graphics.DrawString(Convert.ToDouble(preco_venda).ToString("###,##0.00"), fonteTiny, Brushes.Black, left + 240, newHeight, right); //preco
                e.Graphics.DrawString(Convert.ToDouble(valor_total).ToString("###,##0.00"), fonteTiny, Brushes.Black, left + 300, newHeight, right);  //total
                newHeight += 15;
                Reg++; // quebrando em caso de item normal ou misto.

                // For a pizza line with notes, the composition and note text is drawn under the
                // item, with the printed product name and double line breaks removed and the rest
                // wrapped at 28. Each line costs one Reg. The name is upper-cased before the test,
                // so any case of "pizza" qualifies.
                if (observacoes != "" && nome_produto.ToUpper().Contains("PIZZA"))
                {
                    List<string> Quebrado = UteisForms.QuebraAutomaticaDeLinha(28, observacoes.Replace(nome_produto, "").Replace("\n\n", ""));
                    if (Quebrado != null && Quebrado.Count > 0)
                    {
                        foreach (string quebra in Quebrado)
                        {
                            if (quebra.Length > 0)
                            {
                                newHeight += 15;
                                Reg++;
                                e.Graphics.DrawString(quebra, fonteTiny, Brushes.Black, left + 4, newHeight);
                            }
                        }

                    }
                }

                UltimoItem++;
                registro_atual++;
            }
            // Another page is requested when fewer than two lines remain, even if every item is
            // already drawn; the next call then finds no items left and prints only the totals.
            // With formHeight 69 and Reg 68, 68 + 2 = 70 > 69, so the totals move to the next
            // page.
            if (Reg + 2 > formHeight)
            {
                e.HasMorePages = true;
            }
            else
            {
                if (NovaImpressao == 0)
                {
                    // Reset so a later print on this instance starts again from the first item.
                    registro_atual = 0;
                    decimal TOTAL = 0, TAXASERVICO = 0;
                    TOTAL = (rmContaMesa.subtotal);
                    TAXASERVICO = (rmContaMesa.valor_taxa_servico);

                    // SE A CONTA NÃO ESTIVER FECHADA CALCULA A TAXA, se não traz o valor que já foi calculado e gravado no BD
                    if (rmContaMesa.conta_mesa_status != "F")
                    {
                        // A table account's tax is a percentage of the subtotal: 120.00 × 10 / 100
                        // = 12.00. A delivery account uses its stored delivery fee instead.
                        if (rmContaMesa.tipo_mesa == "D")
                        {
                            TAXASERVICO = (rmContaMesa.taxa_entrega);
                        }
                        else
                        {
                            TAXASERVICO = ((TOTAL * ConfiguracaoSistema.TaxaServico) / 100);
                        }
                    }


                    e.Graphics.DrawString(new string('-', 47), fonteTiny, Brushes.Black, left + 4, newHeight);
                    newHeight += 15;
                    Reg++;

                    e.Graphics.DrawString("SUB-TOTAL : ", fonteBold, Brushes.Black, left + 4, newHeight);
                    e.Graphics.DrawString((TOTAL).ToString("###,##0.00"), fonteBold, Brushes.Black, left + 190, newHeight, right);
                    newHeight += 15;
                    Reg++;

                    if (rmContaMesa.tipo_mesa == "D")
                    {
                        e.Graphics.DrawString("Tx Entrega: ", fonteBold, Brushes.Black, left + 4, newHeight);
                        e.Graphics.DrawString((TAXASERVICO).ToString("###,##0.00"), fonteBold, Brushes.Black, left + 190, newHeight, right);
                        newHeight += 15;
                        Reg++;
                    }
                    else {
                        e.Graphics.DrawString("Tx Serv.  : ", fonteBold, Brushes.Black, left + 4, newHeight);
                        e.Graphics.DrawString((TAXASERVICO).ToString("###,##0.00"), fonteBold, Brushes.Black, left + 190, newHeight, right);
                        newHeight += 15;
                        Reg++;

                        // The couvert lines appear only when the caller passed ValorCouvert > 0.
                        // They show the configured AuxCouvert, or ValorCouvert itself when
                        // AlterouCouvert is set. The couvert is then added into TAXASERVICO so the
                        // TOTAL line includes it: 120.00 + 12.00 + 40.00 = 172.00.
                        if (ValorCouvert > 0)
                        { // se for maior que zero imprimi couvert
                            e.Graphics.DrawString("----------- ", fonteBold, Brushes.Black, left + 100, newHeight);
                            newHeight += 15;
                            Reg++;
                            decimal Parcial = TOTAL + TAXASERVICO;
                            e.Graphics.DrawString((Parcial).ToString("###,##0.00"), fonteBold, Brushes.Black, left + 190, newHeight, right);
                            newHeight += 15;
                            Reg++;

                            if (AlterouCouvert)
                            {
                                AuxCouvert = ValorCouvert;
                            }
                            e.Graphics.DrawString("Couvert  : ", fonteBold, Brushes.Black, left + 4, newHeight);
                            e.Graphics.DrawString((AuxCouvert).ToString("###,##0.00"), fonteBold, Brushes.Black, left + 190, newHeight, right);
                            newHeight += 15;
                            Reg++;

                            TAXASERVICO = TAXASERVICO + AuxCouvert;

                        }
                    }
                    e.Graphics.DrawString("TOTAL R$: ", fonteBold, Brushes.Black, left + 4, newHeight);
                    e.Graphics.DrawString((TOTAL + TAXASERVICO).ToString("###,##0.00"), fonteBold, Brushes.Black, left + 190, newHeight, right);
                    newHeight += 15;
                    Reg++;

                    decimal TotalFormatado = 0;


                    TotalFormatado = (TOTAL + TAXASERVICO);

                    // An advance is subtracted to show the remaining amount, for example 172.00 −
                    // 50.00 = 122.00. The per-person split below uses this remainder.
                    if (ValorAdiantamento > 0)
                    {
                        TotalFormatado = TotalFormatado - ValorAdiantamento;
                        e.Graphics.DrawString("ADIANTAMENTO R$: ", fonteBold, Brushes.Black, left + 4, newHeight);
                        e.Graphics.DrawString((ValorAdiantamento).ToString("###,##0.00"), fonteBold, Brushes.Black, left + 190, newHeight, right);
                        newHeight += 15;
                        Reg++;

                        e.Graphics.DrawString("VL. RESTANTE R$: ", fonteBold, Brushes.Black, left + 4, newHeight);
                        e.Graphics.DrawString((TotalFormatado).ToString("###,##0.00"), fonteBold, Brushes.Black, left + 190, newHeight, right);
                        newHeight += 15;
                        Reg++;
                    }
                    e.Graphics.DrawString(new string('-', 47), fonteTiny, Brushes.Black, left + 4, newHeight);
                    newHeight += 15;
                    Reg++;

                    // Divides the remaining total among QteDividirConta people: 122.00 / 4 =
                    // 30.50. With 1 or fewer no split line is printed.
                    if (QteDividirConta > 1)
                    {
                        decimal rateio = TotalFormatado / QteDividirConta;
                        e.Graphics.DrawString("TOTAL p/ Pessoa R$:", fonteBold, Brushes.Black, left + 4, newHeight);
                        e.Graphics.DrawString((rateio).ToString("###,##0.00"), fonteBold, Brushes.Black, left + 190, newHeight, right);
                        newHeight += 15;
                        Reg++;
                    }

                    // Each payment prints its net value, since valor already has the change
                    // removed. The change amounts are summed into a single Troco line: payments
                    // with 0.00 and 7.50 change print a troco of 7.50.
                    if (LeitorPagamentos.Rows.Count > 0)
                    {
                        e.Graphics.DrawString(new string('-', 47), fonteTiny, Brushes.Black, left + 4, newHeight);
                        newHeight += 15;
                        Reg++;
                        e.Graphics.DrawString("*****  FORMA DE PAGAMENTO  *****", fonteBold, Brushes.Black, left + 4, newHeight);
                        newHeight += 15;
                        Reg++;
                        int contaLinha2 = 0;
                        decimal _ValorTroco = 0;
                        for (; LeitorPagamentos.Rows.Count > contaLinha2; contaLinha2++)
                        {
                            _ValorTroco = _ValorTroco + Convert.ToDecimal(LeitorPagamentos.Rows[contaLinha2]["troco"]);
                            string desc = LeitorPagamentos.Rows[contaLinha2]["nome_forma_pagamento"].ToString();

                            decimal total = Convert.ToDecimal(LeitorPagamentos.Rows[contaLinha2]["valor"].ToString());
                            e.Graphics.DrawString(desc.PadRight(25, ' ') + "   " + total.ToString("###,##0.00"), fonteBold, Brushes.Black, left + 4, newHeight);
                            newHeight += 15;
                            Reg++;
                        }
                        if (_ValorTroco > 0)
                        {
                            e.Graphics.DrawString("Troco R$ : " + _ValorTroco.ToString("###,##0.00"), fonteBold, Brushes.Black, left + 4, newHeight);
                            newHeight += 15;
                            Reg++;

                        }
                    }
                    e.Graphics.DrawString("NÃO É VALIDO COMO DOCUMENTO FISCAL", fonteTiny, Brushes.Black, left + 4, newHeight);
                    newHeight += 15;
                    Reg++;
                    // Clearing HasMorePages ends the job after the totals.
                    e.HasMorePages = false;
                    UltimoItem = 0;
                }
            }
        }

        #region ESCPOS

        /// <summary>
        /// Builds the whole receipt as one 48-character ESC/POS document and sends it at once, so
        /// unlike pdImpressaoConta there is no paging or line budget. rmContaMesa, rmPessoa,
        /// LeitorItens and LeitorPagamentos must be loaded first, as ImprimeContaESCPOS does. The
        /// couvert, advance and split rules match the PrintDocument version.
        /// </summary>
        public void ImprimirContaEscPos(string portaImpressora)
        {
            decimal ValorAdiantamento = 0;
            ValorAdiantamento = CalculaAdiantamento(rmContaMesa.conta_mesa_id);
            decimal AuxCouvert = 0;
            if (Convert.ToDecimal(ConfiguracaoSistema.valor_couvert) > 0)
            { // se tem couvert. ....
                if (ConfiguracaoSistema.cobrar_couvert_por_pessoa == "S")
                {
                    int TotalPessoas = 1;
                    if (rmContaMesa.quantidade_pessoas > 0)
                    {
                        TotalPessoas = rmContaMesa.quantidade_pessoas;
                    }

                    AuxCouvert = (Convert.ToDecimal(ConfiguracaoSistema.valor_couvert) * TotalPessoas);

                }
                else
                {
                    AuxCouvert = Convert.ToDecimal(ConfiguracaoSistema.valor_couvert);
                }
            }

            var p = new EscPosBuilder().Init().SetLineWidth(48);

            // Cabeçalho
            p.AddLine(new EscPosLine("*** NAO E VALIDO COMO DOCUMENTO FISCAL ***", EscAlign.Center, EscFontSize.Normal, EscFontStyle.Normal));
            // Delivery accounts ("D") get this banner, the address block and the delivery fee in
            // the totals, as on the PrintDocument receipt.
            if (rmContaMesa.tipo_mesa == "D")
            {
                p.AddLine(new EscPosLine("*** NOTA DE ENTREGA ***", EscAlign.Center, EscFontSize.Normal, EscFontStyle.Bold));
            }

            p.AddLine(new EscPosLine(UteisEmpresa.NomeEmpresa, EscAlign.Center, EscFontSize.Large, EscFontStyle.Bold));
            p.AddLine(new EscPosLine(new string('-', 48), EscAlign.Left));

            p.AddLine(new EscPosLine("IMPRESSAO..: " + UteisForms.DataServidor().ToString().Substring(0, 10) + " " + UteisForms.HoraServidor().ToString().Substring(0, 8), EscAlign.Left));

            if (ConfigFrenteCaixa.Turno != null)
            {
                p.AddLine(new EscPosLine("DATA MOV...: " + UteisForms.formataData(ConfigFrenteCaixa.DataMovimento.ToString()), EscAlign.Left));
                p.AddLine(new EscPosLine("TURNO......: " + ConfigFrenteCaixa.Turno, EscAlign.Left));
                p.AddLine(new EscPosLine("OPERADOR...: " + ConfigFrenteCaixa.IdOperador + " - " + ConfigFrenteCaixa.NomeOperador, EscAlign.Left));
            }
            else
            {
                p.AddLine(new EscPosLine("DATA MOV...: " + UteisForms.formataData(UteisForms.DataServidor().ToString()), EscAlign.Left));
            }

            p.AddLine(new EscPosLine("CONTA......: " + rmContaMesa.conta_mesa_id, EscAlign.Left));
            p.AddLine(new EscPosLine("MESA.......: " + rmContaMesa.nome_mesa, EscAlign.Left));

            string Qtehora = UteisForms.HoraServidor().ToString().Substring(0, 8);
            string qteHoraIni = Convert.ToDateTime(rmContaMesa.data_cadastro).ToLongTimeString();
            TimeSpan HoraIni = new TimeSpan(Convert.ToInt32(qteHoraIni.Substring(0, 2)), Convert.ToInt32(qteHoraIni.Substring(3, 2)), Convert.ToInt32(qteHoraIni.Substring(6, 2)));
            TimeSpan HoraFim = new TimeSpan(Convert.ToInt32(Qtehora.Substring(0, 2)), Convert.ToInt32(Qtehora.Substring(3, 2)), Convert.ToInt32(Qtehora.Substring(6, 2)));
            TimeSpan Tempo = HoraFim - HoraIni;

            p.AddLine(new EscPosLine("Tempo Permanencia: " + Tempo, EscAlign.Left));

            string pessoa = "";

            if (rmContaMesa.tipo_mesa == "D")
            {
                pessoa = $"{rmPessoa.pessoa_id}" + " - " + rmPessoa.nome_pessoa;
                p.AddLine(new EscPosLine("CLIENTE.....: " + pessoa, EscAlign.Left));
                p.AddLine(new EscPosLine("Endereco: " + rmPessoa.EnderecoPessoa.logradouro + " " + rmPessoa.EnderecoPessoa.numero, EscAlign.Left));
                p.AddLine(new EscPosLine("Bairro..: " + rmPessoa.EnderecoPessoa.bairro, EscAlign.Left));

                if (!string.IsNullOrWhiteSpace(rmPessoa.EnderecoPessoa.complemento))
                {
                    var comp = rmPessoa.EnderecoPessoa.complemento;
                    if (comp.Length > 25)
                    {
                        p.AddLine(new EscPosLine("Compl....: " + comp.Substring(0, 25), EscAlign.Left));
                        p.AddLine(new EscPosLine(comp.Substring(25), EscAlign.Left));
                    }
                    else
                    {
                        p.AddLine(new EscPosLine("Compl....: " + comp, EscAlign.Left));
                    }
                }

                if (!string.IsNullOrWhiteSpace(rmPessoa.EnderecoPessoa.referencia))
                {
                    var refe = rmPessoa.EnderecoPessoa.referencia;
                    if (refe.Length > 25)
                    {
                        p.AddLine(new EscPosLine("Ref......: " + refe.Substring(0, 25), EscAlign.Left));
                        p.AddLine(new EscPosLine(refe.Substring(25), EscAlign.Left));
                    }
                    else
                    {
                        p.AddLine(new EscPosLine("Ref......: " + refe, EscAlign.Left));
                    }
                }

                if (!string.IsNullOrWhiteSpace(rmPessoa.ContatoPessoa.telefone_celular))
                {
                    p.AddLine(new EscPosLine("Telefone.: " + rmPessoa.ContatoPessoa.telefone_celular, EscAlign.Left));
                }
            }
            else
            {
                if (rmPessoa.pessoa_id > 0)
                {
                    pessoa = $"{rmPessoa.pessoa_id}" + " - " + rmPessoa.nome_pessoa;
                    p.AddLine(new EscPosLine("CLIENTE.....: " + pessoa, EscAlign.Left));
                }
                p.AddLine(new EscPosLine("GARCON.....: " + $"{rmContaMesa.vendedor_id}" + " - " + rmContaMesa.nome_vendedor, EscAlign.Left));
            }

            // The column widths 5 + 20 + 6 + 8 + 9 add up to the 48-character line. Item rows
            // reuse the same widths so values line up under the titles.
            p.AddLine(new EscPosLine(new string('-', 48), EscAlign.Left));

            // Cabeçalho colunas
            p.SetStyle(EscFontStyle.Bold);

            // "Cod" "Descrição" "Qte" "PrUn" "Total"
            p.AddColumnsRelative(
                new List<string> { "Cod", "Descricao", "Qte", "PrUn", "Total" },
                new List<EscAlign> { EscAlign.Left, EscAlign.Left, EscAlign.Right, EscAlign.Right, EscAlign.Right },
                new List<int> { 5, 20, 6, 8, 9 },
                p.LineWidth
            );

            p.SetStyle(EscFontStyle.Normal);
            p.AddLine(new EscPosLine(new string('-', 48), EscAlign.Left));

            // Itens
            if (LeitorItens != null)
            {
                // All item rows go into one document. Names are not shortened here and are handed
                // whole to the 20-wide column.
                foreach (DataRow rm in LeitorItens.Rows)
                {
                    int produtoId = Convert.ToInt32(rm["produto_id"]);
                    string nome = Convert.ToString(rm["nome_produto"]);
                    decimal qtd = Convert.ToDecimal(rm["quantidade"]);
                    decimal preco = Convert.ToDecimal(rm["preco_venda"]);
                    decimal total = Convert.ToDecimal(rm["valor_total"]);
                    decimal desconto = Convert.ToDecimal(rm["valor_desconto"]);
                    string observacoes = Convert.ToString(rm["observacoes"]);

                    string nomeFmt = nome;

                    p.AddColumnsRelative(
                        new List<string> { produtoId.ToString(), nomeFmt, qtd.ToString("###,##0.00"), preco.ToString("###,##0.00"), total.ToString("###,##0.00") },
                        new List<EscAlign> { EscAlign.Left, EscAlign.Left, EscAlign.Right, EscAlign.Right, EscAlign.Right },
                        new List<int> { 5, 20, 6, 8, 9 },
                        p.LineWidth
                    );

                    // Pizza: observações sem o nome do produto (quebra automática)
                    if (!string.IsNullOrEmpty(observacoes) && nome.ToUpper().Contains("PIZZA"))
                    {
                        // For pizzas, the notes are printed without the product name and double
                        // line breaks, wrapped at 28 and indented three spaces. Empty pieces are
                        // skipped.
                        var recort = observacoes.Replace(nome, "").Replace("\n\n", "");
                        var quebrado = UteisForms.QuebraAutomaticaDeLinha(28, recort);

                        if (quebrado != null && quebrado.Count > 0)
                        {
                            foreach (var linha in quebrado)
                            {
                                if (!string.IsNullOrEmpty(linha))
                                    p.AddLine(new EscPosLine("   " + linha, EscAlign.Left));
                            }
                        }
                    }
                }
            }

            // Totais
            decimal SUBTOTAL = rmContaMesa.subtotal;
            decimal TAXA = rmContaMesa.valor_taxa_servico;

            // Same tax rule as the PrintDocument receipt. An open account recalculates it, using
            // the delivery fee for "D" and subtotal × TaxaServico / 100 otherwise, while a closed
            // account ("F") keeps the stored valor_taxa_servico.
            if (rmContaMesa.conta_mesa_status != "F")
            {
                if (rmContaMesa.tipo_mesa == "D")
                {
                    TAXA = rmContaMesa.taxa_entrega;
                }
                else
                {
                    TAXA = (SUBTOTAL * ConfiguracaoSistema.TaxaServico) / 100;
                }
            }

            // TOTAL starts as subtotal plus tax and is recalculated with the couvert only when a
            // couvert line is printed.
            decimal TOTAL = SUBTOTAL + TAXA;

            p.AddLine(new EscPosLine(new string('-', 48), EscAlign.Left));
            p.SetStyle(EscFontStyle.Bold);

            // Two-column total lines use 20 + 28 = 48 characters, with the label on the left and
            // the value on the right.
            p.AddColumnsRelative(
                new List<string> { "SUB-TOTAL:", SUBTOTAL.ToString("###,##0.00") },
                new List<EscAlign> { EscAlign.Left, EscAlign.Right },
                new List<int> { 20, 28 },
                p.LineWidth
            );

            if (rmContaMesa.tipo_mesa == "D")
            {
                p.AddColumnsRelative(
                    new List<string> { "Tx Entrega:", TAXA.ToString("###,##0.00") },
                    new List<EscAlign> { EscAlign.Left, EscAlign.Right },
                    new List<int> { 20, 28 },
                    p.LineWidth
                );
            }
            else
            {
                p.AddColumnsRelative(
                    new List<string> { "Tx Servico:", TAXA.ToString("###,##0.00") },
                    new List<EscAlign> { EscAlign.Left, EscAlign.Right },
                    new List<int> { 20, 28 },
                    p.LineWidth
                );

                if (ValorCouvert > 0)
                {
                    // The intermediate "Total + Tx" line shows subtotal plus tax before the
                    // couvert, for example 120.00 + 12.00 = 132.00.
                    decimal Parcial = SUBTOTAL + TAXA;

                    p.AddColumnsRelative(
                        new List<string> { "Total + Tx:", Parcial.ToString("###,##0.00") },
                        new List<EscAlign> { EscAlign.Left, EscAlign.Right },
                        new List<int> { 20, 28 },
                        p.LineWidth
                    );

                    if (AlterouCouvert)
                        AuxCouvert = ValorCouvert;

                    p.AddColumnsRelative(
                        new List<string> { "Couvert:", AuxCouvert.ToString("###,##0.00") },
                        new List<EscAlign> { EscAlign.Left, EscAlign.Right },
                        new List<int> { 20, 28 },
                        p.LineWidth
                    );

                    // Adds the couvert, either configured or overridden, so 120.00 + 12.00 + 40.00
                    // gives 172.00.
                    TOTAL = SUBTOTAL + TAXA + AuxCouvert;
                }
            }

            p.AddColumnsRelative(
                new List<string> { "TOTAL R$:", TOTAL.ToString("###,##0.00") },
                new List<EscAlign> { EscAlign.Left, EscAlign.Right },
                new List<int> { 20, 28 },
                p.LineWidth
            );

            decimal TotalFormatado = TOTAL;

            if (ValorAdiantamento > 0)
            {
                TotalFormatado -= ValorAdiantamento;

                p.AddColumnsRelative(
                    new List<string> { "ADIANTAMENTO:", ValorAdiantamento.ToString("###,##0.00") },
                    new List<EscAlign> { EscAlign.Left, EscAlign.Right },
                    new List<int> { 20, 28 },
                    p.LineWidth
                );

                p.AddColumnsRelative(
                    new List<string> { "VL RESTANTE:", TotalFormatado.ToString("###,##0.00") },
                    new List<EscAlign> { EscAlign.Left, EscAlign.Right },
                    new List<int> { 20, 28 },
                    p.LineWidth
                );
            }

            // Splits the remainder after any advance, for example 122.00 / 4 = 30.50, in two
            // 24-character columns. With 1 or fewer no line is printed.
            if (QteDividirConta > 1)
            {
                decimal rateio = TotalFormatado / QteDividirConta;

                p.AddColumnsRelative(
                    new List<string> { "Total p/ Pessoa:", rateio.ToString("###,##0.00") },
                    new List<EscAlign> { EscAlign.Left, EscAlign.Right },
                    new List<int> { 24, 24 },
                    p.LineWidth
                );
            }

            p.SetStyle(EscFontStyle.Normal);

            // Pagamentos
            if (LeitorPagamentos != null && LeitorPagamentos.Rows.Count > 0)
            {
                p.AddLine(new EscPosLine(new string('-', 48), EscAlign.Left));
                p.AddLine(new EscPosLine("*****  FORMA DE PAGAMENTO  *****", EscAlign.Center, EscFontSize.Normal, EscFontStyle.Bold));

                decimal ValorTroco = 0;

                // Each payment line shows the name in 28 characters and the net value in 20, and
                // the change is added to ValorTroco.
                foreach (DataRow rm in LeitorPagamentos.Rows)
                {
                    string descPgto = Convert.ToString(rm["nome_forma_pagamento"]);
                    decimal valorPgto = Convert.ToDecimal(rm["valor"]);
                    decimal trocoPgto = Convert.ToDecimal(rm["troco"]);

                    ValorTroco += trocoPgto;

                    p.AddColumnsRelative(
                        new List<string> { descPgto, valorPgto.ToString("###,##0.00") },
                        new List<EscAlign> { EscAlign.Left, EscAlign.Right },
                        new List<int> { 28, 20 },
                        p.LineWidth
                    );
                }

                // One TROCO line with the summed change is printed only when any payment had
                // change.
                if (ValorTroco > 0)
                {
                    p.AddColumnsRelative(
                        new List<string> { "TROCO:", ValorTroco.ToString("###,##0.00") },
                        new List<EscAlign> { EscAlign.Left, EscAlign.Right },
                        new List<int> { 28, 20 },
                        p.LineWidth
                    );
                }
            }

            p.AddEmpty(3);
            p.Cut(false);

            byte[] data = p.Build();
            // Build produces the final bytes, and RawPrinter.Send writes them to the printer named
            // by portaImpressora. Nothing here catches errors, so they reach ImprimeContaESCPOS,
            // which rethrows them.
            RawPrinter.Send(portaImpressora, data);
        }

        #endregion
        // CALCULO ADIANTAMENTO
        public decimal CalculaAdiantamento(int IdContaMesa)
        {
            // Asks ContaMesaAdiantamentoDAO for the account's advance total over a fresh
            // connection. The local conn_TRAN hides the field of the same name, so the instance
            // transaction is untouched. Both receipt renderers call it, and pdImpressaoConta calls
            // it once per page.
            decimal valor = 0;
            try
            {
                using (SqlConnection conn_TRAN = new DB.ConexaoSql().Open())
                {
                    valor = new DAO.ContaMesaAdiantamentoDAO(conn_TRAN).CalculaAdiantamento(IdContaMesa);
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }

            return valor;
        }


        #endregion IMPRIME CONTA
        #endregion METODOS 
        /// <summary>
        /// Sets a table's status in a transaction of its own, preparing rmMesaDAO, conn_TRAN and
        /// tran first because AtualizaStatusMesa reads them. Returns true after the commit and
        /// false on any exception, with no log and no rethrow.
        /// </summary>
        public bool StatusMesaConta(string status, string mesa, int empresa_id)
        {
            try
            {
                conexaoSQL_TRAN = new DB.ConexaoSql();
                using (conn_TRAN = conexaoSQL_TRAN.Open())
                {
                    rmMesaDAO = new DAO.MesaDAO(conn_TRAN);
                    tran = conn_TRAN.BeginTransaction(IsolationLevel.ReadUncommitted);
                    AtualizaStatusMesa(status, mesa, empresa_id);

                    tran.Commit();
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        
        /// <summary>
        /// SETA QUANTIDADE DE PESSOAS NA MESA.
        /// </summary>
        /// <param name="IdContaMesa"></param>
        /// <param name="Quantidade"></param>
        public bool SetarQuantidadePessoas(int IdContaMesa, int Quantidade)
        {
            // Updates the number of people on an account through the DAO, with no transaction. The
            // local connection hides the conn_TRAN field. Returns true when the call completes and
            // false on any exception.
            try
            {
                using (SqlConnection conn_TRAN = new DB.ConexaoSql().Open())
                {
                    new DAO.ContaMesaDAO(conn_TRAN).AtualizaQuantidadePessoas(IdContaMesa, Quantidade);
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
