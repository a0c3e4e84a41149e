/*
 * One shift of a cash register: the terminal and the operator with their names, a turno number,
 * opening and closing times and dates, and running totals of cash, cancellations, counted amount
 * and receipts.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class CaixaTurnos
    {
        #region Atributos
        /// <summary>
        /// Times are TimeSpan? and dates are DateTime?, so an open shift can have no closing
        /// values.
        /// </summary>
        public TimeSpan? HoraAbertura { get; set; }
        public TimeSpan? HoraFechamento { get; set; }
        public int IdCaixaAberturaFechamento { get; set; }
        public int IdCaixaTurnos { get; set; }
        public int IdOperador { get; set; }
        public int IdSupervisor { get; set; }
        public int IdTerminal { get; set; }
        public string NomeOperador { get; set; }
        public string NomeTerminal { get; set; }
        public int Turno { get; set; }
        public DateTime? data_fechamento { get; set; }
        public DateTime? data_movimento { get; set; }
        public string sincronizado { get; set; }
        public decimal total_caixa { get; set; }
        public decimal total_cancelamento { get; set; }
        public decimal total_conferido { get; set; }
        /// <summary>
        /// The receipt total is a count and so an int; the other totals are decimal amounts.
        /// </summary>
        public int total_cupons { get; set; }
        #endregion
    }
}
