using ACBrLib.Core;
using ACBrLib.NFe;
using DAO;
using DB;
using POJOS;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using UTEIS;

namespace ACBrConfig
{
    public partial class TransmissaoACBr
    {
        /// <summary>
        /// Assina e envia o XML da nota pela ACBrLib e grava status, protocolo e XML autorizado. O cStat
        /// fica em cSTAT_Retorno e em ConfigRetaguarda.UltimocStat; uma rejeição lança exceção com o motivo.
        /// </summary>
        public void TransmitirACBr(string Ambiente, int IdNotaFiscal, int IdPessoa, string NomePessoa, string Email, string CpfCnpj,
            string Tipo, string Origem, string XmlEnvioNota, string XmlEnviadoSefaz, string ChaveNFe)
        {
            TipoTransmissao = Tipo;
            cSTAT_Retorno = "";
            XMLAutorizado = "";
            _chaveAnterior = UteisForms.SoNumeros(ChaveNFe ?? "");
            _xmlEnvioAnterior = XmlEnvioNota;
            try
            {
                // Nota já enviada antes: se a SEFAZ já a autorizou, grava o retorno sem reenviar.
                if (XmlEnviadoSefaz == "S" && _chaveAnterior.Length == 44
                    && ConsultarAntesDeReenviar(IdNotaFiscal, _chaveAnterior, XmlEnvioNota, _chaveAnterior.Substring(20, 2), Tipo) != null)
                    return;

                using (ACBrNFe nfe = new ACBrNFe(UteisNFeAcbr.ArquivoConfig))
                {
                    nfe.ConfigGravarValor(ACBrSessao.NFe, "Ambiente", Ambiente == "1" ? 0 : 1);
                    nfe.LimparLista();
                    nfe.CarregarXML(XmlEnvioNota);
                    nfe.Assinar();
                    nfe.Validar();
                    XmlEnvio = nfe.ObterXml(0);
                    chaveGerada = ExtrairChaveNFe(XmlEnvio);
                    string modelo = chaveGerada.Substring(20, 2);
                    string arqAssinado = RetornaCaminho_xml(modelo, chaveGerada, false);
                    Directory.CreateDirectory(Path.GetDirectoryName(arqAssinado));
                    File.WriteAllText(arqAssinado, XmlEnvio);
                    using (SqlConnection conn = new ConexaoSql().Open())
                    {
                        NfSaidaDAO rmNfSaidaDAO = new NfSaidaDAO(conn);
                        rmNfSaidaDAO.AtualizarXMLEnvio(IdNotaFiscal, XmlEnvio, null);
                        rmNfSaidaDAO.AtualizarChaveNfe(IdNotaFiscal, chaveGerada, null);
                        rmNfSaidaDAO.AtualizarStatusXMLEnvio(IdNotaFiscal, "", "S", null);
                    }

                    ACBrIniFile retEnvio = ACBrIniFile.Parse(nfe.Enviar(IdNotaFiscal, false, true));
                    ACBrIniSection ret = retEnvio["NFe" + chaveGerada];
                    string cStat = ret["CStat"], motivo = ret["XMotivo"];
                    cSTAT_Retorno = cStat;
                    UteisForms.ArquivoLog(ArquivoMensagem, "[TransmissaoACBr] - TransmitirACBr - " + Origem + " - IdNotaFiscal: " + IdNotaFiscal + " cStat = " + cStat + " - " + motivo);

                    if (cStat == "100" || cStat == "150" || cStat == "301" || cStat == "302")
                        GravarRetorno(IdNotaFiscal, modelo, chaveGerada, retEnvio["Envio"]["nRec"], ret["nProt"], ret["XML"], cStat == "150" ? 100 : Convert.ToInt32(cStat));
                    else if (cStat == "204" && ConsultarNFeXmlAutorizado(IdNotaFiscal, chaveGerada, XmlEnvio, modelo, Tipo).Sucesso)
                        UteisForms.ArquivoLog(ArquivoNotasErroDuplicidade, "NfSaidaId: " + IdNotaFiscal + " " + chaveGerada + " duplicidade (204) - autorizada recuperada na consulta");
                    else if (cStat == "539" && RecuperarChaveOriginal539(IdNotaFiscal, modelo, out string chave, out string protocolo, out string xml))
                        GravarRetorno(IdNotaFiscal, modelo, chave, "", protocolo, xml, 100);
                    else
                    {
                        cSTAT_Retorno = cStat;
                        UteisForms.ArquivoLog(ArquivoNotasErro, "NfSaidaId: " + IdNotaFiscal + " " + chaveGerada + " cStat " + cStat + " - " + motivo);
                        throw new Exception("Rejeição " + cStat + ": " + motivo);
                    }
                }
            }
            finally
            {
                ConfigRetaguarda.UltimocStat = cSTAT_Retorno;
            }
        }

