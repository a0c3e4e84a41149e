/*
 * Result of a load on one terminal of a company: file, type, status, message, record count and
 * processing time.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class CargaStatusTerminal
    {
        #region Atributos
        public string arquivo { get; set; }
        /// <summary>
        /// Nullable, so a row can carry no processing time.
        /// </summary>
        public DateTime? data_processamento { get; set; }
        public int empresa_id { get; set; }
        public string mensagem { get; set; }
        public string nome_terminal { get; set; }
        public int qtd_registros { get; set; }
        public string status { get; set; }
        public int terminal_id { get; set; }
        public string tipo { get; set; }
        #endregion
    }
}
