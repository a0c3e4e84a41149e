/*
 * Tax rate entry: a code and a name, a CST code, an ICMS rate and a reduced rate, a base
 * reduction, two sale CFOPs, a benefit code and audit fields. It only holds values and derives
 * none of them.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class AliquotaEcf
    {
        #region Atributos
        public int aliquota_ecf_id { get; set; }
        public string cbenef { get; set; }
        /// <summary>
        /// Two CFOPs are kept side by side, the second marked by the _nfe suffix.
        /// </summary>
        public string cfop_venda { get; set; }
        public string cfop_venda_nfe { get; set; }
        public string cod_aliquota_ecf { get; set; }
        public string cod_cst { get; set; }
        public DateTime? data_cadastro { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        /// <summary>
        /// icms, icms_reduzido and reducao_base_calculo are set independently; nothing here
        /// computes one from another.
        /// </summary>
        public decimal icms { get; set; }
        public decimal icms_reduzido { get; set; }
        public string nome_aliquota_ecf { get; set; }
        public decimal reducao_base_calculo { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
