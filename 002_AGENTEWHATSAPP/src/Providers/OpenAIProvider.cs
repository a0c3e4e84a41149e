/*
 * Builds the HTTP requests for the OpenAI Chat Completions and image APIs and reads their JSON
 * replies into the neutral response models. It uses the model, key, base URL and HTTP client held
 * by the base class, plus the conversation flag from the constructor. GerarImagemAsync sends its
 * own request and returns an IAImagemResposta. CriarRequest builds a one-shot system-plus-user
 * request. CriarRequestConversa turns the neutral IAMensagem/IABloco history and IATool list into
 * chat messages, tool_calls and function definitions. PreencherResposta copies the text of the
 * first choice, its tool calls, the finish reason and the token usage into an IAResposta.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AGENTEWHATSAPP.Models;

namespace AGENTEWHATSAPP.Providers
{
    /// <summary>
    /// Provider OpenAI (Chat Completions API). Funciona também com endpoints compatíveis
    /// (basta informar o base_url).
    /// </summary>
    public class OpenAIProvider : IAProviderBase
    {
        /// <param name="suportaConversa">
        /// True quando este provider é usado para falar o protocolo de conversa com as tools.
        /// False para endpoints legados sem tool-calling — eles usam só a geração de texto.
        /// </param>
        public OpenAIProvider(string modelo, string apiKey, string baseUrl,
                              bool suportaConversa = false)
            : base(modelo, apiKey, baseUrl, "https://api.openai.com")
        {
            // In this class the flag is read only by SuportaGeracaoImagem, so a provider built
            // with the default false reports that it cannot generate images.
            _suportaConversa = suportaConversa;
        }

        public override string Nome => "openai";

        /// <summary>Geração de imagem (gpt-image-1) habilitada apenas quando o provider suporta conversa.</summary>
        public override bool SuportaGeracaoImagem => _suportaConversa;

        /// <summary>POST /v1/images/generations com modelo gpt-image-1. Resposta vem em base64.</summary>
        public override async Task<IAImagemResposta> GerarImagemAsync(string prompt)
        {
            try
            {
                // Asks for exactly one 1024x1024 image, which matches reading only the first
                // element of "data" below.
                var payload = new
                {
                    model   = "gpt-image-1",
                    prompt  = prompt,
                    size    = "1024x1024",
                    n       = 1
                    // response_format omitido — gpt-image-1 é sempre base64 e rejeita o parâmetro.
                };

                // The endpoint path is appended directly to the base URL, so an OpenAI-compatible
                // server is reached by changing only the base URL.
                using (var req = new HttpRequestMessage(HttpMethod.Post, _baseUrl + "/v1/images/generations"))
                {
                    req.Content = new StringContent(JsonConvert.SerializeObject(payload), Encoding.UTF8, "application/json");
                    // No Authorization header is sent when the key is null or empty.
                    if (!string.IsNullOrEmpty(_apiKey))
                    {
                        req.Headers.Add("Authorization", "Bearer " + _apiKey);
                    }

                    var resp = await _httpClient.SendAsync(req).ConfigureAwait(false);
                    // The body is read before the status check so the server's error text can be
                    // included in the failure message.
                    var txt = await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (!resp.IsSuccessStatusCode)
                    {
                        // A rejected call returns a failure such as "HTTP 400 (imagem): " followed
                        // by the raw response body, instead of throwing.
                        return IAImagemResposta.ComErro("HTTP " + (int)resp.StatusCode + " (imagem): " + txt);
                    }

                    // Malformed JSON here, or invalid base64 below, throws and is turned into a
                    // failure by the catch block.
                    var obj = JObject.Parse(txt);
                    var dados = obj["data"] as JArray;
                    if (dados != null && dados.Count > 0 && dados[0]["b64_json"] != null)
                    {
                        var b64 = dados[0]["b64_json"].ToString();
                        // The MIME type is always reported as image/png, whatever the service
                        // actually encoded.
                        return new IAImagemResposta
                        {
                            Sucesso = true,
                            Bytes = Convert.FromBase64String(b64),
                            Mime = "image/png"
                        };
                    }
                    return IAImagemResposta.ComErro("Resposta da API de imagem sem dados (b64_json).");
                }
            }
            catch (Exception e)
            {
                // Any exception, including network errors and timeouts, becomes a failed
                // IAImagemResposta carrying only the exception message, so callers never see it
                // thrown.
                return IAImagemResposta.ComErro(e.Message);
            }
        }

        protected override HttpRequestMessage CriarRequest(string systemPrompt, string userMessage,
                                                            int maxTokens, decimal temperature)
        {
            // The system prompt always goes first, followed by a single user message; no history
            // is sent on this path.
            var payload = new
            {
                model = _modelo,
                max_tokens = maxTokens,
                temperature = temperature,
                messages = new[]
                {
                    new { role = "system", content = systemPrompt },
                    new { role = "user",   content = userMessage }
                }
            };

            var req = new HttpRequestMessage(HttpMethod.Post, _baseUrl + "/v1/chat/completions");
            req.Content = new StringContent(JsonConvert.SerializeObject(payload), Encoding.UTF8, "application/json");
            if (!string.IsNullOrEmpty(_apiKey))
            {
                req.Headers.Add("Authorization", "Bearer " + _apiKey);
            }
            return req;
        }

        // ----------------- protocolo de conversa -----------------

        protected override HttpRequestMessage CriarRequestConversa(string systemPrompt,
                                                                     List<IAMensagem> mensagens,
                                                                     int maxTokens,
                                                                     decimal temperature,
                                                                     List<IATool> tools)
        {
            // The system prompt is placed in the messages array as the first entry, ahead of all
            // history.
            var arrMensagens = new JArray();
            arrMensagens.Add(new JObject { ["role"] = "system", ["content"] = systemPrompt });

            // One neutral message can produce zero, one or several chat entries, because each tool
            // result becomes its own entry.
            foreach (var m in mensagens)
                TraduzirMensagem(m, arrMensagens);

            var payload = new JObject
            {
                ["model"] = _modelo,
                ["max_tokens"] = maxTokens,
                ["temperature"] = temperature,
                ["messages"] = arrMensagens
            };

            // The "tools" key is left out entirely when no tools are given.
            if (tools != null && tools.Count > 0)
            {
                var arrTools = new JArray();
                foreach (var t in tools)
                {
                    // An empty or unparsable schema is sent as an empty object (see
                    // ParseJsonObjeto) rather than failing the request.
                    arrTools.Add(new JObject
                    {
                        ["type"] = "function",
                        ["function"] = new JObject
                        {
                            ["name"] = t.Nome,
                            ["description"] = t.Descricao,
                            ["parameters"] = ParseJsonObjeto(t.ParametrosJsonSchema)
                        }
                    });
                }
                payload["tools"] = arrTools;
            }

            var req = new HttpRequestMessage(HttpMethod.Post, _baseUrl + "/v1/chat/completions");
            // The JSON is serialized compactly, with no indentation, to keep the request body
            // small.
            req.Content = new StringContent(payload.ToString(Newtonsoft.Json.Formatting.None),
                                             Encoding.UTF8, "application/json");
            if (!string.IsNullOrEmpty(_apiKey))
            {
                req.Headers.Add("Authorization", "Bearer " + _apiKey);
            }
            return req;
        }

        /// <summary>
        /// Traduz a mensagem neutra para o formato OpenAI. Blocos de usuário ficam misturados
        /// (texto + imagem) dentro do mesmo content array. Tool blocks têm semântica própria:
        /// ToolUse vira lista `tool_calls` da mensagem do assistente; ToolResult vira uma nova
        /// mensagem `role: "tool"` (OpenAI não aceita blocos mistos numa mesma mensagem).
        /// </summary>
        private static void TraduzirMensagem(IAMensagem m, JArray destino)
        {
            // ToolResult blocks are written to the destination immediately while looping, so they
            // come before the message built after the loop. For example, [ToolResult A, Texto
            // "ok"] produces a tool message and then a user message containing "ok".
            var conteudoParts = new JArray();      // texto + imagem (mensagens de usuário/sistema)
            JArray toolCalls = null;               // tool calls embutidos numa mensagem de assistente

            foreach (var bloco in m.Blocos)
            {
                switch (bloco.Tipo)
                {
                    case IABlocoTipo.Texto:
                        conteudoParts.Add(new JObject { ["type"] = "text", ["text"] = bloco.Texto ?? "" });
                        break;
                    case IABlocoTipo.Imagem:
                        conteudoParts.Add(new JObject
                        {
                            ["type"] = "image_url",
                            ["image_url"] = new JObject
                            {
                                ["url"] = "data:" + bloco.Mime + ";base64," + bloco.Base64
                            }
                        });
                        break;
                    case IABlocoTipo.Documento:
                        // Document bytes are not sent here; only a text placeholder with the file
                        // name, or "arquivo", reaches the model.
                        conteudoParts.Add(new JObject { ["type"] = "text", ["text"] = "[documento anexado: " + (bloco.Nome ?? "arquivo") + "]" });
                        break;
                    case IABlocoTipo.ToolUse:
                    {
                        // The array is created lazily, so a null value after the loop means the
                        // message had no tool calls.
                        if (toolCalls == null) toolCalls = new JArray();
                        // Missing argument JSON is sent as "{}".
                        toolCalls.Add(new JObject
                        {
                            ["id"] = bloco.ToolUseId,
                            ["type"] = "function",
                            ["function"] = new JObject
                            {
                                ["name"] = bloco.ToolNome,
                                ["arguments"] = bloco.ToolInputJson ?? "{}"
                            }
                        });
                        break;
                    }
                    case IABlocoTipo.ToolResult:
                    {
                        // OpenAI: cada resultado de tool é uma mensagem dedicada role="tool",
                        // com tool_call_id referenciando o tool_use original.
                        destino.Add(new JObject
                        {
                            ["role"] = "tool",
                            ["tool_call_id"] = bloco.ToolUseId,
                            ["content"] = bloco.Texto ?? ""
                        });
                        break;
                    }
                }
            }

            // The role must match exactly; any value other than "assistant" is treated as user
            // content.
            if (m.Papel == "assistant")
            {
                // Assistente: monta UMA mensagem com content (texto) e tool_calls (se houver).
                var assistente = new JObject { ["role"] = "assistant" };
                // Only text parts survive for the assistant, so an image block in an assistant
                // message is dropped. Document placeholders are text and are kept.
                assistente["content"] = ConcatenarTextos(conteudoParts);
                if (toolCalls != null) assistente["tool_calls"] = toolCalls;

                // Se não tem texto E não tem tool_calls, descarta (nada útil a enviar).
                if (assistente["content"].Type != JTokenType.Null || toolCalls != null)
                    destino.Add(assistente);
            }
            else if (conteudoParts.Count > 0)
            {
                // Usuário (ou outro papel): só emite se algum bloco de conteúdo foi encontrado
                // — blocos só-ToolResult não geram esta mensagem (tratada acima).
                destino.Add(new JObject { ["role"] = "user", ["content"] = conteudoParts });
            }
        }

        /// <summary>Concatena blocos de texto em string simples (OpenAI exige string para content de assistant).</summary>
        private static JToken ConcatenarTextos(JArray parts)
        {
            // Text parts are joined with newlines; for example, the parts "a" and "b" become
            // "a\nb".
            var sb = new StringBuilder();
            foreach (JObject p in parts)
            {
                if (p["type"] != null && p["type"].ToString() == "text")
                {
                    if (sb.Length > 0) sb.Append("\n");
                    sb.Append(p["text"].ToString());
                }
            }
            // With no text, the result is JSON null rather than an empty string, and the caller
            // checks for that null to decide whether to drop an empty assistant message.
            return sb.Length > 0 ? (JToken)sb.ToString() : JValue.CreateNull();
        }

        /// <summary>Parseia o JSON de parâmetros se válido; senão devolve objeto vazio.</summary>
        private static JToken ParseJsonObjeto(string json)
        {
            // Parsing is not limited to objects: valid JSON such as an array is passed through
            // unchanged, and only blank or invalid input becomes {}.
            if (string.IsNullOrWhiteSpace(json)) return new JObject();
            try { return JToken.Parse(json); }
            catch { return new JObject(); }
        }

        protected override void PreencherResposta(JObject obj, IAResposta resposta)
        {
            // The model name reported by the server takes priority, with the configured model used
            // as a fallback.
            resposta.modelo = obj["model"] != null ? obj["model"].ToString() : _modelo;
            // Content starts as an empty string, so it is never null, even when there are no
            // choices.
            resposta.conteudo = "";

            var choices = obj["choices"] as JArray;
            if (choices != null && choices.Count > 0)
            {
                // Only the first choice is read; any further choices are ignored.
                var choice = choices[0];
                var msgObj = choice["message"];

                if (msgObj != null)
                {
                    // Content that is null, as is common when the model returns only tool calls,
                    // leaves the empty string in place.
                    if (msgObj["content"] != null && msgObj["content"].Type != JTokenType.Null)
                        resposta.conteudo = msgObj["content"].ToString();

                    var toolCallsArr = msgObj["tool_calls"] as JArray;
                    if (toolCallsArr != null && toolCallsArr.Count > 0)
                    {
                        resposta.tool_calls = new List<IAToolCall>();
                        // The OpenAI result is mapped to the neutral "tool_use" value that
                        // IAResposta documents.
                        resposta.stop_reason = "tool_use";
                        foreach (var tc in toolCallsArr)
                        {
                            // A missing id or name becomes null, and missing arguments become
                            // "{}".
                            var fn = tc["function"];
                            resposta.tool_calls.Add(new IAToolCall
                            {
                                Id = tc["id"] != null ? tc["id"].ToString() : null,
                                Nome = fn != null && fn["name"] != null ? fn["name"].ToString() : null,
                                ArgumentosJson = fn != null && fn["arguments"] != null ? fn["arguments"].ToString() : "{}"
                            });
                        }
                    }
                }

                // finish_reason "tool_calls" também indica que o modelo escolheu uma ferramenta.
                var finish = choice["finish_reason"];
                // A finish_reason of tool_calls also sets "tool_use", even when no tool_calls
                // array was read. In that case RequerFerramenta still returns false, because
                // tool_calls stays null.
                if (finish != null && finish.ToString() == "tool_calls")
                    resposta.stop_reason = "tool_use";
            }

            var usage = obj["usage"];
            if (usage != null)
            {
                // Missing counters default to 0; cost and elapsed time are not filled in here.
                resposta.tokens_input = usage["prompt_tokens"] != null ? (int)usage["prompt_tokens"] : 0;
                resposta.tokens_output = usage["completion_tokens"] != null ? (int)usage["completion_tokens"] : 0;
            }
        }
    }
}
