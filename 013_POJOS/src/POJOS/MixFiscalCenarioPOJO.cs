using System.Collections.Generic;

using Newtonsoft.Json;

namespace POJOS
{
    /// <summary>
    /// Scenario sent to the service. Only referencia carries an attribute; the other names are used
    /// as the JSON keys as written.
    /// </summary>
    public class MixFiscalCenario
    {
        /// <summary>
        /// Nome do cenário.
        /// </summary>
        public string nome { get; set; }

        /// <summary>
        /// Referência do cenário.
        /// </summary>
        [JsonProperty("ref")]
        public string referencia { get; set; }

        /// <summary>
        /// CNPJ da empresa cadastrada.
        /// </summary>
        public string cnpj_empresa { get; set; }

        /// <summary>
        /// Info origem. Equivalente ao cenário de entrada.
        /// </summary>
        public string origem { get; set; }

        /// <summary>
        /// Info saída. Equivalente ao cenário de saída.
        /// </summary>
        public string saida { get; set; }

        /// <summary>
        /// UF da entrada. Opcional.
        /// </summary>
        public string uf_entrada { get; set; }

        /// <summary>
        /// UF da saída. Opcional.
        /// </summary>
        public string uf_saida { get; set; }

        /// <summary>
        /// Cigarros, Bebidas, Combustíveis ou vazio. Opcional.
        /// </summary>
        public string outros { get; set; }

        /// <summary>
        /// Tipo da empresa de origem:
        /// Nacional: 0 
        /// Importação: 1
        /// </summary>
        public string tipo_empresa_origem { get; set; }
    }




    /// <summary>
    /// One page of scenario results: total items, page size, current page and page count.
    /// </summary>
    public class ListaCenarios
    {
        public int total { get; set; }
        public int limit { get; set; }
        public int page { get; set; }
        public int pages { get; set; }
        /// <summary>
        /// The element type has no "ref" mapping, so its referencia is filled only from a key named
        /// "referencia".
        /// </summary>
        public List<MixFiscalCenarioRetorno> docs { get; set; }
    }



    /// <summary>
    /// Body for deleting a scenario; remove0200 is optional and stays null when unset.
    /// </summary>
    public class CenarioExcluir
    {
        /// <summary>
        /// CNPJ da empresa cadastrada.
        /// </summary>
        public string cnpj_empresa { get; set; }

        /// <summary>
        /// Se o cenario de origem for importação (cenário 0218). Essa informação converte o tributo de entrada 0200. Opcional.
        /// </summary>
        public string remove0200 { get; set; }
    }

    /// <summary>
    /// Scenario as returned, with the service id. Names match keys one to one, with no attributes.
    /// </summary>
    public class MixFiscalCenarioRetorno
    {
        /// <summary>
        /// Mix Fiscal.ID
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// Nome do cenário.
        /// </summary>
        public string nome { get; set; }

        /// <summary>
        /// Referência do cenário.
        /// </summary>
        public string referencia { get; set; }
        /// <summary>
        /// CNPJ da empresa cadastrada.
        /// </summary>
        public string cnpj_empresa { get; set; }

        /// <summary>
        /// Info origem. Equivalente ao cenário de entrada.
        /// </summary>
        public string origem { get; set; }

        /// <summary>
        /// Info saída. Equivalente ao cenário de saída.
        /// </summary>
        public string saida { get; set; }

        /// <summary>
        /// UF da entrada. Opcional.
        /// </summary>
        public string uf_entrada { get; set; }

        /// <summary>
        /// UF da saída. Opcional.
        /// </summary>
        public string uf_saida { get; set; }

        /// <summary>
        /// Cigarros, Bebidas, Combustíveis ou vazio. Opcional.
        /// </summary>
        public string outros { get; set; }

        /// <summary>
        /// Tipo da empresa de origem:
        /// Nacional: 0 
        /// Importação: 1
        /// </summary>
        public string tipo_empresa_origem { get; set; }
    }
}
