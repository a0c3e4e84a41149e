/*
 * Plain record keyed by produto_id, holding ids, codes and counts as public properties with no
 * logic.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ProdutoMedicamento
    {
        #region Atributos
        public string classe_terapeutica { get; set; }
        public string farmacia_popular { get; set; }
        public int laboratorio_id { get; set; }
        public string principio_ativo { get; set; }
        public int produto_id { get; set; }
        /// <summary>
        /// An int here, while ProdutoCusto holds qte_emb as a decimal; copying from there needs an
        /// explicit cast, which truncates any fractional part.
        /// </summary>
        public int qte_emb { get; set; }
        public string registro_ms { get; set; }
        public int substancia_id { get; set; }
        public int unidade_medida_id { get; set; }
        public int uso_medicamento { get; set; }
        public decimal valor_comprimido { get; set; }
        #endregion
    }
}
