/*
 * Data holder with no behaviour; every date is nullable and defaults to null, while
 * quantidade_filhos and renda_mensal default to 0 with no range check.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class PessoaInformacao
    {
        #region Atributos
        public string Origem { get; set; }
        public int cargo_id { get; set; }
        public DateTime? data_admissao { get; set; }
        public DateTime? data_demissao { get; set; }
        public DateTime? data_nascimento { get; set; }
        public DateTime? data_ultimacompra { get; set; }
        public DateTime? data_ultimavenda { get; set; }
        public string escolaridade { get; set; }
        /// <summary>
        /// foto holds raw bytes and foto_caminho a separate path string. The two can be set
        /// independently of each other, and foto is null until assigned.
        /// </summary>
        public byte[] foto { get; set; }
        public string foto_caminho { get; set; }
        public string local_trabalho { get; set; }
        public string naturalidade { get; set; }
        public string nome_conjuge { get; set; }
        public string nome_mae { get; set; }
        public string nome_pai { get; set; }
        public string observacao { get; set; }
        public int pessoa_id { get; set; }
        public int quantidade_filhos { get; set; }
        public decimal renda_mensal { get; set; }
        public string tipo_sanguineo { get; set; }
        #endregion
    }
}
