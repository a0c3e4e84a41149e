/*
 * Plain holder of per-invoice commission data: client, invoice number, nullable departure date,
 * invoice value, commission rate and amount.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class VendasComissaPedido
    {
        #region Atributos
        public decimal comissao { get; set; }
        public DateTime? data_saida { get; set; }
        public string nome_cliente { get; set; }
        public int numero_nota { get; set; }
        public decimal valor_comissao { get; set; }
        public decimal valor_nf { get; set; }
        #endregion
    }
}
