/*
 * Backup settings: a string flag for backup on exit, a daily time as separate hour and minute
 * ints, an interval in minutes, a server path, a compression flag and audit fields.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ConfigBackup
    {
        #region Atributos
        public string backup_ao_sair_sistema { get; set; }
        /// <summary>
        /// Hour and minute are separate ints with no range check, so a value such as 25 or 70 is
        /// accepted.
        /// </summary>
        public int backup_diario_hora { get; set; }
        public int backup_diario_minutos { get; set; }
        public int backup_minutos { get; set; }
        public string caminho_servidor { get; set; }
        public string compressao_dados { get; set; }
        public int config_backup_id { get; set; }
        public DateTime? data_cadastro { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
