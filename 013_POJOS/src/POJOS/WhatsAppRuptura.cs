/*
 * Plain holder of a stock-shortage entry: name, unit, saldo, estoque_minimo and sugestao, all
 * stored decimals that are not derived here.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class WhatsAppRuptura
    {
        #region Atributos
        public decimal estoque_minimo { get; set; }
        public string nome_produto { get; set; }
        public decimal saldo { get; set; }
        public decimal sugestao { get; set; }
        public string unidade { get; set; }
        #endregion
    }
}
