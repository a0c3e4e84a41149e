/*
 * Data holder with no logic. Nothing prevents one pessoa_id from appearing in many instances, each
 * with its own pessoa_representante_id, and the contact strings are unchecked.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class PessoaRepresentante
    {
        #region Atributos
        public string email_representante { get; set; }
        public string nome_representante { get; set; }
        public int pessoa_id { get; set; }
        public int pessoa_representante_id { get; set; }
        public string telefone_representante { get; set; }
        #endregion
    }
}
