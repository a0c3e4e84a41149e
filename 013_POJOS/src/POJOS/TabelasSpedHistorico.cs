/*
 * History row of auto-properties. Pis and Cofins each have a Percentual and a Quantidade rate, all
 * decimals defaulting to 0. DataInicial and DataFinal are nullable, so either bound can be left
 * null, and Importada is a string, not a bool.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class TabelasSpedHistorico
    {
        #region Atributos
        public decimal AliquotaCofinsPercentual { get; set; }
        public decimal AliquotaCofinsQuantidade { get; set; }
        public decimal AliquotaPisPercentual { get; set; }
        public decimal AliquotaPisQuantidade { get; set; }
        public string CodigoNaturezaReceita { get; set; }
        public DateTime? DataFinal { get; set; }
        public DateTime? DataInicial { get; set; }
        public int IdTabelaSpedHistorico { get; set; }
        public int IdTipoSped { get; set; }
        public string Importada { get; set; }
        public string NCM { get; set; }
        public string NcmExcecao { get; set; }
        public string NomeNaturezaReceita { get; set; }
        public string Unidade { get; set; }
        #endregion
    }
}
