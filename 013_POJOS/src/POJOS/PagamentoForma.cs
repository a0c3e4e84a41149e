/*
 * Mutable record with no behaviour; IdPagamento is a plain int that nothing checks against any
 * Pagamento, and unset ids read as 0.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class PagamentoForma
    {
        #region Atributos
        public string Destino { get; set; }
        public string FormaPagamento { get; set; }
        public int IdFormaPagamento { get; set; }
        public int IdPagamento { get; set; }
        public int IdPagamentoForma { get; set; }
        public decimal Valor { get; set; }
        #endregion
    }
}
