/*
 * Payment row with no logic. ValorComDesconto and Troco are stored beside valor and
 * PercentualDesconto and are never derived from them here, and finaliza_pv is a free string flag.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class PreVendaPagamento
    {
        #region Atributos
        public string Cartao { get; set; }
        public string Destino { get; set; }
        public string FormaPagamento { get; set; }
        public decimal PercentualDesconto { get; set; }
        public decimal Troco { get; set; }
        public decimal ValorComDesconto { get; set; }
        public string finaliza_pv { get; set; }
        public int forma_pagamento_id { get; set; }
        public int pre_venda_id { get; set; }
        public int pre_venda_pagamentos_id { get; set; }
        public decimal valor { get; set; }
        #endregion
    }
}
