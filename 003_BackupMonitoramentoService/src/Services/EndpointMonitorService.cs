/*
 * Sends one backup result to a monitoring URL as a form-encoded HTTP POST and reports the outcome
 * as a bool, with error text in an out parameter. The fields come from the last item of the list
 * plus the cnpj argument. The request timeout is read from AppSettings. An empty response body
 * counts as success; a non-blank body or any exception returns false.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;

namespace BackupMonitoramentoService.Services
{
    public class EndpointMonitorService
    {
        /// <summary>
        /// Timeout (em segundos) aplicado no GetRequestStream()/GetResponse() da chamada ao endpoint
        /// de monitoramento. Evita que um endpoint lento trave a thread do worker para sempre.
        /// O padrao e 30s, configuravel via AppSettings["EndpointTimeoutSegundos"].
        /// </summary>
        private static int EndpointTimeoutSegundos
        {
            get
            {
                int valor;
                // Zero, negative or unparsable values give 30 seconds. The value is multiplied by
                // 1000 below, so 45 becomes 45000 ms.
                if (int.TryParse(ConfigurationManager.AppSettings["EndpointTimeoutSegundos"], out valor) && valor > 0)
                    return valor;

                return 30;
            }
        }

        public bool EnviarJsonDadosBackup(
List<DadosBackup> lista,
            string endpointUrl,
            string cnpj,
            out string mensagemErro)
        {
            mensagemErro = string.Empty;

            try
            {
                if (string.IsNullOrWhiteSpace(endpointUrl))
                {
                    mensagemErro = "Endpoint de monitoramento não informado.";
                    return false;
                }

                // The cnpj argument is sent rather than a cnpj from the list items, which lets the
                // coordinator post the same data under each company.
                string cnpj_cpf = cnpj;

                string datahoraBackup = "";
                string nomeBanco = "";
                string tamanho = "";
                string link = "";
                string mensagem = "";
                string status = "";

                // Only the last item's values survive the loop; with the coordinator's single-item
                // list, that is the only item.
                foreach (DadosBackup l in lista)
                {
                    datahoraBackup = l.data_hora_backup;
                    nomeBanco = l.nome_banco;
                    tamanho = l.tamanho_arquivo;
                    link = l.link;
                    mensagem = l.mensagem_erro;
                    status = l.status;

                }

                if (mensagem == string.Empty)
                {
                    // An empty message is sent as a single space, which becomes %20 after
                    // encoding, rather than as an empty field.
                    mensagem = " ";
                }
                
                // 1. Escape values manually into a QueryString
                string postData =
                    $"cnpj_cpf={Uri.EscapeDataString(cnpj_cpf ?? "")}" +
                    $"&data_hora_backup={Uri.EscapeDataString(datahoraBackup ?? "")}" +
                    $"&nome_banco={Uri.EscapeDataString(nomeBanco ?? "")}" +
                    $"&tamanho_arquivo={Uri.EscapeDataString(tamanho ?? "")}" +
                    $"&link={Uri.EscapeDataString(link ?? "")}" +
                    $"&mensagem_erro={Uri.EscapeDataString(mensagem ?? "")}"+
                     $"&status={Uri.EscapeDataString(status ?? "")}";

                // 2. Encode into byte array
                byte[] byteArray = Encoding.UTF8.GetBytes(postData);

                int timeoutMs = EndpointTimeoutSegundos * 1000;

                // 3. Create and configure the web request
                HttpWebRequest request = (HttpWebRequest)
                    WebRequest.Create(endpointUrl);

                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.ContentLength = byteArray.Length;
                // Timeout applies to obtaining the request stream and the response, and
                // ReadWriteTimeout applies to each read or write on those streams.
                request.Timeout = timeoutMs;
                request.ReadWriteTimeout = timeoutMs;

                LogHelper.Info(
                    $"Notificando endpoint (cnpj {cnpj}, banco {nomeBanco}, status {status}).");

                // 4. Write request body
                using (Stream stream = request.GetRequestStream())
                {
                    stream.Write(byteArray, 0, byteArray.Length);
                }

                // 5. Read response body

                using (HttpWebResponse response =
                       (HttpWebResponse)request.GetResponse())
                using (StreamReader reader =
                       new StreamReader(
                           response.GetResponseStream()))
                {
                    string resposta = reader.ReadToEnd();

                    // Any non-blank body is treated as an error and returned as the message, which
                    // the coordinator places in the exception it throws.
                    if (!string.IsNullOrWhiteSpace(resposta))
                    {
                        mensagemErro = resposta;
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                mensagemErro = ex.Message;
                return false;
            }
        }
    }
}
