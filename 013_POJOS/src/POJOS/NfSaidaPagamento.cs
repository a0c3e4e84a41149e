/*
 * Holds one payment line of an outgoing invoice as settable properties with no logic. Troco is
 * stored as given and is not computed from valor. status_sefaz and nf_saida_id_gerada are ints
 * that read 0 until set, and string fields such as nsu and finaliza_pv start as null.
 */
namespace POJOS
{
   public class NfSaidaPagamento
    { 
        public int saida_pagamentos_id { get; set; }
        public int forma_pagamento_id { get; set; }
        public string FormaPagamento { get; set; }
        public decimal valor { get; set; }
        public int nf_saida_id { get; set; }
        public string Destino { get; set; }
        public string Cartao { get; set; }
        public decimal Troco { get; set; }
        public int caixa_turnos_id { get; set; }
        public string NaturezaOperacao { get; set; }


        public string forma_pagamento_nfe_id { get; set; }
        public string codigo_adm_mfe_sat { get; set; }
        public int bandeira_id { get; set; }
        public string nome_bandeira { get; set; }

        public string nsu { get; set; }
        public string finaliza_pv { get; set; }
        public int status_sefaz { get; set; }
        public int nf_saida_id_gerada { get; set; }
    }
}
