/*
 * Monthly stock movement row per company and stock location, with purchase and sale quantities and
 * month-end stock.
 */
namespace POJOS
{
    public class MovimentaEstoqueLojas
    {
        public int Ano { get; set; }
        public string Mes { get; set; }
        /// <summary>
        /// A generic quantidade with tipo sits beside separate sale and purchase quantities, so one
        /// row can carry either shape.
        /// </summary>
        public decimal quantidade { get; set; }
        public string tipo { get; set; } // Compras / Vendas
        public decimal quantidadeVenda { get; set; }
        public decimal quantidadeCompra { get; set; }
        public decimal estoque_mes { get; set; } // Estoque Produto Mes ou Estoque Empresa Mês
        public int empresa_id { get; set; }
        public int local_estoque_id { get; set; }
        public string nome_empresa { get; set; }
        public string nome_local_estoque { get; set; }
    }
}
