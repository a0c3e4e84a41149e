/*
 * Holds eight values with no logic. consolida_estoque is a string rather than a bool, and the five
 * int ids, including local_estoque_id, default to 0 when unset.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class NfSaidaItensEstoqueAdicional
    {
        #region Atributos
        public string cfop { get; set; }
        public string consolida_estoque { get; set; }
        public int local_estoque_id { get; set; }
        public int nf_saida_id { get; set; }
        public int nf_saida_itens_estoque_adicional_id { get; set; }
        public int nf_saida_itens_id { get; set; }
        public int produto_id { get; set; }
        public decimal quantidade { get; set; }
        #endregion
    }
}
