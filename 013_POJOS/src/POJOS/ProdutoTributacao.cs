/*
 * Holds one product's tax codes and rates as plain properties, along with status_sincronizacao and
 * a nullable data_hora_sicronizacao; no rate is validated or derived here.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ProdutoTributacao
    {
        #region Atributos
        public string CodigocClassTrib { get; set; }
        /// <summary>
        /// Rates are decimals with no stated scale, so whether a value such as 12 or 0.12 is meant
        /// is fixed by the code that fills them, not by this class.
        /// </summary>
        public decimal aliq_cofins_entrada { get; set; }
        public decimal aliq_cofins_saida { get; set; }
        public decimal aliq_icms_saida { get; set; }
        public decimal aliq_pis_entrada { get; set; }
        public decimal aliq_pis_saida { get; set; }
        public decimal aliquota_icms_desoneracao { get; set; }
        public string cbenef { get; set; }
        public decimal cbs_aliquota { get; set; }
        public decimal cbs_reducao_aliquota { get; set; }
        public string cest { get; set; }
        public string cfop_saida { get; set; }
        public string cod_ajuste_cbenef { get; set; }
        public string cod_natureza_receita { get; set; }
        public string cstCBSIBS { get; set; }
        public string cst_icms_saida { get; set; }
        /// <summary>
        /// Both PIS/COFINS CST fields are ints, unlike the string cst_icms_saida and cstCBSIBS, so
        /// any leading zeros in a code are lost.
        /// </summary>
        public int cst_pis_cofins_entrada { get; set; }
        public int cst_pis_cofins_saida { get; set; }
        public DateTime? data_hora_sicronizacao { get; set; }
        /// <summary>
        /// ean and ean_principal are separate strings; nothing here makes them agree.
        /// </summary>
        public string ean { get; set; }
        public string ean_principal { get; set; }
        public decimal fcp { get; set; }
        public decimal ibs_aliquota { get; set; }
        public decimal ibs_reducao_aliquota { get; set; }
        public string motivo_desoneracao { get; set; }
        public string ncm { get; set; }
        public string nome_produto { get; set; }
        public int produto_id { get; set; }
        public int produto_tributacao_id { get; set; }
        public decimal reducao_base_calculo { get; set; }
        public string status_sincronizacao { get; set; }
        public int tipo_piscofins_id { get; set; }
        #endregion
    }
}
