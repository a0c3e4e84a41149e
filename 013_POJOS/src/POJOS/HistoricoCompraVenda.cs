/*
 * Carries a product id and a date range, all as strings, so none of them is parsed or validated
 * here.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class HistoricoCompraVenda
    {
        #region Atributos
        public string data_final { get; set; }
        public string data_inicial { get; set; }
        public string produto_id { get; set; }
        #endregion
    }
}
