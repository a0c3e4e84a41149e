/*
 * Plain holder of sales per shift: non-nullable movement date, login and terminal names,
 * terminal_id, turno number and decimal valor.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class WhatsAppVendaTurno
    {
        #region Atributos
        public DateTime data_movimento { get; set; }
        public string nome_login { get; set; }
        public string nome_terminal { get; set; }
        public int terminal_id { get; set; }
        public int turno { get; set; }
        public decimal valor { get; set; }
        #endregion
    }
}
