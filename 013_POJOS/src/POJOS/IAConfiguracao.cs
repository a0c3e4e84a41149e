/*
 * Holds one AI provider setup per company: provider, base URL, default and simple model names, a
 * token limit, an active flag and nullable audit dates.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class IAConfiguracao
    {
        #region Atributos
        /// <summary>
        /// This is stored as a string, and no code here encrypts or decrypts it.
        /// </summary>
        public string api_key_encrypted { get; set; }
        public bool ativo { get; set; }
        public string base_url { get; set; }
        public DateTime? data_cadastro { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        public int empresa_id { get; set; }
        public int id { get; set; }
        public int max_tokens { get; set; }
        public string modelo_padrao { get; set; }
        public string modelo_simples { get; set; }
        public string provider { get; set; }
        #endregion
    }
}
