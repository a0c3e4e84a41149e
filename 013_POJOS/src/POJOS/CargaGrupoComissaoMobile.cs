/*
 * Pairs a seller code with a product group code for commissions.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class CargaGrupoComissaoMobile
    {
        #region Atributos
        public int codgrupo { get; set; }
        public int codvendedor { get; set; }
        #endregion
    }
}
