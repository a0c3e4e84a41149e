/*
 * Holds five values with no logic. It mirrors NfSaidaManifestoDocumentoCarregamento but has
 * cMunDescarga and xMunDescarga and no date.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class NfSaidaManifestoDocumentoDescarregamento
    {
        #region Atributos
        public string cMunDescarga { get; set; }
        public string cep { get; set; }
        public int nf_saida_manifesto_documento_descarregamento_id { get; set; }
        public int nf_saida_manifesto_documento_id { get; set; }
        public string xMunDescarga { get; set; }
        #endregion
    }
}
