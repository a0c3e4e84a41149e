/*
 * Runs the backup service for one cycle on seeded configuration and checks what it leaves behind:
 * the dump files in today's weekday folder, the rows in backup_execucao and the JSON posts that
 * the endpoint stub appends. Ciclo empties the four backup tables and the local folder, plants two
 * stale folders for retention to remove, and switches the connection setting to CentralDb for the
 * run before restoring it. Execucoes then reads the execution rows in insertion order. Both tests
 * share the central tables and the posts file, so Ciclo counts earlier posts and skips them.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using BackupMonitoramentoService;
using DB;
using Newtonsoft.Json.Linq;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// One cycle of ServicoBackup (IniciarDebug) on the central database erp_central (CentralDb of the
    /// test App.config): dumps through the SQL Server stand-in, upload to Azurite, posts to stubs/BackupEndpoint.
    /// </summary>
    public class BackupTests
    {
        const string Central = "erp_central";
        const string Pasta = "/tmp/backuptests";
        const string Posts = "/tmp/backup-endpoint/posts.jsonl";
        /// <summary>
        /// This is the digits-only form of the punctuated CNPJ seeded in the rows; folder paths and
        /// blob names are expected under this form.
        /// </summary>
        const string Cnpj = "11222333000181";

        /// <summary>
        /// Gives the pt-BR weekday name without "-feira", so Monday's "segunda-feira" becomes
        /// "segunda" and Saturday's "sábado" stays as it is; backups go into folders with these
        /// names.
        /// </summary>
        static string DiaSemana(DateTime d) => new CultureInfo("pt-BR").DateTimeFormat.GetDayName(d.DayOfWeek).Replace("-feira", "");

        /// <summary>Seeds backup_configuracao and one backup_empresa row per (banco, servidor, zip), runs one cycle, returns the posts it made.</summary>
        static List<JObject> Ciclo(params Tuple<string, string, int>[] bancos)
        {
            // Removing the folder first lets the later Single() calls find exactly the files
            // written by this cycle.
            if (Directory.Exists(Pasta)) Directory.Delete(Pasta, true);
            using (SqlConnection cn = TestDb.Abrir(Central))
            {
                // Clearing backup_execucao here means Execucoes sees only this cycle's rows.
                foreach (string t in new[] { "backup_empresa", "backup_configuracao", "backup_execucao", "backup_fila_upload" })
                    TestDb.Executar(cn, "DELETE FROM " + t);
                // The key column also carries a BlobEndpoint suffix that points at the local
                // Azurite port 10000, and the monitoring endpoint is the stub on port 18083.
                TestDb.Executar(cn, "INSERT INTO backup_configuracao (azure_ativo, storage_account_name, storage_account_key, container_name, endpoint_monitoramento) VALUES (1, 'devstoreaccount1', " +
                    "'Eby8vdM02xNOcqFlqUwJPLlmEtlCDXJ1OUzFT50uSRZ6IFsuFq2UVErCz4I6tq/K1SZFPTOtr/KBHBeksoGMGw==;BlobEndpoint=http://127.0.0.1:10000/devstoreaccount1', 'backups', 'http://127.0.0.1:18083/atualizar_backup_clientes')");
                // Each tuple is (nome_banco, servidor, compactar_zip) and gets a 7-day retention,
                // a 200 ms retry interval and 2 upload attempts.
                foreach (var b in bancos)
                    TestDb.Executar(cn, "INSERT INTO backup_empresa (cnpj, nome_banco, servidor, usuario, senha, pasta_local, compactar_zip, dias_retencao, ativo, empresa_id, intervalo_retry_ms, intervalo_minutos, tentativas_upload_azure) " +
                        "VALUES ('11.222.333/0001-81', '" + b.Item1 + "', '" + b.Item2 + "', 'sa', 'teste', '" + Pasta + "', " + b.Item3 + ", 7, 1, 1, 200, 60, 2)");
                // This row is inactive (ativo 0), and no test expects an execution row or a post
                // for it.
                TestDb.Executar(cn, "INSERT INTO backup_empresa (cnpj, nome_banco, servidor, usuario, senha, pasta_local, ativo, empresa_id) VALUES ('" + Cnpj + "', 'erp_backup_inativo', '127.0.0.1,1433', 'sa', 'teste', '" + Pasta + "', 0, 1)");
            }
            // folders of an earlier run: one past dias_retencao, one that is no weekday
            string velha = Path.Combine(Pasta, Cnpj, bancos[0].Item1, DiaSemana(DateTime.Now.AddDays(1)));
            // The folder is named for tomorrow's weekday and dated 10 days back, older than the 7
            // days of dias_retencao.
            Directory.CreateDirectory(velha);
            Directory.SetLastWriteTime(velha, DateTime.Now.AddDays(-10));
            Directory.CreateDirectory(Path.Combine(Pasta, Cnpj, bancos[0].Item1, "antiga"));

            // The stub appends to the posts file across runs, so only the lines after this count
            // belong to this cycle.
            int antes = File.Exists(Posts) ? File.ReadAllLines(Posts).Length : 0;
            string conexao = ConexaoSql.SetarConexao;
            ConexaoSql.ConnectionStringOverride = null;
            ConexaoSql.SetarConexao = "CentralDb";
            // through reflection: the test project does not reference System.ServiceProcess (ServiceBase)
            object servico = Activator.CreateInstance(typeof(ServicoBackup));
            // The checks read results as soon as this call returns, so they rely on IniciarDebug
            // finishing the cycle first. PararDebug and the restore run even when the cycle
            // throws.
            try { typeof(ServicoBackup).GetMethod("IniciarDebug").Invoke(servico, null); }
            finally { typeof(ServicoBackup).GetMethod("PararDebug").Invoke(servico, null); ConexaoSql.SetarConexao = conexao; }
            return File.ReadAllLines(Posts).Skip(antes).Select(JObject.Parse).ToList();
        }

        static List<object[]> Execucoes()
        {
            var r = new List<object[]>();
            using (SqlConnection cn = TestDb.Abrir(Central))
            using (var cmd = new SqlCommand("SELECT nome_banco, status_execucao, caminho_arquivo, mensagem, tamanho_bytes, blob_name FROM backup_execucao ORDER BY backup_execucao_id", cn))
            using (var rd = cmd.ExecuteReader())
                while (rd.Read()) { var v = new object[6]; rd.GetValues(v); r.Add(v); }
            return r;
        }

        [Fact]
        public void Ciclo_DumpaCadaBancoAtivo_CompactaAplicaRetencaoRegistraENotifica()
        {
            // Only the databases opened here are expected to back up; the second test leaves
            // erp_backup_inexistente unopened and expects ERRO for it.
            TestDb.Abrir("erp_backup_a").Dispose();
            TestDb.Abrir("erp_backup_b").Dispose();

            var posts = Ciclo(Tuple.Create("erp_backup_a", "127.0.0.1,1433", 1), Tuple.Create("erp_backup_b", "127.0.0.1,1433", 0));

            string dia = Path.Combine(Pasta, Cnpj, "{0}", DiaSemana(DateTime.Now));
            var zip = Directory.GetFiles(string.Format(dia, "erp_backup_a")).Single();
            Assert.Matches(@"erp_backup_a_\d{8}_\d{6}\.zip$", zip);
            using (var z = ZipFile.OpenRead(zip))
                Assert.True(z.Entries.Single(e => e.Name == Path.GetFileNameWithoutExtension(zip) + ".bak").Length > 1000);
            Assert.Matches(@"erp_backup_b_\d{8}_\d{6}\.bak$", Directory.GetFiles(string.Format(dia, "erp_backup_b")).Single());
            // Only today's folder may remain, so retention must have removed both the aged folder
            // and "antiga".
            Assert.Equal(new[] { DiaSemana(DateTime.Now) }, Directory.GetDirectories(Path.Combine(Pasta, Cnpj, "erp_backup_a")).Select(Path.GetFileName).ToArray());

            var exec = Execucoes();
            Assert.Equal(new[] { "erp_backup_a", "erp_backup_b" }, exec.Select(e => (string)e[0]).ToArray());
            Assert.All(exec, e => Assert.Equal("SUCESSO", e[1]));
            // For the zipped base the row records the zip path, its byte size and a blob name of
            // the form CNPJ/file name.
            Assert.Equal(zip, exec[0][2]);
            Assert.Equal(new FileInfo(zip).Length, Convert.ToInt64(exec[0][4]));
            Assert.Equal(Cnpj + "/" + Path.GetFileName(zip), exec[0][5]);

            Assert.Equal(new[] { "erp_backup_a", "erp_backup_b" }, posts.Select(p => (string)p["nome_banco"]).ToArray());
            Assert.All(posts, p => { Assert.Equal(Cnpj, (string)p["cnpj_cpf"]); Assert.Equal("SUCESSO", (string)p["status"]); });
        }

        [Fact]
        public void Ciclo_BancoSemBackup_FicaComoErroEOCicloSegue()
        {
            TestDb.Abrir("erp_backup_a").Dispose();

            // The missing base is listed first, to show that its failure does not stop the base
            // after it.
            var posts = Ciclo(Tuple.Create("erp_backup_inexistente", "127.0.0.1,1433", 1), Tuple.Create("erp_backup_a", "127.0.0.1,1433", 1));

            var exec = Execucoes();
            Assert.Equal(new[] { "erp_backup_inexistente|ERRO", "erp_backup_a|SUCESSO" }, exec.Select(e => e[0] + "|" + e[1]).ToArray());
            Assert.False(string.IsNullOrEmpty(exec[0][3] as string));
            Assert.Equal(new[] { "erp_backup_inexistente|ERRO", "erp_backup_a|SUCESSO" }, posts.Select(p => p["nome_banco"] + "|" + p["status"]).ToArray());
        }
    }
}
