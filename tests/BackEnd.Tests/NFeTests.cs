/*
 * Tests the NFC-e concentrator service, the XML fetch service and TransmissaoACBr against the
 * erp_nfe database. Each test instance has its own temporary folder, and the constructor writes
 * that folder into the SefazStandIn section of the ACBr configuration file. A test creates a
 * company with a random CNPJ and inserts pending notes whose XML Nota builds with a computed
 * access key. It then writes a config.xml naming the companies and calls the service's private
 * CarregarConfiguracao and then OnTimerTick, which is one cycle. Results are read back from
 * nf_saida, nf_saida_xml, manifestacao_nota, config and servico_execucao, and log lines are
 * collected through OnLog.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using ACBrConfig;
using ACBrLib.Core;
using BuscadorXML.Service;
using ConcentradorNFCe.Service;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>Concentrador NFC-e (006), buscador de XML (005) e TransmissaoACBr (001) sobre o stand-in da ACBrLib (banco erp_nfe).</summary>
    public class NFeTests
    {
        /// <summary>
        /// Every test uses this database, and its connection string is also written into each
        /// company entry of config.xml.
        /// </summary>
        const string Banco = "erp_nfe";
        /// <summary>
        /// A single static instance supplies the random CNPJs, cNF codes and NCM codes for all
        /// tests.
        /// </summary>
        static readonly Random rnd = new Random();
        /// <summary>
        /// xUnit creates a new class instance for each test, so each test gets a distinct folder
        /// under the system temp path.
        /// </summary>
        readonly string pasta = Path.Combine(Path.GetTempPath(), "nfe_tests_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Collects the lines that the services raise through OnLog, for assertions on log text.
        /// </summary>
        readonly List<string> log = new List<string>();

        /// <summary>
        /// Passing "" leaves no emitter in EmitentesIrregulares. Only the denial test calls Sefaz
        /// again, with its own CNPJ.
        /// </summary>
        public NFeTests() => Sefaz("");

        /// <summary>
        /// Loads the ACBr configuration file, points its folders at this instance's temp folder,
        /// sets the irregular-emitter list and saves the file back. The services only see the
        /// values that are saved before a cycle runs.
        /// </summary>
        void Sefaz(string irregulares)
        {
            ACBrIniFile ini = ACBrIniFile.Load(UteisNFeAcbr.ArquivoConfig);
            ini["SefazStandIn"]["PastaSefaz"] = Path.Combine(pasta, "sefaz");
            ini["SefazStandIn"]["PastaDFe"] = Path.Combine(pasta, "dfe");
            ini["SefazStandIn"]["EmitentesIrregulares"] = irregulares;
            ini.Save(UteisNFeAcbr.ArquivoConfig);
        }

        /// <summary>
        /// Returns the first column of the first row, or null when there are no rows.
        /// </summary>
        static object Escalar(SqlConnection cn, string sql) { using (var cmd = new SqlCommand(sql, cn)) return cmd.ExecuteScalar(); }

        /// <summary>
        /// The CNPJ is "9", then a nine-digit random number, then "0001", which is always 14
        /// characters. For example, 123456789 gives "91234567890001". The new company's id is read
        /// back as the largest empresa_id.
        /// </summary>
        static int NovaEmpresa(SqlConnection cn, out string cnpj)
        {
            cnpj = "9" + rnd.Next(100000000, 999999999) + "0001";
            TestDb.Executar(cn, "INSERT INTO empresa (nome_empresa, razao_social, cnpj, ie, codibge, nfe_ambiente, inativa) VALUES ('LOJA', 'LOJA " + cnpj + "', '" + cnpj + "', '111', '3550308', '2', 'N')");
            return Convert.ToInt32(Escalar(cn, "SELECT MAX(empresa_id) FROM empresa"));
        }

        // XML de NF-e com chave de acesso calculada (dígito verificador errado quando pedido).
        static string Nota(string cnpj, string mod, int nNF, string dest = "", bool dvErrado = false)
        {
            // The key is built in append order from 2+4+14+2+3+9+1+8 = 43 digits: the fixed
            // prefix, yyMM, the CNPJ, the model, the fixed part, nNF padded to nine digits, "1",
            // and the eight-digit cNF.
            string cNF = rnd.Next(10000000, 99999999).ToString(), c43 = "35" + DateTime.Now.ToString("yyMM") + cnpj + mod + "001" + nNF.ToString("D9") + "1" + cNF;
            int soma = 0;
            // The weighted sum runs from the rightmost digit, with weights 2 through 9 that
            // restart at 2 after 9.
            for (int i = 0, p = 2; i < 43; i++, p = p == 9 ? 2 : p + 1) soma += (c43[42 - i] - '0') * p;
            // A remainder of 0 or 1 gives check digit 0; otherwise the digit is 11 minus the
            // remainder. A sum of 104 has remainder 5 and gives 6, while a sum of 100 has
            // remainder 1 and gives 0. The result is always between 0 and 9.
            int dv = soma % 11 < 2 ? 0 : 11 - soma % 11;
            // When dvErrado is set, the Id gets (dv + 1) % 10, which always differs from dv. The
            // cDV element still carries the correct dv.
            return "<NFe xmlns=\"http://www.portalfiscal.inf.br/nfe\"><infNFe versao=\"4.00\" Id=\"NFe" + c43 + (dvErrado ? (dv + 1) % 10 : dv) + "\"><ide><cUF>35</cUF><cNF>" + cNF
                + "</cNF><natOp>VENDA</natOp><mod>" + mod + "</mod><serie>1</serie><nNF>" + nNF + "</nNF><dhEmi>" + DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss") + "-03:00</dhEmi><tpNF>1</tpNF><tpAmb>2</tpAmb><tpEmis>1</tpEmis><cDV>" + dv
                + "</cDV></ide><emit><CNPJ>" + cnpj + "</CNPJ><xNome>EMITENTE " + cnpj + "</xNome><IE>123</IE></emit>" + (dest == "" ? "" : "<dest><CNPJ>" + dest + "</CNPJ></dest>")
                + "<det nItem=\"1\"><prod><cProd>1</cProd><xProd>ITEM</xProd><vProd>10.00</vProd></prod></det><total><ICMSTot><vNF>10.00</vNF></ICMSTot></total></infNFe></NFe>";
        }

        /// <summary>
        /// Inserts a model 65 note with status_sefaz 1, the state these tests treat as pending, and
        /// stores the given XML as its xml_envio. It returns the new nf_saida_id.
        /// </summary>
        static int NfcePendente(SqlConnection cn, int empresa, string xml)
        {
            TestDb.Executar(cn, "INSERT INTO nf_saida (modelo, serie, numero_nota, status_sefaz, empresa_id, pessoa_id, cpfcnpj, nome_pessoa, xml_enviado_sefaz) VALUES ('65', '1', 1, 1, " + empresa + ", 1, '', 'CONSUMIDOR', 'N')");
            int id = Convert.ToInt32(Escalar(cn, "SELECT MAX(nf_saida_id) FROM nf_saida"));
            TestDb.Executar(cn, "INSERT INTO nf_saida_xml (nf_saida_id, empresa_id, xml_envio) VALUES (" + id + ", " + empresa + ", '" + xml + "')");
            return id;
        }

        // Um ciclo do serviço como o timer o roda: lê o config.xml e processa as empresas.
        void Ciclo(object servico, string intervalo, params int[] empresas)
        {
            // intervalo is a raw XML fragment, so each service gets its own element: seconds for
            // the concentrator and minutes for the fetcher. The file is written to the base
            // directory before the service loads it.
            File.WriteAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.xml"), "<Config>" + intervalo + "<Empresas>" + string.Concat(empresas.Select(e =>
                "<Empresa><empresa_id>" + e + "</empresa_id><connection_string>" + TestDb.Texto(Banco) + "</connection_string><certificado_modo>arquivo</certificado_modo><cert_arquivo_pfx>cert.pfx</cert_arquivo_pfx></Empresa>")) + "</Empresas></Config>");
            // CarregarConfiguracao has to run before OnTimerTick. OnTimerTick takes a single
            // argument, so it is passed an array holding one null; a null argument list would not
            // match its parameter count.
            foreach (string m in new[] { "CarregarConfiguracao", "OnTimerTick" })
                servico.GetType().GetMethod(m, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(servico, m == "OnTimerTick" ? new object[] { null } : null);
        }

        /// <summary>
        /// A new service is built on every call, so each call reloads config.xml and runs a cycle
        /// of its own.
        /// </summary>
        void Concentrador(params int[] empresas)
        {
            var s = new ConcentradorNFCeWindowsService();
            s.OnLog += log.Add;
            Ciclo(s, "<intervalo_segundos>15</intervalo_segundos>", empresas);
        }

        /// <summary>
        /// Both pending notes should end with status 100 and a 15-character protocol, and that
        /// protocol should appear inside the returned XML.
        /// </summary>
        [Fact]
        public void Concentrador_TransmiteAsNfcePendentesEGravaProtocoloEXml()
        {
            using (var cn = TestDb.Abrir(Banco))
            {
                int emp = NovaEmpresa(cn, out string cnpj);
                int[] notas = { NfcePendente(cn, emp, Nota(cnpj, "65", 1)), NfcePendente(cn, emp, Nota(cnpj, "65", 2)) };
                Concentrador(emp);
                foreach (int id in notas)
                {
                    Assert.Equal(100, Convert.ToInt32(Escalar(cn, "SELECT status_sefaz FROM nf_saida WHERE nf_saida_id = " + id)));
                    string prot = (string)Escalar(cn, "SELECT protocolo_sefaz FROM nf_saida WHERE nf_saida_id = " + id);
                    Assert.Equal(15, prot.Length);
                    Assert.Contains("<nProt>" + prot + "</nProt>", (string)Escalar(cn, "SELECT xml_retorno FROM nf_saida_xml WHERE nf_saida_id = " + id));
                }
                // UltimocStat is static, so it holds the cStat of the last answer in this process.
                Assert.Equal("100", POJOS.ConfigRetaguarda.UltimocStat);

                // pending again after a send: the status query recovers it and the first send's receipt stays
                string recibo = (string)Escalar(cn, "SELECT recibo_sefaz FROM nf_saida WHERE nf_saida_id = " + notas[0]);
                Assert.NotEmpty(recibo);
                // Only the status and protocol are reset; recibo_sefaz keeps the first send's
                // value. The second cycle has to return the note to 100 without replacing that
                // receipt.
                TestDb.Executar(cn, "UPDATE nf_saida SET status_sefaz = 1, protocolo_sefaz = '' WHERE nf_saida_id = " + notas[0]);
                Concentrador(emp);
                Assert.Equal(100, Convert.ToInt32(Escalar(cn, "SELECT status_sefaz FROM nf_saida WHERE nf_saida_id = " + notas[0])));
                Assert.Equal(15, ((string)Escalar(cn, "SELECT protocolo_sefaz FROM nf_saida WHERE nf_saida_id = " + notas[0])).Length);
                Assert.Equal(recibo, Escalar(cn, "SELECT recibo_sefaz FROM nf_saida WHERE nf_saida_id = " + notas[0]));
            }
        }

        /// <summary>
        /// Company A's note has a wrong check digit, while company B's note is valid. Both
        /// companies are processed in the same cycle.
        /// </summary>
        [Fact]
        public void Concentrador_NotaRejeitadaFicaComErroEOCicloSegue()
        {
            using (var cn = TestDb.Abrir(Banco))
            {
                int empA = NovaEmpresa(cn, out string cnpjA), empB = NovaEmpresa(cn, out string cnpjB);
                int ruim = NfcePendente(cn, empA, Nota(cnpjA, "65", 1, dvErrado: true)), boa = NfcePendente(cn, empB, Nota(cnpjB, "65", 1));
                Concentrador(empA, empB);
                // The rejected note gets status 2, and its observacao carries the reason text.
                Assert.Equal(2, Convert.ToInt32(Escalar(cn, "SELECT status_sefaz FROM nf_saida WHERE nf_saida_id = " + ruim)));
                Assert.Contains("dígito verificador", (string)Escalar(cn, "SELECT observacao FROM nf_saida WHERE nf_saida_id = " + ruim));
                // B's note is still authorized, so the error on A did not stop the cycle.
                Assert.Equal(100, Convert.ToInt32(Escalar(cn, "SELECT status_sefaz FROM nf_saida WHERE nf_saida_id = " + boa)));
            }
        }

        [Fact]
        public void Concentrador_Denegada301InterrompeAEmpresaNoCiclo()
        {
            using (var cn = TestDb.Abrir(Banco))
            {
                int emp = NovaEmpresa(cn, out string cnpj);
                // Puts this company's CNPJ into EmitentesIrregulares before the cycle runs.
                Sefaz(cnpj);
                int[] notas = { NfcePendente(cn, emp, Nota(cnpj, "65", 1)), NfcePendente(cn, emp, Nota(cnpj, "65", 2)) };
                Concentrador(emp);
                // The statuses are sorted because the test does not depend on which note is sent
                // first.
                int[] status = notas.Select(id => Convert.ToInt32(Escalar(cn, "SELECT status_sefaz FROM nf_saida WHERE nf_saida_id = " + id))).OrderBy(x => x).ToArray();
                // One note is denied with 301 and the other stays pending at 1, so the cycle
                // handles no further notes of that company after the denial.
                Assert.Equal(new[] { 1, 301 }, status);
                Assert.Contains(log, l => l.Contains("NOTA DENEGADA (cStat 301)"));
            }
        }

        [Fact]
        public void Concentrador_GravaOHeartbeatDaEmpresa()
        {
            using (var cn = TestDb.Abrir(Banco))
            {
                int emp = NovaEmpresa(cn, out _);
                Concentrador(emp);
                // The heartbeat row records 15, the intervalo_segundos that Concentrador wrote
                // into config.xml.
                Assert.Equal(15, Convert.ToInt32(Escalar(cn, "SELECT intervalo_segundos FROM servico_execucao WHERE servico = 'CONCENTRADOR_NFCE' AND empresa_id = " + emp)));
            }
        }

        [Fact]
        public void Buscador_GravaOsDocumentosNovosEOUltimoNSU_SegundoCicloNadaNovo()
        {
            using (var cn = TestDb.Abrir(Banco))
            {
                int emp = NovaEmpresa(cn, out string cnpj);
                Directory.CreateDirectory(Path.Combine(pasta, "dfe"));
                // Three model 55 files come from one emitter. Notes 1 and 2 are addressed to the
                // company, and note 3 is addressed to another CNPJ.
                for (int n = 1; n <= 3; n++)
                    File.WriteAllText(Path.Combine(pasta, "dfe", n + ".xml"), Nota("12345678000195", "55", n, n < 3 ? cnpj : "11222333000181"));
                string contar = "SELECT COUNT(*) FROM manifestacao_nota WHERE empresa_id = " + emp;
                // Each cycle uses a fresh service. The second cycle must leave the count at 2 and
                // the NSU unchanged, which shows that nothing is inserted twice.
                for (int ciclo = 0; ciclo < 2; ciclo++)
                {
                    var s = new BuscadorXMLWindowsService();
                    s.OnLog += log.Add;
                    Ciclo(s, "<intervalo_minutos>5</intervalo_minutos>", emp);
                    Assert.Equal(2, Convert.ToInt32(Escalar(cn, contar)));
                    // The last NSU is stored as a 15-digit string padded with zeros.
                    Assert.Equal("000000000000002", Escalar(cn, "SELECT valorparametro FROM config WHERE parametro = 'ultimo_nsu_dfe' AND empresa_id = " + emp));
                }
                // At least one collected log line must report zero new notes, which can only come
                // from the second cycle.
                Assert.Contains(log, l => l.Contains("0 nota(s) nova(s)"));
                Assert.Contains("<natOp>VENDA</natOp>", (string)Escalar(cn, "SELECT MAX(xml_envio) FROM manifestacao_nota WHERE empresa_id = " + emp));
            }
        }

        [Fact]
        public void NcmAliquotaZeroTributado_RespondePelaTabela()
        {
            using (var cn = TestDb.Abrir(Banco))
            {
                // Two new random eight-digit NCM codes: one with a PIS/COFINS rate of 1.65 and one
                // with a rate of 0.
                string tributado = rnd.Next(10000000, 99999999).ToString(), zero = rnd.Next(10000000, 99999999).ToString();
                TestDb.Executar(cn, "INSERT INTO ncm_nao_tributado (cod_ncm, nome_ncm_nao_tributado, percentual_pis_cofins) VALUES ('" + tributado + "', 'TRIBUTADO', 1.65), ('" + zero + "', 'ZERO', 0)");
                var t = new TransmissaoACBr();
                // A code whose stored rate is above zero answers true. A code with rate 0, a code
                // not in the table and an empty string all answer false.
                Assert.True(t.LocalizarRegistroNCMAliquotaZeroTributado(tributado));
                Assert.False(t.LocalizarRegistroNCMAliquotaZeroTributado(zero));
                Assert.False(t.LocalizarRegistroNCMAliquotaZeroTributado("0000"));
                Assert.False(t.LocalizarRegistroNCMAliquotaZeroTributado(""));
            }
        }
    }
}
