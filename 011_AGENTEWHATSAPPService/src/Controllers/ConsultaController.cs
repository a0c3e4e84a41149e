using System.Linq;
using System.Net;
using System.Web.Http;
using AGENTEWHATSAPP.Models;
using Newtonsoft.Json.Linq;

namespace AGENTEWHATSAPP.Service.Controllers
{
    /// <summary>
    /// Ponte HTTP de consulta ao agente LOCAL:
    /// recebe a pergunta e consulta o banco via esta rota dedicada.
    ///
    /// POST /consulta?token=...   { "telefone":"...", "texto":"fechamento do dia" }
    ///   -> { "ok": true, "resposta": "texto a enviar ao cliente" }
    ///
    /// Devolve apenas o texto processado (quando há PDF, só a legenda) — aqui não há envio de PDF.
    /// </summary>
    [RoutePrefix("consulta")]
    public class ConsultaController : ApiController
    {
        [HttpPost, Route("")]
        public IHttpActionResult Consultar([FromUri] string token = null)
        {
            var config = ServicoContexto.Config;
            // 503 while the service is stopped or still starting.
            if (config == null || ServicoContexto.Processador == null)
                return StatusCode(HttpStatusCode.ServiceUnavailable);

            // Uses the same token as the webhook.
            if (string.IsNullOrEmpty(token) || token != config.WebhookToken)
                return Unauthorized();

            var bodyJson = Request.Content.ReadAsStringAsync().GetAwaiter().GetResult();
            JObject body;
            try { body = JObject.Parse(bodyJson); } catch { return BadRequest("JSON inválido"); }

            var telefone = WhatsAppConfig.SomenteDigitos(body["telefone"] != null ? body["telefone"].ToString() : "");
            var texto = body["texto"] != null ? body["texto"].ToString() : "";
            // A non-numeric empresa_id throws here; it is not caught in this method.
            int? empresaId = body["empresa_id"] != null ? (int?)body["empresa_id"].Value<int>() : null;

            // Business errors come back as HTTP 200 with ok=false, so callers must check ok, not
            // the status code.
            if (string.IsNullOrEmpty(telefone))
                return Ok(new { ok = false, erro = "telefone ausente" });

            // Resolve a empresa: body.empresa_id, ou a única configurada.
            var empresa = ResolverEmpresa(config, empresaId);
            if (empresa == null)
                return Ok(new { ok = false, erro = "empresa não resolvida (informe empresa_id)" });

            if (!empresa.NumeroAutorizado(telefone))
            {
                ServicoContexto.Log("[Empresa " + empresa.EmpresaId + "] (ponte) Consulta de número NÃO autorizado recusada: " + telefone);
                return Ok(new { ok = false, erro = "número não autorizado" });
            }

            ServicoContexto.Log("[Empresa " + empresa.EmpresaId + "][" + telefone + "] (ponte) " + texto);
            var resposta = ServicoContexto.Processador.Responder(telefone, texto, empresa);

            // For a PDF answer only its caption is returned; the file itself is not sent.
            var textoFinal = resposta == null ? null : (resposta.TemPdf ? resposta.Legenda : resposta.Texto);
            return Ok(new { ok = resposta != null, resposta = textoFinal });
        }

        private static EmpresaWhatsAppConfig ResolverEmpresa(WhatsAppConfig config, int? empresaId)
        {
            if (empresaId.HasValue)
                return config.Empresas.FirstOrDefault(e => e.EmpresaId == empresaId.Value);
            // Without empresa_id this resolves only when exactly one company is configured; zero
            // or several give null.
            return config.Empresas.Count == 1 ? config.Empresas[0] : null;
        }
    }
}
