/*
 * Record with AplicaCbs, AplicaIbs and AplicaIs as independent bools, so any combination is
 * allowed; PercCredito and PercReducao are nullable decimals, letting null differ from 0, and
 * VigenciaInicio has no matching end date.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class TribBeneficio
    {
        #region Atributos
        public bool AplicaCbs { get; set; }
        public bool AplicaIbs { get; set; }
        public bool AplicaIs { get; set; }
        public bool Ativo { get; set; }
        public int BeneficioId { get; set; }
        public string Codigo { get; set; }
        public string Descricao { get; set; }
        public string LcReferencia { get; set; }
        public string Nome { get; set; }
        public decimal? PercCredito { get; set; }
        public decimal? PercReducao { get; set; }
        public string Tipo { get; set; }
        public DateTime? VigenciaInicio { get; set; }
        #endregion
    }
}
