namespace UTEIS
{
    public class UteisPreVendaOrcamento
    {
        /// <summary>Tipo do documento em processamento (ex.: "NFCe", "PreVenda", "Orcamento").</summary>
        public static string Tipo { get; set; }
    }
}
