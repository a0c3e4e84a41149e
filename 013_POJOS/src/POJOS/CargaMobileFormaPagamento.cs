/*
 * Payment condition code with its description.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class CargaMobileFormaPagamento
    {
        #region Atributos
        public int codcondpagto { get; set; }
        public string descricao { get; set; }
        #endregion
    }
}
