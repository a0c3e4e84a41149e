/*
 * Seeds the erp_ctrib database with products, sales and per-company settings, then drives the
 * CTributária sending service and the iMendes business layer against it. The service is built and
 * ticked through reflection on private members and sends to a stub API; the tests count the
 * products the stub records in its appended log. Each test calls Semear first, which wipes and
 * reseeds the same tables, so no test depends on another's leftovers. The iMendes test sets static
 * company state in UteisEmpresa before it builds the layer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using CTributaria.Service;
using INTEGRACOES.iMendes.Bll;
using Newtonsoft.Json.Linq;
using UTEIS;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>CTributária service cycles against the stand-in API (stubs/CTributaria) and iMendesBll on seeded products.</summary>
    public class IntegracoesTests
    {
        const string Banco = "erp_ctrib";
        const string Recebidos = "/tmp/ctributaria-stub/produtos.jsonl";
        /// <summary>
        /// These flags reach the private instance fields and methods of the service.
        /// </summary>
        const BindingFlags BF = BindingFlags.NonPublic | BindingFlags.Instance;

        static void Semear()
        {
            using (SqlConnection cn = TestDb.Abrir(Banco))
            {
                // Child tables are deleted before their parents (items before notes, costs before
                // products), and IDENTITY_INSERT lets the seed use fixed ids.
                var sql = new List<string> {
                    "DELETE FROM nf_saida_itens", "DELETE FROM nf_saida", "DELETE FROM produto_custo", "DELETE FROM produto",
                    "DELETE FROM aliquota_ecf", "DELETE FROM tipo_piscofins", "DELETE FROM config WHERE parametro LIKE '%ctributaria%'",
                    "SET IDENTITY_INSERT aliquota_ecf ON", "INSERT INTO aliquota_ecf (aliquota_ecf_id, nome_aliquota_ecf, cod_cst, icms, reducao_base_calculo) VALUES (1, 'T18', '00', 18, 0)", "SET IDENTITY_INSERT aliquota_ecf OFF",
                    "SET IDENTITY_INSERT tipo_piscofins ON", "INSERT INTO tipo_piscofins (tipo_piscofins_id, nome_tipo) VALUES (1, 'TRIBUTADO')", "SET IDENTITY_INSERT tipo_piscofins OFF",
                    "SET IDENTITY_INSERT produto ON" };
                // id, ean, empresa, months since the last finished sale (0 = none), iMendes status
                var produtos = new[] {
                    Tuple.Create(101, "7891000100103", 1, 1, "N"), Tuple.Create(102, "7891000100202", 1, 13, "N"), Tuple.Create(103, "7891000100301", 1, 0, "N"),
                    Tuple.Create(104, "7891000100400", 2, 1, "N"), Tuple.Create(105, "07891000100509", 1, 1, "N"), Tuple.Create(106, "7891000100608", 4, 1, "N"),
                    Tuple.Create(201, "07891000200100", 3, 0, "N"), Tuple.Create(202, "07891000200209", 3, 0, "P"), Tuple.Create(203, "07891000200308", 3, 0, "S"), Tuple.Create(204, "07891000200407", 3, 0, (string)null) };
                // Under the config below, products 101 and 105 are the only company 1 products
                // sold in the last 12 months; 102 was sold 13 months ago, 103 never, 104 belongs
                // to disabled company 2, 106 to company 4, and 201 to 204 to company 3 for
                // iMendes.
                foreach (var p in produtos)
                {
                    sql.Add("INSERT INTO produto (produto_id, ean_principal, nome_produto, ncm, cest, inativo, data_cadastro, imendes_status) VALUES (" + p.Item1 + ", '" + p.Item2 + "', 'PRODUTO " + p.Item1 + "', '10063021', '', 'N', DATEADD(MONTH, -24, GETDATE()), " + (p.Item5 == null ? "NULL" : "'" + p.Item5 + "'") + ")");
                    sql.Add("INSERT INTO produto_custo (produto_id, empresa_id, aliquota_ecf_id, tipo_piscofins_id, cod_natureza_receita) VALUES (" + p.Item1 + ", " + p.Item3 + ", 1, 1, '')");
                    // A month count of 0 means the product gets no sale.
                    if (p.Item4 == 0) continue;
                    sql.Add("INSERT INTO nf_saida (empresa_id, status_nf_saida, data_saida) VALUES (" + p.Item3 + ", 'F', DATEADD(MONTH, -" + p.Item4 + ", GETDATE()))");
                    // MAX(nf_saida_id) ties the item to the note inserted just before, which holds
                    // because the statements run in order on one connection.
                    sql.Add("INSERT INTO nf_saida_itens (nf_saida_id, produto_id) VALUES ((SELECT MAX(nf_saida_id) FROM nf_saida), " + p.Item1 + ")");
                }
                sql.Add("SET IDENTITY_INSERT produto OFF");
                // Entries read "parametro|valor|empresa": company 1 is enabled and pointed at the
                // stub on port 18084, company 2 is disabled, and companies 3 and 4 get no
                // CTributária rows.
                var cfg = new[] { "ctributaria_habilitar|S|1", "url_ctributaria|http://127.0.0.1:18084/api|1", "aud_ctributaria|ctributaria|1", "login_ctributaria|erp|1",
                                  "senha_ctributaria|erp123|1", "timeout_ctributaria|30|1", "ctributaria_habilitar|N|2" };
                foreach (var c in cfg.Select(x => x.Split('|')))
                    sql.Add("INSERT INTO config (parametro, valorparametro, empresa_id) VALUES ('" + c[0] + "', '" + c[1] + "', " + c[2] + ")");
                foreach (string s in sql) TestDb.Executar(cn, s);
            }
        }

        /// <summary>
        /// The stub's log grows across runs, so callers compare counts or skip earlier lines; a
        /// missing file counts as none received.
        /// </summary>
        static List<string> EansRecebidos() =>
            File.Exists(Recebidos) ? File.ReadAllLines(Recebidos).Select(l => (string)JObject.Parse(l)["ean"]).ToList() : new List<string>();

        /// <summary>
        /// The service as config.xml would set it up (companies on the test database, hora_envio 00:00),
        /// through reflection: the test project does not reference System.ServiceProcess (ServiceBase).
        /// </summary>
        static object Servico(Action<string> log, params int[] empresas)
        {
            object s = Activator.CreateInstance(typeof(CTributariaEnvioWindowsService));
            if (log != null) typeof(CTributariaEnvioWindowsService).GetEvent("OnLog").AddEventHandler(s, log);
            // The element type of the private _empresas list is taken from its generic argument,
            // and each entry gets an EmpresaId and the test connection string.
            var lista = (IList)typeof(CTributariaEnvioWindowsService).GetField("_empresas", BF).GetValue(s);
            Type tipo = lista.GetType().GetGenericArguments()[0];
            foreach (int empresaId in empresas)
            {
                object e = Activator.CreateInstance(tipo);
                tipo.GetProperty("EmpresaId").SetValue(e, empresaId);
                tipo.GetProperty("ConnectionString").SetValue(e, TestDb.Texto(Banco));
                lista.Add(e);
            }
            typeof(CTributariaEnvioWindowsService).GetField("_horaEnvio", BF).SetValue(s, TimeSpan.Zero);
            return s;
        }

        /// <summary>
        /// Calls the private timer handler with a null argument, which runs one sending cycle
        /// synchronously.
        /// </summary>
        static void Ciclo(object s) =>
            typeof(CTributariaEnvioWindowsService).GetMethod("OnTimerTick", BF).Invoke(s, new object[] { null });

        /// <summary>
        /// ExecuteScalar gives null when no row matches, which the Assert.Null checks on
        /// ctributaria_ultimo_envio rely on.
        /// </summary>
        static object Valor(string sql)
        {
            using (SqlConnection cn = TestDb.Abrir(Banco))
            using (var cmd = new SqlCommand(sql, cn)) return cmd.ExecuteScalar();
        }

        [Fact]
        public void CicloCTributaria_EnviaVendidosEm12Meses_UmaVezPorDia()
        {
            Semear();
            int antes = EansRecebidos().Count;
            var log = new List<string>();
            // Company 4 has no CTributária rows in config: it must not take company 1's settings.
            var servico = Servico(log.Add, 1, 4);

            Ciclo(servico);

            // Sorted ordinally, the leading-zero EAN of 105 comes first, and it is sent with its
            // zero kept.
            Assert.Equal(new[] { "07891000100509", "7891000100103" }, EansRecebidos().Skip(antes).OrderBy(e => e).ToArray());
            Assert.Equal("S", Valor("SELECT ctributaria_status FROM produto WHERE produto_id = 101"));
            Assert.Equal("S", Valor("SELECT ctributaria_status FROM produto WHERE produto_id = 105"));
            // Product 102 is expected to have an empty string, not NULL, since it was outside the
            // 12-month window.
            Assert.Equal("", Valor("SELECT ctributaria_status FROM produto WHERE produto_id = 102"));
            Assert.StartsWith(DateTime.Now.ToString("yyyy-MM-dd"), (string)Valor("SELECT valorparametro FROM config WHERE parametro = 'ctributaria_ultimo_envio' AND empresa_id = 1"));
            Assert.Null(Valor("SELECT valorparametro FROM config WHERE parametro = 'ctributaria_ultimo_envio' AND empresa_id = 4"));
            Assert.Contains(log, l => l.Contains("Envio OK"));

            Ciclo(servico);
            // A second tick on the same day adds nothing, so the total stays at the two from the
            // first tick.
            Assert.Equal(antes + 2, EansRecebidos().Count);
        }

        [Fact]
        public void CicloCTributaria_EmpresaDesabilitada_EhIgnorada()
        {
            Semear();
            int antes = EansRecebidos().Count;

            // Company 2 has ctributaria_habilitar set to N, so nothing is sent and no last-send
            // date is written.
            Ciclo(Servico(null, 2));

            Assert.Equal(antes, EansRecebidos().Count);
            Assert.Null(Valor("SELECT valorparametro FROM config WHERE parametro = 'ctributaria_ultimo_envio' AND empresa_id = 2"));
        }

        [Fact]
        public void IMendes_ContaListaEAtualizaStatusECodigo()
        {
            Semear();
            TestDb.Abrir(Banco).Dispose();
            // The layer reads the current company from this static state, here company 3, which
            // owns products 201 to 204.
            UteisEmpresa.IdEmpresa = 3;
            UteisEmpresa.Cnpj = "11222333000181";
            var bll = new iMendesBll();

            // Only 201 has status N; 204's NULL status is not counted as N.
            Assert.Equal(1, bll.QteTotalProdutos("N"));
            Assert.Equal(3, bll.ListaProdutosEnviados(true).Count);
            // The codes come back without the leading zero of the stored EAN, and 203, whose
            // status is S, is missing.
            Assert.Equal(new[] { "7891000200100", "7891000200209", "7891000200407" }, bll.ListaProdutos(true, "", "", 10).Select(p => p.Codigo).OrderBy(c => c).ToArray());
            Assert.Equal(4, bll.CabecalhoEnvioProdutos(false).Count);

            bll.AtualizaStatusEnvio("07891000200100", "S");
            bll.AtualizaCodigoImendes("07891000200100", "IM-77");

            // Marking 201 as S leaves no product with status N.
            Assert.Equal(0, bll.QteTotalProdutos("N"));
            Assert.Equal("S", Valor("SELECT imendes_status FROM produto WHERE produto_id = 201"));
            // A search by the full 14-digit EAN with its leading zero still finds product 201.
            var porCodigo = bll.ListaProdutos(false, "", "07891000200100", 1).Single();
            Assert.Equal(2, porCodigo.TipoCodigo);
            Assert.Equal("IM-77", porCodigo.CodigoImendes);
        }
    }
}
