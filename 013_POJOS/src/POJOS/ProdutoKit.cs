/*
 * Plain record linking produto_id and produto_id_2 with kit quantity and prices; no price is
 * derived from another.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ProdutoKit
    {
        #region Atributos
        public decimal desconto_kit { get; set; }
        public string nome_produto { get; set; }
        public decimal preco_venda_kit { get; set; }
        public decimal preco_venda_normal { get; set; }
        /// <summary>
        /// A string, unlike the decimal price fields beside it, so reading it as a number needs
        /// parsing by the caller.
        /// </summary>
        public string preco_venda_padrao { get; set; }
        public int produto_id { get; set; }
        public int produto_id_2 { get; set; }
        public int produto_kit_id { get; set; }
        public decimal quantidade_kit { get; set; }
        #endregion
    }
}
