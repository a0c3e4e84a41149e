using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows.Forms;
using DAO;
using DB;

namespace UTEIS
{
    public partial class UteisDB
    {
        /// <summary>
        /// Path of the log file, in the application folder, that the catch in
        /// TotalRegistrosProdutoCusto appends to.
        /// </summary>
        private static string LogCriarCampos = Application.StartupPath + @"\LogErrosCriarCampos.txt";
        private static string LogUpateInsertCampos = Application.StartupPath + @"\LogErrosUpdateInsertCampos.txt";
        

        public static int TotalRegistrosProdutoCusto(int IdEmpresa )
        {
            // Stays 0 when the connection or query throws, so a failure returns the same value as
            // an empty count.
            int i = 0;

            try
            {
                // The using block disposes the connection after the count, even when an exception
                // is thrown.
                using (var bd2 = new ConexaoSql().Open())
                {
                    i = new ProdutoDAO(bd2).TotalRegistrosProdutoCusto(IdEmpresa);


                }
            }
            catch (Exception ex)
            {
                UteisForms.ArquivoLog(LogCriarCampos, "ListaPermissaoModeloTemp : " + ex.Message);
            }

            return i;
        }

        // Counts the "hostname - address" entries of the list whose hostname is the target
        static int CountOccurrences(List<string> list, string target)
        {
            int count = 0;
            foreach (string s in list)
            {
                if (s.StartsWith(target + " - ", StringComparison.OrdinalIgnoreCase))
                {
                    count++;
                }
            }
            return count;
        }

        // Função para verificar se a estação esta duplicada (Servidor está na lista quantas vezes? , se > 1 duplicado)
        public static bool VerificaDuplicadeEstacao(string nomeServidor)
        {
            List<string> listaResultados = new List<string>();
            
            foreach (NetworkInterface netInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                foreach (UnicastIPAddressInformation addr in netInterface.GetIPProperties().UnicastAddresses)
                {
                    if (addr.Address.AddressFamily == AddressFamily.InterNetwork) // IPv4
                    {
                        // Only this exact text is skipped, so other 127.x addresses are still
                        // listed.
                        if (!addr.Address.ToString().Equals("127.0.0.1"))
                        {
                            // Each entry has the form "hostname - address". An entry is counted
                            // when its hostname part matches the argument, ignoring case.
                            string nomeHost;
                            try
                            {
                                // A reverse DNS lookup runs for each address, so this loop can
                                // wait on the network.
                                nomeHost = Dns.GetHostEntry(addr.Address).HostName;
                            }
                            catch (SocketException)
                            {
                                // When the lookup fails, the address text stands in as the
                                // hostname, so it only matches a caller who passes that address.
                                nomeHost = addr.Address.ToString();
                            }
                            listaResultados.Add(string.Format("{0} - {1}", nomeHost, addr.Address.ToString()));
                        }
                    }
                }
            }

            // Conta quantas vezes o servidor informado aparece na lista
            int occurrences = CountOccurrences(listaResultados, nomeServidor);                   
                     
            // With two adapters whose addresses both resolve to "srv", the count is 2 and the
            // result is true; one match or none gives false.
            if (occurrences > 1)
            {
                return true;
            }            

            return false;
        }

    }
}
