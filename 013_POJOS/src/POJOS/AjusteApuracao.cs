/*
 * Records one adjustment amount for a company in a competence period, carrying ajuste_id, the same
 * key name that Ajuste uses.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class AjusteApuracao
    {
        #region Atributos
        public int ajuste_apuracao_id { get; set; }
        public int ajuste_id { get; set; }
        /// <summary>
        /// data_competencia may be null, while data_ultima_alteracao below is non-nullable and
        /// defaults to DateTime.MinValue.
        /// </summary>
        public DateTime? data_competencia { get; set; }
        public DateTime data_ultima_alteracao { get; set; }
        public string descricao { get; set; }
        public int empresa_id { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        /// <summary>
        /// decimal keeps money exact; 0.10 plus 0.20 sums to exactly 0.30.
        /// </summary>
        public decimal valor { get; set; }
        #endregion
    }
}
