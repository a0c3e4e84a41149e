/*
 * Chooses one of three run modes from the command line. "--cifrar" encrypts a key and exits. An
 * interactive session or "--console" runs the service in-process with colored console logging.
 * Otherwise control passes to the Windows Service Control Manager. "--cifrar" is checked first, so
 * it takes priority over "--console".
 */
using System;
using System.Linq;
using System.ServiceProcess;
using UTEIS;

namespace AGENTEWHATSAPP.Service
{
    /// <summary>
    /// Ponto de entrada do executável.
    /// - Como Windows Service: roda pelo SCM.
    /// - Em modo console: daemon interativo para testes (parâmetro --console ou execução direta pelo terminal do VS).
    /// - "--cifrar &lt;chave&gt;": cifra a chave da IA para colocar em config.xml e imprime o valor.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            if (args != null && args.Contains("--cifrar"))
            {
                CifrarChave(args);
                return;
            }

            if (Environment.UserInteractive || args.Contains("--console"))
            {
                RunAsConsole();
            }
            else
            {
                ServiceBase.Run(new WhatsAppWindowsService());
            }
        }

        private static void CifrarChave(string[] args)
        {
            int i = Array.IndexOf(args, "--cifrar");
            // The key is the argument right after the flag. With {"--cifrar","abc"}, i is 0 and
            // the key is "abc". With {"--console","--cifrar"}, i + 1 equals the length, so the
            // user is prompted instead.
            string chave = (i >= 0 && i + 1 < args.Length) ? args[i + 1] : null;

            if (string.IsNullOrWhiteSpace(chave))
            {
                Console.Write("Cole a chave a cifrar e tecle Enter: ");
                chave = Console.ReadLine();
            }
            if (string.IsNullOrWhiteSpace(chave))
            {
                Console.WriteLine("Nenhuma chave informada.");
                return;
            }

            // The key is trimmed before encryption, so stray spaces from pasting do not become
            // part of the key. The result is printed with the "enc:" prefix as the value to paste.
            string cifrada = UteisForms.Cifrar(chave.Trim());
            Console.WriteLine();
            Console.WriteLine("Cole o valor abaixo em config.xml, dentro de <IA><api_key>...</api_key>:");
            Console.WriteLine();
            Console.WriteLine("enc:" + cifrada);
            Console.WriteLine();
        }

        private static void RunAsConsole()
        {
            // An error while setting the title is ignored so console startup continues.
            try { Console.Title = "Diamante Agente WhatsApp (Modo Debug)"; }
            catch { }

            Console.WriteLine("==================================================");
            Console.WriteLine("  Diamante Agente WhatsApp (Modo Debug/Console)");
            Console.WriteLine("==================================================");
            Console.WriteLine("  Pressione Ctrl+C para encerrar.");
            Console.WriteLine();

            // Instancia nosso próprio serviço e inicia como "in-memory"
            var service = new WhatsAppWindowsService();
            
            // Re-roteia o log de arquivo para o Console
            service.OnLog += (msg) => 
            {
                // The first matching substring picks the color and the checks are case-sensitive.
                // A line containing both "ERRO" and "sucesso" prints red.
                if (msg.Contains("ERRO")) EscreverColorido(msg, ConsoleColor.Red);
                else if (msg.Contains("enviada") || msg.Contains("sucesso")) EscreverColorido(msg, ConsoleColor.Green);
                else if (msg.Contains("Mensagem recebida") || msg.Contains("interpretada")) EscreverColorido(msg, ConsoleColor.Cyan);
                else Console.WriteLine(msg);
            };

            var quitEvent = new System.Threading.ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) =>
            {
                // Cancelling the default termination keeps the process alive, so the main thread
                // can wake and run PararDebug before exiting.
                e.Cancel = true;
                quitEvent.Set();
            };

            // Inicia o serviço e aguarda
            service.IniciarDebug();
            
            // Blocks the main thread while the service works on its own threads, until Ctrl+C sets
            // the event.
            quitEvent.WaitOne();
            service.PararDebug();

            Console.WriteLine("Serviço encerrado.");
        }

        private static void EscreverColorido(string msg, ConsoleColor cor)
        {
            ConsoleColor corAnt = Console.ForegroundColor;
            Console.ForegroundColor = cor;
            Console.WriteLine(msg);
            // Restores the previous color so later uncolored lines are unaffected.
            Console.ForegroundColor = corAnt;
        }
    }
}
