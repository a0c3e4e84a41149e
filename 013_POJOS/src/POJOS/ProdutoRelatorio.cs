/*
 * Flat report row for one product, holding codes, prices, stock and tax rates as plain properties;
 * nothing here fills or checks them.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ProdutoRelatorio
    {
        #region Atributos
        /// <summary>
        /// AliquotaICMS and AliquotaPisCofins are strings, while percentual_icms and the cbs and
        /// ibs rates are decimals, so numeric work on these two needs parsing by the caller.
        /// </summary>
        public string AliquotaICMS { get; set; }
        public string AliquotaPisCofins { get; set; }
        /// <summary>
        /// Cbenef and codCbenef are separate strings; nothing here keeps them in agreement.
        /// </summary>
        public string Cbenef { get; set; }
        public string Cest { get; set; }
        public string CodNaturezaReceita { get; set; }
        /// <summary>
        /// Nullable, so a missing DataCompra is null. QuantidadeDias is a separate int and is not
        /// computed from it.
        /// </summary>
        public DateTime? DataCompra { get; set; }
        public string Descricao { get; set; }
        public string EanPrincipal { get; set; }
        public decimal Estoque { get; set; }
        public int IdProduto { get; set; }
        public string Ncm { get; set; }
        public decimal PrecoCusto { get; set; }
        /// <summary>
        /// Only four numbered sale prices exist here, while ProdutoCusto has five, so preco_venda5
        /// has no counterpart in this row.
        /// </summary>
        public decimal PrecoVenda { get; set; }
        public decimal PrecoVenda2 { get; set; }
        public decimal PrecoVenda3 { get; set; }
        public decimal PrecoVenda4 { get; set; }
        public int QuantidadeDias { get; set; }
        public string Referencia { get; set; }
        public string UnidadeMedida { get; set; }
        public decimal aliquota_cbs { get; set; }
        public decimal aliquota_ibs { get; set; }
        public string codCbenef { get; set; }
        public string codigo_cclasstrib { get; set; }
        public string cst_ibs_cbs { get; set; }
        public string cst_icms { get; set; }
        public string cst_piscofins { get; set; }
        public string nome_cor { get; set; }
        public decimal percentual_icms { get; set; }
        public decimal reducao_base_icms { get; set; }
        public decimal reducao_cbs { get; set; }
        public decimal reducao_ibs { get; set; }
        public string tamanho { get; set; }
        #endregion
    }
}
