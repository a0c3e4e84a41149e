/*
 * Plain holder of one ranking entry: nome with decimal quantidade and valor_total.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class WhatsAppRankingItem
    {
        #region Atributos
        public string nome { get; set; }
        public decimal quantidade { get; set; }
        public decimal valor_total { get; set; }
        #endregion
    }
}
