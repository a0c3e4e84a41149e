/*
 * Stores a link from a supplier's product (code, description, EAN, NCM) to an internal produto_id.
 * It holds a confidence value, origin, a user-confirmation bool, a usage count and nullable dates.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class IAMapeamentoProduto
    {
        #region Atributos
        public string codigo_fornecedor { get; set; }
        public decimal confianca { get; set; }
        public bool confirmado_por_usuario { get; set; }
        public DateTime? data_aprendizado { get; set; }
        public DateTime? data_ultima_utilizacao { get; set; }
        public string descricao_fornecedor { get; set; }
        public string ean_fornecedor { get; set; }
        public string ean_produto_interno { get; set; }
        public int fornecedor_id { get; set; }
        public int id { get; set; }
        public string ncm_fornecedor { get; set; }
        public string nome_produto_interno { get; set; }
        public string origem { get; set; }
        public int produto_id { get; set; }
        /// <summary>
        /// This count is a plain field, and nothing here increments it or stamps
        /// data_ultima_utilizacao.
        /// </summary>
        public int vezes_utilizado { get; set; }
        #endregion
    }
}
