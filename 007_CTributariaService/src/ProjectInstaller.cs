/*
 * Registers the service with the installer tooling. It runs under the LocalSystem account, starts
 * automatically, and uses the same service name that the service class sets in its constructor, so
 * the two names must be kept in step.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace CTributaria.Service
{
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        private ServiceProcessInstaller _processInstaller;
        private ServiceInstaller _serviceInstaller;

        public ProjectInstaller()
        {
            _processInstaller = new ServiceProcessInstaller();
            _processInstaller.Account = ServiceAccount.LocalSystem;

            _serviceInstaller = new ServiceInstaller();
            _serviceInstaller.ServiceName = "DiamanteCTributariaService";
            _serviceInstaller.DisplayName = "Diamante - Envio Automático CTributária";
            _serviceInstaller.Description = "Envio automático diário da base de produtos (movimento 12 meses + novos cadastrados) para a CTributária, para o ERP Diamante Retaguarda.";
            // Automatic start means the timer begins after each boot without anyone signing in.
            _serviceInstaller.StartType = ServiceStartMode.Automatic;

            Installers.Add(_processInstaller);
            Installers.Add(_serviceInstaller);
        }
    }
}
