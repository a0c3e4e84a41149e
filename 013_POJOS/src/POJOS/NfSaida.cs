/*
 * Holds an outgoing invoice record as auto-implemented public properties, with no methods or
 * validation. Header totals, SEFAZ status and XML text, delivery address fields, cashback and
 * IBS/CBS totals sit alongside single-item fields such as cfop, nome_produto and quantidade.
 * Nothing is computed, and no property keeps another in step. Keys and counters start at 0, text
 * starts as null, and optional dates start as null. The cashback properties are the only ones
 * given explicit initial values.
 */
using System;

namespace POJOS
{
    /// <summary>
    /// Because fields such as produto_id, numero_item and quantidade are scalars, one instance can
    /// hold at most one item's values, and the class does not link them to any item list.
    /// </summary>
    public class NfSaida
    {
        /// <summary>
        /// Starts at 0 on a new instance, so an unsaved record and a record with key 0 look the
        /// same.
        /// </summary>
        public int nf_saida_id { get; set; }

        /// <summary>
        /// Each id (empresa_id, pessoa_id) and its display text (Empresa, Pessoa) are set
        /// independently, so nothing here keeps a name matched to its id.
        /// </summary>
        public int empresa_id { get; set; }
        public string Empresa { get; set; }
        public int natureza_operacao_id { get; set; }
        /// <summary>
        /// Both dates are nullable and stay null until assigned.
        /// </summary>
        public DateTime? data_emissao { get; set; }
        public DateTime? data_saida { get; set; }
        public int pessoa_id { get; set; }
        public string Pessoa { get; set; }
        public string Estado { get; set; }
        public string CodigoUf { get; set; }
        public string IE { get; set; }
        public string chavenfe { get; set; }
        public int numero_nota { get; set; }
        public string serie { get; set; }
        public string subserie { get; set; }
        /// <summary>
        /// The totals are not summed; for example, valor_produtos 100 and valor_frete 10 leave
        /// valor_nf at 0 until it is assigned 110.
        /// </summary>
        public decimal valor_produtos { get; set; }
        public decimal valor_frete { get; set; }
        public decimal valor_ipi { get; set; }
        public decimal valor_despesas { get; set; }
        public decimal valor_seguro { get; set; }
        public decimal valor_desconto { get; set; }
        public decimal valor_icms { get; set; }
        public decimal valor_icms_st { get; set; }
        public decimal valor_iss { get; set; }
        public decimal valor_pis { get; set; }
        public decimal valor_cofins { get; set; }
        public decimal valor_diferenca { get; set; }
        public decimal valor_nf { get; set; }
        public decimal base_icms { get; set; }
        public decimal base_icms_st { get; set; }
        public decimal base_pis { get; set; }
        public decimal base_cofins { get; set; }
        public string observacao { get; set; }
        public string status_nf_saida { get; set; }
        public string nf_importada { get; set; }
        public string modelo { get; set; }
        /// <summary>
        /// status_sefaz is an int that reads 0 until set, while MotivoSefaz, recibo_sefaz and
        /// protocolo_sefaz stay null.
        /// </summary>
        public int status_sefaz { get; set; }
        public string MotivoSefaz { get; set; }
        public string recibo_sefaz { get; set; }
        public string protocolo_sefaz { get; set; }

        /// <summary>
        /// These are strings holding codes; no allowed values are checked.
        /// </summary>
        public string tpEmis { get; set; }
        public string finNFe { get; set; }
        public string indFinal { get; set; }
        public string indPres { get; set; }
        public string xJust { get; set; }
        public string dhCont { get; set; }
        public DateTime? data_cadastro { get; set; }
        public DateTime? data_ultima_alteracao { get; set; }

        public int usuario_cadastro_id { get; set; }

        public int usuario_alteracao_id { get; set; }
        /// <summary>
        /// The *_naoincluso_baseicms flags are strings with no default; no code here reads them
        /// when computing base_icms.
        /// </summary>
        public string ipi_naoincluso_baseicms { get; set; }

        public string frete_naoincluso_baseicms { get; set; }

        public string despesa_naoincluso_baseicms { get; set; }

        public string seguro_naoincluso_baseicms { get; set; }
        /// <summary>
        /// The *_digitado amounts are stored apart from valor_frete, valor_despesas, valor_seguro
        /// and valor_desconto, and neither side updates the other.
        /// </summary>
        public decimal valor_frete_digitado { get; set; }
        public decimal valor_despesas_digitado { get; set; }
        public decimal valor_seguro_digitado { get; set; }
        public decimal valor_desconto_digitado { get; set; }

        public string tipo_frete { get; set; }

        public string nome_natureza { get; set; }

        public string Tipo { get; set; }

        /// <summary>
        /// These decimals are independent and are not derived from the item rates.
        /// </summary>
        public decimal FCPUFDest { get; set; }
        public decimal ICMSUFDest { get; set; }
        public decimal ICMSUFRemet { get; set; }

