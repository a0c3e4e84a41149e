/*
 * Advance payment against a ContaMesa, recording the payment method by id and by name, the amount
 * and audit fields.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ContaMesaAdiantamento
    {
        #region Atributos
        public int conta_mesa_adiantamento_id { get; set; }
        public int conta_mesa_id { get; set; }
        public DateTime? data_cadastro { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        public int forma_pagamento_id { get; set; }
        /// <summary>
        /// Name stored beside forma_pagamento_id; nothing here keeps the two in step.
        /// </summary>
        public string nome_forma_pagamento { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        public decimal valor { get; set; }
        #endregion
    }
}
