/*
 * Wraps a single uf string, with no other data or logic.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Estado
    {
        #region Atributos
        public string uf { get; set; }
        #endregion
    }
}
