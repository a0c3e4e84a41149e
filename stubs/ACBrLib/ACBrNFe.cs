// Stand-in for ACBrLib.NFe.ACBrNFe (the ACBrLib NF-e wrapper) and for SEFAZ behind it. Everything is
// computed in-process from the XML given and from the folders named in the [SefazStandIn] section of
// the INI: PastaSefaz (the notes SEFAZ has received, one <chave>.xml each), PastaDFe (documents
// addressed to companies, served by DF-e distribution; NSU = order of arrival per recipient) and
// EmitentesIrregulares (CNPJs whose notes are denied, cStat 301).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using ACBrLib.Core;

namespace ACBrLib.NFe
{
    public sealed class ACBrNFe : ACBrLibHandle
    {
        private static readonly XNamespace ns = "http://www.portalfiscal.inf.br/nfe";
        private static readonly XNamespace dsig = "http://www.w3.org/2000/09/xmldsig#";
        private readonly List<XDocument> notas = new List<XDocument>();

        public ACBrNFe(string eArqConfig = "", string eChaveCrypt = "") : base(eArqConfig) { }

        public void LimparLista() => notas.Clear();

        public void CarregarXML(string eArquivoOuXml)
        {
            try { notas.Add(XDocument.Parse(File.Exists(eArquivoOuXml) ? File.ReadAllText(eArquivoOuXml) : eArquivoOuXml)); }
            catch (Exception ex) { throw new ACBrException("Erro ao carregar o XML da NF-e: " + ex.Message); }
        }

        public string ObterXml(int AIndex) => notas[AIndex].Root.ToString(SaveOptions.DisableFormatting);

        /// <summary>
        /// Unlike ACBrLib, which signs with the certificate's private key, this opens no
        /// certificate: the signature value is only a Base64 SHA-1 of the digest joined to the
        /// NumeroSerie and ArquivoPFX text, and the digest hashes the unformatted infNFe without
        /// canonicalization.
        /// </summary>
        public void Assinar()
        {
            string cert = config["DFe"]["NumeroSerie"] + config["DFe"]["ArquivoPFX"];
            if (cert == "") throw new ACBrException("Certificado digital não informado (NumeroSerie/ArquivoPFX).");
            foreach (XDocument d in notas)
            {
                XElement nfe = NFe(d), inf = nfe.Element(ns + "infNFe");
                nfe.Elements(dsig + "Signature").Remove();
                string digest = Hash(inf.ToString(SaveOptions.DisableFormatting));
                nfe.Add(new XElement(dsig + "Signature", new XElement(dsig + "SignedInfo", new XElement(dsig + "Reference",
                    new XAttribute("URI", "#" + (string)inf.Attribute("Id")), new XElement(dsig + "DigestValue", digest))),
                    new XElement(dsig + "SignatureValue", Hash(digest + cert))));
            }
        }

        /// <summary>
        /// ACBrLib validates the XML against the official schemas. This only checks the key's
        /// format and check digit, that the key matches the note's fields, four required fields and
        /// at least one det item.
        /// </summary>
        public void Validar()
        {
            foreach (XDocument d in notas)
            {
                XElement nfe = NFe(d), inf = nfe?.Element(ns + "infNFe");
                if (inf == null) Falha("elemento NFe/infNFe ausente");
                string chave = ((string)inf.Attribute("Id") ?? "").Replace("NFe", "");
                if (chave.Length != 44 || !chave.All(char.IsDigit)) Falha("Id do infNFe não é NFe + chave de 44 dígitos");
                if (DV(chave.Substring(0, 43)) != chave[43] - '0') Falha("dígito verificador da chave de acesso inválido");
                string dhEmi = V(inf, "ide", "dhEmi");
                string montada = V(inf, "ide", "cUF").PadLeft(2, '0') + (dhEmi.Length >= 7 ? dhEmi.Substring(2, 2) + dhEmi.Substring(5, 2) : "")
                    + V(inf, "emit", "CNPJ") + V(inf, "ide", "mod") + V(inf, "ide", "serie").PadLeft(3, '0') + V(inf, "ide", "nNF").PadLeft(9, '0')
                    + V(inf, "ide", "tpEmis") + V(inf, "ide", "cNF").PadLeft(8, '0') + V(inf, "ide", "cDV");
                if (montada != chave) Falha("chave de acesso difere dos dados da nota (" + montada + ")");
                foreach (string[] obrig in new[] { new[] { "ide", "natOp" }, new[] { "ide", "tpAmb" }, new[] { "emit", "xNome" }, new[] { "total", "ICMSTot", "vNF" } })
                    if (V(inf, obrig) == "") Falha("campo obrigatório ausente: " + string.Join("/", obrig));
                if (!inf.Elements(ns + "det").Any()) Falha("nota sem itens (det)");
            }
        }

