/*
 * Retries file operations that fail with IOException or UnauthorizedAccessException, logging each
 * failed attempt and pausing between attempts. AguardarArquivoLiberado uses it to wait until no
 * other handle holds a file. After the last attempt, the final error is wrapped in a new
 * Exception.
 */
using System;
using System.IO;
using System.Threading;

namespace BackupMonitoramentoService.Services
{
    public static class RetryFileHelper
    {
        /// <summary>
        /// Any other exception type escapes at once without a retry. It sleeps only between
        /// attempts: with 3 attempts and 3000 ms there are at most two pauses, about 6 s of
        /// waiting. If tentativas is 0 or less, the action never runs and the thrown Exception has
        /// a null InnerException.
        /// </summary>
        public static void Executar(Action action, int tentativas, int intervaloMs, string descricaoOperacao)
        {
            Exception ultimaEx = null;

            for (int i = 1; i <= tentativas; i++)
            {
                try
                {
                    action();
                    return;
                }
                catch (IOException ex)
                {
                    ultimaEx = ex;
                    LogHelper.Info($"{descricaoOperacao} falhou na tentativa {i}: {ex.Message}");
                    if (i < tentativas)
                        Thread.Sleep(intervaloMs);
                }
                catch (UnauthorizedAccessException ex)
                {
                    ultimaEx = ex;
                    LogHelper.Info($"{descricaoOperacao} falhou na tentativa {i}: {ex.Message}");
                    if (i < tentativas)
                        Thread.Sleep(intervaloMs);
                }
            }

            throw new Exception($"Falha em {descricaoOperacao} após {tentativas} tentativas.", ultimaEx);
        }

        /// <summary>
        /// Same loop as the void overload, returning the first successful value.
        /// </summary>
        public static T Executar<T>(Func<T> func, int tentativas, int intervaloMs, string descricaoOperacao)
        {
            Exception ultimaEx = null;

            for (int i = 1; i <= tentativas; i++)
            {
                try
                {
                    return func();
                }
                catch (IOException ex)
                {
                    ultimaEx = ex;
                    LogHelper.Info($"{descricaoOperacao} falhou na tentativa {i}: {ex.Message}");
                    if (i < tentativas)
                        Thread.Sleep(intervaloMs);
                }
                catch (UnauthorizedAccessException ex)
                {
                    ultimaEx = ex;
                    LogHelper.Info($"{descricaoOperacao} falhou na tentativa {i}: {ex.Message}");
                    if (i < tentativas)
                        Thread.Sleep(intervaloMs);
                }
            }

            throw new Exception($"Falha em {descricaoOperacao} após {tentativas} tentativas.", ultimaEx);
        }

        /// <summary>
        /// Opening for read-write with FileShare.None succeeds only when no other process has the
        /// file open, and the stream is closed at once. A missing file raises
        /// FileNotFoundException, which is an IOException, so that case is retried too.
        /// </summary>
        public static void AguardarArquivoLiberado(string caminhoArquivo, int tentativas, int intervaloMs)
        {
            Executar(() =>
            {
                using (var fs = new FileStream(caminhoArquivo, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                    // se conseguiu abrir, o arquivo está liberado
                }
            }, tentativas, intervaloMs, $"Aguardar liberação do arquivo: {caminhoArquivo}");
        }
    }
}
