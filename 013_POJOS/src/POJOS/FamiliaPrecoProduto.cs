/*
 * Links a product to a price family by their int ids, alongside PascalCase EanPrincipal and
 * NomeProduto values that nothing here fills.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class FamiliaPrecoProduto
    {
        #region Atributos
        public string EanPrincipal { get; set; }
        public string NomeProduto { get; set; }
        public int familia_preco_id { get; set; }
        public int familia_preco_produto_id { get; set; }
        public int produto_id { get; set; }
        #endregion
    }
}
