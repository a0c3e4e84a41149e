/*
 * Property bag of contact strings keyed by pessoa_id. No field is validated or normalised, so an
 * email or phone holds whatever text was assigned, and an unset one is null.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class PessoaContato
    {
        #region Atributos
        public string email { get; set; }
        public string facebook { get; set; }
        public string linkedin { get; set; }
        public string nome_contato { get; set; }
        public int pessoa_id { get; set; }
        public string site { get; set; }
        public string skype { get; set; }
        public string telefone_celular { get; set; }
        public string telefone_comercial { get; set; }
        public string telefone_residencial { get; set; }
        public string whatsapp { get; set; }
        #endregion
    }
}
