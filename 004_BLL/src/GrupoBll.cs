/*
 * Saves a product group from a back-office form. ValidaSalvar checks the required fields and the
 * name; the name is then checked for duplicates and the user for insert or update permission, and
 * each refusal shows a message box and returns false. An accepted group is written together with
 * an audit entry in one transaction on a new connection, then committed.
 */
using System;
using System.Data.SqlClient;
using System.Windows.Forms;
using DAO;
using DB;
using POJOS;
using UTEIS;

namespace BLL
{
    public class GrupoBll
    {
        /// <summary>
        /// Validates (name required and not used by another group) and saves the group in one
        /// transaction; "alterar" updates, any other action inserts. Refusals are shown and return false.
        /// </summary>
        public bool SalvarRegistro(Grupo model, string _acao, Form Form, string NomeForm)
        {
            if (!ValidaSalvar(model, Form))
                return false;
            // Looks up nome_grupo in table grupo, also passing the group's own grupo_id; a true
            // result shows the "já existe" message.
            if (UteisForms.ValidarDuplicidade("grupo_id", model.grupo_id.ToString(), "nome_grupo", "grupo", model.nome_grupo))
            {
                MsgUI.Show("Grupo : " + model.nome_grupo + " já existe!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            // The permission checked is "A" for "alterar" and "I" for any other action, matching
            // the update-or-insert choice below.
            if (!UteisForms.Permissoes(_acao == "alterar" ? "A" : "I", NomeForm, ConfigRetaguarda.IdLogin, "R"))
            {
                MsgUI.Show("Usuário sem acesso a " + (_acao == "alterar" ? "atualizar" : "incluir") + " dados!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            try
            {
                using (SqlConnection cn = new ConexaoSql().Open())
                {
                    SqlTransaction tran = cn.BeginTransaction();
                    GrupoDAO dao = new GrupoDAO(cn);
                    if (_acao == "alterar")
                        dao.AtualizarRegistro(model, tran);
                    else
                        dao.InserirRegistro(model, tran);
                    // The audit row shares the transaction and records "1" for an update and "0"
                    // for an insert, with the group's id and name in the text.
                    new AuditoriaDAO(cn).InsereRegistroTransacao(ConfigRetaguarda.IdUsuario, UteisForms.DataServidor(), "Grupo", (_acao == "alterar" ? "Alterou" : "Inseriu") + " o registro : " + model.grupo_id + " com descrição : " + model.nome_grupo, NomeForm, _acao == "alterar" ? "1" : "0", UteisEmpresa.IdEmpresa, tran);
                    tran.Commit();
                }
            }
            catch (Exception ex)
            {
                // Errors are reported and rethrown, so the caller sees false only for validation,
                // duplicate or permission refusals.
                MsgErroException.GeraMsgException("Metodo : GrupoBll.SalvarRegistro\n Erro :" + ex.Message);
                throw;
            }
            return true;
        }

        public bool ValidaSalvar(Grupo model, Form Form)
        {
            // A null Form skips the required-field check. When that check fails, false is returned
            // with no message from this method. The name must then be non-blank, and a
            // whitespace-only name counts as missing.
            if (Form != null && !UteisForms.campoObrigatorio(Form))
                return false;
            if (string.IsNullOrWhiteSpace(model.nome_grupo))
            {
                MsgUI.Show("Nome do grupo não informado.", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return false;
            }
            return true;
        }
    }
}
