/*
 * Holds an int quantity of one product grade for an item on a terminal, so fractional quantities
 * cannot be stored.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class GradeNFCe
    {
        #region Atributos
        public int grade_nfce_id { get; set; }
        public int item { get; set; }
        public int produto_grade_id { get; set; }
        public int quantidade { get; set; }
        public int terminal_id { get; set; }
        #endregion
    }
}
