/*
 * Cost centre that names its parent: its account code and the parent's code, a name, an expense
 * type and an annual flag.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class CentroCusto
    {
        #region Atributos
        public string anual { get; set; }
        public int centro_custo_id { get; set; }
        public string cod_conta { get; set; }
        /// <summary>
        /// The parent link is another row's cod_conta as text, not an id.
        /// </summary>
        public string codpai_conta { get; set; }
        public DateTime data_ultima_alteracao { get; set; }
        public string nome_centro_custo { get; set; }
        public string tipo_despesa { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
