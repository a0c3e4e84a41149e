using Newtonsoft.Json;
using System.Net;
using System.Text;

namespace UTEIS
{
    public class JsonConversao
    {
        public string ConverteObjectParaJSon(object Objeto)
        {
            return JsonConvert.SerializeObject(Objeto);
        }

        /// <summary>
        /// Envia o JSON (corpo application/json, UTF-8) por POST ao endereço, com o CNPJ da empresa
        /// no parâmetro "cnpj" da URL; devolve o texto da resposta.
        /// </summary>
        public static string POST(string Json, string Url, string Cnpj)
        {
            using (WebClient cliente = new WebClient())
            {
                cliente.Encoding = Encoding.UTF8;
                cliente.Headers[HttpRequestHeader.ContentType] = "application/json; charset=utf-8";
                string endereco = Url + (Url.Contains("?") ? "&" : "?") + "cnpj=" + WebUtility.UrlEncode(Cnpj ?? "");
                return cliente.UploadString(endereco, "POST", Json);
            }
        }
    }
}
