/*
 * One CST line of a PIS/COFINS tally on incoming documents: a total, and a base, rate and tax
 * value for each of the two taxes.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ApuracaoPisCofinsEntrada
    {
        #region Atributos
        /// <summary>
        /// Rates and values are independent fields; this class does not compute one from the other.
        /// </summary>
        public decimal aliquota_cofins { get; set; }
        public decimal aliquota_pis { get; set; }
        public decimal base_cofins { get; set; }
        public decimal base_pis { get; set; }
        public string cst { get; set; }
        public decimal total { get; set; }
        public decimal valor_cofins { get; set; }
        public decimal valor_pis { get; set; }
        #endregion
    }
}
