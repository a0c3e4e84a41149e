/*
 * Holds three values with no logic: a UFPer string and two int ids that default to 0.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class NfSaidaManifestoDocumentoPercurso
    {
        #region Atributos
        public string UFPer { get; set; }
        public int nf_saida_manifesto_documento_id { get; set; }
        public int nf_saida_manifesto_documento_percurso_id { get; set; }
        #endregion
    }
}
