/*
 * Company record combining registration data, address, tax profile indicators, numbering for NFe,
 * CTe and MDFe documents, tokens, a logo and audit fields.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Empresa
    {
        #region Atributos
        /// <summary>
        /// The upper-case NFE_ and DANFE_ settings are all strings, so even NFE_TIMEOUT is text and
        /// is not parsed here.
        /// </summary>
        public string DANFE_IMPRIMIRDUPLICATAS { get; set; }
        public decimal EstoqueLoja { get; set; }
        public string IdToken { get; set; }
        public string NFE_AMBIENTE { get; set; }
        public string NFE_NOMECERTIFICADO { get; set; }
        public string NFE_TIMEOUT { get; set; }
        public string NFE_VERSAOMANUAL { get; set; }
        /// <summary>
        /// NumeroInicial and Serie form one numbering pair, while numero_inicial_cte with serie_cte
        /// and numero_inicial_mdfe with serie_mdfe hold the others; each number is an int with no
        /// range check.
        /// </summary>
        public int NumeroInicial { get; set; }
        public string Serie { get; set; }
        public string Token { get; set; }
        public string bairro { get; set; }
        public string bloquear_venda_nfce { get; set; }
        public string cep { get; set; }
        public string cidade { get; set; }
        public string cnae { get; set; }
        public string cnpj { get; set; }
        /// <summary>
        /// Three fixed cnpj_autorizado slots rather than a list, so a fourth would need a new
        /// property.
        /// </summary>
        public string cnpj_autorizado1 { get; set; }
        public string cnpj_autorizado2 { get; set; }
        public string cnpj_autorizado3 { get; set; }
        public string cnpj_matriz { get; set; }
        public string codibge { get; set; }
        public string complemento { get; set; }
        public DateTime? data_cadastro { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        public string email { get; set; }
        public int empresa_id { get; set; }
        public string estado { get; set; }
        public string ie { get; set; }
        public string ie_substituto { get; set; }
        public string im { get; set; }
        public string inativa { get; set; }
        public int ind_ativ { get; set; }
        public int ind_ativ_pis_cofins { get; set; }
        public string ind_nat_pj_pis_cofins { get; set; }
        public int ind_perfil { get; set; }
        /// <summary>
        /// Logo held as a byte array; it is null until set.
        /// </summary>
        public byte[] logo { get; set; }
        public string logradouro { get; set; }
        public string nome_empresa { get; set; }
        public string numero { get; set; }
        public int numero_inicial_cte { get; set; }
        public int numero_inicial_mdfe { get; set; }
        public string razao_social { get; set; }
        public string referencia { get; set; }
        public string serie_cte { get; set; }
        public string serie_mdfe { get; set; }
        public string suframa { get; set; }
        public string telefone { get; set; }
        /// <summary>
        /// tpAmb_mdfe is an int while NFE_AMBIENTE is a string, so the two environment settings are
        /// stored differently.
        /// </summary>
        public int tpAmb_mdfe { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        public string website { get; set; }
        #endregion
    }
}
