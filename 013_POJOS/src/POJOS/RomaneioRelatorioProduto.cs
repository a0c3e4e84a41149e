/*
 * Report row with no logic; peso and quantidade are independent decimals with no derived total,
 * and both default to 0.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class RomaneioRelatorioProduto
    {
        #region Atributos
        public string nome_localizacao { get; set; }
        public string nome_produto { get; set; }
        public string nome_unidade { get; set; }
        public decimal peso { get; set; }
        public int produto_id { get; set; }
        public decimal quantidade { get; set; }
        #endregion
    }
}
