/*
 * Record of auto-properties; dates are nullable and start null, ids are ints starting at 0, and
 * nome_tipo_documento is an unchecked string.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class TipoDocumento
    {
        #region Atributos
        public DateTime? data_cadastro { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        public string nome_tipo_documento { get; set; }
        public int tipo_documento_id { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
