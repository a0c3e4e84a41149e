/*
 * Builds a small PostgreSQL source database, saves a migration configuration that points at it,
 * and then runs the main form's private migration steps by reflection against the SQL Server
 * destination. Afterwards it checks the groups, people and product those steps wrote. CriarOrigem
 * and Salvar both have to finish before any step runs, because each step reads the source through
 * the queries saved in the configuration. Customers ("C") are migrated before suppliers ("F"), so
 * row 701 already exists as a customer when the supplier pass reaches it. A forms timer closes the
 * dialogs the steps open, so the calls return without a user.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DB;
using MIGRACAO2;
using Npgsql;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>Migration from a PostgreSQL source through the main form's own methods (needs a display: test.sh runs under Xvfb).</summary>
    public class MigracaoTests
    {
        /// <summary>
        /// Drops and recreates the source database through the server's postgres database on port
        /// 5433. The tables are then created through the connection string that ConnectionPostGres
        /// returns.
        /// </summary>
        static void CriarOrigem()
        {
            using (var pg = new NpgsqlConnection("Host=127.0.0.1;Port=5433;Database=postgres;Username=postgres"))
            {
                pg.Open();
                // WITH (FORCE) ends any sessions still connected to the database. Without it, a
                // connection left open by an earlier run would make the DROP fail.
                new NpgsqlCommand("DROP DATABASE IF EXISTS origem_mig_teste WITH (FORCE)", pg).ExecuteNonQuery();
                new NpgsqlCommand("CREATE DATABASE origem_mig_teste", pg).ExecuteNonQuery();
            }
            using (var pg = new NpgsqlConnection(ConnectionPostGres.GetConectionString()))
            {
                pg.Open();
                // The whole source is built in one multi-statement command. fornecedores copies
                // the columns of clientes along with row 701, so 701 is both customer and
                // supplier, while 703 is only a supplier. The single product has an empty codigo,
                // codinterno 801, exportar_balanca 'B' and codgrupo 502.
                new NpgsqlCommand(@"CREATE TABLE grupos (codgrupo int, descricao varchar(60));
                    INSERT INTO grupos VALUES (501, 'BEBIDAS MIG'), (502, 'LIMPEZA MIG');
                    CREATE TABLE clientes (codcliente varchar(10), nome varchar(60), empresa varchar(60), endereco varchar(60), numero varchar(10),
                        bairro varchar(40), codcidade varchar(10), uf varchar(2), cep varchar(10), tel_comercial varchar(20), pai varchar(60),
                        mae varchar(60), cpfcnpj varchar(20), ie varchar(20), limcliente varchar(10));
                    INSERT INTO clientes VALUES ('701', 'ANA MIGRADA', 'ANA LTDA', 'RUA A', '10', 'CENTRO', '3550308', 'SP', '01001-000', '1133334444', '', '', '529.982.247-25', '', '150'),
                                                ('702', 'BRUNO MIGRADO', 'BRUNO ME', 'RUA B', '', 'VILA', '3550308', 'SP', '01002-000', '', '', '', '', '', '');
                    CREATE TABLE fornecedores AS SELECT * FROM clientes WHERE codcliente = '701';
                    INSERT INTO fornecedores VALUES ('703', 'CARLA FORNECEDORA', 'CARLA SA', 'RUA C', '5', 'CENTRO', '3550308', 'SP', '01003-000', '', '', '', '', '', '');
                    CREATE TABLE mercadorias (codigo varchar(14), codinterno int, descricao varchar(60), un_medida varchar(6), referencia varchar(20),
                        aliquota varchar(6), exportar_balanca varchar(1), ncm varchar(8), preco_vend numeric(12,2), preco_cust numeric(12,2), codgrupo int);
                    INSERT INTO mercadorias VALUES ('', 801, 'QUEIJO MIGRADO KG', 'KG', '', '18', 'B', '04069000', 49.90, 30.00, 502)", pg).ExecuteNonQuery();
            }
        }

        [Fact]
        public void Migra_Grupos_E_Clientes_De_Uma_Origem_PostgreSQL()
        {
            CriarOrigem();
            // Salvar stores the settings that the form's steps read. The same program name is
            // given to the private _cbProgramas field further down.
            new ConfiguracoesMIGRACAO
            {
                // EnviarParaBalanca is "B", the same value as the product's exportar_balanca
                // column, so the product is expected to come out with produto_balanca 'S'.
                NomeProgramaCliente = "PROGRAMA PG", BancoOrigem = "PostGres", NomeBancoOrigem = "origem_mig_teste",
                ConsultaSQLGrupos = "select codgrupo, descricao from grupos",
                ConsultaSQLClientes = "select * from clientes order by codcliente", EnviarParaBalanca = "B",
                ConsultaSQLProdutos = "select * from mercadorias", ConsultaSQLFornecedores = "select * from fornecedores order by codcliente"
            }.Salvar();

            using (var cn = TestDb.Abrir("erp_migracao_teste"))
            {
                // A fresh destination: no rows of an earlier run, and the cost settings products read.
                TestDb.Executar(cn, @"DELETE FROM produto_custo WHERE produto_id = 801; DELETE FROM produto_medicamento WHERE produto_id = 801;
                    DELETE FROM produto_tabela_nutricional WHERE produto_id = 801; DELETE FROM produto WHERE produto_id = 801; DELETE FROM grupo WHERE grupo_id IN (501, 502);
                    DELETE FROM pessoa_documento WHERE pessoa_id IN (701, 702, 703); DELETE FROM pessoa_endereco WHERE pessoa_id IN (701, 702, 703);
                    DELETE FROM pessoa_contato WHERE pessoa_id IN (701, 702, 703); DELETE FROM pessoa_informacao WHERE pessoa_id IN (701, 702, 703);
                    DELETE FROM pessoa_venda WHERE pessoa_id IN (701, 702, 703); DELETE FROM pessoa WHERE pessoa_id IN (701, 702, 703);
                    UPDATE config SET valorparametro = '9%' WHERE parametro = 'contribuicao_social'");
                // The form is created but never shown; only its non-public members are used.
                var form = new FrmTelaPrincipal();
                var tipo = typeof(FrmTelaPrincipal);
                // The field is private, so it is set by reflection. It receives the program name
                // string that matches NomeProgramaCliente.
                tipo.GetField("_cbProgramas", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, "PROGRAMA PG");
                // Closes any message box the steps open, as a user pressing OK would.
                var fechar = new Timer { Interval = 200 };
                // Each tick closes just the first open form other than the main one, so stacked
                // dialogs close one per 200 ms tick. A modal message box runs its own message
                // loop, and that loop is what lets this forms timer tick while the step is
                // blocked.
                fechar.Tick += (s, e) => { foreach (Form f in Application.OpenForms) if (f != form) { f.Close(); break; } };
                fechar.Start();
                tipo.GetMethod("migrarGrupos", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);
                // The customer pass runs before the product and supplier passes, so persons 701
                // and 702 exist when the supplier pass runs.
                tipo.GetMethod("migrarClientes", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { "C" });
                tipo.GetMethod("migrarProdutos", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, null);
                // The supplier pass meets 701, which already exists as a customer, and 703, which
                // is new.
                tipo.GetMethod("migrarClientes", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { "F" });
                // The timer is stopped before the assertions so it cannot close anything else.
                fechar.Stop();

                using (var cmd = new System.Data.SqlClient.SqlCommand("SELECT nome_grupo FROM grupo WHERE grupo_id = 502", cn))
                    Assert.Equal("LIMPEZA MIG", cmd.ExecuteScalar());
                using (var cmd = new System.Data.SqlClient.SqlCommand("SELECT COUNT(*) FROM pessoa WHERE nome_pessoa IN ('ANA MIGRADA', 'BRUNO MIGRADO')", cn))
                    Assert.Equal(2, (int)cmd.ExecuteScalar());
                // A supplier already migrated as a customer becomes a supplier too; a new one is inserted as a supplier.
                using (var cmd = new System.Data.SqlClient.SqlCommand("SELECT COUNT(*) FROM pessoa WHERE pessoa_id IN (701, 703) AND tipo_fornecedor = 'S'", cn))
                    Assert.Equal(2, (int)cmd.ExecuteScalar());
                // No EAN: the id padded to 14 digits; the flag equal to EnviarParaBalanca: a scale item; "9%" read as 9.
                using (var cmd = new System.Data.SqlClient.SqlCommand("SELECT P.ean_principal, P.produto_balanca, P.grupo_id, PC.cs_debito FROM produto P INNER JOIN produto_custo PC ON (PC.produto_id = P.produto_id) WHERE P.produto_id = 801", cn))
                using (var r = cmd.ExecuteReader())
                {
                    Assert.True(r.Read());
                    // Product 801 has an empty codigo, so the expected EAN is 801 padded with
                    // zeros to 14 digits: "00000000000801".
                    Assert.Equal("00000000000801", r.GetString(0));
                    Assert.Equal("S", r.GetString(1));
                    Assert.Equal(502, r.GetInt32(2));
                    // The contribuicao_social setting was set to '9%' in the cleanup batch above,
                    // and the cost row holds it as 9.
                    Assert.Equal(9m, r.GetDecimal(3));
                }
                // Two spellings are accepted. Path.Combine uses the platform separator, while a
                // name built with a literal backslash becomes part of the file name on a
                // non-Windows system.
                Assert.True(File.Exists(Path.Combine(Application.StartupPath, "LogMigracao.txt")) || File.Exists(Application.StartupPath + "\\LogMigracao.txt"));
                form.Dispose();
            }
        }
    }
}
