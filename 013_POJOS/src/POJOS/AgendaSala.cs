/*
 * Holds one room booking: the room, the sale it comes from, a day, and start and end times.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class AgendaSala
    {
        #region Atributos
        public int agenda_sala_id { get; set; }
        public DateTime? data_agenda { get; set; }
        /// <summary>
        /// No order between hora_inicial and hora_final is enforced here, and either may be null.
        /// </summary>
        public TimeSpan? hora_final { get; set; }
        public TimeSpan? hora_inicial { get; set; }
        public int locador_venda_hora_id { get; set; }
        public int sala_id { get; set; }
        #endregion
    }
}
