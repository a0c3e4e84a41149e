/*
 * Plain row of quantidade, total_venda and two cost totals. ano, mes and mes_ano are strings kept
 * apart from data_venda, so nothing keeps them in agreement.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class RelLucroLiquido
    {
        #region Atributos
        public string ano { get; set; }
        public DateTime? data_venda { get; set; }
        public string mes { get; set; }
        public string mes_ano { get; set; }
        public decimal quantidade { get; set; }
        public decimal total_custo { get; set; }
        public decimal total_custo2 { get; set; }
        public decimal total_venda { get; set; }
        #endregion
    }
}
