/*
 * Flat row pairing a movement date, payment method name, bank account name and note with credit
 * and debit amounts.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ContaMovimentacaoFormaPagamento
    {
        #region Atributos
        public DateTime? DataLancamento { get; set; }
        public string FormaPagamento { get; set; }
        public string NomeContaBancaria { get; set; }
        public string Observacao { get; set; }
        public decimal ValorCredito { get; set; }
        public decimal ValorDebito { get; set; }
        #endregion
    }
}
