/*
 * Phone book entry: a name, an e-mail and four contact numbers.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class AgendaTelefonica
    {
        #region Atributos
        public int agenda_telefonica_id { get; set; }
        public string email { get; set; }
        public string nome_agenda_telefonica { get; set; }
        /// <summary>
        /// All numbers are free text with no format checks, so any separators or blanks are kept as
        /// given.
        /// </summary>
        public string telefone_celular { get; set; }
        public string telefone_comercial { get; set; }
        public string telefone_residencial { get; set; }
        public string whatsapp { get; set; }
        #endregion
    }
}
