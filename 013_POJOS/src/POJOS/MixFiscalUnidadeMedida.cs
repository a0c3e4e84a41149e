namespace POJOS
{
    /// <summary>
    /// Unit-of-measure record; ind_movimento stays a string code, not a number.
    /// </summary>
    public class MixFiscalUnidadeMedida
    {
        /// <summary>
        /// CNPJ da empresa cadastrada.
        /// </summary>
        public string cnpj_empresa { get; set; }

        /// <summary>
        /// Movimentação
        /// Ativo: 0 
        /// Importado: 1 
        /// Pré cadastro: 3
        /// </summary>
        public string ind_movimento { get; set; }

        /// <summary>
        /// Sigla da unidade de medida.
        /// </summary>
        public string unidade { get; set; }

        /// <summary>
        /// Descrição da unidade de medida.
        /// </summary>
        public string descricao { get; set; }
    }

}
