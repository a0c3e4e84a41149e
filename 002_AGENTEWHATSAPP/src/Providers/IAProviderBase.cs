using AGENTEWHATSAPP.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace AGENTEWHATSAPP.Providers
{
    /// <summary>
    /// Classe base com HttpClient estático e retry automático.
    /// Cada provider implementa: CriarRequest(), PreencherResposta() e CalcularCusto().
    /// </summary>
    public abstract class IAProviderBase : IIAProvider
    {
        /// <summary>
        /// With 2 retries, a call makes at most 3 attempts.
        /// </summary>
        private const int MAX_RETRIES = 2;

        // HttpClient estático — reutilizado entre instâncias (sem socket exaustion).
        // O socket é reutilizado entre threads. System.Net.Http.HttpClient é thread-safe na documentação oficial da Microsoft.
        protected static readonly HttpClient _httpClient;

        protected readonly string _modelo;
        protected readonly string _apiKey;
        protected readonly string _baseUrl;

        // Cada provider concreto declara seu próprio Nome (ex.: "openai", "claude", "gemini").
        public abstract string Nome { get; }

        /// <summary>
        /// Monta a requisição HTTP específica do provider.
        /// </summary>
        protected abstract HttpRequestMessage CriarRequest(
            string systemPrompt, string userMessage, int maxTokens, decimal temperature);

        // ---------------- MODO CONVERSACIONAL (Agent Runtime) ----------------

        // Os providers que não implementam o modo conversacional mantêm false aqui.
        protected bool _suportaConversa = false;

        /// <summary>Constrói a requisição conversacional (mensagens multi-turno + tools + blocos multimodais).</summary>
        protected abstract HttpRequestMessage CriarRequestConversa(
            string systemPrompt, List<IAMensagem> mensagens, int maxTokens, decimal temperature,
            List<IATool> tools);

        /// <summary>Interpreta texto + tool_calls + tokens da resposta da API.</summary>
        protected abstract void PreencherResposta(JObject obj, IAResposta resposta);

        static IAProviderBase()
        {
            // A 60-second timeout applies to every provider and every call, because the client is
            // shared. When it expires, SendAsync throws TaskCanceledException, which the retry
            // loop catches.
            _httpClient = new HttpClient();
            _httpClient.Timeout = TimeSpan.FromSeconds(60); // Claude/GPT podem demorar em textos grandes
        }

        protected IAProviderBase(string modelo, string apiKey, string baseUrl, string baseUrlPadrao)
        {
            _modelo  = modelo;
            _apiKey  = apiKey;
            // Only a configured URL loses its trailing slash. The default is used as is, so
            // defaults must not end in "/" or the paths become "//v1beta".
            _baseUrl = string.IsNullOrWhiteSpace(baseUrl) ? baseUrlPadrao : baseUrl.TrimEnd('/');
        }

        public string Modelo => _modelo;

        public virtual bool SuportaConversa => _suportaConversa;

        // ---------------- GERAÇÃO DE IMAGEM ----------------
        // Providers sem geração de imagem não sobrescrevem.
        public virtual bool SuportaGeracaoImagem => false;

        public virtual Task<Models.IAImagemResposta> GerarImagemAsync(string prompt)
        {
            return Task.FromResult(Models.IAImagemResposta.ComErro(
                "O provider '" + Nome + "' não gera imagens."));
        }

        /// <summary>
        /// Calcula custo estimado em USD com base nos tokens.
        /// Pode ser sobrescrito por provider se ter regras especiais.
        /// </summary>
        protected virtual decimal CalcularCusto(IAResposta resposta)
        {
            return 0m;
        }

        // ---------------- ENVIO COM RETRY ----------------
        public Task<IAResposta> EnviarMensagemAsync(
            string systemPrompt, string userMessage, int maxTokens, decimal temperature)
        {
            return ExecutarComRetryAsync(() => CriarRequest(systemPrompt, userMessage, maxTokens, temperature));
        }

        // Conversacional: histórico estruturado + tools (agent runtime). Só providers com
        // _suportaConversa = true atendem; os demais lançam NotSupportedException.
        public Task<IAResposta> EnviarMensagemAsync(
            string systemPrompt, List<IAMensagem> mensagens, int maxTokens, decimal temperature,
            List<IATool> tools = null)
        {
            // The check runs before any request is built, so unsupported providers fail fast and
            // synchronously.
            if (!SuportaConversa)
                throw new NotSupportedException("O provider '" + Nome + "' não suporta o modo conversacional (tools/multimodal).");
            return ExecutarComRetryAsync(() =>
                CriarRequestConversa(systemPrompt, mensagens, maxTokens, temperature, tools));
        }

        private async Task<IAResposta> ExecutarComRetryAsync(Func<HttpRequestMessage> fabricarRequest)
        {
            // The stopwatch is restarted on every retry, so tempo_ms measures only the last
            // attempt and excludes the delays.
            var sw = Stopwatch.StartNew();
            var resposta = new IAResposta { modelo = _modelo };

            int tentativa = 0;
            while (tentativa <= MAX_RETRIES)
            {
                try
                {
                    // Request "fresca" a cada tentativa (uma HttpRequestMessage não serve para reenvio).
                    using (var request = fabricarRequest())
                    {
                        var httpResponse = await _httpClient.SendAsync(request).ConfigureAwait(false);
                        var jsonResponse = await httpResponse.Content.ReadAsStringAsync().ConfigureAwait(false);
                        // The timing is taken before the status check, so failed attempts also
                        // record their duration.
                        sw.Stop();
                        resposta.tempo_ms = (int)sw.ElapsedMilliseconds;

                        if (!httpResponse.IsSuccessStatusCode)
                        {
                            // Retry automático em 429 (rate limit), 503 e 529 (overloaded)
                            int statusCode = (int)httpResponse.StatusCode;
                            if ((statusCode == 429 || statusCode == 503 || statusCode == 529)
                                && tentativa < MAX_RETRIES)
                            {
                                // Linear backoff: 2 s after the first attempt, 4 s after the
                                // second, then the third failure is returned as an error.
                                await Task.Delay(2000 * (tentativa + 1)).ConfigureAwait(false);
                                tentativa++;
                                sw.Restart();
                                continue;
                            }

                            resposta.sucesso = false;
                            resposta.erro = ExtrairErro(jsonResponse, statusCode);
                            return resposta;
                        }

                        // Parse da resposta (específico de cada provider)
                        var obj = JObject.Parse(jsonResponse);
                        resposta.sucesso = true;
                        PreencherResposta(obj, resposta);
                        resposta.custo_usd = CalcularCusto(resposta);
                        return resposta;
                    }
                }
                catch (TaskCanceledException)
                {
                    // Timeouts are retried immediately with no delay, unlike HTTP 429/503/529.
                    tentativa++;
                    if (tentativa > MAX_RETRIES)
                    {
                        sw.Stop();
                        resposta.sucesso = false;
                        resposta.erro = $"Timeout na chamada à API de IA ({Nome}) após {sw.ElapsedMilliseconds}ms";
                        resposta.tempo_ms = (int)sw.ElapsedMilliseconds;
                        return resposta;
                    }
                    sw.Restart();
                }
                catch (Exception ex)
                {
                    // Any other exception ends the call at once with no retry.
                    sw.Stop();
                    resposta.sucesso = false;
                    resposta.erro = ex.Message;
                    resposta.tempo_ms = (int)sw.ElapsedMilliseconds;
                    return resposta;
                }
            }

            // Unreachable in practice, since every path inside the loop returns or retries; it
            // exists so the compiler sees a return.
            return resposta;
        }

        private string ExtrairErro(string jsonResponse, int statusCode)
        {
            try
            {
                // Reads the common {error:{message}} shape; other bodies, including non-JSON ones,
                // fall back to the raw text.
                var obj = JObject.Parse(jsonResponse);
                var err = obj["error"];
                if (err != null && err["message"] != null)
                    return $"HTTP {statusCode} ({Nome}): {err["message"]}";
            }
            catch { }
            return $"HTTP {statusCode} ({Nome}): {jsonResponse}";
        }
    }
}
