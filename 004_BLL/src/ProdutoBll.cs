using System;
using System.Data.SqlClient;
using System.Windows.Forms;
using DAO;
using DB;
using POJOS;
using UTEIS;

namespace BLL
{
    public class ProdutoBll
    {
        /// <summary>
        /// Validates and saves the product in one transaction: on insert the product, its cost row
        /// per company and its medicine row (ProdutoDAO), then its nutrition table when given;
        /// "alterar" updates them. AtualizaPrecoFiliais, ListaEmpresas and GerarEtiqueta belong to
        /// the register screen and are not used by this save. A refusal or error returns false with
        /// the reason in MsgRetorno (shown too when ExibeMensagem).
        /// </summary>
        public bool SalvarRegistro(Produto model, string _acao, Form Form, string NomeForm, bool ExibeMensagem, bool AtualizaPrecoFiliais, string ListaEmpresas, bool GerarEtiqueta, ProdutoTabelaNutricional TabelaNutricional, ref string MsgRetorno)
        {
            MsgRetorno = "";
            if (Form != null && !UteisForms.campoObrigatorio(Form))
                MsgRetorno = "Campo obrigatório não informado.";
            else if (string.IsNullOrWhiteSpace(model.nome_produto))
                MsgRetorno = "Nome do produto não informado.";
            else if (model.ProdutoCusto == null)
                MsgRetorno = "Custo do produto não informado.";
            else if (!UteisForms.Permissoes(_acao == "alterar" ? "A" : "I", NomeForm, ConfigRetaguarda.IdLogin, "R"))
                MsgRetorno = "Usuário sem acesso a " + (_acao == "alterar" ? "atualizar" : "incluir") + " dados!";
            if (MsgRetorno != "")
            {
                if (ExibeMensagem)
                    MsgUI.Show(MsgRetorno, "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            try
            {
                using (SqlConnection cn = new ConexaoSql().Open())
                {
                    SqlTransaction tran = cn.BeginTransaction();
                    ProdutoDAO dao = new ProdutoDAO(cn);
                    ProdutoTabelaNutricionalDAO daoNutricional = new ProdutoTabelaNutricionalDAO(cn);
                    if (_acao == "alterar")
                        dao.AtualizarRegistro(model, tran);
                    else
                        dao.InserirRegistro(model, tran);
                    if (TabelaNutricional != null)
                    {
                        TabelaNutricional.produto_id = model.produto_id;
                        if (_acao == "alterar")
                            daoNutricional.AtualizarRegistro(TabelaNutricional, tran);
                        else
                            daoNutricional.InserirRegistro(TabelaNutricional, tran);
                    }
                    new AuditoriaDAO(cn).InsereRegistroTransacao(ConfigRetaguarda.IdUsuario, UteisForms.DataServidor(), "Produto", (_acao == "alterar" ? "Alterou" : "Inseriu") + " o registro : " + model.produto_id + " com descrição : " + model.nome_produto, NomeForm, _acao == "alterar" ? "1" : "0", UteisEmpresa.IdEmpresa, tran);
                    tran.Commit();
                }
            }
            catch (Exception ex)
            {
                MsgRetorno = "Produto " + model.produto_id + " - " + model.nome_produto + ": " + ex.Message;
                MsgErroException.GeraMsgException("Metodo : ProdutoBll.SalvarRegistro\n Erro :" + ex.Message);
                if (ExibeMensagem)
                    MsgUI.Show(MsgRetorno, "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            return true;
        }

        /// <summary>
        /// cClassTrib row of the tax reform table by its code and CST; null when there is none.
        /// </summary>
        public TribCClasstrib LocalizaTribCClassTrib(string CClassTrib, string CstCodigo)
        {
            using (SqlConnection cn = new ConexaoSql().Open())
                return new TribCClasstribDAO(cn).LocalizarPorChave(CstCodigo, CClassTrib);
        }
    }
}
