/*
 * One account line of a DRE report, holding the account code, name, tipo_despesa and separate
 * credit and debit totals.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class DRE
    {
        #region Atributos
        public string codigo_conta { get; set; }
        public string nome_conta { get; set; }
        public string tipo_despesa { get; set; }
        public decimal valor_credito { get; set; }
        public decimal valor_debito { get; set; }
        #endregion
    }
}
