using System;
using System.Data.SqlClient;
using System.Windows.Forms;
using DAO;
using DB;
using POJOS;
using UTEIS;

namespace BLL
{
    public class PessoaBll
    {
        public bool PessoaExiste(string Id)
        {
            using (SqlConnection cn = new ConexaoSql().Open())
                return new PessoaDAO(cn).PessoaExiste(int.Parse(Id));
        }

        /// <summary>
        /// Marks the person also as customer ("C") or supplier ("F").
        /// </summary>
        public bool AtualizaTipoPessoa(string TipoPessoa, string Id)
        {
            using (SqlConnection cn = new ConexaoSql().Open())
                return new PessoaDAO(cn).AtualizarTipoPessoa(TipoPessoa, int.Parse(Id));
        }

        /// <summary>
        /// Validates and saves the person with its address, documents, contact, extra data and sale
        /// data in one transaction; "alterar" updates, any other action inserts. A refusal or error
        /// returns false with the reason in MsgErroRetorno (shown too when ExibeMensagem).
        /// </summary>
        public bool SalvarRegistro(Pessoa model, string _acao, Form Form, string NomeForm, bool ExibeMensagem, ref string MsgErroRetorno)
        {
            MsgErroRetorno = ValidaSalvar(model, Form);
            if (MsgErroRetorno == "" && !UteisForms.Permissoes(_acao == "alterar" ? "A" : "I", NomeForm, ConfigRetaguarda.IdLogin, "R"))
                MsgErroRetorno = "Usuário sem acesso a " + (_acao == "alterar" ? "atualizar" : "incluir") + " dados!";
            if (MsgErroRetorno != "")
            {
                if (ExibeMensagem)
                    MsgUI.Show(MsgErroRetorno, "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            try
            {
                using (SqlConnection cn = new ConexaoSql().Open())
                {
                    SqlTransaction tran = cn.BeginTransaction();
                    PessoaDAO dao = new PessoaDAO(cn);
                    if (_acao == "alterar")
                        dao.AtualizarRegistro(model, tran);
                    else
                        dao.InserirRegistro(model, tran);
                    new AuditoriaDAO(cn).InsereRegistroTransacao(ConfigRetaguarda.IdUsuario, UteisForms.DataServidor(), "Pessoa", (_acao == "alterar" ? "Alterou" : "Inseriu") + " o registro : " + model.pessoa_id + " com descrição : " + model.nome_pessoa, NomeForm, _acao == "alterar" ? "1" : "0", UteisEmpresa.IdEmpresa, tran);
                    tran.Commit();
                }
            }
            catch (Exception ex)
            {
                MsgErroRetorno = "Pessoa " + model.pessoa_id + " - " + model.nome_pessoa + ": " + ex.Message;
                MsgErroException.GeraMsgException("Metodo : PessoaBll.SalvarRegistro\n Erro :" + ex.Message);
                if (ExibeMensagem)
                    MsgUI.Show(MsgErroRetorno, "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            if (ExibeMensagem)
                MsgUI.Show("Registro : " + model.pessoa_id + " com descrição : " + model.nome_pessoa + " gravado com sucesso!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            return true;
        }

        /// <summary>
        /// Name required; a CPF (11 digits) or CNPJ (14 digits), when given, must be valid. Returns
        /// the reason of the refusal, or "".
        /// </summary>
        private string ValidaSalvar(Pessoa model, Form Form)
        {
            if (Form != null && !UteisForms.campoObrigatorio(Form))
                return "Campo obrigatório não informado.";
            if (string.IsNullOrWhiteSpace(model.nome_pessoa))
                return "Nome da pessoa não informado.";
            string doc = UteisForms.SoNumeros(model.DocumentoPessoa?.cpfCnpj);
            if ((doc.Length == 11 && !UteisForms.validaCpf(doc)) || (doc.Length == 14 && !UteisForms.validaCnpj(doc)) || (doc.Length > 0 && doc.Length != 11 && doc.Length != 14))
                return "CPF/CNPJ inválido: " + model.DocumentoPessoa.cpfCnpj;
            return "";
        }
    }
}
