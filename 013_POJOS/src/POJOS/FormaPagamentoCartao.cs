/*
 * Joins a payment method to a card brand by int ids, with its own IdFormaPagamentoCartao key.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class FormaPagamentoCartao
    {
        #region Atributos
        public int IdBandeira { get; set; }
        public int IdFormaPagamento { get; set; }
        public int IdFormaPagamentoCartao { get; set; }
        #endregion
    }
}
