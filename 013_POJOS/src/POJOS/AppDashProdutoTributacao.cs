/*
 * Describes one product's tax setup for a company: ICMS, PIS/COFINS, benefit and relief codes,
 * plus CBS/IBS rates, along with a divergence note and a status text.
 */
namespace POJOS
{
    public class AppDashProdutoTributacao
    {
        public string cnpj { get; set; }
        public int produto_id { get; set; }
        public string ean { get; set; }
        public string nome_produto { get; set; }
        public string cest { get; set; }
        public string ncm { get; set; }
        public string tipo_aliquota_icms { get; set; }
        public string cst_icms { get; set; }
        /// <summary>
        /// Percentages and base reductions are plain decimals; nothing here limits their range or
        /// scale.
        /// </summary>
        public decimal percentual_icms { get; set; }
        public decimal reducao_base_icms { get; set; }
        public string tipo_pis_cofins { get; set; }
        public string cod_natureza_receita { get; set; }
        public string cbenef { get; set; }
        public string motivo_cbenef { get; set; }
        public decimal aliquota_fcp { get; set; }
        public decimal aliquota_icms_desoneracao { get; set; }
        public string motivo_desoneracao { get; set; }
        public string cst_saida_piscofins { get; set; }
        public string cst_entrada_piscofins { get; set; }

        /* Reforma */
        public string cstCBSIBS { get; set; }
        /// <summary>
        /// These reform fields are cased differently from the snake_case fields above, which
        /// matters to any case-sensitive mapping.
        /// </summary>
        public string CodigocClassTrib { get; set; }
        public decimal cbs_aliquota { get; set; }
        public decimal cbs_reducao_aliquota { get; set; }
        public decimal ibs_aliquota { get; set; }
        public decimal ibs_reducao_aliquota { get; set; }

        /// <summary>
        /// Both remaining fields are free text; this class puts no limit on their values.
        /// </summary>
        public string obs_divergencia { get; set; }
        public string status_imendes { get; set; }
    }
}
