using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;

namespace AGENTEWHATSAPP.Service
{
    /// <summary>
    /// RunInstaller(true) lets installutil find and run this installer.
    /// </summary>
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        private ServiceProcessInstaller _processInstaller;
        private ServiceInstaller _serviceInstaller;

        public ProjectInstaller()
        {
            _processInstaller = new ServiceProcessInstaller();
            // O serviço precisa escutar HTTP (webhook); LocalSystem funciona.
            // Com outra conta é preciso reservar o URL do http.sys:
            //   netsh http add urlacl url=http://*:PORTA/ user=...
            _processInstaller.Account = ServiceAccount.LocalSystem;

            _serviceInstaller = new ServiceInstaller();
            // Must match the ServiceName set in the WhatsAppWindowsService constructor.
            _serviceInstaller.ServiceName = "DiamanteWhatsAppService";
            _serviceInstaller.DisplayName = "Diamante Agente WhatsApp";
            _serviceInstaller.Description = "Agente de consultas de vendas via WhatsApp para o sistema Diamante Retaguarda.";
            // Starts with Windows, no manual start needed.
            _serviceInstaller.StartType = ServiceStartMode.Automatic;

            Installers.Add(_processInstaller);
            Installers.Add(_serviceInstaller);
        }
    }
}
