/*
 * Property bag of document fields keyed by pessoa_id. cpfCnpj and the other numbers are strings
 * with no format check, so punctuation and leading zeros are kept as given.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class PessoaDocumento
    {
        #region Atributos
        public string cnh { get; set; }
        public string cpfCnpj { get; set; }
        public string ctps { get; set; }
        /// <summary>
        /// Nullable, so a missing date stays null instead of DateTime.MinValue.
        /// </summary>
        public DateTime? data_emissao_rg { get; set; }
        public string ie { get; set; }
        public string im { get; set; }
        public string orgao_emissor_rg { get; set; }
        public int pessoa_id { get; set; }
        public string pis { get; set; }
        public string rg { get; set; }
        public string titulo_eleitor { get; set; }
        public string titulo_secao { get; set; }
        public string titulo_zona { get; set; }
        #endregion
    }
}
