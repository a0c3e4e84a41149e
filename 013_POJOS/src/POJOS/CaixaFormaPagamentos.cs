/*
 * Amount paid with one payment method, tied to a cash movement, a shift and an outgoing invoice,
 * with a sync flag.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class CaixaFormaPagamentos
    {
        #region Atributos
        public int IdCaixaFormaPagamentos { get; set; }
        public int IdCaixaMovimento { get; set; }
        public int IdCaixaTurnos { get; set; }
        public int IdFormaPagamento { get; set; }
        public int IdNfSaida { get; set; }
        public string Sincronizado { get; set; }
        public decimal Valor { get; set; }
        #endregion
    }
}
