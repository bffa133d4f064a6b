/*
 * Windows service host that loads the configuration, runs the watcher on its own thread and starts
 * a command server beside it. OnStart initializes and starts both, logging a start error instead
 * of failing. Stop and shutdown stop the watcher, wait for its thread, then stop the server. Pause
 * and continue pass to the watcher's Suspend and Resume. Program's console mode uses the same
 * Initialize and StartWatch pair.
 */
using System;
using System.Linq;
using System.ServiceProcess;
using System.Threading;
using log4net.Config;
using EWatch.Watchers;
using EWatch.Server;

namespace EWatch
{
    public class EWService : ServiceBase
    {
        protected log4net.ILog log;

        /// <summary>
        /// Passed to Configuration; null selects the default file name.
        /// </summary>
        public string ConfigFile { get; set; }

        private Configuration config;
        private WatchThread watcher;
        private Thread worker;
        private CommandServer server;

        public EWService() 
        {
            // Makes the program's base directory current, so the relative log4net file name below
            // resolves there.
            System.IO.Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);

            XmlConfigurator.Configure(new System.IO.FileInfo("Log4net.Config.xml"));

            log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

            CanPauseAndContinue = true;
        }

        protected override void OnStart(string[] args)
        {
            try
            {
                Initialize();

                StartWatch();
            }
            catch (Exception e)
            {
                log.ErrorFormat("Service start error : {0}", e.Message);
            }
        }

        protected override void OnStop()
        {
            StopWatch();
        }

        protected override void OnShutdown()
        {
            StopWatch();
        }

        protected override void OnPause()
        {
            if (watcher != null)
            {
                watcher.Suspend();
            }
        }

        protected override void OnContinue()
        {
            if (watcher != null)
            {
                watcher.Resume();
            }
        }

        /// <summary>
        /// Initialize configuration.
        /// </summary>
        public void Initialize()
        {
            config = new Configuration(true, ConfigFile);
        }

        /// <summary>
        /// Starts watching.
        /// </summary>
        public void StartWatch()
        {
            // Nothing starts without a loaded configuration, for example when Initialize was not
            // called or threw.
            if (config != null)
            {
                watcher = new WatchThread(config);

                // The worker is a foreground thread, so it keeps the process running in console
                // mode after Main returns.
                worker = new Thread(watcher.Start);
                worker.Start();

                server = new CommandServer();
                server.Start();
                
                log.Info("Started");
            }
        }

        /// <summary>
        /// Stops watching.
        /// </summary>
        public void StopWatch()
        {
            // watcher is null when StartWatch never ran, and stopping then does nothing. Join
            // waits for the watch loop to end before the server is stopped.
            if (watcher != null)
            {
                watcher.Stop();
                worker.Join();
                server.Stop();

                log.Info("Stopped");
            }
        }
    }
}
