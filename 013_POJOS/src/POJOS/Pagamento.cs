/*
 * Plain data holder: public get/set auto-properties and no logic. Nothing ties Amount to Valor, or
 * either Acquirer pair to the Authorizer pair, so whoever fills it must keep them consistent.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Pagamento
    {
        #region Atributos
        public string AcquirerId { get; set; }
        public string AcquirerName { get; set; }
        public decimal Amount { get; set; }
        public string AuthorizerId { get; set; }
        public string AuthorizerName { get; set; }
        /// <summary>
        /// Nullable, so an unset date reads as null rather than DateTime.MinValue; the time of day
        /// is kept apart in HoraCadastro.
        /// </summary>
        public DateTime? DataPagamento { get; set; }
        public TimeSpan? HoraCadastro { get; set; }
        public int IdEmpresa { get; set; }
        public int IdPagamento { get; set; }
        public int Instalments { get; set; }
        public string Observacao { get; set; }
        public string PaymentForm { get; set; }
        public string Tipo { get; set; }
        public decimal Valor { get; set; }
        #endregion
    }
}
