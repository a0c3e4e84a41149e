/*
 * Flat product record with public read-write properties and no logic. ativo is a string, not a
 * bool, so its accepted values are set by whoever fills it.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ProdutoDelivery
    {
        #region Atributos
        public string ativo { get; set; }
        public decimal custo { get; set; }
        public string descricao { get; set; }
        public string ean { get; set; }
        public decimal estoque { get; set; }
        public int grupo { get; set; }
        public int id { get; set; }
        public decimal preco { get; set; }
        #endregion
    }
}
