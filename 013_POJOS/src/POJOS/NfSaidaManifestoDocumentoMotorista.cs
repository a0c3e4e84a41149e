/*
 * Holds five values with no logic. motorista_id and the two other int ids default to 0, while cpf
 * and nome are unchecked strings.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class NfSaidaManifestoDocumentoMotorista
    {
        #region Atributos
        public string cpf { get; set; }
        public int motorista_id { get; set; }
        public int nf_saida_manifesto_documento_id { get; set; }
        public int nf_saida_manifesto_documento_motorista_id { get; set; }
        public string nome { get; set; }
        #endregion
    }
}
