/*
 * Result row of an ABC curve report for one product, with sales and cost totals, stock, its
 * percentual share, an acumulado value and its faixa.
 */
namespace POJOS
{
    public class CurvaABC
    {
        public int produto_id { get; set; }
        public string ean { get; set; }
        public string nome { get; set; }
        public decimal quantidade { get; set; }
        public string unidade { get; set; }
        public decimal total_venda { get; set; }
        public decimal estoque_atual { get; set; }
        public decimal percentual { get; set; }
        public decimal total_custo { get; set; }
        public decimal acumulado { get; set; }
        public string faixa { get; set; }
    }
}
