/*
 * Plain row of Descricao, UnidadeMedida and a decimal MargemMinima, with no logic.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class RelProdutoUnidade
    {
        #region Atributos
        public string Descricao { get; set; }
        public decimal MargemMinima { get; set; }
        public string UnidadeMedida { get; set; }
        #endregion
    }
}
