/*
 * Builds HTTP requests for the Claude messages endpoint and reads its replies back into
 * IAResposta, as one IAProviderBase implementation. CriarRequest sends a single user turn, while
 * CriarRequestConversa turns a list of IAMensagem blocks into JSON through MontarMensagens and can
 * attach tool definitions. Both add the API key and version headers. PreencherResposta then joins
 * the reply's text blocks, collects tool_use blocks as tool calls and copies token usage.
 * CalcularCusto prices that usage per million tokens from the model name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using AGENTEWHATSAPP.Models;

namespace AGENTEWHATSAPP.Providers
{
    public class ClaudeProvider : IAProviderBase
    {
        private const string ANTHROPIC_VERSION = "2023-06-01";

        public ClaudeProvider(string modelo, string apiKey, string baseUrl)
            : base(modelo, apiKey, baseUrl, "https://api.anthropic.com")
        {
            // Sets a base-class flag showing that this provider supplies the multi-turn builder
            // CriarRequestConversa.
            _suportaConversa = true;
        }

        public override string Nome => "claude";

        protected override HttpRequestMessage CriarRequest(string systemPrompt, string userMessage,
            int maxTokens, decimal temperature)
        {
            // An anonymous object is enough here because the single-turn shape is fixed: one user
            // message whose content is a plain string.
            var payload = new
            {
                model       = _modelo,
                max_tokens  = maxTokens,
                temperature = temperature,
                system      = systemPrompt,
                messages    = new[] { new { role = "user", content = userMessage } }
            };
            var request = new HttpRequestMessage(HttpMethod.Post, _baseUrl + "/v1/messages")
            {
                Content = new StringContent(JsonConvert.SerializeObject(payload), Encoding.UTF8, "application/json")
            };
            request.Headers.Add("x-api-key", _apiKey);
            request.Headers.Add("anthropic-version", ANTHROPIC_VERSION);
            return request;
        }

        /// <summary>
        /// Uses JObject instead of an anonymous type because the tools key must be left out
        /// entirely when there are no tools.
        /// </summary>
        protected override HttpRequestMessage CriarRequestConversa(string systemPrompt, List<IAMensagem> mensagens,
            int maxTokens, decimal temperature, List<IATool> tools)
        {
            var mensagensJson = MontarMensagens(mensagens);
            var payload = new JObject();
            payload["model"] = _modelo;
            payload["max_tokens"] = maxTokens;
            payload["temperature"] = temperature;
            payload["system"] = systemPrompt;
            payload["messages"] = mensagensJson;

            // A null or empty tools list sends no tools key at all.
            if (tools != null && tools.Count > 0)
            {
                var toolsArr = new JArray();
                foreach (var t in tools)
                {
                    toolsArr.Add(new JObject
                    {
                        ["name"] = t.Nome,
                        ["description"] = t.Descricao,
                        ["input_schema"] = ParseJsonObjeto(t.ParametrosJsonSchema)
                    });
                }
                payload["tools"] = toolsArr;
            }

            var request = new HttpRequestMessage(HttpMethod.Post, _baseUrl + "/v1/messages")
            {
                Content = new StringContent(payload.ToString(Formatting.None), Encoding.UTF8, "application/json")
            };
            request.Headers.Add("x-api-key", _apiKey);
            request.Headers.Add("anthropic-version", ANTHROPIC_VERSION);
            return request;
        }

        /// <summary>
        /// Each message becomes {role, content[]}, with the role copied unchanged from Papel.
        /// Blocks of any type not handled below are skipped, so a message with no handled blocks is
        /// sent with an empty content array.
        /// </summary>
        private static JArray MontarMensagens(List<IAMensagem> mensagens)
        {
            var arr = new JArray();
            foreach (var msg in mensagens)
            {
                var blocosArr = new JArray();
                foreach (var b in msg.Blocos)
                    switch (b.Tipo)
                    {
                        case IABlocoTipo.Texto:
                            blocosArr.Add(new JObject { ["type"] = "text", ["text"] = b.Texto ?? "" });
                            break;
                        case IABlocoTipo.Imagem:
                            blocosArr.Add(new JObject
                            {
                                ["type"] = "image",
                                ["source"] = new JObject { ["type"] = "base64", ["media_type"] = b.Mime, ["data"] = b.Base64 }
                            });
                            break;
                        case IABlocoTipo.Documento:
                            blocosArr.Add(new JObject
                            {
                                ["type"] = "document",
                                ["source"] = new JObject { ["type"] = "base64", ["media_type"] = b.Mime, ["data"] = b.Base64 }
                            });
                            break;
                        case IABlocoTipo.ToolUse:
                            blocosArr.Add(new JObject
                            {
                                ["type"] = "tool_use",
                                ["id"] = b.ToolUseId,
                                ["name"] = b.ToolNome,
                                ["input"] = ParseJsonObjeto(b.ToolInputJson)
                            });
                            break;
                        case IABlocoTipo.ToolResult:
                            blocosArr.Add(new JObject
                            {
                                ["type"] = "tool_result",
                                ["tool_use_id"] = b.ToolUseId,
                                ["content"] = b.Texto ?? ""
                            });
                            break;
                    }

                arr.Add(new JObject { ["role"] = msg.Papel, ["content"] = blocosArr });
            }
            return arr;
        }

        /// <summary>
        /// Returns an empty JObject for null, whitespace or unparsable input. Valid JSON is
        /// returned as parsed, so "[1]" comes back as a JArray and not an object.
        /// </summary>
        private static JToken ParseJsonObjeto(string json)
        {
            if (string.IsNullOrWhiteSpace(json)) return new JObject();
            try { return JToken.Parse(json); } catch { return new JObject(); }
        }

        protected override void PreencherResposta(JObject obj, IAResposta resposta)
        {
            // Falls back to the configured model when the reply has no model field. CalcularCusto
            // reads this value.
            resposta.modelo       = obj["model"]?.ToString() ?? _modelo;
            resposta.stop_reason  = obj["stop_reason"]?.ToString();

            var contentText = new StringBuilder();
            if (obj["content"] is JArray blocos)
            {
                foreach (JObject b in blocos)
                {
                    var tipo = b["type"]?.ToString() ?? "";
                    // Text blocks are joined with a newline between them, so blocks "a" and "b"
                    // give "a\nb". Other block types add no text.
                    if (tipo == "text")
                    {
                        if (contentText.Length > 0) contentText.Append("\n");
                        contentText.Append(b["text"].ToString());
                    }
                    else if (tipo == "tool_use")
                    {
                        // The list is created only when a tool_use block appears, so tool_calls
                        // stays null for replies without tool calls.
                        if (resposta.tool_calls == null) resposta.tool_calls = new List<IAToolCall>();
                        resposta.tool_calls.Add(new IAToolCall
                        {
                            Id = b["id"]?.ToString(),
                            Nome = b["name"]?.ToString(),
                            ArgumentosJson = b["input"] != null ? b["input"].ToString(Formatting.None) : "{}"
                        });
                    }
                }
            }
            resposta.conteudo = contentText.ToString();

            var usage = obj["usage"];
            // When usage is missing, the token counts are left as they were. A missing single
            // field is set to 0.
            if (usage != null)
            {
                resposta.tokens_input  = usage["input_tokens"]  != null ? (int)usage["input_tokens"]  : 0;
                resposta.tokens_output = usage["output_tokens"] != null ? (int)usage["output_tokens"] : 0;
            }
        }

        protected override decimal CalcularCusto(IAResposta resposta)
        {
            // sonnet e demais modelos: $3/M input, $15/M output
            // haiku: $0.80/M input, $4/M output
            decimal precoInput, precoOutput;

            // The match is a case-sensitive substring test on the model name set by
            // PreencherResposta. A null model uses the default price.
            if (resposta.modelo != null && resposta.modelo.Contains("haiku"))
            {
                precoInput  = 0.80m;
                precoOutput = 4.00m;
            }
            else // sonnet ou outros
            {
                precoInput  = 3.00m;
                precoOutput = 15.00m;
            }

            // For example, with the default price, 1000 input and 500 output tokens cost 0.003 +
            // 0.0075 = 0.0105. With haiku the same counts cost 0.0008 + 0.002 = 0.0028. The result
            // is rounded to 6 decimals.
            return Math.Round(
                ((decimal)resposta.tokens_input  / 1_000_000m * precoInput) +
                ((decimal)resposta.tokens_output / 1_000_000m * precoOutput),
                6);
        }
    }
}
