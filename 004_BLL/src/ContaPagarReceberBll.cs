/*
 * Saves an account payable or receivable entered in a back-office form. The validation checks run
 * in order and the first failure becomes the message: it is shown in a box when ExibeMensagem is
 * set, raised through MsgErroException otherwise, and the method returns false. Valid data is
 * written by the DAO together with an audit entry, inside one transaction on a new connection, and
 * then committed.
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
    public class ContaPagarReceberBll
    {
        /// <summary>
        /// Validates and saves a payable ("P") or receivable ("R") with its cost-centre share
        /// (Rateio, may be null) in one transaction; "alterar" updates, any other action inserts.
        /// </summary>
        public bool SalvarRegistro(ContaPagarReceber model, DAO.ContaPagarReceberRateio Rateio, string _acao, Form Form, string NomeForm, bool ExibeMensagem)
        {
            // An empty msg means every check passed. Checks stop at the first failure, so a
            // missing required field is the only thing reported even if the amount is also
            // negative. The rateio share must be above 0 and at most 100: 100 passes, while 0 and
            // 100.5 are refused.
            string msg = "";
            if (Form != null && !UteisForms.campoObrigatorio(Form))
                msg = "Campo obrigatório não informado.";
            else if (model.receber_pagar != "P" && model.receber_pagar != "R")
                msg = "Informe se a conta é a pagar (P) ou a receber (R).";
            else if (model.valor_documento < 0)
                msg = "Valor do documento negativo.";
            else if (Rateio != null && (Rateio.Percentual <= 0 || Rateio.Percentual > 100))
                msg = "Percentual do rateio deve estar entre 0 e 100.";
            else if (!UteisForms.Permissoes(_acao == "alterar" ? "A" : "I", NomeForm, ConfigRetaguarda.IdLogin, "R"))
                msg = "Usuário sem acesso a " + (_acao == "alterar" ? "atualizar" : "incluir") + " dados!";
            if (msg != "")
            {
                if (ExibeMensagem)
                    MsgUI.Show(msg, "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                else
                    MsgErroException.GeraMsgException(msg);
                return false;
            }

            try
            {
                using (SqlConnection cn = new ConexaoSql().Open())
                {
                    // The DAO write and the audit row share this transaction, so the commit below
                    // saves both together.
                    SqlTransaction tran = cn.BeginTransaction();
                    ContaPagarReceberDAO dao = new ContaPagarReceberDAO(cn);
                    if (_acao == "alterar")
                        dao.AtualizarRegistro(model, Rateio, tran);
                    else
                        dao.InserirRegistro(model, Rateio, tran);
                    // The audit entry is labelled "Contas a Pagar" for P and "Contas a Receber"
                    // for R, and is marked "1" for an update and "0" for an insert.
                    new AuditoriaDAO(cn).InsereRegistroTransacao(ConfigRetaguarda.IdUsuario, UteisForms.DataServidor(), model.receber_pagar == "P" ? "Contas a Pagar" : "Contas a Receber", (_acao == "alterar" ? "Alterou" : "Inseriu") + " o registro : " + model.conta_pagar_receber_id + " documento : " + model.numero_documento, NomeForm, _acao == "alterar" ? "1" : "0", UteisEmpresa.IdEmpresa, tran);
                    tran.Commit();
                }
            }
            catch (Exception ex)
            {
                // The error is reported through MsgErroException and then rethrown, so false comes
                // only from validation refusals.
                MsgErroException.GeraMsgException("Metodo : ContaPagarReceberBll.SalvarRegistro\n Erro :" + ex.Message);
                throw;
            }
            return true;
        }
    }
}
