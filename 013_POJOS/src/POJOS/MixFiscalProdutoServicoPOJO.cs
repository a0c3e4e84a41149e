using System;
using System.Collections.Generic;

namespace POJOS
{
    /// <summary>
    /// Product or service sent to the service. Its amounts are non-nullable decimals, so fields
    /// marked optional still go out as 0 when not set.
    /// </summary>
    public class MixFiscalProdutoServico
    {
        /// <summary>
        /// CNPJ da empresa cadastrada.
        /// </summary>
        public string cnpj_empresa { get; set; }

        /// <summary>
        /// Indicador de movimento ativo ou inativo.
        /// Valores possíveis: 
        /// "0" - Movimentos ativos 
        /// "2" - Movimentos inativos (Exigem o envio do campo "cod_participante").
        /// </summary>
        public string ind_movimento { get; set; }

        /// <summary>
        /// Código do item.
        /// </summary>
        public string cod_item { get; set; }

        /// <summary>
        /// Descrição completa do item.
        /// </summary>
        public string descr_item { get; set; }

        /// <summary>
        /// Descrição resumida do item (15 caracteres).
        /// </summary>
        public string descr_curta { get; set; }

        /// <summary>
        /// Código de barras do item. Opcional.
        /// </summary>
        public string cod_barra { get; set; }

        /// <summary>
        /// Código anterior do item.
        /// </summary>
        public string cod_anterior_item { get; set; }

        /// <summary>
        /// Unidade de medida do item.
        /// </summary>
        public string unid_inv { get; set; }

        /// <summary>
        /// Tipo de item.
        /// </summary>
        public string tipo_item { get; set; }

        /// <summary>
        /// Código principal do fornecedor ou emitente. “Fornecedor’s principal”. Opcional.
        /// </summary>
        public string cod_participante { get; set; }

        /// <summary>
        /// NCM do item.
        /// </summary>
        public string ncm { get; set; }

        /// <summary>
        /// NCM extendido. Opcional.
        /// </summary>
        public string ncm_ex { get; set; }

        /// <summary>
        /// Código CEST vigente na legislação.
        /// </summary>
        public string cest { get; set; }

        /// <summary>
        /// Valor de custo médio do item. Opcional.
        /// </summary>
        public decimal valor_custo { get; set; }

        /// <summary>
        /// Valor de venda do item. Opcional.
        /// </summary>
        public decimal valor_venda { get; set; }

        /// <summary>
        /// Quantidade em estoque do item. Opcional.
        /// </summary>
        public decimal qtde_estoque { get; set; }

        /// <summary>
        /// Código tabela 4.2.1 - Incidência no PIS/Cofins.
        /// </summary>
        public string cod_genero { get; set; }

        /// <summary>
        /// Código tabela 4.6.1 - Competência do ISSQN na UF do Gerador.
        /// </summary>
        public string cod_lst { get; set; }

        /// <summary>
        /// Departamento.
        /// </summary>
        public string depto { get; set; }

        /// <summary>
        /// Seção.
        /// </summary>
        public string secao { get; set; }

        /// <summary>
        /// Grupo.
        /// </summary>
        public string grupo { get; set; }

        /// <summary>
        /// Subgrupo.
        /// </summary>
        public string subgrupo { get; set; }

        /// <summary>
        /// Status do item:
        /// Ativo: A 
        /// Inativo: I
        /// </summary>
        public string status { get; set; }

        /// <summary>
        /// Código Natureza da receita de acordo com a tabela 4.3.5. Opcional.
        /// </summary>
        public string nat_rec { get; set; }

        /// <summary>
        /// Campo para definição dos cenários fiscais de cada item. Array.
        /// </summary>
        public List<MixFiscalCenarioDetalhes> cenarios { get; set; }
    }

    /// <summary>
    /// Unit-conversion record for an item. fator_conversao multiplies the converted unit into the
    /// inventory unit; for example, a box of 10 units has factor 10.
    /// </summary>
    public class MixFiscalConversaoUnidade
    {
        /// <summary>
        /// CNPJ da empresa cadastrada.
        /// </summary>
        public string cnpj_empresa { get; set; }

