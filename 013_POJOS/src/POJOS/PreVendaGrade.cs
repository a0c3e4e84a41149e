/*
 * Link record between a pre_venda_item_id and a produto_grade_id; quantidade is a decimal with no
 * check against the item's own quantidade.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class PreVendaGrade
    {
        #region Atributos
        public int pre_venda_grade_id { get; set; }
        public int pre_venda_id { get; set; }
        public int pre_venda_item_id { get; set; }
        public int produto_grade_id { get; set; }
        public decimal quantidade { get; set; }
        #endregion
    }
}
