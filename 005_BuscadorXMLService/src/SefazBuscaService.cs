/*
 * Downloads from SEFAZ, through the ACBrLib NF-e distribution service, the NF-e summaries
 * addressed to the company and stores each new one as a manifestacao_nota row. BuscarNovasNotas
 * reads the last NSU from the system configuration and asks for the batches after it. It hands
 * every ResDFe section to GravarNota and saves the returned NSU after each batch, repeating until
 * the service reports nothing new or maxNSU is reached. The CNPJ and UF sent come from
 * UteisEmpresa, while the id given to the constructor keys the stored NSU and each saved note.
 */
using ACBrConfig;
using ACBrLib.Core;
using ACBrLib.NFe;
using DAO;
using DB;
using POJOS;
using System;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using UTEIS;

namespace AGENTEIA.Services
{
    /// <summary>
    /// Busca na SEFAZ (distribuição DF-e pelo último NSU, pela ACBrLib) as NF-e destinadas à empresa
    /// carregada em UteisEmpresa e grava as novas em manifestacao_nota; o último NSU fica no config.
    /// </summary>
    public class SefazBuscaService
    {
        #region Atributos
        /// <summary>
        /// Configuration parameter under which the last NSU is kept per company; read once at the
        /// start and rewritten after every batch.
        /// </summary>
        private const string ParametroUltimoNSU = "ultimo_nsu_dfe";
        /// <summary>
        /// Namespace of the NF-e XML, required so the natOp element can be found with LINQ to XML.
        /// </summary>
        private static readonly XNamespace ns = "http://www.portalfiscal.inf.br/nfe";
        private readonly int _empresaId;
        /// <summary>
        /// Receives every status and progress line; with no subscriber the messages are simply
        /// dropped.
        /// </summary>
        public event Action<string> OnLog;
        #endregion

        public SefazBuscaService(int empresaId)
        {
            _empresaId = empresaId;
        }

        public void BuscarNovasNotas()
        {
            string ultNSU;
            // With no stored parameter yet, the run starts from NSU "0".
            using (SqlConnection conn = new ConexaoSql().Open())
                ultNSU = new ConfiguracaoSistemaDAO(conn).LocalizarRegistro(ParametroUltimoNSU, _empresaId)?.ValorParametro ?? "0";
            // The UF code is the first two digits of the company's IBGE city code, e.g. "4312345"
            // gives 43; a missing or one-character code sends 0.
            int cUF = (UteisEmpresa.CodIbge ?? "").Length >= 2 ? Convert.ToInt32(UteisEmpresa.CodIbge.Substring(0, 2)) : 0;
            int gravadas = 0;

            using (ACBrNFe nfe = new ACBrNFe(UteisNFeAcbr.ArquivoConfig))
            {
                while (true)
                {
                    // Each call asks for the documents after ultNSU and returns INI-style text,
                    // parsed so sections and keys can be read by name.
                    ACBrIniFile ret = ACBrIniFile.Parse(nfe.DistribuicaoDFePorUltNSU(cUF, UteisForms.SoNumeros(UteisEmpresa.Cnpj), ultNSU));
                    ACBrIniSection dist = ret["DistribuicaoDFe"];
                    Log("[SEFAZ] cStat " + dist["CStat"] + " - " + dist["XMotivo"] + " (ultNSU " + dist["ultNSU"] + ", maxNSU " + dist["maxNSU"] + ")");
                    // Status 137 ends the run without saving anything for this call; 138 is the
                    // only status that carries documents, and any other one throws, leaving the
                    // NSU of the last saved batch in place.
                    if (dist["CStat"] == "137")
                        break;
                    if (dist["CStat"] != "138")
                        throw new Exception("SEFAZ cStat " + dist["CStat"] + ": " + dist["XMotivo"]);

                    // A fresh connection per batch. Notes and the new NSU are written without a
                    // transaction, so a failure mid-batch keeps the notes already stored and the
                    // old NSU; the next run then skips those notes by key.
                    using (SqlConnection conn = new ConexaoSql().Open())
                    {
                        ManifestacaoNotaDAO rmManifestacaoDAO = new ManifestacaoNotaDAO(conn);
                        foreach (ACBrIniSection doc in ret.Where(s => s.Name.StartsWith("ResDFe")))
                            if (GravarNota(rmManifestacaoDAO, doc))
                                gravadas++;
                        ultNSU = dist["ultNSU"];
                        GravarUltimoNSU(new ConfiguracaoSistemaDAO(conn), ultNSU);
                    }
                    // A SEFAZ devolve no máximo 50 documentos por consulta: repete até alcançar o maxNSU.
                    if (Convert.ToInt64(ultNSU) >= Convert.ToInt64(dist["maxNSU"]))
                        break;
                }
            }
            Log("[SEFAZ] " + gravadas + " nota(s) nova(s) gravada(s). Ultimo NSU: " + ultNSU);
        }

