/*
 * Flat row for one item of an nf_saida_id, holding quantity, prices, discounts and totals as plain
 * properties.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class RelVendaPdvAnalitico
    {
        #region Atributos
        public decimal Acrescimo { get; set; }
        public decimal CustoFinal { get; set; }
        public decimal CustoLiquido { get; set; }
        public DateTime? DataCadastro { get; set; }
        public DateTime? DataSaida { get; set; }
        /// <summary>
        /// Desconto and ValorDesconto are separate decimals; this class does not fix which one, if
        /// either, holds a percentage.
        /// </summary>
        public decimal Desconto { get; set; }
        public string Operador { get; set; }
        public decimal PrecoVenda { get; set; }
        public decimal Quantidade { get; set; }
        /// <summary>
        /// SubTotal, Total and ValorNF are stored values. Nothing here computes them from
        /// Quantidade, PrecoVenda, Desconto or Acrescimo, so how they relate depends on the code
        /// that fills the row.
        /// </summary>
        public decimal SubTotal { get; set; }
        public decimal Total { get; set; }
        public decimal ValorDesconto { get; set; }
        public decimal ValorDespesa { get; set; }
        public decimal ValorNF { get; set; }
        public string ean_principal { get; set; }
        public int item { get; set; }
        public int nf_saida_id { get; set; }
        public string nome_produto { get; set; }
        public int numero_nota { get; set; }
        public int produto_id { get; set; }
        public string serie { get; set; }
        #endregion
    }
}
