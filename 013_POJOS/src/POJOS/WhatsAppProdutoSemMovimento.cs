/*
 * Plain holder of a product without movement: name, unit, custo, saldo and a nullable last-sale
 * date.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class WhatsAppProdutoSemMovimento
    {
        #region Atributos
        public decimal custo { get; set; }
        public DateTime? data_ultima_venda { get; set; }
        public string nome_produto { get; set; }
        public decimal saldo { get; set; }
        public string unidade { get; set; }
        #endregion
    }
}
