using System;
using System.Windows.Forms;

namespace UTEIS
{
    /// <summary>
    /// Mensagem ao usuário que também serve aos serviços: em modo serviço
    /// (ConfigRetaguarda.ModoServico) a mensagem vai para o log e a resposta é a do primeiro botão.
    /// </summary>
    public static class MsgUI
    {
        public static DialogResult Show(string Texto, string Titulo, MessageBoxButtons Botoes, MessageBoxIcon Icone)
        {
            if (POJOS.ConfigRetaguarda.ModoServico)
            {
                UteisForms.ArquivoLog(Application.StartupPath + "\\log_dia\\LogMensagens-" + DateTime.Now.ToString("ddMMyyyy") + ".txt", Titulo + ": " + Texto);
                return Botoes == MessageBoxButtons.YesNo || Botoes == MessageBoxButtons.YesNoCancel ? DialogResult.Yes
                     : Botoes == MessageBoxButtons.AbortRetryIgnore ? DialogResult.Abort
                     : Botoes == MessageBoxButtons.RetryCancel ? DialogResult.Retry : DialogResult.OK;
            }
            return MessageBox.Show(Texto, Titulo, Botoes, Icone);
        }
    }
}
