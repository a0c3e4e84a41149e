/*
 * Holds one header record of ninety-one members and has no logic, so every total, flag and foreign
 * key is set by callers. The members fall into identification (numero_nota, serie, modelo,
 * chavenfe), parties and place, four dates, string flags, and many decimal amounts for taxes,
 * freight, insurance and expenses. Nothing keeps the amounts consistent with valor_nf or with each
 * other.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class NfEntrada
    {
        #region Atributos
        /// <summary>
        /// These five PascalCase strings sit beside the snake_case members. Empresa and Pessoa hold
        /// text, separate from the int empresaid and fornecedor_id.
        /// </summary>
        public string CodigoUf { get; set; }
        public string Empresa { get; set; }
        public string Estado { get; set; }
        public string IE { get; set; }
        public string Pessoa { get; set; }
        public decimal aliquota { get; set; }
        public decimal base_FCP { get; set; }
        public decimal base_FCP_ST { get; set; }
        public decimal base_cofins { get; set; }
        public decimal base_icms { get; set; }
        public decimal base_icms_st { get; set; }
        public decimal base_pis { get; set; }
        /// <summary>
        /// The cbs_, ibs_ and is_ totals are plain decimals that start at 0. ibs keeps separate _uf
        /// and _mun members for dev_tributos and diferimento, and nothing here sums them into
        /// ibs_total_valor.
        /// </summary>
        public decimal cbs_ibs_total_base { get; set; }
        public decimal cbs_total_credito { get; set; }
        public decimal cbs_total_dev_tributos { get; set; }
        public decimal cbs_total_diferimento { get; set; }
        public decimal cbs_total_valor { get; set; }
        public string cfop { get; set; }
        public string chavenfe { get; set; }
        public string cpfCnpj { get; set; }
        public string cst { get; set; }
        /// <summary>
        /// All four dates are nullable, so data_entrada can be absent even when data_emissao is
        /// set.
        /// </summary>
        public DateTime? data_cadastro { get; set; }
        public DateTime? data_emissao { get; set; }
        public DateTime? data_entrada { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        /// <summary>
        /// descontar_icms_desonerado and the naoincluso members are strings, not bools, so any text
        /// is accepted and their meaning rests with whoever reads them.
        /// </summary>
        public string descontar_icms_desonerado { get; set; }
        public string desconto_naoincluso_nf { get; set; }
        public string despesa_naoincluso_baseicms { get; set; }
        public string despesa_naoincluso_nf { get; set; }
        public int empresaid { get; set; }
        public int fornecedor_id { get; set; }
        public string frete_naoincluso_baseicms { get; set; }
        public string frete_naoincluso_nf { get; set; }
        public decimal ibs_total_credito { get; set; }
        public decimal ibs_total_dev_tributos_mun { get; set; }
        public decimal ibs_total_dev_tributos_uf { get; set; }
        public decimal ibs_total_diferimento_mun { get; set; }
        public decimal ibs_total_diferimento_uf { get; set; }
        public decimal ibs_total_valor { get; set; }
        public string ipi_naoincluso_baseicms { get; set; }
        public decimal is_total_base { get; set; }
        public decimal is_total_valor { get; set; }
        public string modelo { get; set; }
        public string nao_atualiza_preco_custo { get; set; }
        public int natureza_operacao_id { get; set; }
        public int nf_entrada_id { get; set; }
        public string nf_importada { get; set; }
        /// <summary>
        /// An entry record also carries nf_saida_id and produto_id as plain ints, and 0 is their
        /// value when unset.
        /// </summary>
        public int nf_saida_id { get; set; }
        public string nome_forma_pagamento { get; set; }
        public string nome_natureza { get; set; }
        public string nome_tipo_documento_fiscal { get; set; }
        public int numero_nota { get; set; }
        public string observacao { get; set; }
        public int plano_conta_id { get; set; }
        public int produto_id { get; set; }
        public string seguro_naoincluso_nf { get; set; }
        public string serie { get; set; }
        public string status_nf_entrada { get; set; }
        public string subserie { get; set; }
        public string substituicao_tributacao_nao_incluso_nf { get; set; }
        public string tipo_emitente { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        public decimal valor_FCP { get; set; }
        public decimal valor_FCP_ST { get; set; }
        public decimal valor_bonificacao { get; set; }
        public decimal valor_cofins { get; set; }
        /// <summary>
        /// desconto, despesas, frete, seguro and icms_st each have a plain amount and a _digitado
        /// amount, and all but desconto also have a _nao_incluso amount. Nothing here derives one
        /// from another.
        /// </summary>
        public decimal valor_desconto { get; set; }
        public decimal valor_desconto_digitado { get; set; }
        public decimal valor_despesa_financeira { get; set; }
        public decimal valor_despesas { get; set; }
        public decimal valor_despesas_digitado { get; set; }
        public decimal valor_despesas_nao_incluso { get; set; }
        /// <summary>
        /// valor_diferenca is stored, not computed, so it holds whatever a caller assigned.
        /// </summary>
        public decimal valor_diferenca { get; set; }
        public decimal valor_frete { get; set; }
        public decimal valor_frete_digitado { get; set; }
        public decimal valor_frete_nao_incluso { get; set; }
        public decimal valor_icms { get; set; }
        public decimal valor_icms_desonerado { get; set; }
        public decimal valor_icms_st { get; set; }
        public decimal valor_icms_st_digitado { get; set; }
        public decimal valor_icms_st_nao_incluso { get; set; }
        public decimal valor_inss { get; set; }
        public decimal valor_ipi { get; set; }
        public decimal valor_iss { get; set; }
        /// <summary>
        /// valor_nf is a stored decimal, and nothing here checks it against valor_produtos plus the
        /// other amounts.
        /// </summary>
        public decimal valor_nf { get; set; }
        public decimal valor_pis { get; set; }
        public decimal valor_produtos { get; set; }
        public decimal valor_seguro { get; set; }
        public decimal valor_seguro_digitado { get; set; }
        public decimal valor_seguro_nao_incluso { get; set; }
        #endregion
    }
}
