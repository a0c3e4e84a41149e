/*
 * Current-account entry for a seller in a mobile load: a date as text, a history and a value.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class CargaContaCorrenteMobile
    {
        #region Atributos
        public int codvendedor { get; set; }
        public string data { get; set; }
        public string historico { get; set; }
        public decimal valor { get; set; }
        #endregion
    }
}
