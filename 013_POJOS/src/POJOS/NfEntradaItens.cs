/*
 * Holds one line item of an incoming invoice as a flat set of auto-implemented public properties,
 * with no methods, checks or computed values. Every quantity, cost step, tax base, rate and amount
 * it carries must be filled in and kept consistent by whoever sets it. Money, quantity and rate
 * fields are decimal, keys and codes such as numero_item are int and start at 0, text starts as
 * null, and missing dates stay null. ind_tot is the only property given a starting value.
 */
using System;
 
namespace POJOS
{
    /// <summary>
    /// No formula links any of these properties, so changing one figure never updates another; a
    /// caller that edits a cost, rate or base must recompute the dependent values itself.
    /// </summary>
    public class NfEntradaItens
    {
        /// <summary>
        /// int keys start at 0 on a new instance, so 0 cannot be told apart from "not set"; the
        /// class neither assigns nor validates ids.
        /// </summary>
        public int nf_entrada_itens_id { get; set; }
        /// <summary>
        /// The tie to a parent invoice is only this plain int; nothing here checks that it refers
        /// to an existing record.
        /// </summary>
        public int nf_entrada_id { get; set; }
        public int produto_id { get; set; }
        public string nome_produto { get; set; }
        public string ean_principal { get; set; }
        public string ref_fornecedor { get; set; }
        public int unidademedida_id { get; set; }

        /// <summary>
        /// quantidade and quantidade_embalagem are independent decimals with no conversion between
        /// them, and decimal keeps fractional amounts such as 0.5 exact.
        /// </summary>
        public decimal quantidade { get; set; }
        public decimal quantidade_embalagem { get; set; }

        /// <summary>
        /// The four preco_custo_* values sit side by side with no formula between them; each holds
        /// whatever was last assigned.
        /// </summary>
        public decimal preco_custo_fornecedor { get; set; }
        public decimal preco_custo_descontado { get; set; }
        public decimal preco_custo_liquido { get; set; }
        public decimal preco_custo_final { get; set; }

        /// <summary>
        /// Price, margin and markup are not kept in step; for example, setting markup to 30 leaves
        /// preco_venda_sugerido unchanged.
        /// </summary>
        public decimal preco_venda_atual { get; set; }
        public decimal preco_venda_sugerido { get; set; }
        public decimal margem_padrao { get; set; }
        public decimal margem_lucro { get; set; }
        public decimal markup { get; set; }

        /// <summary>
        /// For the same charge, the amount (valor_*) and the rate (percentual_*) are stored
        /// separately, so setting valor_frete does not change percentual_frete.
        /// </summary>
        public decimal valor_frete { get; set; }
        public decimal valor_ipi { get; set; }
        public decimal valor_despesas { get; set; }
        public decimal valor_seguro { get; set; }
        public decimal valor_desconto { get; set; }
        public decimal valor_icms { get; set; }
        public decimal valor_iss { get; set; }
        public decimal valor_pis { get; set; }
        public decimal valor_cofins { get; set; }
        public decimal valor_inss { get; set; }
        public decimal valor_bonificacao { get; set; }
        public decimal valor_despesa_financeira { get; set; }
        public decimal valor_icms_st { get; set; }
        public decimal valor_pauta_fiscal { get; set; }
        public decimal valor_antecipacao_parcial { get; set; }
        public decimal valor_simples_nacional { get; set; }
        public decimal percentual_frete { get; set; }
        public decimal percentual_ipi { get; set; }
        public decimal percentual_despesas { get; set; }
        public decimal percentual_seguro { get; set; }
        public decimal percentual_desconto { get; set; }
        public decimal percentual_mva { get; set; }
        public decimal percentual_inss { get; set; }
        public decimal percentual_antecipacao_parcial { get; set; }
        public decimal percentual_despesa_financeira { get; set; }
        /// <summary>
        /// ICMS and ICMS ST each have separate credit and debit rates, and none of them is derived
        /// from another.
        /// </summary>
        public decimal aliquota_icms_credito { get; set; }
        public decimal aliquota_icms_debito { get; set; }
        public decimal aliquota_icms_st_credito { get; set; }
        public decimal aliquota_icms_st_debito { get; set; }
        public decimal aliquota_iss { get; set; }
        public decimal aliquota_pis { get; set; }
        public decimal aliquota_cofins { get; set; }
        public decimal aliquota_simples_nacional { get; set; }
        public decimal base_calc_simples_nacional { get; set; }
        public decimal base_calc_icms { get; set; }
        public decimal base_calc_icms_st { get; set; }
        public decimal base_pis { get; set; }
        public decimal base_cofins { get; set; }
        /// <summary>
        /// Fiscal codes are strings, so leading zeros are kept and no format or length check is
        /// made.
        /// </summary>
        public string cfop { get; set; }
        public string cst { get; set; }
        public string cst_pis_cofins { get; set; }
        public int tipo_pis_cofins_id { get; set; }
        public string nome_tipo_pis_cofins { get; set; }

