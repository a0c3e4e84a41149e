/*
 * One cash movement on a terminal: its type code, value, payment method, operator and supervisor,
 * and the invoice model, series and number it belongs to.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class CaixaMovimento
    {
        #region Atributos
        public int IdCaixaMovimento { get; set; }
        public int IdCaixaTurnos { get; set; }
        public int IdFormaPagamento { get; set; }
        public int IdNfSaida { get; set; }
        public int IdOperador { get; set; }
        public int IdSupervisor { get; set; }
        public int IdTerminal { get; set; }
        public string Observacao { get; set; }
        /// <summary>
        /// Tipo is a bare int code; this class does not define what its values mean.
        /// </summary>
        public int Tipo { get; set; }
        public decimal Valor { get; set; }
        public string modelo { get; set; }
        /// <summary>
        /// The invoice number is an int, while model and series are strings.
        /// </summary>
        public int numero_nota { get; set; }
        public int pagamento_id { get; set; }
        public string serie { get; set; }
        public string sincronizado { get; set; }
        #endregion
    }
}
