/*
 * Caixa check for one shift and terminal, holding the recorded total, the counted total and their
 * difference.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ConferenciaCaixa
    {
        #region Atributos
        public int caixa_turnos_id { get; set; }
        public DateTime? data_movimento { get; set; }
        public string nome_operador { get; set; }
        public int terminal_id { get; set; }
        public decimal total_caixa { get; set; }
        public decimal total_conferido { get; set; }
        /// <summary>
        /// Stored, not computed; nothing here derives it from total_caixa and total_conferido, so
        /// all three are set independently.
        /// </summary>
        public decimal total_diferenca { get; set; }
        #endregion
    }
}
