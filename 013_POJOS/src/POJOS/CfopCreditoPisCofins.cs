/*
 * Property bag for one Cfop row with an optional date range; it holds no logic, so nothing checks
 * that DataInicial comes before DataFinal.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class CfopCreditoPisCofins
    {
        #region Atributos
        public string Cfop { get; set; }
        public DateTime? DataFinal { get; set; }
        /// <summary>
        /// Kept as text rather than DateTime, so no parsing or format check happens here.
        /// </summary>
        public string DataHoraArquivo { get; set; }
        public DateTime? DataInicial { get; set; }
        public int IdCfopCreditoPisCofins { get; set; }
        public string Importada { get; set; }
        public string natureza_bc { get; set; }
        #endregion
    }
}
