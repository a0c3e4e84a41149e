/*
 * Stock reconciliation row for one product: opening, inbound, outbound and closing quantities and
 * values, the final average cost and a difference figure.
 */
namespace POJOS
{
    public class ConferenciaEstoqueValor
    {
        public int IdProduto { get; set; }
        public string EanPrincipal { get; set; }
        public string Referencia { get; set; }
        public string Descricao { get; set; }
        public string UnidadeMedida { get; set; }
        public string ncm { get; set; }
        public string Aliquota { get; set; }
        public decimal EstoqueInicialQtd { get; set; }
        public decimal EstoqueInicialValor { get; set; }
        public decimal EntradasQtd { get; set; }
        public decimal EntradasValor { get; set; }
        public decimal SaidasQtd { get; set; }
        public decimal SaidasValor { get; set; }
        public decimal EstoqueFinalQtd { get; set; }
        public decimal EstoqueFinalValor { get; set; }
        public decimal CustoMedioFinal { get; set; }
        /// <summary>
        /// Diferenca is set by whoever fills the row; this class does not derive it from the other
        /// totals.
        /// </summary>
        public decimal Diferenca { get; set; }
    }
}
