/*
 * Conciliacao rule linking a padrao text and tipo to a plano_conta, cost and revenue centres and a
 * company, with an ativo flag.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ConciliacaoRegra
    {
        #region Atributos
        /// <summary>
        /// Flag stored as a string; no allowed values are set here.
        /// </summary>
        public string ativo { get; set; }
        public int centro_custo_id { get; set; }
        public int centro_receita_id { get; set; }
        public int conciliacao_regra_id { get; set; }
        public DateTime? data_cadastro { get; set; }
        public int empresa_id { get; set; }
        public string padrao { get; set; }
        public int plano_conta_id { get; set; }
        public string tipo { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