        /// <summary>
        /// Código do item.
        /// </summary>
        public string cod_item { get; set; }

        /// <summary>
        /// Descrição do item.
        /// </summary>
        public string descr_item { get; set; }

        /// <summary>
        /// Código de barras do item. Opcional.
        /// </summary>
        public string cod_barra { get; set; }

        /// <summary>
        /// Unidade de medida do item.
        /// </summary>
        public string unid_inv { get; set; }

        /// <summary>
        /// Tipo do item:
        /// Vendas: 00 
        /// Matérias-Primas: 01
        /// Embalagens: 02 
        /// Prod. em Proc: 03
        /// Prod. Acabado: 04 
        /// Subprodutos: 05
        /// Outros Insumos: 06 
        /// Serviços: 09
        /// Outras Entradas: 10 
        /// Bem em Imobilizado: 99
        /// </summary>
        public string tipo_item { get; set; }

        /// <summary>
        /// NCM do item.
        /// </summary>
        public string ncm { get; set; }

        /// <summary>
        /// Extrato do NCM. Opcional.
        /// </summary>
        public string ex_ipi { get; set; }

        /// <summary>
        /// Código tabela 4.2.1 - Incidência no PIS/Cofins. Opcional.
        /// </summary>
        public string cod_genero { get; set; }

        /// <summary>
        /// Código tabela 4.6.1 - Competência do ISSQN na UF do Gerador. Opcional.
        /// </summary>
        public string cod_lst { get; set; }

        /// <summary>
        /// Alíquota do ICMS Saída. Exemplos: "0, 7, 12, 18, 25...". Opcional
        /// </summary>
        public decimal aliq_icms { get; set; }

        /// <summary>
        /// Código CEST vigente na legislação.
        /// </summary>
        public string cest { get; set; }

        /// <summary>
        /// Unidade de Medida do Item a ser Convertida.
        /// </summary>
        public string unid_convertida { get; set; }

        /// <summary>
        /// Fator de conversão. Exemplo: "Cx10UN - caixa com 10 unidades: Fator 10". 
        /// Exemplo: "KG1000G - quilograma igual a 1.000 gramas: Fator 1.000".
        /// </summary>
        public decimal fator_conversao { get; set; }
    }

    /// <summary>
    /// Fiscal document header. Dates are strings with no format enforced here; optional amounts go
    /// out as 0 when not set.
    /// </summary>
    public class MixFiscalDocumentoFiscal
    {
        /// <summary>
        /// CNPJ da empresa cadastrada.
        /// </summary>
        public string cnpj_empresa { get; set; }

        /// <summary>
        /// Código de Indicador de operação. Exemplo: “0-Entrada / 1-Saída”
        /// </summary>
        public string ind_oper { get; set; }

        /// <summary>
        /// Código do indicador de emitente. Exemplo: “0-Emissão PRÓPRIA / 1-Terceiro”
        /// </summary>
        public string ind_emit { get; set; }

        /// <summary>
        /// Código do participante. Consultar banco de dados Fiscal Suite. Opcional.
        /// </summary>
        public string cod_participante { get; set; }

        /// <summary>
        /// Código da tabela 4.1.1 – MOD.DOCS
        /// </summary>
        public string cod_modelo { get; set; }

        /// <summary>
        /// Código da tabela 4.1.2 - Situação do Documento
        /// </summary>
        public string cod_situacao { get; set; }

        /// <summary>
        /// Série do Documento Fiscal/Nota. Exemplos: "1, 2, 3, ...". Opcional.
        /// </summary>
        public string serie { get; set; }

        /// <summary>
        /// Número do Documento/Nota.
        /// </summary>
        public string num_doc { get; set; }

        /// <summary>
        /// Chave da Nota Fiscal Eletrônica. Opcional.
        /// </summary>
        public string chave_nfe { get; set; }

        /// <summary>
        /// Data da Emissão do Documento/Nota.
        /// </summary>
        public string data_doc { get; set; }

