/*
 * One ordered item on a ContaMesa, with menu entry, quantity, price, per-item charges, commissions
 * and pizza composition details.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ContaMesaItens
    {
        #region Atributos
        public int cardapio_id { get; set; }
        public decimal comissao_garcon { get; set; }
        public decimal comissao_guia { get; set; }
        /// <summary>
        /// Composition stored as one string, with pizza_mista as a string flag; neither format is
        /// defined here.
        /// </summary>
        public string composicao_pizza { get; set; }
        public int conta_mesa_id { get; set; }
        public int conta_mesa_itens_id { get; set; }
        /// <summary>
        /// Id of another ContaMesaItens row; an unset value reads as 0, the int default.
        /// </summary>
        public int conta_mesa_itens_id_pai { get; set; }
        public DateTime? data_cadastro { get; set; }
        public string lugar { get; set; }
        public string nome_cardapio { get; set; }
        public string nome_mesa { get; set; }
        public string observacoes { get; set; }
        public string pizza_mista { get; set; }
        public decimal preco_venda { get; set; }
        public decimal quantidade { get; set; }
        public string status_pedido { get; set; }
        public decimal valor_couvert { get; set; }
        public decimal valor_desconto { get; set; }
        public decimal valor_gorjeta { get; set; }
        public decimal valor_taxa_servico { get; set; }
        public int vendedor_id { get; set; }
        #endregion
    }
}
