/*
 * Plain per-terminal record of produto_id, quantidade_item and total_compra_item;
 * total_compra_item is stored as given, not computed.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ProdutoPromocaoComboTemp
    {
        #region Atributos
        public int produto_id { get; set; }
        public int produto_promocao_combo_temp_id { get; set; }
        public decimal quantidade_item { get; set; }
        public int terminal_id { get; set; }
        public decimal total_compra_item { get; set; }
        #endregion
    }
}
