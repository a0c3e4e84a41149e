/*
 * Plain row of auto-properties with no logic; ano and mes are strings, so they sort as text ("10"
 * before "9") unless parsed first.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class RelVendasFormaPagamentoData
    {
        #region Atributos
        public string ano { get; set; }
        public DateTime? data_saida { get; set; }
        public string mes { get; set; }
        public string nome_forma_pagamento { get; set; }
        public decimal valor { get; set; }
        #endregion
    }
}
