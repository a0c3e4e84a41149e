-- 001_tabelas.sql: SQL Server schema (T-SQL) of the 282 tables the code reads and writes.
-- Columns and types come from the DAOs' INSERT/UPDATE/SELECT text, the parameter types they bind,
-- the typed getters they read with and the POJO members. Plain subset: no keys besides the primary
-- key, no foreign keys, indexes, views or triggers.
-- Left out on purpose: the tables the code creates itself behind a guard (conciliacao_regra,
-- extrato_bancario, ia_assistente_historico, ia_log_uso, servico_execucao, plano_conta_substituicao,
-- plano_conta_antigo, relatorio_personalizado, whatsapp_mensagem_log) and permissao_modelo_temp
-- (UteisDB creates it without a guard). The room-rental tables (locador, sala, agenda_sala,
-- locador_venda_hora, locador_movimento_hora) follow UteisDB's own definitions.

CREATE TABLE produto (
  produto_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  ncm varchar(255) DEFAULT (''),
  cest varchar(255) DEFAULT (''),
  categoria_id int DEFAULT (0),
  grupo_tributacao_id int DEFAULT (0),
  nome_produto varchar(255) DEFAULT (''),
  ean_principal varchar(20) DEFAULT (''),
  cod_genero_sped varchar(255) DEFAULT (''),
  cod_tipo_produto_sped varchar(255) DEFAULT (''),
  trunca_arredonda varchar(255) DEFAULT (''),
  ippt varchar(255) DEFAULT (''),
  referencia varchar(1000) DEFAULT (''),
  unidade_medida_id int DEFAULT (0),
  fornecedor_id int DEFAULT (0),
  fabricante_id int DEFAULT (0),
  caminhofoto varchar(1000) DEFAULT (''),
  foto varbinary(max),
  produto_localizacao_id int DEFAULT (0),
  validade_balanca int DEFAULT (0),
  peso decimal(18,4) DEFAULT (0),
  observacao varchar(max) DEFAULT (''),
  estoque_minimo decimal(18,4) DEFAULT (0),
  estoque_ideal decimal(18,4) DEFAULT (0),
  inativo varchar(1) DEFAULT ('N'),
  produto_uso varchar(1) DEFAULT ('N'),
  produto_balanca varchar(1) DEFAULT ('N'),
  produto_acabado varchar(1) DEFAULT ('N'),
  produto_kit varchar(1) DEFAULT ('N'),
  produto_anvisa varchar(1) DEFAULT ('N'),
  permitir_alteracao_pv_pdv varchar(1) DEFAULT ('N'),
  permitir_alteracao_descricao_pdv varchar(1) DEFAULT ('N'),
  nao_listar_tabela_preco varchar(1) DEFAULT ('N'),
  custo_medio decimal(18,4) DEFAULT (0),
  pauta_fiscal decimal(18,4) DEFAULT (0),
  secao_id int DEFAULT (0),
  grupo_id int DEFAULT (0),
  subgrupo_id int DEFAULT (0),
  ncm_excecao varchar(255) DEFAULT (''),
  unidade_medida_ult_compra_id int DEFAULT (0),
  carga_produto varchar(1) DEFAULT ('N'),
  aliquota_fcp decimal(18,4) DEFAULT (0),
  desconto_maximo_venda decimal(18,4) DEFAULT (0),
  tipo_ipi_id int DEFAULT (0),
  enquadramento_ipi int DEFAULT (0),
  brinde varchar(1) DEFAULT ('N'),
  desconto_por_quantidade decimal(18,4) DEFAULT (0),
  quantidade_desconto decimal(18,4) DEFAULT (0),
  codigo_anp varchar(255) DEFAULT (''),
  estoque_grade varchar(1) DEFAULT ('N'),
  ler_peso varchar(1) DEFAULT ('N'),
  metro_cubico decimal(18,4) DEFAULT (0),
  altura decimal(18,4) DEFAULT (0),
  largura decimal(18,4) DEFAULT (0),
  comprimento decimal(18,4) DEFAULT (0),
  familia_preco_id int DEFAULT (0),
  data_validade datetime,
  tipo_desconto_por_quantidade varchar(255) DEFAULT (''),
  cfop_entrada varchar(255) DEFAULT (''),
  cst_entrada varchar(255) DEFAULT (''),
  quantidade_limite_desconto_por_quantidade decimal(18,4) DEFAULT (0),
  produto_notavel varchar(1) DEFAULT ('N'),
  departamento_id int DEFAULT (0),
  cbenef varchar(255) DEFAULT (''),
  cod_ajuste_cbenef varchar(255) DEFAULT (''),
  aliquota_icms_desoneracao decimal(18,4) DEFAULT (0),
  baixar_materia_prima_venda varchar(1) DEFAULT ('N'),
  produto_kit_insumos varchar(1) DEFAULT ('N'),
  gtin_valido varchar(1) DEFAULT ('N'),
  tamanho varchar(255) DEFAULT (''),
  margem_padrao decimal(18,4) DEFAULT (0),
  replicar_preco_custo_para_kit varchar(1) DEFAULT ('N'),
  motivo_desoneracao varchar(max) DEFAULT (''),
  mensagem_aviso_venda varchar(max) DEFAULT (''),
  usuario_cadastro_id int DEFAULT (0),
  aliquota_ecf_id int DEFAULT (0),
  cfop_saida_nfce varchar(255) DEFAULT (''),
  cfop_saida_nfe varchar(255) DEFAULT (''),
  clube_desconto_sincronizado varchar(1) DEFAULT ('N'),
  cst_saida varchar(255) DEFAULT (''),
  ctributaria_status varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  data_ultima_carga datetime,
  envio_mercadapp varchar(1) DEFAULT ('N'),
  envio_mercafacil varchar(1) DEFAULT ('N'),
  envio_mixfiscal varchar(1) DEFAULT ('N'),
  estoque_atual decimal(18,4) DEFAULT (0),
  guid_rallavik varchar(50),
  imendes_codigo varchar(255) DEFAULT (''),
  imendes_status varchar(255) DEFAULT (''),
  margem_maxima decimal(18,4) DEFAULT (0),
  margem_minima decimal(18,4) DEFAULT (0),
  nome_localizacao_migra varchar(255) DEFAULT (''),
  plano_conta_id int,
  tipo_piscofins_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE nf_saida (
  nf_saida_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  cpfcnpj varchar(255) DEFAULT (''),
  data_saida datetime,
  numero_nota int DEFAULT (0),
  serie varchar(255) DEFAULT (''),
  modelo varchar(255) DEFAULT (''),
  usuario_cadastro_id int DEFAULT (0),
  terminal_id int DEFAULT (0),
  data_cadastro datetime DEFAULT (GETDATE()),
  valor_nf decimal(18,4) DEFAULT (0),
  clube_desconto_transacao_id varchar(255) DEFAULT (''),
  clube_desconto_client_id varchar(255) DEFAULT (''),
  status_sefaz int DEFAULT (0),
  empresa_id int DEFAULT (0),
  natureza_operacao_id int DEFAULT (0),
  data_emissao datetime,
  pessoa_id int DEFAULT (0),
  chavenfe varchar(255),
  subserie varchar(255) DEFAULT (''),
  valor_produtos decimal(18,4) DEFAULT (0),
  valor_frete decimal(18,4) DEFAULT (0),
  valor_ipi decimal(18,4) DEFAULT (0),
  valor_despesas decimal(18,4) DEFAULT (0),
  valor_seguro decimal(18,4) DEFAULT (0),
  valor_desconto decimal(18,4) DEFAULT (0),
  valor_icms decimal(18,4) DEFAULT (0),
  valor_icms_st decimal(18,4) DEFAULT (0),
  valor_iss decimal(18,4) DEFAULT (0),
  valor_pis decimal(18,4) DEFAULT (0),
  valor_cofins decimal(18,4) DEFAULT (0),
  valor_diferenca decimal(18,4) DEFAULT (0),
  base_icms decimal(18,4) DEFAULT (0),
  base_icms_st decimal(18,4) DEFAULT (0),
  base_pis decimal(18,4) DEFAULT (0),
  base_cofins decimal(18,4) DEFAULT (0),
  observacao varchar(max) DEFAULT (''),
  status_nf_saida varchar(255) DEFAULT (''),
  recibo_sefaz varchar(255) DEFAULT (''),
  protocolo_sefaz varchar(255) DEFAULT (''),
  tpemis varchar(255) DEFAULT (''),
  finnfe varchar(255) DEFAULT (''),
  indfinal varchar(255) DEFAULT (''),
  indpres varchar(255) DEFAULT (''),
  xjust varchar(255) DEFAULT (''),
  ipi_naoincluso_baseicms varchar(255) DEFAULT (''),
  frete_naoincluso_baseicms varchar(255) DEFAULT (''),
  despesa_naoincluso_baseicms varchar(255) DEFAULT (''),
  seguro_naoincluso_baseicms varchar(255) DEFAULT (''),
  nf_importada varchar(255) DEFAULT (''),
  valor_frete_digitado decimal(18,4) DEFAULT (0),
  valor_despesas_digitado decimal(18,4) DEFAULT (0),
  valor_seguro_digitado decimal(18,4) DEFAULT (0),
  valor_desconto_digitado decimal(18,4) DEFAULT (0),
  tipo_frete varchar(255) DEFAULT (''),
  fcpufdest decimal(18,4) DEFAULT (0),
  icmsufdest decimal(18,4) DEFAULT (0),
  icmsufremet decimal(18,4) DEFAULT (0),
  vendedor_id int DEFAULT (0),
  nome_pessoa varchar(255) DEFAULT (''),
  rota_id int DEFAULT (0),
  orcamento_id int DEFAULT (0),
  pre_venda_id int DEFAULT (0),
  tipo_venda_id int DEFAULT (0),
  sincronizado varchar(1) DEFAULT ('N'),
  modelo_importado varchar(255) DEFAULT (''),
  lista_notas_importada varchar(1000) DEFAULT (''),
  valor_fcp_st decimal(18,4) DEFAULT (0),
  valor_fcp decimal(18,4) DEFAULT (0),
  cbs_ibs_total_base decimal(18,4) DEFAULT (0),
  ibs_total_credito decimal(18,4) DEFAULT (0),
  ibs_total_valor decimal(18,4) DEFAULT (0),
  cbs_total_diferimento decimal(18,4) DEFAULT (0),
  ibs_total_diferimento_uf decimal(18,4) DEFAULT (0),
  ibs_total_diferimento_mun decimal(18,4) DEFAULT (0),
  cbs_total_dev_tributos decimal(18,4) DEFAULT (0),
  ibs_total_dev_tributos_uf decimal(18,4) DEFAULT (0),
  ibs_total_dev_tributos_mun decimal(18,4) DEFAULT (0),
  cbs_total_valor decimal(18,4) DEFAULT (0),
  cbs_total_credito decimal(18,4) DEFAULT (0),
  is_total_base decimal(18,4) DEFAULT (0),
  is_total_valor decimal(18,4) DEFAULT (0),
  dhcont varchar(255) DEFAULT (''),
  caixa_turnos_id int DEFAULT (0),
  cashback_aplicado bit DEFAULT (0),
  cashback_regra_id int DEFAULT (0),
  cashback_valor_total decimal(18,4) DEFAULT (0),
  chave_nfe varchar(255) DEFAULT (''),
  clube_desconto_sincronizado varchar(1) DEFAULT ('N'),
  compra_gov_predutor decimal(18,4) DEFAULT (0),
  data_alteracao_status_sefaz datetime,
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  guid_pos varchar(50) DEFAULT (''),
  ind_compra_gov bit DEFAULT (0),
  nf_saida_id_gerada int DEFAULT (0),
  nota_devolvida varchar(255) DEFAULT (''),
  plano_conta_id int,
  promocao_scantech varchar(1) DEFAULT ('N'),
  status_envio_canc_scantech varchar(255) DEFAULT (''),
  status_envio_scantech varchar(255) DEFAULT (''),
  status_pos varchar(1) DEFAULT ('N'),
  usuario_alteracao_id int DEFAULT (0),
  valor_icms_monoret decimal(18,4) DEFAULT (0),
  xml_cancelamento varchar(max) DEFAULT (''),
  xml_enviado_sefaz varchar(max) DEFAULT (''),
  xml_envio varchar(max) DEFAULT (''),
  xml_retorno varchar(max) DEFAULT ('')
)
GO

CREATE TABLE produto_custo (
  preco_venda decimal(18,4) DEFAULT (0),
  preco_venda2 decimal(18,4) DEFAULT (0),
  preco_venda3 decimal(18,4) DEFAULT (0),
  preco_venda4 decimal(18,4) DEFAULT (0),
  preco_venda5 decimal(18,4) DEFAULT (0),
  preco_atacado decimal(18,4) DEFAULT (0),
  preco_minimo decimal(18,4) DEFAULT (0),
  preco_especial decimal(18,4) DEFAULT (0),
  produto_id int DEFAULT (0),
  empresa_id int DEFAULT (0),
  data_compra datetime,
  qte_emb decimal(18,4) DEFAULT (0),
  quantidade decimal(18,4) DEFAULT (0),
  nf_entrada_id int DEFAULT (0),
  custo_fornecedor1 decimal(18,4) DEFAULT (0),
  desconto decimal(18,4) DEFAULT (0),
  custo_fornecedor2 decimal(18,4) DEFAULT (0),
  icms_credito decimal(18,4) DEFAULT (0),
  pis_credito decimal(18,4) DEFAULT (0),
  cofins_credito decimal(18,4) DEFAULT (0),
  valor_frete decimal(18,4) DEFAULT (0),
  valor_ipi decimal(18,4) DEFAULT (0),
  valor_despesas decimal(18,4) DEFAULT (0),
  valor_seguro decimal(18,4) DEFAULT (0),
  valor_antecipacaoparcial decimal(18,4) DEFAULT (0),
  valor_st decimal(18,4) DEFAULT (0),
  valor_bonificacao decimal(18,4) DEFAULT (0),
  custo_liquido decimal(18,4) DEFAULT (0),
  despesa_operacional decimal(18,4) DEFAULT (0),
  simples_nacional decimal(18,4) DEFAULT (0),
  icms_debito decimal(18,4) DEFAULT (0),
  ipi_debito decimal(18,4) DEFAULT (0),
  iss_debito decimal(18,4) DEFAULT (0),
  pis_debito decimal(18,4) DEFAULT (0),
  cofins_debito decimal(18,4) DEFAULT (0),
  ir_debito decimal(18,4) DEFAULT (0),
  cs_debito decimal(18,4) DEFAULT (0),
  comissao_debito decimal(18,4) DEFAULT (0),
  custo_final decimal(18,4) DEFAULT (0),
  margem_lucro1 decimal(18,4) DEFAULT (0),
  margem_lucro2 decimal(18,4) DEFAULT (0),
  markup decimal(18,4) DEFAULT (0),
  mva decimal(18,4) DEFAULT (0),
  reducao_base_calculo decimal(18,4) DEFAULT (0),
  icms_credito_mva decimal(18,4) DEFAULT (0),
  icms_debito_mva decimal(18,4) DEFAULT (0),
  base_calculo_st_mva decimal(18,4) DEFAULT (0),
  despesa_financeira decimal(18,4) DEFAULT (0),
  tipo_piscofins_id int DEFAULT (0),
  aliquota_ecf_id int DEFAULT (0),
  cod_natureza_receita varchar(255) DEFAULT (''),
  cst_pis_cofins_entrada varchar(255) DEFAULT (''),
  cst_pis_cofins_saida varchar(255) DEFAULT (''),
  valor_fcp_st decimal(18,4) DEFAULT (0),
  mva_saida decimal(18,4) DEFAULT (0),
  beneficio_id_padrao int DEFAULT (0),
  regime_especial_id_padrao int DEFAULT (0),
  cclasstrib_codigo varchar(255) DEFAULT (''),
  cst_codigo varchar(255) DEFAULT (''),
  aliquota_padrao_ibs decimal(18,4) DEFAULT (0),
  aliquota_padrao_cbs decimal(18,4) DEFAULT (0),
  credito_padrao_ibs decimal(18,4) DEFAULT (0),
  credito_padrao_cbs decimal(18,4) DEFAULT (0),
  is_flag_aplicavel bit DEFAULT (0),
  is_tipo tinyint DEFAULT (0),
  indicador_essencialidade tinyint DEFAULT (0),
  flag_cesta_basica bit DEFAULT (0),
  obs_fiscal varchar(max) DEFAULT (''),
  is_aliquota_padrao decimal(18,4) DEFAULT (0),
  ibs_reducao_aliquota decimal(18,4) DEFAULT (0),
  cbs_reducao_aliquota decimal(18,4) DEFAULT (0),
  valor_st_mva decimal(18,4) DEFAULT (0),
  codigo_natureza_receita varchar(255) DEFAULT (''),
  valor_icms_desonerado decimal(18,4) DEFAULT (0)
)
GO

CREATE TABLE pessoa (
  pessoa_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_pessoa varchar(255) DEFAULT (''),
  razao_social varchar(255) DEFAULT (''),
  tipo_cliente varchar(1) DEFAULT ('N'),
  tipo_funcionario varchar(1) DEFAULT ('N'),
  tipo_fornecedor varchar(1) DEFAULT ('N'),
  tipo_fabricante varchar(1) DEFAULT ('N'),
  usuario_cadastro_id int DEFAULT (0),
  empresa_id int DEFAULT (0),
  tipo_transportador varchar(1) DEFAULT ('N'),
  tipo_emitente varchar(1) DEFAULT ('N'),
  codigo_migracao varchar(255) DEFAULT (''),
  ramo_atividade_id int DEFAULT (0),
  tipo_vendedor varchar(1) DEFAULT ('N'),
  tipo_tecnico varchar(1) DEFAULT ('N'),
  carga_pdv varchar(1) DEFAULT ('N'),
  tipo_entregador varchar(1) DEFAULT ('N'),
  convenio_id int DEFAULT (0),
  inativo varchar(1) DEFAULT ('N'),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  data_ultima_carga datetime,
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE nf_saida_itens (
  nf_saida_itens_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nf_saida_id int DEFAULT (0),
  produto_id int DEFAULT (0),
  unidademedida_id int DEFAULT (0),
  quantidade decimal(18,4) DEFAULT (0),
  preco_venda decimal(18,4) DEFAULT (0),
  valor_frete decimal(18,4) DEFAULT (0),
  valor_ipi decimal(18,4) DEFAULT (0),
  valor_despesas decimal(18,4) DEFAULT (0),
  valor_seguro decimal(18,4) DEFAULT (0),
  valor_desconto decimal(18,4) DEFAULT (0),
  valor_icms decimal(18,4) DEFAULT (0),
  valor_iss decimal(18,4) DEFAULT (0),
  valor_pis decimal(18,4) DEFAULT (0),
  valor_cofins decimal(18,4) DEFAULT (0),
  valor_icms_st decimal(18,4) DEFAULT (0),
  valor_simples_nacional decimal(18,4) DEFAULT (0),
  percentual_frete decimal(18,4) DEFAULT (0),
  percentual_ipi decimal(18,4) DEFAULT (0),
  percentual_despesas decimal(18,4) DEFAULT (0),
  percentual_seguro decimal(18,4) DEFAULT (0),
  percentual_desconto decimal(18,4) DEFAULT (0),
  percentual_mva decimal(18,4) DEFAULT (0),
  aliquota_icms_debito decimal(18,4) DEFAULT (0),
  aliquota_icms_st_credito decimal(18,4) DEFAULT (0),
  aliquota_icms_st_debito decimal(18,4) DEFAULT (0),
  aliquota_iss decimal(18,4) DEFAULT (0),
  aliquota_pis decimal(18,4) DEFAULT (0),
  aliquota_cofins decimal(18,4) DEFAULT (0),
  aliquota_simples_nacional decimal(18,4) DEFAULT (0),
  base_calc_icms decimal(18,4) DEFAULT (0),
  base_calc_icms_st decimal(18,4) DEFAULT (0),
  base_pis decimal(18,4) DEFAULT (0),
  base_cofins decimal(18,4) DEFAULT (0),
  cfop varchar(255) DEFAULT (''),
  cst varchar(255) DEFAULT (''),
  cst_pis_cofins varchar(255) DEFAULT (''),
  tipo_pis_cofins_id int DEFAULT (0),
  cod_natureza_receita varchar(255) DEFAULT (''),
  reducao_base_caulculo decimal(18,4) DEFAULT (0),
  local_estoque_id int DEFAULT (0),
  data_validade datetime,
  consolida_estoque varchar(1) DEFAULT ('N'),
  valor_total decimal(18,4) DEFAULT (0),
  picmsinterpart decimal(18,4) DEFAULT (0),
  vfcpufdest decimal(18,4) DEFAULT (0),
  aliquota_fcp decimal(18,4) DEFAULT (0),
  aliquota_icms_dest decimal(18,4) DEFAULT (0),
  valor_icms_dest decimal(18,4) DEFAULT (0),
  valor_icms_rem decimal(18,4) DEFAULT (0),
  tipo_ipi_id int DEFAULT (0),
  enquadramento_ipi int DEFAULT (0),
  valor_custo decimal(18,4) DEFAULT (0),
  numero_item int DEFAULT (0),
  natureza_base_calculo_pis_cofins varchar(255) DEFAULT (''),
  tipo_credito_pis_cofins varchar(255) DEFAULT (''),
  preco_venda_padrao decimal(18,4) DEFAULT (0),
  mva decimal(18,4) DEFAULT (0),
  gerou_nota varchar(255) DEFAULT (''),
  quantidade_anterior decimal(18,4) DEFAULT (0),
  base_fcp_st decimal(18,4) DEFAULT (0),
  valor_fcp_st decimal(18,4) DEFAULT (0),
  aliquota_fcp_st decimal(18,4) DEFAULT (0),
  orig_n11 varchar(255) DEFAULT (''),
  numero_pedido varchar(255) DEFAULT (''),
  valor_fcp decimal(18,4) DEFAULT (0),
  percentual_diferimento_icms decimal(18,4) DEFAULT (0),
  valor_diferimento_icms decimal(18,4) DEFAULT (0),
  promocao_id int DEFAULT (0),
  preco_custo_fornecedor decimal(18,4) DEFAULT (0),
  observacao varchar(max) DEFAULT (''),
  valor_icms_monoret decimal(18,4) DEFAULT (0),
  base_icms_mva decimal(18,4) DEFAULT (0),
  cbs_ibs_base decimal(18,4) DEFAULT (0),
  ibs_aliquota decimal(18,4) DEFAULT (0),
  ibs_valor decimal(18,4) DEFAULT (0),
  ibs_credito_percent decimal(18,4) DEFAULT (0),
  ibs_credito_valor decimal(18,4) DEFAULT (0),
  cbs_percentual_diferimento decimal(18,4) DEFAULT (0),
  cbs_aliquota decimal(18,4) DEFAULT (0),
  cbs_valor_diferimento decimal(18,4) DEFAULT (0),
  cbs_valor decimal(18,4) DEFAULT (0),
  cbs_credito_percent decimal(18,4) DEFAULT (0),
  cbs_credito_valor decimal(18,4) DEFAULT (0),
  is_base_tipo varchar(255) DEFAULT (''),
  is_base_valor decimal(18,4) DEFAULT (0),
  is_aliquota decimal(18,4) DEFAULT (0),
  is_valor decimal(18,4) DEFAULT (0),
  ibs_reducao_aliquota decimal(18,4) DEFAULT (0),
  cbs_reducao_aliquota decimal(18,4) DEFAULT (0),
  beneficio_id int DEFAULT (0),
  regime_especial_id int DEFAULT (0),
  flag_cesta_basica bit DEFAULT (0),
  cst_ibs_cbs varchar(255) DEFAULT (''),
  cclasstrib_codigo varchar(255) DEFAULT (''),
  ind_subst_trib bit DEFAULT (0),
  cbs_valor_tributo_dev decimal(18,4) DEFAULT (0),
  ibs_valor_tributo_dev_uf decimal(18,4) DEFAULT (0),
  ibs_valor_tributo_dev_mun decimal(18,4) DEFAULT (0),
  ibs_percentual_diferimento_uf decimal(18,4) DEFAULT (0),
  ibs_percentual_diferimento_mun decimal(18,4) DEFAULT (0),
  ibs_valor_diferimento_uf decimal(18,4) DEFAULT (0),
  ibs_valor_diferimento_mun decimal(18,4) DEFAULT (0),
  cbs_cod_credito_presumido int DEFAULT (0),
  ibs_cod_credito_presumido int DEFAULT (0),
  custo_final decimal(18,4) DEFAULT (0),
  nf_entrada_id int DEFAULT (0)
)
GO

CREATE TABLE nf_entrada_itens (
  nf_entrada_itens_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nf_entrada_id int DEFAULT (0),
  produto_id int DEFAULT (0),
  ref_fornecedor varchar(255) DEFAULT (''),
  unidademedida_id int DEFAULT (0),
  quantidade decimal(18,4) DEFAULT (0),
  quantidade_embalagem decimal(18,4) DEFAULT (0),
  preco_custo_fornecedor decimal(18,4) DEFAULT (0),
  preco_custo_descontado decimal(18,4) DEFAULT (0),
  preco_custo_liquido decimal(18,4) DEFAULT (0),
  preco_custo_final decimal(18,4) DEFAULT (0),
  preco_venda_atual decimal(18,4) DEFAULT (0),
  preco_venda_sugerido decimal(18,4) DEFAULT (0),
  margem_padrao decimal(18,4) DEFAULT (0),
  margem_lucro decimal(18,4) DEFAULT (0),
  markup decimal(18,4) DEFAULT (0),
  valor_frete decimal(18,4) DEFAULT (0),
  valor_ipi decimal(18,4) DEFAULT (0),
  valor_despesas decimal(18,4) DEFAULT (0),
  valor_seguro decimal(18,4) DEFAULT (0),
  valor_desconto decimal(18,4) DEFAULT (0),
  valor_icms decimal(18,4) DEFAULT (0),
  valor_iss decimal(18,4) DEFAULT (0),
  valor_pis decimal(18,4) DEFAULT (0),
  valor_cofins decimal(18,4) DEFAULT (0),
  valor_inss decimal(18,4) DEFAULT (0),
  valor_bonificacao decimal(18,4) DEFAULT (0),
  valor_despesa_financeira decimal(18,4) DEFAULT (0),
  valor_icms_st decimal(18,4) DEFAULT (0),
  valor_pauta_fiscal decimal(18,4) DEFAULT (0),
  valor_antecipacao_parcial decimal(18,4) DEFAULT (0),
  valor_simples_nacional decimal(18,4) DEFAULT (0),
  percentual_frete decimal(18,4) DEFAULT (0),
  percentual_ipi decimal(18,4) DEFAULT (0),
  percentual_despesas decimal(18,4) DEFAULT (0),
  percentual_seguro decimal(18,4) DEFAULT (0),
  percentual_desconto decimal(18,4) DEFAULT (0),
  percentual_mva decimal(18,4) DEFAULT (0),
  percentual_inss decimal(18,4) DEFAULT (0),
  percentual_antecipacao_parcial decimal(18,4) DEFAULT (0),
  percentual_despesa_financeira decimal(18,4) DEFAULT (0),
  aliquota_icms_credito decimal(18,4) DEFAULT (0),
  aliquota_icms_debito decimal(18,4) DEFAULT (0),
  aliquota_icms_st_credito decimal(18,4) DEFAULT (0),
  aliquota_icms_st_debito decimal(18,4) DEFAULT (0),
  aliquota_iss decimal(18,4) DEFAULT (0),
  aliquota_pis decimal(18,4) DEFAULT (0),
  aliquota_cofins decimal(18,4) DEFAULT (0),
  aliquota_simples_nacional decimal(18,4) DEFAULT (0),
  base_calc_simples_nacional decimal(18,4) DEFAULT (0),
  base_calc_icms decimal(18,4) DEFAULT (0),
  base_calc_icms_st decimal(18,4) DEFAULT (0),
  base_pis decimal(18,4) DEFAULT (0),
  base_cofins decimal(18,4) DEFAULT (0),
  cfop varchar(255) DEFAULT (''),
  cst varchar(255) DEFAULT (''),
  cst_pis_cofins varchar(255) DEFAULT (''),
  tipo_pis_cofins_id int DEFAULT (0),
  cod_natureza_receita varchar(255) DEFAULT (''),
  reducao_base_caulculo decimal(18,4) DEFAULT (0),
  local_estoque_id int DEFAULT (0),
  marcacao_preco varchar(1) DEFAULT ('N'),
  data_validade datetime,
  valor_total decimal(18,4) DEFAULT (0),
  margem_lucro2 decimal(18,4) DEFAULT (0),
  natureza_base_calculo_pis_cofins varchar(255) DEFAULT (''),
  tipo_credito_pis_cofins varchar(255) DEFAULT (''),
  conferido varchar(255) DEFAULT (''),
  quantidade_unitaria decimal(18,4) DEFAULT (0),
  numero_item int DEFAULT (0),
  lote varchar(255) DEFAULT (''),
  base_fcp decimal(18,4) DEFAULT (0),
  base_fcp_st decimal(18,4) DEFAULT (0),
  valor_fcp decimal(18,4) DEFAULT (0),
  valor_fcp_st decimal(18,4) DEFAULT (0),
  aliquota_fcp decimal(18,4) DEFAULT (0),
  aliquota_fcp_st decimal(18,4) DEFAULT (0),
  valor_icms_desonerado decimal(18,4) DEFAULT (0),
  valor_frete_nao_incluso decimal(18,4) DEFAULT (0),
  valor_seguro_nao_incluso decimal(18,4) DEFAULT (0),
  valor_despesa_nao_incluso decimal(18,4) DEFAULT (0),
  valor_icms_st_nao_incluso decimal(18,4) DEFAULT (0),
  substituicao_tributacao_nao_incluso_nf varchar(255) DEFAULT (''),
  frete_naoincluso_nf varchar(255) DEFAULT (''),
  despesa_naoincluso_nf varchar(255) DEFAULT (''),
  seguro_naoincluso_nf varchar(255) DEFAULT (''),
  mva decimal(18,4) DEFAULT (0),
  margem_lucro1 decimal(18,4) DEFAULT (0),
  aliquota_icms_estornado decimal(18,4) DEFAULT (0),
  valor_icms_estornado decimal(18,4) DEFAULT (0),
  cbs_ibs_base decimal(18,4) DEFAULT (0),
  ibs_aliquota_uf decimal(18,4) DEFAULT (0),
  ibs_valor_uf decimal(18,4) DEFAULT (0),
  ibs_aliquota_mun decimal(18,4) DEFAULT (0),
  ibs_valor_mun decimal(18,4) DEFAULT (0),
  ibs_credito_percent_uf decimal(18,4) DEFAULT (0),
  ibs_credito_valor_uf decimal(18,4) DEFAULT (0),
  cbs_percentual_diferimento decimal(18,4) DEFAULT (0),
  cbs_aliquota decimal(18,4) DEFAULT (0),
  cbs_valor_diferimento decimal(18,4) DEFAULT (0),
  cbs_valor decimal(18,4) DEFAULT (0),
  cbs_credito_percent decimal(18,4) DEFAULT (0),
  cbs_credito_valor decimal(18,4) DEFAULT (0),
  is_base_tipo varchar(255) DEFAULT (''),
  is_base_valor decimal(18,4) DEFAULT (0),
  is_aliquota decimal(18,4) DEFAULT (0),
  is_valor decimal(18,4) DEFAULT (0),
  ibs_reducao_aliquota decimal(18,4) DEFAULT (0),
  cbs_reducao_aliquota decimal(18,4) DEFAULT (0),
  cst_ibs_cbs varchar(255) DEFAULT (''),
  cclasstrib_codigo varchar(255) DEFAULT (''),
  cbs_valor_tributo_dev decimal(18,4) DEFAULT (0),
  ibs_valor_tributo_dev_uf decimal(18,4) DEFAULT (0),
  ibs_valor_tributo_dev_mun decimal(18,4) DEFAULT (0),
  ibs_percentual_diferimento_uf decimal(18,4) DEFAULT (0),
  ibs_percentual_diferimento_mun decimal(18,4) DEFAULT (0),
  ibs_valor_diferimento_uf decimal(18,4) DEFAULT (0),
  ibs_valor_diferimento_mun decimal(18,4) DEFAULT (0),
  cbs_cod_credito_presumido int DEFAULT (0),
  ibs_cod_credito_presumido int DEFAULT (0),
  ind_tot varchar(1) NOT NULL DEFAULT ('S'),
  base_icms_mva decimal(18,4) DEFAULT (0),
  consolida_estoque varchar(1) DEFAULT ('N'),
  nf_saida_id int DEFAULT (0),
  quantidade_anterior decimal(18,4) DEFAULT (0)
)
GO

CREATE TABLE conta_pagar_receber (
  conta_pagar_receber_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  banco_id int DEFAULT (0),
  agencia varchar(255) DEFAULT (''),
  conta_emitente varchar(255) DEFAULT (''),
  tipo varchar(255) DEFAULT (''),
  pessoa_id int DEFAULT (0),
  plano_conta_id int DEFAULT (0),
  centro_receita_id int DEFAULT (0),
  valor_atualizado decimal(18,4) DEFAULT (0),
  departamento_id int DEFAULT (0),
  tipo_documento_id int DEFAULT (0),
  nf_entrada_id int DEFAULT (0),
  nf_saida_id int DEFAULT (0),
  data_lancamento datetime,
  data_emissao datetime,
  data_vencimento datetime,
  data_pagamento datetime,
  data_devolucao datetime,
  numero_documento varchar(255) DEFAULT (''),
  valor_nota decimal(18,4) DEFAULT (0),
  valor_documento decimal(18,4) DEFAULT (0),
  valor decimal(18,4) DEFAULT (0),
  valor_desconto decimal(18,4) DEFAULT (0),
  valor_juros decimal(18,4) DEFAULT (0),
  valor_pago decimal(18,4) DEFAULT (0),
  conta_bancaria_id int DEFAULT (0),
  emitente_id int DEFAULT (0),
  local_pagamento_id int DEFAULT (0),
  observacao varchar(max) DEFAULT (''),
  conciliado varchar(1) DEFAULT ('N'),
  cheque_devolvido varchar(255) DEFAULT (''),
  receber_pagar varchar(255) DEFAULT (''),
  pagamento_id int DEFAULT (0),
  forma_pagamento_id int DEFAULT (0),
  conta_pagar_receber_filha_id int DEFAULT (0),
  valor_atual decimal(18,4) DEFAULT (0),
  sincronizado varchar(1) DEFAULT ('N'),
  empresa_id int DEFAULT (0),
  conhecimento_frete_id int DEFAULT (0),
  alinea varchar(255) DEFAULT (''),
  boleto_enviado varchar(1) DEFAULT ('N'),
  boleto_impresso varchar(1) DEFAULT ('N'),
  data_hora_baixa datetime,
  numero_remessa int DEFAULT (0),
  situacao varchar(255) DEFAULT (''),
  terminal_id int DEFAULT (0),
  usuario_baixa_id int DEFAULT (0)
)
GO

CREATE TABLE nf_entrada (
  nf_entrada_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  empresaid int DEFAULT (0),
  natureza_operacao_id int DEFAULT (0),
  data_emissao datetime,
  data_entrada datetime,
  fornecedor_id int DEFAULT (0),
  chavenfe varchar(255) DEFAULT (''),
  numero_nota int DEFAULT (0),
  serie varchar(255) DEFAULT (''),
  subserie varchar(255) DEFAULT (''),
  valor_produtos decimal(18,4) DEFAULT (0),
  valor_frete decimal(18,4) DEFAULT (0),
  valor_ipi decimal(18,4) DEFAULT (0),
  valor_despesas decimal(18,4) DEFAULT (0),
  valor_seguro decimal(18,4) DEFAULT (0),
  valor_desconto decimal(18,4) DEFAULT (0),
  valor_icms decimal(18,4) DEFAULT (0),
  valor_icms_st decimal(18,4) DEFAULT (0),
  valor_iss decimal(18,4) DEFAULT (0),
  valor_pis decimal(18,4) DEFAULT (0),
  valor_cofins decimal(18,4) DEFAULT (0),
  valor_inss decimal(18,4) DEFAULT (0),
  valor_bonificacao decimal(18,4) DEFAULT (0),
  valor_despesa_financeira decimal(18,4) DEFAULT (0),
  valor_diferenca decimal(18,4) DEFAULT (0),
  valor_nf decimal(18,4) DEFAULT (0),
  base_icms decimal(18,4) DEFAULT (0),
  base_icms_st decimal(18,4) DEFAULT (0),
  base_pis decimal(18,4) DEFAULT (0),
  base_cofins decimal(18,4) DEFAULT (0),
  substituicao_tributacao_nao_incluso_nf varchar(255) DEFAULT (''),
  frete_naoincluso_nf varchar(255) DEFAULT (''),
  despesa_naoincluso_nf varchar(255) DEFAULT (''),
  seguro_naoincluso_nf varchar(255) DEFAULT (''),
  desconto_naoincluso_nf varchar(255) DEFAULT (''),
  ipi_naoincluso_baseicms varchar(255) DEFAULT (''),
  frete_naoincluso_baseicms varchar(255) DEFAULT (''),
  despesa_naoincluso_baseicms varchar(255) DEFAULT (''),
  nf_importada varchar(255) DEFAULT (''),
  observacao varchar(max) DEFAULT (''),
  status_nf_entrada varchar(255) DEFAULT (''),
  usuario_cadastro_id int DEFAULT (0),
  modelo varchar(255) DEFAULT (''),
  valor_frete_digitado decimal(18,4) DEFAULT (0),
  valor_despesas_digitado decimal(18,4) DEFAULT (0),
  valor_seguro_digitado decimal(18,4) DEFAULT (0),
  nf_saida_id int DEFAULT (0),
  valor_desconto_digitado decimal(18,4) DEFAULT (0),
  base_fcp decimal(18,4) DEFAULT (0),
  base_fcp_st decimal(18,4) DEFAULT (0),
  valor_fcp decimal(18,4) DEFAULT (0),
  valor_fcp_st decimal(18,4) DEFAULT (0),
  valor_frete_nao_incluso decimal(18,4) DEFAULT (0),
  valor_seguro_nao_incluso decimal(18,4) DEFAULT (0),
  valor_despesa_nao_incluso decimal(18,4) DEFAULT (0),
  valor_icms_st_nao_incluso decimal(18,4) DEFAULT (0),
  valor_icms_desonerado decimal(18,4) DEFAULT (0),
  valor_icms_st_digitado decimal(18,4) DEFAULT (0),
  tipo_emitente varchar(1) DEFAULT ('N'),
  nao_atualiza_preco_custo varchar(255) DEFAULT (''),
  cbs_ibs_total_base decimal(18,4) DEFAULT (0),
  ibs_total_valor decimal(18,4) DEFAULT (0),
  ibs_total_credito decimal(18,4) DEFAULT (0),
  cbs_total_valor decimal(18,4) DEFAULT (0),
  cbs_total_credito decimal(18,4) DEFAULT (0),
  is_total_base decimal(18,4) DEFAULT (0),
  is_total_valor decimal(18,4) DEFAULT (0),
  cbs_total_diferimento decimal(18,4) DEFAULT (0),
  ibs_total_diferimento_uf decimal(18,4) DEFAULT (0),
  ibs_total_diferimento_mun decimal(18,4) DEFAULT (0),
  cbs_total_dev_tributos decimal(18,4) DEFAULT (0),
  ibs_total_dev_tributos_uf decimal(18,4) DEFAULT (0),
  ibs_total_dev_tributos_mun decimal(18,4) DEFAULT (0),
  descontar_icms_desonerado varchar(255) DEFAULT (''),
  plano_conta_id int DEFAULT (0),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  naocalcularbasecalculo varchar(1) DEFAULT ('N'),
  ratear_desconto varchar(1) DEFAULT ('N'),
  ratear_despesa varchar(1) DEFAULT ('N'),
  ratear_frete varchar(1) DEFAULT ('N'),
  ratear_seguro varchar(1) DEFAULT ('N'),
  remarcou_preco varchar(1) DEFAULT ('N'),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE conta_movimentacao (
  conta_movimentacao_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  empresa_id int DEFAULT (0),
  plano_conta_id int DEFAULT (0),
  conta_bancaria_id int DEFAULT (0),
  pagamento_id int DEFAULT (0),
  centro_receita_id int DEFAULT (0),
  centro_custo_id int DEFAULT (0),
  data_lancamento datetime,
  valor_debito decimal(18,4) DEFAULT (0),
  valor_credito decimal(18,4) DEFAULT (0),
  observacao varchar(max) DEFAULT (''),
  historico_id int DEFAULT (0),
  usuario_cadastro_id int DEFAULT (0),
  conta_pagar_receber_id int DEFAULT (0),
  nf_entrada_id int DEFAULT (0),
  nf_saida_id int DEFAULT (0),
  data_competencia datetime,
  conta_movimentacao_transferencia_id int DEFAULT (0),
  forma_pagamento_id int DEFAULT (0),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE plano_conta (
  plano_conta_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  cod_conta varchar(255) DEFAULT (''),
  descricao_conta varchar(1000) DEFAULT (''),
  tipo_conta varchar(255) DEFAULT (''),
  classificao_conta varchar(255) DEFAULT (''),
  codpai_conta varchar(255) DEFAULT (''),
  saldo_inicial_conta decimal(18,4) DEFAULT (0),
  fluxocaixa_conta varchar(255) DEFAULT (''),
  tipodespesa_conta varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0),
  inativo varchar(1) DEFAULT ('N'),
  exibir_dre varchar(1) DEFAULT ('N'),
  cod_gerencial varchar(30),
  plano_conta_contabil_id int
)
GO

CREATE TABLE produto_estoque (
  produto_estoque_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  produto_id int DEFAULT (0),
  local_estoqueid int DEFAULT (0),
  quantidade decimal(18,4) DEFAULT (0),
  quantidade_pedido decimal(18,4) DEFAULT (0),
  quantidade_reservada decimal(18,4) DEFAULT (0)
)
GO

CREATE TABLE nf_saida_xml (
  nf_saida_id int DEFAULT (0),
  xml_retorno varchar(max),
  xml_envio varchar(max) DEFAULT (''),
  xml_cancelamento varchar(max),
  empresa_id int DEFAULT (0),
  data_emissao datetime,
  chavenfe varchar(255) DEFAULT (''),
  xml_arquivado varchar(max) DEFAULT ('')
)
GO

CREATE TABLE unidade_medida (
  unidade_medida_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_unidade_medida varchar(255) DEFAULT (''),
  fator_conversao_entrada decimal(18,4) DEFAULT (0),
  fator_conversao_saida decimal(18,4) DEFAULT (0),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0),
  sigla_saida varchar(255) DEFAULT (''),
  sigla_entrada varchar(255) DEFAULT (''),
  operador varchar(255) DEFAULT (''),
  venda_fracionada varchar(255) DEFAULT (''),
  descricao_unidade_medida varchar(1000) DEFAULT ('')
)
GO

CREATE TABLE grupo (
  grupo_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_grupo varchar(255) DEFAULT (''),
  empresa_id int DEFAULT (0),
  data_cadastro datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_alteracao_id int DEFAULT (0),
  margem_maxima decimal(18,4) DEFAULT (0),
  margem_minima decimal(18,4) DEFAULT (0),
  margem_padrao decimal(18,4) DEFAULT (0),
  exiber_cardapio varchar(1) DEFAULT ('N'),
  comissao_venda decimal(18,4) DEFAULT (0),
  foto varbinary(max),
  margem_bruta decimal(18,4) DEFAULT (0),
  guid_pos varchar(50) DEFAULT (''),
  guid_rallavik varchar(50)
)
GO

CREATE TABLE tipo_piscofins (
  tipo_piscofins_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_tipo varchar(255) DEFAULT (''),
  aliq_pis decimal(18,4) DEFAULT (0),
  aliq_cofins decimal(18,4) DEFAULT (0),
  cst_entrada int DEFAULT (0),
  cst_saida int DEFAULT (0),
  usuario_cadastro_id int DEFAULT (0),
  aliq_pis_credito decimal(18,4) DEFAULT (0),
  aliq_cofins_credito decimal(18,4) DEFAULT (0),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_tabela_sped datetime,
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  datahorarquivo varchar(1000) DEFAULT (''),
  hora_cadastro time DEFAULT (GETDATE()),
  hora_tabela_sped time,
  hora_ultima_alteracao time,
  plano_conta_contabil_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE mesa (
  mesa_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_mesa varchar(255) DEFAULT (''),
  status_mesa varchar(255) DEFAULT (''),
  mesa_criada varchar(1) DEFAULT ('N'),
  setor_id int DEFAULT (0),
  consumacao_minina decimal(18,4) DEFAULT (0),
  taxa_servico decimal(18,4) DEFAULT (0),
  couvert decimal(18,4) DEFAULT (0),
  atendimento_balcao varchar(1) DEFAULT ('N'),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0),
  tipo varchar(255) DEFAULT (''),
  empresa_id int DEFAULT (0)
)
GO

CREATE TABLE login (
  login_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  pessoa_id int DEFAULT (0),
  nome_login varchar(255) DEFAULT (''),
  supervisor varchar(1) DEFAULT ('N'),
  operador varchar(255) DEFAULT (''),
  administrador varchar(1) DEFAULT ('N'),
  grupo_usuario_retaguarda_id int DEFAULT (0),
  grupo_usuario_nfce_id int DEFAULT (0),
  senha varchar(1000) DEFAULT (''),
  inativo varchar(1) DEFAULT ('N'),
  grupo_usuario_pdv_id int DEFAULT (0),
  grupo_usuario_restaurante_id int DEFAULT (0),
  clube_desconto_sincronizado varchar(1) DEFAULT ('N')
)
GO

CREATE TABLE empresa (
  empresa_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_empresa varchar(255) DEFAULT (''),
  razao_social varchar(255) DEFAULT (''),
  logradouro varchar(255) DEFAULT (''),
  numero varchar(255) DEFAULT (''),
  complemento varchar(1000) DEFAULT (''),
  referencia varchar(1000) DEFAULT (''),
  bairro varchar(255) DEFAULT (''),
  cep varchar(255) DEFAULT (''),
  codibge varchar(255) DEFAULT (''),
  email varchar(1000) DEFAULT (''),
  telefone varchar(255) DEFAULT (''),
  ie varchar(255) DEFAULT (''),
  im varchar(255) DEFAULT (''),
  cnpj varchar(255) DEFAULT (''),
  cnae varchar(255) DEFAULT (''),
  nfe_versaomanual varchar(255) DEFAULT (''),
  nfe_ambiente varchar(255) DEFAULT (''),
  nfe_nomecertificado varchar(max) DEFAULT (''),
  danfe_imprimirduplicatas varchar(255) DEFAULT (''),
  nfe_timeout varchar(255) DEFAULT (''),
  website varchar(255) DEFAULT (''),
  idtoken varchar(max) DEFAULT (''),
  token varchar(max) DEFAULT (''),
  logo varbinary(max),
  ie_substituto varchar(255) DEFAULT (''),
  suframa varchar(255) DEFAULT (''),
  ind_perfil int DEFAULT (0),
  ind_ativ int DEFAULT (0),
  bloquear_venda_nfce varchar(255) DEFAULT (''),
  numeroinicial int DEFAULT (0),
  serie varchar(255) DEFAULT (''),
  ind_ativ_pis_cofins int DEFAULT (0),
  ind_nat_pj_pis_cofins varchar(255) DEFAULT (''),
  cnpj_matriz varchar(255) DEFAULT (''),
  numero_inicial_cte int DEFAULT (0),
  serie_cte varchar(255) DEFAULT (''),
  numero_inicial_mdfe int DEFAULT (0),
  serie_mdfe varchar(255) DEFAULT (''),
  tpamb_mdfe int DEFAULT (0),
  usuario_cadastro_id int DEFAULT (0),
  cnpj_autorizado1 varchar(255) DEFAULT (''),
  cnpj_autorizado2 varchar(255) DEFAULT (''),
  cnpj_autorizado3 varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  guid_rallavik varchar(255) DEFAULT (''),
  inativa varchar(1) DEFAULT ('N'),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE caixa_abertura_fechamento (
  caixa_abertura_fechamento_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  empresa_id int DEFAULT (0),
  terminal_id int DEFAULT (0),
  data_movimento datetime,
  hora_abertura time,
  data_fechamento datetime,
  hora_fechamento time,
  operador_id int DEFAULT (0),
  supervisor_id int DEFAULT (0),
  observacao varchar(max) DEFAULT (''),
  sincronizado varchar(1) DEFAULT ('N')
)
GO

CREATE TABLE caixa_movimento (
  caixa_movimento_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  caixa_turnos_id int DEFAULT (0),
  tipo_movimento int DEFAULT (0),
  operador_id int DEFAULT (0),
  supervisor_id int DEFAULT (0),
  forma_pagamento_id int DEFAULT (0),
  valor_movimento decimal(18,4) DEFAULT (0),
  observacao varchar(max) DEFAULT (''),
  nf_saida_id int DEFAULT (0),
  sincronizado varchar(1) DEFAULT ('N'),
  numero_nota int DEFAULT (0),
  serie varchar(255) DEFAULT (''),
  modelo varchar(255) DEFAULT (''),
  pagamento_id int DEFAULT (0),
  data_cadastro datetime DEFAULT (GETDATE())
)
GO

CREATE TABLE aliquota_ecf (
  aliquota_ecf_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  cod_aliquota_ecf varchar(255) DEFAULT (''),
  nome_aliquota_ecf varchar(255) DEFAULT (''),
  icms decimal(18,4) DEFAULT (0),
  cod_cst varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0),
  cfop_venda varchar(255) DEFAULT (''),
  reducao_base_calculo decimal(18,4) DEFAULT (0),
  cfop_venda_nfe varchar(255) DEFAULT (''),
  cbenef varchar(255) DEFAULT ('')
)
GO

CREATE TABLE produto_validade (
  produto_id int DEFAULT (0),
  data_validade datetime,
  quantidade_entrada decimal(18,4) DEFAULT (0),
  quantidade_saida decimal(18,4) DEFAULT (0),
  item_id int DEFAULT (0),
  nf_entrada_id int DEFAULT (0),
  nf_saida_id int DEFAULT (0),
  consolidado varchar(1) DEFAULT ('N'),
  local_estoque_id int DEFAULT (0),
  empresa_id int DEFAULT (0),
  controle_perda_id int DEFAULT (0)
)
GO

CREATE TABLE caixa_turnos (
  caixa_turnos_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  caixa_abertura_fechamento_id int DEFAULT (0),
  operador_id int DEFAULT (0),
  supervisor_id int DEFAULT (0),
  hora_abertura time,
  turno int DEFAULT (0),
  hora_fechamento time,
  conferido varchar(1) DEFAULT ('N'),
  sincronizado varchar(1) DEFAULT ('N'),
  status_envio_scantech varchar(255) DEFAULT (''),
  total_caixa decimal(18,4) DEFAULT (0),
  total_conferido decimal(18,4) DEFAULT (0)
)
GO

CREATE TABLE natureza_operacao (
  natureza_operacao_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_natureza varchar(255) DEFAULT (''),
  tipo varchar(255) DEFAULT (''),
  substituicao_documento_fiscal varchar(255) DEFAULT (''),
  plano_conta_id int
)
GO

CREATE TABLE conta_mesa_itens (
  conta_mesa_itens_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  conta_mesa_id int DEFAULT (0),
  cardapio_id int DEFAULT (0),
  quantidade decimal(18,4) DEFAULT (0),
  vendedor_id int DEFAULT (0),
  preco_venda decimal(18,4) DEFAULT (0),
  observacoes varchar(max) DEFAULT (''),
  comissao_guia decimal(18,4) DEFAULT (0),
  pizza_mista varchar(1) DEFAULT ('N'),
  lugar varchar(255) DEFAULT (''),
  conta_mesa_itens_id_pai int DEFAULT (0),
  comissao_garcon decimal(18,4) DEFAULT (0),
  composicao_pizza varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  status_pedido varchar(255) DEFAULT (''),
  valor_couvert decimal(18,4) DEFAULT (0),
  valor_desconto decimal(18,4) DEFAULT (0),
  valor_gorjeta decimal(18,4) DEFAULT (0),
  valor_taxa_servico decimal(18,4) DEFAULT (0)
)
GO

CREATE TABLE conta_mesa (
  conta_mesa_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_mesa varchar(255) DEFAULT (''),
  vendedor_id int DEFAULT (0),
  guia_id int DEFAULT (0),
  subtotal decimal(18,4) DEFAULT (0),
  valor_taxa_servico decimal(18,4) DEFAULT (0),
  valor_couvert decimal(18,4) DEFAULT (0),
  valor_desconto decimal(18,4) DEFAULT (0),
  valor_total decimal(18,4) DEFAULT (0),
  data_movimento datetime,
  pessoa_id int DEFAULT (0),
  quantidade_pessoas int DEFAULT (0),
  turno_id int DEFAULT (0),
  empresa_id int DEFAULT (0),
  taxa_entrega decimal(18,4) DEFAULT (0),
  tipo_mesa varchar(255) DEFAULT (''),
  usuario_cadastro_id int DEFAULT (0),
  conta_mesa_status varchar(1) DEFAULT ('N'),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  nf_saida_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0),
  valor_gorjeta decimal(18,4) DEFAULT (0)
)
GO

CREATE TABLE pessoa_documento (
  pessoa_documento_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  pessoa_id int DEFAULT (0),
  ie varchar(255) DEFAULT (''),
  im varchar(255) DEFAULT (''),
  cpfcnpj varchar(255) DEFAULT (''),
  rg varchar(255) DEFAULT (''),
  orgao_emissor_rg varchar(255) DEFAULT (''),
  data_emissao_rg datetime,
  pis varchar(255) DEFAULT (''),
  cnh varchar(255) DEFAULT (''),
  ctps varchar(255) DEFAULT (''),
  titulo_eleitor varchar(255) DEFAULT (''),
  titulo_zona varchar(255) DEFAULT (''),
  titulo_secao varchar(255) DEFAULT ('')
)
GO

CREATE TABLE forma_pagamento (
  forma_pagamento_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_forma_pagamento varchar(255) DEFAULT (''),
  plano_conta_venda_id int DEFAULT (0),
  centro_receita_venda_id int DEFAULT (0),
  conta_bancaria_venda_id int DEFAULT (0),
  plano_conta_compra_id int DEFAULT (0),
  centro_custo_compra_id int DEFAULT (0),
  conta_bancaria_compra_id int DEFAULT (0),
  plano_conta_pagamento_id int DEFAULT (0),
  centro_custo_pagamento_id int DEFAULT (0),
  conta_bancaria_pagamento_id int DEFAULT (0),
  hitorico_pagamento_id int DEFAULT (0),
  plano_conta_recebimento_id int DEFAULT (0),
  centro_receita_recebimento_id int DEFAULT (0),
  conta_bancaria_recebimento_id int DEFAULT (0),
  hitorico_recebimento_id int DEFAULT (0),
  destino varchar(255) DEFAULT (''),
  exibir_conta_pagamento varchar(255) DEFAULT (''),
  exibir_conta_recebimento varchar(255) DEFAULT (''),
  tecla_fechamento varchar(255) DEFAULT (''),
  cartao varchar(255) DEFAULT (''),
  tef varchar(255) DEFAULT (''),
  inativo varchar(1) DEFAULT ('N'),
  departamento_venda_id int DEFAULT (0),
  departamento_compra_id int DEFAULT (0),
  departamento_recebimento_id int DEFAULT (0),
  departamento_pagamento_id int DEFAULT (0),
  tipo_documento_id_compra_id int DEFAULT (0),
  tipo_documento_id_recebimento_id int DEFAULT (0),
  tipo_documento_id_pagamento_id int DEFAULT (0),
  tipo_documento_id_venda_id int DEFAULT (0),
  troco varchar(255) DEFAULT (''),
  tipo varchar(255) DEFAULT (''),
  valor_minimo_venda decimal(18,4) DEFAULT (0),
  percentual_desconto decimal(18,4) DEFAULT (0),
  administradora_cartao_id int DEFAULT (0),
  forma_pagamento_nfe_id varchar(255) DEFAULT (''),
  codigo_adm_mfe_sat varchar(255) DEFAULT (''),
  pix_direto varchar(255) DEFAULT (''),
  comissao_venda decimal(18,4) DEFAULT (0),
  finaliza_pv varchar(255) DEFAULT ('')
)
GO

CREATE TABLE local_estoque (
  local_estoque_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome varchar(255) DEFAULT (''),
  empresa_id int DEFAULT (0),
  data_cadastro datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE nf_saida_pagamentos (
  saida_pagamentos_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  valor decimal(18,4) DEFAULT (0),
  troco decimal(18,4) DEFAULT (0),
  forma_pagamento_id int DEFAULT (0),
  cartao varchar(255) DEFAULT (''),
  nf_saida_id int DEFAULT (0),
  caixa_turnos_id int DEFAULT (0)
)
GO

CREATE TABLE pessoa_endereco (
  pessoa_endereco_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  pessoa_id int DEFAULT (0),
  logradouro varchar(255) DEFAULT (''),
  numero varchar(255) DEFAULT (''),
  complemento varchar(1000) DEFAULT (''),
  referencia varchar(1000) DEFAULT (''),
  bairro varchar(255) DEFAULT (''),
  cep varchar(255) DEFAULT (''),
  codibge varchar(255) DEFAULT (''),
  codigo_pais int DEFAULT (0)
)
GO

CREATE TABLE cidade (
  cod_cidade varchar(255) DEFAULT (''),
  nome_cidade varchar(255) DEFAULT (''),
  estado varchar(255) DEFAULT ('')
)
GO

CREATE TABLE pessoa_venda (
  pessoa_venda_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  pessoa_id int DEFAULT (0),
  rota_id int DEFAULT (0),
  vendedor_id int DEFAULT (0),
  planoconta_id int DEFAULT (0),
  tipo_venda_id int DEFAULT (0),
  departamento_id int DEFAULT (0),
  descontomaximo decimal(18,4) DEFAULT (0),
  limitecredito decimal(18,4) DEFAULT (0),
  saldo_credor decimal(18,4) DEFAULT (0),
  saldo_devedor decimal(18,4) DEFAULT (0),
  vendedor varchar(1) DEFAULT ('N'),
  bloqueio varchar(1) DEFAULT ('N'),
  motivo_bloqueio varchar(max) DEFAULT (''),
  tipo_bloqueio varchar(255) DEFAULT (''),
  comissao_venda decimal(18,4) DEFAULT (0),
  forma_pagamento_id int DEFAULT (0),
  dia_pagamento int DEFAULT (0),
  login_palm varchar(255) DEFAULT (''),
  senha_palm varchar(1000) DEFAULT (''),
  condicao_pagamento_id int DEFAULT (0),
  senha_farmacia_popular varchar(1000) DEFAULT (''),
  permitir_venda_limite_ultrapassado varchar(255) DEFAULT ('')
)
GO

CREATE TABLE venda_cartao (
  venda_cartao_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  bandeira_cartao_id int DEFAULT (0),
  nsu varchar(255) DEFAULT (''),
  nf_saida_id int DEFAULT (0),
  data_vencimento datetime,
  data_baixa datetime,
  valor_parcela decimal(18,4) DEFAULT (0),
  valor_venda decimal(18,4) DEFAULT (0),
  valor_recebido decimal(18,4) DEFAULT (0),
  forma_pagamento_id int DEFAULT (0),
  bandeira_tef varchar(255) DEFAULT (''),
  empresa_id int DEFAULT (0),
  pagamento_id int DEFAULT (0),
  data_pagamento datetime,
  sincronizado varchar(1) DEFAULT ('N'),
  tipo varchar(255) DEFAULT ('')
)
GO

CREATE TABLE pre_venda_item (
  pre_venda_item_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  pre_venda_id int DEFAULT (0),
  produto_id int DEFAULT (0),
  preco_custo decimal(18,4) DEFAULT (0),
  preco_venda decimal(18,4) DEFAULT (0),
  preco_vendido decimal(18,4) DEFAULT (0),
  percentual_acrescimo decimal(18,4) DEFAULT (0),
  acrescimos decimal(18,4) DEFAULT (0),
  percentual_desconto decimal(18,4) DEFAULT (0),
  descontos decimal(18,4) DEFAULT (0),
  quantidade decimal(18,4) DEFAULT (0),
  total_item decimal(18,4) DEFAULT (0),
  data_validade datetime,
  reservar_estoque varchar(1) DEFAULT ('N'),
  entrega int DEFAULT (0),
  sngpc_movimento_id int DEFAULT (0),
  local_estoque_id int DEFAULT (0),
  produto_id_kit int DEFAULT (0),
  quantidade_kit decimal(18,4) DEFAULT (0),
  observacao varchar(max) DEFAULT ('')
)
GO

CREATE TABLE cst_piscofins (
  cst_piscofins_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  cod_cst varchar(255) DEFAULT (''),
  descricao_cst varchar(1000) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_alteracao_id int DEFAULT (0),
  plano_conta_contabil_id int,
  tipo varchar(255) DEFAULT ('')
)
GO

CREATE TABLE cardapio_produto (
  cardapio_produto_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  cardapio_id int DEFAULT (0),
  produto_id int DEFAULT (0),
  preco_venda decimal(18,4) DEFAULT (0),
  quantidade decimal(18,4) DEFAULT (0),
  pizza varchar(255) DEFAULT (''),
  preco_venda_produto varchar(255) DEFAULT ('')
)
GO

CREATE TABLE sngpc_movimento (
  sngpc_movimento_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  pre_venda_id int DEFAULT (0),
  produto_id int DEFAULT (0),
  lote varchar(255) DEFAULT (''),
  medico_id int DEFAULT (0),
  tipo_receituario varchar(255) DEFAULT (''),
  numeracao_notificacao varchar(255) DEFAULT (''),
  data_prescricao datetime,
  nome_comprador varchar(255) DEFAULT (''),
  tipo_documento varchar(255) DEFAULT (''),
  numero_documento varchar(255) DEFAULT (''),
  orgao_expedidor varchar(255) DEFAULT (''),
  uf_documento varchar(255) DEFAULT (''),
  tipo_uso varchar(255) DEFAULT (''),
  idade int DEFAULT (0),
  sexo varchar(255) DEFAULT (''),
  cid varchar(255) DEFAULT (''),
  nome_paciente varchar(255) DEFAULT (''),
  quantidade decimal(18,4) DEFAULT (0),
  motivo_baixa varchar(max) DEFAULT (''),
  data_movimento datetime,
  usuario_cadastro_id int DEFAULT (0),
  empresa_id int DEFAULT (0),
  nf_saida_id int
)
GO

CREATE TABLE produto_ean (
  produto_ean_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  produto_id int DEFAULT (0),
  ean varchar(20) DEFAULT (''),
  descricao varchar(1000) DEFAULT ('')
)
GO

CREATE TABLE produto_kit (
  produto_kit_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  produto_id int DEFAULT (0),
  produto_id_2 int DEFAULT (0),
  quantidade_kit decimal(18,4) DEFAULT (0),
  desconto_kit decimal(18,4) DEFAULT (0),
  preco_venda_kit decimal(18,4) DEFAULT (0),
  preco_venda_padrao varchar(1) DEFAULT ('N')
)
GO

CREATE TABLE conta_pagar_receber_rateio (
  conta_pagar_receber_rateio_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  conta_pagar_receber_id int DEFAULT (0),
  percentual decimal(18,4) DEFAULT (0),
  centro_custo_id int DEFAULT (0)
)
GO

CREATE TABLE grade_movimento (
  grade_movimento_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  produto_grade_id int DEFAULT (0),
  quantidade decimal(18,4) DEFAULT (0),
  nf_entrada_id int DEFAULT (0),
  nf_saida_id int DEFAULT (0),
  local_estoque_id int DEFAULT (0),
  item_id int DEFAULT (0),
  pre_venda varchar(255) DEFAULT (''),
  pre_venda_id int DEFAULT (0),
  consolida_estoque varchar(1) DEFAULT ('N'),
  empresa_id int DEFAULT (0)
)
GO

CREATE TABLE manifestacao_nota (
  manifestacao_nota_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  chave_nfe varchar(255) DEFAULT (''),
  serie varchar(255) DEFAULT (''),
  numero_nota int DEFAULT (0),
  cpfcnpj_emitente varchar(255) DEFAULT (''),
  razao_social varchar(255) DEFAULT (''),
  ie varchar(255) DEFAULT (''),
  data_emissao date,
  tipo_operacao varchar(255) DEFAULT (''),
  valor_nf decimal(18,4) DEFAULT (0),
  situacao_nfe varchar(255) DEFAULT (''),
  nsu varchar(255) DEFAULT (''),
  aceito varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  natureza_operacao varchar(255) DEFAULT (''),
  empresa_id int DEFAULT (0),
  ciencia_nota varchar(1) DEFAULT ('N'),
  nota_lancada varchar(1) DEFAULT ('N'),
  xml_envio varchar(max) DEFAULT ('')
)
GO

CREATE TABLE terminal (
  terminal_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  empresa_id int DEFAULT (0),
  nome_terminal varchar(255) DEFAULT (''),
  tipo_terminal int DEFAULT (0),
  caminho_db_local varchar(1000) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_alteracao_id int DEFAULT (0),
  nome_estacao varchar(255) DEFAULT (''),
  sat_numero_serie varchar(255) DEFAULT (''),
  data_hora_ultimo_login datetime
)
GO

CREATE TABLE plano_conta_contabil (
  plano_conta_contabil_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  cod_nat_cc varchar(20) DEFAULT (''),
  ind_cta varchar(20) DEFAULT (''),
  nivel varchar(20) DEFAULT (''),
  cod_cta varchar(60) DEFAULT (''),
  nome_cta varchar(60) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0),
  cod_reduzido varchar(20) NOT NULL DEFAULT ('')
)
GO

CREATE TABLE produto_tributacao (
  produto_tributacao_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  produto_id int DEFAULT (0),
  ean varchar(255) DEFAULT (''),
  ncm varchar(255) DEFAULT (''),
  cest varchar(255) DEFAULT (''),
  tipo_piscofins_id int DEFAULT (0),
  cod_natureza_receita varchar(255) DEFAULT (''),
  cst_pis_cofins_entrada int DEFAULT (0),
  cst_pis_cofins_saida int DEFAULT (0),
  aliq_pis_entrada decimal(18,4) DEFAULT (0),
  aliq_pis_saida decimal(18,4) DEFAULT (0),
  aliq_cofins_entrada decimal(18,4) DEFAULT (0),
  aliq_cofins_saida decimal(18,4) DEFAULT (0),
  aliq_icms_saida decimal(18,4) DEFAULT (0),
  fcp decimal(18,4) DEFAULT (0),
  cfop_saida varchar(255) DEFAULT (''),
  cbenef varchar(255) DEFAULT (''),
  motivo_desoneracao varchar(max) DEFAULT (''),
  cod_ajuste_cbenef varchar(255) DEFAULT (''),
  cbs_ibs_cst varchar(255) DEFAULT (''),
  cclasstrib_codigo varchar(255) DEFAULT (''),
  cbs_aliquota decimal(18,4) DEFAULT (0),
  cbs_reducao_aliquota decimal(18,4) DEFAULT (0),
  ibs_aliquota decimal(18,4) DEFAULT (0),
  ibs_reducao_aliquota decimal(18,4) DEFAULT (0),
  aliquota_icms_desoneracao decimal(18,4) DEFAULT (0),
  cst_icms_saida varchar(255) DEFAULT (''),
  data_hora_sicronizacao datetime,
  reducao_base_calculo decimal(18,4) DEFAULT (0),
  status_sincronizacao varchar(1) DEFAULT ('N')
)
GO

CREATE TABLE caixa_forma_pagamentos (
  caixa_forma_pagamentos_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  caixa_movimento_id int DEFAULT (0),
  forma_pagamento_id int DEFAULT (0),
  nf_saida_id int DEFAULT (0),
  valor_forma_pagamentos decimal(18,4) DEFAULT (0),
  caixa_turnos_id int DEFAULT (0),
  sincronizado varchar(1) DEFAULT ('N')
)
GO

CREATE TABLE permissoes (
  permissoes_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  login_id int DEFAULT (0),
  nome_forma varchar(255) DEFAULT (''),
  insere varchar(1) DEFAULT ('N'),
  atualiza varchar(1) DEFAULT ('N'),
  deleta varchar(1) DEFAULT ('N'),
  consulta varchar(1) DEFAULT ('N'),
  relatorio varchar(1) DEFAULT ('N'),
  permitir varchar(1) DEFAULT ('N'),
  data_cadastro datetime DEFAULT (GETDATE()),
  hora_cadastro time DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  hora_ultima_alteracao time,
  usuario_alteracao_id int DEFAULT (0),
  modulo varchar(255) DEFAULT ('')
)
GO

CREATE TABLE promocao (
  promocao_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_promocao varchar(255) DEFAULT (''),
  data_inicial datetime,
  data_final datetime,
  domingo varchar(255) DEFAULT (''),
  segunda varchar(255) DEFAULT (''),
  terca varchar(255) DEFAULT (''),
  quarta varchar(255) DEFAULT (''),
  quinta varchar(255) DEFAULT (''),
  sexta varchar(255) DEFAULT (''),
  sabado varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_alteracao_id int DEFAULT (0),
  empresa_id int DEFAULT (0),
  promocao_cruzada varchar(255) DEFAULT (''),
  tipo_promocao int DEFAULT (0),
  quantidade_fixa decimal(18,4) DEFAULT (0)
)
GO

CREATE TABLE cardapio (
  cardapio_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  ean varchar(255) DEFAULT (''),
  nome_cardapio varchar(255) DEFAULT (''),
  grupo_id int DEFAULT (0),
  subgrupo_id int DEFAULT (0),
  categoria_id int DEFAULT (0),
  unidade_medida_id int DEFAULT (0),
  paga_comissao_guia varchar(255) DEFAULT (''),
  permite_alteracao_preco_venda varchar(255) DEFAULT (''),
  preco_venda decimal(18,4) DEFAULT (0),
  tamanho varchar(255) DEFAULT (''),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0),
  comissao_guia decimal(18,4) DEFAULT (0),
  comissao_garcon decimal(18,4) DEFAULT (0),
  data_cadastro datetime DEFAULT (GETDATE())
)
GO

