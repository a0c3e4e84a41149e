/*
 * Plain link record joining produto_id to tabela_preco_id, with its own produto_tabela_preco_id.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ProdutoTabelaPreco
    {
        #region Atributos
        public int produto_id { get; set; }
        public int produto_tabela_preco_id { get; set; }
        public int tabela_preco_id { get; set; }
        #endregion
    }
}
