/*
 * Holds a per-seller sales summary: int counts of customers, mix and orders, the best-selling
 * product name, and decimal totals for sales, commission, receivables and delinquency. Every value
 * is stored as given, and none is computed here.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class InfoVendasMobile
    {
        #region Atributos
        public int cliente_principal { get; set; }
        public int clientes_atendido { get; set; }
        public int clientes_inadimplentes { get; set; }
        public int codvendedor { get; set; }
        public int mix_clientes { get; set; }
        public int mix_produtos { get; set; }
        public string produto_mais_vendido { get; set; }
        public int produto_vendido { get; set; }
        public int quantidade_pedidos { get; set; }
        public decimal total_comissao { get; set; }
        public decimal total_inadimplencia { get; set; }
        public decimal total_receber { get; set; }
        public decimal total_vendas { get; set; }
        #endregion
    }
}