CREATE TABLE transacao_tef (
  transacao_tef_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  data_transacao datetime,
  hora_transacao time,
  numcupom int DEFAULT (0),
  valor decimal(18,4) DEFAULT (0),
  status_transacao varchar(1) DEFAULT ('N'),
  cod_modalidade varchar(255) DEFAULT (''),
  tipo_modalidade varchar(255) DEFAULT (''),
  cod_rede varchar(255) DEFAULT (''),
  cod_bandeira varchar(255) DEFAULT (''),
  nsu_host varchar(255) DEFAULT (''),
  nsu varchar(255) DEFAULT (''),
  cod_autorizacao varchar(255) DEFAULT (''),
  nome_rede varchar(255) DEFAULT (''),
  desconto_cartao decimal(18,4) DEFAULT (0),
  valor_transacao decimal(18,4) DEFAULT (0),
  forma_pagamento_id int DEFAULT (0),
  comprovante_cliente varchar(255) DEFAULT (''),
  comprovante_estabelecimento varchar(255) DEFAULT (''),
  terminal_id int DEFAULT (0),
  nf_saida_id int DEFAULT (0),
  empresa_id int DEFAULT (0),
  sincronizado varchar(1) DEFAULT ('N')
)
GO

CREATE TABLE config (
  parametro varchar(100) NOT NULL,
  valorparametro varchar(max) NOT NULL DEFAULT (''),
  empresa_id int NOT NULL DEFAULT (1)
)
GO

