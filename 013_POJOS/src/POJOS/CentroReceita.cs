/*
 * Revenue centre that names its parent by account code, with audit fields.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class CentroReceita
    {
        #region Atributos
        public int centro_receita_id { get; set; }
        public string cod_conta { get; set; }
        /// <summary>
        /// The parent link is the parent's cod_conta as text, not an id.
        /// </summary>
        public string codpai_conta { get; set; }
        public DateTime data_ultima_alteracao { get; set; }
        public string nome_centro_receita { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
