/*
 * Maps two JSON response shapes through Newtonsoft JsonProperty attributes, so each C# property
 * binds to the camelCase key named in its attribute and not to its own name. The first shape is a
 * paged list: each item carries a uuid and nested data holding one product and its supplier
 * prices, alongside page counters. The second shape is a single quote summary with per-supplier
 * status lines. Neither shape has logic; it just holds whatever the deserializer fills in.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace INTEGRACOES.RALLAVIK.DTO.CTB_V2.Response
{
    /// <summary>
    /// Top-level paged payload. Data holds the page's items, Pagination holds the paging counters,
    /// and Count is a separate top-level count.
    /// </summary>
    public class CotacaoPullResponse
    {
        /// <summary>
        /// The key "data" appears at two levels: here it is the item array, and inside each item it
        /// is the product/supplier object.
        /// </summary>
        [JsonProperty("data")]
        public List<CotacaoPullItem> Data { get; set; }

        [JsonProperty("pagination")]
        public CotacaoPullPagination Pagination { get; set; }

        [JsonProperty("count")]
        public int Count { get; set; }
    }

    public class CotacaoPullItem
    {
        [JsonProperty("uuid")]
        public string Uuid { get; set; }

        [JsonProperty("data")]
        public CotacaoPullItemData Data { get; set; }
    }

    public class CotacaoPullItemData
    {
        [JsonProperty("product")]
        public CotacaoPullProduct Product { get; set; }

        /// <summary>
        /// The key is singular but maps to a JSON array, so each product can carry several supplier
        /// quotes.
        /// </summary>
        [JsonProperty("supplier")]
        public List<CotacaoPullSupplier> Supplier { get; set; }
    }

    public class CotacaoPullProduct
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("amount")]
        public decimal Amount { get; set; }
    }

    public class CotacaoPullSupplier
    {
        [JsonProperty("cnpj")]
        public string Cnpj { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        /// <summary>
        /// Decimal keeps prices exact, for example 12.35 stays 12.35 instead of a nearby binary
        /// approximation.
        /// </summary>
        [JsonProperty("unitPrice")]
        public decimal UnitPrice { get; set; }

        /// <summary>
        /// Newtonsoft parses the timestamp text into a DateTime; a missing or null value would fail
        /// to fit this non-nullable type.
        /// </summary>
        [JsonProperty("updatedAt")]
        public DateTime UpdatedAt { get; set; }
    }

    /// <summary>
    /// Paging counters. A caller can keep requesting the next Page while HasNext is true, and
    /// TotalPages times Limit is at least TotalItems.
    /// </summary>
    public class CotacaoPullPagination
    {
        [JsonProperty("page")]
        public int Page { get; set; }

        [JsonProperty("limit")]
        public int Limit { get; set; }

        [JsonProperty("totalPages")]
        public int TotalPages { get; set; }

        [JsonProperty("totalItems")]
        public int TotalItems { get; set; }

        [JsonProperty("hasNext")]
        public bool HasNext { get; set; }

        [JsonProperty("hasPrev")]
        public bool HasPrev { get; set; }
    }




    /// <summary>
    /// Progress view of one quote: a QuoteResumo summary plus one SupplierResumo line per supplier,
    /// each with its own status text.
    /// </summary>
    public class CotacaoAndamentoResponse
    {
        [JsonProperty("quote")]
        public QuoteResumo Quote { get; set; }

        [JsonProperty("suppliers")]
        public List<SupplierResumo> Suppliers { get; set; }
    }

    public class QuoteResumo
    {
        [JsonProperty("uuid")]
        public string Uuid { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("cnpj")]
        public string Cnpj { get; set; }

        /// <summary>
        /// CreatedAt and UpdatedAt are non-nullable DateTime, so the JSON must supply parseable
        /// values for both.
        /// </summary>
        [JsonProperty("createdAt")]
        public DateTime CreatedAt { get; set; }

        [JsonProperty("updatedAt")]
        public DateTime UpdatedAt { get; set; }
    }

    public class SupplierResumo
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("cnpj")]
        public string Cnpj { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("updatedAt")]
        public DateTime UpdatedAt { get; set; }
    }
}