CREATE TABLE bandeira_cartao (
  bandeira_cartao_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  percentual decimal(18,4) DEFAULT (0),
  nome_bandeira varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0),
  cnpj varchar(255) DEFAULT (''),
  codigo_tef varchar(255) DEFAULT (''),
  fornecedor_id int DEFAULT (0),
  prazo_recebimento int DEFAULT (0),
  bandeira_nfe_id int DEFAULT (0),
  inativa varchar(1) DEFAULT ('N')
)
GO

CREATE TABLE produtos_promocao (
  produtos_promocao_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  promocao_id int DEFAULT (0),
  preco_promocao decimal(18,4) DEFAULT (0),
  quantidade_maxima decimal(18,4) DEFAULT (0),
  produto_id_cruzado int DEFAULT (0),
  produto_id int DEFAULT (0),
  envio_mercadapp varchar(1) DEFAULT ('N'),
  tipo_desconto_por_quantidade varchar(255) DEFAULT (''),
  quantidade_desconto decimal(18,4) DEFAULT (0)
)
GO

CREATE TABLE cfop (
  cfop varchar(255) DEFAULT (''),
  nome_cfop varchar(255) DEFAULT (''),
  natureza_operacao_id int DEFAULT (0),
  plano_conta_contabil_id int,
  nao_movimenta_estoque varchar(1) DEFAULT ('N')
)
GO

