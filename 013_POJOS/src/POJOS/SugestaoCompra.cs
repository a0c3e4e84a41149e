/*
 * Row of auto-properties with no calculation: estoque_atual, estoque_minimo, estoque_ideal,
 * Quantidade_Sugerida and quantidade_pedido are independent decimals, so any suggested quantity is
 * computed and stored by whoever fills the object. data_compra is its only date and is nullable;
 * every decimal starts at 0.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class SugestaoCompra
    {
        #region Atributos
        public string EAN { get; set; }
        public decimal MGD { get; set; }
        public string NomeFornecedor { get; set; }
        public decimal PrecoCusto { get; set; }
        public decimal Quantidade_Sugerida { get; set; }
        public decimal Quantidade_Ultima_Compra { get; set; }
        public string UnMedida { get; set; }
        public DateTime? data_compra { get; set; }
        public decimal estoque_atual { get; set; }
        public decimal estoque_ideal { get; set; }
        public decimal estoque_minimo { get; set; }
        public string nome_produto { get; set; }
        public int produto_id { get; set; }
        public decimal quantidade_pedido { get; set; }
        #endregion
    }
}
