/*
 * Flat row per product. Total and TotalParcial are stored values, not computed from Estoque and
 * PrecoCusto, so the code that fills the row decides how they relate.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ProdutoRelatorioInventario
    {
        #region Atributos
        public string Aliquota { get; set; }
        public string Descricao { get; set; }
        public string EanPrincipal { get; set; }
        public decimal Estoque { get; set; }
        public int IdProduto { get; set; }
        public decimal PrecoCusto { get; set; }
        public string Referencia { get; set; }
        public decimal Total { get; set; }
        public decimal TotalParcial { get; set; }
        public string UnidadeMedida { get; set; }
        public string ncm { get; set; }
        #endregion
    }
}
