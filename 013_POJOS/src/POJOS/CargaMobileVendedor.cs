/*
 * Seller code, name and password text for a mobile load.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class CargaMobileVendedor
    {
        #region Atributos
        public int codvendedor { get; set; }
        public string nome { get; set; }
        public string senha { get; set; }
        #endregion
    }
}
