/*
 * Holds seven values with no logic. local_estoque_Id has a capital I, unlike the same-named member
 * in NfSaidaItensEstoqueAdicional, and code naming it must use that casing.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class NfSaidaItensProducao
    {
        #region Atributos
        public string consolida_estoque { get; set; }
        public int local_estoque_Id { get; set; }
        public int nf_saida_id { get; set; }
        public int nf_saida_itens_id { get; set; }
        public int nf_saida_itens_producao_id { get; set; }
        public int produto_id { get; set; }
        public decimal quantidade { get; set; }
        #endregion
    }
}
