/*
 * One returned product line of a Devolucao, with stock location, origin note, price, quantity,
 * discount, expense and total.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class DevolucaoItens
    {
        #region Atributos
        public int devolucao_id { get; set; }
        public int devolucao_itens_id { get; set; }
        public int local_estoque_id { get; set; }
        public int nf_saida_id_origem { get; set; }
        public string nome_produto { get; set; }
        public decimal preco_venda { get; set; }
        public int produto_id { get; set; }
        public decimal quantidade { get; set; }
        public decimal valor_desconto { get; set; }
        public decimal valor_despesa { get; set; }
        /// <summary>
        /// Stored total; nothing here computes it from price, quantity, discount and expense.
        /// </summary>
        public decimal valor_total { get; set; }
        #endregion
    }
}
