using System;
using System.Net;
using System.Security.Cryptography;
using System.Web.Http;
using AGENTEWHATSAPP.Models;
using Newtonsoft.Json.Linq;

namespace AGENTEWHATSAPP.Service.Controllers
{
    /// <summary>
    /// Recebe os eventos enviados pela Evolution API.
    /// Configure na Evolution o webhook da instância apontando para:
    ///   http://SEU_IP:PORTA/webhook/evolution?token=SEU_TOKEN
    /// com o evento MESSAGES_UPSERT.
    /// </summary>
    [RoutePrefix("webhook")]
    public class WebhookController : ApiController
    {
        [HttpPost, Route("evolution")]
        public IHttpActionResult ReceberEvolution([FromUri] string token = null)
        {
            var config = ServicoContexto.Config;
            // Fila is only set in local mode, so in cloud mode this endpoint always answers 503.
            if (config == null || ServicoContexto.Fila == null)
                return StatusCode(HttpStatusCode.ServiceUnavailable);

            // Validação simples do token (reflete no log do serviço).
            if (string.IsNullOrEmpty(token) || token != config.WebhookToken)
            {
                ServicoContexto.Log("Webhook recusado: token inválido.");
                return Unauthorized();
            }

            var bodyJson = Request.Content.ReadAsStringAsync().GetAwaiter().GetResult();

            JObject body;
            try { body = JObject.Parse(bodyJson); }
            catch { return BadRequest("JSON inválido"); }

            var evento = body["event"] != null ? body["event"].ToString() : "";
            // Compared case-insensitively; every other event gets 200 and is dropped.
            if (!evento.Equals("messages.upsert", StringComparison.OrdinalIgnoreCase))
                return Ok(); // outros eventos são ignorados

            var instancia = body["instance"] != null ? body["instance"].ToString() : "";
            var data = body["data"];
            if (data == null) return Ok();

            var key = data["key"];
            if (key == null) return Ok();

            // Ignora as mensagens enviadas pela própria instância (fromMe)
            if (key["fromMe"] != null && (bool)key["fromMe"]) return Ok();

            var remoteJid = key["remoteJid"] != null ? key["remoteJid"].ToString() : "";

            // Ignora grupos
            if (remoteJid.EndsWith("@g.us", StringComparison.OrdinalIgnoreCase)) return Ok();

            // Everything from the first '@' on is dropped before SomenteDigitos.
            var telefone = WhatsAppConfig.SomenteDigitos(
                remoteJid.Contains("@") ? remoteJid.Substring(0, remoteJid.IndexOf('@')) : remoteJid);

            if (string.IsNullOrEmpty(telefone)) return Ok();

            var empresa = config.LocalizarEmpresaPorInstancia(instancia);
            // Every ignore path answers 200 OK; only unavailability, token and JSON failures
            // return error statuses.
            if (empresa == null)
            {
                ServicoContexto.Log("Webhook ignorado: instância desconhecida '" + instancia + "'.");
                return Ok();
            }

            // Números não autorizados são ignorados (não responde nada).
            if (!empresa.NumeroAutorizado(telefone))
            {
                ServicoContexto.Log("[Empresa " + empresa.EmpresaId + "] Mensagem de número NÃO autorizado ignorada: " + telefone);
                return Ok();
            }

            // Null for audio, image and other media; it becomes "" below, and the worker then
            // sends the text-only reply.
            var texto = ExtrairTexto(data);

            ServicoContexto.Log("[Empresa " + empresa.EmpresaId + "][" + telefone + "] Mensagem recebida: " + (string.IsNullOrEmpty(texto) ? "(sem texto/mídia)" : texto));

            // Only queued here; AI, database and sending run on the worker so the webhook answers
            // fast.
            ServicoContexto.Fila.Enfileirar(new MensagemRecebida
            {
                Instancia = instancia,
                Telefone = telefone,
                Texto = texto ?? "",
                DataRecebida = DateTime.Now
            });

            return Ok();
        }

        /// <summary>
        /// Extrai o texto da mensagem, suportando os formatos mais comuns
        /// (conversation, extendedTextMessage). Áudios/imagens chegam sem texto
        /// e são tratados como mensagem não-textual.
        /// </summary>
        private static string ExtrairTexto(JToken data)
        {
            // conversation is checked before extendedTextMessage; any other message type returns
            // null.
            var message = data["message"];
            if (message == null) return null;

            if (message["conversation"] != null)
                return message["conversation"].ToString();

            var ext = message["extendedTextMessage"];
            if (ext != null && ext["text"] != null)
                return ext["text"].ToString();

            return null;
        }
    }
}
