/*
 * Plain holder of a supplier product's ean, name, unit, custo, preco_venda, saldo and last
 * purchase quantity and date.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class WhatsAppProdutoFornecedor
    {
        #region Atributos
        public decimal custo { get; set; }
        /// <summary>
        /// Not nullable, so an unset value is DateTime.MinValue.
        /// </summary>
        public DateTime data_ultima_compra { get; set; }
        public string ean { get; set; }
        public string nome_produto { get; set; }
        public decimal preco_venda { get; set; }
        public decimal qtd_ultima_compra { get; set; }
        public decimal saldo { get; set; }
        public string unidade { get; set; }
        #endregion
    }
}
