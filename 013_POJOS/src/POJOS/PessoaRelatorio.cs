/*
 * Flat record of text fields (endereco, telefone, cargo, cidade and the rest) plus a saldo
 * decimal. It holds no reference to Pessoa, so a change to one never reaches the other.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class PessoaRelatorio
    {
        #region Atributos
        public string bairro { get; set; }
        public string cargo { get; set; }
        public string cidade { get; set; }
        public string cpf { get; set; }
        public DateTime? data_admissao { get; set; }
        public DateTime? data_demissao { get; set; }
        public string endereco { get; set; }
        public string nome_pessoa { get; set; }
        public int pessoa_id { get; set; }
        public string rg { get; set; }
        public decimal saldo { get; set; }
        public string telefone { get; set; }
        #endregion
    }
}
