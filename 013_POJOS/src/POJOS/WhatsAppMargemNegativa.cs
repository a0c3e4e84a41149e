/*
 * Plain holder of a product's ean, name, custo_final and preco_venda; the margin itself is not
 * computed here.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class WhatsAppMargemNegativa
    {
        #region Atributos
        public decimal custo_final { get; set; }
        public string ean { get; set; }
        public string nome_produto { get; set; }
        public decimal preco_venda { get; set; }
        #endregion
    }
}
