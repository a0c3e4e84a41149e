/*
 * Chooses between running under the service control manager and running interactively. In
 * interactive mode the same service class is started by hand, its log lines are coloured by
 * keyword, and Ctrl+C stops it. The --forcar argument turns off the hour and once-per-day checks
 * in that mode.
 */
using CTributaria.Service;
using System;
using System.Linq;
using System.ServiceProcess;
using System.Threading;

namespace CTributaria.Service
{
    static class Program
    {
        static void Main(string[] args)
        {
            // UserInteractive alone is enough, so launching from a desktop session runs console
            // mode even without --console.
            if (Environment.UserInteractive || args.Contains("--console"))
            {
                RunAsConsole(args);
            }
            else
            {
                ServiceBase.Run(new CTributariaEnvioWindowsService());
            }
        }

        static void RunAsConsole(string[] args)
        {
            Console.Title = "Diamante CTributária - Envio Automático (Modo Debug)";
            Console.WriteLine("==============================================");
            Console.WriteLine("  Diamante CTributária - Envio Automático (Modo Debug/Console)");
            Console.WriteLine("==============================================");
            Console.WriteLine("  Pressione Ctrl+C para encerrar.");
            Console.WriteLine("  Dica: --forcar ignora o gate de horário/1x-por-dia (envia agora).");
            Console.WriteLine();

            var forcar = args.Contains("--forcar");

            var service = new CTributariaEnvioWindowsService();
            service.ForcarEnvioConsole = forcar;
            service.OnLog += msg =>
            {
                // The checks run in order, so a line containing both ERRO and OK is shown in red.
                if (msg.Contains("ERRO") || msg.Contains("FALHOU"))
                    EscreverColorido(msg, ConsoleColor.Red);
                else if (msg.Contains("concluído") || msg.Contains("OK") || msg.Contains("sucesso"))
                    EscreverColorido(msg, ConsoleColor.Green);
                else if (msg.Contains("--- Ciclo"))
                    EscreverColorido(msg, ConsoleColor.Cyan);
                else
                    Console.WriteLine(msg);
            };

            var quitEvent = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) =>
            {
                // Cancelling the default Ctrl+C termination lets the main thread wake up and call
                // PararDebug, which disposes the timer.
                e.Cancel = true;
                quitEvent.Set();
            };

            service.IniciarDebug();
            quitEvent.WaitOne();

            service.PararDebug();
            Console.WriteLine("Serviço encerrado.");
        }

        static void EscreverColorido(string msg, ConsoleColor cor)
        {
            // The previous colour is restored so that later uncoloured lines print normally.
            var corOriginal = Console.ForegroundColor;
            Console.ForegroundColor = cor;
            Console.WriteLine(msg);
            Console.ForegroundColor = corOriginal;
        }
    }
}
