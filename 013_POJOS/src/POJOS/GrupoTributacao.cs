/*
 * Holds a tax group name linked to aliquota_ecf_id, with nullable creation and change dates and
 * the ids of the users behind them.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class GrupoTributacao
    {
        #region Atributos
        public int aliquota_ecf_id { get; set; }
        public DateTime? data_cadastro { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        public int grupo_tributacao_id { get; set; }
        public string nome_grupo { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
