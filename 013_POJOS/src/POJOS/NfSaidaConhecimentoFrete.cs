/*
 * Holds one record of forty members with no logic. It groups tax rates and amounts, parties by int
 * id, status and protocol values, and three XML documents stored as whole strings. The short names
 * nCT, tpCTe, tpEmis, tpServ, vCarga, vRec and vTPrest sit beside snake_case members.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class NfSaidaConhecimentoFrete
    {
        #region Atributos
        public decimal aliquota_cofins { get; set; }
        public decimal aliquota_icms { get; set; }
        public decimal aliquota_pis { get; set; }
        public string cfop { get; set; }
        public string chave_cte { get; set; }
        public string cif { get; set; }
        public string cst { get; set; }
        public DateTime? data_emissao { get; set; }
        /// <summary>
        /// data_ultima_alteracao is non-nullable, unlike data_emissao, so it reads as
        /// DateTime.MinValue until set.
        /// </summary>
        public DateTime data_ultima_alteracao { get; set; }
        public int destinatario_id { get; set; }
        public int empresa_id { get; set; }
        public string modelo { get; set; }
        public int nCT { get; set; }
        public int natureza_operacao_id { get; set; }
        public int nf_saida_conhecimento_frete_id { get; set; }
        public string nome_remetente { get; set; }
        public string observacao { get; set; }
        public int pessoa_coleta_id { get; set; }
        public string proPred { get; set; }
        public string protocolo_cancelamento { get; set; }
        public string protocolo_sefaz { get; set; }
        public string recibo_sefaz { get; set; }
        public int remetente_id { get; set; }
        /// <summary>
        /// retira is an int while cif is a string, so the two use different representations.
        /// </summary>
        public int retira { get; set; }
        public string serie { get; set; }
        /// <summary>
        /// status_sefaz is an int while protocolo_sefaz and recibo_sefaz are strings: unset ints
        /// read as 0 and unset strings as null.
        /// </summary>
        public int status_sefaz { get; set; }
        public int tpCTe { get; set; }
        public int tpEmis { get; set; }
        public int tpServ { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        public decimal vCarga { get; set; }
        public decimal vRec { get; set; }
        public decimal vTPrest { get; set; }
        /// <summary>
        /// valor_cofins, valor_icms and valor_pis are stored, not computed from the aliquota
        /// members and vTPrest.
        /// </summary>
        public decimal valor_cofins { get; set; }
        public decimal valor_icms { get; set; }
        public decimal valor_pis { get; set; }
        public string xml_cancelamento { get; set; }
        public string xml_envio { get; set; }
        public string xml_retorno { get; set; }
        #endregion
    }
}
