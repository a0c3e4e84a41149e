/*
 * One product requested in a Cotacao, with its quantity and unit id; quantidade is decimal, so
 * fractions are allowed.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class CotacaoProduto
    {
        #region Atributos
        public int cotacao_id { get; set; }
        public int cotacao_produto_id { get; set; }
        public int produto_id { get; set; }
        public decimal quantidade { get; set; }
        public int unidade_medida_id { get; set; }
        #endregion
    }
}
