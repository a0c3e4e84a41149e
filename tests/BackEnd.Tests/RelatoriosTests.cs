/*
 * Tests the report and media services of the WhatsApp agent: PDF reports from the query catalog
 * and through the message processor, a DANFE produced by a helper executable, a chat turn that
 * calls a tool, images, and XLSX text. Data is seeded into one SQL Server database per test
 * through Id, NotaVenda and SemearContas. PDF content is checked by decoding the bytes as Latin-1
 * and looking for the parenthesised strings that TextoPdf describes. Processor tests first clear
 * ConexaoSql.ConnectionStringOverride and pass the company's connection string through
 * EmpresaWhatsAppConfig. The AI provider is configured with a local base URL and a test key and
 * model.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using AGENTEWHATSAPP.Models;
using AGENTEWHATSAPP.Providers;
using AGENTEWHATSAPP.Services;
using DAO;
using DB;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>PDF reports, images, DANFE and XLSX text of the WhatsApp agent (database erp_rel).</summary>
    public class RelatoriosTests
    {
        /// <summary>
        /// Runs the insert and returns the largest key of the table. This assumes the key column is
        /// named after the table, so "pessoa" gives pessoa_id.
        /// </summary>
        private static int Id(SqlConnection cn, string insert, string tabela)
        {
            TestDb.Executar(cn, insert);
            using (var cmd = new SqlCommand("SELECT MAX(" + tabela + "_id) FROM " + tabela, cn)) return Convert.ToInt32(cmd.ExecuteScalar());
        }

        // The stand-in renderer writes uncompressed WinAnsi text: each drawn string shows up as "(text)".
        private static string TextoPdf(byte[] pdf) => Encoding.GetEncoding("iso-8859-1").GetString(pdf);

        /// <summary>
        /// All catalog tests share March 2024, top 10, ordering by value, the product dimension and
        /// PDF output. A test that wants text sets formato to null.
        /// </summary>
        private static ComandoConsulta Comando(string consulta) => new ComandoConsulta
        {
            consulta = consulta,
            parametros = new ParametrosConsulta { formato = "pdf", data_inicial = "2024-03-01", data_final = "2024-03-31", top_n = 10, ordenar_por = "valor", dimensao = "produto" }
        };

        /// <summary>
        /// Each call creates its own customer and product, then one note of company 1 with nature
        /// 13 and the given Sefaz status, plus a single item. Values are formatted with the
        /// invariant culture so the decimal separator is always "."; for example, 4 × 12.5 is
        /// written as 50.0.
        /// </summary>
        private static int NotaVenda(SqlConnection cn, int numero, int status, string produto, decimal qtd, decimal preco)
        {
            int pessoa = Id(cn, "INSERT INTO pessoa (nome_pessoa) VALUES ('Cliente Teste')", "pessoa");
            int prod = Id(cn, "INSERT INTO produto (nome_produto) VALUES ('" + produto + "')", "produto");
            int nf = Id(cn, "INSERT INTO nf_saida (numero_nota, serie, modelo, empresa_id, status_sefaz, status_nf_saida, natureza_operacao_id, pessoa_id, data_saida, data_emissao, valor_nf, chavenfe)" +
                " VALUES (" + numero + ", '1', '55', 1, " + status + ", 'F', 13, " + pessoa + ", '2024-03-10', '2024-03-10', " + (qtd * preco).ToString(System.Globalization.CultureInfo.InvariantCulture) + ", '35240311222333000181550010000001231000001234')", "nf_saida");
            TestDb.Executar(cn, "INSERT INTO nf_saida_itens (nf_saida_id, produto_id, quantidade, preco_venda, valor_desconto, valor_despesas, valor_total) VALUES (" + nf + ", " + prod + ", " +
                qtd.ToString(System.Globalization.CultureInfo.InvariantCulture) + ", " + preco.ToString(System.Globalization.CultureInfo.InvariantCulture) + ", 0, 0, " + (qtd * preco).ToString(System.Globalization.CultureInfo.InvariantCulture) + ")");
            return nf;
        }

        /// <summary>
        /// Empties all titles, then seeds two payables and one receivable for company 1 with a
        /// single person, document type, bank account and chart account. The payables are 1234.50
        /// due 15/03 and 65.25 due 20/03, which add up to the 1.299,75 the report test expects.
        /// </summary>
        private static void SemearContas(SqlConnection cn)
        {
            TestDb.Executar(cn, "DELETE FROM conta_pagar_receber");
            int pessoa = Id(cn, "INSERT INTO pessoa (nome_pessoa) VALUES ('Fornecedor Alfa')", "pessoa");
            int tipo = Id(cn, "INSERT INTO tipo_documento (nome_tipo_documento) VALUES ('BOLETO')", "tipo_documento");
            int conta = Id(cn, "INSERT INTO conta_bancaria (numero_conta, empresa_id) VALUES ('1234-5', 1)", "conta_bancaria");
            int plano = Id(cn, "INSERT INTO plano_conta (descricao_conta) VALUES ('DESPESAS GERAIS')", "plano_conta");
            string cols = "INSERT INTO conta_pagar_receber (numero_documento, tipo, situacao, empresa_id, pessoa_id, tipo_documento_id, conta_bancaria_id, plano_conta_id, data_emissao, data_vencimento, valor, valor_pago) VALUES ";
            string ids = pessoa + ", " + tipo + ", " + conta + ", " + plano;
            TestDb.Executar(cn, cols + "('NF-881', 'CP', 'A', 1, " + ids + ", '2024-03-01', '2024-03-15', 1234.50, 0)");
            TestDb.Executar(cn, cols + "('NF-882', 'CP', 'A', 1, " + ids + ", '2024-03-01', '2024-03-20', 65.25, 0)");
            // NF-999 is of type CR, so it must not appear in the payables report.
            TestDb.Executar(cn, cols + "('NF-999', 'CR', 'A', 1, " + ids + ", '2024-03-01', '2024-03-20', 777.77, 0)");
        }

        /// <summary>As the service answers: each company's report under its own header (name, CNPJ), one after the other.</summary>
        [Fact]
        public void ContasAPagarEmPdf_PeloProcessador_TrazOsTitulosDoPeriodo_SobOCabecalhoDaEmpresa()
        {
            var cfg = new WhatsAppConfig { IAProvider = "claude", IAModelo = "modelo-teste", IAApiKey = "chave-teste", IABaseUrl = "http://127.0.0.1:18081" };
            int beta;
            using (var cn = TestDb.Abrir("erp_rel_contas"))
            {
                SemearContas(cn);
                WhatsAppMensagemLogDAO.CriarTabelaSeNaoExistir(cn);
                IALogUsoDAO.CriarTabelaSeNaoExistir(cn);
                TestDb.Executar(cn, "DELETE FROM whatsapp_mensagem_log");
                // Adds a second company with its own CNPJ and header name.
                beta = Id(cn, "INSERT INTO empresa (nome_empresa, razao_social, cnpj, codibge) VALUES ('LOJA BETA', 'LOJA BETA', '44555666000172', '3550308')", "empresa");
                // Copies NF-881 into the second company as NF-771, with a value of 10 and the same
                // person, accounts and dates.
                TestDb.Executar(cn, "INSERT INTO conta_pagar_receber (numero_documento, tipo, situacao, empresa_id, pessoa_id, tipo_documento_id, conta_bancaria_id, plano_conta_id, data_emissao, data_vencimento, valor, valor_pago) " +
                    "SELECT 'NF-771', tipo, situacao, " + beta + ", pessoa_id, tipo_documento_id, conta_bancaria_id, plano_conta_id, data_emissao, data_vencimento, 10, 0 FROM conta_pagar_receber WHERE numero_documento = 'NF-881'");
            }
            // Cleared so that the processor has to work from the connection string inside
            // EmpresaWhatsAppConfig.
            ConexaoSql.ConnectionStringOverride = null;
            var processador = new ProcessadorMensagemService(cfg, IAProviderFactory.Criar(cfg), null, null);
            // The same request goes out for each company. Only EmpresaId changes, and both
            // companies live in the same database.
            Func<int, RespostaAgente> pedir = empresa => processador.Responder("5511900002222", "contas_pagar de 01/03/2024 a 31/03/2024 em pdf",
                new EmpresaWhatsAppConfig { EmpresaId = empresa, ConnectionString = TestDb.Texto("erp_rel_contas") });

            RespostaAgente r = pedir(1);
            Assert.True(r.TemPdf, r.Texto);
            // The file name follows the requested period, March 2024, giving "2024-03".
            Assert.Equal("contas-a-pagar-2024-03.pdf", r.NomeArquivo);
            string t = TextoPdf(r.Pdf);
            Assert.StartsWith("%PDF", t);
            // Amounts are written in Brazilian format: 1234.50 becomes "1.234,50", and the total
            // is 1234.50 + 65.25 = "1.299,75". Dates are written as dd/MM/yyyy.
            foreach (string v in new[] { "(EMPRESA PADRAO", "11222333000181", "(Fornecedor Alfa)", "(NF-881)", "(NF-882)", "(15/03/2024)", "(1.234,50)", "(65,25)", "(1.299,75)", "(Contas a Pagar)" })
                Assert.Contains(v, t);
            Assert.DoesNotContain("NF-999", t);

            // The second company's report must carry its own header and title and none of company
            // 1's header.
            t = TextoPdf(pedir(beta).Pdf);
            foreach (string v in new[] { "(LOJA BETA", "44555666000172", "(NF-771)" })
                Assert.Contains(v, t);
            Assert.DoesNotContain("EMPRESA PADRAO", t);
        }

        [Fact]
        public void Conversar_RespondePelaFerramentaConsultarErp()
        {
            var cfg = new WhatsAppConfig { IAProvider = "claude", IAModelo = "modelo-teste", IAApiKey = "chave-teste", IABaseUrl = "http://127.0.0.1:18081" };
            using (var cn = TestDb.Abrir("erp_rel_contas"))
            {
                SemearContas(cn);
                var chamadas = new List<IAResposta>();
                // The callback collects each provider response in chamadas so the tool request can
                // be inspected.
                RespostaAgente r = new ConversaToolService(cfg, IAProviderFactory.Criar(cfg), 1024, null)
                    .Conversar("Quero o relatório de contas_pagar de 01/03/2024 a 31/03/2024", null, null, 1, cn, chamadas.Add);

                // Two responses are expected, and the first one asks for consultar_erp. The final
                // text names the PDF, which arrives as the single attachment.
                Assert.Equal(2, chamadas.Count);
                Assert.Equal("consultar_erp", chamadas[0].tool_calls[0].Nome);
                Assert.Contains("contas-a-pagar-2024-03.pdf", r.Texto);
                AnexoResposta pdf = Assert.Single(r.Anexos);
                Assert.Equal("application/pdf", pdf.Mime);
                Assert.Contains("(Fornecedor Alfa)", TextoPdf(pdf.Bytes));
            }
        }

        [Fact]
        public void MaisVendidosEmPdf_TrazORankingComTotal()
        {
            using (var cn = TestDb.Abrir("erp_rel_ranking"))
            {
                // All items are deleted first, so the ranking holds only the two notes below.
                TestDb.Executar(cn, "DELETE FROM nf_saida_itens");
                // Worked values: 4 × 12.5 = 50,00 and 10 × 4.1 = 41,00, with a total of 91,00.
                // Ordered by value, the coffee comes before the sugar.
                NotaVenda(cn, 501, 100, "Cafe Torrado 500g", 4, 12.5m);
                NotaVenda(cn, 502, 100, "Acucar Cristal 1kg", 10, 4.1m);

                RespostaAgente r = new CatalogoConsultasService().Executar(Comando("mais_vendidos"), 1, cn);

                Assert.True(r.TemPdf);
                string t = TextoPdf(r.Pdf);
                foreach (string v in new[] { "(Cafe Torrado 500g)", "(Acucar Cristal 1kg)", "(50,00)", "(41,00)", "(91,00)" })
                    Assert.Contains(v, t);
                Assert.True(t.IndexOf("(Cafe Torrado 500g)") < t.IndexOf("(Acucar Cristal 1kg)"), "ordenado por valor");
            }
        }

        [Fact]
        public void FluxoDeCaixaEmPdf_SoSomaOsTitulosECartoesDaEmpresa()
        {
            using (var cn = TestDb.Abrir("erp_rel_fluxo"))
            {
                // Company 1 has NF-101 for 100. Company 2 has NF-102 for 50 and a card installment
                // of 30.
                TestDb.Executar(cn, "DELETE FROM conta_pagar_receber; DELETE FROM venda_cartao; " +
                    "INSERT INTO conta_pagar_receber (numero_documento, tipo, situacao, empresa_id, data_emissao, data_vencimento, valor, valor_pago) VALUES " +
                    "('NF-101', 'CP', 'A', 1, '2024-03-01', '2024-03-15', 100, 0), ('NF-102', 'CP', 'A', 2, '2024-03-01', '2024-03-15', 50, 0); " +
                    "INSERT INTO venda_cartao (empresa_id, data_vencimento, valor_parcela) VALUES (2, '2024-03-15', 30)");

                RespostaAgente r = new CatalogoConsultasService().Executar(Comando("fluxo_caixa"), 1, cn);

                Assert.True(r.TemPdf, r.Texto);
                string t = TextoPdf(r.Pdf);
                Assert.Contains("(100,00)", t);
                // 150,00 would mean both companies' titles were added together, and 30,00 would
                // mean company 2's card installment was counted.
                Assert.DoesNotContain("150,00", t);
                Assert.DoesNotContain("30,00", t);
            }
        }

        [Fact]
        public void NotasDeVendaEmTexto_ContamUmaVezANotaDoClienteComDoisEnderecos()
        {
            using (var cn = TestDb.Abrir("erp_rel_notas"))
            {
                // NotaVenda writes natureza_operacao_id 13, so that row is created with an
                // explicit identity value when it is missing.
                TestDb.Executar(cn, "DELETE FROM nf_saida; IF NOT EXISTS (SELECT 1 FROM natureza_operacao WHERE natureza_operacao_id = 13) BEGIN SET IDENTITY_INSERT natureza_operacao ON; " +
                    "INSERT INTO natureza_operacao (natureza_operacao_id, nome_natureza, tipo) VALUES (13, 'VENDA', 'S'); SET IDENTITY_INSERT natureza_operacao OFF; END");
                int nf = NotaVenda(cn, 601, 100, "Arroz 5kg", 4, 25m);
                // Gives the note's customer two address rows and one document row, which a join
                // over them could multiply into several rows per note.
                foreach (string tabela in new[] { "pessoa_endereco", "pessoa_endereco", "pessoa_documento" })
                    TestDb.Executar(cn, "INSERT INTO " + tabela + " (pessoa_id) SELECT pessoa_id FROM nf_saida WHERE nf_saida_id = " + nf);
                ComandoConsulta c = Comando("notas_venda");
                // Without a format, the answer comes back as text in Texto rather than as a PDF.
                c.parametros.formato = null;

                string texto = new CatalogoConsultasService().Executar(c, 1, cn).Texto;

                // The note is counted once, and its value is 4 × 25 = 100,00.
                Assert.Contains("Notas: 1\n", texto);
                Assert.Contains("100,00", texto);
            }
        }

        /// <summary>As the service asks: the processor opens the company's database and leaves ConnectionStringOverride null.</summary>
        [Fact]
        public void Danfe_PeloProcessador_DevolveOPdfDaNotaAutorizada_OuNaoEncontrada()
        {
            // Walks up from the output folder until it reaches the folder that holds BackEnd.sln.
            string raiz = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(raiz, "BackEnd.sln"))) raiz = Path.GetDirectoryName(raiz.TrimEnd('/'));
            // Takes the first DanfeHelper.exe found anywhere under the stub's bin folder.
            string helper = Directory.GetFiles(Path.Combine(raiz, "stubs", "DanfeHelper", "bin"), "DanfeHelper.exe", SearchOption.AllDirectories).First();
            // The trailing "/" makes the current directory count as a folder in MakeRelativeUri.
            // Without it, the last segment would be dropped from the base.
            helper = new Uri(Environment.CurrentDirectory + "/").MakeRelativeUri(new Uri(helper)).ToString(); // relative, as the sample config.xml gives it
            var cfg = new WhatsAppConfig { IAProvider = "claude", IAModelo = "modelo-teste", IAApiKey = "chave-teste", IABaseUrl = "http://127.0.0.1:18081", DanfeHelperPath = helper };
            var empresa = new EmpresaWhatsAppConfig { EmpresaId = 1, ConnectionString = TestDb.Texto("erp_rel_danfe") };
            using (var cn = TestDb.Abrir("erp_rel_danfe"))
            {
                WhatsAppMensagemLogDAO.CriarTabelaSeNaoExistir(cn);
                IALogUsoDAO.CriarTabelaSeNaoExistir(cn);
                TestDb.Executar(cn, "DELETE FROM whatsapp_mensagem_log");
                TestDb.Executar(cn, "DELETE FROM nf_saida");
                // Note 123 is authorized with status 100 and has 2 × 38.85 = 77,70. Note 124 has
                // status 101 and is expected to be reported as not found.
                NotaVenda(cn, 123, 100, "Parafuso Sextavado", 2, 38.85m);
                NotaVenda(cn, 124, 101, "Nota Cancelada", 1, 1m);
            }
            ConexaoSql.ConnectionStringOverride = null;
            var processador = new ProcessadorMensagemService(cfg, IAProviderFactory.Criar(cfg), null, null);
            Func<string, RespostaAgente> danfe = pergunta => processador.Responder("5511900001111", pergunta, empresa);

            RespostaAgente ok = danfe("danfe da nota 123 série 1 modelo 55");
            Assert.True(ok.TemPdf, ok.Texto);
            Assert.Equal("danfe-123-1.pdf", ok.NomeArquivo);
            string t = TextoPdf(ok.Pdf);
            Assert.Contains("(Parafuso Sextavado)", t);
            Assert.Contains("(77,70)", t);
            // The processor must leave the override null after answering.
            Assert.Null(ConexaoSql.ConnectionStringOverride);

            Assert.StartsWith("Não encontrei uma nota autorizada com número 124", danfe("danfe da nota 124 série 1 modelo 55").Texto);
            // A request with no note number gets the message asking for the details.
            Assert.StartsWith("Para gerar a DANFE", danfe("danfe").Texto);
            // Called directly with no connection and no helper path, the catalog answers that
            // DANFE generation is unavailable.
            Assert.Equal("A geração de DANFE não está disponível neste cliente.",
                new CatalogoConsultasService().Executar(new ComandoConsulta { consulta = "danfe", parametros = new ParametrosConsulta { nota_numero = "123", nota_serie = "1" } }, 1, null).Texto);
        }

        /// <summary>Art by the image model of the OpenAI-compatible and Gemini providers, sent as a PNG attachment (not the data card).</summary>
        [Theory]
        [InlineData("openai")]
        [InlineData("gemini")]
        public void Conversar_ArtePorIA_AnexaOPngDoProvider(string provider)
        {
            var cfg = new WhatsAppConfig { IAProvider = provider, IAModelo = "modelo-teste", IAApiKey = "chave-teste", IABaseUrl = "http://127.0.0.1:18081" };
            // This call passes no connection and no callback.
            RespostaAgente r = new ConversaToolService(cfg, IAProviderFactory.Criar(cfg), 1024, null)
                .Conversar("crie uma arte de promoção da Tinta Azul", null, null, 1, null, null);

            Assert.Contains("arte por IA", r.Texto);
            AnexoResposta png = Assert.Single(r.Anexos);
            Assert.Equal("image/png", png.Mime);
            // The first four bytes must be the standard PNG signature.
            Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, png.Bytes.Take(4).ToArray());
        }

        [Fact]
        public void GerarImagem_CardEGraficoDeBarrasEmPng()
        {
            // Arroz has only a Preco text, while Feijão has only a numeric Valor.
            var itens = new List<ItemImagem> { new ItemImagem { Nome = "Arroz", Preco = "R$ 100,00" }, new ItemImagem { Nome = "Feijão", Valor = 50m } };
            var servico = new ImagemPromocionalService();

            // The card is 1080 px wide and taller than 300 px.
            using (var card = new Bitmap(new MemoryStream(servico.GerarCard("Ofertas", itens))))
                Assert.True(card.Width == 1080 && card.Height > 300);

            byte[] png = servico.GerarGrafico("Vendas", "barra", itens);
            Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, png.Take(4).ToArray());
            using (var g = new Bitmap(new MemoryStream(png)))
            {
                // Bars start at x=340 and the largest is 560 px long: "Arroz" (100) reaches x=880, "Feijão" (50) x=620.
                Func<int, int, bool> branco = (x, y) => g.GetPixel(x, y).ToArgb() == Color.White.ToArgb();
                // Sampled points: x=870 on the first bar row lies before Arroz's end at 880, and
                // x=600 on the second bar row lies before Feijão's end at 620.
                Assert.False(branco(870, 205));
                Assert.False(branco(600, 285));
                // x=870 on the second bar row lies past Feijão's end at 620, so the pixel is
                // white.
                Assert.True(branco(870, 285));
            }
        }

        [Fact]
        public void Xlsx_ExtraiOTextoDaPrimeiraAba()
        {
            var ms = new MemoryStream();
            // The last argument, true, keeps ms open after the archive is disposed. Disposing the
            // archive finishes the zip, so ToArray is called only after the using block.
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            {
                Action<string, string> add = (nome, xml) => { using (var w = new StreamWriter(zip.CreateEntry(nome).Open())) w.Write(xml); };
                // Shared strings 0, 1 and 2 are Produto, Preço and Arroz. Cells marked t="s" hold
                // one of these indexes. B2 has no t attribute, so 24.9 is read as a literal value.
                add("xl/sharedStrings.xml", "<sst xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><si><t>Produto</t></si><si><t>Preço</t></si><si><t>Arroz</t></si></sst>");
                add("xl/worksheets/sheet1.xml", "<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>" +
                    "<row r=\"1\"><c r=\"A1\" t=\"s\"><v>0</v></c><c r=\"B1\" t=\"s\"><v>1</v></c></row><row r=\"2\"><c r=\"A2\" t=\"s\"><v>2</v></c><c r=\"B2\"><v>24.9</v></c></row></sheetData></worksheet>");
            }
            string texto = XlsxTextoService.ExtrairTexto(ms.ToArray(), "precos.xlsx");
            Assert.Contains("[Conteúdo da planilha \"precos.xlsx\" (1ª aba)]", texto);
            Assert.Contains("Produto | Preço", texto);
            Assert.Contains("Arroz | 24.9", texto);
            // Bytes that are not a valid archive produce an error text rather than an exception.
            Assert.StartsWith("[Não foi possível ler a planilha", XlsxTextoService.ExtrairTexto(new byte[] { 1, 2, 3 }, "x.xlsx"));
        }
    }
}
