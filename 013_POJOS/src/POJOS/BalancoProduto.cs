/*
 * Counted product line that also carries the product's EAN and name for display, and the id of the
 * user who entered it.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class BalancoProduto
    {
        #region Atributos
        /// <summary>
        /// The EAN is text, so leading zeros in a barcode are kept.
        /// </summary>
        public string Ean { get; set; }
        public string NomeProduto { get; set; }
        public int balanco_id { get; set; }
        public int balanco_produto_id { get; set; }
        public decimal preco_custo { get; set; }
        public int produto_id { get; set; }
        public decimal quantidade { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
