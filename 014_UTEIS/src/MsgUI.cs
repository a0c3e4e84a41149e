using System;
using System.Windows.Forms;

namespace UTEIS
{
    /// <summary>
    /// Mensagem ao usuário que também serve aos serviços: em modo serviço
    /// (ConfigRetaguarda.ModoServico) a mensagem vai para o log e a resposta é OK.
    /// </summary>
    public static class MsgUI
    {
        public static DialogResult Show(string Texto, string Titulo, MessageBoxButtons Botoes, MessageBoxIcon Icone)
        {
            if (POJOS.ConfigRetaguarda.ModoServico)
            {
                UteisForms.ArquivoLog(Application.StartupPath + "\\log_dia\\LogMensagens-" + DateTime.Now.ToString("ddMMyyyy") + ".txt", Titulo + ": " + Texto);
                return DialogResult.OK;
            }
            return MessageBox.Show(Texto, Titulo, Botoes, Icone);
        }
    }
}
