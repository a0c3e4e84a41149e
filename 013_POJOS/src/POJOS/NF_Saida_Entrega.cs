/*
 * Holds one record of fourteen members with no logic. valor_entrega and valor_nf are nullable
 * decimals, so an absent amount is null rather than 0, and data_saida is nullable too. numero, cep
 * and codcidade are strings, so leading zeros are kept.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class NF_Saida_Entrega
    {
        #region Atributos
        public string bairro { get; set; }
        public string cep { get; set; }
        public string codcidade { get; set; }
        public string complemento { get; set; }
        public DateTime? data_saida { get; set; }
        public string endereco { get; set; }
        public int nf_saida_entrega_id { get; set; }
        public int nf_saida_id { get; set; }
        public string nome_cliente { get; set; }
        public string numero { get; set; }
        public string referencia { get; set; }
        public string telefone { get; set; }
        public decimal? valor_entrega { get; set; }
        public decimal? valor_nf { get; set; }
        #endregion
    }
}
