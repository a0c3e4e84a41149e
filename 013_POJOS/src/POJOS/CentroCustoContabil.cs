/*
 * Accounting cost centre: a code, a name, and creation and change dates with user ids.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class CentroCustoContabil
    {
        #region Atributos
        public int centro_custo_contabil_id { get; set; }
        public string cod_ccus { get; set; }
        /// <summary>
        /// Both dates are nullable here, so either may be unset.
        /// </summary>
        public DateTime? data_cadastro { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        public string nome_centro_custo_contabil { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
