/*
 * Business layer for stock locations. It saves and deletes locations behind permission checks,
 * writing an audit entry and showing a confirmation dialog, looks up a location by numeric id, and
 * makes sure each listed product has a stock row at a given location. Audit entries here record
 * the model's usuario_alteracao_id rather than the logged-in user. gerarLocalEstoqueProdutos lists
 * products on one connection and calls atualizarProdutos for each, which opens a connection of its
 * own. Progress is published through the static UteisForms._MensagemProcessamento.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;
using DB;
using DAO;
using POJOS;
using UTEIS;


namespace BLL
{
    public class LocalEstoqueBll : IBLL<LocalEstoque>, IDisposable
    {
        /// <summary>
        /// Empty; no resources are held between calls.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Needs the "D" permission. The audit entry (code "2") and the success dialog follow the
        /// DAO call regardless of its result.
        /// </summary>
        public bool ExcluirRegistro(LocalEstoque model, string NomeForm)
        {
            bool Retorno = false;
            try
            {

                if (!UteisForms.Permissoes("D", NomeForm, ConfigRetaguarda.IdLogin, "R"))
                {
                    MessageBox.Show("Usuário sem acesso a exclusão!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return false;
                }

                using (SqlConnection cn = new ConexaoSql().Open())
                {
                    LocalEstoqueDAO dao = new LocalEstoqueDAO(cn);
                    Retorno = dao.ExcluirRegistro(model);
                    AuditoriaDAO.InsereRegistro(model.usuario_alteracao_id, UteisForms.DataServidor(), "Local de Estoque", "Excluir o registro : " + model.local_estoque_id.ToString() + " com descrição : " + model.nome, NomeForm, "2", UteisEmpresa.IdEmpresa, null);
                    MessageBox.Show("Registro : " + model.local_estoque_id.ToString() + " com descrição : " + model.nome + " excluído com sucesso!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return Retorno;
        }

        /// <summary>
        /// An empty or non-numeric id returns null without a query; a valid one is parsed and sent
        /// as a one-element key array.
        /// </summary>
        public LocalEstoque LocalizarRegistro(string Id)
        {
            LocalEstoque Retorno = null;
            if (Id == "")
            {
                return Retorno;
            }
            try
            {
                if (UteisForms.ValidaConvertStringTOInt(Id))
                {
                    ConexaoSql conn = new ConexaoSql();
                    using (SqlConnection cn = conn.Open())
                    {
                        Retorno = new LocalEstoqueDAO(cn).LocalizarRegistro(new object[] { int.Parse(Id) });
                        conn.Close();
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
        /// Checks run in order: required fields, duplicate name, then the permission for the
        /// action. "alterar" updates and any other value inserts, both passing null as the DAO's
        /// second argument; audit codes are "1" and "0".
        /// </summary>
        public bool SalvarRegistro(LocalEstoque model, string _acao, System.Windows.Forms.Form Form, string NomeForm)
        {

            if (!ValidaSalvar(model, Form))
            {
                return false;
            }

            // Receives the key column and id plus the nome column and the model's name; a true
            // result blocks the save.
            if (UteisForms.ValidarDuplicidade("local_estoque_id", model.local_estoque_id.ToString(), "nome", "local_estoque", model.nome))
            {
                MessageBox.Show("Local de Estoque : " + model.nome + " já existe!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }

            bool Retorno = false;
            try
            {
                ConexaoSql conn = new ConexaoSql();
                using (SqlConnection cn = conn.Open())
                {
                    LocalEstoqueDAO dao = new LocalEstoqueDAO(cn);
                    if (_acao == "alterar")
                    {
                        if (!UteisForms.Permissoes("A", NomeForm, ConfigRetaguarda.IdLogin, "R"))
                        {
                            MessageBox.Show("Usuário sem acesso a atualizar dados!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return false;
                        }
                        dao.AtualizarRegistro(model, null);

                        AuditoriaDAO.InsereRegistro(model.usuario_alteracao_id, UteisForms.DataServidor(), "Local de Estoque", "Alterou o registro : " + model.local_estoque_id.ToString() + " com descrição : " + model.nome, NomeForm, "1", UteisEmpresa.IdEmpresa, null);
                        MessageBox.Show("Registro : " + model.local_estoque_id.ToString() + " com descrição : " + model.nome + " alterado com sucesso!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        Retorno = true;
                    }
                    else
                    {
                        if (!UteisForms.Permissoes("I", NomeForm, ConfigRetaguarda.IdLogin, "R"))
                        {
                            MessageBox.Show("Usuário sem acesso a incluir dados!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            return false;
                        }
                        dao.InserirRegistro(model, null);

                        AuditoriaDAO.InsereRegistro(model.usuario_alteracao_id, UteisForms.DataServidor(), "Local de Estoque", "Inseriu o registro : " + model.local_estoque_id.ToString() + " com descrição : " + model.nome, NomeForm, "0", UteisEmpresa.IdEmpresa, null);
                        MessageBox.Show("Registro : " + model.local_estoque_id.ToString() + " com descrição : " + model.nome + " inserido com sucesso!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        Retorno = true;
                    }
                    conn.Close();
                }
            }
            catch (Exception ex)
            {
                // The message is passed to MsgErroException.GeraMsgException, then the exception
                // propagates.
                MsgErroException.GeraMsgException("Metodo : LocalEstoqueBll.SalvarRegistro\n Erro :" + ex.Message);
                throw ex;
            }
            return Retorno;
        }

        /// <summary>
        /// Only the form matters: null fails, otherwise campoObrigatorio decides.
        /// </summary>
        public bool ValidaSalvar(LocalEstoque model, System.Windows.Forms.Form NomeForm)
        {
            if (NomeForm == null)
                return false;
            if (!UteisForms.campoObrigatorio(NomeForm))
                return false;
            return true;
        }

        /// <summary>
        ///  CRIA OS PRODUTOS no parametro do local de estoque se ainda não existir
        /// </summary>
        public void gerarLocalEstoqueProdutos(int IdLocalEstoque)
        {

            try
            {

                ConexaoSql _conexao = new ConexaoSql();
                using (SqlConnection cn = _conexao.Open())
                {
                    ProdutoDAO prod = new ProdutoDAO(cn);
                    int i = 0;
                    // The outer connection serves only this listing; each product is handled by
                    // atualizarProdutos on its own connection.
                    foreach (Produto _prod in prod.buscaIdProdutos(""))
                    {
                        i++;
                        atualizarProdutos(_prod.produto_id, IdLocalEstoque);
                        // i counts processed products, and the message is rewritten after each one
                        // for whatever reads the static field.
                        UteisForms._MensagemProcessamento = "Processando Produto Id: " + _prod.produto_id.ToString() + "     Processados: " + i.ToString();
                    }

                    _conexao.Close();
                }
            }
            catch (Exception ex)
            {
                // Per-product failures are handled inside atualizarProdutos, so this catch sees
                // listing or connection errors. It ends the run with a dialog and does not
                // rethrow, so rows already created stay.
                MessageBox.Show(ex.ToString(), "Diamante Sistema", MessageBoxButtons.OK, MessageBoxIcon.Hand);

            }
        }

        /// <summary>
        /// Looks up the stock row for the (product, location) pair and inserts one with only those
        /// two keys set when none exists. Existing rows are left untouched, so repeating the call
        /// changes nothing.
        /// </summary>
        public void atualizarProdutos(int IdProduto, int IdLocalEstoque)
        {
            try
            {
                ConexaoSql _conexao = new ConexaoSql();
                using (SqlConnection cn = _conexao.Open())
                {

                    ProdutoEstoqueDAO _prodEstoque = new ProdutoEstoqueDAO(cn);
                    ProdutoEstoque prodEstoque = new ProdutoEstoque();
                    try
                    {
                        prodEstoque = _prodEstoque.LocalizarEstoque(new object[] { IdProduto, IdLocalEstoque });
                        if (prodEstoque == null)
                        {
                            prodEstoque = new ProdutoEstoque();
                            prodEstoque.IdLocalEstoque = IdLocalEstoque;
                            prodEstoque.IdProduto = IdProduto;
                            _prodEstoque.InserirRegistro(prodEstoque, null);
                        }
                    }
                    catch (Exception)
                    {

                        // Passes the error unchanged to the outer catch.
                        throw;
                    }

                    _conexao.Close();
                }


            }
            catch (Exception ex)
            {
                // Shows the product id and the error in two dialogs without rethrowing, so the
                // calling loop goes on to the next product.
                MessageBox.Show(IdProduto.ToString());
                MessageBox.Show(" Erro :: " + ex.Message);

            }
        }
       
    }
}
