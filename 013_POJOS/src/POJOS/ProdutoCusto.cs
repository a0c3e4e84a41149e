/*
 * Holds one product's cost, tax and price figures as public read-write properties with no logic.
 * Every value, including each price, is whatever a caller assigns; nothing here derives one figure
 * from another or checks that they agree. Unset numeric properties default to 0 and unset strings
 * to null, so a zero here cannot be told apart from a value that was never loaded.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    /// <summary>
    /// Only the implicit parameterless constructor exists, so instances start empty and are filled
    /// property by property, in any order.
    /// </summary>
    public class ProdutoCusto
    {
        #region Atributos
        /// <summary>
        /// The first five properties use a capitalized naming style unlike the rest, so any code
        /// that maps columns or keys by name must match each spelling exactly.
        /// </summary>
        public decimal Base_Calculo_St_Mva { get; set; }
        public decimal Estoque { get; set; }
        public decimal Icms_Credito_Mva { get; set; }
        public decimal Icms_Debito_Mva { get; set; }
        public decimal Valor_St_Mva { get; set; }
        public int aliquota_ecf_id { get; set; }
        public decimal aliquota_padrao_cbs { get; set; }
        public decimal aliquota_padrao_ibs { get; set; }
        public bool alterar_preco_todas_lojas { get; set; }
        public int beneficio_id_padrao { get; set; }
        public decimal cbs_reducao_aliquota { get; set; }
        /// <summary>
        /// Codes such as this one and the cst fields are strings, so leading zeros are kept as
        /// given. ProdutoTributacao holds cst_pis_cofins_entrada and cst_pis_cofins_saida as int,
        /// so copying between the two classes needs a conversion.
        /// </summary>
        public string cclasstrib_codigo { get; set; }
        public string cod_natureza_receita { get; set; }
        public decimal cofins_credito { get; set; }
        public decimal cofins_debito { get; set; }
        public decimal comissao_debito { get; set; }
        public decimal credito_padrao_cbs { get; set; }
        public decimal credito_padrao_ibs { get; set; }
        public decimal cs_debito { get; set; }
        public string cst_codigo { get; set; }
        public string cst_pis_cofins_entrada { get; set; }
        public string cst_pis_cofins_saida { get; set; }
        public decimal custo_final { get; set; }
        public decimal custo_fornecedor1 { get; set; }
        public decimal custo_fornecedor2 { get; set; }
        public decimal custo_liquido { get; set; }
        /// <summary>
        /// Nullable, so an absent data_compra is null rather than DateTime.MinValue.
        /// </summary>
        public DateTime? data_compra { get; set; }
        public decimal desconto { get; set; }
        public decimal despesa_financeira { get; set; }
        public decimal despesa_operacional { get; set; }
        public int empresa_id { get; set; }
        public bool flag_cesta_basica { get; set; }
        public decimal ibs_reducao_aliquota { get; set; }
        public decimal icms_credito { get; set; }
        public decimal icms_debito { get; set; }
        /// <summary>
        /// A byte, so values are limited to 0 through 255; the same holds for is_tipo.
        /// </summary>
        public byte indicador_essencialidade { get; set; }
        public decimal ipi_debito { get; set; }
        public decimal ir_debito { get; set; }
        public decimal is_aliquota_padrao { get; set; }
        public bool is_flag_aplicavel { get; set; }
        public byte is_tipo { get; set; }
        public decimal iss_debito { get; set; }
        public decimal margem_lucro1 { get; set; }
        public decimal margem_lucro2 { get; set; }
        public decimal markup { get; set; }
        public decimal mva { get; set; }
        public decimal mva_saida { get; set; }
        public int nf_entrada_id { get; set; }
        public string obs_fiscal { get; set; }
        public decimal pis_credito { get; set; }
        public decimal pis_debito { get; set; }
        public decimal preco_atacado { get; set; }
        public decimal preco_especial { get; set; }
        public decimal preco_minimo { get; set; }
        /// <summary>
        /// The five preco_venda fields are independent, as are the two custo_fornecedor and the two
        /// margin_lucro fields; nothing keeps them in step.
        /// </summary>
        public decimal preco_venda { get; set; }
        public decimal preco_venda2 { get; set; }
        public decimal preco_venda3 { get; set; }
        public decimal preco_venda4 { get; set; }
        public decimal preco_venda5 { get; set; }
        public int produto_id { get; set; }
        public decimal qte_emb { get; set; }
        public decimal quantidade { get; set; }
        public decimal reducao_base_calculo { get; set; }
        public int regime_especial_id_padrao { get; set; }
        public decimal simples_nacional { get; set; }
        public int tipo_piscofins_id { get; set; }
        public decimal valor_antecipacaoparcial { get; set; }
        public decimal valor_bonificacao { get; set; }
        public decimal valor_despesas { get; set; }
        public decimal valor_fcp_st { get; set; }
        public decimal valor_frete { get; set; }
        public decimal valor_icms_desonerado { get; set; }
        public decimal valor_ipi { get; set; }
        public decimal valor_seguro { get; set; }
        public decimal valor_st { get; set; }
        #endregion
    }
}