        /// <summary>
        /// The imprimir, sincrono and zipado arguments are ignored here, so no DANFE is printed
        /// after authorization as ACBrLib would do. Each note is checked in order for wrong
        /// environment (252), an existing file (204), and the same key body with a different key
        /// (539), and only otherwise gets 301 or 100.
        /// </summary>
        public string Enviar(int aLote, bool imprimir = false, bool sincrono = false, bool zipado = false)
        {
            if (notas.Count == 0) throw new ACBrException("Nenhuma NF-e carregada.");
            Validar();
            ACBrIniFile ret = new ACBrIniFile();
            string pasta = Pasta("PastaSefaz", "sefaz"), ambiente = config["NFe"]["Ambiente"] == "0" ? "1" : "2";
            Directory.CreateDirectory(pasta);
            foreach (XDocument d in notas)
            {
                XElement nfe = NFe(d), inf = nfe.Element(ns + "infNFe");
                string chave = ((string)inf.Attribute("Id")).Substring(3), tpAmb = V(inf, "ide", "tpAmb"), cUF = V(inf, "ide", "cUF");
                string digVal = nfe.Descendants(dsig + "DigestValue").Select(x => x.Value).FirstOrDefault();
                if (digVal == null) throw new ACBrException("NF-e " + chave + " não assinada.");
                ret["Envio"]["CStat"] = "104"; ret["Envio"]["XMotivo"] = "Lote processado"; ret["Envio"]["tpAmb"] = ambiente; ret["Envio"]["cUF"] = cUF;
                ret["Envio"]["nRec"] = cUF + "0" + aLote.ToString("D13");
                ACBrIniSection s = ret["NFe" + chave];
                s["chDFe"] = chave; s["tpAmb"] = tpAmb; s["digVal"] = digVal; s["dhRecbto"] = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:sszzz");
                string arq = Path.Combine(pasta, chave + ".xml");
                if (tpAmb != ambiente) { s["CStat"] = "252"; s["XMotivo"] = "Rejeição: Ambiente informado diverge do Ambiente de recebimento"; }
                else if (File.Exists(arq)) { s["CStat"] = "204"; s["XMotivo"] = "Rejeição: Duplicidade de NF-e"; }
                else if (Directory.GetFiles(pasta, "*.xml").Select(Path.GetFileNameWithoutExtension).Any(n => n.Length == 44 && n.Substring(6, 28) == chave.Substring(6, 28)))
                { s["CStat"] = "539"; s["XMotivo"] = "Rejeição: Duplicidade de NF-e com diferença na Chave de Acesso"; }
                else
                {
                    bool denegada = config["SefazStandIn"]["EmitentesIrregulares"].Split(';', ',').Contains(V(inf, "emit", "CNPJ"));
                    s["CStat"] = denegada ? "301" : "100";
                    s["XMotivo"] = denegada ? "Uso Denegado: Irregularidade fiscal do emitente" : "Autorizado o uso da NF-e";
                    s["nProt"] = tpAmb + cUF.PadLeft(2, '0') + DateTime.Now.ToString("yy") + (Directory.GetFiles(pasta).Length + 1).ToString("D10");
                    XElement proc = new XElement(ns + "nfeProc", new XAttribute("versao", "4.00"), new XElement(nfe),
                        new XElement(ns + "protNFe", new XAttribute("versao", "4.00"), new XElement(ns + "infProt",
                            new XElement(ns + "tpAmb", tpAmb), new XElement(ns + "verAplic", "SefazStandIn"), new XElement(ns + "chNFe", chave),
                            new XElement(ns + "dhRecbto", s["dhRecbto"]), new XElement(ns + "nProt", s["nProt"]), new XElement(ns + "digVal", digVal),
                            new XElement(ns + "cStat", s["CStat"]), new XElement(ns + "xMotivo", s["XMotivo"]))));
                    proc.Save(arq, SaveOptions.DisableFormatting);
                    s["XML"] = Linha(proc.ToString(SaveOptions.DisableFormatting));
                }
            }
            return ret.ToString();
        }

