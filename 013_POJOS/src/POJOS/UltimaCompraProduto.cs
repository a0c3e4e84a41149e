/*
 * Record of one purchase as auto-properties with no calculation: base_calc_icms, valor_icms, their
 * st variants, percentual_mva and reducao_base_caulculo are all stored values, so nothing here
 * recomputes valor_icms from base and rate. Every decimal starts at 0, and chavenfe, cfop and cst
 * are strings, so leading zeros are kept.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class UltimaCompraProduto
    {
        #region Atributos
        public decimal aliquota_icms_credito { get; set; }
        public decimal aliquota_icms_st_credito { get; set; }
        public decimal aliquota_icms_st_debito { get; set; }
        public decimal base_calc_icms { get; set; }
        public decimal base_calc_icms_st { get; set; }
        public string cfop { get; set; }
        public string chavenfe { get; set; }
        public string cst { get; set; }
        public int fornecedor_id { get; set; }
        public int nf_entrada_id { get; set; }
        public string nome_fornecedor { get; set; }
        public decimal percentual_mva { get; set; }
        public decimal preco_custo_fornecedor { get; set; }
        public int produto_id { get; set; }
        public decimal reducao_base_caulculo { get; set; }
        public string uf_fornecedor { get; set; }
        public decimal valor_icms { get; set; }
        public decimal valor_icms_st { get; set; }
        #endregion
    }
}
