/*
 * Plain holder of aggregate custo and venda decimals, both defaulting to 0.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class WhatsAppMargemResumo
    {
        #region Atributos
        public decimal custo { get; set; }
        public decimal venda { get; set; }
        #endregion
    }
}
