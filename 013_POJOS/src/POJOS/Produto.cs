/*
 * Large flat data holder made only of auto-properties. It embeds ProdutoCusto and
 * ProdutoMedicamento references, and every price, stock, tax and flag value is stored as given,
 * with nothing derived or validated.
 */
using System;
using System.Collections.Generic;

namespace POJOS
{
    public class Produto
    {
        #region Atributos
        public string IPPT { get; set; }
        public string NomeAliquotaEcf { get; set; }
        public string Origem { get; set; }
        /// <summary>
        /// Both nested objects are null until assigned, because nothing here creates them, so
        /// readers must check them before use.
        /// </summary>
        public ProdutoCusto ProdutoCusto { get; set; }
        public ProdutoMedicamento ProdutoMedicamento { get; set; }
        public string SiglaSaida { get; set; }
        public string UnidadeMedida { get; set; }
        /// <summary>
        /// Rates such as aliquota_icms_saida and reducao_base_saida are bare decimals. The class
        /// does not fix whether they hold a fraction or a percentage, so writers and readers must
        /// agree.
        /// </summary>
        public decimal aliquota_FCP { get; set; }
        public decimal aliquota_icms_desoneracao { get; set; }
        public decimal aliquota_icms_saida { get; set; }
        public decimal altura { get; set; }
        public string baixar_materia_prima_venda { get; set; }
        public string brinde { get; set; }
        public string caminhoFoto { get; set; }
        public int categoria_id { get; set; }
        public string cbenef { get; set; }
        public string cest { get; set; }
        public string cfop_entrada { get; set; }
        public string cfop_saida_nfce { get; set; }
        public string cfop_saida_nfe { get; set; }
        public string cod_ajuste_cbenef { get; set; }
        public string cod_genero_sped { get; set; }
        public string cod_tipo_produto_sped { get; set; }
        public string codigo_anp { get; set; }
        public decimal comprimento { get; set; }
        public string cst_entrada { get; set; }
        public string cst_saida { get; set; }
        /// <summary>
        /// Stored, not recomputed from ProdutoCusto, so the two can differ.
        /// </summary>
        public decimal custo_medio { get; set; }
        public DateTime? data_cadastro { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }
        public DateTime? data_validade { get; set; }
        public int departamento_id { get; set; }
        public decimal desconto_maximo_venda { get; set; }
        public decimal desconto_por_quantidade { get; set; }
        public string ean_principal { get; set; }
        public int enquadramento_ipi { get; set; }
        /// <summary>
        /// estoque_atual, estoque_minimo and estoque_ideal are independent decimals with no
        /// ordering enforced, so estoque_atual can fall below estoque_minimo, or go negative,
        /// without error.
        /// </summary>
        public decimal estoque_atual { get; set; }
        public string estoque_grade { get; set; }
        public decimal estoque_ideal { get; set; }
        public decimal estoque_minimo { get; set; }
        public int fabricante_id { get; set; }
        public int familia_preco_id { get; set; }
        public int fornecedor_id { get; set; }
        /// <summary>
        /// foto holds raw bytes and caminhoFoto a separate path, and either can be set without the
        /// other.
        /// </summary>
        public byte[] foto { get; set; }
        public string grupo_guid_rallavik { get; set; }
        public int grupo_id { get; set; }
        public int grupo_tributacao_id { get; set; }
        public string gtin_valido { get; set; }
        public string guid_rallavik { get; set; }
        /// <summary>
        /// inativo, ler_peso, produto_balanca, produto_kit and similar flag-named fields are
        /// strings, not bool, so their allowed values come from the code that reads them.
        /// </summary>
        public string inativo { get; set; }
        public decimal largura { get; set; }
        public string ler_peso { get; set; }
        public int local_estoque_id { get; set; }
        public decimal margem_padrao { get; set; }
        public string mensagem_aviso_venda { get; set; }
        public decimal metro_cubico { get; set; }
        public string motivo_desoneracao { get; set; }
        public string nao_listar_tabela_preco { get; set; }
        public string ncm { get; set; }
        public string ncm_excecao { get; set; }
        /// <summary>
        /// nome_grupo, nome_secao and nome_sub_grupo are text copies beside grupo_id, secao_id and
        /// subgrupo_id; nothing keeps the names and ids in step.
        /// </summary>
        public string nome_grupo { get; set; }
        public string nome_produto { get; set; }
        public string nome_secao { get; set; }
        public string nome_sub_grupo { get; set; }
        public string observacao { get; set; }
        public decimal pauta_fiscal { get; set; }
        public string permitir_alteracao_descricao_pdv { get; set; }
        public string permitir_alteracao_pv_pdv { get; set; }
        public decimal peso { get; set; }
        /// <summary>
        /// preco_venda2 through preco_venda5 are separate decimals beside valor_venda. None is
        /// derived from another, and each defaults to 0 when unset.
        /// </summary>
        public decimal preco_venda2 { get; set; }
        public decimal preco_venda3 { get; set; }
        public decimal preco_venda4 { get; set; }
        public decimal preco_venda5 { get; set; }
        public string produto_acabado { get; set; }
        public string produto_anvisa { get; set; }
        public string produto_balanca { get; set; }
        public int produto_id { get; set; }
        public string produto_kit { get; set; }
        public string produto_kit_insumos { get; set; }
        public int produto_localizacao_id { get; set; }
        public string produto_notavel { get; set; }
        public string produto_uso { get; set; }
        public decimal quantidade_desconto { get; set; }
        /// <summary>
        /// desconto_por_quantidade, quantidade_desconto and
        /// quantidade_limite_desconto_por_quantidade are independent fields, and
        /// tipo_desconto_por_quantidade is a free string, so how they combine is decided outside
        /// this class.
        /// </summary>
        public decimal quantidade_limite_desconto_por_quantidade { get; set; }
        public decimal reducao_base_saida { get; set; }
        public string referencia { get; set; }
        public string replicar_preco_custo_para_kit { get; set; }
        public int secao_id { get; set; }
        public int subgrupo_id { get; set; }
        public string tamanho { get; set; }
        public string tipo_desconto_por_quantidade { get; set; }
        public int tipo_ipi_id { get; set; }
        public string trunca_arredonda { get; set; }
        public int unidade_medida_id { get; set; }
        public int unidade_medida_ult_compra_id { get; set; }
        public int usuario_alteracao_id { get; set; }
        public int usuario_cadastro_id { get; set; }
        /// <summary>
        /// An int with no unit or range set here; 0 is its unset value.
        /// </summary>
        public int validade_balanca { get; set; }
        public decimal valor_venda { get; set; }
        #endregion
    }
}
