/*
 * Produces one database's backup on local disk and returns its path. A BACKUP DATABASE command,
 * run from master, writes a .bak under root, CNPJ digits, database name and pt-BR weekday. The
 * file may then be replaced by a .zip and copied to a network folder. Finally, retention rules
 * prune old files and folders in the same database folder. File steps pass attempt counts and
 * intervals to RetryFileHelper. Errors from the backup, compression or copy propagate to the
 * caller, while retention errors are logged and leave the returned path unchanged. The SQL command
 * timeout is read from AppSettings on every backup.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using BackupMonitoramentoService.Models;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using System.Configuration;

using Path = System.IO.Path;


namespace BackupMonitoramentoService.Services
{
    public class BackupExecutor
    {
        /// <summary>
        /// Timeout em segundos para o comando BACKUP DATABASE no SQL Server.
        /// Bancos grandes podem levar dezenas de minutos gravando o .bak — o valor padrao de
        /// 30s do SqlCommand abortava a execucao ("Execution Timeout Expired"). 0 desabilita
        /// o timeout. Configuravel via AppSettings["BackupCommandTimeoutSegundos"]; padrao: 7200s (2h).
        /// </summary>
        private static int BackupCommandTimeoutSegundos
        {
            get
            {
                int valor;
                // Unparsable or negative values fall back to the default, so "abc" and "-1" both
                // give 7200, while "0" is kept as 0.
                if (int.TryParse(ConfigurationManager.AppSettings["BackupCommandTimeoutSegundos"], out valor) && valor >= 0)
                    return valor;

                return 7200;
            }
        }

        public BackupExecutor()
        {
        }

        /// <summary>
        /// Compression runs before the network copy so the copied file is the same one that is
        /// returned. Retention runs last, after the new file exists.
        /// </summary>
        public string ExecutarBackup(
            BancoBackupConfig banco,
            string pastaRaizBackup,
            int tentativas,
            int intervaloMs)
        {
            string caminhoFinal = "";

            string caminhoBak =
                GerarBackupBanco(
                    banco,
                    pastaRaizBackup);

            LogHelper.Info(
                "Aguardando liberação do arquivo .bak: " +
                banco.NomeBanco);

            // The new .bak is passed to RetryFileHelper with the caller's attempt count and
            // interval before it is compressed or copied.
            RetryFileHelper.AguardarArquivoLiberado(
                caminhoBak,
                tentativas,
                intervaloMs);

            caminhoFinal = caminhoBak;

            // With compression on, the copied and returned path is the .zip, and CompactarArquivo
            // deletes the .bak afterwards.
            if (banco.CompactarZip)
            {
                caminhoFinal =
                    CompactarArquivo(
                        caminhoBak,
                        tentativas,
                        intervaloMs);
            }

            // A blank PastaRede skips the copy. The local file stays in place either way.
            if (!string.IsNullOrWhiteSpace(
                    banco.PastaRede))
            {
                CopiarParaRede(
                    caminhoFinal,
                    banco.PastaRede,
                    tentativas,
                    intervaloMs);
            }

            // A rotina de retenção roda à parte: se ela falhar, o backup já existe em disco
            // e não deve ser contado como erro para o endpoint de monitoramento.
            try
            {
                ExcluirBackupsAntigos(
                    banco,
                    pastaRaizBackup);

                RemoverPastasInvalidas(
                    banco,
                    pastaRaizBackup);
            }
            catch (Exception exRetencao)
            {
                LogHelper.Error(
                    "Erro na rotina de retenção (backup já foi gerado): " + banco.NomeBanco,
                    exRetencao);
            }

            return caminhoFinal;
        }

        private string GerarBackupBanco(
            BancoBackupConfig banco,
            string pastaRaizBackup)
        {
            // The root folder is rejected before any folder or SQL work, so no connection is
            // opened for a run that has nowhere to write.
            if (string.IsNullOrWhiteSpace(
                    pastaRaizBackup))
                throw new Exception(
                    "Pasta raiz do backup não informada.");

            // This is the pt-BR weekday name with "-feira" removed: "segunda-feira" becomes
            // "segunda", while "sábado" is unchanged. The result is seven folder names reused week
            // after week, and RemoverPastasInvalidas relies on the same names.
            string diaSemana =
                new CultureInfo("pt-BR")
                .DateTimeFormat
                .GetDayName(
                    DateTime.Now.DayOfWeek)
                .Replace("-feira", "");

            // The CNPJ is reduced to digits so punctuation such as "/" cannot create extra path
            // levels; "12.345/67-8" becomes the folder "12345678".
            string pastaDestino =
                Path.Combine(
                    pastaRaizBackup,
                    SomenteNumeros(
                        banco.CnpjEmpresa),
                    banco.NomeBanco,
                    diaSemana);

            if (!Directory.Exists(
                    pastaDestino))
            {
                Directory.CreateDirectory(
                    pastaDestino);
            }

            // The timestamp in the name keeps several runs on the same weekday from colliding in
            // the same folder.
            string nomeArquivo =
                banco.NomeBanco
                + "_"
                + DateTime.Now.ToString("yyyyMMdd_HHmmss")
                + ".bak";

            string caminhoArquivo =
                Path.Combine(
                    pastaDestino,
                    nomeArquivo);

            int backupTimeoutSegundos = BackupCommandTimeoutSegundos;

            Stopwatch swBackup = Stopwatch.StartNew();
            LogHelper.Info($"Abrindo conexão com o servidor '{banco.Servidor}' para backup do banco '{banco.NomeBanco}' (CommandTimeout={backupTimeoutSegundos}s).");

            // The BACKUP command writes to the path as the SQL Server service sees it.
            // pastaRaizBackup must therefore also be reachable from this process for the size
            // check, compression and upload that follow.
            using (SqlConnection conn =
                   new SqlConnection(
                       MontarConnectionString(banco)))
            {
                conn.Open();

                // The database name cannot be passed as a parameter, so it is bracket-quoted with
                // any "]" doubled; a]b becomes [a]]b]. The file path goes in as @arquivo. INIT and
                // FORMAT overwrite any existing media at that path, and STATS = 10 makes the
                // server report progress every 10 percent.
                string sql =
                    "BACKUP DATABASE [" +
                    banco.NomeBanco.Replace("]", "]]") +
                    "] TO DISK = @arquivo WITH INIT, FORMAT, STATS = 10";

                LogHelper.Info($"Executando BACKUP DATABASE [{banco.NomeBanco}] -> {caminhoArquivo}");

                using (SqlCommand cmd =
                       new SqlCommand(
                           sql,
                           conn))
                {
                    cmd.CommandTimeout = backupTimeoutSegundos;
                    cmd.Parameters.AddWithValue(
                        "@arquivo",
                        caminhoArquivo);

                    // This blocks until the server finishes writing the .bak or the timeout
                    // expires. A failure throws out of ExecutarBackup before any compression or
                    // copy.
                    cmd.ExecuteNonQuery();
                }
            }

            swBackup.Stop();

            // The size is only logged here; a missing file is reported as 0 bytes instead of
            // throwing.
            long tamanhoBak = File.Exists(caminhoArquivo) ? new FileInfo(caminhoArquivo).Length : 0;
            LogHelper.Info($"BACKUP DATABASE [{banco.NomeBanco}] concluído em {Math.Round(swBackup.Elapsed.TotalSeconds, 1)}s. Tamanho .bak: {tamanhoBak} bytes.");

            return caminhoArquivo;
        }

        private void CopiarParaRede(
            string arquivoOrigem,
            string pastaDestino,
            int tentativas,
            int intervaloMs)
        {
            LogHelper.Info(
                "Copiando backup para a rede: " +
                pastaDestino);

            RetryFileHelper.AguardarArquivoLiberado(
                arquivoOrigem,
                tentativas,
                intervaloMs);

            // Creating the folder and copying the file run together inside
            // RetryFileHelper.Executar with the caller's attempts and interval. The destination
            // keeps the source file name, and an existing file with that name is overwritten.
            RetryFileHelper.Executar(() =>
            {
                if (!Directory.Exists(
                        pastaDestino))
                {
                    Directory.CreateDirectory(
                        pastaDestino);
                }

                string destino =
                    Path.Combine(
                        pastaDestino,
                        Path.GetFileName(
                            arquivoOrigem));

                File.Copy(
                    arquivoOrigem,
                    destino,
                    true);

            },
            tentativas,
            intervaloMs,
            "Cópia para rede");

            LogHelper.Info(
                "Cópia para a rede concluída: " +
                pastaDestino);
        }

        private string CompactarArquivo(
            string caminhoBak,
            int tentativas,
            int intervaloMs)
        {
            // The .zip path is the .bak path with the extension swapped: Base_yyyyMMdd_HHmmss.bak
            // becomes Base_yyyyMMdd_HHmmss.zip in the same folder.
            string caminhoZip =
                Path.ChangeExtension(
                    caminhoBak,
                    ".zip");

            LogHelper.Info(
                "Compactando backup em ZIP: " +
                caminhoZip);

            Stopwatch swZip = Stopwatch.StartNew();

            RetryFileHelper.AguardarArquivoLiberado(
                caminhoBak,
                tentativas,
                intervaloMs);

            RetryFileHelper.Executar(() =>
            {
                // Removing any leftover .zip first means each attempt inside RetryFileHelper
                // starts a new archive rather than reusing a partial one.
                if (File.Exists(caminhoZip))
                {
                    File.Delete(caminhoZip);
                }

                using (FileStream fs =
                       new FileStream(
                           caminhoZip,
                           FileMode.Create,
                           FileAccess.ReadWrite,
                           FileShare.None))
                using (ZipArchive zip =
                       new ZipArchive(
                           fs,
                           ZipArchiveMode.Create))
                {
                    // The archive holds a single entry named after the .bak, without its folder
                    // path.
                    zip.CreateEntryFromFile(
                        caminhoBak,
                        Path.GetFileName(
                            caminhoBak),
                        System.IO.Compression.CompressionLevel.Optimal);
                }

            },
            tentativas,
            intervaloMs,
            "Compactação do arquivo ZIP");

            // The .bak is deleted in a separate step after the compression call has returned, so a
            // failed compression throws before this point and leaves the original backup in place.
            RetryFileHelper.Executar(() =>
            {
                File.Delete(caminhoBak);

            },
            tentativas,
            intervaloMs,
            "Exclusão do BAK após compactação");

            swZip.Stop();

            long tamanhoZip = File.Exists(caminhoZip) ? new FileInfo(caminhoZip).Length : 0;
            LogHelper.Info($"Compactação concluída em {Math.Round(swZip.Elapsed.TotalSeconds, 1)}s. Tamanho ZIP: {tamanhoZip} bytes.");

            return caminhoZip;
        }

        /// <summary>
        /// InitialCatalog is master because the BACKUP command names the target database itself.
        /// The connection uses SQL authentication with the configured user and password and a
        /// 30-second connect timeout.
        /// </summary>
        private string MontarConnectionString(
            BancoBackupConfig banco)
        {
            SqlConnectionStringBuilder builder =
                new SqlConnectionStringBuilder
                {
                    DataSource = banco.Servidor,
                    InitialCatalog = "master",
                    UserID = banco.Usuario,
                    Password = banco.Senha,
                    IntegratedSecurity = false,
                    ConnectTimeout = 30
                };

            return builder.ConnectionString;
        }

        /// <summary>
        /// Keeps only characters that char.IsDigit accepts; a null or blank value gives an empty
        /// string.
        /// </summary>
        private string SomenteNumeros(string valor)
        {
            if (string.IsNullOrWhiteSpace(valor))
                return string.Empty;

            StringBuilder sb = new StringBuilder();

            foreach (char c in valor)
            {
                if (char.IsDigit(c))
                    sb.Append(c);
            }

            return sb.ToString();
        }

        private static string MontarConnectionStringMaster(
            BancoBackupConfig banco)
        {
            SqlConnectionStringBuilder builder =
                new SqlConnectionStringBuilder
                {
                    DataSource = banco.Servidor,
                    InitialCatalog = "master",
                    UserID = banco.Usuario,
                    Password = banco.Senha,
                    IntegratedSecurity = false,
                    ConnectTimeout = 30
                };

            return builder.ConnectionString;

        }


        /// <summary>
        /// Deletes each subfolder of the database folder whose lowercased name is not one of the
        /// pt-BR weekday names produced by GerarBackupBanco, such as a leftover "temp" folder. A
        /// failure on one folder is logged and the loop continues. Errors outside the loop reach
        /// ExecutarBackup, which logs them as retention errors.
        /// </summary>
        public void RemoverPastasInvalidas(
    BancoBackupConfig banco,
    string pastaRaizBackup)
        {
            try
            {
                // diretório do banco
                string pastaBanco = Path.Combine(
                    pastaRaizBackup,
                    SomenteNumeros(banco.CnpjEmpresa),
                    banco.NomeBanco);

                // valida existência
                if (!Directory.Exists(pastaBanco))
                    return;


                // The names are built with the same "-feira" stripping as GerarBackupBanco and
                // then lowercased, so they match the weekday folders regardless of letter case.
                CultureInfo cultura = new CultureInfo("pt-BR");

                // dias válidos da semana
                HashSet<string> diasValidos = Enum
                    .GetValues(typeof(DayOfWeek))
                    .Cast<DayOfWeek>()
                    .Select(d =>
                        cultura.DateTimeFormat
                        .GetDayName(d)
                        .Replace("-feira", "")
                        .ToLower())
                    .ToHashSet();


                string[] subpastas = Directory.GetDirectories(pastaBanco);

                foreach (string pasta in subpastas)
                {
                    string nomePasta = Path.GetFileName(pasta).ToLower();

                    // se NÃO for dia da semana válido → é antiga
                    if (!diasValidos.Contains(nomePasta))
                    {
                        try
                        {
                            Directory.Delete(pasta, true);

                            LogHelper.Info(
                                "Removendo pasta antiga: " + pasta);
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Error(
                                "Erro ao excluir pasta antiga: "
                                + pasta,
                                ex);
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Applies two levels of retention by DiasRetencao. A weekday folder whose LastWriteTime is
        /// older than the limit is deleted whole; otherwise only its files older than the limit are
        /// removed. With 30 days, a folder last written 40 days ago is removed entirely. In a
        /// folder written yesterday, a 35-day-old file is deleted and a 10-day-old one stays.
        /// Errors are logged per folder and for the routine as a whole rather than thrown.
        /// </summary>
        private void ExcluirBackupsAntigos(
            BancoBackupConfig banco,
            string pastaRaizBackup)
        {
            try
            {
                string pastaBanco =
                    Path.Combine(
                        pastaRaizBackup,
                        SomenteNumeros(
                            banco.CnpjEmpresa),
                        banco.NomeBanco);

                if (!Directory.Exists(
                        pastaBanco))
                {
                    return;
                }

                DirectoryInfo diretorioBase =
                    new DirectoryInfo(
                        pastaBanco);

                DirectoryInfo[] pastasDias =
                    diretorioBase.GetDirectories();

                foreach (DirectoryInfo pasta in pastasDias)
                {
                    try
                    {
                        if (pasta.LastWriteTime <
                            DateTime.Now.AddDays(
                                -banco.DiasRetencao))
                        {
                            LogHelper.Info(
                                "Removendo pasta antiga: " +
                                pasta.FullName);

                            // Fixed values of 3 and 2000 are passed to RetryFileHelper here, not
                            // the configured retry settings.
                            RetryFileHelper.Executar(() =>
                            {
                                pasta.Delete(true);

                            },
                            3,
                            2000,
                            "Exclusão pasta antiga backup");
                        }
                        else
                        {
                            foreach (FileInfo arquivo in pasta.GetFiles())
                            {
                                if (arquivo.LastWriteTime <
                                    DateTime.Now.AddDays(
                                        -banco.DiasRetencao))
                                {
                                    LogHelper.Info(
                                        "Removendo backup antigo: " +
                                        arquivo.FullName);

                                    RetryFileHelper.Executar(() =>
                                    {
                                        arquivo.Delete();

                                    },
                                    3,
                                    2000,
                                    "Exclusão backup antigo");
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Error(
                            "Erro ao excluir pasta antiga: " +
                            pasta.FullName,
                            ex);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(
                    "Erro ao excluir backups antigos.",
                    ex);
            }
        }

 
    }
}
