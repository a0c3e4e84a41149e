/*
 * Holds one row of fourteen members with no logic. Credito and Debito are separate decimals that
 * both start at 0, and nothing nets them. The three ids are ints, while ContaBancaria, PlanoConta,
 * CentroCusto and CentroReceita are strings kept beside their Nome counterparts.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class MovimentacaoContaCorrente
    {
        #region Atributos
        public string CentroCusto { get; set; }
        public string CentroReceita { get; set; }
        public string ContaBancaria { get; set; }
        public decimal Credito { get; set; }
        public DateTime? Data { get; set; }
        public decimal Debito { get; set; }
        public string Historico { get; set; }
        public int IdContaBancaria { get; set; }
        public int IdMovimentacaoContaCorrente { get; set; }
        public int IdPlanoConta { get; set; }
        public string NomeCentroCusto { get; set; }
        public string NomeCentroReceita { get; set; }
        public string Nome_Historico { get; set; }
        public string PlanoConta { get; set; }
        #endregion
    }
}
