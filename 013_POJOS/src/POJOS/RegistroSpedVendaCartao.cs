/*
 * Plain record of valor_credito and valor_debito per data_movimento, fornecedor_id and empresa_id;
 * no total is stored.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class RegistroSpedVendaCartao
    {
        #region Atributos
        public DateTime? data_movimento { get; set; }
        public int empresa_id { get; set; }
        public int fornecedor_id { get; set; }
        public int registro_1600_id { get; set; }
        public decimal valor_credito { get; set; }
        public decimal valor_debito { get; set; }
        #endregion
    }
}
