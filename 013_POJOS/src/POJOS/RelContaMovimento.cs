/*
 * Plain row of ValorCredito and ValorDebito for an IdContaBancaria on a nullable DataLancamento;
 * no balance is stored.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class RelContaMovimento
    {
        #region Atributos
        public DateTime? DataLancamento { get; set; }
        public int IdContaBancaria { get; set; }
        public decimal ValorCredito { get; set; }
        public decimal ValorDebito { get; set; }
        #endregion
    }
}
