/*
 * An ordered menu line: item, quantity and price, seller, commissions, and text fields for place,
 * origin, note and pizza makeup.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class CardapioItens
    {
        #region Atributos
        public int cardapio_id { get; set; }
        public decimal comissao_garcon { get; set; }
        public decimal comissao_guia { get; set; }
        /// <summary>
        /// The pizza makeup is held as one string, and pizza_mista is a text flag, not a bool.
        /// </summary>
        public string composicao_pizza { get; set; }
        public string lugar { get; set; }
        public string nome_cardapio { get; set; }
        public string observacao { get; set; }
        public string origem { get; set; }
        public string pizza_mista { get; set; }
        public decimal preco_venda { get; set; }
        public decimal quantidade { get; set; }
        public int vendedor_id { get; set; }
        #endregion
    }
}
