/*
 * Transaction record with no behaviour. Amounts come in three decimals, Valor, ValorTransacao and
 * DescontoCartao, with nothing deriving one from another, and DataTransacao and HoraTransacao are
 * a nullable DateTime and a nullable TimeSpan that must be added for a full moment. Nsu, NsuHost
 * and the Cod fields are strings, so leading zeros survive, while NumCupom is an int.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class TransacaoTef
    {
        #region Atributos
        public string CodAutorizacao { get; set; }
        public string CodBandeira { get; set; }
        public string CodModalidade { get; set; }
        public string CodRede { get; set; }
        public string ComprovanteCliente { get; set; }
        public string ComprovanteEstabelecimento { get; set; }
        public DateTime? DataTransacao { get; set; }
        public decimal DescontoCartao { get; set; }
        public TimeSpan? HoraTransacao { get; set; }
        public int IdFormaPagamento { get; set; }
        public int IdTerminal { get; set; }
        public int IdTransacaoTef { get; set; }
        public string NomeRede { get; set; }
        public string Nsu { get; set; }
        public string NsuHost { get; set; }
        public int NumCupom { get; set; }
        public string StatusTransacao { get; set; }
        public string TipoModalidade { get; set; }
        public decimal Valor { get; set; }
        public decimal ValorTransacao { get; set; }
        public int empresa_id { get; set; }
        public int nf_saida_id { get; set; }
        #endregion
    }
}