        /// <summary>Consulta a chave na SEFAZ; autorizada (100/150), grava protocolo e XML na nota.</summary>
        public RetornoEventArgs ConsultarNFeXmlAutorizado(int IdNfSaida, string chave, string xmlEnvio, string ModeloNota, string Tipo)
        {
            DadoNFeRetorno retorno = ConsultaNFe(chave, xmlEnvio, ModeloNota);
            RetornoEventArgs ret = new RetornoEventArgs { Sucesso = retorno.cStat == "100" || retorno.cStat == "150" };
            if (ret.Sucesso)
            {
                // A consulta não traz recibo: fica o que o envio gravou na nota.
                string recibo;
                using (SqlConnection conn = new ConexaoSql().Open())
                    recibo = new NfSaidaDAO(conn).LocalizarRegistroByIdNfSaida(IdNfSaida, new List<string> { "recibo_sefaz" })?.recibo_sefaz ?? "";
                GravarRetorno(IdNfSaida, ModeloNota, chave, recibo, retorno.protocolo, retorno.xml, 100);
            }
            return ret;
        }

        public DadoNFeRetorno ConsultaNFe(string chave, string xml, string modelo)
        {
            using (ACBrNFe nfe = new ACBrNFe(UteisNFeAcbr.ArquivoConfig))
            {
                ACBrIniSection ret = ACBrIniFile.Parse(nfe.Consultar(chave))["Consulta"];
                return new DadoNFeRetorno { cStat = ret["CStat"], Motivo = ret["XMotivo"], protocolo = ret["nProt"], xml = ret["XML"] };
            }
        }

        /// <summary>Arquivo do XML da nota: assinado (chave-nfe.xml) ou autorizado (chave-procNFe.xml), por modelo.</summary>
        public string RetornaCaminho_xml(string modelo, string chave, bool autorizado)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "XML", modelo == "65" ? "NFCe" : "NFe", chave + (autorizado ? "-procNFe.xml" : "-nfe.xml"));
        }

        private void AtualizaStatusNf(int IdNfSaida, int StatusSefaz)
        {
            using (SqlConnection conn = new ConexaoSql().Open())
                new NfSaidaDAO(conn).AtualizaStatusSefaz(IdNfSaida, StatusSefaz, null);
        }

        private void GravarRetorno(int IdNotaFiscal, string modelo, string chave, string recibo, string protocolo, string xml, int StatusSefaz)
        {
            using (SqlConnection conn = new ConexaoSql().Open())
            {
                NfSaidaDAO rmNfSaidaDAO = new NfSaidaDAO(conn);
                rmNfSaidaDAO.AtualizarNfeAutorizada(IdNotaFiscal, recibo, protocolo, StatusSefaz, null);
                rmNfSaidaDAO.AtualizarChaveNfe(IdNotaFiscal, chave, null);
                new NfSaidaXmlDAO(conn).AtualizarXmlRetorno(new NfSaidaXml { nf_saida_id = IdNotaFiscal, xml_retorno = xml });
            }
            string arq = RetornaCaminho_xml(modelo, chave, true);
            Directory.CreateDirectory(Path.GetDirectoryName(arq));
            File.WriteAllText(arq, xml);
            chaveGerada = chave;
            XMLAutorizado = xml;
            cSTAT_Retorno = StatusSefaz.ToString();
            ConfigFrenteCaixa.StatusSefazRetorno = StatusSefaz;
            UteisForms.ArquivoLog(ArquivoNotasEnviadas, "NfSaidaId: " + IdNotaFiscal + " " + chave + " cStat " + StatusSefaz + " protocolo " + protocolo);
        }
    }
}
