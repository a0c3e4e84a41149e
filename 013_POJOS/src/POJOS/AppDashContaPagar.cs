/*
 * One payable for a dashboard, tied to a company by CNPJ.
 */
namespace POJOS
{
    public class AppDashContaPagar
    {
        public string cnpj { get; set; }
        public string numero_doc { get; set; }
        public string fornecedor { get; set; }
        public string tipo_doc { get; set; }
        public decimal valor { get; set; }
        /// <summary>
        /// The due date is text, so sorting by it orders characters, not dates.
        /// </summary>
        public string vencimento { get; set; }
    }
}
