/*
 * Plain record tying a product to a promotion through IdProduto and IdPromocao, with
 * IdProdutoCruzado and price figures.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ProdutoPromocao
    {
        #region Atributos
        public string EAN { get; set; }
        public int IdProduto { get; set; }
        public int IdProdutoCruzado { get; set; }
        public int IdProdutoPromocao { get; set; }
        public int IdPromocao { get; set; }
        public string NomeProduto { get; set; }
        public decimal Preco { get; set; }
        public decimal Preco_Normal { get; set; }
        public decimal quantidade_desconto { get; set; }
        public decimal quantidade_maxima { get; set; }
        /// <summary>
        /// A string rather than an enum, so the set of accepted values is fixed only by the code
        /// that reads it.
        /// </summary>
        public string tipo_desconto_por_quantidade { get; set; }
        #endregion
    }
}