        public int terminal_id { get; set; }

        public string cpfcnpj { get; set; }
        public int vendedor_id { get; set; }
        public string nome_pessoa { get; set; }
        public int rota_id { get; set; }
        public string cfop { get; set; }
        public string cst { get; set; }
        public string ean_principal { get; set; }
        public string ncm { get; set; }
        public string nome_produto { get; set; }
        public string unidade { get; set; }
        public decimal quantidade { get; set; }
        public int orcamento_id { get; set; }
        public int pre_venda_id { get; set; }
        public int tipo_venda_id { get; set; }

        public string codigo_migracao { get; set; }

        public string cod_mun { get; set; }

        public string logradouro { get; set; }
        public string numero { get; set; }
        public string complemento { get; set; }
        public string bairro { get; set; }
        public string nome_terminal { get; set; }
        public string celular { get; set; }
        public string residencial { get; set; }
        public string tipo_operacao { get; set; }
        public decimal aliquota { get; set; }
        public int numero_item { get; set; }

        public int produto_id { get; set; }

        /// <summary>
        /// The two range ints are not checked against each other, so numero_final can be lower than
        /// numero_inicial.
        /// </summary>
        public int numero_inicial { get; set; }

        public int numero_final { get; set; }
        /// <summary>
        /// Whole XML documents are held as strings, so each instance keeps their full text in
        /// memory.
        /// </summary>
        public string xml_envio { get; set; }
        public string xml_cancelamento { get; set; }
        public string xml_retorno { get; set; }

        public string substituicao_documento_fiscal { get; set; }

        public string modelo_importado { get; set; }

        public string lista_notas_importada { get; set; }

        public string TipoEmitente { get; set; }

        public decimal valor_fcp_st { get; set; }

        public string substituicao_tributacao_nao_incluso_nf { get; set; }

        public string frete_naoincluso_nf { get; set; }

        public string despesa_naoincluso_nf { get; set; }

        public string seguro_naoincluso_nf { get; set; }

        public string descontar_icms_desonerado { get; set; }
        public string nota_devolvida { get; set; }
        /// <summary>
        /// ano and mes are plain ints with no range check; both read 0 until set.
        /// </summary>
        public int ano { get; set; }
        public int mes { get; set; }

        public decimal valor_fcp { get; set; }

        /// <summary>
        /// The clube_desconto_* values are strings with no default.
        /// </summary>
        public string clube_desconto_transacao_id { get; set; }

        public string clube_desconto_sincronizado { get; set; }

        public string clube_desconto_client_id { get; set; }
        public string xml_enviado_sefaz { get; set; } 
        public decimal valor_icms_monoret { get; set; }

        public string destino_uf { get; set; }
        public string destino_municipio_ibge { get; set; }

        public decimal cbs_ibs_total_base { get; set; }
        public decimal ibs_total_valor { get; set; }
        public decimal ibs_valor_uf { get; set; }
        public decimal ibs_valor_mun { get; set; }
        public decimal ibs_total_credito { get; set; }
        public decimal cbs_total_valor { get; set; }
        public decimal cbs_total_credito { get; set; }
        public decimal is_total_base { get; set; }
        public decimal is_total_valor { get; set; }


        /// <summary>
        /// These initializers repeat the language defaults (false and 0), so a new instance starts
        /// with no cashback applied.
        /// </summary>
        public bool cashback_aplicado { get; set; } = false;
        /// <summary>
        /// Being nullable, an absent rule reads as null rather than 0.
        /// </summary>
        public int? cashback_regra_id { get; set; }
        public decimal cashback_valor_total { get; set; } = 0; 
        /// <summary>
        /// A plain bool that starts false.
        /// </summary>
        public bool ind_compra_gov { get; set; }
        public decimal compra_gov_predutor { get; set; }

        /// <summary>
        /// The deferral and returned-tax totals are stored, not summed from items.
        /// </summary>
        public decimal cbs_total_diferimento { get; set; }
        public decimal ibs_total_diferimento_uf { get; set; }
        public decimal ibs_total_diferimento_mun { get; set; }
        public decimal cbs_total_dev_tributos { get; set; }
        public decimal ibs_total_dev_tributos_uf { get; set; }
        public decimal ibs_total_dev_tributos_mun { get; set; }


        /// <summary>
        /// The mono amounts for IBS and CBS are separate decimals with no relation enforced.
        /// </summary>
        public decimal ibs_mono { get; set; }
        public decimal ibs_mono_retent { get; set; }
        public decimal ibs_mono_ret { get; set; }
        public decimal cbs_mono { get; set; }
        public decimal cbs_mono_retent { get; set; }
        public decimal cbs_mono_ret { get; set; }

        public string inf_adfisco { get; set; }

        /// <summary>
        /// An int country code reads 0 when unset and cannot keep leading zeros.
        /// </summary>
        public int codpais { get; set; }
    }
}
