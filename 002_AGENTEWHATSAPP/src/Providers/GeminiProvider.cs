/*
 * Builds Gemini `generateContent` requests and reads their replies for the shared provider base.
 * For text calls, `ExecutarComRetryAsync` in the base class calls `CriarRequest` or
 * `CriarRequestConversa` once per attempt. It then passes the parsed reply body to
 * `PreencherResposta`, which fills in the text, the function calls and the token counts. Image
 * generation builds and sends its own request through the same static `HttpClient`, but with no
 * retry loop. In conversation mode, message blocks become Gemini parts, and the thought signature
 * read from a function call is written back beside that call in the next request.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace AGENTEWHATSAPP.Providers
{
    /// <summary>
    /// Supplies only the Gemini-specific request bodies and reply parsing; timing, retries on
    /// 429/503/529, error extraction and cost are handled by the base class.
    /// </summary>
    public class GeminiProvider : IAProviderBase
    {
        // Modelo dedicado à GERAÇÃO de imagem (não o gemini-2.0-flash padrão de texto).
        private const string MODELO_IMAGEM = "gemini-2.0-flash-preview-image-generation";

        /// <summary>
        /// When `baseUrl` is blank the base constructor falls back to the public endpoint given
        /// here; a supplied URL has trailing slashes trimmed, so later concatenation yields a
        /// single slash.
        /// </summary>
        public GeminiProvider(string modelo, string apiKey, string baseUrl)
            : base(modelo, apiKey, baseUrl, "https://generativelanguage.googleapis.com")
        {
            // Modo conversacional (tools + multimodal) pelo mesmo endpoint generateContent.
            _suportaConversa = true;
        }

        public override string Nome => "gemini";

        /// <summary>
        /// Lets callers check for image support before calling `GerarImagemAsync`; the base class
        /// default returns false and an error result.
        /// </summary>
        public override bool SuportaGeracaoImagem => true;

        // ---------------- GERAÇÃO DE IMAGEM (Gemini image-gen) ----------------
        // POST .../v1beta/models/gemini-2.0-flash-preview-image-generation:generateContent
        // com contents = [{role:"user", parts:[{text:prompt}]}] e
        // generationConfig.responseModalities = ["TEXT","IMAGE"]. A imagem volta em
        // candidates[i].content.parts[x].inlineData = { mimeType, data (Base64) } (nesse
        // endpoint o campo costuma vir como snake_case "inline_data"/"mime_type").
        public override async Task<Models.IAImagemResposta> GerarImagemAsync(string prompt)
        {
            // Network errors, the 60-second client timeout, a reply that is not JSON and invalid
            // Base64 all land in the catch below. Each becomes an error result after a single
            // attempt, unlike text calls, which go through the retry loop.
            try
            {
                var body = new JObject
                {
                    ["contents"] = new JArray
                    {
                        new JObject
                        {
                            ["role"] = "user",
                            ["parts"] = new JArray { new JObject { ["text"] = prompt } }
                        }
                    },
                    ["generationConfig"] = new JObject
                    {
                        ["responseModalities"] = new JArray { "TEXT", "IMAGE" }
                    }
                };

                // Uses the fixed image model constant instead of `_modelo`, so the configured text
                // model has no effect on image calls.
                var url = _baseUrl + "/v1beta/models/" + MODELO_IMAGEM + ":generateContent";

                using (var request = new HttpRequestMessage(HttpMethod.Post, url))
                {
                    request.Content = new StringContent(body.ToString(Formatting.None), Encoding.UTF8, "application/json");
                    // The key travels in a header rather than the query string.
                    request.Headers.Add("x-goog-api-key", _apiKey);

                    var httpResponse = await _httpClient.SendAsync(request).ConfigureAwait(false);
                    // The body is read before the status check so that the error result below can
                    // include the raw reply text.
                    var jsonResponse = await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(false);

                    if (!httpResponse.IsSuccessStatusCode)
                        return Models.IAImagemResposta.ComErro("HTTP " + (int)httpResponse.StatusCode + " (imagem Gemini): " + jsonResponse);

                    // Only the first candidate is examined; any others are ignored.
                    var obj = JObject.Parse(jsonResponse);
                    var candidates = obj["candidates"] as JArray;
                    if (candidates != null && candidates.Count > 0)
                    {
                        var parts = candidates[0]["content"]?["parts"] as JArray;
                        if (parts != null)
                        {
                            // The first part carrying a `data` field wins; text parts are skipped
                            // and any later images are dropped.
                            foreach (var part in parts)
                            {
                                // Aceita inlineData (camelCase) e inline_data (snake_case)
                                // conforme a variação do gateway/API.
                                var inline = part["inlineData"] ?? part["inline_data"];
                                if (inline != null && inline["data"] != null)
                                {
                                    // The MIME type comes from the camelCase key, then the
                                    // snake_case key, then defaults to `image/png` when neither is
                                    // present.
                                    var mime = inline["mimeType"] != null
                                        ? inline["mimeType"].ToString()
                                        : (inline["mime_type"] != null ? inline["mime_type"].ToString() : "image/png");
                                    // `Convert.FromBase64String` throws `FormatException` on
                                    // malformed data, which the outer catch turns into an error
                                    // result.
                                    return new Models.IAImagemResposta
                                    {
                                        Sucesso = true,
                                        Bytes = Convert.FromBase64String(inline["data"].ToString()),
                                        Mime = mime
                                    };
                                }
                            }
                        }
                    }

                    // Reached when there are no candidates, no parts, or no part with inline data,
                    // for example a reply that holds only text.
                    return Models.IAImagemResposta.ComErro("Resposta do Gemini sem imagem (inlineData).");
                }
            }
            catch (Exception ex)
            {
                return Models.IAImagemResposta.ComErro(ex.Message);
            }
        }

        /// <summary>
        /// Single-turn request, rebuilt for every retry attempt because a sent `HttpRequestMessage`
        /// cannot be sent again; the caller disposes it.
        /// </summary>
        protected override HttpRequestMessage CriarRequest(
            string systemPrompt, string userMessage, int maxTokens, decimal temperature)
        {
            // `JsonConvert` keeps the anonymous property names as written, so `system_instruction`
            // goes out in snake_case while `generationConfig` and its fields stay camelCase.
            var body = new
            {
                system_instruction = new { parts = new[] { new { text = systemPrompt } } },
                contents = new[]
                {
                    new { role = "user", parts = new[] { new { text = userMessage } } }
                },
                generationConfig = new
                {
                    maxOutputTokens = maxTokens,
                    temperature = temperature
                }
            };

            var url = $"{_baseUrl}/v1beta/models/{_modelo}:generateContent";

            var request = new HttpRequestMessage(HttpMethod.Post, url)
            {
                Content = new StringContent(
                    JsonConvert.SerializeObject(body),
                    Encoding.UTF8,
                    "application/json")
            };
            request.Headers.Add("x-goog-api-key", _apiKey);
            return request;
        }

        // ---------------- MODO CONVERSACIONAL (tools + multimodal) ----------------
        // systemInstruction + contents (parts: text, inline_data{mimeType,data}) +
        // tools [{ function_declarations: [...] }]. Tool use: functionCall{name,args} e
        // resposta functionResponse{name,response}.
        protected override HttpRequestMessage CriarRequestConversa(
            string systemPrompt, List<Models.IAMensagem> mensagens, int maxTokens, decimal temperature,
            List<Models.IATool> tools)
        {
            // One `contents` entry is created per message, in list order, and each message's
            // blocks keep their order inside `parts`.
            var contents = new JArray();
            foreach (var msg in mensagens)
            {
                var parts = new JArray();
                foreach (var b in msg.Blocos)
                {
                    // A block whose `Tipo` matches no case adds nothing; a message with no
                    // matching blocks still sends an entry, with an empty `parts` array.
                    switch (b.Tipo)
                    {
                        case Models.IABlocoTipo.Texto:
                            // Null text becomes `""`, so every text part carries the key.
                            parts.Add(new JObject { ["text"] = b.Texto ?? "" });
                            break;
                        case Models.IABlocoTipo.Imagem:
                        case Models.IABlocoTipo.Documento:
                            // Images and documents share the same `inline_data` shape; the Base64
                            // string and MIME type are passed through unchanged.
                            parts.Add(new JObject
                            {
                                ["inline_data"] = new JObject { ["mime_type"] = b.Mime, ["data"] = b.Base64 }
                            });
                            break;
                        case Models.IABlocoTipo.ToolUse:
                            // Gemini 3 EXIGE devolver a thoughtSignature da call no mesmo part.
                            var partCall = new JObject
                            {
                                ["functionCall"] = new JObject
                                {
                                    ["name"] = b.ToolNome,
                                    ["args"] = ParseJsonObjeto(b.ToolInputJson)
                                }
                            };
                            // The signature goes at part level beside `functionCall`, the same
                            // place `PreencherResposta` reads it from; it is added only when
                            // non-empty.
                            if (!string.IsNullOrEmpty(b.AssinaturaPensamento))
                                partCall["thoughtSignature"] = b.AssinaturaPensamento;
                            parts.Add(partCall);
                            break;
                        case Models.IABlocoTipo.ToolResult:
                            // The tool output is wrapped as `{result: text}`; the call is matched
                            // only by `ToolNome`, since no id is sent.
                            parts.Add(new JObject
                            {
                                ["functionResponse"] = new JObject
                                {
                                    ["name"] = b.ToolNome,
                                    ["response"] = new JObject { ["result"] = b.Texto ?? "" }
                                }
                            });
                            break;
                    }
                }
                // Only `"assistant"` maps to `"model"`; any other `Papel`, including null, is sent
                // as `"user"`.
                var role = msg.Papel == "assistant" ? "model" : "user";
                contents.Add(new JObject { ["role"] = role, ["parts"] = parts });
            }

            var body = new JObject
            {
                ["system_instruction"] = new JObject { ["parts"] = new JArray { new JObject { ["text"] = systemPrompt } } },
                ["contents"] = contents,
                ["generationConfig"] = new JObject { ["maxOutputTokens"] = maxTokens, ["temperature"] = temperature }
            };
            // The `tools` key is omitted entirely when the list is null or empty.
            if (tools != null && tools.Count > 0)
            {
                var decls = new JArray();
                // Each tool's schema string passes through `ParseJsonObjeto`, so a blank or
                // malformed schema is sent as `{}`.
                foreach (var t in tools)
                    decls.Add(new JObject
                    {
                        ["name"] = t.Nome,
                        ["description"] = t.Descricao,
                        ["parameters"] = ParseJsonObjeto(t.ParametrosJsonSchema)
                    });
                body["tools"] = new JArray { new JObject { ["function_declarations"] = decls } };
            }

            var url = $"{_baseUrl}/v1beta/models/{_modelo}:generateContent";
            // The collection initializer adds the key header directly onto the new request's
            // headers.
            return new HttpRequestMessage(HttpMethod.Post, url)
            {
                Content = new StringContent(body.ToString(Formatting.None), Encoding.UTF8, "application/json"),
                Headers = { { "x-goog-api-key", _apiKey } }
            };
        }

        /// <summary>
        /// Blank input or JSON that fails to parse yields `{}`. Valid JSON that is not an object,
        /// such as `[1]`, comes back as that token, because `JToken.Parse` accepts any JSON value.
        /// </summary>
        private static JToken ParseJsonObjeto(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return new JObject();
            try { return JToken.Parse(json); } catch { return new JObject(); }
        }

        protected override void PreencherResposta(JObject obj, Models.IAResposta resposta)
        {
            // Resetting first means a reply without candidates leaves `""` rather than whatever
            // was there before.
            resposta.conteudo = "";
            if (obj["candidates"] is JArray candidates && candidates.Count > 0)
            {
                var content = candidates[0]["content"];
                if (content != null)
                {
                    if (content["parts"] is JArray parts)
                    {
                        var sb = new StringBuilder();
                        foreach (var part in parts)
                        {
                            // Text parts are joined with `"\n"`: parts `"Oi"` and `"tudo bem"`
                            // give `"Oi\ntudo bem"`. A part holding both text and `functionCall`
                            // is read only as text.
                            if (part["text"] != null)
                            {
                                if (sb.Length > 0) sb.Append("\n");
                                sb.Append(part["text"].ToString());
                            }
                            else if (part["functionCall"] != null)
                            {
                                var fc = part["functionCall"];
                                // The list is created lazily, so `tool_calls` stays null when the
                                // reply has no calls.
                                if (resposta.tool_calls == null)
                                    resposta.tool_calls = new List<Models.IAToolCall>();
                                var nome = fc["name"] != null ? fc["name"].ToString() : null;
                                // Gemini 3: a assinatura pode vir junto da call (part-level,
                                // ao lado de functionCall) e TEM que voltar na próxima rodada.
                                var assinatura = part["thoughtSignature"] ?? part["thought_signature"];
                                // The id is the function name, so two calls to the same tool in
                                // one reply share an `Id`.
                                resposta.tool_calls.Add(new Models.IAToolCall
                                {
                                    // Gemini não exige id pareado; o name serve de correlação.
                                    Id = nome,
                                    Nome = nome,
                                    ArgumentosJson = fc["args"] != null
                                        ? fc["args"].ToString(Formatting.None)
                                        : "{}",
                                    AssinaturaPensamento = assinatura != null ? assinatura.ToString() : null
                                });
                                // Set only when a call appears; replies with only text leave
                                // `stop_reason` as it was.
                                resposta.stop_reason = "tool_use";
                            }
                        }
                        // Assigned even when the reply held only calls, giving `""` in that case.
                        resposta.conteudo = sb.ToString();
                    }
                }
            }

            // Without `usageMetadata` the token counts stay untouched; with it, a missing field
            // becomes 0 and the explicit cast converts the JSON number to int.
            var uso = obj["usageMetadata"];
            if (uso != null)
            {
                resposta.tokens_input = uso["promptTokenCount"] != null
                    ? (int)uso["promptTokenCount"] : 0;
                resposta.tokens_output = uso["candidatesTokenCount"] != null
                    ? (int)uso["candidatesTokenCount"] : 0;
            }
        }
    }
}
