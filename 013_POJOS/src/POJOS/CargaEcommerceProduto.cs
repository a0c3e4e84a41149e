/*
 * Product row for an e-commerce load: code, description, group, unit, stock, size and weight, a
 * minimum price and seven price levels.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class CargaEcommerceProduto
    {
        #region Atributos
        /// <summary>
        /// Dimensions and weight are decimal; this class does not fix their units.
        /// </summary>
        public decimal altura { get; set; }
        public int codgrupo { get; set; }
        public string codproduto { get; set; }
        public decimal comprimento { get; set; }
        public string descricao { get; set; }
        public decimal estoque { get; set; }
        public decimal largura { get; set; }
        public string nome_grupo { get; set; }
        public decimal peso { get; set; }
        public decimal preco_minimo { get; set; }
        /// <summary>
        /// The seven price levels are separate properties rather than a list, so adding a level
        /// means adding a property.
        /// </summary>
        public decimal preco_venda1 { get; set; }
        public decimal preco_venda2 { get; set; }
        public decimal preco_venda3 { get; set; }
        public decimal preco_venda4 { get; set; }
        public decimal preco_venda5 { get; set; }
        public decimal preco_venda6 { get; set; }
        public decimal preco_venda7 { get; set; }
        public int produto_id { get; set; }
        public string un_medida { get; set; }
        #endregion
    }
}
