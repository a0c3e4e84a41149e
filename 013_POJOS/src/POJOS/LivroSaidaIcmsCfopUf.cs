/*
 * Holds the members of LivroSaidaIcmsCfop plus a uf string. Both strings start at null and the
 * five decimals at 0, and nothing is validated.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class LivroSaidaIcmsCfopUf
    {
        #region Atributos
        public decimal base_calc_icms { get; set; }
        public string cfop { get; set; }
        public string uf { get; set; }
        public decimal valor_contabil { get; set; }
        public decimal valor_icms { get; set; }
        public decimal valor_isentas_nao_tributadas { get; set; }
        public decimal valor_isentas_outras { get; set; }
        #endregion
    }
}
