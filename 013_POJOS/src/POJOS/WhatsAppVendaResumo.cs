/*
 * Plain holder of a sales summary: invoice count, ticket_medio and valor_total; ticket_medio is
 * stored, not divided here.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class WhatsAppVendaResumo
    {
        #region Atributos
        public int qtde_notas { get; set; }
        public decimal ticket_medio { get; set; }
        public decimal valor_total { get; set; }
        #endregion
    }
}
