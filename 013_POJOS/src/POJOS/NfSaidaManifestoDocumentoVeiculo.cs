/*
 * Holds four int values with no logic. tipo_veiculo is an int, so its allowed codes are not
 * enforced here.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class NfSaidaManifestoDocumentoVeiculo
    {
        #region Atributos
        public int nf_saida_manifesto_documento_id { get; set; }
        public int nf_saida_manifesto_documento_veiculo_id { get; set; }
        public int tipo_veiculo { get; set; }
        public int veiculo_id { get; set; }
        #endregion
    }
}
