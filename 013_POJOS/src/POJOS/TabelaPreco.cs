/*
 * Record of tabela_preco_id, nome and a decimal percentual with no range check.
 */
namespace POJOS
{
    public class TabelaPreco
    {
        #region Atributos
        public int tabela_preco_id { get; set; }
        public string nome { get; set; }
        public decimal percentual { get; set; }
        #endregion
    }
}
