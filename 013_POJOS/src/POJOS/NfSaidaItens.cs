/*
 * Holds one line item of an outgoing invoice as auto-implemented public properties, with no
 * methods or checks. It carries quantity and prices, tax bases, rates and amounts for ICMS, ST,
 * FCP, IPI, PIS/COFINS and IBS/CBS, plus product text copied onto the item. Nothing is derived, so
 * every amount must be kept consistent by its caller. Numbers start at 0, bools start false, text
 * starts null, and dates are nullable.
 */
using System;

namespace POJOS
{
    /// <summary>
    /// No property updates another, so editing a price or rate leaves every dependent total as it
    /// was.
    /// </summary>
    public class NfSaidaItens
    {
        /// <summary>
        /// Both keys start at 0; nf_saida_id matches NfSaida's key in name and type, but nothing
        /// enforces the link.
        /// </summary>
        public int nf_saida_itens_id { get; set; }
        public int nf_saida_id { get; set; }
        public int produto_id { get; set; }
        public int unidademedida_id { get; set; }
        /// <summary>
        /// valor_total is not computed; quantidade 3 with preco_venda 5 leaves it at 0 until 15 is
        /// assigned.
        /// </summary>
        public decimal quantidade { get; set; }
        public decimal preco_venda { get; set; }
        /// <summary>
        /// preco_venda_padrao is separate from preco_venda, so a discount or change to one does not
        /// touch the other.
        /// </summary>
        public decimal preco_venda_padrao { get; set; }
        public decimal valor_frete { get; set; }
        public decimal valor_ipi { get; set; }
        public decimal valor_despesas { get; set; }
        public decimal valor_seguro { get; set; }
        public decimal valor_desconto { get; set; }
        public decimal valor_icms { get; set; }
        public decimal valor_iss { get; set; }
        public decimal valor_pis { get; set; }
        public decimal valor_cofins { get; set; }
        public decimal valor_icms_st { get; set; }
        public decimal valor_simples_nacional { get; set; }
        public decimal percentual_frete { get; set; }
        public decimal percentual_ipi { get; set; }
        public decimal percentual_despesas { get; set; }
        public decimal percentual_seguro { get; set; }
        public decimal percentual_desconto { get; set; }
        public decimal percentual_mva { get; set; }

        /// <summary>
        /// Debit and ST rates are stored independently and are not applied to the bases here.
        /// </summary>
        public decimal aliquota_icms_debito { get; set; }
        public decimal aliquota_icms_st_credito { get; set; }
        public decimal aliquota_icms_st_debito { get; set; }
        public decimal aliquota_iss { get; set; }
        public decimal aliquota_pis { get; set; }
        public decimal aliquota_cofins { get; set; }
        public decimal aliquota_simples_nacional { get; set; }
        /// <summary>
        /// Bases are stored, not derived; for example, a reducao_base_caulculo of 10 does not
        /// shrink base_calc_icms.
        /// </summary>
        public decimal base_calc_icms { get; set; }
        public decimal base_calc_icms_st { get; set; }
        public decimal base_pis { get; set; }
        public decimal base_cofins { get; set; }
        public string cfop { get; set; }
        public string cst { get; set; }
        public string cst_pis_cofins { get; set; }
        public int tipo_pis_cofins_id { get; set; }
        public string nome_tipo_pis_cofins { get; set; }

        public string cod_natureza_receita { get; set; }

        public decimal reducao_base_caulculo { get; set; }
        public int local_estoque_id { get; set; }

        public DateTime? data_validade { get; set; }
        public string consolida_estoque { get; set; }

        public decimal quantidade_anterior { get; set; }

        public decimal valor_total { get; set; }
        /// <summary>
        /// Product text (EAN, name, NCM, CEST, unit) is copied onto the item, so later product
        /// changes do not reach it.
        /// </summary>
        public string EAN { get; set; }
        public string NomeProduto { get; set; }
        public string Ncm { get; set; }
        public string Cest { get; set; }
        public string Unidade { get; set; }



        /// <summary>
        /// The interstate fields are plain decimals; valor_icms_dest and valor_icms_rem are not
        /// split from any total here.
        /// </summary>
        public decimal pICMSInterPart { get; set; }
        public decimal vFCPUFDest { get; set; }
        public decimal aliquota_FCP { get; set; }
        public decimal aliquota_icms_dest { get; set; }
        public decimal valor_icms_dest { get; set; }
        public decimal valor_icms_rem { get; set; }
        /// <summary>
        /// IPI type and classification are ints that read 0 when unset.
        /// </summary>
        public int tipo_ipi_id { get; set; }
        public int enquadramento_ipi { get; set; }
        public decimal valor_custo { get; set; }
        /// <summary>
        /// CST codes are strings, while quant_bc_pis and quant_bc_confins are decimals, so
        /// fractional quantities are kept.
        /// </summary>
        public string cod_cst_pis { get; set; }
        public decimal quant_bc_pis { get; set; }
        public string cod_cst_cofins { get; set; }
        public decimal quant_bc_confins { get; set; }
        public string tipo_operacao { get; set; }
        public string sigla { get; set; }
        public string nome_natureza_receita { get; set; }
        public string ncm_excecao { get; set; }
        /// <summary>
        /// fator_conversao is not applied; with a factor of 12, quantidade 2 stays 2.
        /// </summary>
        public decimal fator_conversao { get; set; }
        public string cod_cst_icms { get; set; }
        public string cst_ipi { get; set; }
        public int cod_enquadramento_ipi { get; set; }
        public string cod_tipo_produto_sped { get; set; }
        public string cod_cta { get; set; }

