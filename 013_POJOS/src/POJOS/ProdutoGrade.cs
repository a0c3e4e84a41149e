/*
 * Plain record attaching IdCor, NomeCor and Tamanho to IdProduto; NomeCor is not looked up from
 * IdCor here.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class ProdutoGrade
    {
        #region Atributos
        public int IdCor { get; set; }
        public int IdProduto { get; set; }
        public int IdProdutoGrade { get; set; }
        public string NomeCor { get; set; }
        public string Tamanho { get; set; }
        #endregion
    }
}
