/*
 * Flat row pairing an _item product with an _item_insumos product, each with its id, name and
 * quantity, plus custo_liquido and total. total is stored, not computed from the quantities and
 * custo_liquido.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class RelProducao
    {
        #region Atributos
        public decimal custo_liquido { get; set; }
        public string nome_produto_item { get; set; }
        public string nome_produto_item_insumos { get; set; }
        public int producao_item_id { get; set; }
        public int produto_id_item { get; set; }
        public int produto_id_item_insumos { get; set; }
        public decimal quantidade_item { get; set; }
        public decimal quantidade_item_insumos { get; set; }
        public decimal total { get; set; }
        #endregion
    }
}
