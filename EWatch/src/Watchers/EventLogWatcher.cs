/*
 * Subscribes to a named Windows event log and converts each newly written entry into LogData for
 * the shared action matching. Entries arrive through the EntryWritten event, so Watch does no
 * polling, and matching runs on the thread that raises the event.
 */
using EWatch.Utils;
using EWatch.Models;
using System.Collections.Generic;
using System.Diagnostics;
using log4net;
using EWatch.Actions;
using EWatch.Models.Configurations;

namespace EWatch.Watchers
{
	public class EventLogWatcher : BaseWatcher
	{
		private string name;
		private EventLog eventLog;
		
		public EventLogWatcher(string name, List<ActionTable> actionTable) : base(actionTable)
		{
			this.name = name;
			this.eventLog = new EventLog(name);
			this.eventLog.EntryWritten += new EntryWrittenEventHandler(this.EntryWritten);
			// Events start flowing as soon as the constructor finishes, before Watch is ever
			// called.
			this.eventLog.EnableRaisingEvents = true;
		}

		public override void Watch()
		{
		}

		public override void Dispose()
		{
			this.eventLog.EnableRaisingEvents = false;
			this.eventLog.Dispose();
		}

		private void EntryWritten(object sender, EntryWrittenEventArgs e)
		{
			string level = null;
			switch (e.Entry.EntryType)
			{
				case EventLogEntryType.Error:
				case EventLogEntryType.FailureAudit:
					level = "E";
					break;
				case EventLogEntryType.Warning:
					level = "W";
					break;
				case EventLogEntryType.Information:
					level = "I";
					break;
				// Entry types outside these cases, such as SuccessAudit, leave Level null.
				default:
					break;
			}
			LogData data = new LogData();
			data.Code = (int)e.Entry.InstanceId;
			data.HostName = e.Entry.MachineName;
			data.Source = e.Entry.Source;
			data.Level = level;
			data.TimeStamp = e.Entry.TimeGenerated;
			data.Message = e.Entry.Message;

			this.FindAndExecute(data);
		}
	}
}
