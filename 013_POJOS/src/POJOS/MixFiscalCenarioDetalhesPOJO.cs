using Newtonsoft.Json;

namespace POJOS
{
    /// <summary>
    /// Tax setup of one scenario for an item. The older ICMS, PIS and COFINS rates are
    /// non-nullable, so they are always sent and read as 0 when absent.
    /// </summary>
    public class MixFiscalCenarioDetalhes
    {
        /// <summary>
        /// Nome do cenário.
        /// </summary>
        public string cenario { get; set; }

        /// <summary>
        /// Código Enquadramento do IPI.
        /// </summary>
        public string ex_ipi { get; set; }

        /// <summary>
        /// Código da situação tributária do ICMS SAÍDA.
        /// Exemplos: "00, 10, 20, 30, 40, 41, 50, 60, 70, 90..."
        /// </summary>
        public string cst_icms { get; set; }

        /// <summary>
        /// Alíquota de entrada de ICMS SAÍDA.
        /// </summary>
        public decimal aliq_icms { get; set; }

        /// <summary>
        /// Redução da base ICMS SAÍDA.
        /// </summary>
        public decimal red_base_icms { get; set; }

        /// <summary>
        /// Alíquota de entrada de ICMS ST SAÍDA.
        /// </summary>
        public decimal aliq_st { get; set; }

        /// <summary>
        /// Redução da base ICMS ST SAÍDA.
        /// </summary>
        public decimal red_base_st { get; set; }

        /// <summary>
        /// Tipo MVA.
        /// </summary>
        public string tipo_mva { get; set; }

        /// <summary>
        /// Percentual da margem de valor agregado.
        /// </summary>
        public decimal mva { get; set; }

        /// <summary>
        /// Código da situação tributária do ICMS ENTRADA.
        /// Exemplos: "00, 10, 20, 30, 40, 41, 50, 60, 70, 90..."
        /// </summary>
        public string cst_icms_entrada { get; set; }

        /// <summary>
        /// Alíquota de entrada de ICMS ENTRADA.
        /// </summary>
        public decimal aliq_icms_entrada { get; set; }

        /// <summary>
        /// Redução da base ICMS ENTRADA.
        /// </summary>
        public decimal red_base_icms_entrada { get; set; }

        /// <summary>
        /// Alíquota de entrada de ICMS ST ENTRADA.
        /// </summary>
        public decimal aliq_st_entrada { get; set; }

        /// <summary>
        /// Redução da base ICMS ST ENTRADA.
        /// </summary>
        public decimal red_base_st_entrada { get; set; }

        /// <summary>
        /// Alíquota de entrada do ICMS na NF-E.
        /// </summary>
        public decimal aliq_nfe_entrada { get; set; }

        /// <summary>
        /// Código da situação tributária do ICMS NFE ENTRADA.
        /// Exemplos: "00, 10, 20, 30, 40, 41, 50, 60, 70, 90..."
        /// </summary>
        public string cst_nfe_entrada { get; set; }

        /// <summary>
        /// CST de entrada de ICMS pelo Simples Nacional.
        /// </summary>
        public string csosn_sn_nfe_entrada { get; set; }

        /// <summary>
        /// Código da situação tributária SAÍDA pelo Simples Nacional.
        /// </summary>
        public string csosn { get; set; }

        /// <summary>
        /// Figura vinculada caso selecionado CST igual a 60.
        /// </summary>
        public string ID_figura_vinculada { get; set; }

        /// <summary>
        /// CST PIS ENTRADA
        /// </summary>
        public string cst_entrada_pis { get; set; }

        /// <summary>
        /// Aliquota PIS ENTRADA. Percentual.
        /// </summary>
        public decimal aliq_entrada_pis { get; set; }

        /// <summary>
        /// CST da COFINS ENTRADA
        /// </summary>
        public string cst_entrada_cofins { get; set; }

        /// <summary>
        /// Aliquota de COFINS entrada. Percentual
        /// </summary>
        public decimal aliq_entrada_cofins { get; set; }

        /// <summary>
        /// CST de saída do PIS.
        /// </summary>
        public string cst_saida_pis { get; set; }

        /// <summary>
        /// Percentual de alíquota de saída do PIS.
        /// </summary>
        public decimal aliq_saida_pis { get; set; }

        /// <summary>
        /// Código da situação tributária da COFINS SAÍDA.
        /// Exemplos: "00, 10, 20, 30, 40, 50, 60, 70, 90..."
        /// </summary>
        public string cst_saida_cofins { get; set; }

        /// <summary>
        /// Alíquota de saída de COFINS SAÍDA.
        /// </summary>
        public decimal aliq_saida_cofins { get; set; }

