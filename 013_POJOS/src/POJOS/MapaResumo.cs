/*
 * Holds one summary row of ten members without logic. Nothing here derives Liquido or Valor_Total
 * from Acrescimos and Desconto: each decimal is stored as given and starts at 0, and Data is
 * nullable.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class MapaResumo
    {
        #region Atributos
        public decimal Acrescimos { get; set; }
        public decimal Base_Calculo { get; set; }
        public string Cst { get; set; }
        public DateTime? Data { get; set; }
        public decimal Desconto { get; set; }
        public decimal Icms { get; set; }
        public decimal Liquido { get; set; }
        public string Modelo { get; set; }
        public string Serie { get; set; }
        public decimal Valor_Total { get; set; }
        #endregion
    }
}
