/*
 * Integration tests that drive the BLL classes against named SQL Server databases. Abrir points
 * ConexaoSql at a database and sets the static configuration the BLL calls read. The tests seed
 * rows with raw SQL, using Num, Dec, TestDb.Executar and the NovoProduto and NovoCliente helpers.
 * They then call BLL methods and check what comes back, either as return values or by reading rows
 * with SQL. The static settings (ConexaoSql, ConfigRetaguarda, ConfiguracaoSistema, UteisEmpresa
 * and others) are shared by the whole process, so a test that changes one leaves it changed for
 * later tests. Planilha builds the .xlsx that the chart-of-accounts import test reads.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using BLL;
using DB;
using POJOS;
using UTEIS;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>004_BLL jobs against the SQL Server stand-in, databases erp_bll_jobs, erp_bll_contas (chart of accounts) and erp_bll_dash (dashboard sales); each test seeds its own rows.</summary>
    public class BllTests
    {
        /// <summary>
        /// Opens a connection to the named database and resets the shared static state that the BLL
        /// classes read. Every database test calls this first, so each one starts from the same
        /// login, company and mode.
        /// </summary>
        static SqlConnection Abrir(string banco = "erp_bll_jobs")
        {
            ConexaoSql.ConnectionStringOverride = TestDb.Texto(banco).Replace("Pooling=True;", ""); // Connect Timeout is read as the 6th part
            // The connection string override must be assigned before this Open call, because
            // ConexaoSql builds its connection from it.
            SqlConnection cn = new ConexaoSql().Open();
            // These statics outlive the connection and stay set for the whole test run; any test
            // that changes them affects every test that runs after it.
            ConexaoSql.SetarConexao = "1";
            ConexaoSql.DesativarAutoIncrementoPM = false;
            ConfigRetaguarda.IdLogin = 1;
            ConfigRetaguarda.ModoServico = true;
            // Company 1 is the empresa_id that every seeded row in these tests uses.
            new UteisEmpresa(cn).LocalizarDados(1);
            return cn;
        }

        /// <summary>
        /// Returns the first column of the first row as int. The inserts end with SELECT
        /// CAST(SCOPE_IDENTITY() AS int), so a single call both inserts the row and returns its new
        /// identity.
        /// </summary>
        static int Num(SqlConnection cn, string sql)
        {
            using (var cmd = new SqlCommand(sql, cn)) return Convert.ToInt32(cmd.ExecuteScalar());
        }

        /// <summary>
        /// Same as Num but returns a decimal, so money and quantity checks compare exact values
        /// such as 129.75.
        /// </summary>
        static decimal Dec(SqlConnection cn, string sql)
        {
            using (var cmd = new SqlCommand(sql, cn)) return Convert.ToDecimal(cmd.ExecuteScalar());
        }

        /// <summary>
        /// Inserts an active product with weight 0.5 and unit 1, plus its price row for company 1,
        /// and returns the product id. Unit 1 is inserted, with its identity forced, only on the
        /// first call against a fresh database.
        /// </summary>
        static int NovoProduto(SqlConnection cn, string nome, decimal preco)
        {
            TestDb.Executar(cn, "IF NOT EXISTS (SELECT 1 FROM unidade_medida WHERE unidade_medida_id = 1) BEGIN SET IDENTITY_INSERT unidade_medida ON; INSERT INTO unidade_medida (unidade_medida_id, nome_unidade_medida, sigla_saida) VALUES (1, 'UNIDADE', 'UN'); SET IDENTITY_INSERT unidade_medida OFF; END");
            // The EAN is "789" followed by the name length, so "PARAFUSO" gets "7898". The name is
            // pasted into the SQL text as is, so it must not contain a quote.
            int id = Num(cn, "INSERT INTO produto (nome_produto, ean_principal, grupo_id, unidade_medida_id, inativo, produto_uso, peso) VALUES ('" + nome + "', '789" + nome.Length + "', 0, 1, 'N', 'N', 0.5); SELECT CAST(SCOPE_IDENTITY() AS int)");
            // The invariant culture always writes the price with a point, e.g. 9.9 becomes "9.9".
            // A culture-dependent "9,9" would split into two values in the VALUES list.
            TestDb.Executar(cn, "INSERT INTO produto_custo (produto_id, empresa_id, preco_venda) VALUES (" + id + ", 1, " + preco.ToString(System.Globalization.CultureInfo.InvariantCulture) + ")");
            return id;
        }

        /// <summary>A customer with every row PessoaDAO.LocalizarRegistro joins.</summary>
        static int NovoCliente(SqlConnection cn, string nome)
        {
            // Inserts the pessoa row, then one row in each related table, so a join over them
            // finds the customer.
            int id = Num(cn, "INSERT INTO pessoa (nome_pessoa, tipo_cliente, inativo, empresa_id) VALUES ('" + nome + "', 'S', 'N', 1); SELECT CAST(SCOPE_IDENTITY() AS int)");
            // Country 1058 must exist, because the address row below refers to it through
            // codigo_pais.
            TestDb.Executar(cn, "IF NOT EXISTS (SELECT 1 FROM pais WHERE pais_id = 1058) BEGIN SET IDENTITY_INSERT pais ON; INSERT INTO pais (pais_id, nome_pais) VALUES (1058, 'BRASIL'); SET IDENTITY_INSERT pais OFF; END");
            TestDb.Executar(cn, "INSERT INTO pessoa_endereco (pessoa_id, logradouro, numero, bairro, codibge, codigo_pais) VALUES (" + id + ", 'RUA A', '1', 'CENTRO', '3550308', 1058); " +
                "INSERT INTO pessoa_documento (pessoa_id, cpfcnpj) VALUES (" + id + ", ''); INSERT INTO pessoa_contato (pessoa_id) VALUES (" + id + "); " +
                "INSERT INTO pessoa_informacao (pessoa_id) VALUES (" + id + "); INSERT INTO pessoa_venda (pessoa_id) VALUES (" + id + ")");
            return id;
        }

        /// <summary>
        /// A new stock location receives one produto_estoque row per product. Calling
        /// atualizarProdutos afterwards for a product that already has its row leaves exactly one
        /// row, not two.
        /// </summary>
        [Fact]
        public void LocalEstoque_Gera_Estoque_De_Todos_Os_Produtos()
        {
            using (var cn = Abrir())
            {
                int prod = NovoProduto(cn, "PARAFUSO", 1);
                int local = Num(cn, "INSERT INTO local_estoque (nome, empresa_id) VALUES ('DEPOSITO', 1); SELECT CAST(SCOPE_IDENTITY() AS int)");
                new LocalEstoqueBll().gerarLocalEstoqueProdutos(local);
                // The expected count is every product in the database, not only the one seeded
                // here, because products from earlier tests remain.
                Assert.Equal(Num(cn, "SELECT COUNT(*) FROM produto"), Num(cn, "SELECT COUNT(*) FROM produto_estoque WHERE local_estoqueid = " + local));
                new LocalEstoqueBll().atualizarProdutos(prod, local);
                Assert.Equal(1, Num(cn, "SELECT COUNT(*) FROM produto_estoque WHERE local_estoqueid = " + local + " AND produto_id = " + prod));
            }
        }

        /// <summary>
        /// Two inventory lines: 10 x 2.5 = 25 and 4 x 1 = 4. That gives 2 items and a total value
        /// of 29.
        /// </summary>
        [Fact]
        public void Inventario_Contagem_Soma_Itens_E_Valor()
        {
            using (var cn = Abrir())
            {
                int prod = NovoProduto(cn, "ARRUELA", 2);
                int inv = Num(cn, "INSERT INTO inventario (nome_inventario, data_inventario, empresa_id) VALUES ('ANUAL', GETDATE(), 1); SELECT CAST(SCOPE_IDENTITY() AS int)");
                var bll = new InventarioBll();
                Assert.True(bll.SalvarRegistroProduto(new InventarioProduto { inventario_id = inv, produto_id = prod, quantidade = 10, preco_custo = 2.5m }, "incluir", "FrmInventario"));
                Assert.True(bll.SalvarRegistroProduto(new InventarioProduto { inventario_id = inv, produto_id = NovoProduto(cn, "PORCA", 1), quantidade = 4, preco_custo = 1m }, "incluir", "FrmInventario"));
                Assert.Equal(2, bll.TotalItens(inv));
                Assert.Equal(29m, bll.TotalInevntario(inv));
            }
        }

        [Fact]
        public void Dashboard_Usuarios_E_Top10_Clientes()
        {
            using (var cn = Abrir())
            {
                // Seeds a login with inativo 'S', administrador 'N' and supervisor 'S'. Any
                // earlier 'DASH' login is deleted first, so Single finds exactly one.
                TestDb.Executar(cn, "DELETE FROM login WHERE nome_login = 'DASH'; INSERT INTO login (pessoa_id, nome_login, senha, administrador, supervisor, inativo) VALUES (1, 'DASH', 'M4VOp403vP0=', 'N', 'S', 'S')");
                // With this static cleared, ListaLogin is expected to report modulo_ativado as
                // "0".
                Informativo.modulo_dashboard = null;
                AppDashUsuario u = new AppDashBll().ListaLogin().Single(x => x.usuario == "DASH");
                Assert.Equal("s3nh@", u.senha);
                // The asserts show how ListaLogin maps the columns: inativo 'S' becomes bloqueado
                // 1, and admin comes out as 1 even though administrador is 'N'.
                Assert.Equal(1, u.bloqueado);
                Assert.Equal(1, u.admin);
                Assert.Equal("0", u.modulo_ativado);
                Assert.Equal("11222333000181", u.cnpj);

                // Removes the sales and the customer left by earlier runs; otherwise Single on
                // "CLIENTE TOP" would find several rows.
                TestDb.Executar(cn, "DELETE FROM nf_saida WHERE pessoa_id IN (SELECT pessoa_id FROM pessoa WHERE nome_pessoa = 'CLIENTE TOP'); DELETE FROM pessoa WHERE nome_pessoa = 'CLIENTE TOP'");
                int cli = Num(cn, "INSERT INTO pessoa (nome_pessoa, tipo_cliente, inativo, empresa_id) VALUES ('CLIENTE TOP', 'S', 'N', 1); SELECT CAST(SCOPE_IDENTITY() AS int)");
                // Operation nature 13 is created once, with tipo 'S', and is used by every seeded
                // sale.
                TestDb.Executar(cn, "IF NOT EXISTS (SELECT 1 FROM natureza_operacao WHERE natureza_operacao_id = 13) BEGIN SET IDENTITY_INSERT natureza_operacao ON; INSERT INTO natureza_operacao (natureza_operacao_id, tipo) VALUES (13, 'S'); SET IDENTITY_INSERT natureza_operacao OFF; END");
                // Three sales: 70 and 30.5 with status_sefaz 100, and 999 with status_sefaz 101.
                TestDb.Executar(cn, "INSERT INTO nf_saida (pessoa_id, empresa_id, natureza_operacao_id, status_nf_saida, status_sefaz, data_saida, valor_nf) VALUES (" + cli + ", 1, 13, 'F', 100, DATEADD(DAY, -1, GETDATE()), 70), (" + cli + ", 1, 13, 'F', 100, DATEADD(DAY, -2, GETDATE()), 30.5), (" + cli + ", 1, 13, 'F', 101, DATEADD(DAY, -1, GETDATE()), 999)");
                AppDashGruposTop10 top = new AppDashBll().ListaClientesTOP10Valor().Single(x => x.grupo == "CLIENTE TOP");
                // 70 + 30.5 = 100.5. The 999 sale with status_sefaz 101 is not counted.
                Assert.Equal(100.5m, top.valor);
            }
        }

        [Fact]
        public void Dashboard_Vendas_Dia_Ano_Pagamento_E_Produtos()
        {
            // Runs on its own database and first wipes sales and products, so every sum below sees
            // only this test's rows.
            using (var cn = Abrir("erp_bll_dash"))
            {
                // Today 00:00 (within every "this month" range): one sale of 2 x 10 + 1 x 30 - 5 discount, paid 60 with 15 change; a rejected one (101) that no figure counts.
                TestDb.Executar(cn, "DELETE FROM nf_saida_pagamentos; DELETE FROM nf_saida_itens; DELETE FROM nf_saida; DELETE FROM produto_custo; DELETE FROM produto; " +
                    "IF NOT EXISTS (SELECT 1 FROM natureza_operacao WHERE natureza_operacao_id = 13) BEGIN SET IDENTITY_INSERT natureza_operacao ON; INSERT INTO natureza_operacao (natureza_operacao_id, tipo) VALUES (13, 'S'); SET IDENTITY_INSERT natureza_operacao OFF; END");
                // Product A sells at 10 and product B at 30.
                int a = NovoProduto(cn, "DASH A", 10), b = NovoProduto(cn, "DASH BB", 30);
                int fp = Num(cn, "INSERT INTO forma_pagamento (nome_forma_pagamento) VALUES ('PIX DASH'); SELECT CAST(SCOPE_IDENTITY() AS int)");
                // Another month of this year: the same sale; purchases of 70 this month and 30 in the other.
                DateTime hoje = DateTime.Today, outro = hoje.Month > 1 ? hoje.AddMonths(-1) : hoje.AddMonths(1);
                int ne = Num(cn, "INSERT INTO natureza_operacao (tipo) VALUES ('E'); SELECT CAST(SCOPE_IDENTITY() AS int)");
                // Purchases: 50 with status 'F' today, 20 with status 'X' today, and 30 with
                // status 'F' in the other month.
                TestDb.Executar(cn, "DELETE FROM nf_entrada; INSERT INTO nf_entrada (empresaid, natureza_operacao_id, status_nf_entrada, data_entrada, valor_nf) VALUES " +
                    "(1, " + ne + ", 'F', CAST(GETDATE() AS DATE), 50), (1, " + ne + ", 'X', CAST(GETDATE() AS DATE), 20), (1, " + ne + ", 'F', '" + outro.ToString("yyyyMMdd") + "', 30)");
                // Three sales of 45 each: an accepted one today, a rejected one (101) today, and
                // an accepted one in the other month.
                foreach (var (sefaz, dia) in new[] { (100, "CAST(GETDATE() AS DATE)"), (101, "CAST(GETDATE() AS DATE)"), (100, "'" + outro.ToString("yyyyMMdd") + "'") })
                {
                    int nf = Num(cn, "INSERT INTO nf_saida (pessoa_id, empresa_id, natureza_operacao_id, status_nf_saida, status_sefaz, data_saida, valor_nf) VALUES (1, 1, 13, 'F', " + sefaz + ", " + dia + ", 45); SELECT CAST(SCOPE_IDENTITY() AS int)");
                    // Each sale's items are A at 2 x 10 with cost 4 and B at 1 x 30 less 5
                    // discount with cost 12, so 20 + 25 = 45. The payment is 60 with 15 change,
                    // also 45.
                    TestDb.Executar(cn, "INSERT INTO nf_saida_itens (nf_saida_id, produto_id, unidademedida_id, quantidade, preco_venda, valor_desconto, valor_custo) VALUES (" + nf + ", " + a + ", 1, 2, 10, 0, 4), (" + nf + ", " + b + ", 1, 1, 30, 5, 12); " +
                        "INSERT INTO nf_saida_pagamentos (nf_saida_id, forma_pagamento_id, valor, troco) VALUES (" + nf + ", " + fp + ", 60, 15)");
                }
                var dash = new AppDashBll();
                // Only today's accepted sale counts: 45.
                Assert.Equal(45m, dash.ListaVendaDia("1").Sum(x => x.valor));
                Assert.Equal(45m, dash.ListaVendaAno("1").Single().valor_venda);
                // The net cost is 2 x 4 + 1 x 12 = 20, from the one sale counted.
                Assert.Equal(20m, dash.ListaVendaMensal("1").Sum(x => x.custo_liquido));
                // The payment counts net of change: 60 - 15 = 45.
                Assert.Equal(45m, dash.ListaVendaFormaPagamento("1").Single(x => x.forma_pagamento == "PIX DASH").valor);
                // B's 30 less 5 discount = 25 ranks above A's 2 x 10 = 20, from one counted sale.
                Assert.Equal(25m, dash.ListaProdutosTOP10Valor().First().valor);
                Assert.Equal(2m, dash.ListaProdutosTOP10Quantidade().Single(x => x.descricao == "DASH A").quantidade);
                // The year's months ('01/01/' to '31/12/', day-first) and, from a year ago to today, each month's purchases against sales.
                Assert.Equal(new[] { 45m, 45m }, dash.ListaVendaMensal("0").Select(x => x.valor_venda));
                var cv = dash.ListaComprasVendas("0");
                // In January the other month lies after today, outside the range from a year ago
                // to today, so only one month is returned.
                Assert.Equal(hoje.Month > 1 ? 2 : 1, cv.Count);
                // This month's purchases are 70 = 50 + the 'X'-status 20, so the status filter
                // does not apply here. The other month's purchases are 30.
                Assert.All(cv, x => Assert.Equal((45m, x.mes == hoje.Month.ToString() ? 70m : 30m), (x.vendas, x.compras)));
            }
        }

        [Fact]
        public void MercaFacil_Operadores_Do_PDV()
        {
            using (var cn = Abrir())
            {
                // Deletes the login from earlier runs so that Single finds only this operator.
                TestDb.Executar(cn, "DELETE FROM login WHERE nome_login = 'MARIA'");
                int p = Num(cn, "INSERT INTO pessoa (nome_pessoa, inativo, empresa_id) VALUES ('OPERADORA', 'N', 1); SELECT CAST(SCOPE_IDENTITY() AS int)");
                TestDb.Executar(cn, "INSERT INTO pessoa_documento (pessoa_id, cpfcnpj) VALUES (" + p + ", '52998224725'); INSERT INTO pessoa_informacao (pessoa_id) VALUES (" + p + "); " +
                    "INSERT INTO login (pessoa_id, nome_login, inativo, clube_desconto_sincronizado) VALUES (" + p + ", 'MARIA', 'N', 'N')");
                // The operator's Id is the pessoa id as a string, and DocumentNo comes from
                // pessoa_documento.
                var op = new MercaFacilBLL().ListaOperadoresPDV(1, true).Single(o => o.Name == "MARIA");
                Assert.Equal(p.ToString(), op.Id);
                Assert.Equal("52998224725", op.DocumentNo);

                // An active product is listed for the PDV as active.
                int prod = NovoProduto(cn, "SABAO MF", 3);
                // Creates a group and a section and links the product to the newest of each
                // through MAX.
                TestDb.Executar(cn, "INSERT INTO grupo (nome_grupo) VALUES ('LIMPEZA'); INSERT INTO secao (nome_secao) VALUES ('MERCEARIA'); " +
                    "UPDATE produto SET grupo_id = (SELECT MAX(grupo_id) FROM grupo), secao_id = (SELECT MAX(secao_id) FROM secao) WHERE produto_id = " + prod);
                // Sku is the product id as a string.
                Assert.True(new MercaFacilBLL().ListaProdutosPDV(1, false).Single(x => x.Sku == prod.ToString()).Active);

                // A receipt paid 20 in cash (30 less 10 change) and 50 by credit card in two instalments: one payment each, card data on the card only.
                int nf = Num(cn, "INSERT INTO nf_saida (empresa_id) VALUES (1); SELECT CAST(SCOPE_IDENTITY() AS int)");
                int din = Num(cn, "INSERT INTO forma_pagamento (nome_forma_pagamento) VALUES ('DINHEIRO MF'); SELECT CAST(SCOPE_IDENTITY() AS int)");
                int cre = Num(cn, "INSERT INTO forma_pagamento (nome_forma_pagamento) VALUES ('CREDITO MF'); SELECT CAST(SCOPE_IDENTITY() AS int)");
                int band = Num(cn, "INSERT INTO bandeira_cartao (nome_bandeira) VALUES ('VISA MF'); SELECT CAST(SCOPE_IDENTITY() AS int)");
                // Cash 30 with 10 change; credit 50, recorded in venda_cartao as two instalments
                // of 25 that both carry valor_venda 50.
                TestDb.Executar(cn, "INSERT INTO nf_saida_pagamentos (nf_saida_id, forma_pagamento_id, valor, troco) VALUES (" + nf + ", " + din + ", 30, 10), (" + nf + ", " + cre + ", 50, 0); " +
                    "INSERT INTO venda_cartao (nf_saida_id, forma_pagamento_id, bandeira_cartao_id, nsu, valor_parcela, valor_venda) VALUES (" + nf + ", " + cre + ", " + band + ", '123456', 25, 50), (" + nf + ", " + cre + ", " + band + ", '123456', 25, 50)");
                // Ordered by PaymentForm, "cash" comes before "credit".
                var pg = new MercaFacilBLL().ListaVendasPagamentosPDV(nf).OrderBy(x => x.PaymentForm).Select(x => (x.PaymentForm, x.Amount, x.AuthorizerId));
                // Cash gives 30 - 10 = 20 with an empty AuthorizerId. Credit appears once at 50,
                // not once per instalment, and carries the card brand id.
                Assert.Equal(new[] { ("cash", 20m, ""), ("credit", 50m, band.ToString()) }, pg);
                TestDb.Executar(cn, "INSERT INTO nf_saida_itens (nf_saida_id, produto_id, unidademedida_id, quantidade, preco_venda, valor_total) VALUES (" + nf + ", " + prod + ", 1, 1, 3, 3)");
                var item = new MercaFacilBLL().ListaVendasItensPDV(nf).Single();
                // Department comes from the section and Group from the group linked above.
                Assert.Equal(("MERCEARIA", "LIMPEZA"), (item.Department, item.Group));
            }
        }

        [Fact]
        public void Sped_1600_Salva_Altera_E_Localiza_Registro()
        {
            // The form's name is passed to the BLL and ends up as nome_form in the audit rows
            // checked below.
            using (var cn = Abrir())
            using (var form = new System.Windows.Forms.Form { Name = "FrmRegistro1600" })
            {
                // The "obrigatorio" tag marks the text box as required for SalvarRegistro.
                var campo = new System.Windows.Forms.TextBox { Tag = "obrigatorio" };
                form.Controls.Add(campo);
                // Closes the BLL's message boxes, as a user pressing OK would.
                var fechar = new System.Windows.Forms.Timer { Interval = 200 };
                // Every 200 ms this closes the first open form other than the test form.
                fechar.Tick += (s, e) => { foreach (System.Windows.Forms.Form f in System.Windows.Forms.Application.OpenForms) if (f != form) { f.Close(); break; } };
                fechar.Start();
                var bll = new RegistroSpedVendaCartaoBLL();
                var r = new RegistroSpedVendaCartao { empresa_id = 1, fornecedor_id = 1, valor_debito = 150.25m, data_movimento = new DateTime(2026, 11, 30) };
                // The required text box is empty, so SalvarRegistro returns false and does not set
                // the id.
                Assert.False(bll.SalvarRegistro(r, "incluir", form, form.Name)); // a required field left empty: nothing saved
                Assert.Equal(0, r.registro_1600_id);
                campo.Text = "30/11/2026";
                // Once the field is filled the insert succeeds and writes the new registro_1600_id
                // back into r.
                Assert.True(bll.SalvarRegistro(r, "incluir", form, form.Name));
                r.valor_credito = 20.5m;
                Assert.True(bll.SalvarRegistro(r, "alterar", form, form.Name));
                fechar.Stop();
                // 150.25 debit - 20.5 credit = 129.75, read back for the saved id and date.
                Assert.Equal(129.75m, Dec(cn, "SELECT valor_debito - valor_credito FROM registro_1600 WHERE data_movimento = '2026-11-30' AND registro_1600_id = " + r.registro_1600_id));
                // One audit row per successful save, from the insert and the update; the rows are
                // matched by the id followed by " com ".
                Assert.Equal(2, Num(cn, "SELECT COUNT(*) FROM auditoria WHERE nome_form = 'FrmRegistro1600' AND descricao LIKE '% " + r.registro_1600_id + " com %'"));
                Assert.Equal(20.5m, bll.LocalizarRegistro(r.registro_1600_id.ToString()).valor_credito);
                // A non-numeric id returns null.
                Assert.Null(bll.LocalizarRegistro("x"));
            }
        }

        [Fact]
        public void EscPos_Bytes_Da_Comanda()
        {
            // Init comes first, so its bytes open the buffer; lines are laid out on a 20-character
            // width.
            var p = new EscPosBuilder().Init().SetLineWidth(20);
            p.AddLine(new EscPosLine("MESA 5", EscAlign.Center, EscFontSize.Large, EscFontStyle.Bold));
            // Weights 1:1:2 over 20 characters give columns of 5, 5 and 10: "Cod  " left-aligned,
            // "  Qte" and "     Total" right-aligned. Joined, that is the line asserted below.
            p.AddColumnsRelative(new List<string> { "Cod", "Qte", "Total" }, new List<EscAlign> { EscAlign.Left, EscAlign.Right, EscAlign.Right }, new List<int> { 1, 1, 2 }, p.LineWidth);
            p.Cut(false);
            byte[] b = p.Build();
            string arq = Path.GetTempFileName();
            // Sending twice to the same file doubles its length, so Send appends to the file
            // rather than replacing it.
            RawPrinter.Send(arq, b);
            RawPrinter.Send(arq, b);
            Assert.Equal(2 * b.Length, File.ReadAllBytes(arq).Length);
            // The first two bytes come from Init.
            Assert.Equal(new byte[] { 0x1B, 0x40 }, b.Take(2));
            // The last three bytes come from Cut(false).
            Assert.Equal(new byte[] { 0x1D, 0x56, 0 }, b.Skip(b.Length - 3));
            string texto = System.Text.Encoding.ASCII.GetString(b);
            // The escape sequences for the line's Center, Large and Bold settings come right
            // before the text, which ends with a newline.
            Assert.Contains("\x1B" + "a\x01\x1D!\x11\x1B" + "E\x01MESA 5\n", texto);
            Assert.Contains("Cod    Qte     Total\n", texto);
        }
        [Fact]
        public void PreVenda_Com_Reserva_De_Estoque()
        {
            using (var cn = Abrir())
            {
                int prod = NovoProduto(cn, "CIMENTO", 30);
                int local = Num(cn, "INSERT INTO local_estoque (nome, empresa_id) VALUES ('ORCAMENTO', 1); SELECT CAST(SCOPE_IDENTITY() AS int)");
                // The location holds 10 units with none reserved.
                TestDb.Executar(cn, "INSERT INTO produto_estoque (produto_id, local_estoqueid, quantidade, quantidade_reservada) VALUES (" + prod + ", " + local + ", 10, 0)");
                // The budget stock location and the stock-movement flag are static settings that
                // the pre-sale save reads.
                ConfiguracaoSistema.IdLocalEstoqueOrcamento = local.ToString();
                ConfiguracaoSistema.produto_uso_movimentar_estoque = "S";
                var cab = new PreVenda { pessoa_id = 1, empresa_id = 1, status_pre_venda = "A", data_emissao = DateTime.Today };
                var item = new PreVendaItem { produto_id = prod, NomeProduto = "CIMENTO", quantidade = 3, preco_venda = 30, total_item = 90, reservar_estoque = "S", local_estoque_id = local };
                var bll = new PreVendaBll();
                // Saves the header and its single item in one call. Because the item has
                // reservar_estoque "S", the save reserves its quantity at the location.
                Assert.True(bll.SalvaNota(cab, item, "Incluir", "Incluir", "FrmPreVenda", "N", 0, null));
                Assert.True(cab.pre_venda_id > 0);
                // The save writes the new id both into the model and into the static
                // PreVendaBll.pre_venda_id.
                Assert.Equal(cab.pre_venda_id, PreVendaBll.pre_venda_id);
                Assert.Equal(3m, Dec(cn, "SELECT quantidade_reservada FROM produto_estoque WHERE produto_id = " + prod));
                Assert.Equal(3m, bll.RetornaQuantidadeLancada(prod));
                // 3 units x weight 0.5 = 1.5.
                Assert.Equal(1.5m, bll.RetornaPeso(cab.pre_venda_id));
                Assert.Equal("A", bll.LocalizarRegistro(cab.pre_venda_id.ToString()).status_pre_venda);
                // Linking the pre-sale to a sale record clears the quantity counted as placed for
                // the product, which drops to 0.
                Assert.True(bll.atualiza_nf_saida_id(cab.pre_venda_id, 0, DateTime.Today, null));
                Assert.Equal(0m, bll.RetornaQuantidadeLancada(prod));
            }
        }

        [Fact]
        public void Migracao_Salva_Pessoa_Grupo_Produto_E_Conta()
        {
            using (var cn = Abrir())
            {
                // A GUID prefix makes the group name unique on every run, so the first insert is
                // not refused because of earlier runs.
                string nome = "GRUPO " + Guid.NewGuid().ToString("N").Substring(0, 8);
                Assert.True(new GrupoBll().SalvarRegistro(new Grupo { nome_grupo = nome, empresa_id = 1, exiber_cardapio = "N" }, "Incluir", null, "FrmGrupo"));
                // A second group with the same name is refused.
                Assert.False(new GrupoBll().SalvarRegistro(new Grupo { nome_grupo = nome, empresa_id = 1, exiber_cardapio = "N" }, "Incluir", null, "FrmGrupo"));

                var conta = new ContaPagarReceber { tipo = "CP", receber_pagar = "P", pessoa_id = 1, empresa_id = 1, numero_documento = "NF-77", valor_documento = 250, valor = 250, data_vencimento = DateTime.Today, conciliado = "N", cheque_devolvido = "N", sincronizado = "S" };
                // The whole amount goes to cost centre 0 with 100 percent.
                Assert.True(new ContaPagarReceberBll().SalvarRegistro(conta, new DAO.ContaPagarReceberRateio { IdCentroCusto = 0, Percentual = 100 }, "incluir", null, "FrmContasReceberDetalhe", false));
                // MAX is used because reruns leave more rows with the same document number.
                Assert.Equal(250m, Dec(cn, "SELECT MAX(valor_documento) FROM conta_pagar_receber WHERE numero_documento = 'NF-77' AND pessoa_id = 1"));

                string msg = "";
                var pro = new Produto { nome_produto = "PRODUTO MIGRADO", ean_principal = "7891000100103", inativo = "N", produto_uso = "N", ProdutoCusto = new ProdutoCusto { preco_venda = 9.9m }, ProdutoMedicamento = new ProdutoMedicamento() };
                // msg carries the BLL's error text and is shown if the assertion fails.
                Assert.True(new ProdutoBll().SalvarRegistro(pro, "novo", null, "FrmProduto", false, false, "", false, new ProdutoTabelaNutricional { unidade_porcao = "-1" }, ref msg), msg);
                Assert.Equal(9.9m, Dec(cn, "SELECT preco_venda FROM produto_custo WHERE empresa_id = 1 AND produto_id = " + pro.produto_id));
                // Saving the product also writes one nutrition-table row.
                Assert.Equal(1, Num(cn, "SELECT COUNT(*) FROM produto_tabela_nutricional WHERE produto_id = " + pro.produto_id));

                var pessoa = new Pessoa { nome_pessoa = "FORNECEDOR MIGRADO", tipo_fornecedor = "S", inativo = "N", empresa_id = 1,
                    DocumentoPessoa = new PessoaDocumento { cpfCnpj = "11222333000181" }, EnderecoPessoa = new PessoaEndereco(), ContatoPessoa = new PessoaContato(), InformacaoPessoa = new PessoaInformacao(), VendaPessoa = new PessoaVenda() };
                // The save writes the new pessoa_id back into the model, which the calls below
                // use.
                Assert.True(new PessoaBll().SalvarRegistro(pessoa, "incluir", null, "FrmCliente", false, ref msg), msg);
                Assert.True(new PessoaBll().PessoaExiste(pessoa.pessoa_id.ToString()));
                Assert.True(new PessoaBll().AtualizaTipoPessoa("C", pessoa.pessoa_id.ToString()));
                // After updating the type to "C", tipo_cliente is still 'S'.
                Assert.Equal("S", Convert.ToString(new SqlCommand("SELECT tipo_cliente FROM pessoa WHERE pessoa_id = " + pessoa.pessoa_id, cn).ExecuteScalar()));
            }
        }

        [Fact]
        public void Migracao_Recusa_Documento_Invalido_E_Produto_Sem_Nome()
        {
            // Abrir is not called here. The test expects both saves to be refused, each with the
            // message given.
            string msg = "";
            var pessoa = new Pessoa { nome_pessoa = "X", DocumentoPessoa = new PessoaDocumento { cpfCnpj = "123.456.789-00" } };
            Assert.False(new PessoaBll().SalvarRegistro(pessoa, "incluir", null, "FrmCliente", false, ref msg));
            Assert.Contains("CPF/CNPJ inválido", msg);
            // msg is overwritten: only the product's message is checked. A name of a single space
            // counts as not informed.
            Assert.False(new ProdutoBll().SalvarRegistro(new Produto { nome_produto = " " }, "novo", null, "FrmProduto", false, false, "", false, null, ref msg));
            Assert.Equal("Nome do produto não informado.", msg);
        }
        [Fact]
        public void Mesa_Abre_Lanca_Imprime_Comanda_E_Conta_EscPos()
        {
            using (var cn = Abrir())
            {
                int prod = NovoProduto(cn, "PIZZA", 40);
                // The table name comes from TickCount, so reruns use a different table.
                string mesa = "M" + (Environment.TickCount % 100000);
                // With the cover charge at 0, the subtotal is only the items.
                ConfiguracaoSistema.valor_couvert = "0";
                var bll = new GerenciadorMesaBLL();
                var itens = new List<CardapioItens> { new CardapioItens { cardapio_id = prod, nome_cardapio = "PIZZA GRANDE", origem = "mesa", quantidade = 2, preco_venda = 40, observacao = "sem cebola", vendedor_id = 1, pizza_mista = "N" } };
                int cli = NovoCliente(cn, "CLIENTE MESA");
                // An empty account id opens a new table account; the return value is its id, and
                // it must be positive.
                int conta = bll.SalvarRegistro("", mesa, "1", "", itens, "2", cli, "M", 0);
                Assert.True(conta > 0);
                itens[0].quantidade = 1; itens[0].observacao = "";
                // Saving again on the same account adds the item with quantity 1, so the account
                // holds 2 + 1 pizzas.
                bll.SalvarRegistro(conta.ToString(), mesa, "1", "", itens, "2", cli, "M", 0);
                // (2 + 1) x 40 = 120.
                Assert.Equal(120m, bll.LocalizarRegistroContaMesa(conta.ToString(), 1, "N").subtotal);

                // The temp file's path is used as the printer name, so the kitchen ticket's bytes
                // land in that file.
                string cozinha = Path.GetTempFileName();
                ConfiguracaoSistema.impressao_conta_escpos = "S";
                // The grid gets a BindingContext because it is not placed on any form.
                var grade = new System.Windows.Forms.DataGridView { BindingContext = new System.Windows.Forms.BindingContext() };
                new GerenciadorMesaBLL().SetaDadosImpressao(conta, new List<ImprimeComanda> { new ImprimeComanda { nome_impressora = cozinha, nome_cardapio = "PIZZA GRANDE", quantidade = 2, observacao = "sem cebola", lugar = "" } }, grade);
                // Code page 28591 maps each byte to one character, so the control bytes survive
                // and the text can be searched.
                string comanda = System.Text.Encoding.GetEncoding(28591).GetString(File.ReadAllBytes(cozinha));
                Assert.Contains("***** COMANDA *****", comanda);
                // Replacing '.' with ',' makes the check pass whichever decimal separator the
                // ticket used.
                Assert.Contains("Quantidade: 2,00", comanda.Replace('.', ','));
                Assert.Contains("sem cebola", comanda);

                // The bill printed with ESC/POS goes to the default printer, which is set to
                // another temp file.
                ConfigFrenteCaixa.ImpressoraPadrao = Path.GetTempFileName();
                new GerenciadorMesaBLL().ImprimeContaESCPOS(conta, mesa, "N", 1, false, 0);
                string cupom = System.Text.Encoding.GetEncoding(28591).GetString(File.ReadAllBytes(ConfigFrenteCaixa.ImpressoraPadrao));
                // The bill opens with the printer-initialise bytes and ends with the cut bytes.
                Assert.StartsWith("\x1B@", cupom);
                Assert.Contains("MESA.......: " + mesa, cupom);
                Assert.Contains("PIZZA", cupom);
                Assert.EndsWith("\x1DV\0", cupom);
            }
        }
        [Fact]
        public void Manifesto_Mdfe_Salva_Cabecalho_E_Filhos_Numerados()
        {
            using (var cn = Abrir())
            {
                // Manifest numbering starts at 500.
                UteisEmpresa.numero_inicial_cte = 500;
                // The series falls between 100 and 999 and changes between runs, so numbering
                // starts afresh for each new series.
                string serie = (Environment.TickCount % 900 + 100).ToString();
                var bll = new NfSaidaManifestoDocumentoBll();
                var percurso = new NfSaidaManifestoDocumentoPercurso { UFPer = "MG" };
                var carga = new NfSaidaManifestoDocumentoCarregamento { cMunCarrega = "3550308", xMunCarrega = "SAO PAULO" };
                var descarga = new NfSaidaManifestoDocumentoDescarregamento { cMunDescarga = "" };
                // Each call saves a new manifest with all its child records and returns the model,
                // which carries the ids the save wrote back.
                Func<NfSaidaManifestoDocumento> novo = () =>
                {
                    var m = new NfSaidaManifestoDocumento { serie = serie, modelo = "58", empresa_id = 1, UFIni = "SP", UFFim = "RJ", dhEmi = DateTime.Now, qCarga = 10, vCarga = 1000, encerrado = "N", tpEmit = 2, cUnid = "01" };
                    Assert.True(bll.SalvaNota(m, new NfSaidaManifestoDocumentoCte { chCTe = "35261211222333000181570010000000011000000010" }, percurso, "incluir", "incluir", "incluir", "FrmMDFe", "",
                        carga, "incluir", descarga, "incluir",
                        new NfSaidaManifestoDocumentoMotorista(), "incluir", new NfSaidaManifestoDocumentoVeiculo(), "incluir", new NfSaidaManifestoDocumentoContratante(), "incluir",
                        new NfSaidaManifestoDocumentoPagamento(), "incluir", new NfSaidaManifestoDocumentoPagamentoFaturas(), "incluir", new NfSaidaManifestoDocumentoPagamentoBancos { codBanco = "" }, "incluir"));
                    return m;
                };
                NfSaidaManifestoDocumento m1 = novo();
                // each child row is found by its own id, which the save writes back into the model
                var lidoPercurso = bll.LocalizarRegistroPercurso(percurso.nf_saida_manifesto_documento_percurso_id.ToString());
                var lidaCarga = bll.LocalizarRegistroCarregamento(carga.nf_saida_manifesto_documento_carregamento_id.ToString());
                // A second manifest in the same series takes the next number.
                NfSaidaManifestoDocumento m2 = novo();
                // 500 for the first manifest, then 501 for the second.
                Assert.Equal(500, bll.LocalizarRegistro(m1.nf_saida_manifesto_documento_id.ToString()).nMDF);
                Assert.Equal(501, m2.nMDF);
                Assert.Equal(("MG", m1.nf_saida_manifesto_documento_id), (lidoPercurso.UFPer, lidoPercurso.nf_saida_manifesto_documento_id));
                Assert.Equal(("3550308", m1.nf_saida_manifesto_documento_id), (lidaCarga.cMunCarrega, lidaCarga.nf_saida_manifesto_documento_id));
                // With an empty unloading municipality no unloading row is saved, so its id stays
                // 0.
                Assert.Equal(0, descarga.nf_saida_manifesto_documento_descarregamento_id); // no municipality: no unloading row
            }
        }

        [Fact]
        public void Reimpressao_Fechamento_Turno_Dados_E_Saldo()
        {
            using (var cn = Abrir())
            {
                // Opens a cash register on terminal 3.
                int cx = Num(cn, "INSERT INTO caixa_abertura_fechamento (terminal_id, empresa_id, data_movimento) VALUES (3, 1, '2026-12-01'); SELECT CAST(SCOPE_IDENTITY() AS int)");
                // Shift 2, opened at 08:00 by operator 1.
                int turno = Num(cn, "INSERT INTO caixa_turnos (caixa_abertura_fechamento_id, operador_id, turno, hora_abertura) VALUES (" + cx + ", 1, 2, '08:00:00'); SELECT CAST(SCOPE_IDENTITY() AS int)");
                // Two movements on the shift: 80 and -30.
                TestDb.Executar(cn, "INSERT INTO caixa_movimento (caixa_turnos_id, tipo_movimento, valor_movimento, forma_pagamento_id) VALUES (" + turno + ", '0', 80, 1), (" + turno + ", '3', -30, 1)");
                var bll = new ReimprimeFechamentoTurnoBll();
                CaixaAberturaFechamento c = bll.CarregaDadosCaixa(turno);
                Assert.Equal(3, c.IdTerminal);
                Assert.Equal(2, c.Turno);
                // The operator's name is read from login 1.
                Assert.Equal("ADMINISTRADOR", c.Operador);
                Assert.Equal(new TimeSpan(8, 0, 0), c.HoraAbertura);
                // 80 - 30 = 50.
                Assert.Equal(50m, bll.SaldoCaixa(turno));
            }
        }

        /// <summary>Writes a one-sheet .xlsx (inline strings), one row per ';'-separated line.</summary>
        static void Planilha(string arq, params string[] linhas)
        {
            // An .xlsx is a zip of XML parts; the file must not already exist.
            using (var zip = System.IO.Compression.ZipFile.Open(arq, System.IO.Compression.ZipArchiveMode.Create))
            {
                // Writes one zip entry holding an XML declaration followed by the given markup.
                Action<string, string> parte = (nome, xml) => { using (var w = new StreamWriter(zip.CreateEntry(nome).Open())) w.Write("<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + xml); };
                const string R = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
                // Declares the content types of the workbook part and the sheet part.
                parte("[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/>" +
                    "<Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>");
                // The package root points to the workbook.
                parte("_rels/.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"r1\" Type=\"" + R + "/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>");
                // The workbook has one sheet, "Plano", linked through relationship r1.
                parte("xl/workbook.xml", "<workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"" + R + "\"><sheets><sheet name=\"Plano\" sheetId=\"1\" r:id=\"r1\"/></sheets></workbook>");
                parte("xl/_rels/workbook.xml.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"r1\" Type=\"" + R + "/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>");
                // Each line becomes a row, and each ';'-separated value becomes an inline-string
                // cell. Values are inserted without escaping, so they must not contain '<' or '&'.
                parte("xl/worksheets/sheet1.xml", "<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>" +
                    string.Concat(linhas.Select(l => "<row>" + string.Concat(l.Split(';').Select(c => "<c t=\"inlineStr\"><is><t>" + c + "</t></is></c>")) + "</row>")) + "</sheetData></worksheet>");
            }
        }

        [Fact]
        public void PlanoContas_Importa_Plano_Do_Contador_E_Substitui_O_Plano()
        {
            using (var cn = Abrir("erp_bll_contas"))
            {
                // Appends .xlsx to a temp path so the reader chooses the spreadsheet format.
                string arq = Path.GetTempFileName() + ".xlsx";
                // A header row followed by three accounts, nested by their dotted classification.
                Planilha(arq, "Reduzido;Classificação;Tipo;Nome;Nível", "1;1;S;ATIVO;1", "2;1.1;S;ATIVO CIRCULANTE;2", "3;1.1.01;A;CAIXA GERAL;3");
                var conc = new PlanoContaConciliacaoBll();
                var dt = conc.LerArquivo(arq);
                // Finds the header row, from which the column positions and the data rows are then
                // taken.
                int cab = conc.DetectarLinhaCabecalho(dt);
                List<ContaContabilImportada> contabeis = conc.Converter(dt, cab, conc.DetectarColunas(dt, cab));
                Assert.Equal(new[] { "1", "1.1", "1.1.01" }, contabeis.Select(c => c.Classificacao));
                // The parent classification drops the last segment: "1.1.01" gives "1.1".
                Assert.Equal("1.1", contabeis[2].ClassificacaoPai);
                // A system account that is later linked to the accountant's "1.1.01".
                int caixa = Num(cn, "INSERT INTO plano_conta (cod_conta, codpai_conta, descricao_conta, tipo_conta, classificao_conta, inativo) VALUES ('0199', '01', 'CAIXA', 'A', 'R', 'N'); SELECT CAST(SCOPE_IDENTITY() AS int)");
                // Maps the system account id to a classification; the return value of 1 is the one
                // link saved.
                Assert.Equal(1, conc.Salvar(contabeis, new Dictionary<int, string> { { caixa, "1.1.01" } }, new Dictionary<int, string>()));
                int? vinculo = conc.CarregarContasSistema().Single(c => c.PlanoContaId == caixa).PlanoContaContabilId;
                // The link points to the id the save gave the imported "1.1.01".
                Assert.Equal(contabeis[2].PlanoContaContabilId, vinculo);

                // The same temp name with a .csv extension, whose lines are read as ';'-separated.
                arq = Path.ChangeExtension(arq, ".csv");
                File.WriteAllText(arq, "Código;Descrição\n1;RECEITAS\n1.01;VENDAS A VISTA\n2;DESPESAS\n2.01;CAIXA E BANCOS\n");
                var sub = new PlanoContaSubstituicaoBll();
                dt = sub.LerArquivo(arq);
                sub.DetectarColunas(dt, out int colCod, out int colDesc);
                ResultadoLeituraPlano novo = sub.Converter(dt, colCod, colDesc);
                // "2" has the child "2.01", so it is a summary account ("S"), and the leaf "2.01"
                // is analytic ("A").
                Assert.Equal("S", novo.Contas.Single(c => c.CodGerencial == "2").Tipo);
                Assert.Equal("A", novo.Contas.Single(c => c.CodGerencial == "2.01").Tipo);
                List<ContaAntigaPlano> antigas = sub.CarregarContasAtuais(out _);
                // Every current account is sent to "2.01", so the old plan can be replaced as a
                // whole.
                foreach (var a in antigas) a.DestinoCodGerencial = "2.01";
                Assert.True(sub.Aplicar(novo.Contas, antigas) > 0);
                // After the replacement only the four imported accounts remain; the old "CAIXA" is
                // gone.
                Assert.Equal(4, Num(cn, "SELECT COUNT(*) FROM plano_conta"));
                Assert.Equal(0, Num(cn, "SELECT COUNT(*) FROM plano_conta WHERE descricao_conta = 'CAIXA'"));

                var arvore = new PlanoContaBll().CarregaArvore(new System.Windows.Forms.TreeView());
                // Two root nodes, RECEITAS and DESPESAS, with "2.01" under DESPESAS.
                Assert.Equal(2, arvore.Nodes.Count);
                Assert.EndsWith("-DESPESAS", arvore.Nodes[1].Text);
                Assert.EndsWith(" - CAIXA E BANCOS", arvore.Nodes[1].Nodes.Cast<System.Windows.Forms.TreeNode>().Single().Text);
                // Pads the code "02" on the left to 3 characters: "002".
                Assert.Equal("002", new PlanoContaBll().CodigoConta("02", 3));
            }
        }
    }
}