        /// <summary>
        /// Data da Entrada/Saída do Documento/Nota. Opcional.
        /// </summary>
        public string data_ent_sai { get; set; }

        /// <summary>
        /// Valor Total do Documento/Nota.
        /// </summary>
        public decimal valor_doc { get; set; }

        /// <summary>
        /// Informar o tipo de Pagamento: 0-Prazo, 1-Vista, 2-Outros.
        /// </summary>
        public string ind_pagto { get; set; }

        /// <summary>
        /// Desconto Total do Documento/Nota. Opcional.
        /// </summary>
        public decimal valor_desc { get; set; }

        /// <summary>
        /// Valor Total de Abatimento Não Tributado. Opcional.
        /// </summary>
        public decimal valor_abat_nt { get; set; }

        /// <summary>
        /// Valor Total das Mercadorias/Serviços.
        /// </summary>
        public decimal valor_merc { get; set; }

        /// <summary>
        /// Informar o tipo de Frete: 0-Emitente, 1-Destinatário.
        /// </summary>
        public string ind_frete { get; set; }

        /// <summary>
        /// Valor do Frete do Documento/Nota. Opcional.
        /// </summary>
        public decimal valor_frete { get; set; }

        /// <summary>
        /// Valor da do Frete do Documento/Nota. Opcional.
        /// </summary>
        public decimal valor_seguro { get; set; }

        /// <summary>
        /// Valor de outras despesas. Opcional.
        /// </summary>
        public decimal valor_outros { get; set; }

        /// <summary>
        /// Base de Cálculo do ICMS do Documento/Nota. Opcional.
        /// </summary>
        public decimal base_icms { get; set; }

        /// <summary>
        /// Valor do ICMS do Documento/Nota. Opcional.
        /// </summary>
        public decimal valor_icms { get; set; }

        /// <summary>
        /// Base de Cálculo ICMS ST. Opcional.
        /// </summary>
        public decimal base_icms_st { get; set; }

        /// <summary>
        /// Valor ICMS ST. Opcional.
        /// </summary>
        public decimal valor_icms_st { get; set; }

        /// <summary>
        /// Valor Total IPI. Opcional.
        /// </summary>
        public decimal valor_ipi { get; set; }

        /// <summary>
        /// Valor Total PIS. Opcional.
        /// </summary>
        public decimal valor_pis { get; set; }

        /// <summary>
        /// Valor Total Cofins. Opcional.
        /// </summary>
        public decimal valor_cofins { get; set; }

        /// <summary>
        /// Valor Total PIS ST. Opcional.
        /// </summary>
        public decimal valor_pis_st { get; set; }

        /// <summary>
        /// Valor Total Cofins ST. Opcional.
        /// </summary>
        public decimal valor_cofins_st { get; set; }

        /// <summary>
        /// Lista de itens do Documento. Em caso de Cupom Fiscal, informar apenas 1 item. Array.
        /// </summary>
        public List<MixFiscalDocumentoFiscalItems> itens { get; set; }
    }

    /// <summary>
    /// One document line; num_item is a string, so it is not checked to be numeric.
    /// </summary>
    public class MixFiscalDocumentoFiscalItems
    {
        /// <summary>
        /// Número do Item no Documento/Nota.
        /// </summary>
        public string num_item { get; set; }

        /// <summary>
        /// Código de Item do Documento. OBS: Verificar Produto/Serviço previamente cadastrado.
        /// </summary>
        public string cod_item { get; set; }

        /// <summary>
        /// Código de Produto.
        /// </summary>
        public string cprod { get; set; }

        /// <summary>
        /// Descrição complementar do produto/serviço. Opcional.
        /// </summary>
        public string descr_compl { get; set; }

        /// <summary>
        /// Quantidade do Item.
        /// </summary>
        public decimal qtd { get; set; }

        /// <summary>
        /// Unidade do Item.
        /// </summary>
        public string unid { get; set; }

        /// <summary>
        /// Valor total do produto ou serviço.
        /// </summary>
        public decimal valor_item { get; set; }

