/*
 * Row per produto_id with no logic; percentual_desconto and quantidade_maxima are unchecked
 * decimals, so values below 0 or above 100 are accepted.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ProdutoCartaoDesconto
    {
        #region Atributos
        public string nome_produto { get; set; }
        public decimal percentual_desconto { get; set; }
        public int produto_cartao_desconto_id { get; set; }
        public int produto_id { get; set; }
        public decimal quantidade_maxima { get; set; }
        #endregion
    }
}
