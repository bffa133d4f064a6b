/*
 * Receives syslog messages over UDP on a background thread that the constructor starts, and feeds
 * each parsed message to the action matching. Each datagram is decoded as UTF-8 and matched
 * against a "<PRI>Mmm dd hh:mm:ss host message" layout. It is then split into timestamp, host,
 * message, severity level and facility name. Watch does nothing; Dispose sets the stop flag and
 * joins the thread.
 */
using EWatch.Utils;
using EWatch.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.Threading;
using System.Net;
using EWatch.Actions;
using EWatch.Models.Configurations;

namespace EWatch.Watchers
{
	public class SyslogServer : BaseWatcher
	{
		private bool stopRunning;
		private int listenPort;
		private Thread listener;

		public SyslogServer(string port, List<ActionTable> actionTable)
			: base(actionTable)
		{
			// A port string that is not an integer falls back to 514, the standard syslog port.
			if (!int.TryParse(port, out listenPort))
			{
				listenPort = 514;
			}
			this.stopRunning = false;
			this.listener = new Thread(ListenThread);
			this.listener.Start();
		}

		public override void Watch()
		{
		}

		public override void Dispose()
		{
			this.stopRunning = true;
			// Blocks until the listener sees the flag, which can take up to the one-second receive
			// timeout.
			this.listener.Join();
		}

		private void ListenThread()
		{
			try
			{
				IPEndPoint endpoint = new IPEndPoint(IPAddress.Any, 0);
				UdpClient receiver = new UdpClient(this.listenPort);
				while (!stopRunning)
				{
					try
					{
						// With no traffic, the timeout makes Receive throw a SocketException every
						// second. That exception is swallowed, so the loop can recheck
						// stopRunning.
						receiver.Client.ReceiveTimeout = 1000;
						byte[] receiveBytes = receiver.Receive(ref endpoint);
						string data = Encoding.UTF8.GetString(receiveBytes);
						HandleLog(data);
					}
					catch (SocketException)
					{
						// nop
					}
					catch (Exception ex)
					{
						this.log.ErrorFormat("Receive error : {0}", ex.Message);
					}
				}
				receiver.Close();
			}
			catch (Exception ex)
			{
				this.log.ErrorFormat("abort : {0}", ex.Message);
			}
		}

		private void HandleLog(string data)
		{
			data = data.Replace("\r", "").Replace("\n", "");
			var match = System.Text.RegularExpressions.Regex.Match(data, "<([0-9]+)>([A-Za-z]{3} [ 0-9]{2} [0-9]{2}:[0-9]{2}:[0-9]{2}) ([^ ]+) (.*)");
			if (match != null && match.Success && match.Groups.Count == 5)
			{
				int priority;
				int.TryParse(match.Groups[1].Value, out priority);

				LogData logData = new LogData();
				logData.TimeStamp = GetTimeStamp(match.Groups[2].Value);
				logData.HostName = match.Groups[3].Value;
				logData.Message = match.Groups[4].Value;
				// PRI packs facility * 8 + severity: for <34>, 34 % 8 = 2 gives "E", and 34 / 8 =
				// 4 gives "security".
				logData.Level = GetLevel(priority % 8);
				logData.Source = GetFacilityName(priority / 8);

				this.FindAndExecute(logData);
			}
			else
			{
				this.log.ErrorFormat("Invalid log received : {0}", data);
			}
		}

		private DateTime GetTimeStamp(string dateString)
		{
			DateTime timestamp = DateTime.Now;
			var match = System.Text.RegularExpressions.Regex.Match(dateString, "([A-Za-z]{3}) ([ 0-9]{2}) ([0-9]{2}:[0-9]{2}:[0-9]{2})");
			if (match != null && match.Groups.Count == 4)
			{
				int month = Util.GetMonthFromString(match.Groups[1].Value);
				int day;
				if (month == 0) month = DateTime.Now.Month;
				int.TryParse(match.Groups[2].Value, out day);
				// Parsing only the time gives today's date with that time, and that date supplies
				// the year.
				timestamp = DateTime.Parse(match.Groups[3].Value);
				timestamp = new DateTime(timestamp.Year, month, day, timestamp.Hour, timestamp.Minute, timestamp.Second);
				// Syslog timestamps carry no year, so a December stamp received in January is
				// moved back a year: "Dec 31 23:59:59" arriving on Jan 1 is given last year.
				if (timestamp.Month == 12)
				{
					if (DateTime.Now.Month == 1)
					{
						timestamp = timestamp.AddYears(-1);
					}
				}
			}
			return timestamp;
		}

		private string GetLevel(int severity)
		{
			string level = null;
			switch (severity)
			{
				case 0:
				case 1:
				case 2:
				case 3:
					level = "E";
					break;
				case 4:
					level = "W";
					break;
				case 5:
				case 6:
					level = "I";
					break;
				case 7:
					level = "D";
					break;
				default:
					break;
			}
			return level;
		}

		private string GetFacilityName(int facility)
		{
			string[] facilityName = new string[24]{"kernel","user","mail","system",
				"security","syslogd","line printer","net news","uucp","clock",
				"security","FTP","NTP","audit","alert","clock","local0",
				"local1","local2","local3","local4","local5","local6","local7"};
			if (facility >= 0 && facility < facilityName.Length)
			{
				return facilityName[facility];
			}
			return null;
		}
	}
}
