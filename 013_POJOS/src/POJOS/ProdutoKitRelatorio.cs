/*
 * Flat row pairing a kit's fields, those prefixed Kit, with one component's fields, those prefixed
 * Componente, plus cost and price figures, all as plain properties.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ProdutoKitRelatorio
    {
        #region Atributos
        public string ComponenteDescricao { get; set; }
        public string ComponenteEan { get; set; }
        public int ComponenteId { get; set; }
        public string ComponenteUnidade { get; set; }
        public decimal CustoFinal { get; set; }
        /// <summary>
        /// CustoProporcional and PvProporcional are stored as given; nothing here computes them
        /// from Quantidade, CustoFinal or KitPrecoVenda.
        /// </summary>
        public decimal CustoProporcional { get; set; }
        public decimal Desconto { get; set; }
        public string KitDescricao { get; set; }
        public string KitEan { get; set; }
        public int KitId { get; set; }
        public decimal KitPrecoVenda { get; set; }
        public decimal PrecoKit { get; set; }
        public decimal PvProporcional { get; set; }
        public decimal Quantidade { get; set; }
        #endregion
    }
}
