using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using AGENTEWHATSAPP.Models;
using AGENTEWHATSAPP.Providers;
using AGENTEWHATSAPP.Service;
using AGENTEWHATSAPP.Services;
using DAO;
using DB;
using Newtonsoft.Json.Linq;
using UTEIS;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>Agente WhatsApp (011 + 002) against the SQL Server, Evolution, AI and broker stand-ins (database erp_whatsapp).</summary>
    public class WhatsAppTests
    {
        const string Banco = "Data Source=127.0.0.1,1433;Initial Catalog=erp_whatsapp;User ID=sa;Password=teste;Persist Security Info=True;Connect Timeout=15";
        const string Autorizado = "5511999998888";
        static readonly HttpClient Http = new HttpClient();

        /// <summary>Two sales in November/2026 (150.25 + 49.75) and one cancelled (status_sefaz 101) that does not count.</summary>
        static void Semear(params string[] telefones)
        {
            ConexaoSql.ConnectionStringOverride = Banco;
            using (SqlConnection cn = new ConexaoSql().Open())
            {
                WhatsAppMensagemLogDAO.CriarTabelaSeNaoExistir(cn);
                IALogUsoDAO.CriarTabelaSeNaoExistir(cn);
                // Only November/2026 rows of company 1 are cleared, so the seeded totals are
                // exact: 150.25 + 49.75 = 200.00, shown as "200,00", across 2 sales. The 1000 row
                // with status_sefaz 101 is expected to stay out of both figures.
                TestDb.Executar(cn, "DELETE FROM nf_saida WHERE empresa_id = 1 AND data_saida >= '2026-11-01' AND data_saida < '2026-12-01'");
                TestDb.Executar(cn, "INSERT INTO nf_saida (empresa_id, data_saida, valor_nf, status_nf_saida, status_sefaz, natureza_operacao_id) VALUES " +
                    "(1, '2026-11-03 10:00', 150.25, 'F', 100, 13), (1, '2026-11-30 18:00', 49.75, 'F', 100, 13), (1, '2026-11-15', 1000, 'F', 101, 13)");
                // Clears each phone's message log so the hourly limit counts from zero on every
                // run.
                foreach (string t in telefones) TestDb.Executar(cn, "DELETE FROM whatsapp_mensagem_log WHERE telefone = '" + t + "'");
            }
            // Resets the static override so later code uses the connection string from its own
            // configuration.
            ConexaoSql.ConnectionStringOverride = null;
        }

        static WhatsAppConfig Config(string telefone, int limite = 30)
        {
            var cfg = new WhatsAppConfig { IAProvider = "claude", IAModelo = "claude-haiku-4-5", IAApiKey = "k", IABaseUrl = "http://127.0.0.1:18081", LimiteMensagensPorHora = limite };
            var emp = new EmpresaWhatsAppConfig { EmpresaId = 1, ConnectionString = Banco, EvolutionInstancia = "empresa01" };
            emp.NumerosAutorizados.Add(telefone);
            cfg.Empresas.Add(emp);
            return cfg;
        }

        static ProcessadorMensagemService Processador(WhatsAppConfig cfg) =>
            new ProcessadorMensagemService(cfg, IAProviderFactory.Criar(cfg), new EvolutionApiClient("http://127.0.0.1:18080", "apikey-evolution-local", "2"), null);

        static HttpResponseMessage Post(string url, object corpo) =>
            Http.PostAsync(url, new StringContent(JObject.FromObject(corpo).ToString(), Encoding.UTF8, "application/json")).GetAwaiter().GetResult();

        static string Texto(HttpResponseMessage r) => r.Content.ReadAsStringAsync().GetAwaiter().GetResult();

        static JToken Esperar(Func<JToken> buscar, int segundos = 20)
        {
            // Polls every 300 ms until the deadline and returns null on timeout; callers assert
            // NotNull on the result.
            for (DateTime fim = DateTime.Now.AddSeconds(segundos); DateTime.Now < fim; Thread.Sleep(300))
            {
                JToken t = buscar();
                if (t != null) return t;
            }
            return null;
        }

        [Fact]
        public void Cifrar_Imprime_Valor_Enc_Que_Decifrar_Desfaz()
        {
            var saida = new StringWriter();
            TextWriter antes = Console.Out;
            Console.SetOut(saida);
            // Runs the service's own entry point with --cifrar. Console.Out is redirected to
            // capture its output and restored in finally, even if the call throws.
            try { typeof(ServicoContexto).Assembly.EntryPoint.Invoke(null, new object[] { new[] { "--cifrar", " minha-chave-ia " } }); }
            finally { Console.SetOut(antes); }
            // Lines are split on '\n' only, so Trim removes any '\r'. If no "enc:" line is
            // printed, Find returns null and the test fails here.
            string linha = Array.Find(saida.ToString().Split('\n'), l => l.StartsWith("enc:")).Trim();
            // The input key has surrounding spaces, so the decrypted value is expected to be
            // trimmed.
            Assert.Equal("minha-chave-ia", UteisForms.Decifrar(linha.Substring(4)));
        }

        /// <summary>The service as --console starts it (sample config.xml): webhook, token, authorised numbers, /consulta.</summary>
        [Fact]
        public void Servico_Local_Webhook_Responde_Pela_Evolution_E_Consulta_Responde()
        {
            Semear(Autorizado, "5511911112222");
            string dir = AppDomain.CurrentDomain.BaseDirectory, cfgPath = Path.Combine(dir, "config.xml");
            // Keeps any existing config.xml so the finally block can restore it, or delete the
            // copied sample if there was none.
            string anterior = File.Exists(cfgPath) ? File.ReadAllText(cfgPath) : null;
            File.Copy(Path.Combine(dir, "..", "..", "..", "..", "..", "011_AGENTEWHATSAPPService", "config.xml"), cfgPath, true);
            // by reflection: the test project does not reference System.ServiceProcess (ServiceBase)
            Type tipo = typeof(ServicoContexto).Assembly.GetType("AGENTEWHATSAPP.Service.WhatsAppWindowsService");
            object servico = Activator.CreateInstance(tipo);
            try
            {
                tipo.GetMethod("IniciarDebug").Invoke(servico, null);
                // The Guid suffix makes the question unique on each run.
                string pergunta = "faturamento de 01/11/2026 a 30/11/2026 #" + Guid.NewGuid().ToString("N");
                Func<string, object> evento = tel => new { @event = "messages.upsert", instance = "empresa01", data = new { key = new { remoteJid = tel + "@s.whatsapp.net", fromMe = false }, message = new { conversation = pergunta } } };

                // Counts the messages first, so only a message added after the webhook counts as
                // the reply.
                int antes = JArray.Parse(Http.GetStringAsync("http://127.0.0.1:18080/messages?number=" + Autorizado).Result).Count;
                // A wrong token must be rejected with 401, even for an authorised number.
                Assert.Equal(HttpStatusCode.Unauthorized, Post("http://127.0.0.1:18090/webhook/evolution?token=errado", evento(Autorizado)).StatusCode);
                // An unauthorised number still gets 200, but no reply may be sent to it (checked
                // below).
                Assert.Equal(HttpStatusCode.OK, Post("http://127.0.0.1:18090/webhook/evolution?token=token-webhook-local", evento("5511911112222")).StatusCode);
                Assert.Equal(HttpStatusCode.OK, Post("http://127.0.0.1:18090/webhook/evolution?token=token-webhook-local", evento(Autorizado)).StatusCode);

                JToken enviada = Esperar(() =>
                {
                    var lista = JArray.Parse(Http.GetStringAsync("http://127.0.0.1:18080/messages?number=" + Autorizado).Result);
                    return lista.Count > antes ? lista.Last : null;
                });
                Assert.NotNull(enviada);
                Assert.Equal("empresa01", (string)enviada["instancia"]);
                Assert.Contains("200,00", (string)enviada["text"]);
                Assert.Contains("Vendas realizadas: 2", (string)enviada["text"]);
                Assert.Empty(JArray.Parse(Http.GetStringAsync("http://127.0.0.1:18080/messages?number=5511911112222").Result));

                var consulta = JObject.Parse(Texto(Post("http://127.0.0.1:18090/consulta?token=token-webhook-local", new { telefone = Autorizado, texto = "faturamento de 2026-11-01 a 2026-11-30" })));
                Assert.True((bool)consulta["ok"]);
                Assert.Contains("200,00", (string)consulta["resposta"]);
                var recusada = JObject.Parse(Texto(Post("http://127.0.0.1:18090/consulta?token=token-webhook-local", new { telefone = "5511911112222", texto = "faturamento" })));
                Assert.False((bool)recusada["ok"]);
                Assert.Equal(HttpStatusCode.Unauthorized, Post("http://127.0.0.1:18090/consulta?token=x", new { telefone = Autorizado, texto = "menu" }).StatusCode);
            }
            finally
            {
                // Stops the service in finally so port 18090 is released even when an assertion
                // fails.
                tipo.GetMethod("PararDebug").Invoke(servico, null);
                if (anterior != null) File.WriteAllText(cfgPath, anterior); else File.Delete(cfgPath);
            }
        }

        [Fact]
        public void Limite_Por_Hora_Barra_A_Mensagem_Seguinte()
        {
            Semear("5511933334444");
            // With a limit of 2, the off-topic second message still counts toward the limit, so
            // the third one is refused.
            var cfg = Config("5511933334444", 2);
            var p = Processador(cfg);
            Assert.Contains("200,00", p.Responder("5511933334444", "faturamento de 01/11/2026 a 30/11/2026", cfg.Empresas[0]).Texto);
            Assert.Contains("Desculpe", p.Responder("5511933334444", "qual a cor do céu?", cfg.Empresas[0]).Texto);
            Assert.Contains("limite de 2 mensagens", p.Responder("5511933334444", "faturamento de 01/11/2026 a 30/11/2026", cfg.Empresas[0]).Texto);
        }

        [Fact]
        public void Pergunta_Que_Nomeia_O_Produto_Responde_Com_O_Saldo_E_O_Preco_Dele()
        {
            Semear("5511944445555");
            ConexaoSql.ConnectionStringOverride = Banco;
            using (SqlConnection cn = new ConexaoSql().Open())
            {
                // Removes earlier "Tinta %" products so only the two inserted below can match.
                TestDb.Executar(cn, "DELETE FROM produto WHERE nome_produto LIKE 'Tinta %'");
                TestDb.Executar(cn, "INSERT INTO unidade_medida (sigla_saida) VALUES ('GL')");
                TestDb.Executar(cn, "INSERT INTO local_estoque (empresa_id) VALUES (1)");
                Action<string, string, string> produto = (nome, saldo, preco) =>
                {
                    // MAX(id) picks the row just inserted; this holds only while nothing else
                    // inserts into these tables during the test.
                    TestDb.Executar(cn, "INSERT INTO produto (nome_produto, unidade_medida_id) SELECT '" + nome + "', MAX(unidade_medida_id) FROM unidade_medida");
                    TestDb.Executar(cn, "INSERT INTO produto_custo (produto_id, empresa_id, preco_venda) SELECT MAX(produto_id), 1, " + preco + " FROM produto");
                    TestDb.Executar(cn, "INSERT INTO produto_estoque (produto_id, local_estoqueid, quantidade) SELECT MAX(produto_id), (SELECT MAX(local_estoque_id) FROM local_estoque), " + saldo + " FROM produto");
                };
                produto("Tinta Azul 18L", "12", "89.9");
                produto("Tinta Branca 18L", "7", "75.5");
            }
            ConexaoSql.ConnectionStringOverride = null;
            var cfg = Config("5511944445555");
            string r = Processador(cfg).Responder("5511944445555", "qual o estoque_produto da tinta azul?", cfg.Empresas[0]).Texto;
            Assert.Contains("Tinta Azul 18L", r);
            Assert.Contains("Saldo: *12", r);
            // 89.9 is expected in the reply as "89,90".
            Assert.Contains("89,90", r);
            Assert.DoesNotContain("Tinta Branca", r);
        }

        [Fact]
        public void Modo_Nuvem_Registra_Busca_Job_E_Devolve_Resultado()
        {
            Semear("5511955556666");
            var cfg = Config("5511955556666");
            // A fresh client id per run keeps jobs from reaching a connector left over from an
            // earlier run.
            cfg.Modo = "nuvem"; cfg.NuvemUrl = "http://127.0.0.1:18082"; cfg.NuvemClienteId = "cli-" + Guid.NewGuid().ToString("N"); cfg.NuvemToken = "token-broker-local"; cfg.NuvemPollTimeout = 2;
            var conector = new ConectorNuvemService(cfg, Processador(cfg), null);
            conector.Iniciar();
            try
            {
                // The job is posted again until the broker accepts it, for up to 20 seconds.
                JToken job = Esperar(() =>
                {
                    var r = Post("http://127.0.0.1:18082/connector/job", new { cliente = cfg.NuvemClienteId, telefone = "5511955556666", texto = "faturamento de 01/11/2026 a 30/11/2026" });
                    return r.IsSuccessStatusCode ? JObject.Parse(Texto(r)) : null;
                });
                Assert.NotNull(job);
                // A phone outside NumerosAutorizados must be refused with 403.
                Assert.Equal(HttpStatusCode.Forbidden, Post("http://127.0.0.1:18082/connector/job", new { cliente = cfg.NuvemClienteId, telefone = "5511900000000", texto = "x" }).StatusCode);
                JToken res = Esperar(() =>
                {
                    var r = Http.GetAsync("http://127.0.0.1:18082/connector/result?jobId=" + job["jobId"]).Result;
                    return r.IsSuccessStatusCode ? JObject.Parse(Texto(r)) : null;
                });
                Assert.NotNull(res);
                Assert.True((bool)res["ok"]);
                Assert.Contains("200,00", (string)res["texto"]);
            }
            finally { conector.Parar(); }
        }

        [Fact]
        public void Interpretador_Recusa_Consulta_Fora_Do_Catalogo_E_Completa_Parametros()
        {
            // Validation needs no AI provider, so null and 0 are enough here.
            var it = new InterpretadorPerguntaService(null, 0);
            // A query name outside the catalogue becomes "nao_entendi".
            Assert.Equal("nao_entendi", it.ValidarParaFerramenta(new ComandoConsulta { consulta = "drop_table" }, "x").consulta);
            ComandoConsulta c = it.ValidarParaFerramenta(new ComandoConsulta { consulta = " Faturamento " }, "de 05/11/2026 a 2026-11-09");
            // The name is trimmed and lower-cased, both date formats become yyyy-MM-dd, and top_n
            // defaults to 10.
            Assert.Equal(("faturamento", "2026-11-05", "2026-11-09", (int?)10), (c.consulta, c.parametros.data_inicial, c.parametros.data_final, c.parametros.top_n));
        }

        [Theory]
        [InlineData("claude")]
        [InlineData("openai")]
        [InlineData("gemini")]
        public void Provider_Fala_Com_O_Stand_In_Texto_E_Ferramenta(string nome)
        {
            // The authorised number does not matter here; only the provider fields are used.
            var cfg = Config("1");
            cfg.IAProvider = nome;
            IIAProvider ia = IAProviderFactory.Criar(cfg);
            string catalogo = new InterpretadorPerguntaService(ia, 512).DescricaoCatalogoParaFerramenta();

            IAResposta texto = ia.EnviarMensagemAsync(catalogo, "curva abc de 2026-11-01", 512, 0m).Result;
            Assert.True(texto.sucesso, texto.erro);
            Assert.Contains("\"curva_abc\"", texto.conteudo);
            Assert.True(texto.tokens_input > 0);

            var tools = new List<IATool> { new IATool { Nome = "consultar_erp", Descricao = catalogo, ParametrosJsonSchema = "{\"type\":\"object\",\"properties\":{\"consulta\":{\"type\":\"string\"}}}" } };
            var msgs = new List<IAMensagem> { IAMensagem.UsuarioTexto("notas_venda de 01/11/2026") };
            IAResposta chamada = ia.EnviarMensagemAsync("s", msgs, 512, 0m, tools).Result;
            Assert.True(chamada.RequerFerramenta, chamada.erro);
            Assert.Equal("consultar_erp", chamada.tool_calls[0].Nome);
            Assert.Contains("2026-11-01", chamada.tool_calls[0].ArgumentosJson);

            // The tool result has to carry the same call id as the tool_use block it answers.
            msgs.Add(IAMensagem.Assistente(IABloco.DeToolUse(chamada.tool_calls[0].Id, "consultar_erp", chamada.tool_calls[0].ArgumentosJson)));
            msgs.Add(IAMensagem.Usuario(IABloco.DeToolResult(chamada.tool_calls[0].Id, "consultar_erp", "3 notas\nR$ 10,00")));
            Assert.Contains("3 notas\nR$ 10,00", ia.EnviarMensagemAsync("s", msgs, 512, 0m, tools).Result.conteudo);
        }
    }
}
