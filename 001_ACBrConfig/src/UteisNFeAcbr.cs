using ACBrLib.Core;
using ACBrLib.NFe;
using POJOS;
using System;
using System.IO;

namespace ACBrConfig
{
    /// <summary>Grava no ACBrLib.ini o certificado e os parâmetros da ACBrLib da empresa carregada (ConfiguracaoSistema.acbr_*).</summary>
    public class UteisNFeAcbr
    {
        #region Atributos
        public static string ArquivoConfig = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ACBrLib.ini");
        #endregion

        public void CarregaConfig()
        {
            using (ACBrNFe nfe = new ACBrNFe(ArquivoConfig))
            {
                nfe.ConfigGravarValor(ACBrSessao.DFe, "NumeroSerie", ConfiguracaoSistema.acbr_numero_certificado);
                nfe.ConfigGravarValor(ACBrSessao.DFe, "ArquivoPFX", ConfiguracaoSistema.acbr_caminho_certificado);
                nfe.ConfigGravarValor(ACBrSessao.DFe, "Senha", ConfiguracaoSistema.acbr_senha_certificado);
                nfe.ConfigGravarValor(ACBrSessao.DFe, "DadosPFX", ConfiguracaoSistema.acbr_dadospfx_certificado);
                nfe.ConfigGravarValor(ACBrSessao.DFe, "SSLCryptLib", ConfiguracaoSistema.acbr_cript);
                nfe.ConfigGravarValor(ACBrSessao.DFe, "SSLHttpLib", ConfiguracaoSistema.acbr_httplib);
                nfe.ConfigGravarValor(ACBrSessao.DFe, "SSLXmlSignLib", ConfiguracaoSistema.acbr_xmlsign);
                nfe.ConfigGravarValor(ACBrSessao.NFe, "FormaEmissao", int.TryParse(ConfigFrenteCaixa.TpEmis, out int tpEmis) ? tpEmis - 1 : 0);
                nfe.ConfigGravarValor(ACBrSessao.NFe, "Timeout", ConfiguracaoSistema.acbr_timeout_nfe);
                nfe.ConfigGravarValor(ACBrSessao.NFe, "Tentativas", ConfiguracaoSistema.acbr_tentativas_nfe);
                nfe.ConfigGravarValor(ACBrSessao.NFe, "IntervaloTentativas", ConfiguracaoSistema.acbr_intervalo_nfe);
                nfe.ConfigGravarValor(ACBrSessao.NFe, "AguardarConsultaRet", ConfiguracaoSistema.acbr_aguardar_nfe);
                nfe.ConfigGravarValor(ACBrSessao.NFe, "AjustaAguardaConsultaRet", ConfiguracaoSistema.acbr_ajustar_aut_nfe);
                nfe.ConfigGravar();
            }
        }
    }
}
