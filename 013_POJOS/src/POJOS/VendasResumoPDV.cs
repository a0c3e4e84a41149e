/*
 * Plain holder for one line of a sales summary: invoice identity and ids, seller and customer
 * names, payment form name and amount, and invoice, product, discount and expense values as
 * decimals.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class VendasResumoPDV
    {
        #region Atributos
        public string NaturezaOperacao { get; set; }
        public string NomeFormaPagamento { get; set; }
        public DateTime? data_saida { get; set; }
        public string modelo { get; set; }
        public int nf_saida_id { get; set; }
        public string nome_pessoa { get; set; }
        public string nome_vendedor { get; set; }
        public int numero_nota { get; set; }
        public int pre_venda_id { get; set; }
        public string serie { get; set; }
        public decimal valor_desconto { get; set; }
        public decimal valor_despesa { get; set; }
        /// <summary>
        /// Kept apart from valor_nf; no relation between the two is enforced here.
        /// </summary>
        public decimal valor_forma { get; set; }
        public decimal valor_nf { get; set; }
        public decimal valor_produto { get; set; }
        #endregion
    }
}
