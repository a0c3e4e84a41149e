/*
 * Plain record linking produto_id and produto_id2 with a Descricao and a decimal porcentagem;
 * porcentagem has no range check.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ProdutoPartesBoi
    {
        #region Atributos
        public string Descricao { get; set; }
        public decimal porcentagem { get; set; }
        public int produto_id { get; set; }
        public int produto_id2 { get; set; }
        public int produto_partes_boi_id { get; set; }
        #endregion
    }
}
