/*
 * Per-product stock figures as plain properties. SALDO is stored rather than computed from
 * Quantidade, QuantidadePedido or QuantidadeReservarda, so it holds only what a caller assigns.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ProdutoEstoque
    {
        #region Atributos
        public int IdLocalEstoque { get; set; }
        public int IdProduto { get; set; }
        public int IdProdutoEstoque { get; set; }
        public decimal Quantidade { get; set; }
        public decimal QuantidadePedido { get; set; }
        public decimal QuantidadeReservarda { get; set; }
        public decimal SALDO { get; set; }
        #endregion
    }
}
