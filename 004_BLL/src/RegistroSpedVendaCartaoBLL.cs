/*
 * Runs the business rules for RegistroSpedVendaCartao records. Each public operation opens its own
 * SQL connection through ConexaoSql and hands the database work to RegistroSpedVendaCartaoDAO. It
 * then reports the outcome to the user in a message box. Delete, update and insert are each gated
 * by UteisForms.Permissoes with their own letter (D, A, I). Once the DAO call has run, each writes
 * an audit row through AuditoriaDAO. Exceptions are rethrown to the caller; SalvarRegistro also
 * reports them through MsgErroException before rethrowing.
 */
using System;
using System.Windows.Forms;
using POJOS;
using DB;
using System.Data.SqlClient;
using UTEIS;
using DAO;

namespace BLL
{
    /// <summary>
    /// Implements IBLL for RegistroSpedVendaCartao so screens can drive lookup, save and delete
    /// through the same interface.
    /// </summary>
    public class RegistroSpedVendaCartaoBLL : IBLL<RegistroSpedVendaCartao>
    {
        public void Dispose()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns false without touching the database when the user lacks delete permission.
        /// Otherwise the result is whatever RegistroSpedVendaCartaoDAO.ExcluirRegistro reports.
        /// </summary>
        public bool ExcluirRegistro(RegistroSpedVendaCartao model, string NomeForm)
        {
            bool retorno = false;

            try
            {
                // The permission check runs before the connection is opened, so a refused user
                // never costs a database round trip.
                if (!UteisForms.Permissoes("D", NomeForm, ConfigRetaguarda.IdLogin, "R")) { MessageBox.Show("Usuário sem acesso a exclusão!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Information); return false; }

                ConexaoSql cs = new ConexaoSql();
                using (SqlConnection cn = cs.Open())
                {
                    // The audit row and the success message below are written only when this call
                    // reports success; the caller learns the real outcome from the returned flag.
                    retorno = new RegistroSpedVendaCartaoDAO(cn).ExcluirRegistro(model);
                    if (!retorno) { return retorno; }

                    // The audit text identifies the row by registro_1600_id and data_movimento,
                    // the same two values shown in the confirmation message.
                    AuditoriaDAO.InsereRegistro(ConfigRetaguarda.IdUsuario, UteisForms.DataServidor(), "Registro_1600", "Excluir o registro : " + model.registro_1600_id.ToString() + " com data : " + model.data_movimento.ToString(), NomeForm, "2", UteisEmpresa.IdEmpresa, null);

                    System.Windows.Forms.MessageBox.Show("Registro : " + model.registro_1600_id.ToString() + " com descrição : " + model.data_movimento.ToString() + " excluído com sucesso!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            catch (Exception ex)
            { throw ex; }

            return retorno;
        }

        /// <summary>
        /// Returns null when Id is empty, when UteisForms.ValidaConvertStringTOInt rejects it, or
        /// when the DAO finds nothing. In these cases the caller gets no exception. For example, Id
        /// "12" is parsed to 12 and passed to the DAO as the single-element key array { 12 }.
        /// </summary>
        public RegistroSpedVendaCartao LocalizarRegistro(string Id)
        {
            RegistroSpedVendaCartao model = null;

            if (Id == "") { return model; }

            try
            {
                if (UteisForms.ValidaConvertStringTOInt(Id))
                {
                    ConexaoSql cs = new ConexaoSql();
                    using (SqlConnection cn = cs.Open())
                    {
                        model = new RegistroSpedVendaCartaoDAO(cn).LocalizarRegistro(new object[] { int.Parse(Id) });
                        cs.Close();
                    }
                }
            }
            catch (Exception ex)
            { throw ex; }

            return model;
        }

        /// <summary>
        /// Only the exact, case-sensitive value "alterar" in _acao selects an update. Any other
        /// value, including null or "Alterar", falls through to an insert. Returns true only after
        /// the DAO call, the audit row and the message box all complete without an exception.
        /// </summary>
        public bool SalvarRegistro(RegistroSpedVendaCartao model, string _acao, Form Form, string NomeForm)
        {
            // Validation runs before any connection is opened, so a form with unfilled required
            // fields returns false with no database work.
            if (!ValidaSalvar(model, Form)) { return false; }

            bool retorno = false;
            try
            {
                ConexaoSql cs = new ConexaoSql();
                using (SqlConnection cn = cs.Open())
                {
                    RegistroSpedVendaCartaoDAO reg = new RegistroSpedVendaCartaoDAO(cn);

                    if (_acao == "alterar")
                    {
                        // This permission check runs after the connection is opened. The early
                        // return still leaves the using block, which disposes the connection.
                        if (!UteisForms.Permissoes("A", NomeForm, ConfigRetaguarda.IdLogin, "R")) { MessageBox.Show("Usuário sem acesso a atualizar dados!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Information); return false; }

                        reg.AtualizarRegistro(model);
                        AuditoriaDAO.InsereRegistro(ConfigRetaguarda.IdUsuario, UteisForms.DataServidor(), "Cargo", "Alterou o registro : " + model.registro_1600_id.ToString() + " com descrição : " + model.data_movimento.ToString(), NomeForm, "1", UteisEmpresa.IdEmpresa, null);
                        System.Windows.Forms.MessageBox.Show("Registro : " + model.registro_1600_id.ToString() + " com descrição : " + model.data_movimento.ToString() + " alterado com sucesso!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        retorno = true;
                    }
                    else
                    {
                        if (!UteisForms.Permissoes("I", NomeForm, ConfigRetaguarda.IdLogin, "R")) { MessageBox.Show("Usuário sem acesso a incluir dados!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Information); return false; }

                        reg.InserirRegistro(model, null);
                        AuditoriaDAO.InsereRegistro(ConfigRetaguarda.IdUsuario, UteisForms.DataServidor(), "Cargo", "Inseriu o registro : " + model.registro_1600_id.ToString() + " com descrição : " + model.data_movimento.ToString(), NomeForm, "0", UteisEmpresa.IdEmpresa, null);
                        System.Windows.Forms.MessageBox.Show("Registro : " + model.registro_1600_id.ToString() + " com descrição : " + model.data_movimento.ToString() + " inserido com sucesso!", "Atenção", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        retorno = true;
                    }
                    cs.Close();
                }
            }
            catch (Exception ex)
            {
                // Logs the failure through MsgErroException and then rethrows, so the caller still
                // receives the exception.
                MsgErroException.GeraMsgException("Metodo : CargoBll.SalvarRegistro" + "\n Erro :" + ex.Message);
                throw ex;
            }

            return retorno;
        }

        /// <summary>
        /// Checks only the form: false when it is null, otherwise the answer of
        /// UteisForms.campoObrigatorio. The model argument is not inspected.
        /// </summary>
        public bool ValidaSalvar(RegistroSpedVendaCartao model, Form NomeForm)
        {
            if (NomeForm == null) { return false; }

            if (!UteisForms.campoObrigatorio(NomeForm)) { return false; }

            return true;
        }
    }
}
