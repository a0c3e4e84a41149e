/*
 * Daily sales total for one company; the date is a string.
 */
namespace POJOS
{
    public class AppDashVendasDia
    {
        public string cnpj { get; set; }
        public string data { get; set; }
        public decimal valor { get; set; }
    }
}
