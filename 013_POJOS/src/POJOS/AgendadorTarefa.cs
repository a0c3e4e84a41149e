/*
 * Describes a scheduled task: a name, a command string, the day and time it is set for, and audit
 * fields.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class AgendadorTarefa
    {
        #region Atributos
        public int agendador_tarefa_id { get; set; }
        public string comando { get; set; }
        public DateTime? data_cadastro { get; set; }
        /// <summary>
        /// Date and time of day are kept apart and both are nullable, so a caller must combine them
        /// and handle a missing part.
        /// </summary>
        public DateTime? data_tarefa { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        public TimeSpan? hora_tarefa { get; set; }
        public string nome_tarefa { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
