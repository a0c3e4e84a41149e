/*
 * Flat summary row of auto-properties; only forma_pagamento_id and valor are value types
 * defaulting to 0, while every other field is a string that starts null.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ResumoFinanceiro
    {
        #region Atributos
        public string cartao { get; set; }
        public string destino { get; set; }
        public int forma_pagamento_id { get; set; }
        public string forma_pagamento_nome { get; set; }
        public string plano_conta_cod_conta { get; set; }
        public string plano_descricao { get; set; }
        public string tipo { get; set; }
        public decimal valor { get; set; }
        #endregion
    }
}
