/*
 * Product line of a cotacao keyed by cnpj_fornecedor and cotacao_id, with ean, names, quantity and
 * an entry conversion factor.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class CotacaoProdutoJson
    {
        #region Atributos
        public string cnpj_fornecedor { get; set; }
        public int cotacao_id { get; set; }
        public string ean { get; set; }
        /// <summary>
        /// Stored only; nothing here multiplies quantidade by it.
        /// </summary>
        public decimal fator_conversao_entrada { get; set; }
        public int fornecedor_id { get; set; }
        public string nome_produto { get; set; }
        public string nome_unidade_medida { get; set; }
        public int produto_id { get; set; }
        public decimal quantidade { get; set; }
        #endregion
    }
}
