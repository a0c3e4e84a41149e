/*
 * HTTP client for the CTributária API, holding one HttpClient for the whole life of the object.
 * AutenticarAsync must run first: it posts the credentials to auth and stores the returned token.
 * PostarAsync then adds that token as a Bearer header on later posts such as produtos. Every post
 * sends JSON and throws an exception with the status code and response body when the response is
 * not successful.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using POJOS;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace INTEGRACOES.CTributaria
{
    /// <summary>
    /// Cliente da API CTributária: autentica com login/senha para a audiência (aud) e recebe um
    /// token; envia os produtos em lotes (POST produtos) com esse token.
    /// </summary>
    public class CTributariaService : IDisposable
    {
        #region Atributos
        private readonly HttpClient _http;
        private readonly string _aud;
        private readonly string _login;
        private readonly string _senha;
        /// <summary>
        /// Stays null until AutenticarAsync succeeds. Requests sent before that carry no
        /// Authorization header.
        /// </summary>
        private string _token;
        #endregion

        public CTributariaService(string url, string aud, string login, string senha, int timeoutSegundos)
        {
            // A trailing slash is forced so that relative paths append to the base path. Example:
            // a base ending in /api becomes /api/, and "auth" resolves to /api/auth instead of
            // replacing the api segment.
            _http = new HttpClient { BaseAddress = new Uri(url.TrimEnd('/') + "/"), Timeout = TimeSpan.FromSeconds(timeoutSegundos) };
            _aud = aud;
            _login = login;
            _senha = senha;
        }

        public async Task AutenticarAsync()
        {
            string corpo = JsonConvert.SerializeObject(new { login = _login, senha = _senha, aud = _aud });
            string retorno = await PostarAsync("auth", corpo).ConfigureAwait(false);
            // Expects a JSON object with a token field. If that field is missing, _token stays
            // null.
            _token = (string)JObject.Parse(retorno)["token"];
        }

        /// <summary>Envia um lote; devolve quantos produtos a API diz ter recebido.</summary>
        public async Task<int> EnviarProdutosAsync(List<AppDashProdutoTributacao> lote)
        {
            string retorno = await PostarAsync("produtos", JsonConvert.SerializeObject(lote)).ConfigureAwait(false);
            // The response must contain a numeric recebidos field. The method returns that value,
            // not lote.Count.
            return (int)JObject.Parse(retorno)["recebidos"];
        }

        private async Task<string> PostarAsync(string caminho, string json)
        {
            using (var req = new HttpRequestMessage(HttpMethod.Post, caminho) { Content = new StringContent(json, Encoding.UTF8, "application/json") })
            {
                if (_token != null) req.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _token);
                using (var resp = await _http.SendAsync(req).ConfigureAwait(false))
                {
                    // The body is read before the status check so it can be included in the error
                    // message.
                    string texto = await resp.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (!resp.IsSuccessStatusCode)
                        throw new Exception("CTributária " + caminho + " HTTP " + (int)resp.StatusCode + ": " + texto);
                    return texto;
                }
            }
        }

        public void Dispose()
        {
            _http.Dispose();
        }
    }
}
