/*
 * Data holder for an item in an account closing, with price, quantity, discount, expense and total
 * as separate decimals. total_item is not derived from the others here.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class FechamentoContaItens
    {
        #region Atributos
        public string baixar_materia_prima_venda { get; set; }
        public decimal preco_venda { get; set; }
        public int produto_id { get; set; }
        public decimal quantidade { get; set; }
        public decimal total_item { get; set; }
        public decimal valor_desconto { get; set; }
        public decimal valor_despesa { get; set; }
        #endregion
    }
}
