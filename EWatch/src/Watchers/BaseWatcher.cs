/*
 * Serves as the base for log sources: each subclass turns raw entries into LogData and passes them
 * to FindAndExecute. That method scans the action tables in order, notifies the command server and
 * runs the actions of the first matching table.
 */
using EWatch.Utils;
using EWatch.Models;
using System;
using System.Collections.Generic;
using System.Threading;
using EWatch.Actions;
using EWatch.Models.Configurations;
using log4net;
using EWatch.Server;

namespace EWatch.Watchers
{
	public abstract class BaseWatcher:IDisposable
	{
		protected List<ActionTable> actionTable;
		protected ILog log;

		public BaseWatcher(List<ActionTable> actionTable)
		{
			this.actionTable = actionTable;
			this.log = log4net.LogManager.GetLogger(this.GetType().FullName);
		}

		public abstract void Watch();
		
		public abstract void Dispose();

		protected void FindAndExecute(LogData data)
		{
			if (!Util.IsNullOrEmpty(this.actionTable))
			{
				foreach (ActionTable actionTable in this.actionTable)
				{
					if (actionTable.IsMatch(data))
					{
						CommandServer.Notify(data);
						ExecuteAction(actionTable.Actions, data);
						// Only the first matching table applies, so later tables are never checked
						// for this entry.
						break;
					}
				}
			}
		}

		private void ExecuteAction(IEnumerable<BaseAction> actions, LogData data)
		{
			if (!Util.IsNullOrEmpty(actions))
			{
				foreach (var action in actions)
				{
					// Each action runs on its own new thread with the same LogData instance, so
					// actions proceed in parallel and the watcher does not wait for them.
					Thread thread = new Thread(new ParameterizedThreadStart(action.ExecuteStart));
					thread.Start(data);
				}
			}
		}
	}
}
