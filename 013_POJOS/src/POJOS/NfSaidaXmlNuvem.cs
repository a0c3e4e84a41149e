/*
 * Holds an outgoing invoice's key, total and XML text; data_emissao is not nullable, so it reads
 * DateTime.MinValue until set.
 */
using System;
 

namespace POJOS
{
   public class NfSaidaXmlNuvem
    { 
        public int nf_saida_id { get; set; }
        public string chavenfe { get; set; }
        public DateTime data_emissao { get; set; }
        public decimal valor_nf { get; set; }
        public string xml_retorno { get; set; }
        public string xml_cancelamento { get; set; }
    }
}
