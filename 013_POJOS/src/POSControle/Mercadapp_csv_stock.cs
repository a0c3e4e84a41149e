using System.Linq;
using POJOS;

namespace POSControle
{
    // Based in "POST send csv stock" from Mercadapp PDV API.
    // (...) It is sent as a *.CSV file, with its columns separated by ";".
    // - product_code (required)
    // - ean_principal (required)
    // - quantidade (required)
    // 
    // external_reference_code (not required, but optionally sent in CSV).
    // "campos personalizados" (on their system): numeric field, sent with
    // column name 'custom_field_1' to 'custom_field_5' on the CSV header,
    // not required, and optinally sent in the CSV file.
    public class Mercadapp_csv_stock : ProdutoEstoque
    {
        /// <summary>
        /// Adds the required ean_principal CSV column to the ProdutoEstoque fields.
        /// </summary>
        public string ean_principal { get; set; }
    }
}