        /// <summary>
        /// Returns false for a key already stored, so a batch fetched twice never duplicates a
        /// note.
        /// </summary>
        private bool GravarNota(ManifestacaoNotaDAO rmManifestacaoDAO, ACBrIniSection doc)
        {
            string chave = doc["chDFe"];
            if (rmManifestacaoDAO.LocalizarChaveNfe(chave, null) != null)
                return false;
            // natOp is read from the full XML because the summary keys lack it; "" when the
            // element is absent.
            string natOp = XElement.Parse(doc["XML"]).Descendants(ns + "natOp").Select(x => x.Value).FirstOrDefault() ?? "";
            // Series and number are cut from the 44-digit access key (3 digits from position 22, 9
            // from position 25) and parsed to drop leading zeros: "001" becomes "1" and
            // "000012345" becomes 12345. dhEmi keeps its clock time with the offset dropped, and
            // vNF is parsed with a dot decimal separator.
            ManifestacaoNota nota = new ManifestacaoNota
            {
                chave_nfe = chave,
                serie = Convert.ToInt32(chave.Substring(22, 3)).ToString(),
                numero_nota = Convert.ToInt32(chave.Substring(25, 9)),
                cpfcnpj_emitente = doc["CNPJCPF"],
                razao_social = doc["xNome"],
                ie = doc["IE"],
                data_emissao = DateTimeOffset.Parse(doc["dhEmi"], CultureInfo.InvariantCulture).DateTime,
                tipo_operacao = doc["tpNF"],
                valor_nf = decimal.Parse(doc["vNF"], CultureInfo.InvariantCulture),
                nsu = doc["NSU"],
                natureza_operacao = natOp,
                empresa_id = _empresaId.ToString()
            };
            // The row is inserted first, then the XML is attached by key in a second statement.
            rmManifestacaoDAO.InserirRegistro(nota, null);
            rmManifestacaoDAO.AtualizarXml(doc["XML"], chave, natOp, null);
            Log("[SEFAZ] NSU " + nota.nsu + " - NF-e " + chave + " de " + nota.razao_social + " gravada.");
            return true;
        }

        /// <summary>
        /// Inserts the parameter on the first run and updates it afterwards.
        /// </summary>
        private void GravarUltimoNSU(ConfiguracaoSistemaDAO rmConfigDAO, string ultNSU)
        {
            ConfiguracaoSistema rmConfig = new ConfiguracaoSistema { Parametro = ParametroUltimoNSU, ValorParametro = ultNSU, IdEmpresa = _empresaId };
            if (rmConfigDAO.LocalizarRegistro(ParametroUltimoNSU, _empresaId) == null)
                rmConfigDAO.InserirRegistro(rmConfig, null);
            else
                rmConfigDAO.AtualizarRegistro(rmConfig, null);
        }

        private void Log(string mensagem)
        {
            OnLog?.Invoke(mensagem);
        }
    }
}
