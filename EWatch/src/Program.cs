/*
 * Chooses a mode from the first argument: -i installs the service and -u uninstalls it. -c runs
 * the watcher in the console, with an optional configuration file name as the second argument. Any
 * other argument, or none, runs the program as a Windows service. Install and uninstall first look
 * for an installed service named EventWatch, so repeating either one does nothing.
 */
using System;
using System.Configuration.Install;
using System.Reflection;
using System.ServiceProcess;

namespace EWatch
{
    class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length > 0)
            {
                if ("-i".Equals(args[0]))
                {
                    InstallService();
                    return ;
                }
                else if ("-u".Equals(args[0]))
                {
                    UninstallService();
                    return ;
                }
                else if ("-c".Equals(args[0]))
                {
                    string conf = null;
                    if (args.Length > 1)
                    {
                        conf = args[1];
                    }

                    RunConsole(conf);
                    return ;
                }
            }

            try
            {
                ServiceBase.Run(new EWService());
            }
            catch (Exception e)
            {
                // The logger is created only on this failure path.
                log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
                log.Error("Service start error", e);
            }
        }

        private static void InstallService()
        {
            if (IsServiceInstalled())
            {
                return ;
            }

            string cur = Assembly.GetExecutingAssembly().Location;

            // InstallHelper runs the installers in this assembly, which includes EWInstaller.
            ManagedInstallerClass.InstallHelper(new string[] { cur });
        }

        private static void UninstallService()
        {
            if (!IsServiceInstalled())
            {
                return ;
            }

            string cur = Assembly.GetExecutingAssembly().Location;
            // The /u option makes InstallHelper uninstall instead of install.
            ManagedInstallerClass.InstallHelper(new string[] { "/u", cur });
        }

        private static bool IsServiceInstalled()
        {
            ServiceController[] services = ServiceController.GetServices();
            foreach (ServiceController service in services)
            {
                // The name comparison is exact and case-sensitive.
                if (EWInstaller.SERVICE_NAME.Equals(service.ServiceName))
                {
                    return true;
                }
            }

            return false;
        }

        private static void RunConsole(string conf) 
        {
            try
            {
                // StartWatch returns once the worker thread has started; the process stays up
                // because that thread keeps running after Main returns.
                EWService service = new EWService();

                service.ConfigFile = conf;

                service.Initialize();
                service.StartWatch();
            }
            catch (Exception e)
            {
                // Console mode reports setup errors here, and the program then ends.
                Console.WriteLine(e.Message);
                Console.WriteLine(e.StackTrace);
            }
        }
    }
}
