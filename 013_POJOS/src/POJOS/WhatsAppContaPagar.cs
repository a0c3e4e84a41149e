/*
 * Plain holder of one payable for a WhatsApp reply: supplier, document, nullable due date and
 * amount.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class WhatsAppContaPagar
    {
        #region Atributos
        public string fornecedor { get; set; }
        public DateTime? data_vencimento { get; set; }
        public string documento { get; set; }
        public decimal valor { get; set; }
        #endregion
    }
}
