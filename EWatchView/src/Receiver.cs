/*
 * Pulls log entries from a TCP server on a background thread and hands each to a MainForm. The
 * thread connects, sends "receive", then reads one JSON line at a time until stopped, the socket
 * closes or an empty line arrives. Dispose raises the stop flag and joins the thread; Disconnected
 * reports once that thread has ended.
 */
using System;
using Newtonsoft.Json.Linq;
using EWatch.Models;
using EWatch.Utils;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace EWatchView
{
	public class Receiver : IDisposable
	{
		/// <summary>
		/// Set by the UI thread in Dispose and read by the listener thread between reads.
		/// </summary>
		bool stopRunning = false;
		Thread listener;
		MainForm form;
		int _portNumber = 31301;
		string _host;
		
		public bool Disconnected
		{
			get
			{
				return listener == null || !listener.IsAlive;
			}
		}

		public Receiver(string hostAndPort, MainForm form)
		{
			if (hostAndPort != null)
			{
				// One colon gives host and port; no colon keeps port 31301; more colons use only
				// the first part as host and keep the default port. A port that fails to parse
				// leaves 0.
				var args = hostAndPort.Split(':');
				_host = args[0];
				if (args.Length == 2)
				{
					int.TryParse(args[1], out _portNumber);
				}
			}
			
			this.form = form;
			stopRunning = false;
			listener = new Thread(ListenThread);
			listener.Start();
		}

		public void Dispose()
		{
			stopRunning = true;
			if (listener.IsAlive)
			{
				listener.Join();
			}
		}

		/// <summary>
		/// Resolves the stored host and connects to its first IPv4 address; a failure there is
		/// rethrown without trying later addresses, and null means no IPv4 address was found.
		/// </summary>
		TcpClient Connect(string host, int port)
		{
			var addrs = Dns.GetHostAddresses(_host);
			foreach (var addr in addrs)
			{
				if (addr.AddressFamily == AddressFamily.InterNetwork)
				{
					var client = new TcpClient();
					try
					{
						client.Connect(new IPEndPoint(addr, port));
					}
					catch (Exception)
					{
						client.Close();
						throw;
					}
					return client;
				}
			}
			return null;
		}

		void SendCommand(Stream stream, string command)
		{
			var cmdData = Encoding.UTF8.GetBytes(command + "\r\n");
			stream.Write(cmdData, 0, cmdData.Length);
			stream.Flush();
		}
		
		void ListenThread()
		{
			TcpClient client = null;
			try
			{
				client = Connect(_host, _portNumber);
				if (client != null)
				{
					// The timeout wakes the read so stopRunning is checked. Timeouts arrive as a
					// wrapped SocketException with TimedOut, or WouldBlock under Mono, and are
					// skipped.
					client.Client.ReceiveTimeout = 2000;
					var stream = client.GetStream();
					SendCommand(stream, "receive");
					while (!stopRunning && client.Connected)
					{
						try
						{
							var data = StreamUtil.ReadLine(stream);
							if (string.IsNullOrEmpty(data)) break;
							HandleLog(data);
						}
						catch (Exception e)
						{
							var se = e.InnerException as SocketException;
							if (se != null)
							{
								switch (se.SocketErrorCode)
								{
									case SocketError.TimedOut:
									case SocketError.WouldBlock:
										continue;
								}
							}
							// Any other error, including invalid JSON from HandleLog, is shown and
							// the loop keeps reading.
							MessageBox.Show(e.Message);
						}
					}
					// On a stop request the server is told "close", the send side is shut, and
					// lines are read until an empty one so the exchange finishes before closing.
					if (client.Connected)
					{
						SendCommand(stream, "close");
						client.Client.Shutdown(SocketShutdown.Send);
						while (!string.IsNullOrEmpty(StreamUtil.ReadLine(stream)));
					}
				}
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message);
			}
			finally
			{
				if (client != null)
				{
					client.Close();
				}
			}
		}

		/// <summary>
		/// Only a JSON object whose "LogData" property has content is turned into a LogData and
		/// passed to the form.
		/// </summary>
		void HandleLog(string data)
		{
			JObject o = JObject.Parse(data);
			var token = o.GetValue("LogData");
			if (token != null && token.HasValues)
			{
				var logData = token.ToObject<LogData>();
				form.AddLogData(logData);
			}
		}
	}
}
