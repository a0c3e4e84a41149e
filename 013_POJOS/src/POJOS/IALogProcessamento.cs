/*
 * Logs one AI pass over an incoming invoice. It holds the invoice key, issuer CNPJ and name,
 * number, series, value, nullable start and end dates, status, error text, mean confidence and
 * cost in USD.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class IALogProcessamento
    {
        #region Atributos
        public string chave_nfe { get; set; }
        public string cnpj_emitente { get; set; }
        public decimal confianca_media { get; set; }
        public decimal custo_ia_usd { get; set; }
        public DateTime? data_finalizacao { get; set; }
        public DateTime? data_processamento { get; set; }
        public int empresa_id { get; set; }
        public string erro_mensagem { get; set; }
        public int fornecedor_id { get; set; }
        public int id { get; set; }
        /// <summary>
        /// The three item counters and total_itens are separate ints. Nothing here checks that they
        /// add up, for example 10 = 6 + 3 + 1.
        /// </summary>
        public int itens_associados_auto { get; set; }
        public int itens_associados_ia { get; set; }
        public int itens_sem_associacao { get; set; }
        public int nf_entrada_id { get; set; }
        public int numero_nota { get; set; }
        public string razao_social_emitente { get; set; }
        public string serie { get; set; }
        public string status { get; set; }
        public int total_itens { get; set; }
        public decimal valor_nf { get; set; }
        #endregion
    }
}
