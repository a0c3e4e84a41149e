/*
 * Runs one conversational turn of the ERP assistant as a tool-use loop. The question, its
 * attachments and the prior history go to the AI provider together with two tool definitions. Each
 * tool call the model returns is run locally and its result fed back, until the model answers with
 * plain text. consultar_erp calls are validated by InterpretadorPerguntaService and executed by
 * CatalogoConsultasService, so data comes only from named catalog queries. gerar_imagem calls
 * render PNG cards or charts from items the model supplies, or ask the provider for generated art.
 * PDFs and images produced along the way are collected in one list and attached to the final
 * RespostaAgente, with every provider call made synchronously and the loop capped at a fixed
 * number of rounds.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using AGENTEWHATSAPP.Models;
using AGENTEWHATSAPP.Providers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UTEIS;

namespace AGENTEWHATSAPP.Services
{
    /// <summary>
    /// Assistente IA conversacional em cima de function calling (tool use).
    ///
    ///  - UMA chamada recebe a pergunta ATUAL + o HISTÓRICO da conversa e o catálogo de ferramentas.
    ///  - A IA pode chamar ferramentas (consultar_erp, gerar_imagem), ler o resultado e seguir
    ///    “encadeando” (loop) até ter o que precisa para responder dentro do mesmo turno
    ///    (consulta → compõe o conteúdo → gera a imagem/PDF → responde).
    /// Os dados continuam vindo só do catálogo seguro (ERP real); a IA NÃO gera SQL.
    /// PDFs e imagens gerados pelas ferramentas são coletados em AnexoResposta e enviados de volta.
    /// </summary>
    public class ConversaToolService
    {
        /// <summary>
        /// Tool names sent to the provider; ExecutarFerramenta dispatches on exact equality with
        /// these strings, so renaming one changes what the model must call.
        /// </summary>
        public const string TOOL_CONSULTAR_ERP = "consultar_erp";
        public const string TOOL_GERAR_IMAGEM = "gerar_imagem";

        /// <summary>
        /// Upper bound on provider round-trips per Conversar call; a chain such as query → image →
        /// answer uses 3, and if all 6 responses still request tools the user gets a fixed fallback
        /// message.
        /// </summary>
        private const int MAX_ITERACOES = 6;

        private readonly WhatsAppConfig _config;
        private readonly IIAProvider _provider;
        private readonly int _maxTokens;
        private readonly Action<string> _log;

        /// <summary>
        /// Used only to write the weekday name in Portuguese inside the system prompt.
        /// </summary>
        private static readonly System.Globalization.CultureInfo _ptBR = new System.Globalization.CultureInfo("pt-BR");

        /// <summary>
        /// Anchored at a word start and case-insensitive, so 'Relatório', 'PDF' and 'imprimir'
        /// (through the 'imprim' prefix) all match; a match makes ExecutarFerramenta force PDF
        /// output whatever the model put in formato.
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex _rxPdf = new System.Text.RegularExpressions.Regex(@"\b(pdf|relat[óo]rio|documento|planilha|arquivo|imprim)", System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.IgnoreCase);

        /// <summary>Usuário pediu PDF/relatório? (sinal forte para o roteador escolher a consulta de relatório com formato=pdf)</summary>
        private static bool PediuRelatorioOuPdf(string texto)
        {
            // Null or empty text never counts as a PDF request.
            return !string.IsNullOrEmpty(texto) && _rxPdf.IsMatch(texto);
        }

        /// <summary>Consultas do catálogo que sabem gerar PDF.</summary>
        private static bool ConsultaSuportaPdf(string consulta)
        {
            // The same 17 names are listed in the consultar_erp tool description in
            // MontarFerramentas; a query missing here is never forced to formato=pdf even when the
            // user asks for a report.
            return consulta == "contas_pagar" || consulta == "contas_receber"
                || consulta == "inventario" || consulta == "notas_venda" || consulta == "notas_compra"
                || consulta == "movimento_caixa" || consulta == "conferencia_caixa" || consulta == "fluxo_caixa"
                || consulta == "ruptura" || consulta == "alteracao_preco"
                || consulta == "produtos_sem_movimentacao" || consulta == "produtos_margem_negativa" || consulta == "produtos_validade"
                || consulta == "mais_vendidos" || consulta == "mais_comprados" || consulta == "produtos_vendidos" || consulta == "curva_abc";
        }

        /// <summary>
        /// JSON Schema for consultar_erp arguments; ExecutarFerramenta deserializes them into
        /// ComandoConsulta with Json.NET, which ignores properties that have no matching member, so
        /// a field added here only takes effect if ComandoConsulta has it too.
        /// </summary>
        private const string SCHEMA_CONSULTAR_ERP = @"{
  ""type"": ""object"",
  ""properties"": {
    ""consulta"": { ""type"": ""string"", ""description"": ""nome exato de uma consulta do catálogo (ex.: faturamento, mais_vendidos, contas_pagar, inventario, dre)"" },
    ""parametros"": {
      ""type"": ""object"",
      ""description"": ""parâmetros da consulta conforme o catálogo (datas em yyyy-MM-dd; deixe vazio o que não se aplica)"",
      ""properties"": {
        ""data_inicial"": { ""type"": ""string"" },
        ""data_final"": { ""type"": ""string"" },
        ""data_inicial_2"": { ""type"": ""string"" },
        ""data_final_2"": { ""type"": ""string"" },
        ""top_n"": { ""type"": ""integer"" },
        ""ordenar_por"": { ""type"": ""string"" },
        ""dimensao"": { ""type"": ""string"" },
        ""detalhe"": { ""type"": ""string"" },
        ""termo"": { ""type"": ""string"" },
        ""dias"": { ""type"": ""integer"" },
        ""formato"": { ""type"": ""string"", ""description"": ""'pdf' para gerar o relatório em PDF quando a consulta suportar"" },
        ""nota_modelo"": { ""type"": ""string"" },
        ""nota_numero"": { ""type"": ""string"" },
        ""nota_serie"": { ""type"": ""string"" },
        ""campos"": { ""type"": ""array"", ""items"": { ""type"": ""string"" } },
        ""tipo_data"": { ""type"": ""string"" },
        ""nome_relatorio"": { ""type"": ""string"" },
        ""abc_classe"": { ""type"": ""string"" }
      }
    }
  },
  ""required"": [""consulta""]
}";

        /// <summary>
        /// JSON Schema for gerar_imagem arguments; ExecutarGerarImagem reads them by name from a
        /// JObject, with modo defaulting to 'dados', tipo to 'card' and titulo to 'Imagem' when
        /// absent.
        /// </summary>
        private const string SCHEMA_GERAR_IMAGEM = @"{
  ""type"": ""object"",
  ""properties"": {
    ""modo"": { ""type"": ""string"", ""enum"": [""dados"", ""arte""], ""description"": ""'dados' = card/gráfico a partir dos itens (padrão); 'arte' = imagem criada por modelo de IA a partir de prompt_arte"" },
    ""tipo"": { ""type"": ""string"", ""enum"": [""card"", ""pizza"", ""barra"", ""coluna""], ""description"": ""forma visual quando modo='dados': 'card' = lista (padrão); 'pizza' = gráfico de pizza (participação %); 'barra' = barras horizontais; 'coluna' = barras verticais. Para gráficos preencha 'valor' (número) em cada item."" },
    ""titulo"": { ""type"": ""string"", ""description"": ""título exibido no topo da imagem"" },
    ""itens"": {
      ""type"": ""array"",
      ""description"": ""itens a exibir (extraídos de uma consulta anterior)"",
      ""items"": {
        ""type"": ""object"",
        ""properties"": {
          ""nome"": { ""type"": ""string"" },
          ""valor"": { ""type"": ""number"", ""description"": ""valor NUMÉRICO usado nos gráficos (pizza/barra/coluna), ex.: 103.03 ou 517"" },
          ""preco"": { ""type"": ""string"", ""description"": ""rótulo já formatado p/ o card, ex.: R$ 9,90"" },
          ""detalhe"": { ""type"": ""string"", ""description"": ""linha auxiliar opcional (ex.: código, estoque)"" }
        }
      }
    },
    ""prompt_arte"": { ""type"": ""string"", ""description"": ""descrição visual para o modo 'arte'"" }
  },
  ""required"": [""titulo""]
}";

        /// <summary>
        /// Token budget: a non-positive maxTokens falls back to 1024, and the result is then raised
        /// to at least 2048, so 0 → 2048, 1500 → 2048, 4096 → 4096.
        /// </summary>
        public ConversaToolService(WhatsAppConfig config, IIAProvider provider, int maxTokens, Action<string> log)
        {
            _config = config;
            _provider = provider;
            // ferramenta + texto de resposta pedem mais folga: no mínimo 2048 tokens
            _maxTokens = Math.Max(maxTokens > 0 ? maxTokens : 1024, 2048);
            // A null logger becomes a no-op, so _log can be called anywhere without a null check.
            _log = log ?? (s => { });
        }

        /// <summary>
        /// Processa uma pergunta (com contexto de conversa + anexos) e devolve a RespostaAgente
        /// (texto + anexos gerados pelas ferramentas). Bloqueante (usa .GetAwaiter().GetResult()).
        /// </summary>
        public RespostaAgente Conversar(string pergunta, List<AnexoEntrada> anexos, List<IAMensagem> historico,
            int empresaId, SqlConnection conn, Action<IAResposta> logIA)
        {
            // Interpreter and catalog are created per call and shared by every tool execution in
            // this turn.
            var interpretador = new InterpretadorPerguntaService(_provider, _maxTokens);
            var catalogo = new CatalogoConsultasService(_config);

            // Rebuilt on each call so the date and time it embeds are current.
            string system = MontarSystemPrompt();
            List<IATool> tools = MontarFerramentas(interpretador);

            // A new list receives a copy of historico, so the assistant and tool-result turns
            // appended below do not grow the caller's list.
            var mensagens = new List<IAMensagem>();
            if (historico != null) mensagens.AddRange(historico);
            // The current question with its attachments always goes last, after the history.
            mensagens.Add(MontarMensagemUsuario(pergunta, anexos));

            // Collects every PDF and image produced by tools across all iterations; they are
            // attached to the reply only after the loop ends.
            var artefatos = new List<AnexoResposta>();
            string textoFinal = null;

            for (int iter = 0; iter < MAX_ITERACOES; iter++)
            {
                // Same system prompt, tools and low temperature (0.2) on every iteration;
                // mensagens grows by two turns per tool round, so each call sees all earlier tool
                // results.
                IAResposta r = _provider.EnviarMensagemAsync(system, mensagens, _maxTokens, 0.2m, tools).GetAwaiter().GetResult();
                if (logIA != null) logIA(r);
                // A provider failure ends the turn at once with an error text; artifacts generated
                // in earlier iterations are not attached.
                if (!r.sucesso)
                    return RespostaAgente.DeTexto(CatalogoConsultasService.MensagemErroInterno() + " (" + (r.erro ?? "falha na IA") + ")");

                // A response with no tool calls is the final answer and ends the loop.
                if (!r.RequerFerramenta)
                {
                    textoFinal = r.conteudo;
                    break;
                }

                // 1) Guarda o turno do assistente (com os blocos de ferramenta) no histórico.
                var turnoAssistant = new IAMensagem { Papel = "assistant" };
                // The assistant turn records any text the model wrote next to its calls, then one
                // tool-use block per call carrying its id, name, raw arguments and
                // AssinaturaPensamento, in the order returned.
                if (!string.IsNullOrEmpty(r.conteudo)) turnoAssistant.Blocos.Add(IABloco.DeTexto(r.conteudo));
                foreach (var call in r.tool_calls)
                    turnoAssistant.Blocos.Add(IABloco.DeToolUse(call.Id, call.Nome, call.ArgumentosJson, call.AssinaturaPensamento));
                // The assistant turn is appended before the result turn because each result block
                // below refers back to its call through call.Id.
                mensagens.Add(turnoAssistant);

                // 2) Executa cada ferramenta e devolve os resultados num turno "user".
                var turnoResultado = new IAMensagem { Papel = "user" };
                // Calls run one after another in the order returned and all results go into a
                // single user turn; every call gets a text result, since ExecutarFerramenta turns
                // errors into text.
                foreach (var call in r.tool_calls)
                {
                    // The user's original question is passed along, so validation and the PDF
                    // check look at what the user asked rather than at the model's arguments.
                    string resultado = ExecutarFerramenta(call, pergunta, empresaId, conn, interpretador, catalogo, artefatos);
                    turnoResultado.Blocos.Add(IABloco.DeToolResult(call.Id, call.Nome, resultado));
                }
                mensagens.Add(turnoResultado);
            }

            // Null when the cap was reached, or when the final response carried no text.
            if (textoFinal == null)
                textoFinal = "Não consegui concluir a resposta (muitas etapas). Tente reformular o pedido.";

            var resposta = RespostaAgente.DeTexto(textoFinal);
            // Attachments keep the order in which the tools produced them.
            foreach (var a in artefatos) resposta.AdicionarAnexo(a);
            return resposta;
        }

        /// <summary>
        /// Runs one tool call and returns a string for the model in every case: data, guidance or
        /// error text instead of an exception, so a bad call lets the model correct itself in the
        /// next iteration rather than aborting the turn.
        /// </summary>
        private string ExecutarFerramenta(IAToolCall call, string pergunta, int empresaId, SqlConnection conn,
            InterpretadorPerguntaService interpretador, CatalogoConsultasService catalogo, List<AnexoResposta> artefatos)
        {
            try
            {
                if (call.Nome == TOOL_GERAR_IMAGEM)
                    return ExecutarGerarImagem(call, artefatos);

                // Any other tool name gets an error string, not an exception.
                if (call.Nome != TOOL_CONSULTAR_ERP)
                    return "Ferramenta desconhecida: " + call.Nome;

                ComandoConsulta comando;
                // Missing arguments are treated as '{}'; malformed JSON is reported back to the
                // model as text.
                try { comando = JsonConvert.DeserializeObject<ComandoConsulta>(call.ArgumentosJson ?? "{}"); }
                catch { return "Parâmetros inválidos para a consulta."; }

                // A IA escolhe o nome da consulta; o interpretador valida o comando com base na pergunta.
                comando = interpretador.ValidarParaFerramenta(comando, pergunta);

                // The sentinel 'nao_entendi' after validation means no catalog query fits the
                // request; the model is told to point the user to the menu.
                if (comando.consulta == "nao_entendi")
                    return "Não há uma consulta no catálogo do ERP para esse pedido. Consultas disponíveis: peça 'menu'.";

                // Relatório em PDF: se a pergunta pedir documento/relatório e a consulta suportar PDF, forçamos formato=pdf.
                if (ConsultaSuportaPdf(comando.consulta) && PediuRelatorioOuPdf(pergunta))
                {
                    // Overrides the model's formato when the question asks for a report or file
                    // and the query supports PDF; e.g. 'me manda o relatório de contas a pagar'
                    // with consulta=contas_pagar and no formato ends with formato='pdf'.
                    string fmt = (comando.parametros.formato ?? "").Trim().ToLowerInvariant();
                    if (fmt != "pdf")
                        comando.parametros.formato = "pdf";
                }

                // Runs the catalog query on the caller's connection, scoped to empresaId.
                RespostaAgente resposta = catalogo.Executar(comando, empresaId, conn);
                if (resposta == null) return "Sem retorno da consulta.";

                // The PDF bytes go into the shared artifact list; the model only receives a
                // summary (Texto, else Legenda, else 'Relatório gerado.') plus a marker naming the
                // file, defaulting to relatorio.pdf, so it can mention the attachment without
                // seeing the bytes.
                if (resposta.TemPdf)
                {
                    artefatos.Add(new AnexoResposta { Bytes = resposta.Pdf, Mime = "application/pdf", Nome = resposta.NomeArquivo, Legenda = resposta.Legenda });
                    // Devolve à IA um resumo; o PDF vai ANEXO na resposta final.
                    return (!string.IsNullOrEmpty(resposta.Texto) ? resposta.Texto : (!string.IsNullOrEmpty(resposta.Legenda) ? resposta.Legenda : "Relatório gerado.")) + "\n[Documento PDF gerado e anexado à resposta: " + (resposta.NomeArquivo ?? "relatorio.pdf") + "]";
                }

                // Empty text is reported as '(sem dados)' so the model gets an explicit no-data
                // result.
                return string.IsNullOrEmpty(resposta.Texto) ? "(sem dados)" : resposta.Texto;
            }
            catch (Exception ex)
            {
                // Uses the inner exception's message when present; the error is logged and also
                // returned as the tool result.
                string msg = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                _log("[Assistente IA conversa] ERRO na ferramenta " + call.Nome + ": " + msg);
                return "Erro ao executar a consulta: " + msg;
            }
        }

        /// <summary>
        /// Ferramenta gerar_imagem. Dois modos:
        ///  - dados: monta um card ou gráfico com os ITENS que a IA extrai de uma consulta anterior → PNG. Sem IA, sem custo.
        ///  - arte: cria uma imagem (banner/poster) com um modelo de IA a partir de um prompt visual, quando o provider suporta.
        /// </summary>
        private string ExecutarGerarImagem(IAToolCall call, List<AnexoResposta> artefatos)
        {
            // Arguments are read loosely as a JObject rather than a typed class, so absent fields
            // fall back to the defaults below.
            JObject args;
            try { args = JObject.Parse(call.ArgumentosJson ?? "{}"); }
            catch { return "Parâmetros inválidos para gerar_imagem."; }

            string modo = (args["modo"] != null ? args["modo"].ToString() : "dados").Trim().ToLowerInvariant();
            string titulo = args["titulo"] != null ? args["titulo"].ToString() : "Imagem";
            // The file name comes from the title, e.g. 'Top 5: vendas' → 'Top_5__vendas.png'.
            string nomeArquivo = SanitizarNomeArquivo(titulo) + ".png";

            // ── modo "arte": imagem criada por modelo de IA a partir de um prompt visual ─────────────────
            if (modo == "arte" && _provider.SuportaGeracaoImagem)
            {
                // Without prompt_arte the title itself becomes the art prompt.
                string prompt = args["prompt_arte"] != null ? args["prompt_arte"].ToString() : titulo;
                var gen = _provider.GerarImagemAsync(prompt).GetAwaiter().GetResult();
                // Only a successful result with non-empty bytes is accepted; a null MIME type
                // defaults to image/png.
                if (gen != null && gen.Sucesso && gen.Bytes != null && gen.Bytes.Length > 0)
                {
                    artefatos.Add(new AnexoResposta { Bytes = gen.Bytes, Mime = gen.Mime ?? "image/png", Nome = nomeArquivo, Legenda = titulo });
                    return "[Imagem (arte por IA) gerada e anexada à resposta: " + titulo + "]";
                }
                // geração de arte falhou/indisponível: cai no card a partir dos dados (se houver)
                _log("[Assistente IA] arte por IA falhou, usando card de dados. " + (gen != null ? gen.Erro : ""));
            }

            // ── modo "dados": card ilustrativo a partir dos itens ─────────────────────────────────────────
            List<ItemImagem> itens = ExtrairItens(args["itens"] as JArray);
            // Reached for every case except a successful 'arte' generation: modo 'dados', any
            // unknown modo, 'arte' on a provider without image generation, and 'arte' after a
            // failed generation; with no items the message depends on the requested modo.
            if (itens.Count == 0)
                return modo == "arte"
                    ? "A geração de arte por IA não está disponível neste provider e não há itens para montar o gráfico. Configure um provider OpenAI para arte, ou forneça os itens (nome e valor)."
                    : "Para gerar a imagem preciso dos itens (ao menos nome e valor de cada um).";

            // tipo is trimmed and lower-cased; Portuguese and English synonyms all count as charts
            // and the normalized value goes to GerarGrafico unchanged, while anything else,
            // including a missing tipo, renders a card.
            string tipoGrafico = (args["tipo"] != null ? args["tipo"].ToString() : "card").Trim().ToLowerInvariant();
            bool ehGrafico = tipoGrafico == "pizza" || tipoGrafico == "pie" || tipoGrafico == "torta"
                          || tipoGrafico == "barra" || tipoGrafico == "bar" || tipoGrafico == "barras"
                          || tipoGrafico == "coluna" || tipoGrafico == "column" || tipoGrafico == "colunas";

            var gerador = new ImagemPromocionalService();
            byte[] bytesImg = ehGrafico ? gerador.GerarGrafico(titulo, tipoGrafico, itens) : gerador.GerarCard(titulo, itens);
            artefatos.Add(new AnexoResposta { Bytes = bytesImg, Mime = "image/png", Nome = nomeArquivo, Legenda = titulo });
            // The model gets back a marker with title, shape and item count, e.g. '[Imagem gerada
            // e anexada à resposta: Vendas (gráfico pizza, 5 itens)]'.
            return "[Imagem gerada e anexada à resposta: " + titulo + " (" + (ehGrafico ? "gráfico " + tipoGrafico : "card") + ", " + itens.Count + " itens)]";
        }

        /// <summary>
        /// Array entries that are not objects are skipped; missing nome, preco or detalhe become
        /// empty strings, and a null array yields an empty list.
        /// </summary>
        private static List<ItemImagem> ExtrairItens(JArray arr)
        {
            var lista = new List<ItemImagem>();
            if (arr == null) return lista;
            foreach (JToken t in arr)
            {
                JObject o = t as JObject;
                if (o == null) continue;
                lista.Add(new ItemImagem
                {
                    Nome = o["nome"] != null ? o["nome"].ToString() : "",
                    Preco = o["preco"] != null ? o["preco"].ToString() : "",
                    Detalhe = o["detalhe"] != null ? o["detalhe"].ToString() : "",
                    // valor numérico opcional (usado nos gráficos). Aceita número ou texto numérico.
                    Valor = LerDecimalOpcional(o["valor"])
                });
            }
            return lista;
        }

        /// <summary>Lê um valor JSON que pode ser número ou texto numérico. Devolve null se não der pra ler.</summary>
        private static decimal? LerDecimalOpcional(JToken t)
        {
            // Numeric JSON tokens convert directly; text is read with '.' as thousands and ',' as
            // decimal separator, e.g. '1.234,56' → '1234,56' → '1234.56' → 1234.56.
            if (t == null || t.Type == JTokenType.Null) return null;
            try
            {
                if (t.Type == JTokenType.Integer || t.Type == JTokenType.Float) return (decimal)t;
                string s = t.ToString().Trim().Replace(".", "").Replace(",", ".");
                decimal d;
                if (decimal.TryParse(s, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out d)) return d;
            }
            catch { }
            // Unreadable input yields null rather than 0, so ItemImagem.ValorNumerico falls back
            // to parsing Preco.
            return null;
        }

        private static string SanitizarNomeArquivo(string nome)
        {
            // Keeps letters, digits, '-' and '_' and replaces every other character with '_';
            // blank input gives 'imagem' and longer results are cut to 60 characters.
            if (string.IsNullOrWhiteSpace(nome)) return "imagem";
            var sb = new StringBuilder();
            foreach (char c in nome.Trim())
                sb.Append(char.IsLetterOrDigit(c) || c == '-' || c == '_' ? c : '_');
            string r = sb.ToString();
            return r.Length > 60 ? r.Substring(0, 60) : r;
        }

        /// <summary>Monta o turno do usuário com pergunta + anexos multimodais (imagem, PDF, texto).</summary>
        private IAMensagem MontarMensagemUsuario(string pergunta, List<AnexoEntrada> anexos)
        {
            var msg = new IAMensagem { Papel = "user" };
            if (!string.IsNullOrWhiteSpace(pergunta))
                msg.Blocos.Add(IABloco.DeTexto(pergunta));

            if (anexos != null)
            {
                foreach (AnexoEntrada a in anexos)
                {
                    // Null or empty attachments are skipped without any note to the model.
                    if (a == null || a.Bytes == null || a.Bytes.Length == 0) continue;
                    string mime = a.Mime ?? "";
                    // Images and PDFs are sent as base64 blocks for the model to read directly;
                    // text, CSV and XLSX are converted to plain text; any other type only adds a
                    // note with the file name.
                    if (a.EhImagem)
                        msg.Blocos.Add(IABloco.DeImagem(mime, Convert.ToBase64String(a.Bytes)));
                    else if (mime == "application/pdf")
                        msg.Blocos.Add(IABloco.DeDocumento(mime, Convert.ToBase64String(a.Bytes), a.Nome));
                    else if (mime.StartsWith("text/") || mime == "text/csv")
                        msg.Blocos.Add(IABloco.DeTexto(TextoDoAnexo(a)));
                    else if (mime == "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet")
                        msg.Blocos.Add(IABloco.DeTexto(XlsxTextoService.ExtrairTexto(a.Bytes, a.Nome)));
                    else
                        msg.Blocos.Add(IABloco.DeTexto("[arquivo anexado: " + (a.Nome ?? "arquivo") + " — formato não suportado para leitura]"));
                }
            }

            // Keeps the user turn from being empty, e.g. when the question is blank and every
            // attachment was skipped.
            if (msg.Blocos.Count == 0)
                msg.Blocos.Add(IABloco.DeTexto("(sem texto)"));
            return msg;
        }

        private static string TextoDoAnexo(AnexoEntrada a)
        {
            string s;
            try { s = Encoding.UTF8.GetString(a.Bytes); }
            catch { s = Encoding.Default.GetString(a.Bytes); }
            // Text beyond 60,000 characters is cut and marked, bounding how much of one file
            // enters the prompt.
            if (s.Length > 60000) s = s.Substring(0, 60000) + "\n[...conteúdo truncado...]";
            return "[Conteúdo do arquivo \"" + (a.Nome ?? "arquivo") + "\"]:\n" + s;
        }

        /// <summary>
        /// The consultar_erp description embeds the interpreter's catalog text, so the model sees
        /// the valid query names and parameters on every call.
        /// </summary>
        private List<IATool> MontarFerramentas(InterpretadorPerguntaService interpretador)
        {
            var tools = new List<IATool>();

            tools.Add(new IATool
            {
                Nome = TOOL_CONSULTAR_ERP,
                Descricao = "Consulta dados reais do ERP (vendas, estoque, financeiro, notas fiscais) e gera relatórios em PDF. Escolha o nome exato em 'consulta' e preencha 'parametros' conforme o catálogo abaixo. Use SEMPRE esta ferramenta para obter números — nunca invente dados.\n\nRELATÓRIO EM PDF: quando o usuário pedir 'relatório'/'em pdf'/'imprimir' e a consulta tiver versão em PDF (produtos_vendidos, curva_abc, mais_vendidos, mais_comprados, contas_pagar, contas_receber, inventario, notas_venda, notas_compra, movimento_caixa, conferencia_caixa, fluxo_caixa, ruptura, alteracao_preco, produtos_sem_movimentacao, produtos_margem_negativa, produtos_validade), passe parametros.formato='pdf' — o sistema anexa o PDF e a tela mostra o botão de abrir automaticamente. As consultas sem PDF respondem em texto; nesses casos ofereça uma IMAGEM (ferramenta gerar_imagem) ou, se o usuário disser 'criar', use criar_relatorio_vendas (salva no Gerador).\n\n" + interpretador.DescricaoCatalogoParaFerramenta(),
                ParametrosJsonSchema = SCHEMA_CONSULTAR_ERP
            });

            tools.Add(new IATool
            {
                Nome = TOOL_GERAR_IMAGEM,
                Descricao = "Gera uma IMAGEM para o usuário a partir de dados que você já obteve na conversa. modo='dados' (padrão): se 'tipo' for 'pizza'/'barra'/'coluna' desenha um GRÁFICO de verdade (preencha 'valor' NUMÉRICO em cada item); se 'tipo'='card' (padrão) monta uma lista visual (use 'preco' como rótulo). Escolha 'pizza' quando o usuário pedir gráfico de pizza/participação, 'barra'/'coluna' para comparação. modo='arte' cria uma arte/banner por modelo de IA a partir de 'prompt_arte' (disponível só em alguns providers; se indisponível, cai no card/gráfico de dados). Preencha SEMPRE 'itens' com os números de uma consulta anterior — nunca invente.",
                ParametrosJsonSchema = SCHEMA_GERAR_IMAGEM
            });

            return tools;
        }

        private string MontarSystemPrompt()
        {
            // Local date, time and weekday are written into the prompt, giving the model a
            // reference for relative dates when it fills the yyyy-MM-dd parameters.
            DateTime agora = DateTime.Now;
            return
@"Você é o Assistente IA interno do ERP comercial Retaguarda Diamante, conversando com o usuário que já está LOGADO no sistema.
Data e hora atual: " + agora.ToString("yyyy-MM-dd HH:mm") + " (" + agora.ToString("dddd", _ptBR) + @").

Você mantém o contexto da conversa (perguntas e respostas anteriores). Para obter QUALQUER dado do ERP (faturamento, produtos, estoque, contas, notas, DRE, relatórios em PDF), use a ferramenta 'consultar_erp'. Você NUNCA inventa números nem gera SQL — todo dado vem da ferramenta.
Você pode encadear ferramentas: consulte, leia o resultado e, se precisar, faça outra consulta antes de responder. Você pode compor em cima do que já apareceu na conversa (ex.: o usuário consulta algo e depois pede um resumo ou um relatório daquilo).
Para gerar uma IMAGEM (ex.: 'crie uma imagem com os produtos em promoção'), primeiro obtenha os dados com 'consultar_erp' e depois chame 'gerar_imagem' com os itens. Relatórios em PDF saem pela própria 'consultar_erp' (parametro formato='pdf').
Se o usuário anexar imagem ou documento, use o conteúdo como contexto da resposta.
Responda em português do Brasil, de forma objetiva e direta. Use *asteriscos* para negrito (estilo WhatsApp). Não use emojis.
Se o usuário pedir os 'top N' de algo e a consulta trouxer MENOS que N, diga explicitamente quantos existem no período (ex.: 'há apenas 6 produtos com venda nesse período') — não finja que N foi atingido.
REGRA CRÍTICA SOBRE ARQUIVOS: você só produz PDF/imagem CHAMANDO uma ferramenta (consultar_erp com formato='pdf', ou gerar_imagem). NUNCA afirme que gerou um arquivo se não chamou a ferramenta que o gera. NUNCA escreva links de download, 'clique aqui', 'sandbox:/...', caminhos de arquivo ou URLs — você NÃO consegue criar links. Quando uma ferramenta gera um arquivo, o PRÓPRIO sistema mostra o botão de abrir (ou a imagem) automaticamente; você apenas descreve o conteúdo em texto.
Para gerar um PDF, chame consultar_erp com parametros.formato='pdf' (funciona p/ mais_vendidos, mais_comprados, inventario, notas de venda/compra, contas a pagar/receber, fluxo de caixa, ruptura, etc.). Se a consulta não tiver PDF, ofereça uma IMAGEM (gerar_imagem) — nunca invente um PDF.
Se o pedido não corresponder a nenhuma consulta do catálogo, diga com clareza que essa informação não está disponível nas consultas atuais.";
        }
    }
}