        /// <summary>
        /// Tabela 5.2 - Tabela de Códigos de Benefício Fiscal na UF.
        /// </summary>
        public string cBenef { get; set; }

        /// <summary>
        /// Resolução 2560/2012 da SEFAZ-GO. false = NÃO se aplica / true = SIM.
        /// </summary>
        public bool re29560 { get; set; }

        /// <summary>
        /// CST da relação Débito x Crédito da CBS/IBS - Tabela Siscomex.
        /// </summary>
        [JsonProperty("cst_cbs_ibs")]
        public string CstCbsIbs { get; set; }

        /// <summary>
        /// Código de Classificação Tributária do Documento Fiscal Eletrônico.
        /// </summary>
        [JsonProperty("cclasstrib")]
        public string Cclasstrib { get; set; }

        /// <summary>
        /// Alíquota da CBS.
        /// </summary>
        [JsonProperty("alq_cbs")]
        public decimal? AlqCbs { get; set; }

        /// <summary>
        /// Alíquota de redução da CBS (percentual).
        /// </summary>
        [JsonProperty("rbc_cbs")]
        public decimal? RbcCbs { get; set; }

        /// <summary>
        /// Alíquota do IBS estadual.
        /// </summary>
        [JsonProperty("alq_ibs")]
        public decimal? AlqIbs { get; set; }

        /// <summary>
        /// Alíquota do IBS municipal.
        /// </summary>
        [JsonProperty("alq_ibs_mun")]
        public decimal? AlqIbsMun { get; set; }

        /// <summary>
        /// Redução da Base de Cálculo do IBS estadual (percentual).
        /// </summary>
        [JsonProperty("rbc_ibs")]
        public decimal? RbcIbs { get; set; }

        /// <summary>
        /// Redução da Base de Cálculo do IBS municipal (percentual).
        /// </summary>
        [JsonProperty("rbc_ibs_mun")]
        public decimal? RbcIbsMun { get; set; }

        /// <summary>
        /// Alíquota aplicada no IS.
        /// </summary>
        [JsonProperty("alq_is")]
        public decimal? AlqIs { get; set; }

        /// <summary>
        /// Alíquota aplicada no IS - Específica.
        /// </summary>
        [JsonProperty("alq_is_espec")]
        public decimal? AlqIsEspec { get; set; }

        /// <summary>
        /// CST referente ao IS.
        /// </summary>
        [JsonProperty("cst_is")]
        public string CstIs { get; set; }

        /// <summary>
        /// Código de Classificação Tributária do Documento Fiscal Eletrônico do IS.
        /// </summary>
        [JsonProperty("cclasstrib_is")]
        public string CclasstribIs { get; set; }
    }

    /// <summary>
    /// Same reform fields with their keys spelled directly as property names. Here every rate is
    /// non-nullable, so an absent value reads as 0 and is always serialized.
    /// </summary>
    public class MixFiscalCenarioDetalhesReforma
    {
        /// <summary>
        /// Nome do cenário.
        /// </summary>
        public string cenario { get; set; }

        /// <summary>
        /// Código de Classificação Tributária do Documento Fiscal Eletrônico.
        /// </summary>
        public string cclasstrib { get; set; }
        
        /// <summary>
        /// CST da relação Débito x Crédito da CBS/IBS - Tabela Siscomex.
        /// </summary>
        public string cst_cbs_ibs { get; set; }
        
        /// <summary>
        /// Alíquota da CBS.
        /// </summary>
        public decimal alq_cbs { get; set; }
        
        /// <summary>
        /// Alíquota de redução da CBS (percentual).
        /// </summary>
        public decimal rbc_cbs { get; set; }
        
        /// <summary>
        /// Alíquota do IBS estadual.
        /// </summary>
        public decimal alq_ibs { get; set; }
        
        /// <summary>
        /// Alíquota do IBS municipal.
        /// </summary>
        public decimal alq_ibs_mun { get; set; }
        
        /// <summary>
        /// Redução da Base de Cálculo do IBS estadual (percentual).
        /// </summary>
        public decimal rbc_ibs { get; set; }
        
        /// <summary>
        /// Redução da Base de Cálculo do IBS municipal (percentual).
        /// </summary>
        public decimal rbc_ibs_mun { get; set; }
        
        /// <summary>
        /// Alíquota aplicada no IS.
        /// </summary>
        public decimal alq_is { get; set; }
        
        /// <summary>
        /// Alíquota aplicada no IS - Específica.
        /// </summary>
        public decimal alq_is_espec { get; set; }
        
        /// <summary>
        /// CST referente ao IS.
        /// </summary>
        public string cst_is { get; set; }
        
        /// <summary>
        /// Código de Classificação Tributária do Documento Fiscal Eletrônico do IS.
        /// </summary>
        public string cclasstrib_is { get; set; }
    }
}
