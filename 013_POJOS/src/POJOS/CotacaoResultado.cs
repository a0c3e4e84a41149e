/*
 * Result row joining a supplier's quoted preco_custo with the requested quantidade and unit for
 * one product, so price and quantity travel together.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class CotacaoResultado
    {
        #region Atributos
        public int cotacao_fornecedor_id { get; set; }
        public string ean { get; set; }
        public int fornecedor_id { get; set; }
        public string nome_pessoa { get; set; }
        public string nome_produto { get; set; }
        /// <summary>
        /// No total is computed here; 3 units at 2.50 leave the caller to form 7.50.
        /// </summary>
        public decimal preco_custo { get; set; }
        public int produto_id { get; set; }
        public decimal quantidade { get; set; }
        public int unidade_medida_id { get; set; }
        #endregion
    }
}
