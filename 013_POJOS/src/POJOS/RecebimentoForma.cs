/*
 * Data holder for one recebimento_forma row together with its joined payment-method name and
 * Destino.
 */
namespace POJOS
{
    public class RecebimentoForma
    {
        public int IdRecebimentoForma { get; set; }
        public decimal  Valor { get; set; }
        public int IdFormaPagamento { get; set; }
        public int IdPagamento { get; set; }
        public string FormaPagamento { get; set; }
        public string Destino { get; set; }

    }
}
