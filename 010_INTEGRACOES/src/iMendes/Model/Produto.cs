namespace INTEGRACOES.iMendes.Model
{
    /// <summary>
    /// Produto enviado ao iMendes: código (EAN ou CNPJ no cabeçalho), descrição e tipo do código.
    /// </summary>
    public class Produto
    {
        public string Codigo { get; set; }
        public string Descricao { get; set; }
        public int TipoCodigo { get; set; }
        public string Refeicao { get; set; }
        public string CodigoImendes { get; set; }
    }
}
