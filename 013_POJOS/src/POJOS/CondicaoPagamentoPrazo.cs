/*
 * One prazo value linked to a CondicaoPagamento through condicao_pagamento_id, with its own row
 * id.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class CondicaoPagamentoPrazo
    {
        #region Atributos
        public int condicao_pagamento_id { get; set; }
        public int condicao_pagamento_prazo_id { get; set; }
        public int prazo { get; set; }
        #endregion
    }
}