        /// <summary>
        /// Valor do Desconto no Item. Opcional.
        /// </summary>
        public decimal valor_desc { get; set; }

        /// <summary>
        /// Indicador de Movimentação Física do ITEM. Exemplos: 0-NÃO / 1-SIM.
        /// </summary>
        public string ind_mov { get; set; }

        /// <summary>
        /// CST do ICMS do Item.
        /// </summary>
        public string cst_icms { get; set; }

        /// <summary>
        /// Código Fiscal de Operações e Prestações do Item.
        /// </summary>
        public string cfop { get; set; }

        /// <summary>
        /// Natureza da Operação/CFOP. Opcional.
        /// </summary>
        public string cod_nat { get; set; }

        /// <summary>
        /// Base de Cálculo do ICMS no Item. Opcional.
        /// </summary>
        public decimal base_icms { get; set; }

        /// <summary>
        /// Alíquota do ICMS do Item. Opcional.
        /// </summary>
        public decimal aliq_icms { get; set; }

        /// <summary>
        /// Valor do ICMS do Item. Opcional.
        /// </summary>
        public decimal valor_icms { get; set; }

        /// <summary>
        /// Base de Cálculo do ICMS ST do Item. Opcional.
        /// </summary>
        public decimal base_icms_st { get; set; }

        /// <summary>
        /// Alíquota do ICMS ST do Item. Opcional.
        /// </summary>
        public decimal aliq_icms_st { get; set; }

        /// <summary>
        /// Valor do ICMS ST do Item. Opcional.
        /// </summary>
        public decimal valor_icms_st { get; set; }

        /// <summary>
        /// Indicador do período de apuração do IPI. Exemplos: 0-Mensal / 1-Decendial. Opcional.
        /// </summary>
        public string ind_apur { get; set; }

        /// <summary>
        /// CST do IPI do Item. Opcional.
        /// </summary>
        public string cst_ipi { get; set; }

        /// <summary>
        /// Código de enquadramento do IPI. Opcional.
        /// </summary>
        public string cod_enq { get; set; }

        /// <summary>
        /// Base de Cálculo do IPI. Opcional.
        /// </summary>
        public decimal base_ipi { get; set; }

        /// <summary>
        /// Aliquota do IPI. Opcional.
        /// </summary>
        public decimal aliq_ipi { get; set; }

        /// <summary>
        /// Valor do IPI do Item. Opcional.
        /// </summary>
        public decimal valor_ipi { get; set; }

        /// <summary>
        /// CST do PIS do Item. Opcional.
        /// </summary>
        public string cst_pis { get; set; }

        /// <summary>
        /// Base de Cálculo do PIS do Item. Opcional.
        /// </summary>
        public decimal base_pis { get; set; }

        /// <summary>
        /// Aliquota do PIS do Item. Opcional.
        /// </summary>
        public decimal aliq_pis { get; set; }

        /// <summary>
        /// Quantidade Base do PIS do Item. Opcional.
        /// </summary>
        public decimal qtd_base_pis { get; set; }

        /// <summary>
        /// Alíquota do PIS em Reais do Item. Opcional.
        /// </summary>
        public decimal aliq_reais_pis { get; set; }

        /// <summary>
        /// Valor do PIS do Item. Opcional.
        /// </summary>
        public decimal valor_pis { get; set; }

        /// <summary>
        /// CST do COFINS do Item. Opcional.
        /// </summary>
        public string cst_cofins { get; set; }

        /// <summary>
        /// Base de Cálculo do COFINS do Item. Opcional.
        /// </summary>
        public decimal base_cofins { get; set; }

        /// <summary>
        /// Aliquota do COFINS do Item. Opcional.
        /// </summary>
        public decimal aliq_cofins { get; set; }

        /// <summary>
        /// Quantidade Base do COFINS do Item. Opcional.
        /// </summary>
        public decimal qtd_base_cofins { get; set; }

