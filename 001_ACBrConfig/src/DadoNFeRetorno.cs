namespace ACBrConfig
{
    /// <summary>Retorno da consulta de uma NF-e na SEFAZ.</summary>
    public class DadoNFeRetorno
    {
        public string cStat { get; set; }
        public string Motivo { get; set; }
        public string protocolo { get; set; }
        public string xml { get; set; }
    }
}
