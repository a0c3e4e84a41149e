/*
 * Record of auto-properties only; both dates are nullable and start null, while pessoa_id and the
 * user ids are ints that start at 0 when not assigned.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Rota
    {
        #region Atributos
        public DateTime? data_cadastro { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        public string nome_rota { get; set; }
        public int pessoa_id { get; set; }
        public int rota_id { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
