/*
 * Plain holder of three decimal totals, cmv, despesas and venda_bruta, each defaulting to 0.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class WhatsAppDre
    {
        #region Atributos
        public decimal cmv { get; set; }
        public decimal despesas { get; set; }
        public decimal venda_bruta { get; set; }
        #endregion
    }
}
