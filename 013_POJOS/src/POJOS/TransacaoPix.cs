/*
 * Transaction record with no logic; status, status_transacao_local and sincronizado are strings,
 * so states are compared as text, and data_aprovacao stays null until set, apart from
 * data_cadastro. transacao_uuid is a string, not a Guid, so no format is enforced.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class TransacaoPix
    {
        #region Atributos
        public DateTime? data_aprovacao { get; set; }
        public DateTime? data_cadastro { get; set; }
        public int empresa_id { get; set; }
        public string integradora { get; set; }
        public int nf_saida_id { get; set; }
        public string sincronizado { get; set; }
        public string status { get; set; }
        public string status_transacao_local { get; set; }
        public int terminal_id { get; set; }
        public int transacao_pix_id { get; set; }
        public string transacao_uuid { get; set; }
        public decimal valor { get; set; }
        #endregion
    }
}
