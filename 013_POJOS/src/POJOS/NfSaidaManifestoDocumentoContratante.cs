/*
 * Holds four values with no logic: three int ids that default to 0, and cpf_cnpj as a string whose
 * format is not checked.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class NfSaidaManifestoDocumentoContratante
    {
        #region Atributos
        public int contratante_id { get; set; }
        public string cpf_cnpj { get; set; }
        public int nf_saida_manifesto_documento_contratante_id { get; set; }
        public int nf_saida_manifesto_documento_id { get; set; }
        #endregion
    }
}
