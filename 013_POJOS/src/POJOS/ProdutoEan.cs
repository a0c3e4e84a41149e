/*
 * Plain record pairing an ean string with produto_ean_id and produto_id; the code's format is not
 * checked.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ProdutoEan
    {
        #region Atributos
        public string descricao { get; set; }
        public string ean { get; set; }
        public int produto_ean_id { get; set; }
        public int produto_id { get; set; }
        #endregion
    }
}
