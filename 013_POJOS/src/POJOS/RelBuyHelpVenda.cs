/*
 * Flat sale-line row holding cost, tax percentages, and paired Antes and Depois margin and tax
 * figures as plain properties. Nothing here computes margins or results, so each Antes, Depois,
 * Resultado and Resultante value is whatever the filler assigned.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class RelBuyHelpVenda
    {
        #region Atributos
        public string ChaveDFe { get; set; }
        public string Cnpj { get; set; }
        public string CodBarras { get; set; }
        public int CodDpto { get; set; }
        public int Cupom { get; set; }
        public decimal Custo { get; set; }
        public decimal CustoMedio { get; set; }
        public decimal CustoVenda { get; set; }
        public DateTime? Data { get; set; }
        public string Departamento { get; set; }
        public string Descricao { get; set; }
        public string IndBuyHelp { get; set; }
        public decimal MargemBrutaAntes { get; set; }
        public decimal MargemBrutaDepois { get; set; }
        public decimal MargemLiquidaAntes { get; set; }
        public decimal MargemLiquidaDepois { get; set; }
        public decimal MargemLiquidaResultado { get; set; }
        public int Pdv { get; set; }
        /// <summary>
        /// Percentage fields carry no stated scale, so whether a value such as 18 or 0.18 is meant
        /// is set by the code that fills them.
        /// </summary>
        public decimal PercCOFINS { get; set; }
        public decimal PercFCP { get; set; }
        public decimal PercICMS { get; set; }
        public decimal PercImpostos { get; set; }
        public decimal PercPIS { get; set; }
        /// <summary>
        /// PercTaxa and ValorTaxa are ints, while every other Perc and Valor field is a decimal, so
        /// these two hold only whole numbers.
        /// </summary>
        public int PercTaxa { get; set; }
        public int Produto { get; set; }
        public decimal Qtde { get; set; }
        public int Sequencial { get; set; }
        public int Transacao { get; set; }
        public string Unidade { get; set; }
        public decimal ValorAcrescimos { get; set; }
        public decimal ValorDescontos { get; set; }
        public decimal ValorLiquido { get; set; }
        public decimal ValorResultado { get; set; }
        public decimal ValorResultante { get; set; }
        public int ValorTaxa { get; set; }
        public decimal VlrImpostosAntes { get; set; }
        public decimal VlrImpostosDepois { get; set; }
        #endregion
    }
}
