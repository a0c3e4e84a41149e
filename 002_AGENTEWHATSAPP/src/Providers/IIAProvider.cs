using AGENTEWHATSAPP.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AGENTEWHATSAPP.Providers
{
    /// <summary>
    /// Abstração do provedor de IA.
    /// </summary>
    public interface IIAProvider
    {
        string Nome { get; }

        string Modelo { get; }

        /// <summary>
        /// Envia uma única mensagem de texto sem histórico de conversa.
        /// </summary>
        Task<IAResposta> EnviarMensagemAsync(string systemPrompt, string userMessage, int maxTokens, decimal temperature);

        /// <summary>
        /// Envia todo o histórico da conversa e, opcionalmente, uma lista de
        /// ferramentas que o modelo pode pedir para rodar.
        /// </summary>
        Task<IAResposta> EnviarMensagemAsync(string systemPrompt, List<IAMensagem> mensagens, int maxTokens, decimal temperature, List<IATool> tools = null);

        /// <summary>
        /// O prestador aceita conversa multi-turno com ferramentas.
        /// </summary>
        bool SuportaConversa { get; }

        /// <summary>
        /// O modelo atual deste prestador gera imagem.
        /// </summary>
        bool SuportaGeracaoImagem { get; }

        /// <summary>
        /// Gera uma imagem a partir de um prompt de texto.
        /// </summary>
        Task<IAImagemResposta> GerarImagemAsync(string prompt);
    }
}
