using System.Web.Http;
using Newtonsoft.Json.Serialization;
using Owin;

namespace AGENTEWHATSAPP.Service
{
    /// <summary>
    /// Boot do OWIN/Web API. A classe Startup é usada pelo WebApp.Start&lt;Startup&gt;.
    /// As rotas são pelo atributo [RoutePrefix] dos controllers em AGENTEWHATSAPP.Service/Controllers.
    /// </summary>
    public class Startup
    {
        public void Configuration(IAppBuilder app)
        {
            var config = new HttpConfiguration();

            // Somente JSON, com os nomes das propriedades como declarados
            config.Formatters.Remove(config.Formatters.XmlFormatter);
            // DefaultContractResolver keeps property names as declared (no camelCase), so
            // ok/resposta/erro appear exactly as written.
            config.Formatters.JsonFormatter.SerializerSettings.ContractResolver = new DefaultContractResolver();

            // No convention routes are mapped, so without this the [RoutePrefix]/[Route] endpoints
            // would not be reachable.
            config.MapHttpAttributeRoutes();
            app.UseWebApi(config);
        }
    }
}
