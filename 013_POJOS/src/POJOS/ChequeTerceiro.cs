/*
 * Data holder for a cheque identified by IdCheque, with emitente name, number, amount and a
 * non-nullable due date that defaults to DateTime.MinValue.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ChequeTerceiro
    {
        #region Atributos
        public string Emitente { get; set; }
        public int IdCheque { get; set; }
        public string Numero { get; set; }
        public decimal Valor { get; set; }
        public DateTime Vencimento { get; set; }
        #endregion
    }
}
