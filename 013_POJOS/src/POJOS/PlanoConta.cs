/*
 * Account record with no logic. Any hierarchy between records rests on matching cod_conta and
 * codpai_conta strings, and nothing here checks those matches.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class PlanoConta
    {
        #region Atributos
        public string classificao_conta { get; set; }
        public string cod_conta { get; set; }
        public string codpai_conta { get; set; }
        public DateTime? data_cadastro { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        public string descricao_conta { get; set; }
        public string exibir_dre { get; set; }
        public string fluxocaixa_conta { get; set; }
        public string inativo { get; set; }
        public int plano_conta_id { get; set; }
        /// <summary>
        /// Defaults to 0 and may be negative; inativo, exibir_dre and the other flag fields are
        /// strings with no fixed set of values.
        /// </summary>
        public decimal saldo_inicial_conta { get; set; }
        public string tipo_conta { get; set; }
        public string tipodespesa_conta { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
