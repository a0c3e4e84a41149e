/*
 * Plain data holder linking a cfop to natureza_base_calculo_pis_cofins and
 * tipo_credito_pis_cofins, with audit user ids and no behaviour.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ValidaRegistroM105
    {
        #region Atributos
        public string cfop { get; set; }
        /// <summary>
        /// Not nullable, so an unset instance holds DateTime.MinValue.
        /// </summary>
        public DateTime data_ultima_alteracao { get; set; }
        public string natureza_base_calculo_pis_cofins { get; set; }
        public string tipo_credito_pis_cofins { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        public int valida_registro_M105_id { get; set; }
        #endregion
    }
}
