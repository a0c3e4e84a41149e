/*
 * Audit log entry: the user and workstation, the company and form, the operation and its type, a
 * description and the time.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Auditoria
    {
        #region Atributos
        public int auditoria_id { get; set; }
        /// <summary>
        /// Nullable, so an entry can exist without a timestamp.
        /// </summary>
        public DateTime? data_cadastro { get; set; }
        public string descricao { get; set; }
        public int empresa_id { get; set; }
        public string estacao { get; set; }
        public string nome_form { get; set; }
        public string operacao { get; set; }
        public string tipo { get; set; }
        public int usuario_id { get; set; }
        #endregion
    }
}