        public string cod_natureza_receita { get; set; }

        public decimal reducao_base_caulculo { get; set; }
        public int local_estoque_id { get; set; }
        public string marcacao_preco { get; set; }
        /// <summary>
        /// A nullable DateTime lets a missing expiry date stay null instead of falling back to
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? data_validade { get; set; }
        public string lote { get; set; }
        /// <summary>
        /// String flags such as consolida_estoque have no default and read as null until they are
        /// assigned.
        /// </summary>
        public string consolida_estoque { get; set; }
        public decimal quantidade_anterior { get; set; }
        public decimal quantidade_unitaria { get; set; }

        /// <summary>
        /// valor_total is not derived; with quantidade 2 and preco_custo_final 10 it stays at 0
        /// until a caller assigns 20.
        /// </summary>
        public decimal valor_total { get; set; }
        public decimal margem_lucro2 { get; set; }
        public DateTime? data_entrada { get; set; }
        public int numero_nota { get; set; }
        public string natureza_base_calculo_pis_cofins { get; set; }

        public string tipo_credito_pis_cofins { get; set; }
        public string conferido { get; set; }
        public string nome_secao { get; set; }
        public string sigla { get; set; }
        public int numero_item { get; set; }
        public decimal base_FCP { get; set; }

        public decimal base_FCP_ST { get; set; }

        public decimal valor_FCP { get; set; }

        public decimal valor_FCP_ST { get; set; }

        public decimal aliquota_FCP { get; set; }

        public decimal aliquota_FCP_ST { get; set; }

        public decimal valor_icms_desonerado { get; set; }

        /// <summary>
        /// Each *_nao_incluso amount is a separate decimal from the matching valor_* field, so both
        /// can hold values at once.
        /// </summary>
        public decimal valor_despesas_nao_incluso { get; set; }

        public decimal valor_seguro_nao_incluso { get; set; }

        public decimal valor_frete_nao_incluso { get; set; }

        public decimal valor_icms_st_nao_incluso { get; set; }
        /// <summary>
        /// These string flags sit next to the *_nao_incluso amounts, but no code here reads them or
        /// ties them to those amounts.
        /// </summary>
        public string substituicao_tributacao_nao_incluso_nf { get; set; }
        public string frete_naoincluso_nf { get; set; }
        public string despesa_naoincluso_nf { get; set; }
        public string seguro_naoincluso_nf { get; set; }

        public decimal MVA { get; set; }

        public decimal base_icms_MVA { get; set; }
        public decimal margem_lucro1 { get; set; }

        public decimal despesa_operacional { get; set; }

        public decimal imposto_federal { get; set; }
        public decimal aliquota_icms_estornado { get; set; }

        public decimal valor_icms_estornado { get; set; }
        /// <summary>
        /// Every new instance starts with "S"; an object initializer or any later assignment
        /// replaces it, and assigning null leaves it null.
        /// </summary>
        public string ind_tot { get; set; } = "S";
        public string serie { get; set; }

        /// <summary>
        /// IBS amounts are split into _uf and _mun parts, while CBS has one value; no total is
        /// built from these parts here.
        /// </summary>
        public decimal ibs_aliquota_uf { get; set; }
        public decimal ibs_valor_uf { get; set; }
        public decimal ibs_credito_percent_uf { get; set; }
        public decimal ibs_credito_valor_uf { get; set; }
        public decimal ibs_aliquota_mun { get; set; }
        public decimal ibs_valor_mun { get; set; }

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
        public string cst_ibs_cbs { get; set; }
        public string cclasstrib_codigo { get; set; }
        /// <summary>
        /// Each deferral has a percentage and a value held separately; for example, a percentage of
        /// 50 does not fill in the matching value.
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
        /// These presumed-credit codes are ints, so an unset code reads as 0.
        /// </summary>
        public int cbs_cod_credito_presumido { get; set; }
        public int ibs_cod_credito_presumido { get; set; }
    }
}
