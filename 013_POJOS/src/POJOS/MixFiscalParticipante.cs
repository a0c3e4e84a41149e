namespace POJOS
{
    /// <summary>
    /// Partner (supplier or customer) record. Codes are strings so that values such as "0" or "2"
    /// keep their exact text.
    /// </summary>
    public class MixFiscalParticipante
    {
        /// <summary>
        /// CNPJ da empresa cadastrada.
        /// </summary>
        public string cnpj_empresa { get; set; }

        /// <summary>
        /// Código do participante.
        /// </summary>
        public string cod_participante { get; set; }

        /// <summary>
        /// Indicador de movimento ativo ou inativo.
        /// Valores possíveis: 
        /// "0" - Movimentos ativos 
        /// "2" - Movimentos inativos (Exigem o envio do campo "cod_participante").
        /// </summary>
        public string ind_movimento { get; set; }

        /// <summary>
        /// Razão social do participante.
        /// </summary>
        public string nome { get; set; }

        /// <summary>
        /// Código do país do participante de acordo com a tabela SISCOMEX. Opcional.
        /// </summary>
        public string cod_pais { get; set; }

        /// <summary>
        /// CNPJ do participante.
        /// </summary>
        public string cnpj { get; set; }

        /// <summary>
        /// CPF do participante.
        /// </summary>
        public string cpf { get; set; }

        /// <summary>
        /// Inscrição Estadual.
        /// </summary>
        public string insc_estadual { get; set; }

        /// <summary>
        /// Código IBGE do Município Investindo.
        /// </summary>
        public string cod_municipio { get; set; }

        /// <summary>
        /// Número de Inscrição na SUFRAMA.
        /// </summary>
        public string suframa { get; set; }

        /// <summary>
        /// Endereço do participante: Logradouro.
        /// </summary>
        public string logradouro { get; set; }

        /// <summary>
        /// Endereço do participante:  Complemento.
        /// </summary>
        public string complemento { get; set; }

        /// <summary>
        /// Endereço do participante:  Bairro.
        /// </summary>
        public string bairro { get; set; }

        /// <summary>
        /// Endereço do participante:  Número.
        /// </summary>
        public string numero { get; set; }

        /// <summary>
        /// Sigla da Unidade da Federação.
        /// </summary>
        public string uf { get; set; }

        /// <summary>
        /// Regime tributário:
        /// "1" - Simples Nacional 
        /// "2" - Simples Nacional, excesso de sublimite de receita bruta
        /// "3" - Regime Normal
        /// </summary>
        public string regime_tributario { get; set; }

        /// <summary>
        /// Código CNAE do participante.
        /// </summary>
        public string cnae { get; set; }
    }

}
