/*
 * Logs one AI call: agent, model, input and output token counts, tempo_ms, cost in USD, a success
 * bool, error text and extra data as a string.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class IALogUso
    {
        #region Atributos
        public string agente { get; set; }
        public decimal custo_usd { get; set; }
        public string dados_extras { get; set; }
        public int empresa_id { get; set; }
        public string erro_mensagem { get; set; }
        public string modelo { get; set; }
        public bool sucesso { get; set; }
        public int tempo_ms { get; set; }
        public int tokens_input { get; set; }
        public int tokens_output { get; set; }
        public int usuario_id { get; set; }
        #endregion
    }
}
