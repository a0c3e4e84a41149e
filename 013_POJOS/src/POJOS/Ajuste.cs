/*
 * Adjustment code with its description and validity range.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Ajuste
    {
        #region Atributos
        public int ajuste_id { get; set; }
        public string cod_ajur { get; set; }
        public string desc_ajur { get; set; }
        /// <summary>
        /// Start and end dates are plain strings, so comparing them is textual, not by date.
        /// </summary>
        public string dt_fim { get; set; }
        public string dt_ini { get; set; }
        #endregion
    }
}
