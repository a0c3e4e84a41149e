/*
 * Data holder for a cheque with bank account and department ids, number, amount and due date, all
 * settable with no checks.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ChequeProprio
    {
        #region Atributos
        public int ContaBancaria { get; set; }
        public int Departamento { get; set; }
        public string Numero { get; set; }
        public decimal Valor { get; set; }
        public DateTime Vencimento { get; set; }
        #endregion
    }
}
