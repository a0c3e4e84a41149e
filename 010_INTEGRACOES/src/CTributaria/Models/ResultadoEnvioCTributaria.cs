namespace INTEGRACOES.CTributaria.Models
{
    /// <summary>
    /// Resultado do envio da base: Total de produtos da base e quantos foram Enviados (aceitos pela API).
    /// </summary>
    public class ResultadoEnvioCTributaria
    {
        public int Total { get; set; }
        public int Enviados { get; set; }
    }
}
