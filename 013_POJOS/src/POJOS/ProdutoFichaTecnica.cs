/*
 * Plain record linking produto_id and produto_id_2 with a decimal quantidade and a nome_produto;
 * nothing here checks that the two ids differ.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ProdutoFichaTecnica
    {
        #region Atributos
        public string nome_produto { get; set; }
        public int produto_ficha_tecnica_id { get; set; }
        public int produto_id { get; set; }
        public int produto_id_2 { get; set; }
        public decimal quantidade { get; set; }
        #endregion
    }
}
