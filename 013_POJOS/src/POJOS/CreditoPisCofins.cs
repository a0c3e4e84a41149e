/*
 * One Pis/Cofins credit entry for a company and data_competencia, split into separate Pis and
 * Cofins amounts with a type id and description.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class CreditoPisCofins
    {
        #region Atributos
        public int credito_pis_cofins_id { get; set; }
        public DateTime? data_competencia { get; set; }
        /// <summary>
        /// Non-nullable, unlike data_competencia, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime data_ultima_alteracao { get; set; }
        public string descricao { get; set; }
        public int empresa_id { get; set; }
        public int tipo_credito_pis_cofins_id { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        public decimal valor_cofins { get; set; }
        public decimal valor_pis { get; set; }
        #endregion
    }
}
