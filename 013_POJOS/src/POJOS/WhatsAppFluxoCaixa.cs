/*
 * Plain holder of six cash-flow decimals for a WhatsApp reply; saldo_atual is stored, not computed
 * from the others.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class WhatsAppFluxoCaixa
    {
        #region Atributos
        public decimal saldo_atual { get; set; }
        public decimal a_receber { get; set; }
        public decimal cartoes { get; set; }
        public decimal cheques_receber { get; set; }
        public decimal a_pagar { get; set; }
        public decimal cheques_pagar { get; set; }
        #endregion
    }
}
