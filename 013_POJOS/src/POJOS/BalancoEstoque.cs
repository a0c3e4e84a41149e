/*
 * One counted product line of a stock count: product, unit, quantity and cost.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class BalancoEstoque
    {
        #region Atributos
        public int balanco_estoque_id { get; set; }
        public int balanco_id { get; set; }
        public decimal preco_custo { get; set; }
        public int produto_id { get; set; }
        /// <summary>
        /// A decimal quantity allows fractional counts such as 2.5.
        /// </summary>
        public decimal quantidade { get; set; }
        public int unidade_medida_id { get; set; }
        #endregion
    }
}
