/*
 * Mutable record with no logic; valor is a signed decimal, so nothing here stops negative amounts,
 * and nf_saida_id and pagamento_id default to 0 when unset.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Pessoa_ValeCredito
    {
        #region Atributos
        public DateTime? data_cadastro { get; set; }
        public DateTime? data_movimento { get; set; }
        public int empresa_id { get; set; }
        public int nf_saida_id { get; set; }
        public string observacao { get; set; }
        public int pagamento_id { get; set; }
        public int pessoa_id { get; set; }
        public int pessoa_vale_credito_id { get; set; }
        public string sincronizado { get; set; }
        public int terminal_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        public decimal valor { get; set; }
        #endregion
    }
}
