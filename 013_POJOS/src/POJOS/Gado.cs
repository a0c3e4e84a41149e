/*
 * Holds a named entry keyed by gado_id, with a nullable date and a decimal valor, and no logic.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Gado
    {
        #region Atributos
        public DateTime? data { get; set; }
        public int gado_id { get; set; }
        public string nome_gado { get; set; }
        public decimal valor { get; set; }
        #endregion
    }
}
