/*
 * Article reference of two strings, codigoBarras and nombre, both null until set.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ScanTechProdutoPromocaoDetalheCondicoesItensArtigos
    {
        #region Atributos
        public string codigoBarras { get; set; }
        public string nombre { get; set; }
        #endregion
    }
}
