/*
 * Holds the carrier and packaging data of an outgoing invoice. qvol is a decimal, vol is an int,
 * and the two weights are separate decimals; no check requires peso_bruto to be at least
 * peso_liquido.
 */
namespace POJOS
{
  public  class NfSaidaTransportador
    { 
        public int nf_saida_transportador_id { get; set; }
        public int nf_saida_id { get; set; }
        public int transportador_id { get; set; }
        public decimal peso_liquido { get; set; }
        public decimal peso_bruto { get; set; }
        public decimal qvol { get; set; }
        public int vol { get; set; }
        public string placa { get; set; }
        public string uf_placa { get; set; }
        public string esp { get; set; }
        public string marca { get; set;  }
        public string Transportador { get; set; }
    }
}
