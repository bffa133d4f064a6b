/*
 * Drives all watchers from one blocking loop. Start builds a watcher for each configured event
 * log, file and syslog port, then calls Watch on every watcher about once a second until Stop, and
 * finally disposes them. Stop, Suspend and Resume change the shared flags and event while Start
 * runs.
 */
using EWatch.Utils;
using EWatch.Models;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using log4net;
using EWatch.Actions;
using EWatch.Models.Configurations;

namespace EWatch.Watchers
{
	public class WatchThread
	{
		private Configuration config;
		private bool stopRunning;
		private bool suspend;
		private AutoResetEvent autoResetEvent;
		private List<BaseWatcher> watchers;
		
		public WatchThread(Configuration config)
		{
			this.config = config;
			this.autoResetEvent = new AutoResetEvent(true);
		}

		public void Start()
		{
			this.CreateWatchers();
			this.stopRunning = false;
			this.suspend = false;
			while (!stopRunning)
			{
				// Wakes when Resume or Stop signals the event; Suspend resets it before setting the
				// flag so the next wait blocks.
				if (suspend)
				{
					this.autoResetEvent.WaitOne();
				}
				// After a wake-up, the loop still runs one full pass and sleep before it checks
				// stopRunning, so Stop during suspension disposes only after that pass.
				foreach (BaseWatcher watcher in this.watchers)
				{
					watcher.Watch();
				}
				Thread.Sleep(1000);
			}
			foreach (BaseWatcher watcher in this.watchers)
			{
				// Dispose failures are ignored, so one failing watcher does not keep the rest from
				// being disposed.
				try
				{
					watcher.Dispose();
				}
				catch (Exception)
				{
				}
			}
		}

		public void Stop()
		{
			this.stopRunning = true;
			this.autoResetEvent.Set();
		}

		public void Suspend()
		{
			this.autoResetEvent.Reset();
			this.suspend = true;
		}

		public void Resume()
		{
			this.autoResetEvent.Set();
			this.suspend = false;
		}

		private void CreateWatchers()
		{
			this.watchers = new List<BaseWatcher>();
			// Event log and syslog watchers begin receiving in their constructors, so they are
			// live before the first loop pass.
			var eventLogs = this.config.EventLog;
			foreach (string name in eventLogs.Keys)
			{
				var watcher = new EventLogWatcher(name, eventLogs[name]);
				watchers.Add(watcher);
			}
			{
				var files = this.config.File;
				foreach (string name in files.Keys)
				{
					// Each file key holds both the path and the encoding, which
					// FileAndEncoding.Parse splits apart.
					var fae = FileAndEncoding.Parse(name);
					var watcher = new FileWatcher(fae.File, fae.Encoding, files[name]);
					this.watchers.Add(watcher);
				}
			}
			{
				var syslogs = this.config.Syslog;
				foreach (string name in syslogs.Keys)
				{
					var watcher = new SyslogServer(name, syslogs[name]);
					this.watchers.Add(watcher);
				}
			}
		}
	}
}
