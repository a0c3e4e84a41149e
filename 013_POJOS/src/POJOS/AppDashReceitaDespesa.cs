/*
 * Monthly income and expense figures for one company, with year and month held as strings.
 */
namespace POJOS
{
    public class AppDashReceitaDespesa
    {
        public string cnpj { get; set; }
        public string ano { get; set; }
        public string mes { get; set; }
        /// <summary>
        /// Each amount is stored on its own; no result is computed from them here.
        /// </summary>
        public decimal vendas { get; set; }
        public decimal cmv { get; set; }
        public decimal devolucoes { get; set; }
        public decimal despesas { get; set; }
        public decimal compras { get; set; }
    }
}
