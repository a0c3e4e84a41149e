/*
 * Plain holder of a payment form name and its decimal valor.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class WhatsAppVendaFormaPagamento
    {
        #region Atributos
        public string nome_forma_pagamento { get; set; }
        public decimal valor { get; set; }
        #endregion
    }
}
