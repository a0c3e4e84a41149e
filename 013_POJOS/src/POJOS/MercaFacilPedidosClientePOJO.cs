/*
 * Carries a customer order with its delivery address and payment data, plus a small reply type
 * with an id, a status code and a text. The address type maps its PascalCase properties to
 * lowercase JSON keys through Newtonsoft attributes. The order type has no such attributes, so it
 * serializes its property names as they stand.
 */
namespace POJOS
{
    using Newtonsoft.Json;

    public class MercaFacilPedidoCliente
    {
        public int IdPedido { get; set; }
        public string cpf { get; set; }
        public string nome_cliente { get; set; }
        public EnderecoEntregaPOJO EnderecoEntrega { get; set; }
        public string IdentificadorNf { get; set; }
        public string NomeRecebedor { get; set; }
        public string TipoEntrega { get; set; }
        public string TipoPagamento { get; set; }
        public string MetodoPagamento { get; set; }
        public string FormaPagamento { get; set;}
        /// <summary>
        /// Troco is nullable, so an absent change amount stays null instead of reading as zero.
        /// </summary>
        public decimal? Troco { get; set; }
        public decimal ValorCupom { get; set; }
        public decimal ValorFrete { get; set; }
        public decimal ValorItens { get; set; }
        public decimal ValorTaxa { get; set; }
        public decimal ValorTotalFinal { get; set; }
        public string ObsCliente { get; set; }
        public string Telefone { get; set; }
    }

    public class EnderecoEntregaPOJO
    {
        /// <summary>
        /// The JsonProperty names fix the JSON keys, so renaming a C# property here leaves the wire
        /// format unchanged.
        /// </summary>
        [JsonProperty("cidade")]
        public string Cidade { get; set; }

        [JsonProperty("cep")]
        public string Cep { get; set; }

        [JsonProperty("bairro")]
        public string Bairro { get; set; }

        [JsonProperty("rua")]
        public string Rua { get; set; }

        [JsonProperty("numero")]
        public string Numero { get; set; }

        [JsonProperty("complemento")]
        public string Complemento { get; set; }

        [JsonProperty("ponto_referencia")]
        public string PontoReferencia { get; set; }
    }

    public class Resposta
    {
        public string id { get; set; }
        public int StatusCod { get; set; }
        public string Texto { get; set; }
    }

}
