namespace POJOS
{
    /// <summary>
    /// Classe que representa um POJO MovimentacaoEstoqueProduto
    /// </summary>
    public class MovimentacaoEstoqueProduto
    {
        /// <summary>
        /// Propriedade que representa Produto
        /// </summary>
        public int produto_id { get; set; }

        /// <summary>
        /// Propriedade que representa Ean
        /// </summary>
        public string Ean { get; set; }

        /// <summary>
        /// Propriedade que representa Unidade
        /// </summary>
        public string SiglaSaida { get; set; }

        /// <summary>
        /// Propriedade que representa EstoqueInicial
        /// </summary>
        public decimal EstoqueInicial { get; set; }

        /// <summary>
        /// Propriedade que representa Entradas
        /// </summary>
        public decimal Entradas { get; set; }

        /// <summary>
        /// Propriedade que representa Compras
        /// </summary>
        public decimal Compras { get; set; }

        /// <summary>
        /// Propriedade que representa Saidas
        /// </summary>
        public decimal Saidas { get; set; }

        /// <summary>
        /// Propriedade que representa Vendas
        /// </summary>
        public decimal Vendas { get; set; }

        /// <summary>
        /// Propriedade que representa Estorno
        /// </summary>
        public decimal Devol_Vendas { get; set; }

        /// <summary>
        /// Propriedade que representa EstoqueFinal
        /// </summary>
        public decimal EstoqueFinal { get; set; }

        /// <summary>
        /// Company and name fields of the stock movement; neither has a description comment.
        /// </summary>
        public int empresa_id { get; set; }

        public string nome_produto {get;set;}
    }
}
