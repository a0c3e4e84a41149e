/*
 * One backup location string attached to a ConfigBackup through config_backup_id.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ConfigBackupLocal
    {
        #region Atributos
        public int config_backup_id { get; set; }
        public int config_backup_local_id { get; set; }
        public string local { get; set; }
        #endregion
    }
}
