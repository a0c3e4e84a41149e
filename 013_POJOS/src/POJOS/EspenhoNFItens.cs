/*
 * Data holder for one invoice item's pricing preview, with costs, percentages, taxes, margins and
 * prices all stored as plain values. No property is derived from another. As a result,
 * preco_custo_final, markup and preco_venda_sugerido hold whatever the caller computed, and they
 * do not update when a percentage changes.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class EspenhoNFItens
    {
        #region Atributos
        public decimal aliquota_icms_credito { get; set; }
        public decimal aliquota_icms_debito { get; set; }
        public string cfop { get; set; }
        public string cst { get; set; }
        public decimal despesa_operacional { get; set; }
        public string ean_principal { get; set; }
        public decimal imposto_federal { get; set; }
        /// <summary>
        /// marcacao_preco is a string, unlike the decimal pricing fields around it.
        /// </summary>
        public string marcacao_preco { get; set; }
        public decimal margem_lucro { get; set; }
        public decimal margem_padrao { get; set; }
        public decimal markup { get; set; }
        public string nome_produto { get; set; }
        /// <summary>
        /// The percentages and their matching valor_ amounts (desconto, despesas, frete, ipi) are
        /// separate fields, and setting one does not recompute the other.
        /// </summary>
        public decimal percentual_desconto { get; set; }
        public decimal percentual_despesas { get; set; }
        public decimal percentual_frete { get; set; }
        public decimal percentual_ipi { get; set; }
        public decimal percentual_mva { get; set; }
        public decimal preco_custo_descontado { get; set; }
        public decimal preco_custo_final { get; set; }
        public decimal preco_custo_fornecedor { get; set; }
        public decimal preco_custo_liquido { get; set; }
        public decimal preco_venda_atual { get; set; }
        public decimal preco_venda_sugerido { get; set; }
        public decimal quantidade { get; set; }
        public decimal quantidade_embalagem { get; set; }
        public string sigla { get; set; }
        public decimal valor_desconto { get; set; }
        public decimal valor_despesas { get; set; }
        public decimal valor_frete { get; set; }
        public decimal valor_icms_st { get; set; }
        public decimal valor_ipi { get; set; }
        public decimal valor_total { get; set; }
        #endregion
    }
}
