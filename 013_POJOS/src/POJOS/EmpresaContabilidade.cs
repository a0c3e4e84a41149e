/*
 * Plain data holder for an accounting-office record linked to a company through empresa_id,
 * exposed as public auto-properties with no logic. Every field except the two ids is a string, so
 * CEP, CNPJ, CPF, IBGE code and phone values keep whatever formatting the caller stores.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class EmpresaContabilidade
    {
        #region Atributos
        public string bairro_empresa_contabilidade { get; set; }
        public string cep_empresa_contabilidade { get; set; }
        public string cidade { get; set; }
        public string cnpj_empresa_contabilidade { get; set; }
        public string codibge_empresa_contabilidade { get; set; }
        public string complemento_empresa_contabilidade { get; set; }
        public string cpf_empresa_contabilidade { get; set; }
        public string crc_empresa_contabilidade { get; set; }
        public string email_empresa_contabilidade { get; set; }
        /// <summary>
        /// An unset id reads as 0, since int cannot be null.
        /// </summary>
        public int empresa_contabilidade_id { get; set; }
        public int empresa_id { get; set; }
        public string estado { get; set; }
        public string logradouro_empresa_contabilidade { get; set; }
        public string nome_contador { get; set; }
        public string numero_empresa_contabilidade { get; set; }
        public string referencia_empresa_contabilidade { get; set; }
        public string telefone_empresa_contabilidade { get; set; }
        #endregion
    }
}
