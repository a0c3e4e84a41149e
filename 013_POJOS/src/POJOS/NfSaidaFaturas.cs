/*
 * Holds a nullable Vencimento date and a decimal valor, with no logic.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class NfSaidaFaturas
    {
        #region Atributos
        public DateTime? Vencimento { get; set; }
        public decimal valor { get; set; }
        #endregion
    }
}
