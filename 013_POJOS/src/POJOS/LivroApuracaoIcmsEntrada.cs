/*
 * Holds one row of values with no logic: the four decimals start at 0 and cfop and cst start at
 * null until a caller sets them.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class LivroApuracaoIcmsEntrada
    {
        #region Atributos
        public decimal aliquota { get; set; }
        public decimal base_calc_icms { get; set; }
        public string cfop { get; set; }
        public string cst { get; set; }
        public decimal total { get; set; }
        public decimal valor_icms { get; set; }
        #endregion
    }
}
