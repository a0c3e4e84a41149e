/*
 * Plain holder of a product's ean, name, saldo and a non-nullable expiry date.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class WhatsAppProdutoValidade
    {
        #region Atributos
        public DateTime data_validade { get; set; }
        public string ean { get; set; }
        public string nome_produto { get; set; }
        public decimal saldo { get; set; }
        #endregion
    }
}
