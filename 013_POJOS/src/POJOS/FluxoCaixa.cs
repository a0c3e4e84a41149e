/*
 * Holds one cash-flow row keyed by a nullable Data, with decimal totals for cards, cheques,
 * payables, receivables, average daily sales and saldo. saldo is stored, not computed here.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class FluxoCaixa
    {
        #region Atributos
        public DateTime? Data { get; set; }
        public decimal cartoes { get; set; }
        public decimal cheques_emitidos { get; set; }
        public decimal cheques_recebidos { get; set; }
        public decimal contas_pagar { get; set; }
        public decimal contas_receber { get; set; }
        public decimal media_venda_diaria { get; set; }
        public decimal saldo { get; set; }
        #endregion
    }
}