        public decimal ValorInventario { get; set; }

        public int numero_item { get; set; }

        public string tipo_credito_pis_cofins { get; set; }
        public string natureza_base_calculo_pis_cofins { get; set; }

        public int aliquota_ecf_id { get; set; }

        /// <summary>
        /// gerou_nota is a string flag with no default.
        /// </summary>
        public string gerou_nota { get; set; }
        public DateTime? data_saida { get; set; }

        public decimal mva { get; set; }

        public decimal base_FCP_ST { get; set; }
        public decimal valor_FCP_ST { get; set; }
        public decimal aliquota_FCP_ST { get; set; }

        public decimal custo_final { get; set; }

        public string orig_N11 { get; set; }

        public string numero_pedido { get; set; }

        public decimal valor_fcp { get; set; }

        /// <summary>
        /// The ICMS deferral percentage and value are separate and not derived from each other.
        /// </summary>
        public decimal percentual_diferimento_icms { get; set; }

        public decimal valor_diferimento_icms { get; set; }

        public string cbenef { get; set; }

        public string cod_ajuste_cbenef { get; set; }

        /// <summary>
        /// The desoneration rate and motivo are stored without any check against
        /// valor_icms_desonerado.
        /// </summary>
        public decimal aliquota_icms_desoneracao { get; set; }

        public string motivo_desoneracao { get; set; }

        public int numero_nota { get; set; }
        public string serie { get; set; }

        public string produto_kit_insumos { get; set; }

        public int promocao_id { get; set; }

        public decimal preco_custo_fornecedor { get; set; }

        public string nome_grupo { get; set; }
        public string nome_secao { get; set; }
        public string observacao { get; set; }

        public decimal valor_icms_desonerado { get; set; }

        public decimal valor_icms_monoret { get; set; }

        public decimal base_icms_mva { get; set; }

        /// <summary>
        /// Unlike the split _uf/_mun fields lower down, ibs_valor and ibs_aliquota here are single
        /// values.
        /// </summary>
        public decimal ibs_aliquota { get; set; }
        public decimal ibs_valor { get; set; }
        public decimal ibs_credito_percent { get; set; }
        public decimal ibs_credito_valor { get; set; }
        public decimal cbs_ibs_base { get; set; }
        public decimal cbs_aliquota { get; set; }
        public decimal cbs_valor { get; set; }
        public decimal cbs_credito_percent { get; set; }
        public decimal cbs_credito_valor { get; set; }
        public string is_base_tipo { get; set; }
        public decimal is_base_valor { get; set; }
        public decimal is_aliquota { get; set; }
        public decimal is_valor { get; set; }
        public decimal ibs_reducao_aliquota { get; set; }
        public decimal cbs_reducao_aliquota { get; set; }
        public decimal beneficio_id { get; set; }
        public int regime_especial_id { get; set; }
        /// <summary>
        /// These bools start false on a new instance.
        /// </summary>
        public bool flag_cesta_basica { get; set; }
        public string cst_ibs_cbs { get; set; }
        public string cclasstrib_codigo { get; set; }
        public bool ind_subst_trib { get; set; }
        /// <summary>
        /// Each deferral percentage is stored beside its value, and neither is derived from the
        /// other.
        /// </summary>
        public decimal cbs_percentual_diferimento { get; set; }
        public decimal cbs_valor_diferimento { get; set; }
        public decimal ibs_percentual_diferimento_uf { get; set; }
        public decimal ibs_valor_diferimento_uf { get; set; }
        public decimal ibs_percentual_diferimento_mun { get; set; }
        public decimal ibs_valor_diferimento_mun { get; set; }
        public decimal cbs_valor_tributo_dev { get; set; }
        public decimal ibs_valor_tributo_dev_uf { get; set; }
        public decimal ibs_valor_tributo_dev_mun { get; set; }
        /// <summary>
        /// Presumed-credit codes are ints that read 0 when unset.
        /// </summary>
        public int cbs_cod_credito_presumido { get; set; }
        public int ibs_cod_credito_presumido { get; set; }

    }
}
