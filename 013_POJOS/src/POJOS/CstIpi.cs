/*
 * Ipi Cst entry whose code is an int, so any leading zeros are lost, unlike the string cod_cst in
 * Cst.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class CstIpi
    {
        #region Atributos
        public int cod_cst_ipi { get; set; }
        public string nome_ipi { get; set; }
        public string tipo { get; set; }
        #endregion
    }
}
