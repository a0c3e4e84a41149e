/*
 * Card brand setup: a name, a CNPJ, codes for TEF and NF-e, a fee percentage, a payment term, a
 * supplier link and an inactive flag.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class BandeiraCartao
    {
        #region Atributos
        public int bandeira_cartao_id { get; set; }
        public int bandeira_nfe_id { get; set; }
        public string cnpj { get; set; }
        public string codigo_tef { get; set; }
        public DateTime data_ultima_alteracao { get; set; }
        public int fornecedor_id { get; set; }
        /// <summary>
        /// The inactive flag is a string rather than a bool; this class does not restrict its
        /// values.
        /// </summary>
        public string inativa { get; set; }
        public string nome_bandeira { get; set; }
        public decimal percentual { get; set; }
        /// <summary>
        /// The settlement term is a whole number.
        /// </summary>
        public int prazo_recebimento { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        #endregion
    }
}
