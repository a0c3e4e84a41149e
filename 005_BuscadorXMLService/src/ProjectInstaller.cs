/*
 * Installer found by the .NET install tooling through RunInstaller(true); it registers the service
 * to run as LocalSystem and to start automatically.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace BuscadorXML.Service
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
            // Must equal the ServiceName set in the BuscadorXMLWindowsService constructor, or the
            // SCM would not match the installed entry to the running service.
            _serviceInstaller.ServiceName = "DiamanteBuscadorXMLService";
            _serviceInstaller.DisplayName = "Diamante Buscador XML - Monitor de Notas Fiscais (SEFAZ)";
            _serviceInstaller.Description = "Serviço de busca automática de notas fiscais (XML) na SEFAZ para o sistema Diamante Retaguarda.";
            _serviceInstaller.StartType = ServiceStartMode.Automatic;

            Installers.Add(_processInstaller);
            Installers.Add(_serviceInstaller);
        }
    }
}