        /// <summary>
        /// Alíquota do COFINS em Reais do Item. Opcional.
        /// </summary>
        public decimal aliq_reais_cofins { get; set; }

        /// <summary>
        /// Valor do COFINS do Item. Opcional.
        /// </summary>
        public decimal valor_cofins { get; set; }

        /// <summary>
        /// Código de contabilização do Item. Opcional.
        /// </summary>
        public string cod_conta { get; set; }

        /// <summary>
        /// Desconto não tributado do Item. Opcional.
        /// </summary>
        public decimal valor_abat_nt { get; set; }

        /// <summary>
        /// Percentual de Redução da Base.
        /// </summary>
        public decimal reducao_base { get; set; }

        /// <summary>
        /// CFOP do Fornecedor. Opcional.
        /// </summary>
        public string cfop_emitente { get; set; }

        /// <summary>
        /// Código de Benefício Fiscal. Opcional.
        /// </summary>
        public string cod_benef { get; set; }
    }

    /// <summary>
    /// Supplementary data of an NF-e/NFC-e. The int id and num_item read as 0 when absent; with
    /// tipo_nf "COMPRA", chave_nfe becomes required.
    /// </summary>
    public class MixFiscalDadosComplementaresNFCE
    {
        /// <summary>
        /// Chave da Nota Fiscal Eletrônica. Exigir ID da Nota de Entrada do Fornecedor ou
        /// ID do Documento Fiscal Eletrônico da Saída.
        /// </summary>
        public int id { get; set; }

        /// <summary>
        /// Chave nota NF-e. Exigir ID da Nota de Entrada do Fornecedor ou
        /// ID do Documento Fiscal Eletrônico da Saída.
        /// </summary>
        public string chave_nfe { get; set; }

        /// <summary>
        /// Tipo nota. Informar: 
        /// COMPRA - entrada de nota por documento Nota Fiscal Eletrônica. OBS: O campo chave_nfe
        /// vira obrigatório. 
        /// VENDA – emissão de nota de saída pelo Mix Fiscal.
        /// </summary>
        public string tipo_nf { get; set; }

        /// <summary>
        /// Modelo Documento. Base tabela UF: 65, 55, 59, 00, 00. Exigir ID da Nota de Entrada do
        /// Fornecedor ou ID do Documento Fiscal Eletrônico da Saída.
        /// </summary>
        public string modelo_doc { get; set; }

        /// <summary>
        /// Versão xml Documento. Exigir ID da Nota de Entrada do Fornecedor ou ID do Documento
        /// Fiscal Eletrônico da Saída.
        /// </summary>
        public string versao_xml { get; set; }

        /// <summary>
        /// Modelo. Exigir ID da Nota de Entrada do Fornecedor ou ID do Documento Fiscal Eletrônico
        /// da Saída.
        /// </summary>
        public string modelo { get; set; }

        /// <summary>
        /// Finalidade Nota. Exigir ID da Nota de Entrada do Fornecedor ou ID do Documento Fiscal
        /// Eletrônico da Saída.
        /// </summary>
        public string finalidade_nfe { get; set; }

        /// <summary>
        /// Campo livre para montar informação específica. Opcional.
        /// </summary>
        public string inf_adicionais_prod { get; set; }

        /// <summary>
        /// Número do item da NF-e. Exigir ID da Nota de Entrada do Fornecedor ou ID do Documento
        /// Fiscal Eletrônico da Saída.
        /// </summary>
        public int num_item { get; set; }

        /// <summary>
        /// CPF ou do CNPJ do destinatário. Opcional.
        /// </summary>
        public string cpf_cnpj_dest { get; set; }

        /// <summary>
        /// Campo interno (livre) para informações específicas de cada integração. Opcional.
        /// </summary>
        public string xml { get; set; }
    }

    /// <summary>
    /// Query filters for ICMS divergences. Filters are strings, so booleans such as fecp and
    /// soDivergencia travel as text; limit is an int that is sent as 0 when unset.
    /// </summary>
    public class MixFiscalDivergenciaICMS
    {
        /// <summary>
        /// Página que deseja pular.
        /// </summary>
        public string page { get; set; }

