/*
 * Holds four values with no logic. chCTe and cod_cidade are strings, and the two int ids default
 * to 0.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class NfSaidaManifestoDocumentoCte
    {
        #region Atributos
        public string chCTe { get; set; }
        public string cod_cidade { get; set; }
        public int nf_saida_manifesto_documento_cte_id { get; set; }
        public int nf_saida_manifesto_documento_id { get; set; }
        #endregion
    }
}
