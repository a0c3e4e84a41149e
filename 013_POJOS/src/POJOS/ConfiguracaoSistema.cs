/*
 * Holds program settings as plain properties and contains no logic. Three instance properties
 * (IdEmpresa, Parametro, ValorParametro) give each object its own int and two strings. Every other
 * member is static, so it holds one value for the whole process, shared by all code that reads
 * ConfiguracaoSistema, whether or not an instance exists. No member validates, converts or
 * persists anything: the last assignment to a static decides what every later reader gets. Until
 * that first assignment, strings are null and int and decimal members are zero. Most values are
 * typed string even where a number or a switch is stored, so callers must parse and compare them
 * themselves.
 */
using System.ComponentModel.DataAnnotations;
using System.Security.Cryptography;

namespace POJOS
{
    /// <summary>
    /// Instances and statics are independent. new ConfiguracaoSistema() yields an object with its
    /// own IdEmpresa, Parametro and ValorParametro, but it neither copies nor resets any static
    /// member, and reading a static needs no instance at all. Two objects can therefore hold
    /// different IdEmpresa values while both see exactly the same static settings.
    /// </summary>
    public class ConfiguracaoSistema
    {
        /// <summary>
        /// No static member has an initializer, and the class has no static constructor, so each
        /// one starts at its type's default: null for string, 0 for int and 0m for decimal. A
        /// reader that runs before the first assignment gets that default silently, not an error.
        /// </summary>
        public static string verificar_permissao_limite_ultrapassado { get; set; }
        public static string escolher_impressora_comprovante_debito { get; set; }
        public static string pdv_mostrar_produtos_sem_estoque { get; set; }
        public static string carregar_gerenciador_backup { get; set; }
        /// <summary>
        /// IdEmpresa is 0 on a new object. The static settings are not keyed by it: a value
        /// assigned while one IdEmpresa is in use is the same value read later under another.
        /// Per-company values therefore have to be reassigned; they do not switch along with the
        /// object.
        /// </summary>
        public int IdEmpresa { get; set; }
        /// <summary>
        /// Parametro and ValorParametro are plain strings, null until set, with no length, format
        /// or pairing check. Nothing here links a Parametro text to the static member of the same
        /// name, so any such link is made by the caller.
        /// </summary>
        public string Parametro { get; set; }

        public string ValorParametro { get; set; }

        public static string ServidorEmail
        { get; set; }

        /// <summary>
        /// PortaEmail is an int while its neighbours in this group are strings. It reads 0 until
        /// assigned, so code that uses it too early gets port 0 rather than an exception.
        /// </summary>
        public static int PortaEmail
        { get; set; }

        public static string UsuarioEmail
        { get; set; }

        public static string SenhaEmail
        { get; set; }

        /// <summary>
        /// IdLocalEstoqueSaida is int, but IdLocalEstoquePreVenda, IdLocalEstoqueOrcamento and
        /// IdLocalEstoqueEntrada below are strings. Comparing them needs a conversion: the int 3
        /// matches the string "3" only after 3.ToString() or int.Parse("3"). Changing any of these
        /// types breaks every caller written for the current one.
        /// </summary>
        public static int IdLocalEstoqueSaida
        { get; set; }

        /// <summary>
        /// This is a single string; nothing in the class splits it into separate values. Its
        /// internal format is fixed only by the code that writes it and the code that reads it.
        /// </summary>
        public static string LocaisEstoqueAdicionaisSaida
        { get; set; }

        /// <summary>
        /// Like most members here this is a string rather than a bool. The class keeps no set of
        /// allowed values, so any text, including null, can be stored, and each reader decides how
        /// to interpret it.
        /// </summary>
        public static string ExibeValoresFechamentoCaixa
        { get; set; }

        public static string ExibeValoresFechamentoTurno { get; set; }


