/*
 * Holds one row of eleven values with no behaviour of its own. data_entrada is the only nullable
 * member, so a missing date stays null, while numero_nota and the decimals default to 0.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class LivroEntradaIcms
    {
        #region Atributos
        public decimal aliquota { get; set; }
        public decimal base_calc_icms { get; set; }
        public string cfop { get; set; }
        public DateTime? data_entrada { get; set; }
        public string fornecedor { get; set; }
        public string modelo { get; set; }
        public int numero_nota { get; set; }
        public string serie { get; set; }
        public string uf { get; set; }
        public decimal valor_contabil { get; set; }
        public decimal valor_icms { get; set; }
        #endregion
    }
}
