/*
 * Product row for a top-ten ranking by quantity: code, description, quantity sold and price.
 */
namespace POJOS
{
    public class AppDashprodutosTop10Quantidade
    {
        public string cnpj { get; set; }
        public string codigo { get; set; }
        public string descricao { get; set; }
        public decimal quantidade { get; set; }
        public decimal preco { get; set; }
    }
}
