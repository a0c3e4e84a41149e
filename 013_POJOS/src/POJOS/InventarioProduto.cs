/*
 * Holds one product's decimal quantity and cost inside an Inventario, joined by inventario_id,
 * with the creating user id.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class InventarioProduto
    {
        #region Atributos
        public int inventario_id { get; set; }
        public int inventario_produto_id { get; set; }
        public decimal preco_custo { get; set; }
        public int produto_id { get; set; }
        public decimal quantidade { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
