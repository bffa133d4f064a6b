using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using EWatch.Models;
using EWatch.Server.Commands;
using EWatch.Utils;

namespace EWatch.Server
{
	/// <summary>
	/// Answers EWatchCLI and EWatchView on TCP, one request a line and one thread a connection.
	/// </summary>
	public class CommandServer
	{
		/// <summary>
		/// The port that EWatchCLI and EWatchView connect to by default.
		/// </summary>
		private const int PORT = 31301;

		/// <summary>
		/// As many entries as EWatchView's list holds.
		/// </summary>
		private const int HISTORYMAX = 1000;

		private static readonly Queue<LogData> history = new Queue<LogData>();
		private static readonly Dictionary<Session, TcpClient> sessions = new Dictionary<Session, TcpClient>();
		private static readonly BaseCommand[] commands = { new GetCommand(), new ReceiveCommand(), new CloseCommand() };

		private log4net.ILog log = log4net.LogManager.GetLogger(typeof(CommandServer));
		private TcpListener listener;

		/// <summary>
		/// Keeps the entry for "get" and writes it to every connection that sent "receive".
		/// Called from the watcher threads when an entry matches a rule.
		/// </summary>
		public static void Notify(LogData data)
		{
			lock (history)
			{
				history.Enqueue(data);
				if (history.Count > HISTORYMAX)
				{
					history.Dequeue();
				}
			}
			lock (sessions)
			{
				foreach (Session session in sessions.Keys.Where(s => s.Receiving))
				{
					try
					{
						session.WriteLogData(data);
					}
					catch (IOException)
					{
						// The client went away; its own thread ends the connection.
					}
				}
			}
		}

		/// <summary>
		/// The entries matched most recently, oldest first.
		/// </summary>
		public static LogData[] GetHistory()
		{
			lock (history)
			{
				return history.ToArray();
			}
		}

		public void Start()
		{
			this.listener = new TcpListener(IPAddress.Any, PORT);
			this.listener.Start();
			Thread thread = new Thread(AcceptThread);
			thread.IsBackground = true;
			thread.Start();
		}

		public void Stop()
		{
			this.listener.Stop();
			lock (sessions)
			{
				foreach (TcpClient client in sessions.Values)
				{
					client.Close();
				}
			}
		}

		private void AcceptThread()
		{
			try
			{
				while (true)
				{
					TcpClient client = this.listener.AcceptTcpClient();
					Thread thread = new Thread(new ParameterizedThreadStart(Serve));
					thread.IsBackground = true;
					thread.Start(client);
				}
			}
			catch (Exception)
			{
				// Stop closed the listener.
			}
		}

		private void Serve(object param)
		{
			TcpClient client = (TcpClient)param;
			Stream stream = client.GetStream();
			Session session = new Session(stream);
			lock (sessions)
			{
				sessions.Add(session, client);
			}
			try
			{
				string line;
				while ((line = StreamUtil.ReadLine(stream)) != null)
				{
					string[] args = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					BaseCommand command = commands.FirstOrDefault(c => args.Length > 0 && c.Name.Equals(args[0]));
					if (command == null)
					{
						session.WriteLine(string.Format("[error] unknown command : {0}", line));
					}
					else if (!command.Execute(session, args))
					{
						break;
					}
				}
			}
			catch (Exception ex)
			{
				log.DebugFormat("Connection error : {0}", ex.Message);
			}
			finally
			{
				lock (sessions)
				{
					sessions.Remove(session);
				}
				client.Close();
			}
		}
	}
}
