/*
 * Plain record keeping quantidade_anterior and quantidade_atual side by side for a produto_id and
 * local_estoque_id. The difference between them is not stored, so callers compute it when they
 * need it.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ProdutoRecontagemEstoque
    {
        #region Atributos
        public DateTime? data_cadastro { get; set; }
        public int local_estoque_id { get; set; }
        public decimal preco_custo { get; set; }
        public int produto_id { get; set; }
        public int produto_recontagem_estoque_id { get; set; }
        public decimal quantidade_anterior { get; set; }
        public decimal quantidade_atual { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