        /// <summary>
        /// Nome do cenário que deseja filtrar.
        /// </summary>
        public string cenario { get; set; }

        /// <summary>
        /// Código do itens que deseja filtrar.
        /// </summary>
        public string codItem { get; set; }

        /// <summary>
        /// Chave da nota fiscal eletrônica que deseja filtrar.
        /// </summary>
        public string chaveNfe { get; set; }

        /// <summary>
        /// Código de Barras que deseja filtrar.
        /// </summary>
        public string codBarra { get; set; }

        /// <summary>
        /// CNPJ do fornecedor que deseja filtrar.
        /// </summary>
        public string cnpjFornecedor { get; set; }

        /// <summary>
        /// CST 60 que deseja filtrar.
        /// </summary>
        public string cst60 { get; set; }

        /// <summary>
        /// FECP que deseja filtrar (true ou false).
        /// </summary>
        public string fecp { get; set; }

        /// <summary>
        /// Versão da resposta. Valores possíveis: 1, 2 ou 3.
        /// </summary>
        public string responseVersion { get; set; }

        /// <summary>
        /// Só deseja trazer as divergencias, para todos os itens preencher false ou deixar em branco.
        /// </summary>
        public string soDivergencia { get; set; }

        /// <summary>
        /// Máximo por página (paginação).
        /// </summary>
        public int limit { get; set; }
    }

    /// <summary>
    /// One ICMS divergence row. Some rates are nullable (fecp, mva, aliq_nfe_entrada, alq_ibs_mun,
    /// alq_is, alq_is_espec), so absence stays distinguishable from 0 only for those.
    /// </summary>
    public class MixFiscalDivergenciaICMSRetorno
    {
        /// <summary>
        /// Código do item.
        /// </summary>
        public string cod_item { get; set; }

        /// <summary>
        /// Código CEST do item. Opcional.
        /// </summary>
        public string cest { get; set; }

        /// <summary>
        /// Código de barras do item. Primeiro EAN ativo.
        /// Caso não encontre EAN, traz o campo vazio.
        /// </summary>
        public string codigo_de_barras { get; set; }

        /// <summary>
        /// Descrição do item.
        /// </summary>
        public string descr_item { get; set; }

        /// <summary>
        /// NCM do item.
        /// </summary>
        public string cod_ncm { get; set; }

        /// <summary>
        /// Informação FECP. Opcional.
        /// </summary>
        public decimal? fecp { get; set; }

        /// <summary>
        /// Natureza de receita. Opcional.
        /// </summary>
        public string nat_rec { get; set; }

        /// <summary>
        /// Tipo MVA do Item.
        /// </summary>
        public string tipo_mva { get; set; }

        /// <summary>
        /// Percentual da margem de valor agregado.
        /// </summary>
        public decimal? mva { get; set; }

        /// <summary>
        /// CST de entrada do ICMS, Exemplos: [00, 10, 20, 30, 40, 41, 50, 60, 70, 90].
        /// </summary>
        public string cst_entrada { get; set; }

        /// <summary>
        /// Alíquota de entrada do ICMS, Exemplos: [0, 7, 12, 18, 25 ...]. Opcional.
        /// </summary>
        public decimal aliq_entrada { get; set; }

        /// <summary>
        /// Redução da base ICMS de entrada. Opcional.
        /// </summary>
        public decimal redbase_entrada { get; set; }

        /// <summary>
        /// Alíquota de entrada do ICMS ST. Opcional
        /// </summary>
        public decimal aliq_st_entrada { get; set; }

        /// <summary>
        /// Percentual de redução do ICMS ST. Opcional.
        /// </summary>
        public decimal redbase_st_entrada { get; set; }

        /// <summary>
        /// CST de entrada Nota-e. Opcional.
        /// </summary>
        public string cst_nfe_entrada { get; set; }

        /// <summary>
        /// Alíquota de entrada da Nota-e. Exemplos: [0, 7, 12, 18, 25 ...]. Opcional.
        /// </summary>
        public decimal? aliq_nfe_entrada { get; set; }

