/*
 * Plain data holder for one ANP record: an integer id plus a code and a name kept as text.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ANP
    {
        #region Atributos
        public int anp_id { get; set; }
        public string codigo_anp { get; set; }
        public string nome_anp { get; set; }
        #endregion
    }
}
