/*
 * Per-company group total: the quantity and the value sold, both decimal.
 */
namespace POJOS
{
    public class AppDashGruposTop10
    {
        public string cnpj { get; set; }
        public string grupo { get; set; }
        public decimal quantidade { get; set; }
        public decimal valor { get; set; }
    }
}
