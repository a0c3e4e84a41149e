/*
 * Record of auto-properties; tipo_terminal is a bare int with nothing here limiting its values,
 * and caminho_db_local holds a path as a plain string. Both dates are nullable while the ids
 * default to 0.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Terminal
    {
        #region Atributos
        public string caminho_db_local { get; set; }
        public DateTime? data_cadastro { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        public int empresa_id { get; set; }
        public string nome_estacao { get; set; }
        public string nome_terminal { get; set; }
        public string sat_numero_serie { get; set; }
        public int terminal_id { get; set; }
        public int tipo_terminal { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
