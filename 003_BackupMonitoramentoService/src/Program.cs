/*
 * Service entry point: sets DB.ConexaoSql to the same CentralDb name that ConnectionFactory reads,
 * then hands one ServicoBackup to ServiceBase.Run.
 */
using BackupMonitoramentoService.Models;
using System.ServiceProcess;

namespace BackupMonitoramentoService
{
    internal static class Program
    {
        static void Main()
        {
            DB.ConexaoSql.SetarConexao = "CentralDb";

            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[]
            {
                new ServicoBackup()
            };
            
            ServiceBase.Run(ServicesToRun);
        }
       
    }
}
