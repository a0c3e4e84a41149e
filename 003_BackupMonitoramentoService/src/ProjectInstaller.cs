/*
 * InstallUtil finds this installer through RunInstaller(true); it registers the service as
 * BackupMonitoramentoService, running as LocalSystem and starting automatically with Windows.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace BackupMonitoramentoService
{
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        public ProjectInstaller()
        {
            ServiceProcessInstaller serviceProcessInstaller = new ServiceProcessInstaller();
            ServiceInstaller serviceInstaller = new ServiceInstaller();

            // The backup folders and any network share are therefore accessed with the machine's
            // LocalSystem rights.
            serviceProcessInstaller.Account = ServiceAccount.LocalSystem;

            serviceInstaller.ServiceName = "BackupMonitoramentoService";
            serviceInstaller.DisplayName = "Backup e Monitoramento SQL/Azure";
            serviceInstaller.Description = "Executa backup do SQL Server, envia para Azure e notifica endpoint de monitoramento.";
            serviceInstaller.StartType = ServiceStartMode.Automatic;

            Installers.Add(serviceProcessInstaller);
            Installers.Add(serviceInstaller);
        }
    }
}
