/*
 * Sends WhatsApp text and media messages through the Evolution API over HTTP, posting JSON to
 * /message/sendText/{instancia} or /message/sendMedia/{instancia} with the key in an apikey
 * header. The configured version chooses the body shape: '1' nests the content, any other value
 * uses the flatter v2 form. Both methods return null on success and an error description for an
 * HTTP error status or a caught exception.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace AGENTEWHATSAPP.Services
{
    /// <summary>
    /// Cliente HTTP da Evolution API para envio de mensagens.
    /// O formato do corpo depende da versão da API (v1 ou v2).
    /// </summary>
    public class EvolutionApiClient
    {
        /// <summary>
        /// One HttpClient is shared by all instances, with its 30-second timeout set once in the
        /// static constructor; the apikey header goes on each HttpRequestMessage rather than on the
        /// shared client.
        /// </summary>
        private static readonly HttpClient _httpClient;
        private readonly string _baseUrl;
        private readonly string _apiKey;
        private readonly string _versao;

        static EvolutionApiClient()
        {
            _httpClient = new HttpClient();
            _httpClient.Timeout = TimeSpan.FromSeconds(30);
        }

        public EvolutionApiClient(string baseUrl, string apiKey, string versao)
        {
            // Trailing slashes are removed so that appending '/message/...' yields a single slash;
            // null becomes an empty base URL.
            _baseUrl = (baseUrl ?? "").TrimEnd('/');
            _apiKey = apiKey;
            // A blank version defaults to '2'; only the exact value '1' selects the v1 body
            // format.
            _versao = string.IsNullOrWhiteSpace(versao) ? "2" : versao.Trim();
        }

        /// <summary>
        /// Envia mensagem de texto. Retorna null em caso de sucesso, ou mensagem de erro em caso de falha.
        /// </summary>
        public async Task<string> EnviarTextoAsync(string instancia, string numero, string texto)
        {
            object body;

            if (_versao == "1")
            {
                body = new { number = numero, textMessage = new { text = texto } };
            }
            else
            {
                body = new { number = numero, text = texto };
            }

            string json = JsonConvert.SerializeObject(body);
            // The instance name is percent-encoded as one path segment.
            string url = _baseUrl + "/message/sendText/" + Uri.EscapeDataString(instancia);

            // Retries only on exceptions: the first failure waits 2 s and tries again, and the
            // second returns the error text. An HTTP error status is returned at once, without a
            // retry.
            int tentativa = 0;
            while (true)
            {
                try
                {
                    using (var request = new HttpRequestMessage(HttpMethod.Post, url))
                    {
                        request.Content = new StringContent(json, Encoding.UTF8, "application/json");
                        request.Headers.Add("apikey", _apiKey);

                        var response = await _httpClient.SendAsync(request).ConfigureAwait(false);
                        if (response.IsSuccessStatusCode)
                            return null;
                        string erroResp = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        return "Evolution HTTP " + (int)response.StatusCode + ": " + erroResp;
                    }
                }
                catch (Exception ex)
                {
                    tentativa++;
                    if (tentativa > 1)
                        return "Falha ao enviar via Evolution: " + ex.Message;
                    await Task.Delay(2000).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Envia um documento (PDF, imagem...) em base64 por /message/sendMedia. Retorna null em caso de sucesso, ou a mensagem de erro.
        /// </summary>
        public async Task<string> EnviarDocumentoAsync(string instancia, string numero, byte[] bytes, string mime, string nomeArquivo, string legenda)
        {
            // MIME types starting with 'image/' are sent as image, everything else (including
            // null) as document; unlike text sending, there is no retry here.
            string tipo = (mime ?? "").StartsWith("image/") ? "image" : "document";
            object midia = new { mediatype = tipo, mimetype = mime, fileName = nomeArquivo, caption = legenda, media = Convert.ToBase64String(bytes) };
            object body = _versao == "1" ? (object)new { number = numero, mediaMessage = midia }
                : new { number = numero, mediatype = tipo, mimetype = mime, fileName = nomeArquivo, caption = legenda, media = Convert.ToBase64String(bytes) };
            try
            {
                using (var request = new HttpRequestMessage(HttpMethod.Post, _baseUrl + "/message/sendMedia/" + Uri.EscapeDataString(instancia)))
                {
                    request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                    request.Headers.Add("apikey", _apiKey);
                    var response = await _httpClient.SendAsync(request).ConfigureAwait(false);
                    if (response.IsSuccessStatusCode) return null;
                    return "Evolution HTTP " + (int)response.StatusCode + ": " + await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                return "Falha ao enviar documento via Evolution: " + ex.Message;
            }
        }
    }
}
