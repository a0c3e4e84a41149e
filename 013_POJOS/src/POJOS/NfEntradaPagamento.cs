/*
 * Holds one payment line of an incoming invoice as plain settable properties with no logic;
 * IdNfEntrada is an unchecked int.
 */
namespace POJOS
{
    public class NfEntradaPagamento
    {
        public int IdNfEntradaPagamento { get; set; }
        public int IdFormaPagamento { get; set; }
        public string FormaPagamento { get; set; }
        public decimal Valor { get; set; }
        public int IdNfEntrada { get; set; }
        public string Destino { get; set; }
    }
}
