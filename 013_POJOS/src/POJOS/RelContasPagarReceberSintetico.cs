/*
 * Plain summary row holding Nome, codigo and four decimal amounts; nothing here relates ValorPago
 * to Valor, ValorDesconto or ValorJuros.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class RelContasPagarReceberSintetico
    {
        #region Atributos
        public string Nome { get; set; }
        public decimal Valor { get; set; }
        public decimal ValorDesconto { get; set; }
        public decimal ValorJuros { get; set; }
        public decimal ValorPago { get; set; }
        public string codigo { get; set; }
        #endregion
    }
}
