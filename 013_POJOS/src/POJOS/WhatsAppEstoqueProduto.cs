/*
 * Plain holder of a product's ean, name, unit, sale price and quantity for a WhatsApp stock reply.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class WhatsAppEstoqueProduto
    {
        #region Atributos
        public string ean { get; set; }
        public string nome_produto { get; set; }
        public decimal preco_venda { get; set; }
        public decimal quantidade { get; set; }
        public string unidade { get; set; }
        #endregion
    }
}
