/*
 * Mutable record with no behaviour; quantidade_ponto is a plain int, so negative values are
 * accepted, and sincronizado is a string flag whose values nothing here limits.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class PessoaCartaoFidelidade
    {
        #region Atributos
        public DateTime? data_movimento { get; set; }
        public int nf_saida_id { get; set; }
        public int pessoa_cartao_fidelidade_id { get; set; }
        public int pessoa_id { get; set; }
        public int quantidade_ponto { get; set; }
        public string sincronizado { get; set; }
        public int terminal_id { get; set; }
        #endregion
    }
}