        /// <summary>
        /// AExtrairEventos is ignored, so no events are returned. A key with no file in PastaSefaz
        /// gives cStat 217 and is never queried online.
        /// </summary>
        public string Consultar(string eChaveOuNFe, bool AExtrairEventos = false)
        {
            string chave = new string((File.Exists(eChaveOuNFe) ? "" : eChaveOuNFe ?? "").Where(char.IsDigit).ToArray());
            if (chave.Length != 44 && notas.Count > 0) chave = ((string)NFe(notas[0]).Element(ns + "infNFe").Attribute("Id")).Substring(3);
            if (chave.Length != 44 || DV(chave.Substring(0, 43)) != chave[43] - '0') throw new ACBrException("Chave de acesso inválida: " + eChaveOuNFe);
            ACBrIniFile ret = new ACBrIniFile();
            ACBrIniSection s = ret["Consulta"];
            s["chNFe"] = chave;
            string arq = Path.Combine(Pasta("PastaSefaz", "sefaz"), chave + ".xml");
            if (!File.Exists(arq)) { s["CStat"] = "217"; s["XMotivo"] = "Rejeição: NF-e não consta na base de dados da SEFAZ"; return ret.ToString(); }
            XElement proc = XElement.Load(arq), prot = proc.Descendants(ns + "infProt").First();
            foreach (string campo in new[] { "tpAmb", "dhRecbto", "nProt", "digVal", "cStat", "xMotivo" })
                s[campo == "cStat" ? "CStat" : campo == "xMotivo" ? "XMotivo" : campo] = prot.Element(ns + campo).Value;
            s["XML"] = Linha(proc.ToString(SaveOptions.DisableFormatting));
            return ret.ToString();
        }

        /// <summary>
        /// acUFAutor is ignored. Each call returns at most 50 documents, which matches the
        /// service's batch limit.
        /// </summary>
        public string DistribuicaoDFePorUltNSU(int acUFAutor, string eCNPJCPF, string eultNSU)
        {
            string doc = new string((eCNPJCPF ?? "").Where(char.IsDigit).ToArray()), pasta = Pasta("PastaDFe", "dfe");
            long ult = long.TryParse(eultNSU, out long u) ? u : 0;
            List<XElement> docs = new List<XElement>();
            if (Directory.Exists(pasta))
                foreach (FileInfo f in new DirectoryInfo(pasta).GetFiles("*.xml").OrderBy(f => f.LastWriteTimeUtc).ThenBy(f => f.Name, StringComparer.Ordinal))
                {
                    XElement raiz;
                    try { raiz = XElement.Load(f.FullName); } catch (Exception ex) { throw new ACBrException("DF-e " + f.Name + ": " + ex.Message); }
                    XElement inf = (raiz.Name == ns + "NFe" ? raiz : raiz.Element(ns + "NFe"))?.Element(ns + "infNFe");
                    if (inf != null && (V(inf, "dest", "CNPJ") + V(inf, "dest", "CPF")) == doc) docs.Add(raiz);
                }
            ACBrIniFile ret = new ACBrIniFile();
            ACBrIniSection r = ret["DistribuicaoDFe"];
            int n = 0;
            for (long i = ult; i < docs.Count && n < 50; i++)
            {
                XElement inf = docs[(int)i].Descendants(ns + "infNFe").First();
                ACBrIniSection s = ret["ResDFe" + (++n).ToString("000")];
                s["NSU"] = (i + 1).ToString("D15"); s["chDFe"] = ((string)inf.Attribute("Id")).Substring(3);
                s["CNPJCPF"] = V(inf, "emit", "CNPJ"); s["xNome"] = V(inf, "emit", "xNome"); s["IE"] = V(inf, "emit", "IE");
                s["dhEmi"] = V(inf, "ide", "dhEmi"); s["tpNF"] = V(inf, "ide", "tpNF"); s["vNF"] = V(inf, "total", "ICMSTot", "vNF");
                s["schema"] = docs[(int)i].Name.LocalName + "_v4.00.xsd"; s["XML"] = Linha(docs[(int)i].ToString(SaveOptions.DisableFormatting));
            }
            r["CStat"] = n > 0 ? "138" : "137";
            r["XMotivo"] = n > 0 ? "Documento(s) localizado(s)" : "Nenhum documento localizado";
            r["ultNSU"] = (n > 0 ? ult + n : Math.Max(ult, docs.Count)).ToString("D15");
            r["maxNSU"] = docs.Count.ToString("D15");
            return ret.ToString();
        }

        private string Pasta(string chave, string padrao) =>
            config["SefazStandIn"][chave] != "" ? config["SefazStandIn"][chave] : Path.Combine(Path.GetTempPath(), "acbrlib_standin", padrao);

        private static XElement NFe(XDocument d) => d.Root.Name == ns + "NFe" ? d.Root : d.Root.Element(ns + "NFe");

        private static string V(XElement e, params string[] caminho)
        {
            foreach (string p in caminho) e = e?.Element(ns + p);
            return e?.Value ?? "";
        }

        private static int DV(string chave43)
        {
            int soma = 0, peso = 2;
            for (int i = chave43.Length - 1; i >= 0; i--) { soma += (chave43[i] - '0') * peso; peso = peso == 9 ? 2 : peso + 1; }
            return soma % 11 < 2 ? 0 : 11 - soma % 11;
        }

        private static string Hash(string texto) => Convert.ToBase64String(SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(texto)));

        private static string Linha(string xml) => xml.Replace("\r", "&#13;").Replace("\n", "&#10;");

        private static void Falha(string motivo) => throw new ACBrException("Falha na validação dos dados da nota: " + motivo);
    }
}
