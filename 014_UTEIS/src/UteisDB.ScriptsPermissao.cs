/*
 * Builds, one option number at a time, the SQL Server statements that stage a fixed list of
 * permission entries in a work table and copy each entry's menu value onto three permission
 * tables. ScripitPermissaoModelo only returns text and runs nothing, so the caller executes each
 * script and must keep their order. Option 1 creates permissao_modelo_temp and option 2 fills it.
 * Options 3 to 5 read it to update permissao_modelo, menu_permissao and grupo_usuario_permissao.
 * Options 6 and 7 then delete the 'R' rows that were left without a menu. Any other number yields
 * an empty string.
 */
using FirebirdSql.Data.FirebirdClient;
using POJOS;
using System;
using System.Data.SqlClient;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceProcess;
using System.Transactions;
using System.Windows.Forms;
namespace UTEIS
{
    public partial class UteisDB
    {
        /// <summary>
        /// Maps opcao to one script through an if/else-if chain of equality tests, so the order of
        /// the branches (1, 3, 4, 5, 6, 7, 2) has no effect on which text comes back. Values
        /// outside 1 to 7, including 0 and negatives, match no branch and return the empty string
        /// set on entry. Every script is a fixed literal. opcao only selects a script and never
        /// reaches the SQL text, so the same number always yields the same statements. All scripts
        /// use SQL Server syntax: bracketed names, IDENTITY and the dbo schema.
        /// </summary>
        public static string ScripitPermissaoModelo(int opcao)
        {
            // Starts empty so that an unmatched opcao, or a failure before any assignment, returns
            // "" rather than null. Callers can test for an empty string to know there is nothing
            // to execute.
            string Result = "";
            // The try covers only choosing and assigning the text. Errors raised later, when the
            // caller executes the returned SQL, happen outside this method and are not caught
            // here.
            try
            {
                // Option 1 must run before every other option, because option 2 inserts into this
                // table and options 3 to 5 join against it. The CREATE TABLE has no existence
                // check, so executing it where permissao_modelo_temp already exists fails on SQL
                // Server. No option here drops the table, so a second run against the same
                // database needs the table removed first.
                if (opcao == 1)
                {
                    // Makes permissao_modelo_id an IDENTITY(1,1) clustered primary key and
                    // nome_form the only required text column; modulo, nome and menu accept NULL.
                    // The widths bound what option 2 may insert. The longest staged nome_form,
                    // 'Lançamento Saldo Inicial de Crédito - ICMS', uses 42 of 60 characters. The
                    // longest nome, 'FrmLancamentoInicialSaldoCreditoIcms', uses 36 of 60. modulo
                    // peaks at 'REST' with 4 of 10, and menu at 'ferramentas' with 11 of 50. Under
                    // SQL Server's default settings, a longer value added to option 2 would raise
                    // a truncation error unless the column here is widened.
                    Result = @"CREATE TABLE[dbo].[permissao_modelo_temp](
                               [permissao_modelo_id][int] IDENTITY(1, 1) NOT NULL,

                               [nome_form] [varchar](60) NOT NULL,

                               [modulo] [varchar](10) NULL,
	                            [nome] [varchar](60) NULL,
	                            [menu] [varchar](50) NULL,
                             CONSTRAINT[PK_permissao_modelo_temp] PRIMARY KEY CLUSTERED
                            (

                               [permissao_modelo_id] ASC
                            )WITH(PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON[PRIMARY]
                            ) ON[PRIMARY] ";
                }
                else if (opcao == 3)
                {
                    // Copies menu from the staged rows onto permissao_modelo, pairing rows only
                    // when nome_form, modulo and nome are all equal. A permissao_modelo row with
                    // no such partner keeps its current menu. These are plain equality tests, so a
                    // NULL in any of the three columns on either side never matches. For example,
                    // a row ('CFOP', 'R', 'FrmCfop') receives 'tabelas' from staged id 25. A
                    // 'REST' row matches only if its nome is also the empty string. Staged 'Mesa'
                    // and 'Mesas' both carry nome 'FrmMesa' but differ in nome_form, so they pair
                    // with different rows. Run option 6 after this, never before.
                    Result =
                        @" update a set a.menu = b.menu " +
        @" from permissao_modelo a inner  join permissao_modelo_temp b " +
        @" on a.nome_form = b.nome_form and a.modulo = b.modulo and a.nome = b.nome ";
                }
                else if (opcao == 4)
                {
                    // Performs the same copy for menu_permissao, but with the name columns
                    // crossed. menu_permissao.nome is compared with the staged nome_form, and
                    // menu_permissao.nome_form with the staged nome, while modulo is compared
                    // directly. A menu_permissao row therefore needs nome 'Cest', nome_form
                    // 'FrmCest' and modulo 'R' to receive 'tabelas' from staged id 22. A row
                    // holding those two values the other way round is left untouched. As with
                    // option 3, NULL in any compared column prevents a match. Option 7 depends on
                    // this update having run first.
                    Result =
                        @" update a set a.menu = b.menu " +
        @" from menu_permissao a inner join permissao_modelo_temp b on " +
        @" a.nome = b.nome_form and a.modulo = b.modulo and a.nome_form = b.nome ";
                }
                else if (opcao == 5)
                {
                    // Updates grupo_usuario_permissao.menu only for rows whose grupo_usuario_id
                    // belongs to a grupo_usuario row with tipo_sistema = 1. The inner join also
                    // skips rows whose group id has no grupo_usuario row at all. Names are
                    // compared uncrossed, as in option 3, but modulo is not part of the match. If
                    // a staged 'R' row and a 'REST' row ever shared the same nome and nome_form,
                    // both would qualify, and SQL Server would apply the menu of only one of them
                    // to that target row. No delete step follows for this table, so rows here keep
                    // a NULL menu.
                    Result =
                        @" update a set a.menu = b.menu " +
        @" from grupo_usuario_permissao a inner join permissao_modelo_temp b on " +
        @" a.nome = b.nome and a.nome_form = b.nome_form  inner join grupo_usuario c on " +
        @" a.grupo_usuario_id = c.grupo_usuario_id  where c.tipo_sistema = 1 ";
                }
                else if (opcao == 6)
                {
                    // Removes permissao_modelo rows of modulo 'R' whose menu is still NULL. After
                    // option 3, that means rows that had no staged partner and no menu of their
                    // own, plus rows matched to a staged entry whose menu is NULL. Staged id
                    // 84008, 'Registro 1600 - Venda Cartão', is such an entry: option 3 sets its
                    // matching row's menu to NULL, and this statement then deletes that row.
                    // 'REST' rows fall outside the filter and stay, even though every staged
                    // 'REST' menu is NULL. Running this before option 3 would delete rows that
                    // option 3 could have filled.
                    Result = @" delete from permissao_modelo where modulo = 'R' and menu is null";
                }
                else if (opcao == 7)
                {
                    // Applies the same cleanup to menu_permissao and relies on option 4 having run
                    // first. An 'R' row is deleted if its crossed names found no staged partner
                    // and it had no menu of its own. A row matched to staged id 84008, whose menu
                    // is NULL, is deleted as well. 'REST' rows are kept whatever their menu.
                    Result = @" delete from menu_permissao where modulo = 'R' and menu is null";
                }
                else if (opcao == 2)
                {
                    // Loads the fixed entry list into permissao_modelo_temp, giving each row an
                    // explicit id. IDENTITY_INSERT is switched on first because SQL Server
                    // otherwise rejects values supplied for an identity column. SQL Server allows
                    // it ON for only one table per session, and the script turns it off at the
                    // end. Values follow the order (id, nome_form, modulo, nome, menu), so
                    // nome_form gets labels such as 'Cest' and nome gets identifiers such as
                    // 'FrmCest'. Ids jump from 100 to 2107 and end at 323681, and explicit values
                    // above the seed raise it. The next generated id would therefore be 323682.
                    // The table must hold none of these ids, because the primary key rejects
                    // repeats.
                    Result = @"SET ANSI_PADDING OFF                            
                            SET IDENTITY_INSERT[dbo].[permissao_modelo_temp] ON

                            INSERT[dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(21, N'Alíquota Ecf', N'R', N'FrmAliquotaEcf', N'tabelas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(22, N'Cest', N'R', N'FrmCest', N'tabelas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(23, N'CFOP Devolução', N'R', N'FrmCfopDevolucao', N'tabelas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(24, N'Atualizar Tabela PIS|COFINS', N'R', N'FrmAtualizarTabelasPisCofins', N'ferramentas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(25, N'CFOP', N'R', N'FrmCfop', N'tabelas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(26, N'CST', N'R', N'FrmCst', N'tabelas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(27, N'CST PIS|COFINS', N'R', N'FrmCstPisCofins', N'tabelas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(29, N'Gênero SPED', N'R', N'FrmGeneroSped', N'tabelas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(30, N'Gerenciador NFe', N'R', N'FrmGerenciadorNfe', N'movimento')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(32, N'Grupo Tributação', N'R', N'FrmGrupoTributacao', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(33, N'IBPT', N'R', N'FrmIbpt', N'tabelas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(35, N'Local de Estoque', N'R', N'FrmLocalEstoque', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(36, N'NCM', N'R', N'FrmNcm', N'tabelas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(37, N'Promoção', N'R', N'FrmPromocao', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(38, N'Seção', N'R', N'FrmSecao', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(39, N'Substância', N'R', N'FrmSubstancia', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(40, N'Tabela de Preço', N'R', N'FrmTabelaPreco', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(41, N'Tipo PIS|COFINS', N'R', N'FrmTipoPisCofins', N'tabelas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(42, N'Tipo Produto Sped', N'R', N'FrmTipoProdutoSped', N'tabelas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(43, N'Troca Fornecedor', N'R', N'FrmTrocaProdutoFornecedor', N'movimento')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(44, N'Entrega', N'R', N'FrmEntrega', N'movimento')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(45, N'Fabricante', N'R', N'FrmFabricante', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(46, N'CentroCusto', N'R', N'FrmCentroCusto', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(48, N'Funcionário', N'R', N'FrmFuncionario', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(49, N'Nf. Entrada', N'R', N'FrmNfEntrada', N'movimento')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(50, N'Fornecedor', N'R', N'FrmFornecedor', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(51, N'Produto', N'R', N'FrmProduto', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(52, N'Login', N'R', N'FrmLogin', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(54, N'Família Preço', N'R', N'FrmFamiliaPreco', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(56, N'Configuração do Sistema', N'R', N'FrmConfiguracaoSistema', N'ferramentas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(57, N'Local de Pagamento', N'R', N'FrmLocalPagamento', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(58, N'Importação de Tabelas', N'R', N'FrmImportacaoTabelas', N'ferramentas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(59, N'Validação CFOP', N'R', N'FrmCstValidacaoCfop', N'tabelas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(60, N'Família Preço Produto', N'R', N'FrmFamiliaPrecoProduto', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(61, N'Forma de Pagamento', N'R', N'FrmFormaPagamento', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(62, N'Gerenciador NFCe', N'R', N'FrmGerenciadorNfec', N'movimento')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(64, N'Natureza da Receita', N'R', N'FrmTipoPisCofinsNaturezareceita', N'tabelas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(65, N'Tipo de Documento Fiscal', N'R', N'FrmTipoDocumentoFiscal', N'tabelas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(66, N'Banco', N'R', N'Frmbanco', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(67, N'Unidade', N'R', N'FrmUnidade', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(68, N'Produto Localização', N'R', N'FrmProdutoLocalizacao', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(69, N'Cor', N'R', N'FrmCor', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(70, N'Cliente', N'R', N'FrmCliente', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(71, N'Emitente', N'R', N'FrmEmitente', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(72, N'Empresa', N'R', N'FrmEmpresa', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(73, N'Transportadores', N'R', N'FrmTransportador', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(74, N'Conta Bancária', N'R', N'FrmContaBancaria', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(75, N'Plano de Contas', N'R', N'FrmPlanoConta', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(76, N'Centro de Receita', N'R', N'FrmCentroReceita', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(77, N'Condição de Pagamento', N'R', N'FrmCondicaoPagamento', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(78, N'Bandeira Cartão', N'R', N'FrmBandeiraCartao', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(79, N'Convênio', N'R', N'FrmConvenio', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(80, N'Rota', N'R', N'FrmRota', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(81, N'Ramo de Atividade', N'R', N'FrmRamoAtividade', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(82, N'Departamento', N'R', N'FrmDepartamento', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(83, N'Cargo', N'R', N'FrmCargo', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(84, N'Terminal', N'R', N'FrmTerminal', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(85, N'Pedido de Compra', N'R', N'FrmPedidoCompra', N'movimento')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(86, N'Nota Fiscal de Saída', N'R', N'FrmNfSaida', N'movimento')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(88, N'Fechamento de Turno', N'R', N'FrmReimprimeFechamentoTurno', N'movimento')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(89, N'Contas a Pagar', N'R', N'FrmContasPagar', N'financeiro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(90, N'Contas a Receber', N'R', N'FrmContasReceber', N'financeiro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(91, N'Cheques Emitidos', N'R', N'FrmChequesEmitidos', N'financeiro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(92, N'Cheques Recebidos', N'R', N'FrmChequesRecebidos', N'financeiro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(93, N'Movimentação Conta Corrente', N'R', N'FrmMovimentacaoContaCorrente', N'financeiro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(94, N'Pagamento', N'R', N'FrmPagamento', N'financeiro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(95, N'Sub-Grupo', N'R', N'FrmSubGrupo', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(96, N'Categoria', N'R', N'FrmCategoria', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(97, N'Enquadramento IPI', N'R', N'FrmEnquadramentoIpi', N'tabelas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(98, N'CST IPI', N'R', N'FrmCstIpi', N'tabelas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(99, N'Tipo IPI', N'R', N'FrmTipoIpi', N'tabelas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(100, N'Grupo Usuário', N'R', N'FrmGrupoUsuario', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(2107, N'Historico', N'R', N'FrmHistorico', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(2118, N'Configuração de Backup', N'R', N'FrmConfigBackup', N'ferramentas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(3119, N'Tipo de Venda', N'R', N'FrmTipoVenda', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(3517, N'Vendedor', N'R', N'FrmVendedor', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(3518, N'Técnico', N'R', N'FrmTecnico', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(8800, N'Gerar Remessa/Retorno', N'R', N'FrmGeraRemessaRetorno', N'financeiro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(11751, N'Gerar SPED FISCAL', N'R', N'FrmSpedFiscal', N'fiscal')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(13494, N'Promoção - Combo', N'R', N'FrmProdutoPromocaoCombo', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(19898, N'Monitor de Vendas', N'R', N'FrmMonitorVendas', N'movimento')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(33728, N'Gerar SPED PIS/COFINS', N'R', N'FrmSpedPisCofins', N'fiscal')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(34798, N'Transações TEF', N'R', N'FrmTransacaoTef', N'movimento')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(43744, N'Carga de Produtos', N'R', N'FrmProdutoCarga', N'outros')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(46150, N'Manifestação de Notas', N'R', N'FrmManifestacaoNota', N'movimento')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(52085, N'Validação (Sped PIS/COFINS)', N'R', N'FrmValidaRegistroM105', N'tabelas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(57334, N'Excluir Nota de Entrada - Fechada', N'R', N'excluir_nota_entrada_fechada', N'outros')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(57335, N'Editar Nota de Entrada - Fechada', N'R', N'editar_nota_entrada_fechada', N'outros')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(57791, N'Compras - Remarcação de Preços', N'R', N'FrmComprasRemarcacaoPreco', N'outros')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(57792, N'Remarcação de Preços', N'R', N'remarcacao_preco', N'outros')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(61330, N'Carga - Balança', N'R', N'FrmCargaBalanca', N'outros')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(61438, N'Excluir Nota de Saída - Fechada', N'R', N'excluir_nota_saida_fechada', N'outros')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(61439, N'Editar Nota de Saída - Fechada', N'R', N'editar_nota_saida_fechada', N'outros')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(63306, N'Livro Apuraçoes (ICMS)', N'R', N'FrmLivroApuracaoIcms', N'fiscal')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(63571, N'Sincronização FGF - Consultoria', N'R', N'FrmSincronizacaoFGF', N'ferramentas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(63572, N'Livro Saída (ICMS)', N'R', N'FrmLivroSaidaIcms', N'fiscal')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(64796, N'Livro Entrada (ICMS)', N'R', N'FrmLivroEntradaIcms', N'fiscal')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(64959, N'Plano de Conta Contábil', N'R', N'FrmPlanoContaContabil', N'fiscal')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(64960, N'Centro de Custo Contábil', N'R', N'FrmCentroCustoContabil', N'fiscal')                            
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(65115, N'Sintegra', N'R', N'FrmSintegra', N'fiscal')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(65856, N'Inventário', N'R', N'FrmInventario', N'movimento')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(65857, N'Ajuste de Apuração - ICMS', N'R', N'FrmAjusteApuracao', N'fiscal')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(66195, N'Lançamento Saldo Inicial de Crédito - ICMS', N'R', N'FrmLancamentoInicialSaldoCreditoIcms', N'fiscal')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(67155, N'Auditoria', N'R', N'FrmAuditoriaPadrao', N'ferramentas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(67213, N'Lançar', N'R', N'lancar_nota_manifestada', N'outros')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(67637, N'Livro de Apuração PIS/COFINS', N'R', N'FrmApuracaoPisCofins', N'fiscal')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(67768, N'Mesa', N'R', N'FrmMesa', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(67835, N'Setor', N'R', N'FrmSetor', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(67968, N'Impressora', N'R', N'FrmImpressora', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(69932, N'Acompanhamento', N'R', N'FrmAcompanhamento', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(69933, N'Guia', N'R', N'FrmGuia', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(70310, N'Entregador', N'R', N'FrmEntregador', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(70585, N'Conferência de Caixa', N'R', N'FrmCaixaFechamento', N'movimento')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(71361, N'Conciliação - Cartão', N'R', N'FrmConciliacaoVendaCartao', N'financeiro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(71496, N'Tipo de Documentos', N'R', N'FrmTipoDocumento', N'tabelas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(71573, N'Crédito PIS/COFINS', N'R', N'FrmCreditoPisCofins', N'fiscal')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(74106, N'Importação Sped Pis/Cofins (Filial)', N'R', N'FrmImportaArquivoFilialSpedPisCofins', N'ferramentas')                            
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(74227, N'Crédito Pressumido Estoque', N'R', N'FrmCreditoPressumidoEstoque', N'fiscal')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(74791, N'Reprocessa Sped', N'R', N'FrmReprocessaSped', N'fiscal')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(76129, N'Agendador de Tarefas', N'R', N'FrmAgendadorTarefa', N'ferramentas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(76620, N'Zerar Estoque', N'R', N'FrmZeraEstoqueBalanco', N'ferramentas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(76621, N'Recontagem de Estoque - Manual', N'R', N'FrmProdutoRecontagemEstoque', N'movimento')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(76877, N'Importar Vendas TXT', N'R', N'FrmImportarVendasTxt', N'ferramentas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(77121, N'Reserva de Estoque - Orçamento', N'R', N'FrmReservaEstoqueOrcamento', N'movimento')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(77136, N'Produção', N'R', N'FrmProducao', N'movimento')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(78774, N'Romaneio', N'R', N'FrmRomaneio', N'movimento')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(78924, N'Carga Móbile', N'R', N'FrmCargaMobile', N'ferramentas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(79251, N'Concentrador - Mobile', N'R', N'FrmConcentradorMobile', N'ferramentas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(79438, N'Arquivar XML', N'R', N'FrmArquivarXML', N'ferramentas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(79593, N'Conhecimento de Frete', N'R', N'FrmConhecimentoFrete', N'movimento')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(81368, N'Video Aulas - Treinamento', N'R', N'FrmVideoAula', N'ferramentas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(82571, N'Cartão de Desconto', N'R', N'FrmPessoaCartao', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(82572, N'Cartão de Desconto - Produtos', N'R', N'FrmProdutoCartaoDesconto', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(82862, N'Excluir Conta Receber Gerada pelo Sistema', N'R', N'ExcluirContaReceberGeradaSistema', N'outros')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(84008, N'Registro 1600 - Venda Cartão', N'R', N'FrmRegistroSpedVendaCartao', NULL)
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(84051, N'NCMs não tributados', N'R', N'FrmNcmNaoTributado', N'tabelas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(84379, N'Conhecimento de Frete - Saída', N'R', N'FrmNfSaidaConhecimentoFrete', N'cte')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(84411, N'Gerenciador CTe', N'R', N'FrmGerenciadorCte', N'cte')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(84487, N'Alteração de Dados Financeiro', N'R', N'FrmAlterarDadosFinanceiro', N'outros')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(84521, N'Medicos', N'R', N'FrmMedico', N'farmacia')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(84535, N'InventarioSNGP', N'R', N'FrmInventarioSNGP', N'farmacia')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(84536, N'MovimentoSNGPC', N'R', N'FrmMovimentoSNGPC', N'farmacia')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(84565, N'SNGP Inventario', N'R', N'FrmSNGPCInventario', N'farmacia')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(84566, N'SNGPC Movimento', N'R', N'FrmSNGPCMovimento', N'farmacia')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(84775, N'SNGPC Remessa', N'R', N'FrmSNGPCRemessa', N'farmacia')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(85624, N'Veículo', N'R', N'FrmVeiculo', N'cte')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(85783, N'Motorista', N'R', N'FrmMotorista', N'cte')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(85784, N'Manifesto Eletrônico de Documentos', N'R', N'FrmNfSaidaManifestoDocumento', N'cte')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(85785, N'Gerenciador MDFe', N'R', N'FrmGerenciadorMdfe', N'cte')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(86359, N'Gerenciador Boleto', N'R', N'FrmGerenciadorBoleto', N'financeiro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(86451, N'Editar Lançamento Financeiro', N'R', N'editar_lancamento_financeiro', N'outros')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(86457, N'Grupo', N'R', N'FrmGrupo', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(86500, N'Farmácia Popular', N'R', N'FrmFarmaciaPopular', N'farmacia')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(89395, N'Transferências Estoque', N'R', N'FrmTransferencia', N'movimento')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(90809, N'Tabela ANP', N'R', N'FrmANP', N'tabelas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(93700, N'Importação/Exportação de Produtos (TXT)', N'R', N'FrmImportacaoProdutos', N'ferramentas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(100945, N'Marca', N'R', N'FrmMarca', N'tabelas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(106040, N'Agenda Telefônica', N'R', N'FrmAgendaTelefonica', N'ferramentas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(108483, N'ScannTech', N'R', N'FrmBaixarTabelasScanTech', N'ferramentas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(108548, N'Remover Juros', N'R', N'Remover Juros', N'outros')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(108549, N'Cotação', N'R', N'FrmCotacao', N'movimento')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(244389, N'Natureza Operação', N'R', N'FrmNaturezaOperacao', N'tabelas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(244390, N'Devolução de Vendas', N'R', N'FrmDevolucao', N'movimento')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(258471, N'Controle de Perdas', N'R', N'FrmControlePerda', N'movimento')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(303881, N'Visualizar Dados AppDashBoard', N'R', N'Dados AppDashBoard', N'ferramentas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(306713, N'AppDashBoard - Visualizar Dados', N'R', N'AppDashBoard', N'ferramentas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(316821, N'Reajuste de Preços', N'R', N'FrmReajustePrecos', N'outros')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(316823, N'Etiquetas', N'R', N'FrmEtiqueta', N'ferramentas')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(316824, N'Balanço', N'R', N'FrmBalanco', N'movimento')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(320547, N'Mesas', N'R', N'FrmMesa', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(320548, N'Impressoras', N'R', N'FrmImpressora', N'cadastro')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(320552, N'Produtos', N'R', N'Produtos', N'relatorios')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(320553, N'Gerencial', N'R', N'Gerencial', N'relatorios')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(320554, N'Financeiro', N'R', N'Financeiro', N'relatorios')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(320555, N'Clientes', N'R', N'Clientes', N'relatorios')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(320556, N'Fornecedores', N'R', N'Fornecedores', N'relatorios')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(320557, N'Funcionarios', N'R', N'Funcionarios', N'relatorios')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(320558, N'Fabricantes', N'R', N'Fabricantes', N'relatorios')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(320559, N'Transportadores', N'R', N'Transportadores', N'relatorios')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(320560, N'Emitentes', N'R', N'Emitentes', N'relatorios')
                            INSERT[dbo].[permissao_modelo_temp]([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(320561, N'Romaneio', N'R', N'Romaneio', N'relatorios')
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323636, N'Abertura de Turno', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323637, N'Abertura do Caixa', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323638, N'Abrir Gaveta', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323639, N'Caixa', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323640, N'Cancelamento de Item', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323641, N'Cancelamento de Venda', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323642, N'Cancelar Venda em Aberto', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323643, N'Configuracões', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323644, N'Contigência', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323645, N'Desconto Excedido', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323646, N'Desconto/Acréscimo', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323647, N'Devolução - PréVenda', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323648, N'Fechamento de Turno', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323649, N'Fechamento do Caixa', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323651, N'Inutilização', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323652, N'Mapa Resumo', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323653, N'Operações', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323654, N'Permitir Venda com Títulos em Atraso', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323655, N'Recebimento', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323656, N'Reimprimir|Email Danfe', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323657, N'Sangria|Suprimento', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323658, N'Vale Funcionário', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323659, N'Venda Cliente sem Limite', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323660, N'Venda sem Estoque', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323661, N'Arquivar Venda', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323662, N'Alterar Preço Venda', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323663, N'Balanço', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323664, N'Consultar Preço', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323665, N'Relatorio de Cancelamentos', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323666, N'Relatorio Notas Fiscais Emitidas', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323667, N'Remover Juros', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323668, N'Turnos Fechados', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323669, N'Excluir Conta', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323670, N'Excluir Item Conta', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323671, N'Fechar Conta', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323672, N'Lançar Comanda', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323673, N'Transferência', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323674, N'Pesquisar Contas', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323675, N'Relatorios', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323676, N'Montar Pizza', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323677, N'Gerenciador Impressão', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323678, N'Imprimir Conta', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES (323680, N'VALE CREDITO', N'REST', N'', NULL)
                            INSERT [dbo].[permissao_modelo_temp] ([permissao_modelo_id], [nome_form], [modulo], [nome], [menu]) VALUES(323681, N'EnviarNotasContabilidade', N'R', N'FrmEnviarNotasContabilidade', N'ferramentas')
                            SET IDENTITY_INSERT[dbo].[permissao_modelo_temp] OFF";
                }

            }
            catch (Exception ex)
            {

                // Logs the exception message, prefixed with the method name, through
                // UteisForms.ArquivoLog, passing LogCriarCampos as the first argument. It does not
                // rethrow, so the caller still receives Result: the empty string, unless an
                // assignment finished before the failure.
                UteisForms.ArquivoLog(LogCriarCampos, "ScripitPermissaoModelo : " + ex.Message);
            }
            // Returns one script per call. A caller running the whole sequence requests 1, then 2,
            // then 3 to 5, then 6 and 7, executing each result before asking for the next. It
            // should skip execution when the returned text is empty, since that signals an unknown
            // option or a logged failure.
            return Result;
        }
    }
}
