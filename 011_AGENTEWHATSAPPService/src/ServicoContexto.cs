using System;
using AGENTEWHATSAPP.Models;
using AGENTEWHATSAPP.Services;

namespace AGENTEWHATSAPP.Service
{
    /// <summary>
    /// Contexto estático compartilhado entre o serviço e os controllers Web API
    /// (o controller é instanciado pelo pipeline do OWIN, fora de nosso controle direto).
    /// </summary>
    public static class ServicoContexto
    {
        /// <summary>
        /// Filled in OnStart before the HTTP host starts; Config and Fila are cleared in OnStop,
        /// and the controllers answer 503 while they are null.
        /// </summary>
        public static WhatsAppConfig Config;
        public static FilaMensagens Fila;
        public static ProcessadorMensagemService Processador;
        /// <summary>
        /// No-op default so logging before OnStart does nothing instead of throwing.
        /// </summary>
        public static Action<string> Log = delegate { };
    }
}
