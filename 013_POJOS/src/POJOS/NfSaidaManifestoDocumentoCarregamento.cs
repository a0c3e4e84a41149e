/*
 * Holds six values with no logic. nf_saida_manifesto_documento_id matches the id member of
 * NfSaidaManifestoDocumento, dhIniViagem is nullable, and the remaining members are strings or
 * ints.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class NfSaidaManifestoDocumentoCarregamento
    {
        #region Atributos
        public string cMunCarrega { get; set; }
        public string cep { get; set; }
        public DateTime? dhIniViagem { get; set; }
        public int nf_saida_manifesto_documento_carregamento_id { get; set; }
        public int nf_saida_manifesto_documento_id { get; set; }
        public string xMunCarrega { get; set; }
        #endregion
    }
}
