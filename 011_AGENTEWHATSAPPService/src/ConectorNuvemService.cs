/*
 * Runs a background worker that pulls queries from a remote broker over outbound HTTP and posts
 * the answers back. The loop registers the authorized numbers at start and again every 10 minutes,
 * long-polls for a job, passes its phone and text to ProcessadorMensagemService.Responder with the
 * first configured company, and sends the reply as text or as a base64 PDF. Iniciar and Parar
 * share a volatile flag with the worker thread. A failure anywhere in one iteration triggers a
 * linear backoff capped at 30 s. All HTTP calls use one static HttpClient and block on the worker
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using AGENTEWHATSAPP.Models;
using AGENTEWHATSAPP.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AGENTEWHATSAPP.Service
{
    /// <summary>
    /// Conector do agente LOCAL com a VPS (modo nuvem).
    ///
    /// Loop: long-poll em /connector/poll (pega a próxima consulta autorizada do número) ->
    /// IA interpreta + consulta o banco na rede local (ProcessadorMensagemService) ->
    /// resultado/PDF volta em /connector/result. Apenas conexões de saída — não abre porta.
    /// A persona comercial fica na VPS; aqui só consultas.
    /// </summary>
    public class ConectorNuvemService
    {
        /// <summary>
        /// Shared by every instance. Its 180 s timeout must exceed the wait the server uses for a
        /// long-poll. If a poll runs longer, the timeout exception falls into the loop's backoff.
        /// </summary>
        private static readonly HttpClient _httpClient;

        private readonly WhatsAppConfig _config;
        private readonly ProcessadorMensagemService _processador;
        private readonly Action<string> _log;
        private Thread _thread;
        /// <summary>
        /// Written by Iniciar and Parar on the caller's thread and read by the worker, so it is
        /// volatile and the loop sees the change without locking.
        /// </summary>
        private volatile bool _rodando;

        static ConectorNuvemService()
        {
            _httpClient = new HttpClient();
            // long-poll: timeout do cliente acima do timeout do servidor
            _httpClient.Timeout = TimeSpan.FromSeconds(180);
        }

        public ConectorNuvemService(WhatsAppConfig config, ProcessadorMensagemService processador, Action<string> log)
        {
            _config = config;
            _processador = processador;
            _log = log ?? delegate { };
        }

        public void Iniciar()
        {
            if (_rodando) return;
            _rodando = true;
            _thread = new Thread(Loop) { IsBackground = true, Name = "ConectorNuvem" };
            _thread.Start();
        }

        public void Parar()
        {
            _rodando = false;
            // Join waits at most 5 s. A poll already blocked in HTTP is not interrupted by the
            // flag, so the thread can outlive Parar. Because it is a background thread, it does
            // not keep the process alive.
            if (_thread != null) _thread.Join(TimeSpan.FromSeconds(5));
        }

        /// <summary>
        /// Starting at MinValue makes the 10-minute check true on the first iteration if the
        /// initial registration failed. Only a successful registration moves it forward.
        /// </summary>
        private DateTime _ultimoRegistro = DateTime.MinValue;

        private void Loop()
        {
            _log("Conector nuvem iniciado. VPS: " + _config.NuvemUrl + " | cliente: " + _config.NuvemClienteId);
            int backoff = 0;
            // RegistrarNumeros catches its own exceptions, so a broker that cannot be reached here
            // does not stop the loop from starting.
            RegistrarNumeros();

            while (_rodando)
            {
                try
                {
                    // Re-publica os números periodicamente.
                    if ((DateTime.UtcNow - _ultimoRegistro).TotalMinutes >= 10) RegistrarNumeros();

                    var job = BuscarJob();
                    // Reset only after a poll returns without throwing, including an empty 204. An
                    // exception from Responder or EnviarResultado still escalates the backoff.
                    backoff = 0;
                    if (job == null) continue; // timeout -> novo poll

                    // Missing job fields become empty strings rather than nulls, so the log line
                    // and Responder always receive strings.
                    var jobId = job["jobId"] != null ? job["jobId"].ToString() : "";
                    var telefone = WhatsAppConfig.SomenteDigitos(job["telefone"] != null ? job["telefone"].ToString() : "");
                    var texto = job["texto"] != null ? job["texto"].ToString() : "";

                    _log("[nuvem][" + telefone + "] " + texto);

                    // Nuvem: uma empresa por instalação (cliente identifica na VPS).
                    var empresa = _config.Empresas.Count > 0 ? _config.Empresas[0] : null;
                    // When no company is configured, empresa is null and is passed to Responder as
                    // is.
                    var resposta = _processador.Responder(telefone, texto, empresa);
                    EnviarResultado(jobId, telefone, resposta);
                }
                catch (Exception ex)
                {
                    // When Parar cleared the flag, the loop exits at once instead of sleeping
                    // through a backoff.
                    if (!_rodando) break;
                    // Grows by 2 s per consecutive failure: 2, 4, 6 and so on, until it reaches 30
                    // at the fifteenth failure and stays there.
                    backoff = Math.Min(backoff + 2, 30);
                    _log("Conector nuvem: falha (" + ex.Message + "). Retentando em " + backoff + "s...");
                    Dormir(backoff);
                }
            }

            _log("Conector nuvem parado.");
        }

        /// <summary>Envia os telefones autorizados ao broker, junto com o cliente.</summary>
        private void RegistrarNumeros()
        {
            try
            {
                // Merges the numbers of all companies, keeping the first occurrence and skipping
                // blanks. The comparison is exact, so "5511999" and "+5511999" are both sent.
                var numeros = new List<string>();
                foreach (var emp in _config.Empresas)
                    foreach (var n in emp.NumerosAutorizados)
                        if (!string.IsNullOrWhiteSpace(n) && !numeros.Contains(n)) numeros.Add(n);

                var body = new
                {
                    cliente = _config.NuvemClienteId,
                    numeros = numeros
                };

                // A null token is sent as an empty value. The token is escaped because it travels
                // in the query string.
                var url = _config.NuvemUrl + "/connector/register?token=" + Uri.EscapeDataString(_config.NuvemToken ?? "");
                using (var req = new HttpRequestMessage(HttpMethod.Post, url))
                {
                    req.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                    var resp = _httpClient.SendAsync(req).GetAwaiter().GetResult();
                    if (resp.IsSuccessStatusCode)
                    {
                        // Only updated on success. After an HTTP error, the next loop iteration
                        // tries to register again.
                        _ultimoRegistro = DateTime.UtcNow;
                        _log("Conector nuvem: " + numeros.Count + " número(s) autorizados registrados no broker.");
                    }
                    else
                        _log("Conector nuvem: falha ao registrar números (HTTP " + (int)resp.StatusCode + ").");
                }
            }
            catch (Exception ex)
            {
                _log("Conector nuvem: erro ao registrar números (" + ex.Message + ").");
            }
        }

        // ---------------------------------------------------------------------
        // HTTP com a VPS
        // ---------------------------------------------------------------------
        private JObject BuscarJob()
        {
            var url = _config.NuvemUrl + "/connector/poll?cliente=" + Uri.EscapeDataString(_config.NuvemClienteId ?? "") +
                      "&token=" + Uri.EscapeDataString(_config.NuvemToken ?? "") +
                      "&timeout=" + _config.NuvemPollTimeout;

            var resp = _httpClient.GetAsync(url).GetAwaiter().GetResult();
            // 204 means the server's wait ended with no job. Returning null makes the loop poll
            // again without a backoff.
            if (resp.StatusCode == System.Net.HttpStatusCode.NoContent) return null;

            var body = resp.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            // The error body is included in the exception so the loop's log line shows the
            // broker's message. An unparseable JSON body also throws, at Parse.
            if (!resp.IsSuccessStatusCode)
                throw new Exception("poll HTTP " + (int)resp.StatusCode + ": " + body);
            if (string.IsNullOrWhiteSpace(body)) return null;
            return JObject.Parse(body);
        }

        private void EnviarResultado(string jobId, string telefone, RespostaAgente resposta)
        {
            object payload;
            // A PDF reply is sent as a document with its file name and caption. Any other reply
            // goes as text, and a null reply is sent with ok=false and texto=null.
            if (resposta != null && resposta.TemPdf)
            {
                payload = new
                {
                    cliente = _config.NuvemClienteId,
                    jobId = jobId,
                    telefone = telefone,
                    ok = true,
                    tipo = "documento",
                    pdfBase64 = Convert.ToBase64String(resposta.Pdf),
                    nomeArquivo = resposta.NomeArquivo,
                    legenda = resposta.Legenda
                };
            }
            else
            {
                payload = new
                {
                    cliente = _config.NuvemClienteId,
                    jobId = jobId,
                    telefone = telefone,
                    ok = resposta != null,
                    tipo = "texto",
                    texto = resposta != null ? resposta.Texto : null
                };
            }

            var url = _config.NuvemUrl + "/connector/result?token=" + Uri.EscapeDataString(_config.NuvemToken ?? "");
            using (var req = new HttpRequestMessage(HttpMethod.Post, url))
            {
                req.Content = new StringContent(JsonConvert.SerializeObject(payload), Encoding.UTF8, "application/json");
                var resp = _httpClient.SendAsync(req).GetAwaiter().GetResult();
                // A failed post is only logged and not thrown, so the job is not retried from this
                // side.
                if (!resp.IsSuccessStatusCode)
                    _log("Conector nuvem: erro ao enviar resultado (HTTP " + (int)resp.StatusCode + ")");
            }
        }

        private void Dormir(int segundos)
        {
            // Sleeps in 1 s steps and rechecks the flag, so Parar ends a 30 s backoff within about
            // a second.
            for (int i = 0; i < segundos && _rodando; i++) Thread.Sleep(1000);
        }
    }
}
