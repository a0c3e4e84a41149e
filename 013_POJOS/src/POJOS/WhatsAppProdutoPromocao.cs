/*
 * Plain holder of a product name with its regular and promotional prices.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class WhatsAppProdutoPromocao
    {
        #region Atributos
        public string nome_produto { get; set; }
        public decimal preco_venda { get; set; }
        public decimal preco_promocao { get; set; }
        #endregion
    }
}
