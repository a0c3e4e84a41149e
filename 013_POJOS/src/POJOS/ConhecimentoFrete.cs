/*
 * Freight document header tying a carrier and an inbound note id to its numbering, dates, Cfop,
 * NFe key and Icms values.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ConhecimentoFrete
    {
        #region Atributos
        /// <summary>
        /// Nothing here derives ValorIcms from BaseIcms and AliquotaIcms, so all three are set
        /// independently by whoever fills the object.
        /// </summary>
        public decimal AliquotaIcms { get; set; }
        public decimal BaseIcms { get; set; }
        public string Cfop { get; set; }
        public string ChaveNfe { get; set; }
        public DateTime? DataEmissao { get; set; }
        public DateTime? DataEntrada { get; set; }
        public int IdConhecimentoFrete { get; set; }
        public int IdNfEntrada { get; set; }
        public int IdTransportador { get; set; }
        public string Modelo { get; set; }
        public int NumeroNota { get; set; }
        public string Serie { get; set; }
        public string SubSerie { get; set; }
        public decimal ValorIcms { get; set; }
        public decimal ValorIsentas { get; set; }
        public decimal ValorNf { get; set; }
        public decimal ValorOutras { get; set; }
        #endregion
    }
}
