/*
 * A slimmer row for the same kind of rate data, with PascalCase names: id, code, name, CST and
 * ICMS rate.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class AliquotaEcfRelatorio
    {
        #region Atributos
        public string CodAliquotaEcf { get; set; }
        public string Cst { get; set; }
        public decimal Icms { get; set; }
        public int IdAliquotaEcf { get; set; }
        public string NomeAliquotaEcf { get; set; }
        #endregion
    }
}
