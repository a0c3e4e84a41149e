/*
 * The same kind of product row, carrying price and total value instead of quantity.
 */
namespace POJOS
{
    public class AppDashprodutosTop10Valor
    {
        public string cnpj { get; set; }
        public string codigo { get; set; }
        public string descricao { get; set; }
        public decimal preco { get; set; }
        public decimal valor { get; set; }
    }
}