        public static string TipoEmpresa { get; set; }
        public static string MotivoCancelamentoNFCE { get; set; }
        public static string MotivoInutilizacaoNFCE { get; set; }
        public static string MotivoContingencia { get; set; }
        public static string IdLoja { get; set; }
        public static string IpServidorTef { get; set; }
        public static string GeraLogVenda { get; set; }
        public static string PemiteSaque { get; set; }
        public static string PermiteTaxaServico { get; set; }
        /// <summary>
        /// RegistrosPesquisaPadrao and QuantidadeDiasAtraso are strings, not int, so turning them
        /// into numbers is the reader's job. For example, int.TryParse("50", out n) returns true
        /// with n = 50, while on null it returns false with n = 0, and int.Parse on null throws
        /// ArgumentNullException.
        /// </summary>
        public static string RegistrosPesquisaPadrao { get; set; }
        public static string VerificaLimiteCliente { get; set; }
        public static string QuantidadeDiasAtraso { get; set; }
        public static string Resolucao { get; set; }
        public static string PagarConta1para1 { get; set; }
        public static string ReceberConta1para1 { get; set; }
        public static string TipoMargemLucro { get; set; }
        public static string MultiplasTabelaPreco { get; set; }
        public static string IdLocalEstoquePreVenda { get; set; }
        public static string ProdutoSemEstoquePreVenda { get; set; }
        public static string PermiteAlterarPrecoVenda { get; set; }
        public static string PermiteVenderAbaixoPrecoMinimo { get; set; }
        public static string PermiteVendaAcimaDescontoMaximoItem { get; set; }
        public static string IdLocalEstoqueOrcamento { get; set; }
        public static string IdLocalEstoqueEntrada { get; set; }
        public static string ProdutoSemEstoqueOrcamento { get; set; }
        /// <summary>
        /// PrevisaoEntrega and plano_conta_cmv are int, so they can be used in arithmetic directly.
        /// However, an unassigned value reads as 0 and cannot be told apart from a deliberately
        /// stored 0.
        /// </summary>
        public static int PrevisaoEntrega { get; set; }
        public static int plano_conta_cmv { get; set; }
        public static string CaminhoExportacaoXml { get; set; }
        public static string ImpressoraPadraoNf { get; set; }
        public static string TipoPapel { get; set; }
        /// <summary>
        /// AliquotaInterEstadual, UfOrigem and UfDestino are all decimal and start at 0m. Assigning
        /// text to them needs an explicit conversion such as decimal.Parse, because the
        /// auto-property setters perform none.
        /// </summary>
        public static decimal AliquotaInterEstadual { get; set; }
        public static decimal UfOrigem { get; set; }
        public static decimal UfDestino { get; set; }
        public static string StatusServicoSefaz { get; set; }
        public static string ModeloPreVendaorcamento { get; set; }
        /// <summary>
        /// ValorMaximoVendaNFCe starts at 0m. Any check of the form total &gt; ValorMaximoVendaNFCe
        /// made before assignment is true for every positive total (for example 10.50m &gt; 0m), so
        /// the order in which this value is assigned and first read matters.
        /// </summary>
        public static decimal ValorMaximoVendaNFCe { get; set; }
        public static string GeraDadoscartao { get; set; }
        public static string ModuloFarmacia { get; set; }
        public static string ModuloSupermercado { get; set; }
        public static string ModuloRestaurante { get; set; }
        public static string ModuloEstoqueGrade { get; set; }
        public static string ValidadeProduto { get; set; }
        public static string TipoImpressaoOrcamentoPreVenda { get; set; }
        /// <summary>
        /// The four PercentualPrecoVenda members are decimal, which stores base-10 digits exactly,
        /// so 12.5 stays 12.5 rather than becoming a nearby binary fraction. Each is 0m until set,
        /// and no range such as 0 to 100 is enforced here.
        /// </summary>
        public static decimal PercentualPrecoVenda2 { get; set; }
        public static decimal PercentualPrecoVenda3 { get; set; }
        public static decimal PercentualPrecoVenda4 { get; set; }
        public static decimal PercentualPrecoVenda5 { get; set; }
        public static decimal ValorVendaSemCpf { get; set; }
        /// <summary>
        /// The four ValeFuncionario members are int and default to 0. No range or existence check
        /// runs on assignment, so any number, including negatives, is accepted as given.
        /// </summary>
        public static int ValeFuncionarioPlanoConta { get; set; }
        public static int ValeFuncionarioTipoDocumento { get; set; }
        public static int ValeFuncionarioCentroReceita { get; set; }
        public static int ValeFuncionarioDepartamento { get; set; }
        public static string DigitarQuantidadeVendaNFCe { get; set; }
        public static string PesquisarProdutoNFCe { get; set; }
        public static string VersaoSpedFiscal { get; set; }
        public static string TipoEnvioNfce { get; set; }
        /// <summary>
        /// AliquotaPis and AliquotaCofins are decimal, but AliquotaPisCredito and
        /// AliquotaCofinsCredito further down are strings. Parsing those strings depends on
        /// culture: decimal.Parse("1.65", CultureInfo.InvariantCulture) gives 1.65m, whereas under
        /// a culture with a comma decimal separator the dot is read as a group separator and the
        /// same text yields 165m.
        /// </summary>
        public static decimal AliquotaPis { get; set; }
        public static decimal AliquotaCofins { get; set; }
        public static string CaminhoCargaProduto { get; set; }
        public static string CargaPdvAutomatica { get; set; }
        public static string tecla_enter_forma_pagamento { get; set; }
        public static string VendaParcelada { get; set; }
        public static string PromocaoCombo { get; set; }
        public static string NfEntradaExibirCustos { get; set; }
        public static string NfEntradaExibirPisCofing { get; set; }
        public static string NfEntradaExibirMargens { get; set; }
        public static string NfEntradaAlterarPrecoVenda { get; set; }
        public static string NfEntradaPermitirMargemDiferente { get; set; }
        public static string CaminhoServerXml { get; set; }
        public static string TipoEmissaoNFe { get; set; }
        public static string cheque_recebidos_vencidas_vencer { get; set; }
        public static string cheque_emitidos_vencidas_vencer { get; set; }
        public static string produto_estoque_minimo { get; set; }
        public static string aniversariantes_dia { get; set; }
        public static string conta_receber_vencidas_vencer { get; set; }
        public static string conta_pagar_vencidas_vencer { get; set; }
        public static string verificar_estoque_venda_nfce { get; set; }
        public static string AutorizarVendaProdutoNegativo { get; set; }
        public static string IdClienteFGF { get; set; }
        public static string TokenClienteFGF { get; set; }
        public static string ContaSpedInventario { get; set; }
        public static string CaminhoTabelasSped { get; set; }
        public static string CaminhoTerminalElgin { get; set; }
        public static string CaminhoTerminalGertec { get; set; }
        public static string CodigoNaturezaSintegra { get; set; }
        public static string CodigoEstruturaSintegra { get; set; }
        public static string VersaoSpedPisCofins { get; set; }
        public static string IndAproCredPisCofins { get; set; }
        public static string CodIncTribPisCofins { get; set; }
        public static string CodTipoContPisCofins { get; set; }
        public static string IndRegCumPisCofins { get; set; }
        public static string CodigoReceitaRegistroM205 { get; set; }
        public static string CodigoReceitaRegistroM605 { get; set; }
        public static string preco_venda_quatro_casas_decimais { get; set; }
        public static string IrDebito { get; set; }
        public static string ContribuicaoSocial { get; set; }
        public static string DespesaOperacional { get; set; }
        /// <summary>
        /// This member and other date or time holders such as contingencia_nfe_datahora,
        /// data_hora_ultimo_backup and trb_v2_data_ultimo_envio are strings, not DateTime.
        /// Comparing them as text matches date order only if the stored format puts the year first
        /// with fixed-width fields. Otherwise they must be parsed with DateTime.Parse or ParseExact
        /// before comparing.
        /// </summary>
        public static string datahoratabela_ibpt { get; set; }
        public static string PesquisaInstanea { get; set; }
        public static string TotalMaximoRegistroPesquisa { get; set; }
        public static string mostrar_todos_registros_cadastropadrao { get; set; }
        public static string TouchScreem { get; set; }
        public static string Guia { get; set; }
        public static string Garcon { get; set; }
        public static string TipoComissao { get; set; }
        public static string TipoComissaoPagamento { get; set; }
        public static string GeraNotaInterno { get; set; }
        public static string baixar_cheque_recebido1para1 { get; set; }
        public static string carta_cobranca { get; set; }
        /// <summary>
        /// QtdeDiasCargaProdutosAlterados is int and defaults to 0. A caller computing
        /// DateTime.Today.AddDays(-QtdeDiasCargaProdutosAlterados) before any assignment would get
        /// today itself.
        /// </summary>
        public static int QtdeDiasCargaProdutosAlterados { get; set; }
        public static string PainelComandaMostrarProdutosImpressora { get; set; }
        public static string ProdutoIdTelecomunicacao { get; set; }
        public static string ProdutoIdAgua { get; set; }
        public static string ProdutoIdEnergia { get; set; }
        public static string usar_tabela_ean { get; set; }
        public static string CardapioIdPizzaPequena { get; set; }
        public static string CardapioIdPizzaMedia { get; set; }
        public static string CardapioIdPizzaGrande { get; set; }
        public static string exibir_impostos_dre { get; set; }
        public static string carga_completa_programada { get; set; }
        public static string tipo_desconto_pre_venda_orcamento { get; set; }
        public static string desconto_maximo_pre_venda_orcamento { get; set; }
        public static string desconto_padrao_pre_venda_orcamento { get; set; }
        /// <summary>
        /// QtdeNotasCargaRapida is a string while QtdeDiasCargaProdutosAlterados above is an int,
        /// so two Qtde-prefixed members need different handling despite the similar naming.
        /// </summary>
        public static string QtdeNotasCargaRapida { get; set; }
        public static string AliquotaPisCredito { get; set; }
        public static string AliquotaCofinsCredito { get; set; }
        public static string GeraBoletoNotaSaida { get; set; }
        public static string PermitirTrocarFormaPagamento { get; set; }
        public static string ImprimirPreVendaFechar { get; set; }
        public static string TipoRomaneio { get; set; }
        public static string pre_venda_mostrar_todas_empresas { get; set; }
        public static string orcamento_mostrar_todas_empresas { get; set; }
        /// <summary>
        /// AliquotaICMSSimplesNacional is decimal while aliquota_icms_interna further down is a
        /// string. Check the declared type of each member before reusing code written for a
        /// similarly named one.
        /// </summary>
        public static decimal AliquotaICMSSimplesNacional { get; set; }
        public static string IdClienteGereciaNet { get; set; }
        public static string SecretClienteGerenciaNet { get; set; }
        public static string PrazoParcelasNfce { get; set; }
        public static string tempo_download_manifestacao { get; set; }
        public static string tempo_buscaxml { get; set; }
        public static string nome_terminal_concentrador { get; set; }
        public static string terminal_busca_xml { get; set; }
        public static string nome_terminal_pdv { get; set; }
        public static string tempo_consulta_concentrador_pdv { get; set; }
        public static string ImprimiSegundaViaPreVenda { get; set; }
        public static string PerguntarImpressaoPreVenda { get; set; }
        public static string CarregaConcentradorNfe { get; set; }
        public static string CarregaBuscaXml { get; set; }
        public static string CarregaConcentradorPdv { get; set; }
        public static string CarregaAgendadorTarefas { get; set; }
        public static string Terminal_agendador_tarefas { get; set; }
        public static string FormaPagamentoDevolucao { get; set; }
        public static string registro_1600_manual { get; set; }
        public static string CaminhoArquivosAcbr { get; set; }
        public static string CaminhoLogAcbr { get; set; }
        public static string VersaoCte { get; set; }
        public static string RNTRC { get; set; }
        public static string antecipacao_parcial_industria { get; set; }
        public static string antecipacao_parcial_varejo { get; set; }
        public static string CPF_Transmissor_SNGPC { get; set; }
        public static string EMAIL_Transmissor_SNGPC { get; set; }
        public static string Senha_Transmissor_SNGPC { get; set; }
        public static string CteCst { get; set; }
        /// <summary>
        /// CteAliquotaIcms is decimal but CteCst just above is a string, so this pair is set and
        /// read with different conversions.
        /// </summary>
        public static decimal CteAliquotaIcms { get; set; }
        public static string cubagem { get; set; }
        public static string cte { get; set; }
        public static string ImprimeContaFechamentoRestaurante { get; set; }
        public static string permite_nome_produto_duplicado { get; set; }
        /// <summary>
        /// ContaBancariaIdBoleto is int, defaulting to 0, while LocalPagamentoIdBoleto on the next
        /// line is a string, defaulting to null. A caller testing whether either was configured
        /// must check 0 for one and null for the other.
        /// </summary>
        public static int ContaBancariaIdBoleto { get; set; }
        public static string LocalPagamentoIdBoleto { get; set; }
        public static string imprimir_comprovante_debito { get; set; }
        public static string imprimir_pre_venda_modelo_01 { get; set; }
        public static string gera_boleto_nfce { get; set; }
        public static string usuario_farmacia_popular { get; set; }
        public static string senha_farmacia_popular { get; set; }
        public static string envia_nfe_componente_acbr { get; set; }
        public static string TipoEnvioFarmaciaPopular { get; set; }
        public static string mudar_regime_devolucao_nota { get; set; }
        public static string imprimir_espelho_nf_saida { get; set; }
        public static string caminho_balanco { get; set; }
        public static string fixar_vendedor { get; set; }
        public static string fixar_cliente { get; set; }
        public static string cartao_desconto { get; set; }
        public static string informar_vendedor { get; set; }
        public static string alterar_preco_venda_nfce { get; set; }
        public static string cartao_fidelidade_habilitar { get; set; }
        /// <summary>
        /// These cartao_fidelidade members are all strings. Any multiplication or threshold test
        /// using them needs a parse first, for example decimal.Parse("0.5",
        /// CultureInfo.InvariantCulture) giving 0.5m.
        /// </summary>
        public static string cartao_fidelidade_valor_ponto { get; set; }
        public static string cartao_fidelidade_quantidade_minima_pontos_resgate { get; set; }
        public static string cartao_fidelidade_valor_compra { get; set; }
        public static string gerar_ean_automatico { get; set; }
        public static string importar_pre_venda_fechada { get; set; }
        /// <summary>
        /// TaxaServico and SimplesNacional are decimal with a 0m default, whereas
        /// PermiteTaxaServico above and valor_couvert below are strings. Mixing them in one
        /// expression requires parsing the string side first.
        /// </summary>
        public static decimal TaxaServico { get; set; }
        public static string transferencias_pdv { get; set; }
        public static string permitir_adicionar_itens_pre_venda { get; set; }
        public static decimal SimplesNacional { get; set; }
        public static string imprimir_natureza_venda_consumidor { get; set; }
        public static string contingencia_nfe_justificativa { get; set; }
        public static string contingencia_nfe_datahora { get; set; }
        public static string saldo_inicial_conta_corrente_mobile { get; set; }
        public static string ativar_conta_corrente_mobile { get; set; }
        public static string mobile_vendedor_grupo_produtos { get; set; }
        public static string caminho_txt_pre_venda { get; set; }
        public static string reducao_base_calculo_icms { get; set; }
        public static string texto_reducao_base_calculo_icms { get; set; }
        public static string CodigoSelecionado { get; set; }
        public static string mostrar_local_estoque_empresas { get; set; }
        public static string imprimir_ean_bobina { get; set; }
        public static string certificado_ssl { get; set; }
        public static string carga_smpartphone_conta_receber_todas_empresas { get; set; }
        public static string bloquear_desconto_venda_prazo { get; set; }
        public static string imprimir_localizacao { get; set; }
        public static string verificar_limite_lanc_item { get; set; }
        /// <summary>
        /// This group stores its timeout and interval as strings, unlike timeout_consulta, which is
        /// int. A reader must parse them, and int.TryParse on null yields 0.
        /// </summary>
        public static string scantech_login { get; set; }
        public static string scantech_senha { get; set; }
        public static string scantech_timeout { get; set; }
        public static string scantech_intervalo_tempo { get; set; }
        /// <summary>
        /// The four numbered URL members are independent strings. The class does not choose among
        /// them or fall back from one to the next, so any ordering or retry logic belongs to the
        /// caller.
        /// </summary>
        public static string scantech_url1 { get; set; }
        public static string scantech_url2 { get; set; }
        public static string scantech_url3 { get; set; }
        public static string scantech_url4 { get; set; }
        public static string scantech_codigo_local { get; set; }
        public static string scantech_codigo_empresa { get; set; }
        public static string carregar_integrador_scanntech { get; set; }
        public static string caminho_integrador_scanntech { get; set; }
        public static string exibir_todas_empresas_login { get; set; }
        public static string exibir_fantasia_login { get; set; }
        public static string terminal_gerenciador_backup { get; set; }
        public static string aliquota_icms_interna { get; set; }
        public static string aviso_contingencia { get; set; }
        public static string etiqueta_padrao { get; set; }
        public static string imprimir_fantasia_cabecalho { get; set; }
        public static string imprimir_sangria_fechamento { get; set; }
        public static string imprimir_recebimento_fechamento { get; set; }
        public static string dre_despesas_origem_cp { get; set; }
        public static string info_complementar_nfe { get; set; }
        public static string margem_grupo_subgrupo { get; set; }
        /// <summary>
        /// The three curva_abc members are independent strings. Nothing enforces any relation among
        /// them, such as ordering or a total, so a caller relying on one must check it.
        /// </summary>
        public static string curva_abc_a { get; set; }
        public static string curva_abc_b { get; set; }
        public static string curva_abc_c { get; set; }
        public static string tamanho_loja_m2 { get; set; }
        public static string qte_funcionarios { get; set; }
        public static string vincular_forma_pagamento_tipo_venda { get; set; }
        public static string usar_caracter_coringa_pesquisa { get; set; }
        public static string envia_nfce_componente_acbr { get; set; }
        public static string manifestacao_nota_acbr { get; set; }
        public static string solicitar_senha_vendedor { get; set; }
        public static string texto_rodape_orcamento { get; set; }
        public static string separar_promocao_semanal { get; set; }
        public static string codigo_receita_sped_fiscal { get; set; }
        /// <summary>
        /// These seven members are strings kept exactly as assigned. There is no check that a path
        /// exists or that a number or password field is non-empty.
        /// </summary>
        public static string acbr_xmlsign { get; set; }
        public static string acbr_httplib { get; set; }
        public static string acbr_cript { get; set; }
        public static string acbr_dadospfx_certificado { get; set; }
        public static string acbr_numero_certificado { get; set; }
        public static string acbr_senha_certificado { get; set; }
        public static string acbr_caminho_certificado { get; set; }
        public static string cartao_fidelidade_tipo { get; set; }
        public static string certificado_tsl { get; set; }
        public static string bloquear_edicao_cliente { get; set; }
        public static string cartao_desconto_todos_clientes { get; set; }
        public static string cubagem_automatica { get; set; }
        public static string tela_caixa_livre { get; set; }
        /// <summary>
        /// timeout_consulta is the only member with timeout in its name typed int; every other such
        /// member in this class is a string. It defaults to 0 until assigned.
        /// </summary>
        public static int timeout_consulta { get; set; }
        public static string lancar_conta_corrente_fechamento_venda { get; set; }
        /// <summary>
        /// These five members are all strings and none is converted here, so numeric use needs
        /// parsing by the caller, with null possible until first assignment.
        /// </summary>
        public static string acbr_intervalo_nfe { get; set; }
        public static string acbr_tentativas_nfe { get; set; }
        public static string acbr_aguardar_nfe { get; set; }
        public static string acbr_timeout_nfe { get; set; }
        public static string acbr_ajustar_aut_nfe { get; set; }
        public static string teclado_smak { get; set; }
        public static string fechar_pre_venda_data_anterior { get; set; }
        public static string gerar_conta_filha_com_data_vecimento_original { get; set; }
        public static string aviso_sangria { get; set; }
        public static string escolher_modelo_nfe_devolucao_pdv { get; set; }
        public static string provedor_oledb_excel { get; set; }
        public static string calc_pv_nao_aproveitar_cred_piscofins_icms { get; set; }
        /// <summary>
        /// quantidade_maxima_item is a string and is null until assigned, so
        /// int.Parse(quantidade_maxima_item) at that point throws ArgumentNullException instead of
        /// returning a number.
        /// </summary>
        public static string quantidade_maxima_item { get; set; }
        public static string conferencia_peso { get; set; }
        public static string unificar_precos_todas_lojas { get; set; }
        public static string calcular_preco_venda_com_base_custo_medio { get; set; }
        public static string calcular_custo_medio_com_base_ultimas_compras { get; set; }
        public static string modo_venda_rapido { get; set; }
        public static string quantidade_pessoas { get; set; }
        public static string informar_lugar { get; set; }
        public static string imagem_fundo { get; set; }
        public static string notificacao_produto_validade { get; set; }
        public static string informar_nome_arquiva_venda { get; set; }
        public static string preco_promocao_direto { get; set; }
        public static string alterar_fornecedor_produto { get; set; }
        public static string partes_boi_calculo_pv { get; set; }
        public static string fixar_margem_padrao { get; set; }
        public static string ativar_log { get; set; }
        public static string balanca_ler_produto_id { get; set; }
        public static string controle_entregas { get; set; }
        public static string embutir_icms_transferencia { get; set; }
        public static string boquear_cst_cfop_nf_entrada { get; set; }
        public static string app_diamante_dashboard { get; set; }
        public static string consultar_base_north { get; set; }
        public static string cadastro_cliente_app { get; set; }
        public static string bloquear_campo_quantidade { get; set; }
        public static string carregar_concentrador_comandas { get; set; }
        public static string terminal_concentrador_comandas { get; set; }
        public static string mostrar_debito_cliente_todas_empresas { get; set; }
        public static string quantidade_via_nota_entrega { get; set; }
        public static string cfop_entrada_producao { get; set; }
        public static string cfop_baixa_insumos { get; set; }
        public static string natureza_operacao_entrada_producao { get; set; }
        public static string natureza_operacao_baixa_insumos { get; set; }
        public static string secret_key_mercafacil { get; set; }
        public static string token_mercafacil { get; set; }
        public static string imprimir_comprovante_debito_segunda_via { get; set; }
        public static string imprimir_saldo_comprovante_debito { get; set; }
        /// <summary>
        /// The members from here through pix_integradora are strings with no format check. Values
        /// keep any surrounding spaces, since the setters do no trimming.
        /// </summary>
        public static string pix_timeout { get; set; }
        public static string pix_chave { get; set; }
        public static string access_key_pix { get; set; }
        public static string secret_key_pix { get; set; }
        public static string pix_integradora { get; set; }
        public static string token_integracao_pdv_mercafacil { get; set; }
        public static string url_delivery_north { get; set; }
        public static string configura_IPI_ou_IPIDevol { get; set; }
        public static string url_mercafacil_pdv { get; set; }
        public static string token_cresce_vendas { get; set; }
        public static string email_cresce_vendas { get; set; }
        public static string url_base_cresce_vendas { get; set; }
        public static string verifica_estoque_pre_venda_aberta { get; set; }
        public static string imprime_via_estabelecimento_tef { get; set; }
        public static string calcular_custo_medio_ponderado { get; set; }
        public static string token_mix_fiscal { get; set; }
        public static string url_base_mix_fiscal { get; set; }
        public static string preco_minimo_igual_preco_custo { get; set; }
        public static string replicar_preco_custo_kit { get; set; }
        public static string api_key_cupom_verde { get; set; }
        public static string url_buyhelp { get; set; }
        public static string token_buyhelp { get; set; }
        public static string timeout_buyhelp { get; set; }
        public static string buyhelp_habilitar { get; set; }
        public static string url_zkong { get; set; }
        public static string account_zkong { get; set; }
        public static string senha_zkong { get; set; }
        public static string storeid_zkong { get; set; }
        public static string merchantid_zkong { get; set; }
        public static string agencyid_zkong { get; set; }
        public static string external_store_zkong { get; set; }
        public static string timeout_zkong { get; set; }
        /// <summary>
        /// This member and the other members ending in _habilitar are strings, not bool. Each
        /// reader compares the text itself, so a value written with different case or spacing may
        /// be read differently by different callers.
        /// </summary>
        public static string zkong_habilitar { get; set; }
        public static string url_ctributaria { get; set; }
        public static string aud_ctributaria { get; set; }
        public static string login_ctributaria { get; set; }
        public static string senha_ctributaria { get; set; }
        public static string timeout_ctributaria { get; set; }
        public static string ctributaria_habilitar { get; set; }
        public static string atualizar_tabela_abertura_turno { get; set; }
        public static string bloquear_venda_carta_modelo_01 { get; set; }
        public static string carga_produto_ativos_off { get; set; }
        public static string url_mercafacil_ecomerce { get; set; }
        public static string gerar_pecas_servicos_separados { get; set; }
        /// <summary>
        /// versao_sistema, nome_sistema and data_ultima_atualizacao_sistema have public setters
        /// like every other member. Any code in the process can overwrite them, and later readers
        /// see the new text.
        /// </summary>
        public static string versao_sistema { get; set; }
        public static string nome_sistema { get; set; }
        public static string data_ultima_atualizacao_sistema { get; set; }
        public static string client_id_mercadapp { get; set; }
        public static string user_name_mercadapp { get; set; }
        public static string password_mercadapp { get; set; }
        public static string fixar_preco_vendido { get; set; }
        public static string incluir_acrescimo_preco_vendido { get; set; }
        public static string mostrar_somente_mesas_abertas { get; set; }
        public static string autorizar_desconto_tab_preco_cliente { get; set; }
        public static string pizza_mista_cobrar_mais_cara { get; set; }
        public static string habilitar_sorteio { get; set; }
        /// <summary>
        /// valor_compra_sorteio is a string, so comparing it with a sale total means parsing the
        /// text first. decimal.TryParse on null returns false and leaves 0m.
        /// </summary>
        public static string valor_compra_sorteio { get; set; }
        public static string texto_sorteio { get; set; }
        public static string tipo_sorteio_acima { get; set; }
        public static string tipo_sorteio_acada { get; set; }
        public static string pix_conciliacao { get; set; }
        public static string permitir_desconto_adicional { get; set; }
        public static string cobrar_couvert_por_pessoa { get; set; }
        public static string valor_couvert { get; set; }
        public static string agrupar_locais_estoque_grade { get; set; }
        public static string cst_entrada_tributado { get; set; }
        public static string cst_saida_tributado { get; set; }
        public static string mesas_numericas { get; set; }
        public static string resumir_itens_conta { get; set; }
        public static string validar_nota_coletar { get; set; }
        public static string validar_baixa_pedido_compra { get; set; }
        public static string nao_incidir_icms_transferencia { get; set; }
        public static string tamanho_min_4_criacao_de_mesas { get; set; }
        public static string editar_nota_pdv { get; set; }
        public static string imprimir_cancelamento_fechamento { get; set; }
        public static string exibir_observacao_item_na_devolucao { get; set; }
        public static string validar_finaliza_pv { get; set; }
        public static string conferencia_caixa_fechamento { get; set; }
        public static string email_backup_corrompido { get; set; }
        public static string data_hora_ultimo_backup { get; set; }
        public static string aviso_backup_pendente { get; set; }
        public static string limpar_carga_apos_envio { get; set; }
        /// <summary>
        /// These three members are separate strings. Because each assignment is independent and not
        /// applied as a group, keeping them consistent with each other is up to the code that
        /// writes them.
        /// </summary>
        public static string dia_carga_semanal_mercadapp { get; set; }
        public static string hora_carga_semanal_mercadapp { get; set; }
        public static string ultima_carga_semanal_mercadapp { get; set; }
        public static string texto_rodape_pre_venda { get; set; }
        public static string codigo_buffet { get; set; }
        public static string codigo_sobremesa { get; set; }
        public static string qte_dia_fechamento_fatura { get; set; }
        public static string url_base_imendes { get; set; }
        public static string regime_especial_imendes { get; set; }
        public static string modulo_imendes { get; set; }
        public static string ordenar_mesas_nome { get; set; }
        public static string cadastro_automico_ref_fornecedor_duplicado { get; set; }
        public static string importar_txt_produto_ativos { get; set; }
        public static string cartao_fidelidade_bloquear_credito_venda_carteira { get; set; }
        public static string merca_facil_estoque_minimo { get; set; }
        public static string merca_facil_departamentos { get; set; }
        public static string produto_uso_movimentar_estoque { get; set; }
        public static string desabilitar_validacao_cnpj_chave { get; set; }
        public static string chave_pix_recebimento { get; set; }
        public static string operacao_presencial_venda { get; set; }
        public static string ativar_pinpad_cpf { get; set; }
        public static string mercafacil_enviar_kit { get; set; }
        public static string custo_final_despesas_sobre_custo_liquido { get; set; }
        public static string mercafacil_tempo_envio_carga { get; set; }
        public static string bloquear_entrada_produtos_inativos { get; set; }
        public static string merca_facil_preco_atacado { get; set; }
        /// <summary>
        /// This member and the cbs_, ibs_ and is_ members that follow are strings, unlike the
        /// decimal AliquotaPis and AliquotaCofins, so the same culture rule applies. Under a
        /// comma-decimal culture "0.9" parses to 9m, while with CultureInfo.InvariantCulture it
        /// parses to 0.9m.
        /// </summary>
        public static string reforma_tributaria_habilitar { get; set; }
        public static string cbs_aliquota { get; set; }
        public static string cbs_credito { get; set; }
        public static string ibs_aliquota { get; set; }
        public static string ibs_credito { get; set; }
        public static string ibs_municipio { get; set; }
        public static string is_aliquota { get; set; }
        public static string carga_balanca_enviar_preco_cheio { get; set; }
        public static string restaurante_fechamento_imprimir_contas { get; set; }
        public static string restaurante_fechamento_imprimir_venda_grupos { get; set; }
        public static string restaurante_fechamento_imprimir_venda_produtos { get; set; }
        public static string restaurante_fechamento_imprimir_venda_garcom { get; set; }
        public static string login_pos_controle { get; set; }
        public static string senha_pos_controle { get; set; }
        public static string ocp_pos_controle { get; set; }
        public static string tipo_operacao_pos_controle { get; set; }
        /// <summary>
        /// trb_v2_uuid_client is a string; nothing here generates it or validates its format, so it
        /// stays null until some code assigns it.
        /// </summary>
        public static string trb_v2_uuid_client { get; set; }
        public static string trb_v2_data_ultimo_envio { get; set; }
        public static string usar_coletor_novo { get; set; }
        public static string impressao_conta_escpos { get; set; }
        public static string unificar_precos_custo_todas_lojas { get; set; }
        public static string desativar_sujestao_piscofisns { get; set; }
        public static string separar_pv_terminal { get; set; }
        public static string aviso_sangria_bloquear_venda { get; set; }
        public static string querodelivery_placeId { get; set; }
        public static string querodelivery_token { get; set; }
        public static string selecionar_tipo_venda { get; set; }
        public static string cotacao_plataforma_nova { get; set; }
        public static string imprimir_comprovante_pix { get; set; }
        public static string bloquear_desconto_quantidade_fechamento_cupom { get; set; }
        public static string nao_imprimir_desconto_item { get; set; }
        public static string exibir_lista_formas_pagamento { get; set; }
        public static string concentrador_nao_separar_empresa { get; set; }
        /// <summary>
        /// The class ends as it began, with auto-properties only. A setting added here starts at
        /// its type's default and holds a real value only once some code assigns it, since this
        /// class has no loading step of its own.
        /// </summary>
        public static string conversao_cfop_xml_nota { get; set; }
    }
}
