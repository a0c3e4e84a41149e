/*
 * One product line with EAN, name, quantity and a note, used for invoice validation.
 */
namespace POJOS
{
    using Newtonsoft.Json;


    public class NFeValidacaoColetor
    {
        public string Ean { get; set; }
        public string NomeProduto { get; set; }
        public decimal Quantidade { get; set; }
        public string Observacao { get; set; }
    }
}
