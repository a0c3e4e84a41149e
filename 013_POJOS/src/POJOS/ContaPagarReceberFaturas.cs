/*
 * Fatura row with issue, posting and due dates, ids for person, notes, bank account, centre,
 * department and document type, and three amounts.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ContaPagarReceberFaturas
    {
        #region Atributos
        public DateTime? DataEmissao { get; set; }
        public DateTime? DataLancamento { get; set; }
        public DateTime? DataVencimento { get; set; }
        public int IdCentroReceita { get; set; }
        public int IdContaBancaria { get; set; }
        public int IdDepartamento { get; set; }
        public int IdNfEntrada { get; set; }
        public int IdNfSaida { get; set; }
        public int IdPessoa { get; set; }
        public int IdTipoDocumento { get; set; }
        /// <summary>
        /// Spelled IdplanoConta with a lower-case p; code referring to it must match that casing.
        /// </summary>
        public int IdplanoConta { get; set; }
        public string NumeroDocumento { get; set; }
        public string Tipo { get; set; }
        public decimal Valor { get; set; }
        public decimal ValorDocumento { get; set; }
        public decimal ValorNota { get; set; }
        #endregion
    }
}
