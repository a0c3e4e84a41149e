/*
 * Records a decimal quantity for one product grade at a stock location. It references documents
 * through nf_entrada_id, nf_saida_id, pre_venda_id and item_id, and each unset reference reads as
 * 0. consolida_estoque is a string flag.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class GradeMovimento
    {
        #region Atributos
        public string consolida_estoque { get; set; }
        public int empresa_id { get; set; }
        public int grade_movimento_id { get; set; }
        public int item_id { get; set; }
        public int local_estoque_id { get; set; }
        public int nf_entrada_id { get; set; }
        public int nf_saida_id { get; set; }
        public int pre_venda_id { get; set; }
        public int produto_grade_id { get; set; }
        public decimal quantidade { get; set; }
        #endregion
    }
}
