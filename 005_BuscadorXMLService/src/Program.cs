/*
 * Entry point that runs the service under the SCM or, when started interactively or with
 * --console, hosts the same service object in a console window. Console mode subscribes to OnLog
 * to print colored lines, calls IniciarDebug, blocks until Ctrl+C and then calls PararDebug. The
 * stop path and heartbeat cleanup therefore run just as they do on a service stop.
 */
using System;
using System.Linq;
using System.ServiceProcess;
using System.Threading;

namespace BuscadorXML.Service
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            if (Environment.UserInteractive || args.Contains("--console"))
            {
                RunAsConsole();
                return;
            }

            ServiceBase.Run(new ServiceBase[] { new BuscadorXMLWindowsService() });
        }

        private static void RunAsConsole()
        {
            Console.Title = "Diamante Buscador XML - Serviço (Modo Debug)";
            Console.WriteLine("==============================================");
            Console.WriteLine("  Diamante Buscador XML - Serviço (Modo Debug/Console)");
            Console.WriteLine("==============================================");
            Console.WriteLine("  Pressione Ctrl+C para encerrar.");
            Console.WriteLine();

            var servico = new BuscadorXMLWindowsService();
            servico.OnLog += msg =>
            {
                // The first matching test wins, so a line that contains both ERRO and concluída
                // prints red.
                if (msg.Contains("ERRO"))
                    EscreverColorido(msg, ConsoleColor.Red);
                else if (msg.Contains("concluída") || msg.Contains("sucesso"))
                    EscreverColorido(msg, ConsoleColor.Green);
                else if (msg.Contains("--- Ciclo"))
                    EscreverColorido(msg, ConsoleColor.Cyan);
                else if (msg.Contains("[SEFAZ]"))
                    EscreverColorido(msg, ConsoleColor.DarkCyan);
                else
                    Console.WriteLine(msg);
            };

            var quitEvent = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) =>
            {
                // Cancelling the default Ctrl+C termination lets the main thread continue to
                // PararDebug instead of the process ending at once.
                e.Cancel = true;
                quitEvent.Set();
            };

            servico.IniciarDebug();
            quitEvent.WaitOne();
            servico.PararDebug();
            Console.WriteLine("Serviço encerrado.");
        }

        private static void EscreverColorido(string msg, ConsoleColor cor)
        {
            var corAnterior = Console.ForegroundColor;
            Console.ForegroundColor = cor;
            Console.WriteLine(msg);
            // Restores the previous color so later uncolored lines are unaffected.
            Console.ForegroundColor = corAnterior;
        }
    }
}
