/*
 * Customer row for a mobile load: name, documents, address, contacts, seller, payment condition,
 * credit limit, price type and a blocked flag.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class CargaMobileCliente
    {
        #region Atributos
        public string bairro { get; set; }
        /// <summary>
        /// The blocked flag is a string, not a bool.
        /// </summary>
        public string bloqueado { get; set; }
        public string cep { get; set; }
        public string cidade { get; set; }
        public string codcidade { get; set; }
        public int codcliente { get; set; }
        public int codcondpagto { get; set; }
        public int codvendedor { get; set; }
        public string contato { get; set; }
        /// <summary>
        /// The tax id is text, so leading zeros are kept whichever kind of number it holds.
        /// </summary>
        public string cpf_cgc { get; set; }
        public string email { get; set; }
        public string endereco { get; set; }
        public decimal limitecredito { get; set; }
        public string nome { get; set; }
        public string numero { get; set; }
        public string rg_inscricao { get; set; }
        public string telefone { get; set; }
        public string tipo_preco { get; set; }
        public string uf { get; set; }
        #endregion
    }
}
