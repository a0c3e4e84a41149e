/*
 * Title data with the payer's full address, cpf, email, document number, amount and due date,
 * keyed by conta_pagar_receber_id.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ContaPagarReceberTitulo
    {
        #region Atributos
        public string bairro { get; set; }
        public string cep { get; set; }
        public string cidade { get; set; }
        public int conta_pagar_receber_id { get; set; }
        public string cpf { get; set; }
        /// <summary>
        /// Non-nullable, unlike the dates in ContaPagarReceber, so an unset value is
        /// DateTime.MinValue.
        /// </summary>
        public DateTime data_vencimento { get; set; }
        public string email { get; set; }
        public string estado { get; set; }
        public string logradouro { get; set; }
        public string nome_pessoa { get; set; }
        public string numero { get; set; }
        public string numero_documento { get; set; }
        public decimal valor { get; set; }
        #endregion
    }
}
