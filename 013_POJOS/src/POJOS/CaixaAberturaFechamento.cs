/*
 * One cash-register session for a terminal: opening and closing dates and times, operator,
 * supervisor, turno number, a note and a sync flag.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class CaixaAberturaFechamento
    {
        #region Atributos
        /// <summary>
        /// Closing date and time are nullable, so an open session can leave them unset.
        /// </summary>
        public DateTime? DataFechamento { get; set; }
        public DateTime? DataMovimento { get; set; }
        public TimeSpan? HoraAbertura { get; set; }
        public TimeSpan? HoraFechamento { get; set; }
        public int IdCaixaAberturaFechamento { get; set; }
        public int IdEmpresa { get; set; }
        public int IdOperador { get; set; }
        public int IdSupervisor { get; set; }
        public int IdTerminal { get; set; }
        public string Observacao { get; set; }
        public string Operador { get; set; }
        public int Turno { get; set; }
        /// <summary>
        /// The sync flag is a string, and this class sets no allowed values for it.
        /// </summary>
        public string sincronizado { get; set; }
        #endregion
    }
}
