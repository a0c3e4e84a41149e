/*
 * Saves and deletes pre-sale headers, items, kit components and payments, keeps reserved stock in
 * step with them, and answers lookups for people, products, price tables, stock, validity, weight
 * and delivery. Each lookup opens its own connection through DB.ConexaoSql and disposes it at the
 * end of a using block. The saving paths SalvaNota, SalvaNotaKit, ExcluirItem and EstornarReserva
 * work differently: each opens one connection, builds DAOs on it into instance fields, starts a
 * transaction in the tran field and commits only after every step has run. The private helpers and
 * GeraReservaEstoque read those same fields, so one of these entry calls must set them up first.
 * Because every entry call overwrites the shared fields, an instance should run only one such call
 * at a time.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DAO;
using POJOS;
using System.Data;
using System.Data.SqlClient;
using UTEIS;

namespace BLL
{
    public class PreVendaBll
    {
        /// <summary>
        /// Each transactional entry replaces this with a fresh ConexaoSql before opening, so the
        /// initial instance is only used when no entry has run yet.
        /// </summary>
        DB.ConexaoSql conexaoSQL = new DB.ConexaoSql();
        /// <summary>
        /// Transaction started by SalvaNota, SalvaNotaKit, ExcluirItem or EstornarReserva. The
        /// helpers pass it to every DAO write, so those writes commit or roll back together. It is
        /// never reset, so after a call it still refers to the last transaction.
        /// </summary>
        SqlTransaction tran;
        /// <summary>
        /// Connection that owns tran. Each entry assigns it inside a using statement, so it is
        /// disposed when that entry returns. SalvarRegistroItemKit also reassigns the field to a
        /// second connection of its own, which it uses to read the kit components.
        /// </summary>
        SqlConnection conn;
        /// <summary>
        /// This DAO and the others below are built by the entry methods on the shared conn. Each
        /// entry builds only the ones its path needs, so a helper that reads one the current entry
        /// did not set gets whatever an earlier call left there, or null.
        /// </summary>
        SNGPC_MovimentoDAO rmSNGPC_MovimentoDAO;
        PreVendaGradeDAO rmPreVendaGradeDAO;
        PreVendaDAO rmPreVendaDAO;
        AuditoriaDAO rmAuditoriaDAO;
        PermissaoNFEC rmPemissao = new PermissaoNFEC();
        PreVendaItemDAO rmPreVendaItemDAO;
        /// <summary>
        /// Product loaded by DadosProduto for the kit component being processed.
        /// SalvarRegistroItemKit reads its cost and name right after loading it.
        /// </summary>
        Produto rmProduto;
        /// <summary>
        /// Together with TipoPreco, this is filled by CarregaDadosTipoVenda from the sale type.
        /// Both stay at 0 and "" until a sale type is found.
        /// </summary>
        int IdTabelPreco = 0;
        string TipoPreco = "";
        /// <summary>
        /// Stock helper bound to conn. GeraReservaEstoque calls reservaEstoque on it with tran, so
        /// it must be built on the same connection as tran.
        /// </summary>
        UteisEstoque rmUteisEstoque;
        /// <summary>
        /// Static, so every instance shares it. SalvarCabecalho sets it after each header insert,
        /// which means it holds the id of the most recent inclusion made through this class.
        /// </summary>
        public static int pre_venda_id { get; set; }

        /// <summary>
        /// Plain-text log of kit items written by SalvaNotaKitConcentrador and
        /// SalvarRegistroItemKit. It lives in the application's startup folder.
        /// </summary>
        String ArquivoPreVendaEnviadas = Application.StartupPath + @"\LogPreVendaEnviadas.txt";
        /// <summary>
        /// Função responsável por apagar um registro no banco 
        /// </summary>
        public bool ExcluirRegistro(PreVenda model, string NomeForm, int IdSupervisor)
        {
            bool retorno = false;
            try
            {
                using (SqlConnection SqlCon = new DB.ConexaoSql().Open())
                {
                    PreVendaDAO objDAO = new PreVendaDAO(SqlCon);
                    // The delete runs on a plain connection with no transaction. The audit that
                    // follows is credited to the IdSupervisor argument rather than to
                    // ConfigRetaguarda.IdUsuario.
                    retorno = objDAO.ExcluirRegistro(model);
                    AuditoriaDAO.InsereRegistro(IdSupervisor, UteisForms.DataServidor(), "Pré-Venda",
                          "Excluir o registro : " + model.pre_venda_id.ToString(), NomeForm, "2", UteisEmpresa.IdEmpresa, null);
                    // The success message is shown whenever the DAO call returned without
                    // throwing, even if it returned false. Callers still get that flag through
                    // retorno.
                    MessageBox.Show("Registro : " + model.pre_venda_id.ToString() + " excluído com sucesso!", "Atenção",
                          MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }
            return retorno;
        }
        public bool ExcluirPagamentos(PreVendaPagamento model, string NomeForm)
        {
            bool retorno = false;
            try
            {
                // The permission is checked for the login in ConfigFrenteCaixa.IdLogin under the
                // "PDV" module. A denied check returns false before any connection is opened.
                if (!UteisForms.VerificarPermissao(POJOS.ConfigFrenteCaixa.IdLogin, "Pré-Venda - Excluir Pagamentos",
                    "PDV"))
                {
                    return false;
                }
                else
                {
                    using (SqlConnection SqlCon = new DB.ConexaoSql().Open())
                    {
                        PreVendaPagamentoDAO PreVendaPagDAO = new PreVendaPagamentoDAO(SqlCon);
                        // The payment row is deleted outside any transaction, and no audit row is
                        // written on this path.
                        retorno = PreVendaPagDAO.ExcluirRegistro(model);
                    }
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }
            return retorno;
        }
        public bool atualiza_nf_saida_id(int idPrevenda, int idNota, DateTime DataEmissao, SqlTransaction tran)
        {
            bool retorno = false;
            // A transaction passed in belongs to its own connection, so the DAO is built on that
            // same connection; without one it uses the connection opened here.
            try
            {
                // A connection is opened even when tran is supplied. In that case it goes unused
                // and is simply closed at the end of the using block.
                using (SqlConnection SqlCon = new DB.ConexaoSql().Open())
                {
                    PreVendaDAO rmPreVendaDAO = new PreVendaDAO(tran != null ? tran.Connection : SqlCon);
                    rmPreVendaDAO.AtualizarPreVenda(idPrevenda, idNota, DataEmissao, tran);
                    // True is returned whenever AtualizarPreVenda does not throw. Failures reach
                    // the caller only as exceptions.
                    retorno = true;
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }
            return retorno;
        }
        /// <summary>
        /// Função responsável por apagar um registro no banco 
        /// </summary>
        public bool ExcluirRegistroCabecalhoSemItens(PreVenda model, string NomeForm)
        {
            bool retorno = false;
            try
            {
                using (SqlConnection SqlCon = new DB.ConexaoSql().Open())
                {
                    PreVendaDAO objDAO = new PreVendaDAO(SqlCon);
                    // Only the header is deleted here; item and grade rows are not touched. The
                    // audit is credited to ConfigRetaguarda.IdUsuario.
                    retorno = objDAO.ExcluirRegistro(model);
                    AuditoriaDAO.InsereRegistro(POJOS.ConfigRetaguarda.IdUsuario, UteisForms.DataServidor(), "Pré-Venda",
                          "Excluir o registro : " + model.pre_venda_id.ToString(), NomeForm, "2", UteisEmpresa.IdEmpresa, null);
                    MessageBox.Show("Registro : " + model.pre_venda_id.ToString() + " excluído com sucesso!", "Atenção",
                          MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }
            return retorno;
        }
        /// <summary>
        /// Função responsável por trazer um registro específico com base com seu código primario
        /// </summary>
        public PreVenda LocalizarRegistro(string Id)
        {
            PreVenda model = null;
            // An empty id returns null without opening a connection.
            if (Id == "")
                return model;
            try
            {
                // The database is reached only when ValidaConvertStringTOInt accepts the string.
                // Otherwise model stays null, so a non-numeric id yields null rather than an
                // exception.
                if (UteisForms.ValidaConvertStringTOInt(Id))
                {
                    DB.ConexaoSql SqlCon = new DB.ConexaoSql();
                    using (SqlConnection SqlConn = SqlCon.Open())
                    {
                        PreVendaDAO objDAO = new PreVendaDAO(SqlConn);
                        model = objDAO.LocalizarRegistro(int.Parse(Id));
                        SqlCon.Close();
                    }
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }
            return model;
        }

        /// <summary>
        /// Método responsável por gravar a nota fiscal de pre venda
        /// </summary>
        /// <param name="model">Campos da tabela pre Venda.</param>
        /// <param name="modelItem">Campos da tabela pre_vendaItem</param>
        /// <param name="_acao">Ação de incluir ou Alterar</param>
        /// <returns>Retorna se houve erro ou não ao gravar</returns>
        public bool SalvaNota(PreVenda model, PreVendaItem modelItem, string _acao,
            string _acaoItem, string NomeForm, string ReservarEstoqueAnterior, decimal QuantidadeAnterior,
            List<GradeMovimento> listaProdutosGrade)
        {
            bool retorno = true;
            try
            {
                // A fresh connection is assigned to the shared conn field. Every DAO below, and
                // tran, are bound to it, and the helpers SalvarCabecalho and SalvarRegistroItem
                // use them through the fields.
                conexaoSQL = new DB.ConexaoSql();
                using (conn = conexaoSQL.Open())
                {
                    //inicia a tansação da Nota
                    rmPreVendaDAO = new PreVendaDAO(conn);
                    rmPreVendaItemDAO = new PreVendaItemDAO(conn);
                    rmUteisEstoque = new UteisEstoque(conn);
                    rmPreVendaGradeDAO = new PreVendaGradeDAO(conn);
                    rmSNGPC_MovimentoDAO = new SNGPC_MovimentoDAO(conn);
                    rmAuditoriaDAO = new AuditoriaDAO(conn);
                    // The transaction starts only after all DAOs exist. Every write in the helpers
                    // passes tran, so the header, item, grades, stock reservation and SNGPC link
                    // are committed as one unit.
                    tran = conn.BeginTransaction();
                    // The header is saved first because the item needs its id. _acao "Incluir"
                    // inserts it; any other value updates it.
                    retorno = SalvarCabecalho(model, "N", NomeForm, _acao);
                    if (retorno == true)
                    {
                        // Copies the header's id into the item. SalvarCabecalho also reads
                        // model.pre_venda_id after the insert for its audit text and for the
                        // static pre_venda_id.
                        modelItem.pre_venda_id = model.pre_venda_id;
                        // Returning false here skips Commit. Disposing the connection with the
                        // transaction still open then rolls the header back along with the item.
                        if (SalvarRegistroItem(modelItem, _acaoItem, ReservarEstoqueAnterior, QuantidadeAnterior, listaProdutosGrade) == false)
                            return false;

                    }
                    else
                        return false;
                    // Commit is reached only when both the header and the item were saved.
                    tran.Commit();
                }
            }
            catch (Exception erro)
            {
                // The error text is built and shown through MsgErroException before the exception
                // is passed on to the caller.
                MsgErroException.GeraMsgException("Metodo : PrevendaBll.SalvaNota" + "\n" + " Erro :" + erro.Message);
                throw erro;
            }
            return retorno;
        }
        private bool SalvarProdutoGrade(int idNfsaidaItens, int idPrevenda
            , System.Collections.Generic.List<POJOS.GradeMovimento> listaProdutosGrade)
        {
            bool ret = false;
            // Both callers ignore the result, so a null list just leaves the item's existing grade
            // rows untouched.
            if (listaProdutosGrade == null)
            {
                return false;
            }
            try
            {
                //limpa a grade do item
                rmPreVendaGradeDAO.ExcluirRegistro(idNfsaidaItens, tran);
                PreVendaGrade rm;
                foreach (GradeMovimento rmP in listaProdutosGrade)
                {
                    // One PreVendaGrade row is written per GradeMovimento. It carries the
                    // movement's quantity and grade id and is tied to both the item and the
                    // pre-sale.
                    rm = new PreVendaGrade();
                    rm.pre_venda_item_id = idNfsaidaItens;
                    rm.quantidade = rmP.quantidade;
                    rm.produto_grade_id = rmP.produto_grade_id;
                    rm.pre_venda_id = idPrevenda;
                    rmPreVendaGradeDAO.InserirRegistro(rm, tran);
                }
                ret = true;
            }
            catch (Exception e)
            {
                throw e;
            }
            return ret;
        }

        /// <summary>
        /// Método responsável por inserir os itens a pre venda.
        /// </summary>
        /// <param name="modelItem">Campos da tabela pre_vendaItem</param>
        /// <param name="_acaoItem">Ação de incluir ou Alterar</param>
        /// <returns>Retorna se houve erro ou não ao gravar</returns>
        private bool SalvarRegistroItem(PreVendaItem modelItem, string _acaoItem, string ReservarEstoqueAnterior
            , decimal QuantidadeAnterior, List<GradeMovimento> listaProdutosGrade)
        {
            bool ret = true;
            try
            {
                // Only "Incluir" and "Alterar" do anything. Any other action writes nothing and
                // returns true.
                if (_acaoItem == "Incluir")
                {
                    // For inclusion, stock is reserved at the configured quote location only when
                    // the item asks for it. The "+" entry goes through GeraReservaEstoque and the
                    // shared tran.
                    if (modelItem.reservar_estoque == "S")
                    {
                        int IdLocalEstocoOrcamento = Convert.ToInt32(POJOS.ConfiguracaoSistema.IdLocalEstoqueOrcamento);
                        int IdProduto_ = modelItem.produto_id;
                        GeraReservaEstoque("+", modelItem.quantidade, IdProduto_, IdLocalEstocoOrcamento);
                    }

                    // The item must be inserted before its grades are saved, because
                    // SalvarProdutoGrade uses modelItem.pre_venda_item_id.
                    rmPreVendaItemDAO.InserirRegistro(modelItem, tran);

                    // inserir os produtos das Grades
                    this.SalvarProdutoGrade(modelItem.pre_venda_item_id, modelItem.pre_venda_id, listaProdutosGrade);
                    // Links the item's SNGPC movement to this pre-sale. This is done only on
                    // inclusion, not on alteration.
                    AtualizarSNPGMovimento(modelItem, tran);
                    // This audit row is written inside tran, so it is committed or discarded
                    // together with the item.
                    rmAuditoriaDAO.InsereRegistroTransacao(POJOS.ConfigRetaguarda.IdUsuario, UteisForms.DataServidor(), "Pré-Venda", "Inseriu o registro : " + modelItem.pre_venda_id.ToString() +
                         " - Prod." + modelItem.produto_id.ToString() + " - " + modelItem.NomeProduto.ToString(), "FrmPreVendaDetalhe", "1", UteisEmpresa.IdEmpresa, tran);
                }
                else if (_acaoItem == "Alterar")
                {
                    //atualiza o estoque reservado 
                    if (ReservarEstoqueAnterior == "S") // entao tirar o lançamento anterior
                    {
                        int IdLocalEstocoOrcamento = Convert.ToInt32(POJOS.ConfiguracaoSistema.IdLocalEstoqueOrcamento);
                        int IdProduto_ = modelItem.produto_id;
                        // The previous reservation is undone before the new one is made. For
                        // example, previously reserved 4 and now 6 gives "-4" then "+6", a net
                        // change of +2. If the flag is now "N", only the "-4" happens.
                        rmUteisEstoque.reservaEstoque("-", QuantidadeAnterior, IdProduto_, IdLocalEstocoOrcamento, tran);
                    }
                    if (modelItem.reservar_estoque == "S")
                    {
                        // atualiza o estoque reservado - lançar o novo
                        int IdLocalEstocoOrcamento = Convert.ToInt32(POJOS.ConfiguracaoSistema.IdLocalEstoqueOrcamento);
                        int IdProduto_ = modelItem.produto_id;
                        GeraReservaEstoque("+", modelItem.quantidade, IdProduto_, IdLocalEstocoOrcamento);
                    }

                    // Alteration updates the existing row, and then the grades are rewritten the
                    // same way as on inclusion.
                    rmPreVendaItemDAO.AtualizarRegistro(modelItem, tran);
                    // inserir os produtos das Grades
                    this.SalvarProdutoGrade(modelItem.pre_venda_item_id, modelItem.pre_venda_id, listaProdutosGrade);
                    rmAuditoriaDAO.InsereRegistroTransacao(POJOS.ConfigRetaguarda.IdUsuario, UteisForms.DataServidor(), "Pré-Venda", "atualizou o registro : " + modelItem.pre_venda_id.ToString() +
                        " - Prod." + modelItem.produto_id.ToString() + " - " + modelItem.NomeProduto.ToString(), "FrmPreVendaDetalhe", "1", UteisEmpresa.IdEmpresa, tran);
                }
            }
            catch (Exception erro)
            {
                MsgErroException.GeraMsgException("Metodo : PreVendaBll.SalvarRegistroItem" + "\n" + " Erro :" + erro.Message);
                // A bare throw keeps the original stack trace. SalvaNota's catch then shows its
                // own message as well.
                throw;
            }
            return ret;
        }

        private void AtualizarSNPGMovimento(PreVendaItem rmItem, SqlTransaction TRAN)
        {
            // Stores the pre-sale id on the SNGPC movement referenced by the item, inside the
            // caller's transaction.
            rmSNGPC_MovimentoDAO.AtualizarPreVendaID(rmItem.pre_venda_id, rmItem.sngpc_movimento_id, TRAN);
        }

        /// <summary>
        /// Método responsável por inserir o cabeçalho a tabela pre_venda
        /// </summary>
        /// <param name="model">Campos da tabela pre_venda.</param>
        /// <returns>Retorna se houve erro ou não ao gravar</returns>
        private bool SalvarCabecalho(PreVenda model, string StatusPreVenda, string NomeForm, string _Acao)
        {
            bool ret = true;
            try
            {
                // Only "Incluir" inserts; every other action, including typos, takes the update
                // branch.
                if (_Acao == "Incluir")
                {
                    rmPreVendaDAO.InserirRegistro(model, tran);
                    // This audit passes null instead of tran, so it is not part of the header's
                    // transaction.
                    AuditoriaDAO.InsereRegistro(POJOS.ConfigRetaguarda.IdUsuario, UteisForms.DataServidor(), "Pré-Venda",
                     "Inseriu o registro : " + model.pre_venda_id.ToString(), NomeForm, "1", UteisEmpresa.IdEmpresa, null);
                    // Records the new id in the static property after the insert, so other code
                    // can read the last pre-sale created.
                    pre_venda_id = model.pre_venda_id;
                }
                else
                {
                    // The update audit is also written with a null transaction.
                    rmPreVendaDAO.AtualizarRegistro(model, tran);
                    AuditoriaDAO.InsereRegistro(POJOS.ConfigRetaguarda.IdUsuario, UteisForms.DataServidor(), "Pré-Venda",
                     "Atualizou o registro : " + model.pre_venda_id.ToString(), NomeForm, "1", UteisEmpresa.IdEmpresa, null);
                }
            }
            catch (Exception erro)
            {
                MsgErroException.GeraMsgException("Metodo : PreVendaBll.SalvarCabecalho" + "\n" + " Erro :" + erro.Message);
                ret = false;
                throw erro;
            }
            return ret;
        }
        public bool AtualizaRegistro(PreVenda model, string StatusPreVenda, SqlTransaction TRAN, PreVendaDAO _rmDAO)
        {
            try
            {
                // Without a transaction, the update runs on a short-lived connection of its own.
                // With one, the caller's _rmDAO must be non-null and built on TRAN's connection.
                if (TRAN == null)
                {
                    using (SqlConnection SqlCon = new DB.ConexaoSql().Open())
                    {
                        PreVendaDAO objDAO = new PreVendaDAO(SqlCon);
                        objDAO.AtualizarRegistro(model, null);
                    }
                }
                else
                    _rmDAO.AtualizarRegistro(model, TRAN);

            }
            catch (Exception erro)
            {
                throw erro;
            }
            // True is returned whenever no exception occurred. Failures reach the caller only by
            // throwing.
            return true;
        }

        public DataTable CarregaPreVendaItens(int IdPreVenda)
        {
            DataTable dt = null;
            try
            {
                using (SqlConnection SqlCon = new DB.ConexaoSql().Open())
                {
                    PreVendaItemDAO objDAOItens = new PreVendaItemDAO(SqlCon);
                    // Returns the item rows of one pre-sale as a DataTable, loaded through the
                    // DAO's carragaItens.
                    dt = objDAOItens.carragaItens(IdPreVenda);
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }
            return dt;
        }

        /// <summary>
        /// Buscando Pessoa 
        /// </summary>
        public PreVenda BuscaPessoa(int IdPessoa, string Tipo)
        {
            PreVenda retorno = null;
            try
            {
                DB.ConexaoSql conn = new DB.ConexaoSql();
                using (SqlConnection SqlConn = conn.Open())
                {
                    PreVendaDAO rmDAONota = new PreVendaDAO(SqlConn);
                    // "C" restricts the person lookup to clients and "V" to sellers. Any other
                    // Tipo leaves retorno null without querying.
                    if (Tipo == "C")
                        retorno = rmDAONota.LocalizarPessoa(IdPessoa, " AND P.Tipo_Cliente = 'S' ");
                    if (Tipo == "V")
                        retorno = rmDAONota.LocalizarPessoa(IdPessoa, " AND P.tipo_vendedor = 'S' ");
                    conn.Close();
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }
            return retorno;
        }
        public Pessoa LocalizarPessoa(int IdPessoa, string Tipo)
        {
            Pessoa retorno = null;
            try
            {
                using (SqlConnection SqlConn = new DB.ConexaoSql().Open())
                {
                    PessoaDAO rmPessoaDAO = new PessoaDAO(SqlConn);
                    // Only Tipo "C" queries the person table; every other value returns null.
                    if (Tipo == "C")
                        retorno = rmPessoaDAO.LocalizarRegistro(IdPessoa);
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }
            return retorno;
        }

        public POJOS.Produto BuscaProduto(string IdProduto, string Tipo)
        {
            POJOS.Produto retorno = null;
            try
            {
                DB.ConexaoSql conn = new DB.ConexaoSql();
                using (SqlConnection SqlConn = conn.Open())
                {
                    ProdutoDAO rmDAONotaPro = new ProdutoDAO(SqlConn);
                    // "C" searches by produto_id and "E" by ean_principal, both within the current
                    // company. Any other Tipo returns null.
                    if (Tipo == "C")
                        retorno = rmDAONotaPro.LocalizarRegistro(IdProduto, "produto_id", null, UteisEmpresa.IdEmpresa, true);
                    if (Tipo == "E")
                        retorno = rmDAONotaPro.LocalizarRegistro(IdProduto, "ean_principal", null, UteisEmpresa.IdEmpresa, true);

                    conn.Close();
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }
            return retorno;
        }

        public decimal RetornaPeso(int PreVendaID)
        {
            decimal peso = 0;

            // Sums each item's product weight times its quantity, rounded to 3 decimals per item.
            // For example, weight 0.250 times quantity 3 gives 0.750. ISNULL turns a pre-sale with
            // no items into 0.
            string query = "SELECT ISNULL(SUM(ROUND(b.peso* a.quantidade,3)) ,0)   FROM pre_venda_item(nolock) a inner join produto b(nolock)  on a.produto_id = b.produto_id WHERE a.pre_venda_id = " + PreVendaID;
            try
            {
                using (SqlConnection SqlConn = new DB.ConexaoSql().Open())
                {
                    PreVendaDAO rmOrcamentoDAO = new PreVendaDAO(SqlConn);
                    peso = rmOrcamentoDAO.retornaPeso(query);
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }
            return peso;
        }

        /// <summary>
        /// Buscando tabela de preço 
        /// </summary>
        public decimal BuscaTabelaPreco(int TabelaPreco)
        {
            decimal retorno = 0;
            try
            {

                POJOS.TabelaPreco rm = null;
                DB.ConexaoSql conn = new DB.ConexaoSql();
                using (SqlConnection SqlConn = conn.Open())
                {
                    TabelaPrecoDAO rmDAOPedido = new TabelaPrecoDAO(SqlConn);
                    rm = rmDAOPedido.LocalizarRegistro(TabelaPreco);
                    // An unknown price table gives 0 instead of null.
                    if (rm != null)
                        retorno = rm.percentual;
                    conn.Close();
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }
            return retorno;
        }

        public decimal BuscaTabelaPrecoProduto(int IdProduto, int TabelaPreco)
        {
            decimal retorno = 0;
            try
            {
                POJOS.TabelaPreco rm = null;
                DB.ConexaoSql conn = new DB.ConexaoSql();
                using (SqlConnection SqlConn = conn.Open())
                {
                    TabelaPrecoDAO rmDAOPedido = new TabelaPrecoDAO(SqlConn);
                    // Looks up the price table for one product. A missing row gives 0.
                    rm = rmDAOPedido.TabelaPreco(IdProduto, TabelaPreco);
                    if (rm != null)
                        retorno = rm.percentual;
                    conn.Close();
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }
            return retorno;
        }
        /// <summary>
        /// Buscando Estoque 
        /// </summary>
        public decimal BuscaEstoque(int IdProduto, int IdLocalEstoque)
        {
            decimal retorno = 0;
            try
            {

                ProdutoEstoque rm = null;

                DB.ConexaoSql conn = new DB.ConexaoSql();
                using (SqlConnection SqlConn = conn.Open())
                {
                    ProdutoEstoqueDAO rmDAOEst = new ProdutoEstoqueDAO(SqlConn);
                    rm = rmDAOEst.LocalizarEstoque(IdProduto, IdLocalEstoque);
                    // A missing stock row gives a balance of 0.
                    if (rm != null)
                        retorno = rm.SALDO;
                    conn.Close();
                }
            }
            catch (Exception erro)
            {
                // Unlike the other lookups, errors are not rethrown. A message box is shown and 0
                // is returned, so callers cannot tell a failure from an empty stock.
                MessageBox.Show(" Erro :: " + erro.Message);
            }
            return retorno;
        }

        public DataTable CarregaProdutoValidade(int IdProduto)
        {
            DataTable dt = null;
            try
            {
                using (SqlConnection SqlCon = new DB.ConexaoSql().Open())
                {
                    ProdutoValidadeDAO rmDAOProValidade = new ProdutoValidadeDAO(SqlCon);
                    dt = rmDAOProValidade.getDataTable(IdProduto, UteisEmpresa.IdEmpresa);
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }
            return dt;
        }

        /// <summary>
        /// Guardando estoque para consulta avançada 
        /// </summary>
        public DataTable CarregaProdutoEstoque(int IdProduto, int idEmpresa)
        {
            DataTable dt = null;
            try
            {
                using (SqlConnection SqlCon = new DB.ConexaoSql().Open())
                {
                    ProdutoEstoqueDAO objDAOProEstoque = new ProdutoEstoqueDAO(SqlCon);
                    // An idEmpresa of 0 lists the product's stock across all stocks instead of one
                    // company's.
                    if (idEmpresa != 0)
                        dt = objDAOProEstoque.getDataTable(IdProduto, idEmpresa);
                    else
                        dt = objDAOProEstoque.getDataTable_TodosEstoques(IdProduto);
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }
            return dt;
        }



        public PreVendaItem CarregaItens(int IdPreVendaItens)
        {
            PreVendaItem retorno = null;
            try
            {
                using (SqlConnection SqlConn = new DB.ConexaoSql().Open())
                {
                    PreVendaItemDAO rmOrcamentoItensDAO = new PreVendaItemDAO(SqlConn);
                    // Loads one item by its own id, not by the pre-sale id.
                    retorno = rmOrcamentoItensDAO.LocalizarRegistro(IdPreVendaItens);
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }
            return retorno;
        }

        /// <summary>
        /// Excluir itens da NOTA. 
        /// </summary>

        public bool ExcluirItem(PreVendaItem model, string NomeForm, int IdSupervisor)
        {
            bool retorno = true;
            try
            {
                //inicia a tansação da Nota
                conexaoSQL = new DB.ConexaoSql();
                using (conn = conexaoSQL.Open())
                {
                    rmPreVendaDAO = new PreVendaDAO(conn);
                    rmPreVendaItemDAO = new PreVendaItemDAO(conn);
                    rmUteisEstoque = new UteisEstoque(conn);
                    tran = conn.BeginTransaction();
                    // The item is deleted before its reservation is released. Both use tran, so
                    // neither persists unless Commit runs.
                    rmPreVendaItemDAO.ExcluirRegistro(model, tran);

                    if (model.reservar_estoque == "S")
                    {
                        // The release uses the configured quote location, the same one inclusion
                        // reserves at, so the release offsets the reservation.
                        int IdLocalEstocoOrcamento = Convert.ToInt32(POJOS.ConfiguracaoSistema.IdLocalEstoqueOrcamento);
                        int IdProduto_ = model.produto_id;
                        decimal qte = model.quantidade;
                        // Releases exactly what inclusion reserved: the same quote location, with
                        // "-" and the item's quantity. For example, an item of 3 reserved with
                        // "+3" is released with "-3".
                        GeraReservaEstoque("-", qte, IdProduto_, IdLocalEstocoOrcamento);
                    }
                    // The audit and the success message come after Commit, so they happen only
                    // when the deletion is durable. The audit is credited to IdSupervisor.
                    tran.Commit();
                    //gravando auditoria.
                    AuditoriaDAO.InsereRegistro(IdSupervisor, UteisForms.DataServidor(), "Pré-Venda", "Excluir o registro : " + model.pre_venda_id.ToString() + " produto : " + model.produto_id.ToString() + " - " + model.NomeProduto.ToString(),
                        NomeForm, "2", UteisEmpresa.IdEmpresa, null);
                    MessageBox.Show("Item excluído com sucesso! ", "Atenção!",
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }
            return retorno;
        }

        /// <summary>
        /// Buscando tipo venda 
        /// </summary>
        public TipoVenda BuscaTipoVenda(int IdTipoVenda)
        {
            TipoVenda retorno = null;
            try
            {
                DB.ConexaoSql conn = new DB.ConexaoSql();
                using (SqlConnection SqlConn = conn.Open())
                {
                    TipoVendaDAO rmDAO = new TipoVendaDAO(SqlConn);
                    // Returns null when the sale type does not exist. CarregaDadosTipoVenda relies
                    // on that to keep its previous values.
                    retorno = rmDAO.LocalizarRegistro(IdTipoVenda);
                    conn.Close();
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }
            return retorno;
        }

        public bool SalvaNotaKit(PreVenda model, string _acao
            , string NomeForm, int IdProdutoKit, string Tipo, decimal Percentual, string Observacao
            , decimal Quantidade, DateTime? DataValidade, string ReservarEstoque, int Entrega
            , int IdTipoVenda, decimal QuantidadeAnterior, string ReservarEstoqueAnterior, bool SetarPrecoVendido)
        {
            bool ret = true;
            try
            {
                //inicia a tansação da Nota
                conexaoSQL = new DB.ConexaoSql();
                using (conn = conexaoSQL.Open())
                {
                    // Only the DAOs used on the kit path are rebuilt. SalvarRegistroItemKit uses
                    // rmPreVendaItemDAO, rmAuditoriaDAO and rmUteisEstoque through the fields.
                    rmPreVendaDAO = new PreVendaDAO(conn);
                    rmPreVendaItemDAO = new PreVendaItemDAO(conn);
                    rmAuditoriaDAO = new AuditoriaDAO(conn);
                    rmUteisEstoque = new UteisEstoque(conn);
                    tran = conn.BeginTransaction();
                    ret = SalvarCabecalho(model, "N", NomeForm, _acao);
                    if (ret)
                    {
                        // Passing null for the DAO and transaction makes SalvarRegistroItemKit
                        // insert through the field DAO and tran, and write an audit row per
                        // component.
                        if (SalvarRegistroItemKit(IdProdutoKit, model.pre_venda_id, Tipo, Percentual, Observacao
                            , Quantidade, DataValidade, ReservarEstoque, Entrega, IdTipoVenda, QuantidadeAnterior
                            , ReservarEstoqueAnterior, null, null, SetarPrecoVendido) == false)
                            return false;
                    }
                    else
                        return false;
                    // The header and every component item are committed together. An early return
                    // false skips Commit, and the open transaction is then discarded with the
                    // connection.
                    tran.Commit();
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }
            return ret;
        }
        // concentrador de Kit : usa a função : SalvarRegistroItemKit
        public bool SalvaNotaKitConcentrador(int _idPrevenda, int IdProdutoKit, string Tipo, decimal Percentual
            , decimal Quantidade, PreVendaItemDAO _PreVendaItemDAO, SqlTransaction _tran, bool SetarPrecoVendido)
        {
            bool ret = true;
            try
            {
                // Every call is logged to the pre-sale log file before any item is written.
                UteisForms.ArquivoLog(ArquivoPreVendaEnviadas, "SalvaNotaKitConcentrador : Id. Pré Venda :   " + _idPrevenda.ToString() +
                            "  ProdutoIdKit: " + IdProdutoKit.ToString() + " Qte. " + Quantidade.ToString());

                // The fixed arguments mean no observation, no validity date, delivery 2, sale type
                // 0 and no current or previous reservation, so no stock reservation is made. The
                // caller's DAO and transaction are used, and nothing is committed here.
                if (SalvarRegistroItemKit(IdProdutoKit, _idPrevenda, Tipo, Percentual, ""
                    , Quantidade, null, "N", 2, 0, 0, "N", _PreVendaItemDAO, _tran, SetarPrecoVendido) == false)
                    return false;
            }
            catch (Exception erro)
            {
                throw erro;
            }
            return ret;
        }

        private void CarregaDadosTipoVenda(int IdTipoVenda)
        {
            try
            {
                //carrega o tipo de preço do tipo de venda
                TipoVenda rm = BuscaTipoVenda(IdTipoVenda);
                // When the sale type is not found, TipoPreco and IdTabelPreco keep the values from
                // the previous call.
                if (rm != null)
                {
                    TipoPreco = rm.tipo_preco;
                    IdTabelPreco = rm.tabela_preco_id;
                }
            }
            catch (Exception erro)
            {
                // Errors are only shown in a message box, so the kit loop keeps going with
                // whatever price settings were already loaded.
                MessageBox.Show(erro.Message, "Aviso", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private bool SalvarRegistroItemKit(int IdProdutoKit, int IdPreVenda, string Tipo, decimal Percentual, string Observacao
            , decimal Quantidade, DateTime? DataValidade, string ReservarEstoque, int Entrega
            , int IdTipoVenda, decimal QuantidadeAnterior, string ReservarEstoqueAnterior, PreVendaItemDAO _rmPreVendaItemDAO
            , SqlTransaction _tran, bool SetarPrecoVendido)
        {
            bool ret = true;
            try
            {
                conexaoSQL = new DB.ConexaoSql();
                using (conn = conexaoSQL.Open())
                {
                    ProdutoKitDAO rmDAOKit = new ProdutoKitDAO(conn);
                    // Reads the components registered for the kit product in the current company.
                    // An empty result inserts nothing and still returns true.
                    foreach (POJOS.ProdutoKit rmT in rmDAOKit.TodosRegistros(" WHERE pc.empresa_id = " + UteisEmpresa.IdEmpresa.ToString() +
                                                                                " and pk.produto_id = " + IdProdutoKit.ToString()))
                    {

                        decimal PRecoU = 0;
                        decimal TotalItem = 0;
                        decimal valorPercentual = 0;
                        decimal totalAvistaAcVenda = 0;
                        // Loads the component into rmProduto. If that lookup fails, DadosProduto
                        // only shows a message, and rmProduto keeps its earlier value or stays
                        // null.
                        DadosProduto(rmT.produto_id_2);

                        // This reloads the sale type for every component, even though IdTipoVenda
                        // does not change during the loop.
                        CarregaDadosTipoVenda(IdTipoVenda);

                        POJOS.PreVendaItem rmItem = new POJOS.PreVendaItem();
                        rmItem.produto_id = rmT.produto_id_2;
                        rmItem.produto_id_kit = IdProdutoKit;
                        rmItem.quantidade_kit = Quantidade;
                        rmItem.pre_venda_id = IdPreVenda;
                        // A null rmProduto makes this line throw. The catch below then logs the
                        // error and rethrows it.
                        rmItem.preco_custo = rmProduto.ProdutoCusto.custo_fornecedor1;
                        //precos 
                        if (rmT.preco_venda_padrao == "S")
                        {
                            rmItem.preco_vendido = rmT.preco_venda_normal;
                            rmItem.preco_venda = rmT.preco_venda_normal;
                            PRecoU = rmT.preco_venda_normal;
                        }
                        else
                        {
                            rmItem.preco_vendido = rmT.preco_venda_kit;
                            rmItem.preco_venda = rmT.preco_venda_kit;
                            PRecoU = rmT.preco_venda_kit;
                        }
                        // a quantidade aqui sera sempre a do kit x produtos do kit 
                        rmItem.quantidade = Quantidade * rmT.quantidade_kit;
                        // The line total is rounded to 2 decimals. For example, 6 × 10.005 =
                        // 60.03.
                        TotalItem = UteisForms.ArredonaDecimal(rmItem.quantidade * PRecoU, 2);

                        // The adjustment amount comes from UteisForms.calculaValor applied to the
                        // rounded total and the percentage. Tipo "A" adds it and "D" subtracts it;
                        // any other Tipo leaves no adjustment and zero percentages.
                        valorPercentual = UteisForms.calculaValor(TotalItem, Percentual);
                        rmItem.total_item = TotalItem;
                        if (Tipo == "A") //acrescimo
                        {
                            rmItem.percentual_desconto = 0;
                            rmItem.percentual_acrescimo = Percentual;
                            rmItem.acrescimos = valorPercentual;
                            rmItem.descontos = 0;
                            totalAvistaAcVenda = TotalItem + valorPercentual;

                            // With SetarPrecoVendido, the surcharge is folded into the unit price.
                            // For example, a total of 60.00, an amount of 6.00 and a quantity of 6
                            // give a price of 66/6 = 11. Acrescimos is then cleared, and
                            // total_item keeps the unadjusted 60.00.
                            if (SetarPrecoVendido)
                            {
                                rmItem.preco_vendido = totalAvistaAcVenda / rmItem.quantidade;
                                rmItem.acrescimos = 0;
                                rmItem.descontos = 0;
                                rmItem.total_item = TotalItem;
                                rmItem.preco_venda = rmItem.preco_vendido;
                            }
                        }
                        if (Tipo == "D") //desconto
                        {
                            rmItem.percentual_acrescimo = 0;
                            rmItem.percentual_desconto = Percentual;
                            rmItem.acrescimos = 0;
                            rmItem.descontos = valorPercentual;
                            totalAvistaAcVenda = TotalItem - valorPercentual;

                            if (SetarPrecoVendido)
                            {
                                // The discount is folded into the unit price in the same way:
                                // 60.00 − 6.00 over 6 gives 9. A zero Quantidade or quantidade_kit
                                // makes this division throw.
                                rmItem.preco_vendido = totalAvistaAcVenda / rmItem.quantidade;
                                rmItem.acrescimos = 0;
                                rmItem.descontos = 0;
                                rmItem.total_item = TotalItem;
                                rmItem.preco_venda = rmItem.preco_vendido;
                            }
                        }

                        rmItem.observacao = Observacao;
                        rmItem.data_validade = DataValidade;
                        rmItem.entrega = Entrega;
                        rmItem.reservar_estoque = ReservarEstoque;
                        //atualiza o estoque reservado 
                        if (ReservarEstoqueAnterior == "S") // entao tirar o lançamento anterior
                        {
                            int IdLocalEstocoOrcamento = Convert.ToInt32(POJOS.ConfiguracaoSistema.IdLocalEstoqueOrcamento);
                            int IdProduto_ = rmItem.produto_id;
                            // The previous reservation is undone per component using the same
                            // per-kit scaling. For example, 2 earlier kits with 3 units each gives
                            // "-6".
                            GeraReservaEstoque("-", QuantidadeAnterior * rmT.quantidade_kit, IdProduto_, IdLocalEstocoOrcamento);
                        }
                        if (ReservarEstoque == "S")
                        {
                            // atualiza o estoque reservado - lançar o novo
                            int IdLocalEstocoOrcamento = Convert.ToInt32(POJOS.ConfiguracaoSistema.IdLocalEstoqueOrcamento);
                            int IdProduto_ = rmItem.produto_id;
                            // This reserves rmItem.quantidade, so it scales by the component's
                            // per-kit quantity.
                            GeraReservaEstoque("+", rmItem.quantidade, IdProduto_, IdLocalEstocoOrcamento);
                        }

                        // The concentrator path supplies its own DAO and transaction. Items there
                        // are logged to the file but not audited, and the caller decides whether
                        // to commit.
                        if (_rmPreVendaItemDAO != null)
                        {
                            UteisForms.ArquivoLog(ArquivoPreVendaEnviadas, "VendaKit : SalvarRegistroItemKit (_tran): Id. Pré Venda :   " + IdPreVenda.ToString() +
                                "  ProdutoIdKit: " + IdProdutoKit.ToString() + " Qte. " + Quantidade.ToString() +
                                " KIT - Prod." + rmItem.produto_id_kit.ToString() + " - " + rmProduto.nome_produto.ToString() + " Prod Kit ID." + rmItem.produto_id.ToString() + " Qte. :" + rmItem.quantidade.ToString() + " Tot :" + rmItem.total_item.ToString());

                            _rmPreVendaItemDAO.InserirRegistro(rmItem, _tran);
                        }
                        else
                        {
                            UteisForms.ArquivoLog(ArquivoPreVendaEnviadas, "VendaKit : SalvarRegistroItemKit (tran): Id. Pré Venda :   " + IdPreVenda.ToString() + "  ProdutoIdKit: " + IdProdutoKit.ToString() + " Qte. " + Quantidade.ToString() +
                                " KIT - Prod." + rmItem.produto_id_kit.ToString() + " - " + rmProduto.nome_produto.ToString() + " Prod Kit ID." + rmItem.produto_id.ToString() + " Qte. :" + rmItem.quantidade.ToString() + " Tot :" + rmItem.total_item.ToString());

                            // Without a supplied DAO, the field DAO and tran from SalvaNotaKit are
                            // used, and each component gets its own audit row inside that
                            // transaction.
                            rmPreVendaItemDAO.InserirRegistro(rmItem, tran);

                            rmAuditoriaDAO.InsereRegistroTransacao(POJOS.ConfigRetaguarda.IdUsuario, UteisForms.DataServidor(), "Pré-Venda", "Inseriu o registro : " + rmItem.pre_venda_id.ToString() +
                           " KIT - Prod." + rmItem.produto_id.ToString() + " - " + rmProduto.nome_produto.ToString() + " Prod KitID." + rmItem.produto_id_kit.ToString() + " Qte. :" + rmItem.quantidade.ToString() + " Tot :" + rmItem.total_item.ToString(), "FrmPreVendaDetalhe", "1", UteisEmpresa.IdEmpresa, tran);

                        }
                    }
                }
            }
            catch (Exception erro)
            {
                // Failures are written to the pre-sale log before being rethrown. The caller's
                // transaction then decides whether to roll back.
                UteisForms.ArquivoLog(ArquivoPreVendaEnviadas, "VendaKit : SalvarRegistroItemKit : Id. Pré Venda :   " + IdPreVenda.ToString() +
                                "  ProdutoIdKit: " + IdProdutoKit.ToString() + " Qte. " + Quantidade.ToString() + " erro = " + erro.Message);

                ret = false;
                throw erro;
            }
            return ret;
        }

        private void DadosProduto(int IdProduto)
        {
            try
            {
                DB.ConexaoSql conn = new DB.ConexaoSql();
                using (SqlConnection SqlConn = conn.Open())
                {
                    ProdutoDAO rmProdutoDAO = new ProdutoDAO(SqlConn);
                    // The final argument here is false, unlike BuscaProduto, which passes true for
                    // the same lookup.
                    rmProduto = rmProdutoDAO.LocalizarRegistro(IdProduto.ToString(), "produto_id", null, UteisEmpresa.IdEmpresa, false);
                }
                conn.Close();
            }
            catch (Exception erro)
            {
                // Errors are shown rather than rethrown, so the caller cannot tell a failed load
                // from a successful one, apart from rmProduto.
                MessageBox.Show("Erro :  " + erro.Message, "Atenção!", MessageBoxButtons.OK,
                 MessageBoxIcon.Hand);
            }
        }

        //===============================================================//
        public bool EstornarReserva(DataGridView gridOrcamentoItem)
        {
            bool retorno = true;
            // Reversal keeps Tipo "+" and negates the quantity instead. For example, a row with 5
            // reserved sends "+" with -5.
            string Tipo = "+";
            int IdLocalEstocoOrcamento = Convert.ToInt32(POJOS.ConfiguracaoSistema.IdLocalEstoqueOrcamento);
            try
            {
                //inicia a tansação da Nota
                conexaoSQL = new DB.ConexaoSql();
                using (conn = conexaoSQL.Open())
                {
                    rmPreVendaDAO = new PreVendaDAO(conn);
                    rmUteisEstoque = new UteisEstoque(conn);
                    rmPreVendaItemDAO = new PreVendaItemDAO(conn);
                    tran = conn.BeginTransaction();

                    int IdPreVenda = 0;

                    foreach (DataGridViewRow r in gridOrcamentoItem.Rows)
                    {
                        object qte = r.Cells["quantidade"].Value;
                        object IdProduto = r.Cells["produto_id"].Value;
                        object flag = r.Cells["reservar_estoque"].Value;
                        // The pre-sale id is read from every row, so the value of the last row
                        // wins. The flag update below assumes all rows belong to one pre-sale.
                        IdPreVenda = Convert.ToInt32(r.Cells["pre_venda_id"].Value.ToString());
                        // Only rows flagged "S" had a reservation, so only those are reversed.
                        if (flag.ToString() == "S")
                        {
                            decimal qtd = (Convert.ToDecimal(qte.ToString()) * -1);
                            int IdProduto_ = Convert.ToInt32(IdProduto.ToString());
                            GeraReservaEstoque(Tipo, qtd, IdProduto_, IdLocalEstocoOrcamento);
                        }
                    }

                    // Runs once after the loop with the last row's id. An empty grid leaves the id
                    // at 0, and the update still runs.
                    rmPreVendaItemDAO.AtualizarPreVendaFlagReservaEstoque(IdPreVenda, tran);
                    tran.Commit();
                }
            }
            catch (Exception erro)
            {
                retorno = false;
                throw erro;
            }
            return retorno;
        }
        /// <summary>
        /// Reads the rmUteisEstoque and tran fields, so it only works after an entry method has
        /// opened the transaction. Otherwise rmUteisEstoque may be null or bound to a closed
        /// connection.
        /// </summary>
        public void GeraReservaEstoque(string Tipo, decimal Quantidade, int IdProduto, int IdLocalEstoque)
        {
            try
            {
                //atulaiza a tabela de produto_estoque
                rmUteisEstoque.reservaEstoque(Tipo, Quantidade, IdProduto, IdLocalEstoque, tran);
            }
            catch (Exception erro)
            {
                throw erro;
            }
        }
        /// <summary>
        /// Carrega Pre_Venda Pagamento 
        /// </summary>
        public System.Collections.ArrayList CarregaPreVendaPagamento(int IdPreVenda)
        {
            System.Collections.ArrayList retorno = new System.Collections.ArrayList();
            try
            {
                using (SqlConnection SqlConn = new DB.ConexaoSql().Open())
                {
                    PreVendaPagamentoDAO rmDAO = new PreVendaPagamentoDAO(SqlConn);
                    // Loads every payment of the pre-sale with the DAO's default options, by
                    // filtering on pre_venda_id.
                    System.Collections.ArrayList todosRetorno = new System.Collections.ArrayList(new List<PreVendaPagamento>(rmDAO.TodosRegistros(" WHERE E.pre_venda_id  = " + IdPreVenda.ToString(), null)));
                    foreach (PreVendaPagamento rm in todosRetorno)
                    {
                        // Null entries from the DAO are dropped instead of being passed on.
                        if (rm != null)
                        {
                            // The returned value is net of change. For example, 50.00 paid with
                            // 5.00 change shows as 45.00. This changes only the returned objects,
                            // not the database.
                            rm.valor = (rm.valor - rm.Troco);
                            retorno.Add(rm);
                        }
                    }
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }
            return retorno;
        }

        /// <summary>
        /// Técnica/Eletrônica - Informações para Entrega 
        /// </summary>
        /// <param name="IdNota"></param>
        /// <returns></returns>
        public bool VerificaEntrega(int IdNota)
        {
            try
            {
                using (SqlConnection SqlConn = new DB.ConexaoSql().Open())
                {
                    EntregaDAO rmDAO = new EntregaDAO(SqlConn);
                    // Returns the DAO's answer for the given note id directly, on a short-lived
                    // connection.
                    return rmDAO.VerificaEntrega(IdNota);
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }
        }

        public decimal RetornaQuantidadeLancada(int idProduto)
        {
            try
            {
                using (var sqlcon = new DB.ConexaoSql().Open())
                {
                    var dao = new PreVendaItemDAO(sqlcon);
                    // Returns the quantity the DAO reports for the product through
                    // RetornaQuantidadeLancadaOutrasPreVendas, using a connection opened just for
                    // this call.
                    return dao.RetornaQuantidadeLancadaOutrasPreVendas(idProduto);
                }
            }
            catch (Exception erro)
            {
                throw erro;
            }
        }
    }
}
