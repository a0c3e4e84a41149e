using System;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using DB;
using POJOS;
using UTEIS;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>014_UTEIS against the SQL Server stand-in: server "a" = erp_uteis, local PDV "b" = erp_uteis_local.</summary>
    public class UteisTests : IDisposable
    {
        static readonly string[] Originais = { ConfigurationManager.ConnectionStrings["a"].ConnectionString, ConfigurationManager.ConnectionStrings["b"].ConnectionString };

        static void Conexoes(string a, string b)
        {
            foreach (var (nome, texto) in new[] { ("a", a), ("b", b) })
            {
                var cs = ConfigurationManager.ConnectionStrings[nome];
                foreach (var f in typeof(ConfigurationElement).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(bool) && f.Name.ToLower().Contains("readonly")))
                    f.SetValue(cs, false);
                cs.ConnectionString = texto;
            }
        }

        public void Dispose() { Conexoes(Originais[0], Originais[1]); ConexaoSql.SetarConexao = null; }

        /// <summary>Points connection strings "a" and "b" at this class's databases and selects the server ("1").</summary>
        static SqlConnection Servidor()
        {
            Conexoes(TestDb.Texto("erp_uteis").Replace("Pooling=True;", ""), TestDb.Texto("erp_uteis_local").Replace("Pooling=True;", ""));
            ConexaoSql.ConnectionStringOverride = null;
            ConexaoSql.SetarConexao = "1";
            UteisEmpresa.IdEmpresa = 1;
            return new ConexaoSql().Open();
        }

        [Fact]
        public void Empresa_Config_E_Permissoes_Do_Servidor()
        {
            using (var cn = Servidor())
            {
                TestDb.Executar(cn, "DELETE FROM config WHERE parametro IN ('tipo_emissao_nfe','ctributaria_habilitar','PrevisaoEntrega'); " +
                    "INSERT INTO config (parametro, valorparametro, empresa_id) VALUES ('tipo_emissao_nfe','9',1),('ctributaria_habilitar','S',1),('PrevisaoEntrega','7',1)");
                UteisForms.ConfiguracoesSistema();
                Assert.Equal("9", ConfiguracaoSistema.TipoEmissaoNFe);
                Assert.Equal("S", ConfiguracaoSistema.ctributaria_habilitar);
                Assert.Equal(7, ConfiguracaoSistema.PrevisaoEntrega);

                new UteisEmpresa(cn).LocalizarDados(1);
                Assert.Equal("11222333000181", UteisEmpresa.Cnpj);
                Assert.Equal("SAO PAULO", UteisEmpresa.Cidade);
                Assert.Equal("EMPRESA PADRAO LTDA", UteisEmpresa.DadosEmpresa[6]);
                Assert.True(Math.Abs((UteisForms.DataServidor() - DateTime.Now).TotalMinutes) < 5);

                TestDb.Executar(cn, "DELETE FROM login WHERE login_id = 77; DELETE FROM permissoes WHERE login_id = 77; SET IDENTITY_INSERT login ON; " +
                    "INSERT INTO login (login_id, pessoa_id, nome_login, administrador, inativo) VALUES (77, 1, 'CAIXA', 'N', 'N'); SET IDENTITY_INSERT login OFF; " +
                    "INSERT INTO permissoes (login_id, nome_forma, insere, deleta, modulo) VALUES (77, 'FrmInventario', 'S', 'N', 'R')");
                Assert.True(UteisForms.Permissoes("I", "FrmInventario", 77, "R"));
                Assert.False(UteisForms.Permissoes("D", "FrmInventario", 77, "R"));
                Assert.True(UteisForms.Permissoes("D", "FrmInventario", 1, "R"));
            }
        }

        [Fact]
        public void Chaves_Cifradas_Voltam_E_Documentos_Validados()
        {
            string enc = UteisForms.Cifrar("sk-ant-123");
            Assert.NotEqual(enc, UteisForms.Cifrar("sk-ant-123"));
            Assert.Equal("sk-ant-123", UteisForms.Decifrar(enc));
            Assert.Equal("chave", UteisForms.Desencripta(UteisForms.Encripta("chave")));
            Assert.True(UteisForms.validaCnpj("11.222.333/0001-81"));
            Assert.False(UteisForms.validaCnpj("11222333000182"));
            Assert.True(UteisForms.validaCpf("529.982.247-25"));
            Assert.False(UteisForms.validaCpf("111.111.111-11"));
            Assert.True(UteisNfe.ValidaEAN("7891000315507"));
            Assert.False(UteisNfe.ValidaEAN("7891000315508"));
            Assert.Equal(new[] { "PIZZA GRANDE", "CALABRESA" }, UteisForms.QuebraAutomaticaDeLinha(12, "PIZZA GRANDE CALABRESA").ToArray());
        }

        /// <summary>Seeds product 501 (stock 10 at location 1) and sale 501 with one unposted item of 3 units, CFOP 5102.</summary>
        static void SemearVenda(SqlConnection cn)
        {
            TestDb.Executar(cn, "DELETE FROM nf_saida_itens WHERE nf_saida_id = 501; DELETE FROM nf_saida WHERE nf_saida_id = 501; DELETE FROM produto WHERE produto_id = 501; " +
                "DELETE FROM produto_estoque WHERE produto_id = 501; DELETE FROM movimenta_estoque WHERE produto_id = 501; DELETE FROM unidade_medida WHERE unidade_medida_id = 501; " +
                "SET IDENTITY_INSERT unidade_medida ON; INSERT INTO unidade_medida (unidade_medida_id, sigla_saida) VALUES (501, 'UN'); SET IDENTITY_INSERT unidade_medida OFF; " +
                "SET IDENTITY_INSERT produto ON; INSERT INTO produto (produto_id, nome_produto, produto_uso) VALUES (501, 'ARROZ 5KG', 'N'); SET IDENTITY_INSERT produto OFF; " +
                "INSERT INTO produto_estoque (produto_id, local_estoqueid, quantidade) VALUES (501, 1, 10); " +
                "SET IDENTITY_INSERT nf_saida ON; INSERT INTO nf_saida (nf_saida_id, empresa_id, modelo, serie, numero_nota, data_saida, status_nf_saida) VALUES (501, 1, '65', '1', 501, CAST(GETDATE() AS DATE), 'F'); SET IDENTITY_INSERT nf_saida OFF; " +
                "INSERT INTO nf_saida_itens (nf_saida_id, produto_id, unidademedida_id, quantidade, preco_venda, cfop, local_estoque_id, consolida_estoque, quantidade_anterior) VALUES (501, 501, 501, 3, 20, '5102', 1, 'N', 0)");
        }

        static SqlConnection Local() { var cn = new SqlConnection(TestDb.Texto("erp_uteis_local")); cn.Open(); return cn; }

        static decimal Escalar(SqlConnection cn, string sql) { using (var cmd = new SqlCommand(sql, cn)) return Convert.ToDecimal(cmd.ExecuteScalar()); }

        [Theory]
        [InlineData("5102")]
        [InlineData("7102")]
        public void Baixa_De_Estoque_Da_Venda(string cfop)
        {
            using (var cn = Servidor())
            {
                SemearVenda(cn);
                TestDb.Executar(cn, "UPDATE nf_saida_itens SET cfop = '" + cfop + "' WHERE nf_saida_id = 501");
                var tran = cn.BeginTransaction();
                Assert.True(UteisProdutos.BaixaEstoqueNFSaida(501, "65", "1", new UteisEstoque(cn), tran, 1, 1));
                tran.Commit();
                Assert.Equal(7m, Escalar(cn, "SELECT quantidade FROM produto_estoque WHERE produto_id = 501 AND local_estoqueid = 1"));
                Assert.Equal(1m, Escalar(cn, "SELECT COUNT(*) FROM nf_saida_itens WHERE nf_saida_id = 501 AND consolida_estoque = 'S'"));
                Assert.Equal(1m, Escalar(cn, "SELECT COUNT(*) FROM movimenta_estoque WHERE produto_id = 501 AND nf_saida_id = 501 AND quantidade = -3"));
            }
        }

        [Fact]
        public void Reprocessamento_Refaz_O_Saldo_Pelas_Notas()
        {
            using (var cn = Servidor())
            {
                SemearVenda(cn);
                // last count (yesterday): 10 units; the posted sale of 3 today is replayed after it, whatever the stored balance says
                TestDb.Executar(cn, "UPDATE nf_saida_itens SET consolida_estoque = 'S' WHERE nf_saida_id = 501; UPDATE produto_estoque SET quantidade = 99 WHERE produto_id = 501; " +
                    "DELETE FROM balanco_produto WHERE balanco_id = 501; DELETE FROM balanco WHERE balanco_id = 501; SET IDENTITY_INSERT balanco ON; " +
                    "INSERT INTO balanco (balanco_id, data_balanco, empresa_id, local_estoque_id) VALUES (501, DATEADD(DAY, -1, CAST(GETDATE() AS DATE)), 1, 1); SET IDENTITY_INSERT balanco OFF; " +
                    "INSERT INTO balanco_produto (balanco_id, produto_id, quantidade, preco_custo) VALUES (501, 501, 10, 12)");
                ConfiguracaoSistema.IdLocalEstoqueSaida = 1;
                Assert.True(UteisReprocessa.ReprocessaEstoque(501, DateTime.Today.AddDays(-1).ToShortDateString()));
                Assert.Equal(7m, Escalar(cn, "SELECT quantidade FROM produto_estoque WHERE produto_id = 501 AND local_estoqueid = 1"));
                Assert.Equal(2m, Escalar(cn, "SELECT COUNT(*) FROM movimenta_estoque WHERE produto_id = 501"));

                // no count on record: the replay starts on the first invoice day and includes it
                SemearVenda(cn);
                TestDb.Executar(cn, "UPDATE nf_saida_itens SET consolida_estoque = 'S' WHERE nf_saida_id = 501; DELETE FROM balanco WHERE empresa_id = 1");
                Assert.True(UteisReprocessa.ReprocessaEstoque(501, ""));
                Assert.Equal(-3m, Escalar(cn, "SELECT quantidade FROM produto_estoque WHERE produto_id = 501 AND local_estoqueid = 1"));
                Assert.Equal(1m, Escalar(cn, "SELECT COUNT(*) FROM movimenta_estoque WHERE produto_id = 501"));
            }
        }

        [Fact]
        public void Cest_Pelo_Ncm_Completo_Ou_Pela_Posicao()
        {
            using (var cn = Servidor())
            {
                TestDb.Executar(cn, "DELETE FROM cest WHERE ncm IN ('21069090', '2201'); INSERT INTO cest (cest, ncm, data_vigencia_inicial) VALUES ('1700100', '21069090', '2016-01-01'), ('0300700', '2201', '2016-01-01')");
                Assert.Equal("1700100", UteisProdutos.VerificarCEST("21069090"));
                Assert.Equal("0300700", UteisProdutos.VerificarCEST("22011000"));
                Assert.Equal("", UteisProdutos.VerificarCEST("98765432"));
                Assert.True(new UteisProdutos(cn).duplicidade("ncm", "cest", "2201"));
                Assert.Throws<ArgumentException>(() => new UteisProdutos(cn).duplicidade("ncm;drop", "cest", "x"));
            }
        }

        [Fact]
        public void Permissoes_Do_Modelo_Para_Grupo_E_Usuarios()
        {
            using (var cn = Servidor())
            {
                TestDb.Executar(cn, "DELETE FROM grupo_usuario WHERE grupo_usuario_id = 901; SET IDENTITY_INSERT grupo_usuario ON; INSERT INTO grupo_usuario (grupo_usuario_id, tipo_sistema) VALUES (901, 1); SET IDENTITY_INSERT grupo_usuario OFF; " +
                    "DELETE FROM grupo_usuario_permissao; DELETE FROM menu_permissao WHERE login_id = 1");
                UteisDB.ExecutaComandoSQl("IF OBJECT_ID('permissao_modelo_temp') IS NOT NULL DROP TABLE permissao_modelo_temp");
                UteisDB.ExecutaComandoSQl(UteisDB.ScripitPermissaoModelo(1));
                UteisDB.ExecutaComandoSQl(UteisDB.ScripitPermissaoModelo(2));
                var lista = UteisDB.ListaPermissaoModeloTemp("R");
                var guia = lista.Single(g => g.nome == "FrmGuia");
                Assert.Equal(901, guia.grupo_usuario_id);
                UteisDB.InsereGrupoPermissao(guia);
                Login admin = UteisDB.ListaUsuarios().Cast<Login>().Single(l => l.login_id == 1);
                UteisDB.InserePermissaoUsuario(guia, admin.login_id);
                Assert.Equal(1m, Escalar(cn, "SELECT COUNT(*) FROM grupo_usuario_permissao WHERE grupo_usuario_id = 901 AND nome = 'FrmGuia' AND insere = 'S'"));
                Assert.Equal(1m, Escalar(cn, "SELECT COUNT(*) FROM menu_permissao WHERE login_id = 1 AND modulo = 'R' AND nome_form = 'FrmGuia' AND nome = 'Guia'"));
                var tran = cn.BeginTransaction();
                UteisDB.ExecutaComandoSQl_Transacao("DELETE FROM menu_permissao WHERE login_id = 1", cn, tran);
                tran.Rollback();
                Assert.Equal(1m, Escalar(cn, "SELECT COUNT(*) FROM menu_permissao WHERE login_id = 1"));
            }
        }

        [Fact]
        public void Pdv_Carga_Incremental_E_Envio_De_Vendas()
        {
            using (var cn = Servidor())
            {
                // download into a fresh PDV database: the server's config rows are copied
                TestDb.Executar(cn, "DELETE FROM config WHERE parametro = 'aviso_sangria'; INSERT INTO config (parametro, valorparametro, empresa_id) VALUES ('aviso_sangria', '150', 1)");
                using (var local = Local()) TestDb.Executar(local, "DELETE FROM config");
                Assert.True(UteisLocalDB.AtualizarTabelasLocais("", new System.Collections.ArrayList { "CONFIG" }));
                using (var local = Local())
                    Assert.Equal(150m, Escalar(local, "SELECT valorparametro FROM config WHERE parametro = 'aviso_sangria'"));

                // upload: two closed local sales older than 90 s go to the server with their items, lower its stock and are marked synchronized
                string produtos = "DELETE FROM nf_saida_itens WHERE produto_id IN (511, 512); DELETE FROM produto WHERE produto_id IN (511, 512); DELETE FROM unidade_medida WHERE unidade_medida_id = 511; " +
                    "SET IDENTITY_INSERT unidade_medida ON; INSERT INTO unidade_medida (unidade_medida_id, sigla_saida) VALUES (511, 'UN'); SET IDENTITY_INSERT unidade_medida OFF; " +
                    "SET IDENTITY_INSERT produto ON; INSERT INTO produto (produto_id, nome_produto, produto_uso) VALUES (511, 'FEIJAO 1KG', 'N'), (512, 'OLEO 900ML', 'N'); SET IDENTITY_INSERT produto OFF; ";
                TestDb.Executar(cn, "DELETE FROM nf_saida WHERE numero_nota IN (9001, 9002, 9003); DELETE FROM movimenta_estoque WHERE produto_id IN (511, 512); DELETE FROM produto_estoque WHERE produto_id IN (511, 512); " + produtos +
                    "INSERT INTO produto_estoque (produto_id, local_estoqueid, quantidade) VALUES (511, 1, 10), (512, 1, 10)");
                using (var local = Local())
                    TestDb.Executar(local, "DELETE FROM nf_saida WHERE numero_nota IN (9001, 9002, 9003); DELETE FROM nf_saida_xml WHERE nf_saida_id IN (9001, 9002, 9003); DELETE FROM natureza_operacao WHERE natureza_operacao_id = 1; DELETE FROM pessoa_endereco WHERE pessoa_id = 1; " + produtos +
                        "SET IDENTITY_INSERT natureza_operacao ON; INSERT INTO natureza_operacao (natureza_operacao_id) VALUES (1); SET IDENTITY_INSERT natureza_operacao OFF; INSERT INTO pessoa_endereco (pessoa_id, codibge) VALUES (1, '3550308'); " +
                        "SET IDENTITY_INSERT nf_saida ON; INSERT INTO nf_saida (nf_saida_id, empresa_id, pessoa_id, natureza_operacao_id, modelo, serie, numero_nota, chavenfe, data_saida, data_cadastro, status_nf_saida, sincronizado) " +
                        "VALUES (9001, 1, 1, 1, '65', '1', 9001, '', GETDATE(), DATEADD(MINUTE, -5, GETDATE()), 'F', 'N'), (9002, 1, 1, 1, '65', '1', 9002, '', GETDATE(), DATEADD(MINUTE, -5, GETDATE()), 'F', 'N'), " +
                        "(9003, 1, 1, 1, '65', '1', 9003, '', GETDATE(), DATEADD(MINUTE, -5, GETDATE()), 'F', 'S'); SET IDENTITY_INSERT nf_saida OFF; INSERT INTO nf_saida_xml (nf_saida_id, empresa_id) VALUES (9001, 1), (9002, 1), (9003, 1); " +
                        "INSERT INTO nf_saida_itens (nf_saida_id, produto_id, unidademedida_id, quantidade, preco_venda, cfop, local_estoque_id, consolida_estoque, quantidade_anterior) VALUES (9001, 511, 511, 2, 8, '5102', 1, 'N', 0), (9002, 512, 511, 3, 9, '5102', 1, 'N', 0), (9003, 511, 511, 1, 8, '5102', 1, 'N', 0)");
                // sale 9001 carries a loyalty-card row, which must point at the server copy of the sale
                TestDb.Executar(cn, "DELETE FROM pessoa_cartao_fidelidade WHERE quantidade_ponto = 17");
                using (var local = Local())
                    TestDb.Executar(local, "DELETE FROM pessoa_cartao_fidelidade WHERE nf_saida_id = 9001; INSERT INTO pessoa_cartao_fidelidade (pessoa_id, nf_saida_id, quantidade_ponto, terminal_id, sincronizado) VALUES (1, 9001, 17, 1, 'N')");
                Servidor();
                Assert.True(UteisLocalDB.EnviarVendasServidor());
                Assert.Equal(1m, Escalar(cn, "SELECT COUNT(*) FROM pessoa_cartao_fidelidade P JOIN nf_saida N ON N.nf_saida_id = P.nf_saida_id WHERE N.numero_nota = 9001 AND P.quantidade_ponto = 17"));
                Assert.Equal(2m, Escalar(cn, "SELECT COUNT(*) FROM nf_saida WHERE numero_nota IN (9001, 9002) AND modelo = '65'"));
                Assert.Equal(8m, Escalar(cn, "SELECT quantidade FROM produto_estoque WHERE produto_id = 511 AND local_estoqueid = 1"));
                Assert.Equal(7m, Escalar(cn, "SELECT quantidade FROM produto_estoque WHERE produto_id = 512 AND local_estoqueid = 1"));
                Assert.Equal(-5m, Escalar(cn, "SELECT SUM(quantidade) FROM movimenta_estoque WHERE produto_id IN (511, 512)"));
                Assert.Equal(2m, Escalar(cn, "SELECT COUNT(*) FROM nf_saida_itens WHERE produto_id IN (511, 512) AND consolida_estoque = 'S'"));
                using (var local = Local())
                    Assert.Equal(0m, Escalar(local, "SELECT COUNT(*) FROM nf_saida WHERE numero_nota IN (9001, 9002) AND sincronizado = 'N'"));
                // resend: sale 9003, marked sent but missing on the server, is flagged again by the check and sent again, lowering stock the same way
                string ontem = DateTime.Today.AddDays(-1).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture), amanha = DateTime.Today.AddDays(1).ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
                Servidor();
                Assert.True(UteisLocalDB.VerificarSincronizacaoServidor(ontem, amanha));
                Assert.True(UteisLocalDB.ReEnviarVendasServidor(ontem, amanha));
                Assert.Equal(7m, Escalar(cn, "SELECT quantidade FROM produto_estoque WHERE produto_id = 511 AND local_estoqueid = 1"));
                Assert.Equal(1m, Escalar(cn, "SELECT COUNT(*) FROM movimenta_estoque M JOIN nf_saida N ON N.nf_saida_id = M.nf_saida_id WHERE N.numero_nota = 9003 AND M.quantidade = -1"));
                Assert.Equal(3m, Escalar(cn, "SELECT COUNT(*) FROM nf_saida_itens WHERE produto_id IN (511, 512) AND consolida_estoque = 'S'"));
                // closing upload: a closed local cash session goes to the server and is marked synchronized
                decimal caixasServidor = Escalar(cn, "SELECT COUNT(*) FROM caixa_abertura_fechamento");
                using (var local = Local())
                    TestDb.Executar(local, "DELETE FROM caixa_abertura_fechamento WHERE caixa_abertura_fechamento_id = 9001; SET IDENTITY_INSERT caixa_abertura_fechamento ON; " +
                        "INSERT INTO caixa_abertura_fechamento (caixa_abertura_fechamento_id, empresa_id, terminal_id, data_movimento, data_fechamento, sincronizado) VALUES (9001, 1, 1, GETDATE(), GETDATE(), 'N'); SET IDENTITY_INSERT caixa_abertura_fechamento OFF");
                Servidor();
                Assert.True(UteisLocalDB.EnviarFechamentoServidor(0, 9001));
                Assert.Equal(caixasServidor + 1, Escalar(cn, "SELECT COUNT(*) FROM caixa_abertura_fechamento"));
                using (var local = Local())
                    Assert.Equal(0m, Escalar(local, "SELECT COUNT(*) FROM caixa_abertura_fechamento WHERE caixa_abertura_fechamento_id = 9001 AND sincronizado = 'N'"));
                // resending one pending turn of a session flags only that turn; the session's other unsent turn stays pending
                using (var local = Local())
                    TestDb.Executar(local, "DELETE FROM caixa_turnos WHERE caixa_abertura_fechamento_id = 9002; DELETE FROM caixa_abertura_fechamento WHERE caixa_abertura_fechamento_id = 9002; DELETE FROM login WHERE login_id = 9001; " +
                        "SET IDENTITY_INSERT login ON; INSERT INTO login (login_id, pessoa_id, nome_login) VALUES (9001, 9001, 'CAIXA'); SET IDENTITY_INSERT login OFF; SET IDENTITY_INSERT caixa_abertura_fechamento ON; " +
                        "INSERT INTO caixa_abertura_fechamento (caixa_abertura_fechamento_id, empresa_id, terminal_id, data_movimento, data_fechamento, sincronizado) VALUES (9002, 1, 1, GETDATE(), GETDATE(), 'N'); SET IDENTITY_INSERT caixa_abertura_fechamento OFF; " +
                        "SET IDENTITY_INSERT caixa_turnos ON; INSERT INTO caixa_turnos (caixa_turnos_id, caixa_abertura_fechamento_id, operador_id, turno, hora_abertura, sincronizado) VALUES (9001, 9002, 9001, 1, '08:00', 'N'), (9002, 9002, 9001, 2, '14:00', 'N'); SET IDENTITY_INSERT caixa_turnos OFF");
                Servidor();
                Assert.True(UteisLocalDB.EnviarFechamentoServidor(9001, 9002));
                using (var local = Local())
                    Assert.Equal(9002m, Escalar(local, "SELECT ISNULL(SUM(caixa_turnos_id), 0) FROM caixa_turnos WHERE caixa_abertura_fechamento_id = 9002 AND sincronizado = 'N'"));
                // incremental: a queued change is applied and the terminal's pointer moves to its seq (the job then purges rows every terminal has)
                Servidor();
                TestDb.Executar(cn, "DELETE FROM terminal WHERE nome_estacao = '" + Environment.MachineName + "'; INSERT INTO terminal (nome_estacao, empresa_id) VALUES ('" + Environment.MachineName + "', 1); " +
                    "UPDATE config SET valorparametro = '300' WHERE parametro = 'aviso_sangria'; INSERT INTO sincronizacao_pendente (nome_tabela, chave, operacao, data) VALUES ('config', 'aviso_sangria', 'U', GETDATE())");
                decimal seq = Escalar(cn, "SELECT MAX(seq) FROM sincronizacao_pendente");
                Assert.True(UteisLocalDB.AplicarSincronizacaoIncremental());
                using (var local = Local())
                    Assert.Equal(300m, Escalar(local, "SELECT valorparametro FROM config WHERE parametro = 'aviso_sangria'"));
                Assert.Equal(seq, Escalar(cn, "SELECT ultimo_seq_sincronizado FROM carga_status_terminal C JOIN terminal T ON T.terminal_id = C.terminal_id WHERE T.nome_estacao = '" + Environment.MachineName + "'"));

            }
        }

        /// <summary>A job file the CUPS queue "Fechamento" has written since the given moment (the stand-in's backend writes each job to this folder, stubs/Cups).</summary>
        static string TrabalhoImpressora(DateTime desde) => Directory.GetFiles("/var/tmp/cups-fechamento", "job-*.prn").FirstOrDefault(f => File.GetLastWriteTimeUtc(f) >= desde);

        [Fact]
        public void Fechamento_De_Turno_Vai_Para_A_Impressora()
        {
            // needs an X display (xvfb-run) for the grids and the CUPS queue "Fechamento" of stubs/Cups
            using (var cn = Servidor()) new UteisEmpresa(cn).LocalizarDados(1);
            var formas = new System.Windows.Forms.DataGridView { AllowUserToAddRows = false };
            foreach (var c in new[] { "forma", "vendas", "recebimentos", "total" }) formas.Columns.Add(c, c);
            formas.Rows.Add("DINHEIRO", 100m, 20m, 120m);
            var caixa = new System.Windows.Forms.DataGridView { AllowUserToAddRows = false };
            caixa.Columns.Add("historico", "historico"); caixa.Columns.Add("valor", "valor");
            caixa.Rows.Add("VENDAS A VISTA", 100m); caixa.Rows.Add("DEVOLUCAO DE VENDA", -10m);
            var antes = DateTime.UtcNow;
            ImprimeFechamentoTurno.ImprimeFechamento("Fechamento", "1", DateTime.Today.ToShortDateString(), "08:00", "1", "ADMIN", "1", "MANHA", DateTime.Today.ToShortDateString(), "14:00",
                caixa, formas, null, null, 90, 120, 0, 0, 0, 0, null, new System.Data.DataTable(), null, null, null, null);
            string job = null;
            for (int i = 0; i < 100 && job == null; i++) { job = TrabalhoImpressora(antes); if (job == null) System.Threading.Thread.Sleep(200); }
            Assert.NotNull(job);
            // the page is PostScript: the drawn text stands in its (..) strings
            string texto = string.Concat(Regex.Matches(File.ReadAllText(job), @"\(((?:\\.|[^\\)])*)\)").Cast<Match>().Select(m => m.Groups[1].Value));
            Assert.Contains("TERMINAL..... : 1", texto);
            Assert.Contains("OPERADOR..... : 1 - ADMIN", texto);
            Assert.Contains("TOTAL :__________________" + 20m.ToString("###,##0.00") + 120m.ToString("###,##0.00"), texto);
            Assert.Contains("TOTAL CAIXA   :" + 90m.ToString("###,##0.00"), texto);
            Assert.Contains("TOTAL LIQUIDO :" + 240m.ToString("###,##0.00"), texto);
        }
    }
}
