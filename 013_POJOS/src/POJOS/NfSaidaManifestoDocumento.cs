/*
 * Holds one header record of thirty-two members with no logic. The counts qCTe and qNFe are ints
 * and qCarga and vCarga are decimals, and none of them is derived here. Three protocol strings,
 * status_sefaz as an int and three XML strings are stored side by side. dhEmi is nullable while
 * data_ultima_alteracao is not.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class NfSaidaManifestoDocumento
    {
        #region Atributos
        public string UFFim { get; set; }
        public string UFIni { get; set; }
        public string cUnid { get; set; }
        public string chave_mdfe { get; set; }
        public DateTime data_ultima_alteracao { get; set; }
        public DateTime? dhEmi { get; set; }
        public string ean { get; set; }
        public int empresa_id { get; set; }
        /// <summary>
        /// encerrado is a string, not a bool, so any text is accepted.
        /// </summary>
        public string encerrado { get; set; }
        public string modelo { get; set; }
        public int nMDF { get; set; }
        public string ncm { get; set; }
        public int nf_saida_manifesto_documento_id { get; set; }
        public string nome_produto { get; set; }
        /// <summary>
        /// The header holds a single produto_id with its nome_produto, ean and ncm, not a list.
        /// </summary>
        public int produto_id { get; set; }
        public string protocolo_cancelamento { get; set; }
        public string protocolo_encerramento { get; set; }
        public string protocolo_sefaz { get; set; }
        public int qCTe { get; set; }
        public decimal qCarga { get; set; }
        public int qNFe { get; set; }
        public string recibo_sefaz { get; set; }
        public string serie { get; set; }
        public int status_sefaz { get; set; }
        public int tipo_carga { get; set; }
        public int tpEmit { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        public decimal vCarga { get; set; }
        public string xml_cancelamento { get; set; }
        public string xml_envio { get; set; }
        public string xml_retorno { get; set; }
        #endregion
    }
}
