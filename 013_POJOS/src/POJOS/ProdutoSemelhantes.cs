/*
 * Plain record linking produto_id to produto2_id, with its own produto_semelhantes_id.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ProdutoSemelhantes
    {
        #region Atributos
        public int produto2_id { get; set; }
        public int produto_id { get; set; }
        public int produto_semelhantes_id { get; set; }
        #endregion
    }
}
