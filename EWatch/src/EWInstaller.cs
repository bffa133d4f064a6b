/*
 * Registers the program as a Windows service named EventWatch that starts automatically and runs
 * under the LocalService account; ManagedInstallerClass uses it when installing from Program.
 */
using System;
using System.ServiceProcess;
using System.Configuration.Install;
using System.ComponentModel;

namespace EWatch
{
    [RunInstaller(true)]
    public class EWInstaller : System.Configuration.Install.Installer
    {
        public const string SERVICE_NAME = "EventWatch";

        public EWInstaller()
        {
            var spi = new System.ServiceProcess.ServiceProcessInstaller();
            spi.Username = Environment.UserName;
            // With Account set to LocalService, the service runs under that built-in account
            // rather than under a named user's password.
            spi.Account = System.ServiceProcess.ServiceAccount.LocalService;

            var si = new System.ServiceProcess.ServiceInstaller();
            si.ServiceName = EWInstaller.SERVICE_NAME;
            si.DisplayName = EWInstaller.SERVICE_NAME;
            si.Description = "Event log watching service.";
            si.StartType = System.ServiceProcess.ServiceStartMode.Automatic;
            
            base.Installers.Add(spi);
            base.Installers.Add(si);
        }
    }
}
