/*
 * Pairs the cfop_entrada and cfop_saida codes under one id, with creation and last-change audit
 * fields; it carries data only.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class CfopDevolucao
    {
        #region Atributos
        public int cfop_devolucao_id { get; set; }
        public string cfop_entrada { get; set; }
        public string cfop_saida { get; set; }
        /// <summary>
        /// Nullable, so an unset date reads as null rather than DateTime.MinValue.
        /// </summary>
        public DateTime? data_cadastro { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
