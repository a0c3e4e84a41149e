using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;

namespace BackupMonitoramentoService.Services
{
    /// <summary>
    /// Appends log lines to a daily file. It tries the configured folder, then the folder next to
    /// the .exe, then the temp folder, and only then the Windows Event Log.
    /// </summary>
    public static class LogHelper
    {
        private static readonly object Locker = new object();

        private const string EventLogSource = "BackupMonitoramentoService";

        /// <summary>
        /// Pasta Logs ao lado do .exe; usada quando AppSettings["PastaLogs"] esta vazio
        /// ou quando a pasta configurada nao pode ser gravada.
        /// </summary>
        private static string PastaExe =>
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");

        /// <summary>
        /// Read from configuration on every write, so a change takes effect without a restart.
        /// </summary>
        private static string PastaLogs
        {
            get
            {
                string pasta = ConfigurationManager.AppSettings["PastaLogs"];

                if (string.IsNullOrWhiteSpace(pasta))
                    pasta = PastaExe;

                return pasta;
            }
        }

        /// <summary>
        /// e.g. %TEMP%\BackupMonitoramentoService\Logs.
        /// </summary>
        private static string PastaTemp => Path.Combine(Path.GetTempPath(), EventLogSource, "Logs");

        public static void Info(string mensagem)
        {
            Write("INFO", mensagem, null);
        }

        public static void Error(string mensagem, Exception ex)
        {
            Write("ERRO", mensagem, ex);
        }

        /// <summary>
        /// An exception is appended with its full ToString(), including the stack trace. This
        /// method never throws.
        /// </summary>
        private static void Write(string nivel, string mensagem, Exception ex)
        {
            string linha =
                DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss") +
                " [" + nivel + "] " +
                mensagem;

            if (ex != null)
                linha += Environment.NewLine + ex.ToString();

            // Tenta cada destino em ordem de preferencia. Se um falhar (ex.: pasta do servico
            // sem permissao de escrita), cai no proximo. Apenas se TODOS falharem e que
            // recorremos ao Event Log do Windows como ultimo recurso.
            if (TentarGravar(PastaLogs, linha))
                return;

            if (TentarGravar(PastaExe, linha))
                return;

            if (TentarGravar(PastaTemp, linha))
                return;

            RegistrarFalhaNoEventLog(linha);
        }

        /// <summary>
        /// The file name is log_yyyyMMdd.txt, taken at write time, so a new file starts each day.
        /// The lock serializes appends within this process for every folder.
        /// </summary>
        private static bool TentarGravar(string pasta, string linha)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(pasta))
                    return false;

                if (!Directory.Exists(pasta))
                    Directory.CreateDirectory(pasta);

                string arquivo = Path.Combine(pasta, "log_" + DateTime.Now.ToString("yyyyMMdd") + ".txt");

                lock (Locker)
                {
                    File.AppendAllText(arquivo, linha + Environment.NewLine);
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Ultimo recurso quando nao e possivel gravar em arquivo (pasta sem permissao, etc).
        /// Tenta registrar no Event Log do Windows para nao perder a mensagem.
        /// </summary>
        private static void RegistrarFalhaNoEventLog(string linha)
        {
            try
            {
                // Creating an event source requires administrative rights. Without them the call
                // throws into the silent catch below.
                if (!EventLog.SourceExists(EventLogSource))
                    EventLog.CreateEventSource(EventLogSource, "Application");

                EventLog.WriteEntry(
                    EventLogSource,
                    "Falha ao gravar arquivo de log. Conteúdo:" + Environment.NewLine + linha,
                    EventLogEntryType.Warning);
            }
            catch
            {
                // Se nem o Event Log funcionar, desiste silenciosamente para nao derrubar o servico.
            }
        }
    }
}