CREATE TABLE conta_mesa_adiantamento (
  conta_mesa_adiantamento_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  conta_mesa_id int DEFAULT (0),
  forma_pagamento_id int DEFAULT (0),
  valor decimal(18,4) DEFAULT (0),
  usuario_cadastro_id int DEFAULT (0),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE cotacao_fornecedor (
  cotacao_fornecedor_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  cotacao_id int DEFAULT (0),
  fornecedor_id int DEFAULT (0),
  representante_id int DEFAULT (0),
  codigo_acesso varchar(255) DEFAULT ('')
)
GO

CREATE TABLE nf_saida_manifesto_documento (
  nf_saida_manifesto_documento_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  tpemit int DEFAULT (0),
  modelo varchar(255) DEFAULT (''),
  serie varchar(255) DEFAULT (''),
  nmdf int DEFAULT (0),
  dhemi datetime,
  ufini varchar(255) DEFAULT (''),
  uffim varchar(255) DEFAULT (''),
  qcte int DEFAULT (0),
  vcarga decimal(18,4) DEFAULT (0),
  cunid varchar(255) DEFAULT (''),
  qcarga decimal(18,4) DEFAULT (0),
  usuario_cadastro_id int DEFAULT (0),
  qnfe int DEFAULT (0),
  produto_id int DEFAULT (0),
  tipo_carga int DEFAULT (0),
  empresa_id int DEFAULT (0),
  chave_mdfe varchar(255) DEFAULT (''),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  encerrado varchar(255) DEFAULT (''),
  protocolo_cancelamento varchar(255) DEFAULT (''),
  protocolo_encerramento varchar(255) DEFAULT (''),
  protocolo_sefaz varchar(255) DEFAULT (''),
  recibo_sefaz varchar(255) DEFAULT (''),
  status_sefaz int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE transferencia (
  transferencia_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  data_transferencia datetime,
  empresa_origem int DEFAULT (0),
  empresa_destino int DEFAULT (0),
  local_estoque_origem int DEFAULT (0),
  local_estoque_destino int DEFAULT (0),
  status_transferencia varchar(255) DEFAULT (''),
  usuario_cadastro_id int DEFAULT (0)
)
GO

CREATE TABLE auditoria (
  auditoria_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  usuario_id int DEFAULT (0),
  data_cadastro datetime DEFAULT (GETDATE()),
  operacao varchar(255) DEFAULT (''),
  descricao varchar(1000) DEFAULT (''),
  nome_form varchar(255) DEFAULT (''),
  tipo varchar(255) DEFAULT (''),
  estacao varchar(255) DEFAULT (''),
  empresa_id int DEFAULT (0),
  sincronizado varchar(1) DEFAULT ('N')
)
GO

CREATE TABLE balanco_produto (
  balanco_produto_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  produto_id int DEFAULT (0),
  quantidade decimal(18,4) DEFAULT (0),
  preco_custo decimal(18,4) DEFAULT (0),
  balanco_id int DEFAULT (0),
  usuario_cadastro_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE cardapio_impressora (
  cardapio_impressora_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  cardapio_id int DEFAULT (0),
  impressora_id int DEFAULT (0)
)
GO

CREATE TABLE carga_status_terminal (
  terminal_id int DEFAULT (0),
  empresa_id int DEFAULT (0),
  arquivo varchar(1000) DEFAULT (''),
  tipo varchar(255) DEFAULT (''),
  data_processamento datetime,
  qtd_registros int DEFAULT (0),
  status varchar(255) DEFAULT (''),
  mensagem varchar(max) DEFAULT (''),
  data_ultima_sincronizacao datetime,
  ultimo_seq_sincronizado bigint DEFAULT (0)
)
GO

CREATE TABLE cest (
  cest_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  cest varchar(255) DEFAULT (''),
  ncm varchar(255) DEFAULT (''),
  descricao varchar(1000) DEFAULT (''),
  item varchar(255) DEFAULT (''),
  categoria varchar(255) DEFAULT (''),
  data_vigencia_inicial datetime,
  data_vigencia_final datetime,
  data_cadastro datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE cotacao_fornecedor_produto (
  cotacao_fornecedor_produto_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  cotacao_fornecedor_id int DEFAULT (0),
  produto_id int DEFAULT (0),
  preco_custo decimal(18,4) DEFAULT (0)
)
GO

CREATE TABLE nf_saida_conhecimento_frete (
  nf_saida_conhecimento_frete_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  cfop varchar(255) DEFAULT (''),
  natureza_operacao_id int DEFAULT (0),
  modelo varchar(255) DEFAULT (''),
  serie varchar(255) DEFAULT (''),
  nct int DEFAULT (0),
  data_emissao datetime,
  tpemis int DEFAULT (0),
  tpcte int DEFAULT (0),
  remetente_id int DEFAULT (0),
  destinatario_id int DEFAULT (0),
  pessoa_coleta_id int DEFAULT (0),
  tpserv int DEFAULT (0),
  retira int DEFAULT (0),
  vtprest decimal(18,4) DEFAULT (0),
  vrec decimal(18,4) DEFAULT (0),
  vcarga decimal(18,4) DEFAULT (0),
  propred varchar(255) DEFAULT (''),
  chave_cte varchar(255) DEFAULT (''),
  status_sefaz int DEFAULT (0),
  recibo_sefaz varchar(255) DEFAULT (''),
  protocolo_sefaz varchar(255) DEFAULT (''),
  cst varchar(255) DEFAULT (''),
  aliquota_icms decimal(18,4) DEFAULT (0),
  valor_icms decimal(18,4) DEFAULT (0),
  aliquota_pis decimal(18,4) DEFAULT (0),
  aliquota_cofins decimal(18,4) DEFAULT (0),
  valor_pis decimal(18,4) DEFAULT (0),
  valor_cofins decimal(18,4) DEFAULT (0),
  observacao varchar(max) DEFAULT (''),
  cif varchar(255) DEFAULT (''),
  usuario_cadastro_id int DEFAULT (0),
  empresa_id int DEFAULT (0),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  protocolo_cancelamento varchar(255) DEFAULT (''),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE pedido_compra (
  pedido_compra_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  empresaid int DEFAULT (0),
  natureza_operacao_id int DEFAULT (0),
  data_emissao datetime,
  data_previsao_entrega datetime,
  fornecedor_id int DEFAULT (0),
  condicao_pagamento_id int DEFAULT (0),
  qte_parcelas int DEFAULT (0),
  numero_pedido_compra int DEFAULT (0),
  valor_produtos decimal(18,4) DEFAULT (0),
  valor_frete decimal(18,4) DEFAULT (0),
  valor_ipi decimal(18,4) DEFAULT (0),
  valor_despesas decimal(18,4) DEFAULT (0),
  valor_seguro decimal(18,4) DEFAULT (0),
  valor_desconto decimal(18,4) DEFAULT (0),
  valor_icms decimal(18,4) DEFAULT (0),
  valor_icms_st decimal(18,4) DEFAULT (0),
  valor_iss decimal(18,4) DEFAULT (0),
  valor_pis decimal(18,4) DEFAULT (0),
  valor_cofins decimal(18,4) DEFAULT (0),
  valor_inss decimal(18,4) DEFAULT (0),
  valor_bonificacao decimal(18,4) DEFAULT (0),
  valor_despesa_financeira decimal(18,4) DEFAULT (0),
  valor_diferenca decimal(18,4) DEFAULT (0),
  valor_pedido_compra decimal(18,4) DEFAULT (0),
  base_icms decimal(18,4) DEFAULT (0),
  base_icms_st decimal(18,4) DEFAULT (0),
  base_pis decimal(18,4) DEFAULT (0),
  base_cofins decimal(18,4) DEFAULT (0),
  substituicao_tributacao_nao_incluso_nf varchar(255) DEFAULT (''),
  frete_naoincluso_nf varchar(255) DEFAULT (''),
  despesa_naoincluso_nf varchar(255) DEFAULT (''),
  seguro_naoincluso_nf varchar(255) DEFAULT (''),
  desconto_naoincluso_nf varchar(255) DEFAULT (''),
  ipi_naoincluso_baseicms varchar(255) DEFAULT (''),
  frete_naoincluso_baseicms varchar(255) DEFAULT (''),
  despesa_naoincluso_baseicms varchar(255) DEFAULT (''),
  observacao varchar(max) DEFAULT (''),
  status_pedido_compra varchar(255) DEFAULT (''),
  usuario_cadastro_id int DEFAULT (0),
  valor_frete_digitado decimal(18,4) DEFAULT (0),
  valor_despesas_digitado decimal(18,4) DEFAULT (0),
  valor_seguro_digitado decimal(18,4) DEFAULT (0),
  representante_id int DEFAULT (0),
  forma_pagamento_id int DEFAULT (0),
  valor_desconto_digitado decimal(18,4) DEFAULT (0),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_entrega datetime,
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  hora_cadastro time DEFAULT (GETDATE()),
  hora_ultima_alteracao time,
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE producao (
  producao_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  data_producao datetime,
  observacao varchar(max) DEFAULT (''),
  status_producao varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0),
  empresa_id int DEFAULT (0),
  local_estoque_id int DEFAULT (0)
)
GO

CREATE TABLE producao_item (
  producao_item_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  producao_id int DEFAULT (0),
  produto_id int DEFAULT (0),
  quantidade decimal(18,4) DEFAULT (0)
)
GO

CREATE TABLE producao_item_insumos (
  producao_item_insumos_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  producao_item_id int DEFAULT (0),
  produto_id int DEFAULT (0),
  quantidade decimal(18,4) DEFAULT (0)
)
GO

CREATE TABLE registro_sped (
  registro_sped_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  id_nota int DEFAULT (0),
  tipo varchar(255) DEFAULT (''),
  registro varchar(255) DEFAULT (''),
  data datetime,
  linha varchar(255) DEFAULT (''),
  sincronizado varchar(1) DEFAULT ('N'),
  tipo_sped varchar(255) DEFAULT (''),
  empresa_id int DEFAULT (0)
)
GO

CREATE TABLE sngpc_inventario (
  sngpc_inventario_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  produto_id int DEFAULT (0),
  lote varchar(255) DEFAULT (''),
  quantidade decimal(18,4) DEFAULT (0),
  data_inventario datetime,
  empresa_id int DEFAULT (0),
  usuario_cadastro_id int DEFAULT (0)
)
GO

CREATE TABLE transferencia_itens (
  transferencia_itens_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  transferencia_id int DEFAULT (0),
  produto_id int DEFAULT (0),
  quantidade decimal(18,4) DEFAULT (0),
  data_validade datetime
)
GO

CREATE TABLE movimenta_estoque (
  movimenta_estoque_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  empresa_id int DEFAULT (0),
  local_estoqueid int DEFAULT (0),
  produto_id int DEFAULT (0),
  operacao_movimenta_estoque_id int DEFAULT (0),
  estoque_anterior decimal(18,4) DEFAULT (0),
  quantidade decimal(18,4) DEFAULT (0),
  preco_custo decimal(18,4) DEFAULT (0),
  historico varchar(1000) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  hora_cadastro time DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  data_movimento datetime,
  nf_entrada_id int DEFAULT (0),
  nf_saida_id int DEFAULT (0),
  quantidadeanterior decimal(18,4) DEFAULT (0)
)
GO

CREATE TABLE secao (
  secao_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_secao varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE produto_promocao_combo (
  produto_promocao_combo_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_produto_promocao_combo varchar(255) DEFAULT (''),
  valor_compra decimal(18,4) DEFAULT (0),
  tag varchar(255) DEFAULT (''),
  produto_id int DEFAULT (0),
  percentual_desconto decimal(18,4) DEFAULT (0),
  quantidade_item int DEFAULT (0),
  inativo varchar(1) DEFAULT ('N'),
  usuario_cadastro_id int DEFAULT (0),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE caixa_turnos_cancelamneto_nfce_aberto (
  caixa_turnos_cancelamneto_nfce_aberto_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  caixa_turnos_id int DEFAULT (0),
  produto_id int DEFAULT (0),
  quantidade decimal(18,4) DEFAULT (0),
  valor decimal(18,4) DEFAULT (0),
  operador_id int DEFAULT (0),
  supervisor_id int DEFAULT (0),
  tipo varchar(255) DEFAULT (''),
  data_hora_cancelamento datetime,
  numero_nota int DEFAULT (0),
  serie varchar(255) DEFAULT (''),
  sincronizado varchar(1) DEFAULT ('N')
)
GO

CREATE TABLE comandas (
  baixado varchar(1) DEFAULT ('N'),
  data_cadastro datetime DEFAULT (GETDATE()),
  mesa varchar(255)
)
GO

CREATE TABLE ibpt (
  ibpt_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  codigo varchar(255) DEFAULT (''),
  ex varchar(255) DEFAULT (''),
  tipo varchar(255) DEFAULT (''),
  descricao varchar(1000) DEFAULT (''),
  nacionalfederal decimal(18,4) DEFAULT (0),
  importadosfederal decimal(18,4) DEFAULT (0),
  estadual decimal(18,4) DEFAULT (0),
  municipal decimal(18,4) DEFAULT (0),
  vigenciainicio datetime,
  vigenciafim datetime,
  chave varchar(255) DEFAULT (''),
  versao varchar(255) DEFAULT (''),
  fonte varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE natureza_receita_sped (
  natureza_receita_sped_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  tipo_pis_cofins_id int DEFAULT (0),
  codigo_natureza_receita varchar(255) DEFAULT (''),
  nome_natureza_receita varchar(255) DEFAULT (''),
  data_inicial datetime,
  data_final datetime,
  ncm varchar(255) DEFAULT (''),
  ncm_excecao varchar(255) DEFAULT (''),
  unidade varchar(255) DEFAULT (''),
  aliquota_pis_quantidade int DEFAULT (0),
  aliquota_pis_percentual decimal(18,4) DEFAULT (0),
  aliquota_cofins_quantidade int DEFAULT (0),
  aliquota_cofins_percentual decimal(18,4) DEFAULT (0),
  importada varchar(255) DEFAULT ('')
)
GO

CREATE TABLE pagamento_forma (
  pagamento_forma_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  valor decimal(18,4) DEFAULT (0),
  forma_pagamento_id int DEFAULT (0),
  pagamento_id int DEFAULT (0)
)
GO

CREATE TABLE pessoa_vale_credito (
  pessoa_vale_credito_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  pessoa_id int DEFAULT (0),
  nf_saida_id int DEFAULT (0),
  valor decimal(18,4) DEFAULT (0),
  data_movimento datetime,
  data_cadastro datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  empresa_id int DEFAULT (0),
  terminal_id int DEFAULT (0),
  observacao varchar(max) DEFAULT (''),
  sincronizado varchar(1) DEFAULT ('N'),
  pagamento_id int DEFAULT (0)
)
GO

CREATE TABLE recebimento_forma (
  recebimento_forma_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  valor decimal(18,4) DEFAULT (0),
  forma_pagamento_id int DEFAULT (0),
  pagamento_id int DEFAULT (0)
)
GO

CREATE TABLE categoria (
  categoria_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  subgrupo_id int DEFAULT (0),
  nome_categoria varchar(255) DEFAULT (''),
  usuario_cadastro_id int DEFAULT (0),
  margem_minima decimal(18,4) DEFAULT (0),
  margem_maxima decimal(18,4) DEFAULT (0),
  margem_padrao decimal(18,4) DEFAULT (0),
  margem_bruta decimal(18,4) DEFAULT (0),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE entrega (
  entrega_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nf_saida_id int DEFAULT (0),
  cupom_fiscal_id int DEFAULT (0),
  data_previsao_entrega datetime,
  produto_id int DEFAULT (0),
  quantidade decimal(18,4) DEFAULT (0),
  usuario_cadastro_id int DEFAULT (0),
  pessoa_id int DEFAULT (0),
  quantidade_entregue decimal(18,4) DEFAULT (0),
  tipo_entrega int DEFAULT (0),
  empresa_id int DEFAULT (0),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  status_entrega varchar(255) DEFAULT (''),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE estado (
  estado_id int NOT NULL PRIMARY KEY,
  aliquota_interestadual decimal(18,4) DEFAULT (0),
  sigla_estado varchar(255) DEFAULT ('')
)
GO

CREATE TABLE etiqueta_config (
  etiqueta_config_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  etiquetas_modelo_id int DEFAULT (0),
  linguagem varchar(255) DEFAULT (''),
  linha varchar(255) DEFAULT (''),
  tamanho_descricao int DEFAULT (0),
  descricao_quebra_linha varchar(1000) DEFAULT ('')
)
GO

CREATE TABLE impressora (
  impressora_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_impressora varchar(255) DEFAULT (''),
  setor_id int DEFAULT (0),
  caminho_impressora varchar(1000) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE pais (
  pais_id int NOT NULL PRIMARY KEY,
  nome_pais varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE pessoa_contato (
  pessoa_contato_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  pessoa_id int DEFAULT (0),
  nome_contato varchar(255) DEFAULT (''),
  telefone_celular varchar(255) DEFAULT (''),
  telefone_residencial varchar(255) DEFAULT (''),
  telefone_comercial varchar(255) DEFAULT (''),
  facebook varchar(255) DEFAULT (''),
  whatsapp varchar(255) DEFAULT (''),
  email varchar(1000) DEFAULT (''),
  site varchar(255) DEFAULT (''),
  linkedin varchar(255) DEFAULT (''),
  skype varchar(255) DEFAULT ('')
)
GO

CREATE TABLE pessoa_grupo_comissao (
  pessoa_grupo_comissao_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  pessoa_id int DEFAULT (0),
  grupo_id int DEFAULT (0)
)
GO

CREATE TABLE pre_venda_pagamentos (
  pre_venda_pagamentos_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  valor decimal(18,4) DEFAULT (0),
  troco decimal(18,4) DEFAULT (0),
  forma_pagamento_id int DEFAULT (0),
  cartao varchar(255) DEFAULT (''),
  pre_venda_id int DEFAULT (0),
  percentual_desconto decimal(18,4) DEFAULT (0)
)
GO

CREATE TABLE produto_medicamento (
  produto_id int DEFAULT (0),
  registro_ms varchar(255) DEFAULT (''),
  classe_terapeutica varchar(255) DEFAULT (''),
  laboratorio_id int DEFAULT (0),
  unidade_medida_id int DEFAULT (0),
  principio_ativo varchar(255) DEFAULT (''),
  substancia_id int DEFAULT (0),
  qte_emb int DEFAULT (0),
  valor_comprimido decimal(18,4) DEFAULT (0),
  uso_medicamento int DEFAULT (0),
  farmacia_popular varchar(1) DEFAULT ('N')
)
GO

CREATE TABLE produto_partes_boi (
  produto_partes_boi_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  produto_id int DEFAULT (0),
  produto_id2 int DEFAULT (0),
  porcentagem decimal(18,4) DEFAULT (0)
)
GO

CREATE TABLE scantech_promocao (
  scantech_promocao_id int NOT NULL PRIMARY KEY,
  titulo varchar(255) DEFAULT (''),
  descripcion varchar(255) DEFAULT (''),
  tipo varchar(255) DEFAULT (''),
  vigencia_desde datetime,
  vigencia_hasta datetime,
  limite_promociones_por_ticket varchar(255) DEFAULT (''),
  autor varchar(255) DEFAULT (''),
  ativo varchar(1) DEFAULT ('S')
)
GO

CREATE TABLE terminal_configuracao (
  terminal_configuracao_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  terminal_id int DEFAULT (0),
  balanca_modelo int DEFAULT (0),
  balanca_porta varchar(255) DEFAULT (''),
  balanca_velocidade int DEFAULT (0),
  etiqueta_tamanho_codigo int DEFAULT (0),
  etiqueta_tipo varchar(255) DEFAULT (''),
  tef varchar(255) DEFAULT (''),
  avancar_linhas int DEFAULT (0),
  nome_log varchar(max) DEFAULT (''),
  serie_nfec varchar(255) DEFAULT (''),
  numero_nota_nfec varchar(255) DEFAULT (''),
  impressora_padrao varchar(255) DEFAULT (''),
  tipo_papel int DEFAULT (0),
  certificado varchar(max) DEFAULT (''),
  tipo_emissao varchar(255) DEFAULT (''),
  motivo_contingencia varchar(max) DEFAULT (''),
  ativar_balanca_f2 varchar(255) DEFAULT (''),
  gaveta varchar(255) DEFAULT (''),
  portaimpressora varchar(255) DEFAULT (''),
  modeloimpressora varchar(255) DEFAULT (''),
  resolucao varchar(255) DEFAULT (''),
  senha_certificado varchar(max) DEFAULT (''),
  tipo_certificado varchar(max) DEFAULT (''),
  habilitar_localdb varchar(255) DEFAULT (''),
  permitir_emissao_nota_pre_venda varchar(255) DEFAULT (''),
  chave_farmacia_popular varchar(255) DEFAULT (''),
  porta_impressora_matricial varchar(255) DEFAULT (''),
  ip_servidor_tef varchar(255) DEFAULT (''),
  client_id_pix varchar(255) DEFAULT ('')
)
GO

CREATE TABLE menu_permissao (
  menu_permissao_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  login_id int DEFAULT (0),
  nome_form varchar(255) DEFAULT (''),
  insere varchar(1) DEFAULT ('N'),
  atualiza varchar(1) DEFAULT ('N'),
  deleta varchar(1) DEFAULT ('N'),
  consulta varchar(1) DEFAULT ('N'),
  relatorio varchar(1) DEFAULT ('N'),
  auditoria varchar(1) DEFAULT ('N'),
  nome varchar(255) DEFAULT (''),
  menu varchar(255),
  modulo varchar(255) DEFAULT ('')
)
GO

CREATE TABLE forma_pagamento_cartao (
  forma_pagamento_cartao_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  forma_pagamento_id int DEFAULT (0),
  bandeira_cartao_id int DEFAULT (0)
)
GO

CREATE TABLE banco (
  banco_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  codbanco varchar(255) DEFAULT (''),
  nome_banco varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE nf_saida_itens_producao (
  nf_saida_itens_producao_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nf_saida_itens_id int DEFAULT (0),
  produto_id int DEFAULT (0),
  quantidade decimal(18,4) DEFAULT (0),
  consolida_estoque varchar(255) DEFAULT (''),
  local_estoque_id int DEFAULT (0)
)
GO

CREATE TABLE balanco (
  balanco_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  data_balanco datetime,
  nome_balanco varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0),
  local_estoque_id int DEFAULT (0),
  empresa_id int DEFAULT (0)
)
GO

CREATE TABLE cenario (
  id varchar(255) NOT NULL PRIMARY KEY,
  nome varchar(255) DEFAULT (''),
  referencia varchar(1000) DEFAULT (''),
  cnpj_empresa varchar(255) DEFAULT (''),
  origem varchar(255) DEFAULT (''),
  saida varchar(255) DEFAULT (''),
  uf_entrada varchar(255) DEFAULT (''),
  uf_saida varchar(255) DEFAULT (''),
  outros varchar(255) DEFAULT (''),
  tipo_empresa_origem varchar(255) DEFAULT ('')
)
GO

CREATE TABLE cfop_credito_pis_cofins (
  cfop_credito_pis_cofins_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  cfop varchar(255) DEFAULT (''),
  data_inicial datetime,
  data_final datetime,
  datahorarquivo varchar(1000) DEFAULT (''),
  importada varchar(255) DEFAULT (''),
  natureza_bc varchar(255) DEFAULT ('')
)
GO

CREATE TABLE controle_perda (
  controle_perda_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  fornecedor_id int DEFAULT (0),
  produto_id int DEFAULT (0),
  motivo_id int DEFAULT (0),
  quantidade decimal(18,4) DEFAULT (0),
  observacao varchar(max) DEFAULT (''),
  data datetime,
  local_estoque_id int DEFAULT (0),
  consolida_estoque varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_alteracao_id int DEFAULT (0),
  empresa_id int DEFAULT (0),
  baixado varchar(1) DEFAULT ('N'),
  nf_saida_id int DEFAULT (0)
)
GO

CREATE TABLE cor (
  cor_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_cor varchar(255) DEFAULT (''),
  ref_cor varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE devolucao (
  devolucao_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nf_saida_id_origem int DEFAULT (0),
  nf_saida_id_destino int DEFAULT (0),
  destino_credito int DEFAULT (0),
  valor decimal(18,4) DEFAULT (0),
  usuario_cadastro_id int DEFAULT (0),
  empresa_id int DEFAULT (0),
  data_devolucao datetime
)
GO

CREATE TABLE empresa_contabilidade (
  empresa_contabilidade_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  empresa_id int DEFAULT (0),
  nome_contador varchar(255) DEFAULT (''),
  cnpj_empresa_contabilidade varchar(255) DEFAULT (''),
  cpf_empresa_contabilidade varchar(255) DEFAULT (''),
  crc_empresa_contabilidade varchar(255) DEFAULT (''),
  logradouro_empresa_contabilidade varchar(255) DEFAULT (''),
  numero_empresa_contabilidade varchar(255) DEFAULT (''),
  complemento_empresa_contabilidade varchar(1000) DEFAULT (''),
  referencia_empresa_contabilidade varchar(1000) DEFAULT (''),
  bairro_empresa_contabilidade varchar(255) DEFAULT (''),
  cep_empresa_contabilidade varchar(255) DEFAULT (''),
  codibge_empresa_contabilidade varchar(255) DEFAULT (''),
  email_empresa_contabilidade varchar(1000) DEFAULT (''),
  telefone_empresa_contabilidade varchar(255) DEFAULT ('')
)
GO

CREATE TABLE ia_mapeamento_produtos (
  id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  fornecedor_id int DEFAULT (0),
  codigo_fornecedor varchar(255) DEFAULT (''),
  descricao_fornecedor varchar(1000) DEFAULT (''),
  ean_fornecedor varchar(255) DEFAULT (''),
  ncm_fornecedor varchar(255) DEFAULT (''),
  produto_id int DEFAULT (0),
  nome_produto_interno varchar(255) DEFAULT (''),
  ean_produto_interno varchar(255) DEFAULT (''),
  confianca decimal(18,4) DEFAULT (0),
  confirmado_por_usuario bit DEFAULT (0),
  origem varchar(255) DEFAULT (''),
  data_aprendizado datetime DEFAULT (GETDATE()),
  data_ultima_utilizacao datetime,
  vezes_utilizado int DEFAULT (0)
)
GO

CREATE TABLE ncm (
  cod_ncm varchar(255) DEFAULT (''),
  nome_ncm varchar(255) DEFAULT (''),
  vigencia_inicio datetime,
  vigencia_fim datetime,
  data_cadastro datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE nf_saida_nota_gerada (
  nf_saida_nota_gerada_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nf_saida_id_origem int DEFAULT (0),
  nf_saida_itens_id_origem int DEFAULT (0),
  nf_saida_id_destino int DEFAULT (0),
  nf_saida_itens_id_destino int DEFAULT (0),
  pre_venda_id int DEFAULT (0),
  pre_venda_itens_id int DEFAULT (0)
)
GO

CREATE TABLE pessoa_cartao_fidelidade (
  pessoa_cartao_fidelidade_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  pessoa_id int DEFAULT (0),
  nf_saida_id int DEFAULT (0),
  quantidade_ponto int DEFAULT (0),
  terminal_id int DEFAULT (0),
  sincronizado varchar(1) DEFAULT ('N')
)
GO

CREATE TABLE pre_venda (
  pre_venda_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  pessoa_id int DEFAULT (0),
  vendedor_id int DEFAULT (0),
  empresa_id int DEFAULT (0),
  data_emissao datetime,
  status_pre_venda varchar(255) DEFAULT (''),
  nf_saida_id int DEFAULT (0),
  usuario_cadastro_id int DEFAULT (0),
  tipo_documento_fiscal_id int DEFAULT (0)
)
GO

CREATE TABLE produto_ficha_tecnica (
  produto_ficha_tecnica_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  produto_id int DEFAULT (0),
  produto_id_2 int DEFAULT (0),
  quantidade decimal(18,4) DEFAULT (0)
)
GO

CREATE TABLE produto_grade (
  produto_grade_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  produto_id int DEFAULT (0),
  tamanho varchar(255) DEFAULT (''),
  cor_id int DEFAULT (0)
)
GO

CREATE TABLE rota (
  rota_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_rota varchar(255) DEFAULT (''),
  pessoa_id int DEFAULT (0),
  data_cadastro datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE sped_filial (
  sped_filial_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  registro varchar(255) DEFAULT (''),
  linha varchar(255) DEFAULT (''),
  cnpj varchar(255) DEFAULT ('')
)
GO

CREATE TABLE valida_registro_m105 (
  valida_registro_m105_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  tipo_credito_pis_cofins varchar(255) DEFAULT (''),
  natureza_base_calculo_pis_cofins varchar(255) DEFAULT (''),
  cfop varchar(255) DEFAULT (''),
  usuario_cadastro_id int DEFAULT (0),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE backup_empresa (
  backup_empresa_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  cnpj varchar(20) NOT NULL DEFAULT (''),
  nome_banco varchar(128) NOT NULL DEFAULT (''),
  servidor varchar(255) NOT NULL DEFAULT (''),
  usuario varchar(128) NOT NULL DEFAULT (''),
  senha varchar(255) NOT NULL DEFAULT (''),
  pasta_local varchar(500),
  pasta_rede varchar(500),
  compactar_zip bit NOT NULL DEFAULT (1),
  dias_retencao int NOT NULL DEFAULT (7),
  ativo bit NOT NULL DEFAULT (1),
  empresa_id int DEFAULT (0),
  intervalo_retry_ms int DEFAULT (3000),
  intervalo_minutos int DEFAULT (60),
  tentativas_upload_azure int DEFAULT (3)
)
GO

CREATE TABLE locador_movimento_hora (
  locador_movimento_hora_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  locador_venda_hora_id int NOT NULL,
  data_movimento date,
  quantidade decimal(18,4) DEFAULT (0),
  observacao varchar(5000) NOT NULL DEFAULT (''),
  data_venda date
)
GO

CREATE TABLE locador_venda_hora (
  locador_venda_hora_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  data_venda date,
  locador_id int,
  quantidade decimal(18,4) DEFAULT (0),
  quantidade_usada decimal(18,4) DEFAULT (0),
  valor decimal(18,4) DEFAULT (0),
  observacao varchar(5000) NOT NULL DEFAULT ('')
)
GO

CREATE TABLE caixa_turnos_fechamento (
  caixa_turnos_fechamento_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  caixa_turnos_id int DEFAULT (0),
  forma_pagamento_id int DEFAULT (0),
  valor decimal(18,4) DEFAULT (0),
  caixa_abertura_fechamento_id int DEFAULT (0),
  sincronizado varchar(1) DEFAULT ('N')
)
GO

CREATE TABLE inventario_produto (
  inventario_produto_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  inventario_id int DEFAULT (0),
  produto_id int DEFAULT (0),
  preco_custo decimal(18,4) DEFAULT (0),
  quantidade decimal(18,4) DEFAULT (0),
  usuario_cadastro_id int DEFAULT (0)
)
GO

CREATE TABLE pessoa_informacao (
  pessoa_informacao_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  pessoa_id int DEFAULT (0),
  observacao varchar(max) DEFAULT (''),
  foto varbinary(max),
  data_ultimavenda datetime,
  data_ultimacompra datetime,
  data_nascimento datetime,
  nome_pai varchar(255) DEFAULT (''),
  nome_mae varchar(255) DEFAULT (''),
  local_trabalho varchar(255) DEFAULT (''),
  renda_mensal decimal(18,4) DEFAULT (0),
  cargo_id int DEFAULT (0),
  data_admissao datetime,
  data_demissao datetime,
  tipo_sanguineo varchar(255) DEFAULT (''),
  naturalidade varchar(255) DEFAULT (''),
  escolaridade varchar(255) DEFAULT (''),
  nome_conjuge varchar(255) DEFAULT (''),
  quantidade_filhos int DEFAULT (0),
  foto_caminho varchar(1000) DEFAULT ('')
)
GO

CREATE TABLE produto_alteracao_preco (
  produto_alteracao_preco_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  produto_id int DEFAULT (0),
  preco_anterior decimal(18,4) DEFAULT (0),
  preco_atual decimal(18,4) DEFAULT (0),
  data_cadastro datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  empresa_id int DEFAULT (0),
  origem varchar(255) DEFAULT ('')
)
GO

CREATE TABLE anp (
  anp_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  codigo_anp varchar(255) DEFAULT (''),
  nome_anp varchar(255) DEFAULT ('')
)
GO

CREATE TABLE centro_custo (
  centro_custo_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  cod_conta varchar(255) DEFAULT (''),
  nome_centro_custo varchar(255) DEFAULT (''),
  tipo_despesa varchar(255) DEFAULT (''),
  anual varchar(255) DEFAULT (''),
  codpai_conta varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE centro_receita (
  centro_receita_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  cod_conta varchar(255) DEFAULT (''),
  nome_centro_receita varchar(255) DEFAULT (''),
  codpai_conta varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE condicao_pagamento_prazo (
  condicao_pagamento_prazo_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  condicao_pagamento_id int DEFAULT (0),
  prazo int DEFAULT (0)
)
GO

CREATE TABLE cotacao_produto (
  cotacao_produto_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  cotacao_id int DEFAULT (0),
  produto_id int DEFAULT (0),
  quantidade decimal(18,4) DEFAULT (0),
  unidade_medida_id int DEFAULT (0)
)
GO

CREATE TABLE cst (
  cod_cst varchar(255) DEFAULT (''),
  nome_cst varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0),
  csosn varchar(255) DEFAULT ('')
)
GO

CREATE TABLE departamento (
  departamento_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_departamento varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE devolucao_itens (
  devolucao_itens_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  devolucao_id int DEFAULT (0),
  nf_saida_itens_id_origem int DEFAULT (0),
  produto_id int DEFAULT (0),
  quantidade decimal(18,4) DEFAULT (0),
  preco_venda decimal(18,4) DEFAULT (0),
  valor_desconto decimal(18,4) DEFAULT (0),
  valor_despesa decimal(18,4) DEFAULT (0),
  valor_total decimal(18,4) DEFAULT (0),
  local_estoque_id int DEFAULT (0)
)
GO

CREATE TABLE gado (
  gado_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_gado varchar(255) DEFAULT (''),
  valor decimal(18,4) DEFAULT (0),
  data datetime
)
GO

CREATE TABLE grade_nfce (
  grade_nfce_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  terminal_id int DEFAULT (0),
  item int DEFAULT (0),
  produto_grade_id int DEFAULT (0),
  quantidade int DEFAULT (0)
)
GO

CREATE TABLE historico_atualizacoes (
  historico_atualizacoes_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  descricao varchar(1000) DEFAULT (''),
  visto varchar(1) DEFAULT ('N'),
  data_hora datetime DEFAULT (GETDATE()),
  sequencial int DEFAULT (0)
)
GO

CREATE TABLE login_senhas (
  login_senhas_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  pessoa_id int DEFAULT (0),
  senha varchar(1000) DEFAULT (''),
  data datetime
)
GO

CREATE TABLE motorista (
  motorista_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_motorista varchar(255) DEFAULT (''),
  cpf varchar(255) DEFAULT (''),
  telefone varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE natureza_operacao_cfop (
  natureza_operacao_cfop_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  cfop varchar(255) DEFAULT (''),
  natureza_operacao_id int DEFAULT (0)
)
GO

CREATE TABLE nf_saida_manifesto_documento_contratante (
  nf_saida_manifesto_documento_contratante_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nf_saida_manifesto_documento_id int DEFAULT (0),
  contratante_id int DEFAULT (0)
)
GO

CREATE TABLE orcamento_grade (
  orcamento_grade_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  orcamento_id int DEFAULT (0),
  orcamento_item_id int DEFAULT (0),
  produto_grade_id int DEFAULT (0),
  quantidade int DEFAULT (0)
)
GO

CREATE TABLE ordem_servico_item (
  ordem_servico_item_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  ordem_servico_id int DEFAULT (0),
  produto_id int DEFAULT (0),
  tecnico_id int DEFAULT (0),
  preco_custo decimal(18,4) DEFAULT (0),
  preco_venda decimal(18,4) DEFAULT (0),
  preco_vendido decimal(18,4) DEFAULT (0),
  valor_desconto decimal(18,4) DEFAULT (0),
  quantidade decimal(18,4) DEFAULT (0),
  total_item decimal(18,4) DEFAULT (0),
  observacao varchar(max) DEFAULT (''),
  percentual_desconto decimal(18,4) DEFAULT (0),
  peca_servico varchar(255) DEFAULT (''),
  reservar_estoque varchar(1) DEFAULT ('N'),
  local_estoque_id int DEFAULT (0)
)
GO

CREATE TABLE pessoa_cartao (
  pessoa_id int DEFAULT (0),
  codigo_cartao varchar(255) DEFAULT ('')
)
GO

CREATE TABLE pre_venda_fatura (
  pre_venda_fatura_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  pre_venda_id int DEFAULT (0),
  tipo varchar(255) DEFAULT (''),
  pessoa_id int DEFAULT (0),
  plano_conta_id int DEFAULT (0),
  centro_receita_id int DEFAULT (0),
  tipo_documento_id int DEFAULT (0),
  data_vencimento datetime,
  numero_documento varchar(255) DEFAULT (''),
  valor decimal(18,4) DEFAULT (0),
  conta_bancaria_id int DEFAULT (0),
  agencia varchar(255) DEFAULT (''),
  banco_id int DEFAULT (0),
  emitente_id int DEFAULT (0),
  conta_emitente varchar(255) DEFAULT (''),
  departamento_id int DEFAULT (0)
)
GO

CREATE TABLE pre_venda_grade (
  pre_venda_grade_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  pre_venda_id int DEFAULT (0),
  pre_venda_item_id int DEFAULT (0),
  produto_grade_id int DEFAULT (0),
  quantidade int DEFAULT (0)
)
GO

CREATE TABLE produto_promocao_combo_rateio_temp (
  produto_promocao_combo_rateio_temp_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  produto_id int DEFAULT (0),
  quantidade_item int DEFAULT (0),
  quantidade_descontada decimal(18,4) DEFAULT (0),
  valor_desconto decimal(18,4) DEFAULT (0),
  terminal_id int DEFAULT (0)
)
GO

CREATE TABLE produto_promocao_combo_temp (
  produto_promocao_combo_temp_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  produto_id int DEFAULT (0),
  quantidade_item int DEFAULT (0),
  total_compra_item decimal(18,4) DEFAULT (0),
  terminal_id int DEFAULT (0)
)
GO

CREATE TABLE produto_recontagem_estoque (
  produto_recontagem_estoque_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  produto_id int DEFAULT (0),
  local_estoque_id int DEFAULT (0),
  quantidade_anterior decimal(18,4) DEFAULT (0),
  quantidade_atual decimal(18,4) DEFAULT (0),
  preco_custo decimal(18,4) DEFAULT (0),
  data_cadastro datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0)
)
GO

CREATE TABLE sincronizacao_pendente (
  seq bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
  chave varchar(100) NOT NULL DEFAULT (''),
  data datetime DEFAULT (GETDATE()),
  nome_tabela varchar(100) NOT NULL DEFAULT (''),
  operacao varchar(1) NOT NULL DEFAULT ('U')
)
GO

CREATE TABLE sngpc_remessa (
  sngpc_remessa_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  tipo varchar(255) DEFAULT (''),
  nome_arquivo varchar(1000) DEFAULT (''),
  data_entrega datetime,
  data_inicial datetime,
  data_final datetime,
  usuario_cadastro_id int DEFAULT (0),
  empresa_id int DEFAULT (0)
)
GO

CREATE TABLE tabelas_sped_historico (
  tabelas_sped_historico_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  tipo_sped_id int DEFAULT (0),
  codigo_natureza_receita varchar(255) DEFAULT (''),
  nome_natureza_receita varchar(255) DEFAULT (''),
  data_inicial datetime,
  data_final datetime,
  ncm varchar(255) DEFAULT (''),
  ncm_excecao varchar(255) DEFAULT (''),
  unidade varchar(255) DEFAULT (''),
  aliquota_pis_quantidade int DEFAULT (0),
  aliquota_pis_percentual decimal(18,4) DEFAULT (0),
  aliquota_cofins_quantidade int DEFAULT (0),
  aliquota_cofins_percentual decimal(18,4) DEFAULT (0),
  importada varchar(255) DEFAULT ('')
)
GO

CREATE TABLE tarefa_executada (
  tarefa_executada_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  tarefa_executada_nome varchar(255) DEFAULT (''),
  nome_estacao varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  empresa_id int DEFAULT (0)
)
GO

CREATE TABLE tipo_venda (
  tipo_venda_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_tipo_venda varchar(255) DEFAULT (''),
  tipo_venda varchar(255) DEFAULT (''),
  tipo_preco varchar(255) DEFAULT (''),
  tabela_preco_id int DEFAULT (0),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE transacao_pix (
  transacao_pix_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  empresa_id int DEFAULT (0),
  nf_saida_id int DEFAULT (0),
  integradora varchar(255) DEFAULT (''),
  valor decimal(18,4) DEFAULT (0),
  data_cadastro datetime DEFAULT (GETDATE()),
  sincronizado varchar(1) DEFAULT ('N'),
  status varchar(255) DEFAULT (''),
  transacao_uuid varchar(255) DEFAULT (''),
  data_aprovacao datetime,
  status_transacao_local varchar(255) DEFAULT (''),
  terminal_id int DEFAULT (0)
)
GO

CREATE TABLE validacaocstcfop (
  validacaocstcfop_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  cod_cst varchar(255) DEFAULT (''),
  tipo varchar(255) DEFAULT (''),
  cfop varchar(255) DEFAULT ('')
)
GO

CREATE TABLE produto_cartao_desconto (
  produto_cartao_desconto_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  produto_id int DEFAULT (0),
  quantidade_maxima decimal(18,4) DEFAULT (0),
  percentual_desconto decimal(18,4) DEFAULT (0)
)
GO

CREATE TABLE agenda_sala (
  agenda_sala_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  locador_venda_hora_id int NOT NULL,
  sala_id int NOT NULL,
  data_agenda date NOT NULL,
  hora_inicial time,
  hora_final time
)
GO

CREATE TABLE caixa_fechamento (
  caixa_fechamento_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  caixa_turnos_id int DEFAULT (0),
  data_movimento datetime,
  totalizador varchar(255) DEFAULT (''),
  valor_movimento decimal(18,4) DEFAULT (0),
  valor_conferido decimal(18,4) DEFAULT (0),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE locador (
  locador_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  cpf_cnpj varchar(18) NOT NULL,
  nome_locador varchar(100) NOT NULL,
  rg_inscricao varchar(20) NOT NULL DEFAULT (''),
  endereco varchar(100) NOT NULL DEFAULT (''),
  bairro varchar(100) NOT NULL DEFAULT (''),
  cidade varchar(100) NOT NULL DEFAULT (''),
  uf varchar(2) NOT NULL DEFAULT (''),
  telefone varchar(50) NOT NULL DEFAULT (''),
  instagram varchar(50) NOT NULL DEFAULT (''),
  observacao varchar(5000) NOT NULL DEFAULT (''),
  ramo_atividade_id int DEFAULT (0),
  data_cadastro datetime NOT NULL DEFAULT (GETDATE())
)
GO

CREATE TABLE sala (
  sala_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_sala varchar(100) NOT NULL DEFAULT (''),
  observacao varchar(5000) DEFAULT ('')
)
GO

CREATE TABLE tipo_documento (
  tipo_documento_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_tipo_documento varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE acompanhamento (
  acompanhamento_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  grupo_id int DEFAULT (0),
  nome_acompanhamento varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE agenda_telefonica (
  agenda_telefonica_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_agenda_telefonica varchar(255) DEFAULT (''),
  telefone_comercial varchar(255) DEFAULT (''),
  telefone_residencial varchar(255) DEFAULT (''),
  telefone_celular varchar(255) DEFAULT (''),
  whatsapp varchar(255) DEFAULT (''),
  email varchar(1000) DEFAULT ('')
)
GO

CREATE TABLE agendador_tarefa (
  agendador_tarefa_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_tarefa varchar(255) DEFAULT (''),
  comando varchar(max) DEFAULT (''),
  data_tarefa datetime,
  hora_tarefa time,
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE ajuste_apuracao (
  ajuste_apuracao_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  ajuste_id int DEFAULT (0),
  data_competencia datetime,
  descricao varchar(1000) DEFAULT (''),
  valor decimal(18,4) DEFAULT (0),
  empresa_id int DEFAULT (0),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE associar_produto_temp (
  associar_produto_temp_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  chave_nfe varchar(255) DEFAULT (''),
  produto_id_referencia varchar(1000) DEFAULT (''),
  produto_id int DEFAULT (0)
)
GO

CREATE TABLE centro_custo_contabil (
  centro_custo_contabil_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  cod_ccus varchar(255) DEFAULT (''),
  nome_centro_custo_contabil varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE cfop_devolucao (
  cfop_devolucao_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  cfop_entrada varchar(255) DEFAULT (''),
  cfop_saida varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE clt_v2_coleta_importada (
  clt_v2_coleta_importada_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  id_coleta_remota int DEFAULT (0),
  cnpj_cliente varchar(20) DEFAULT (''),
  descricao varchar(200) DEFAULT (''),
  data_coleta datetime,
  qtd_itens int DEFAULT (0),
  data_importacao datetime,
  usuario_importacao_id int DEFAULT (0)
)
GO

CREATE TABLE condicao_pagamento (
  condicao_pagamento_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_condicao_pagamento varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE config_backup (
  config_backup_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  backup_ao_sair_sistema varchar(255) DEFAULT (''),
  backup_minutos int DEFAULT (0),
  backp_diario_hora int DEFAULT (0),
  backp_diario_minutos int DEFAULT (0),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0),
  compressao_dados varchar(max) DEFAULT (''),
  caminho_servidor varchar(1000) DEFAULT ('')
)
GO

CREATE TABLE config_backup_local (
  config_backup_local_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  config_backup_id int DEFAULT (0),
  local varchar(255) DEFAULT ('')
)
GO

CREATE TABLE consulta_sql (
  consulta_sql_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  consulta_sql_nome varchar(max) DEFAULT (''),
  consulta_sql_texto varchar(max) DEFAULT (''),
  consulta_sql_tipo varchar(max) DEFAULT (''),
  usuario_cadastro_id int DEFAULT (0),
  data_cadastro datetime DEFAULT (GETDATE()),
  empresa_id int DEFAULT (0)
)
GO

CREATE TABLE convenio (
  convenio_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_convenio varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE credito_pressumido_estoque (
  credito_pressumido_estoque_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  data_credito datetime,
  valor_total_estoque decimal(18,4) DEFAULT (0),
  base_calculo_credito decimal(18,4) DEFAULT (0),
  base_calculo_credito_mensal decimal(18,4) DEFAULT (0),
  aliquota_pis decimal(18,4) DEFAULT (0),
  valor_credito_pis decimal(18,4) DEFAULT (0),
  aliquota_cofins decimal(18,4) DEFAULT (0),
  valor_credito_cofins decimal(18,4) DEFAULT (0),
  empresa_id int DEFAULT (0),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE cst_ipi (
  cod_cst_ipi int DEFAULT (0),
  nome_ipi varchar(255) DEFAULT (''),
  tipo varchar(255) DEFAULT ('')
)
GO

CREATE TABLE emitente (
  emitente_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  cpfcnpj_emitente varchar(255) DEFAULT (''),
  nome_emitente varchar(255) DEFAULT ('')
)
GO

CREATE TABLE enquadramento_ipi (
  cod_enquadramento_ipi int DEFAULT (0),
  nome_enquadramento_ipi varchar(255) DEFAULT ('')
)
GO

CREATE TABLE entrega_item (
  entrega_item_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  entrega_id int DEFAULT (0),
  quantidade int DEFAULT (0),
  data_entrega datetime,
  observacao varchar(max) DEFAULT (''),
  status_entrega varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_alteracao_id int DEFAULT (0),
  produto_id int DEFAULT (0),
  nome_motorista varchar(255) DEFAULT ('')
)
GO

CREATE TABLE etiquetas_modelo (
  etiquetas_modelo_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_etiquetas_modelo varchar(255) DEFAULT (''),
  tipo_impressao varchar(255) DEFAULT ('')
)
GO

CREATE TABLE familia_preco (
  familia_preco_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_familia_preco varchar(255) DEFAULT ('')
)
GO

CREATE TABLE farmacia_popular (
  farmacia_popular_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  empresa_id int DEFAULT (0),
  data_prescricao datetime,
  nf_saida_id int DEFAULT (0),
  cpf varchar(255) DEFAULT (''),
  crm varchar(255) DEFAULT (''),
  uf_crm varchar(255) DEFAULT (''),
  pre_autorizacao varchar(255) DEFAULT (''),
  autorizacao varchar(255) DEFAULT (''),
  total decimal(18,4) DEFAULT (0),
  total_autorizado decimal(18,4) DEFAULT (0),
  vendedor_id int DEFAULT (0),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE farmacia_popular_itens (
  farmacia_popular_itens_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  farmacia_popular_id int DEFAULT (0),
  produto_id int DEFAULT (0),
  preco_venda decimal(18,4) DEFAULT (0),
  quantidade_prescrita decimal(18,4) DEFAULT (0),
  total_autorizado decimal(18,4) DEFAULT (0),
  quantidade_solicitada decimal(18,4) DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE filasyncnuvem (
  seq bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_tabela varchar(100) NOT NULL DEFAULT (''),
  chave varchar(100) NOT NULL DEFAULT (''),
  empresa_id int DEFAULT (0),
  data datetime DEFAULT (GETDATE()),
  operacao varchar(1) NOT NULL DEFAULT ('U')
)
GO

CREATE TABLE forma_pagamento_nfe (
  forma_pagamento_nfe_id varchar(10) NOT NULL PRIMARY KEY,
  nome_forma_pagamento_nfe varchar(255) DEFAULT ('')
)
GO

CREATE TABLE genero_sped (
  genero_sped_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  cod_genero_sped varchar(255) DEFAULT (''),
  nome_genero_sped varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE grau_sangue (
  grau_sangue_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_grau_sangue varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE grupo_tributacao (
  grupo_tributacao_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_grupo varchar(255) DEFAULT (''),
  aliquota_ecf_id int DEFAULT (0),
  data_cadastro datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE historico (
  historico_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_historico varchar(1000) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE historico_transferencia_mesa (
  historico_transferencia_mesa_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_mesa_origem varchar(255) DEFAULT (''),
  nome_mesa_destino varchar(255) DEFAULT (''),
  conta_origem_id int DEFAULT (0),
  conta_destino_id int DEFAULT (0),
  data_cadastro datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  empresa_id int DEFAULT (0)
)
GO

CREATE TABLE historico_transferencia_mesa_itens (
  historico_transferencia_mesa_itens_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  historico_transferencia_mesa_id int DEFAULT (0),
  cardapio_id int DEFAULT (0)
)
GO

CREATE TABLE ia_interpretacao_cache (
  id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  empresa_id int DEFAULT (0),
  pergunta_normalizada varchar(max) DEFAULT (''),
  consulta varchar(60) DEFAULT (''),
  parametros_json varchar(max) DEFAULT (''),
  termo_relativo_tempo bit DEFAULT (0),
  qtd_usos int DEFAULT (0),
  data_criacao datetime DEFAULT (GETDATE()),
  data_ultimo_uso datetime
)
GO

CREATE TABLE ia_log_processamento (
  id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  empresa_id int DEFAULT (0),
  chave_nfe varchar(255) DEFAULT (''),
  numero_nota int DEFAULT (0),
  serie varchar(255) DEFAULT (''),
  fornecedor_id int DEFAULT (0),
  razao_social_emitente varchar(255) DEFAULT (''),
  cnpj_emitente varchar(255) DEFAULT (''),
  valor_nf decimal(18,4) DEFAULT (0),
  total_itens int DEFAULT (0),
  itens_associados_auto int DEFAULT (0),
  itens_associados_ia int DEFAULT (0),
  itens_sem_associacao int DEFAULT (0),
  confianca_media decimal(18,4) DEFAULT (0),
  nf_entrada_id int DEFAULT (0),
  status varchar(255) DEFAULT (''),
  erro_mensagem varchar(max) DEFAULT (''),
  custo_ia_usd decimal(18,4) DEFAULT (0),
  data_processamento datetime DEFAULT (GETDATE()),
  data_finalizacao datetime
)
GO

CREATE TABLE inventario (
  inventario_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  data_inventario datetime,
  nome_inventario varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0),
  empresa_id int DEFAULT (0)
)
GO

CREATE TABLE local_pagamento (
  local_pagamento_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_local_pagamento varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE lote (
  lote_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_lote varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE ncm_nao_tributado (
  ncm_nao_tributado_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  cod_ncm varchar(255) DEFAULT (''),
  nome_ncm_nao_tributado varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  hora_cadastro time DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  hora_ultima_alteracao time,
  usuario_alteracao_id int DEFAULT (0),
  aliquota_ecf_id int DEFAULT (0),
  percentual_pis_cofins decimal(18,4) DEFAULT (0)
)
GO

CREATE TABLE nf_entrada_conhecimento_frete (
  nf_entrada_conhecimento_frete_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nf_entrada_id int DEFAULT (0),
  data_emissao datetime,
  data_entrada datetime,
  numero_nota int DEFAULT (0),
  serie varchar(255) DEFAULT (''),
  subserie varchar(255) DEFAULT (''),
  transportador_id int DEFAULT (0),
  cfop varchar(255) DEFAULT (''),
  valor_nf decimal(18,4) DEFAULT (0),
  base_icms decimal(18,4) DEFAULT (0),
  aliquota_icms decimal(18,4) DEFAULT (0),
  valor_icms decimal(18,4) DEFAULT (0),
  valor_outras decimal(18,4) DEFAULT (0),
  valor_isentas decimal(18,4) DEFAULT (0),
  modelo varchar(255) DEFAULT (''),
  chavenfe varchar(255) DEFAULT ('')
)
GO

CREATE TABLE nf_saida_documentos_referenciados (
  nf_saida_documentos_referenciados_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nf_saida_id int DEFAULT (0),
  nref varchar(255) DEFAULT (''),
  mod varchar(255) DEFAULT (''),
  necf varchar(255) DEFAULT (''),
  ncoo varchar(255) DEFAULT (''),
  refnfe varchar(255) DEFAULT (''),
  aamm varchar(255) DEFAULT (''),
  cnpj varchar(255) DEFAULT (''),
  serie varchar(255) DEFAULT (''),
  nnf int DEFAULT (0),
  uf varchar(255) DEFAULT (''),
  ie varchar(255) DEFAULT ('')
)
GO

CREATE TABLE nf_saida_entrega (
  nf_saida_entrega_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nf_saida_id int DEFAULT (0),
  cep varchar(20) DEFAULT (''),
  codcidade varchar(20) DEFAULT (''),
  endereco varchar(100) DEFAULT (''),
  numero varchar(20) DEFAULT (''),
  bairro varchar(100) DEFAULT (''),
  referencia varchar(100) DEFAULT (''),
  complemento varchar(100) DEFAULT (''),
  telefone varchar(50) DEFAULT (''),
  valor_entrega decimal(18,4) DEFAULT (0),
  nome_cliente varchar(100) DEFAULT ('')
)
GO

CREATE TABLE nf_saida_manifesto_documento_carregamento (
  nf_saida_manifesto_documento_carregamento_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  cmuncarrega varchar(255) DEFAULT (''),
  cep varchar(255) DEFAULT (''),
  nf_saida_manifesto_documento_id int DEFAULT (0),
  dhiniviagem datetime
)
GO

CREATE TABLE nf_saida_manifesto_documento_cte (
  nf_saida_manifesto_documento_cte_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nf_saida_manifesto_documento_id int DEFAULT (0),
  chcte varchar(255) DEFAULT (''),
  cod_cidade varchar(255) DEFAULT ('')
)
GO

CREATE TABLE nf_saida_manifesto_documento_descarregamento (
  nf_saida_manifesto_documento_descarregamento_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  cmundescarga varchar(255) DEFAULT (''),
  cep varchar(255) DEFAULT (''),
  nf_saida_manifesto_documento_id int DEFAULT (0)
)
GO

CREATE TABLE nf_saida_manifesto_documento_motorista (
  nf_saida_manifesto_documento_motorista_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  motorista_id int DEFAULT (0),
  nf_saida_manifesto_documento_id int DEFAULT (0)
)
GO

CREATE TABLE nf_saida_manifesto_documento_pagamento (
  nf_saida_manifesto_documento_pagamento_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  contratante_id int DEFAULT (0),
  valor_contrato decimal(18,4) DEFAULT (0),
  tipo_pagamento int DEFAULT (0),
  nf_saida_manifesto_documento_id int DEFAULT (0)
)
GO

CREATE TABLE nf_saida_manifesto_documento_percurso (
  nf_saida_manifesto_documento_percurso_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nf_saida_manifesto_documento_id int DEFAULT (0),
  ufper varchar(255) DEFAULT ('')
)
GO

CREATE TABLE nf_saida_manifesto_documento_veiculo (
  nf_saida_manifesto_documento_veiculo_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nf_saida_manifesto_documento_id int DEFAULT (0),
  tipo_veiculo int DEFAULT (0),
  veiculo_id int DEFAULT (0)
)
GO

CREATE TABLE nf_saida_transportador (
  nf_saida_transportador_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nf_saida_id int DEFAULT (0),
  transportador_id int DEFAULT (0),
  peso_liquido decimal(18,4) DEFAULT (0),
  peso_bruto decimal(18,4) DEFAULT (0),
  placa varchar(255) DEFAULT (''),
  uf_placa varchar(255) DEFAULT (''),
  vol int DEFAULT (0),
  qvol int DEFAULT (0),
  esp varchar(255) DEFAULT (''),
  marca varchar(255) DEFAULT ('')
)
GO

CREATE TABLE operacao (
  operacao_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_operacao varchar(255) DEFAULT (''),
  operacao varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE pagamento (
  pagamento_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  data_pagamento datetime,
  valor_pago decimal(18,4) DEFAULT (0),
  hora_cadastro time DEFAULT (GETDATE()),
  tipo varchar(255) DEFAULT (''),
  observacao varchar(max) DEFAULT (''),
  empresa_id int DEFAULT (0)
)
GO

CREATE TABLE pasto (
  pasto_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_pasto varchar(255) DEFAULT (''),
  tipo varchar(255) DEFAULT (''),
  empresa_id int DEFAULT (0),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE pelagem (
  pelagem_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_pelagem varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE pessoa_dado_bancario (
  pessoa_dado_bancario_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  pessoa_id int DEFAULT (0),
  banco_id int DEFAULT (0),
  conta_bancaria varchar(255) DEFAULT (''),
  agencia varchar(255) DEFAULT ('')
)
GO

CREATE TABLE pessoa_representante (
  pessoa_representante_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  pessoa_id int DEFAULT (0),
  nome_representante varchar(255) DEFAULT (''),
  telefone_representante varchar(255) DEFAULT (''),
  email_representante varchar(1000) DEFAULT ('')
)
GO

CREATE TABLE produto_semelhantes (
  produto_semelhantes_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  produto_id int DEFAULT (0),
  produto2_id int DEFAULT (0)
)
GO

CREATE TABLE produto_tabela_nutricional (
  produto_tabela_nutricional_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  produto_id int DEFAULT (0),
  quantidade int DEFAULT (0),
  unidade_porcao varchar(255) DEFAULT (''),
  valor_energetico int DEFAULT (0),
  carboidratos decimal(18,4) DEFAULT (0),
  proteinas decimal(18,4) DEFAULT (0),
  gorduras_totais decimal(18,4) DEFAULT (0),
  gorduras_saturadas decimal(18,4) DEFAULT (0),
  gorduras_trans decimal(18,4) DEFAULT (0),
  fibra_alimentar decimal(18,4) DEFAULT (0),
  sodio decimal(18,4) DEFAULT (0),
  informacao_extra1 varchar(max) DEFAULT (''),
  informacao_extra2 varchar(max) DEFAULT (''),
  informacao_extra3 varchar(max) DEFAULT (''),
  informacao_extra4 varchar(max) DEFAULT (''),
  informacao_extra5 varchar(max) DEFAULT (''),
  quantidade_embalagem int DEFAULT (0),
  acucares_totais decimal(18,4) DEFAULT (0),
  acucares_adicionados decimal(18,4) DEFAULT (0),
  lactose decimal(18,4) DEFAULT (0),
  galactose decimal(18,4) DEFAULT (0),
  imprime_lactose_galactose varchar(255) DEFAULT (''),
  alto_sodio varchar(255) DEFAULT (''),
  alto_acucar_adicionado varchar(255) DEFAULT (''),
  alto_gordura_saturada varchar(255) DEFAULT ('')
)
GO

CREATE TABLE produto_tabela_preco (
  produto_tabela_preco_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  tabela_preco_id int DEFAULT (0),
  produto_id int DEFAULT (0)
)
GO

CREATE TABLE produto_tributacao_icms_estado (
  produto_tributacao_icms_estado_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  produto_tributacao_id int DEFAULT (0),
  uf varchar(255) DEFAULT (''),
  aliq_icms_entrada decimal(18,4) DEFAULT (0)
)
GO

CREATE TABLE raca (
  raca_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_raca varchar(255) DEFAULT (''),
  idade_minima_inseminacao int DEFAULT (0),
  idade_maxima_inseminacao int DEFAULT (0),
  idade_maxima_primeiro_parto int DEFAULT (0),
  idade_maxima_proxima_cobertura int DEFAULT (0),
  dias_pos_parto int DEFAULT (0),
  peso_desmama_macho decimal(18,4) DEFAULT (0),
  peso_desmama_femea decimal(18,4) DEFAULT (0),
  peso_primeiro_ano_macho decimal(18,4) DEFAULT (0),
  peso_primeiro_ano_femea decimal(18,4) DEFAULT (0),
  ganhopeso_diario_primeiro_ano_macho decimal(18,4) DEFAULT (0),
  ganhopeso_diario_primeiro_ano_femea decimal(18,4) DEFAULT (0),
  peso_primeiro_18meses_macho decimal(18,4) DEFAULT (0),
  peso_primeiro_18meses_femea decimal(18,4) DEFAULT (0),
  ganhopeso_diario_primeiro_18meses_macho decimal(18,4) DEFAULT (0),
  ganhopeso_diario_primeiro_18meses_femea decimal(18,4) DEFAULT (0),
  qtde_dias_dignostico_monta decimal(18,4) DEFAULT (0),
  qtde_dias_dignostico_iatf decimal(18,4) DEFAULT (0),
  qtde_dias_gestacao int DEFAULT (0),
  data_cadastro datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE ramo_atividade (
  ramo_atividade_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_ramo_atividade varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE registro_1600 (
  registro_1600_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  empresa_id int DEFAULT (0),
  fornecedor_id int DEFAULT (0),
  valor_debito decimal(18,4) DEFAULT (0),
  valor_credito decimal(18,4) DEFAULT (0),
  data_movimento datetime
)
GO

CREATE TABLE romaneio (
  romaneio_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  rota_id int DEFAULT (0),
  usuario_cadastro_id int DEFAULT (0),
  observacao varchar(max) DEFAULT (''),
  empresa_id int DEFAULT (0),
  data_cadastro datetime DEFAULT (GETDATE())
)
GO

CREATE TABLE setor (
  setor_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_setor varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE teste_form (
  teste_form_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  teste_form_nome varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE tipo_credito_pis_cofins_apuracao (
  tipo_credito_pis_cofins_apuracao_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  tipo_credito_pis_cofins_id int DEFAULT (0),
  credito_pis_cofins_id int DEFAULT (0),
  data_competencia datetime,
  descricao varchar(1000) DEFAULT (''),
  valor_pis decimal(18,4) DEFAULT (0),
  valor_cofins decimal(18,4) DEFAULT (0),
  empresa_id int DEFAULT (0),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE tipo_produto_sped (
  cod_tipo_produto_sped varchar(255) DEFAULT (''),
  nome_tipo_produto_sped varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE tipo_venda_forma_pagamento (
  tipo_venda_forma_pagamento_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  tipo_venda_id int DEFAULT (0),
  forma_pagamento_id int DEFAULT (0)
)
GO

CREATE TABLE trib_beneficio (
  beneficio_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  codigo varchar(30) DEFAULT (''),
  nome varchar(120) DEFAULT (''),
  tipo varchar(30) DEFAULT (''),
  descricao varchar(1000) DEFAULT (''),
  aplica_ibs bit DEFAULT (0),
  aplica_cbs bit DEFAULT (0),
  aplica_is bit DEFAULT (0),
  perc_reducao decimal(18,4) DEFAULT (0),
  perc_credito decimal(18,4) DEFAULT (0),
  lc_referencia varchar(200) DEFAULT (''),
  vigencia_inicio date,
  ativo bit DEFAULT (0)
)
GO

CREATE TABLE trib_cclasstrib (
  cclasstrib_id bigint IDENTITY(1,1) NOT NULL PRIMARY KEY,
  cst_codigo varchar(20) DEFAULT (''),
  cst_descricao varchar(250) DEFAULT (''),
  cclasstrib_codigo varchar(20) DEFAULT (''),
  cclasstrib_nome varchar(250) DEFAULT (''),
  cclasstrib_desc varchar(1000) DEFAULT (''),
  lc_referencia varchar(200) DEFAULT (''),
  tipo_aliquota varchar(50) DEFAULT (''),
  pred_ibs decimal(18,4) DEFAULT (0),
  pred_cbs decimal(18,4) DEFAULT (0),
  ind_trib_regular bit DEFAULT (0),
  ind_credito_pres bit DEFAULT (0),
  ind_mono bit DEFAULT (0),
  ind_mono_reten bit DEFAULT (0),
  ind_mono_ret bit DEFAULT (0),
  ind_mono_dif bit DEFAULT (0),
  credito_para varchar(100) DEFAULT (''),
  vigencia_inicio date,
  vigencia_fim date,
  data_atualizacao datetime DEFAULT (GETDATE()),
  criado_em datetime,
  indnfe bit DEFAULT (0),
  indnfce bit DEFAULT (0),
  indcte bit DEFAULT (0),
  indcteos bit DEFAULT (0),
  indbpe bit DEFAULT (0),
  indbpetm bit DEFAULT (0),
  indnf3e bit DEFAULT (0),
  indnfcom bit DEFAULT (0),
  indnfse bit DEFAULT (0)
)
GO

CREATE TABLE trib_cst (
  cst_codigo varchar(20) DEFAULT (''),
  cst_descricao varchar(250) DEFAULT (''),
  ind_gibscbs bit DEFAULT (0),
  ind_gibscbsmono bit DEFAULT (0),
  ind_gred bit DEFAULT (0),
  ind_gdif bit DEFAULT (0),
  ind_gtransfcred bit DEFAULT (0),
  indredbc bit DEFAULT (0)
)
GO

CREATE TABLE trib_regime_especial (
  regime_especial_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  codigo varchar(30) DEFAULT (''),
  nome varchar(120) DEFAULT (''),
  tipo varchar(30) DEFAULT (''),
  descricao varchar(1000) DEFAULT (''),
  aplica_ibs bit DEFAULT (0),
  aplica_cbs bit DEFAULT (0),
  aplica_is bit DEFAULT (0),
  perc_reducao decimal(18,4) DEFAULT (0),
  lc_referencia varchar(200) DEFAULT (''),
  vigencia_inicio date,
  ativo bit DEFAULT (0)
)
GO

CREATE TABLE troca_produto_fornecedor (
  troca_produto_fornecedor_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  fornecedor_id int DEFAULT (0),
  data_lancamento datetime,
  data_baixa datetime,
  produto_id int DEFAULT (0),
  quantidade decimal(18,4) DEFAULT (0),
  preco_custo decimal(18,4) DEFAULT (0),
  observacao varchar(max) DEFAULT (''),
  usuario_cadastro_id int DEFAULT (0),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE veiculo (
  veiculo_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_veiculo varchar(255) DEFAULT (''),
  placa varchar(255) DEFAULT (''),
  renavam varchar(255) DEFAULT (''),
  tara int DEFAULT (0),
  tprod varchar(255) DEFAULT (''),
  tpcar varchar(255) DEFAULT (''),
  uf varchar(255) DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE()),
  usuario_cadastro_id int DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE cotacao (
  cotacao_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  usuario_cadastro_id int DEFAULT (0),
  data_cadastro datetime DEFAULT (GETDATE()),
  empresa_id int DEFAULT (0)
)
GO

CREATE TABLE devolucao_fatura (
  devolucao_fatura_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  devolucao_id int DEFAULT (0),
  conta_pagar_receber_id int DEFAULT (0),
  valor decimal(18,4) DEFAULT (0)
)
GO

CREATE TABLE familia_preco_produto (
  familia_preco_produto_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  familia_preco_id int DEFAULT (0),
  produto_id int DEFAULT (0)
)
GO

CREATE TABLE filasyncnuvemstatus (
  consumidor_id varchar(100) NOT NULL DEFAULT (''),
  empresa_id int DEFAULT (0),
  ultimo_seq_sincronizado bigint DEFAULT (0),
  data_ultima_sincronizacao datetime,
  status varchar(255) DEFAULT (''),
  mensagem varchar(max) DEFAULT ('')
)
GO

CREATE TABLE formata_grade (
  formata_grade_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_form varchar(255) DEFAULT (''),
  nomecoluna varchar(255) DEFAULT (''),
  tamanhocoluna varchar(255) DEFAULT (''),
  formatocoluna varchar(255) DEFAULT (''),
  invisivelcoluna varchar(255) DEFAULT (''),
  travarcoluna varchar(255) DEFAULT (''),
  alinharcoluna varchar(255) DEFAULT (''),
  nome_campo varchar(255) DEFAULT (''),
  ordem int DEFAULT (0)
)
GO

CREATE TABLE nf_saida_eventos (
  nf_saida_eventos_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nf_saida_id int DEFAULT (0),
  observacao varchar(max) DEFAULT (''),
  fuso_horario varchar(255) DEFAULT (''),
  data_hora varchar(255) DEFAULT (''),
  uf varchar(255) DEFAULT (''),
  tipo_evento varchar(255) DEFAULT (''),
  usuario_cadastro_id int DEFAULT (0),
  xml varchar(max) DEFAULT ('')
)
GO

CREATE TABLE nf_saida_itens_estoque_adicional (
  nf_saida_itens_estoque_adicional_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nf_saida_id int DEFAULT (0),
  nf_saida_itens_id int DEFAULT (0),
  produto_id int DEFAULT (0),
  local_estoque_id int DEFAULT (0),
  quantidade decimal(18,4) DEFAULT (0),
  cfop varchar(255) DEFAULT (''),
  consolida_estoque varchar(255) DEFAULT ('')
)
GO

CREATE TABLE produtoestoquesnapshotmercadapp (
  produtoid int NOT NULL,
  estoque decimal(15,4)
)
GO

CREATE TABLE registro_0205 (
  registro_0205_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  produto_id int DEFAULT (0),
  cod_ant_item varchar(255) DEFAULT (''),
  desc_ant_item varchar(255) DEFAULT (''),
  data_ini datetime,
  data_fim datetime
)
GO

CREATE TABLE conta_bancaria (
  conta_bancaria_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  numero_conta varchar(255) DEFAULT (''),
  agencia varchar(255) DEFAULT (''),
  empresa_id int DEFAULT (0),
  listar_fluxocaixa varchar(1) DEFAULT ('N'),
  banco_id int DEFAULT (0)
)
GO

CREATE TABLE subgrupo (
  subgrupo_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  margem_bruta decimal(18,4) DEFAULT (0),
  nome_subgrupo varchar(255) DEFAULT ('')
)
GO

CREATE TABLE ajuste (
  ajuste_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  cod_ajur varchar(255) DEFAULT (''),
  desc_ajur varchar(255) DEFAULT (''),
  dt_ini varchar(255) DEFAULT (''),
  dt_fim varchar(255) DEFAULT ('')
)
GO

CREATE TABLE cest_sped (
  cest varchar(255) DEFAULT (''),
  data_vigencia_inicial datetime
)
GO

CREATE TABLE credito_pis_cofins (
  credito_pis_cofins_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  cod_cred varchar(255) DEFAULT (''),
  desc_cred varchar(255) DEFAULT (''),
  dt_ini varchar(255) DEFAULT (''),
  dt_fim varchar(255) DEFAULT ('')
)
GO

CREATE TABLE ia_configuracao (
  id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  empresa_id int DEFAULT (0),
  api_key_encrypted varchar(1000) DEFAULT (''),
  provider varchar(255) DEFAULT (''),
  modelo_padrao varchar(255) DEFAULT (''),
  modelo_simples varchar(255) DEFAULT (''),
  base_url varchar(1000) DEFAULT (''),
  max_tokens int DEFAULT (0),
  ativo bit DEFAULT (0),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_alteracao datetime DEFAULT (GETDATE())
)
GO

CREATE TABLE merca_facil_pedido (
  merca_facil_pedido_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  pedido_id int DEFAULT (0),
  nf_saida_id int DEFAULT (0),
  empresa_id int DEFAULT (0)
)
GO

CREATE TABLE nf_saida_conhecimento_frete_xml (
  nf_saida_conhecimento_frete_id int DEFAULT (0),
  xml_envio varchar(max) DEFAULT (''),
  xml_cancelamento varchar(max) DEFAULT (''),
  xml_retorno varchar(max) DEFAULT ('')
)
GO

CREATE TABLE nf_saida_manifesto_documento_pagamento_banco (
  nf_saida_manifesto_documento_pagamento_banco_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nf_saida_manifesto_documento_pagamento_id int DEFAULT (0),
  cod_banco varchar(255) DEFAULT (''),
  cod_agencia varchar(255) DEFAULT (''),
  cnpjipef varchar(255) DEFAULT ('')
)
GO

CREATE TABLE nf_saida_manifesto_documento_pagamento_fatura (
  nf_saida_manifesto_documento_pagamento_fatura_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nf_saida_manifesto_documento_pagamento_id int DEFAULT (0),
  num_parcela int DEFAULT (0),
  valor_parcela decimal(18,4) DEFAULT (0),
  vencimento_parcela datetime
)
GO

CREATE TABLE nf_saida_manifesto_documento_xml (
  nf_saida_manifesto_documento_id int DEFAULT (0),
  xml_envio varchar(max) DEFAULT (''),
  xml_cancelamento varchar(max) DEFAULT (''),
  xml_retorno varchar(max) DEFAULT ('')
)
GO

CREATE TABLE permissao_modelo (
  permissao_modelo_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_form varchar(255) DEFAULT (''),
  modulo varchar(255) DEFAULT (''),
  nome varchar(255) DEFAULT (''),
  menu varchar(255)
)
GO

CREATE TABLE conta_mesa_itens_cancelados (
  conta_mesa_itens_cancelados_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  conta_mesa_id int DEFAULT (0),
  nome_mesa varchar(255) DEFAULT (''),
  vendedor_id int DEFAULT (0),
  produto_id int DEFAULT (0),
  quantidade decimal(18,4) DEFAULT (0),
  motivo varchar(max) DEFAULT (''),
  data_cancelamento datetime,
  usuario_id int DEFAULT (0),
  nome_estacao varchar(255) DEFAULT (''),
  caixa_turnos_id int DEFAULT (0)
)
GO

CREATE TABLE balanco_estoque (
  balanco_estoque_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  balanco_id int DEFAULT (0),
  produto_id int DEFAULT (0),
  unidade_medida_id int DEFAULT (0),
  quantidade decimal(18,4) DEFAULT (0)
)
GO

CREATE TABLE bandeira_sitef (
  codigo int DEFAULT (0),
  bandeira varchar(255) DEFAULT (''),
  tipo varchar(255) DEFAULT ('')
)
GO

CREATE TABLE nf_entrada_pagamentos (
  nf_entrada_id int DEFAULT (0)
)
GO

CREATE TABLE produto_tributacao_entrada (
  aliq_atacado decimal(18,4) DEFAULT (0),
  aliq_industria decimal(18,4) DEFAULT (0),
  cfop_interestadual varchar(255) DEFAULT (''),
  cfop_interno varchar(255) DEFAULT (''),
  mva_externo decimal(18,4) DEFAULT (0),
  mva_interno decimal(18,4) DEFAULT (0),
  produto_tributacao_id int DEFAULT (0),
  uf varchar(255) DEFAULT ('')
)
GO

CREATE TABLE scantech_promocao_detalhe (
  scantech_promocao_detalhe_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  scantech_promocao_id int DEFAULT (0),
  precio decimal(18,4) DEFAULT (0),
  descuento decimal(18,4) DEFAULT (0),
  paga int DEFAULT (0)
)
GO

CREATE TABLE scantech_promocao_detalhe_condicoes (
  scantech_promocao_detalhe_condicoes_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  scantech_promocao_detalhe_id int DEFAULT (0),
  cantidad int DEFAULT (0)
)
GO

CREATE TABLE scantech_promocao_detalhe_condicoes_itens (
  scantech_promocao_detalhe_condicoes_itens_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  scantech_promocao_detalhe_condicoes_id int DEFAULT (0),
  codigo_barra varchar(255) DEFAULT (''),
  descricao varchar(1000) DEFAULT ('')
)
GO

CREATE TABLE balancoproduto (
  balanco_produto_id int DEFAULT (0),
  produto_id int DEFAULT (0),
  preco_custo decimal(18,4) DEFAULT (0),
  quantidade decimal(18,4) DEFAULT (0),
  usuario_alteracao_id int DEFAULT (0)
)
GO

CREATE TABLE bandeira_nfe (
  bandeira_nfe_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome_bandeira_nfe varchar(255) DEFAULT ('')
)
GO

CREATE TABLE natureza_base_calculo_pis_cofins (
  natureza_base_calculo_pis_cofins_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  natureza_base_calculo_pis_cofins varchar(255) DEFAULT (''),
  nome_natureza_base_calculo_pis_cofins varchar(255) DEFAULT ('')
)
GO

CREATE TABLE nf_saida_xml_temp (
  nf_saida_id int DEFAULT (0),
  xml_envio varchar(max) DEFAULT (''),
  xml_cancelamento varchar(max) DEFAULT (''),
  xml_retorno varchar(max) DEFAULT ('')
)
GO

CREATE TABLE ordem_servico (
  ordem_servico_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  data_emissao datetime,
  modelo varchar(255) DEFAULT (''),
  placa varchar(255) DEFAULT ('')
)
GO

CREATE TABLE produtos (
  descricao varchar(1000) DEFAULT (''),
  codigo varchar(60) DEFAULT (''),
  ncm varchar(255) DEFAULT ('')
)
GO

CREATE TABLE remessa_enviada (
  remessa_enviada_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  numero_remessa int DEFAULT (0),
  usuario_cadastro_id int DEFAULT (0),
  empresa_id int DEFAULT (0)
)
GO

CREATE TABLE scantech_promocao_detalhe_beneficios (
  scantech_promocao_detalhe_beneficios_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  scantech_promocao_detalhe_id int DEFAULT (0),
  cantidad int DEFAULT (0)
)
GO

CREATE TABLE scantech_promocao_detalhe_beneficios_itens (
  scantech_promocao_detalhe_beneficios_itens_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  scantech_promocao_detalhe_beneficios_id int DEFAULT (0),
  codigo_barra varchar(255) DEFAULT (''),
  descricao varchar(1000) DEFAULT ('')
)
GO

CREATE TABLE status_sefaz (
  motivo varchar(max) DEFAULT (''),
  status_id int DEFAULT (0)
)
GO

CREATE TABLE tabela_preco (
  tabela_preco_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome varchar(255) DEFAULT (''),
  percentual decimal(18,4) DEFAULT (0)
)
GO

CREATE TABLE tipo_credito_pis_cofins (
  tipo_credito_pis_cofins_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  tipo_credito_pis_cofins varchar(255) DEFAULT (''),
  nome_tipo_credito_pis_cofins decimal(18,4) DEFAULT (0)
)
GO

CREATE TABLE video_aula (
  video_aula_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  descricao varchar(1000) DEFAULT (''),
  link varchar(255) DEFAULT ('')
)
GO

CREATE TABLE nf_saida_buyhelp (
  nf_saida_id int DEFAULT (0),
  codigo_cesta varchar(255) DEFAULT (''),
  valor_desconto decimal(18,4) DEFAULT (0)
)
GO

CREATE TABLE grupo_usuario (
  grupo_usuario_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  tipo_sistema int DEFAULT (0)
)
GO

CREATE TABLE grupo_usuario_permissao (
  grupo_usuario_permissao_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  grupo_usuario_id int DEFAULT (0),
  nome_form varchar(255) DEFAULT (''),
  nome varchar(255) DEFAULT (''),
  menu varchar(255) DEFAULT (''),
  insere varchar(1) DEFAULT ('N'),
  atualiza varchar(1) DEFAULT ('N'),
  deleta varchar(1) DEFAULT ('N'),
  auditoria varchar(1) DEFAULT ('N'),
  consulta varchar(1) DEFAULT ('N'),
  relatorio varchar(1) DEFAULT ('N'),
  permitir varchar(1) DEFAULT ('N')
)
GO

CREATE TABLE backup_configuracao (
  backup_configuracao_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  azure_ativo bit DEFAULT (0),
  storage_account_name varchar(255),
  storage_account_key varchar(500),
  container_name varchar(255),
  endpoint_monitoramento varchar(500)
)
GO

CREATE TABLE backup_execucao (
  backup_execucao_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  empresa_id int DEFAULT (0),
  nome_banco varchar(255) DEFAULT (''),
  data_inicio datetime NOT NULL DEFAULT (GETDATE()),
  data_fim datetime,
  status_execucao varchar(50) NOT NULL DEFAULT (''),
  mensagem varchar(max),
  caminho_arquivo varchar(500),
  tamanho_bytes bigint DEFAULT (0),
  tempo_total_segundos decimal(18,3) DEFAULT (0),
  blob_name varchar(500)
)
GO

CREATE TABLE backup_fila_upload (
  backup_fila_upload_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  empresa_id int DEFAULT (0),
  nome_banco varchar(255) DEFAULT (''),
  caminho_arquivo varchar(500) NOT NULL DEFAULT (''),
  tentativas int DEFAULT (0),
  status_upload varchar(50) NOT NULL DEFAULT (''),
  data_cadastro datetime DEFAULT (GETDATE()),
  data_ultima_tentativa datetime,
  mensagem_erro varchar(max),
  blob_name varchar(500)
)
GO

CREATE TABLE conta_mesa_pagamentos (
  conta_mesa_id int DEFAULT (0),
  forma_pagamento_id int DEFAULT (0),
  troco decimal(18,4) DEFAULT (0),
  valor decimal(18,4) DEFAULT (0)
)
GO

CREATE TABLE guia (
  guia_id int IDENTITY(1,1) NOT NULL PRIMARY KEY,
  nome varchar(255) DEFAULT (''),
  comissao decimal(18,4) DEFAULT (0)
)
GO
