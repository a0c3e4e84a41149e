/*
 * Plain record of three strings, Desricao, Ean and Ncm, with no format checks.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ProdutosImportacao
    {
        #region Atributos
        public string Desricao { get; set; }
        public string Ean { get; set; }
        public string Ncm { get; set; }
        #endregion
    }
}
