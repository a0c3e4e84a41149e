/*
 * Plain holder of a product name with quantidade, custo and venda decimals; no margin is derived
 * here.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class WhatsAppMargemProduto
    {
        #region Atributos
        public decimal custo { get; set; }
        public string nome { get; set; }
        public decimal quantidade { get; set; }
        public decimal venda { get; set; }
        #endregion
    }
}
