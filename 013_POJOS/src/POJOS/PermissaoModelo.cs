/*
 * Mutable record of five public properties with no behaviour; IdPermissaoModelo defaults to 0 and
 * the string fields to null.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class PermissaoModelo
    {
        #region Atributos
        public int IdPermissaoModelo { get; set; }
        public string Modulo { get; set; }
        public string Nome { get; set; }
        public string NomeForm { get; set; }
        public string menu { get; set; }
        #endregion
    }
}
