/*
 * Sales settings keyed by pessoa_id, with no logic. Limits and balances are decimals that default
 * to 0, and nothing checks saldo_devedor against limitecredito.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class PessoaVenda
    {
        #region Atributos
        /// <summary>
        /// bloqueio, tipo_bloqueio and permitir_venda_limite_ultrapassado are strings, not bool, so
        /// the meaning of each value is fixed by the code that reads them.
        /// </summary>
        public string bloqueio { get; set; }
        public decimal comissao_venda { get; set; }
        public int condicao_pagamento_id { get; set; }
        public int departamento_id { get; set; }
        public decimal descontomaximo { get; set; }
        public int dia_pagamento { get; set; }
        public int forma_pagamento_id { get; set; }
        public decimal limitecredito { get; set; }
        public string login_palm { get; set; }
        public string motivo_bloqueio { get; set; }
        public string permitir_venda_limite_ultrapassado { get; set; }
        public int pessoa_id { get; set; }
        public int planoconta_id { get; set; }
        public int rota_id { get; set; }
        public decimal saldo_credor { get; set; }
        public decimal saldo_devedor { get; set; }
        public string senha_farmacia_popular { get; set; }
        public string senha_palm { get; set; }
        public string tipo_bloqueio { get; set; }
        public int tipo_venda_id { get; set; }
        /// <summary>
        /// vendedor is a text copy beside vendedor_id, and nothing keeps the two in step.
        /// </summary>
        public string vendedor { get; set; }
        public int vendedor_id { get; set; }
        #endregion
    }
}