        /// <summary>
        /// Fundamento Legal. Opcional.
        /// </summary>
        public string fundamento_legal { get; set; }

        /// <summary>
        /// CST de saída do ICMS. Exemplos: [00, 10, 20, 30, 40, 41, 50, 60, 70, 90].
        /// </summary>
        public string cst_saida { get; set; }

        /// <summary>
        /// Alíquota de saída. Exemplos: [0, 7, 12, 18, 25 ...]. Opcional.
        /// </summary>
        public decimal aliq_saida { get; set; }

        /// <summary>
        /// Redução da Base de saída. Opcional.
        /// </summary>
        public decimal redbase_saida { get; set; }

        /// <summary>
        /// Alíquota de saída do ICMS ST. Opcional.
        /// </summary>
        public decimal aliq_st_saida { get; set; }

        /// <summary>
        /// Percentual de redução do ICMS ST. Opcional.
        /// </summary>
        public decimal redbase_st_saida { get; set; }

        /// <summary>
        /// Código benefício. Opcional.
        /// </summary>
        public string cBenef { get; set; }

        /// <summary>
        /// Alíquota do benefício. Opcional.
        /// </summary>
        public decimal aliq_benef { get; set; }

        /// <summary>
        /// CSOSN de ICMS de saída pelo Simples Nacional. Opcional.
        /// </summary>
        public string csosn_sn_nfe_entrada { get; set; }

        /// <summary>
        /// Código de Classificação Tributária do Documento Fiscal Eletrônico. Opcional.
        /// </summary>
        public string cclasstrib { get; set; }

        /// <summary>
        /// CST referente ao débito x crédito da CBS/IBS - Tabela Siscomex. Opcional.
        /// </summary>
        public string cst_ibs_cbs { get; set; }

        /// <summary>
        /// Alíquota da CBS. Opcional.
        /// </summary>
        public decimal alq_cbs { get; set; }

        /// <summary>
        /// Alíquota de redução da CBS em %. Opcional.
        /// </summary>
        public decimal rbc_cbs { get; set; }

        /// <summary>
        /// Alíquota do IBS estadual. Opcional.
        /// </summary>
        public decimal alq_ibs { get; set; }

        /// <summary>
        /// Alíquota do IBS municipal. Opcional.
        /// </summary>
        public decimal? alq_ibs_mun { get; set; }

        /// <summary>
        /// Redução da Base de Cálculo do IBS estadual em %. Opcional.
        /// </summary>
        public decimal rbc_ibs { get; set; }

        /// <summary>
        /// Redução da Base de Cálculo do IBS municipal em %. Opcional.
        /// </summary>
        public decimal rbc_ibs_mun { get; set; }

        /// <summary>
        /// Alíquota aplicada no IS. Opcional.
        /// </summary>
        public decimal? alq_is { get; set; }

        /// <summary>
        /// Alíquota aplicada no IS - Específica. Opcional.
        /// </summary>
        public decimal? alq_is_espec { get; set; }

        /// <summary>
        /// CST referente ao IS. Opcional.
        /// </summary>
        public string cst_is { get; set; }

        /// <summary>
        /// Código de Classificação Tributária do Documento Fiscal Eletrônico do IS. Opcional.
        /// </summary>
        public string cclasstrib_is { get; set; }

        /// <summary>
        /// Descricao lei federal CBS. Opcional.
        /// </summary>
        public string cbs_fundamento_legal { get; set; }

        /// <summary>
        /// Descricao lei federal IBS. Opcional.
        /// </summary>
        public string ibs_fundamento_legal { get; set; }

        /// <summary>
        /// Descricao lei federal IBS municipal. Opcional.
        /// </summary>
        public string ibs_mun_fundamento_legal { get; set; }

        /// <summary>
        /// Informações do cenário fiscal.
        /// </summary>
        public MixFiscalCenarioRetorno cenario { get; set; }
    }

