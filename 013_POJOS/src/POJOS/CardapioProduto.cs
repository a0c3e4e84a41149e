/*
 * Product used in a menu item, with its quantity and price.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class CardapioProduto
    {
        #region Atributos
        public int cardapio_id { get; set; }
        public int cardapio_produto_id { get; set; }
        public string nome_produto { get; set; }
        public string pizza { get; set; }
        public decimal preco_venda { get; set; }
        /// <summary>
        /// This price is a string while preco_venda is decimal, so the two can't be compared
        /// without parsing.
        /// </summary>
        public string preco_venda_produto { get; set; }
        public int produto_id { get; set; }
        public decimal quantidade { get; set; }
        #endregion
    }
}
