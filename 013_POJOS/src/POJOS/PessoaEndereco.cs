/*
 * Mutable address record with no logic. Cidade, Estado and nome_pais are text kept beside the
 * numeric codigo_pais and the codibge string, and nothing keeps them consistent.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class PessoaEndereco
    {
        #region Atributos
        public string Cidade { get; set; }
        public string Estado { get; set; }
        public string bairro { get; set; }
        /// <summary>
        /// A string, so leading zeros are kept and no format is enforced.
        /// </summary>
        public string cep { get; set; }
        public string codibge { get; set; }
        public int codigo_pais { get; set; }
        public string complemento { get; set; }
        public string logradouro { get; set; }
        public string nome_pais { get; set; }
        public string numero { get; set; }
        public int pessoa_id { get; set; }
        public string referencia { get; set; }
        #endregion
    }
}