    /// <summary>
    /// Query filters for PIS/COFINS divergences. It has the same shape as the ICMS query, except
    /// that cst05 replaces cst60 and fecp.
    /// </summary>
    public class MixFiscalDivergenciaPisCofins
    {
        /// <summary>
        /// Página que deseja pular.
        /// </summary>
        public string page { get; set; }

        /// <summary>
        /// Nome do cenário que deseja filtrar.
        /// </summary>
        public string cenario { get; set; }

        /// <summary>
        /// Código do itens que deseja filtrar.
        /// </summary>
        public string codItem { get; set; }

        /// <summary>
        /// Chave da nota fiscal eletrônica que deseja filtrar.
        /// </summary>
        public string chaveNfe { get; set; }

        /// <summary>
        /// Código de Barras que deseja filtrar.
        /// </summary>
        public string codBarra { get; set; }

        /// <summary>
        /// CNPJ do fornecedor que deseja filtrar.
        /// </summary>
        public string cnpjFornecedor { get; set; }

        /// <summary>
        /// CST 05 que deseja filtrar.
        /// </summary>
        public string cst05 { get; set; }

        /// <summary>
        /// Versão da resposta. Valores possíveis: 1, 2 ou 3.
        /// </summary>
        public string responseVersion { get; set; }

        /// <summary>
        /// Só deseja trazer as divergencias, para todos os itens preencher false ou deixar em branco.
        /// </summary>
        public string soDivergencia { get; set; }

        /// <summary>
        /// Máximo por página (paginação).
        /// </summary>
        public int limit { get; set; }
    }




    /// <summary>
    /// One PIS/COFINS divergence row. The key of the COFINS entry CST is cst_cofins__entrada, with
    /// the double underscore exactly as the property name.
    /// </summary>
    public class MixFiscalDivergenciaPisCofinsRetorno
    {
        /// <summary>
        /// Código do item.
        /// </summary>
        public string cod_item { get; set; }

        /// <summary>
        /// Descrição do item.
        /// </summary>
        public string descr_item { get; set; }

        /// <summary>
        /// NCM do item.
        /// </summary>
        public string cod_ncm { get; set; }

        /// <summary>
        /// NCM extendido do item. Opcional.
        /// </summary>
        public string cod_ncm_ex { get; set; }

        /// <summary>
        /// Código CEST do item. Opcional.
        /// </summary>
        public string cest { get; set; }

        /// <summary>
        /// CST PIS do item na entrada.
        /// </summary>
        public string cst_pis_entrada { get; set; }

        /// <summary>
        /// Alíquota em percentual do PIS na entrada do Item. Opcional.
        /// </summary>
        public decimal aliq_pis_entrada { get; set; }

        /// <summary>
        /// CST COFINS do item na entrada.
        /// </summary>
        public string cst_cofins__entrada { get; set; }

        /// <summary>
        /// Alíquota em percentual do COFINS na entrada do Item. Opcional.
        /// </summary>
        public decimal aliq_cofins_entrada { get; set; }

        /// <summary>
        /// CST PIS do item na saída.
        /// </summary>
        public string cst_pis_saida { get; set; }

        /// <summary>
        /// Alíquota em percentual do PIS na saída do Item. Opcional.
        /// </summary>
        public decimal aliq_pis_saida { get; set; }

        /// <summary>
        /// CST COFINS do item na saída.
        /// </summary>
        public string cst_cofins_saida { get; set; }

        /// <summary>
        /// Alíquota em percentual do COFINS na saída do Item. Opcional.
        /// </summary>
        public decimal aliq_cofins_saida { get; set; }

        /// <summary>
        /// Natureza da receita do item. Opcional.
        /// </summary>
        public string nat_rec { get; set; }

        /// <summary>
        /// Informações do cenário fiscal.
        /// </summary>
        public MixFiscalCenarioRetorno cenario { get; set; }

        /// <summary>
        /// Status: divergencia ou correto.
        /// </summary>
        public string status { get; set; }

        /// <summary>
        /// Tipo de erros encontrados.
        /// </summary>
        public string error { get; set; }
    }
}
