/*
 * Sales value and two cost figures for one company per year and month, with the periods held as
 * text.
 */
namespace POJOS
{
    public class AppDashVendasAnual
    {
        public string cnpj { get; set; }
        public string ano { get; set; }
        public string mes { get; set; }
        public decimal valor_venda { get; set; }
        public decimal custo_final { get; set; }
        public decimal custo_liquido { get; set; }
    }
}
