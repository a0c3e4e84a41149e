/*
 * Holds one item of a FarmaciaPopular record, sharing farmacia_popular_id, with product data, sale
 * price and prescribed, requested and authorized amounts.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class FarmaciaPopularItens
    {
        #region Atributos
        public string ean_principal { get; set; }
        public int farmacia_popular_id { get; set; }
        public int farmacia_popular_itens_id { get; set; }
        public string nome_produto { get; set; }
        public decimal preco_venda { get; set; }
        public int produto_id { get; set; }
        /// <summary>
        /// These quantities are independent decimals, and nothing here compares
        /// quantidade_solicitada with quantidade_prescrita.
        /// </summary>
        public decimal quantidade_prescrita { get; set; }
        public decimal quantidade_solicitada { get; set; }
        public decimal total_autorizado { get; set; }
        public int usuario_alteracao_id { get; set; }
        #endregion
    }
}
