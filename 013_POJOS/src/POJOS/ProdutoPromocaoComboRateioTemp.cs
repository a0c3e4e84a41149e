/*
 * Plain record keyed by terminal_id and produto_id holding quantidade_item, quantidade_descontada
 * and valor_desconto. quantidade_item is an int, while quantidade_descontada is a decimal.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ProdutoPromocaoComboRateioTemp
    {
        #region Atributos
        public int produto_id { get; set; }
        public int produto_promocao_combo_rateio_temp_id { get; set; }
        public decimal quantidade_descontada { get; set; }
        public int quantidade_item { get; set; }
        public int terminal_id { get; set; }
        public decimal valor_desconto { get; set; }
        #endregion
    }
}
