/*
 * Holds a product line with quantity, price, total, CFOP and ICMS; total is stored, never
 * computed.
 */
namespace POJOS
{
    public class NfEntradaPartesBoi
    {
        public int produto_id { get; set; }
        public decimal quantidade { get; set; }
        public decimal preco { get; set; }
        public decimal total { get; set; }
        public string cfop { get; set; }
        public decimal icms_entrada { get; set; }
    }
}
