/*
 * Condition entry pairing a list of articulos with cantidad as a string; articulos starts null,
 * not empty.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ScanTechProdutoPromocaoDetalheCondicoesItens
    {
        #region Atributos
        public List<ScanTechProdutoPromocaoDetalheCondicoesItensArtigos> articulos { get; set; }
        public string cantidad { get; set; }
        #endregion
    }
}
