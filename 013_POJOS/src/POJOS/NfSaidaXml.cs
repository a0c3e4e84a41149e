/*
 * Holds seven values with no logic. Three XML members store whole documents as strings, and
 * data_emissao is non-nullable, so it reads as DateTime.MinValue until set.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class NfSaidaXml
    {
        #region Atributos
        public string chavenfe { get; set; }
        public DateTime data_emissao { get; set; }
        public int empresa_id { get; set; }
        public int nf_saida_id { get; set; }
        public string xml_cancelamento { get; set; }
        public string xml_envio { get; set; }
        public string xml_retorno { get; set; }
        #endregion
    }
}
