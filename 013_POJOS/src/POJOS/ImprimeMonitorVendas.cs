/*
 * Holds one sales-monitor print row per terminal and login, with a date, turno, opening and
 * closing times as strings, and a decimal Valor.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ImprimeMonitorVendas
    {
        #region Atributos
        public DateTime Data { get; set; }
        public int terminal_id { get; set; }
        public string nome_terminal { get; set; }
        public string nome_login { get; set; }
        public string turno { get; set; }
        public string hora_abertura { get; set; }
        public string hora_fechamento { get; set; }
        public decimal Valor { get; set; }
        #endregion
    }
}
