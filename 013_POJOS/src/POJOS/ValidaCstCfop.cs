/*
 * Plain holder of a cfop, cod_cst and tipo trio keyed by validacaocstcfop_id; no validation logic
 * lives here.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ValidaCstCfop
    {
        #region Atributos
        public string cfop { get; set; }
        public string cod_cst { get; set; }
        public string tipo { get; set; }
        public int validacaocstcfop_id { get; set; }
        #endregion
    }
}
