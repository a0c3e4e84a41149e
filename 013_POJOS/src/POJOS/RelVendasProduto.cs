/*
 * Flat report row of auto-properties with no behaviour. It holds product identity and grouping,
 * tax codes and rates, cost and quantity figures, and twelve decimal columns mes1 to mes12. Unlike
 * RelVendasFormaPagamentoData, ano is an int here. Every numeric property defaults to 0 rather
 * than null, so an unset value and a real zero look the same.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class RelVendasProduto
    {
        #region Atributos
        public decimal aliquota_cofins { get; set; }
        public decimal aliquota_icms { get; set; }
        public decimal aliquota_pis { get; set; }
        public int ano { get; set; }
        public string cfop { get; set; }
        public string cst { get; set; }
        public string cst_piscofins { get; set; }
        public decimal custo_fornecedor { get; set; }
        public string ean { get; set; }
        public int grupo_id { get; set; }
        /// <summary>
        /// Declared in text order mes1, mes10, mes11, mes12, mes2 and so on, so address each column
        /// by name rather than by position.
        /// </summary>
        public decimal mes1 { get; set; }
        public decimal mes10 { get; set; }
        public decimal mes11 { get; set; }
        public decimal mes12 { get; set; }
        public decimal mes2 { get; set; }
        public decimal mes3 { get; set; }
        public decimal mes4 { get; set; }
        public decimal mes5 { get; set; }
        public decimal mes6 { get; set; }
        public decimal mes7 { get; set; }
        public decimal mes8 { get; set; }
        public decimal mes9 { get; set; }
        public string ncm { get; set; }
        public string nomeFornecedor { get; set; }
        public string nome_categoria { get; set; }
        public string nome_grupo { get; set; }
        public string nome_produto { get; set; }
        public string nome_subgrupo { get; set; }
        public decimal percentual { get; set; }
        public int produto_id { get; set; }
        public decimal quantidade { get; set; }
        public decimal quantidade_perda { get; set; }
        public decimal quantidade_venda { get; set; }
        public decimal total { get; set; }
        public decimal valor_cofins { get; set; }
        public decimal valor_custo { get; set; }
        public decimal valor_icms { get; set; }
        public decimal valor_media { get; set; }
        public decimal valor_pis { get; set; }
        #endregion
    }
}
