/*
 * Plain holder of one product line in an analytic commission listing per seller, with quantities
 * and money as decimals.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class VendasComissaAnalitico
    {
        #region Atributos
        public string NaturezaOperacao { get; set; }
        public string NomeVendedor { get; set; }
        public int Vendedor_id { get; set; }
        public string nome_produto { get; set; }
        public decimal percentual_comissao { get; set; }
        public decimal preco_venda { get; set; }
        public int produto_id { get; set; }
        public decimal quantidade { get; set; }
        /// <summary>
        /// Stored as given; the class does not multiply total_venda by percentual_comissao.
        /// </summary>
        public decimal total_comissao { get; set; }
        public decimal total_venda { get; set; }
        public decimal valor_desconto { get; set; }
        public decimal valor_despesas { get; set; }
        #endregion
    }
}
