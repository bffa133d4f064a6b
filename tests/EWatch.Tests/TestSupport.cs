using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using EWatch;
using log4net.Appender;
using Xunit;

// Every test that starts EWatch uses its command server's port 31301.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EWatch.Tests
{
	/// <summary>
	/// EWService as the console run starts it, with OnPause/OnContinue reachable and the log kept.
	/// </summary>
	public class TestService : EWService
	{
		public readonly MemoryAppender Log = new MemoryAppender();

		public TestService(string configJson)
		{
			((log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository()).Root.AddAppender(Log);
			ConfigFile = "test-" + Guid.NewGuid().ToString("N") + ".json";
			File.WriteAllText(Path.Combine(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "etc"), ConfigFile), configJson);
			Initialize();
			StartWatch();
			// the watch thread reads each file's end on its first poll
			Thread.Sleep(1500);
		}

		public void Pause() { OnPause(); }

		public void Continue() { OnContinue(); }

		public string Logged()
		{
			return string.Join("\n", Log.GetEvents().Select(e => e.Level + " " + e.RenderedMessage));
		}

		protected override void Dispose(bool disposing)
		{
			StopWatch();
			base.Dispose(disposing);
		}
	}

	public static class TestSupport
	{
		public static string Root
		{
			get
			{
				string dir = AppDomain.CurrentDomain.BaseDirectory;
				while (!File.Exists(Path.Combine(dir, "EWatch.slnx")))
				{
					dir = Path.GetDirectoryName(dir.TrimEnd('/'));
				}
				return dir;
			}
		}

		public static string NewFile()
		{
			string path = Path.Combine(Path.GetTempPath(), "ewatch-" + Guid.NewGuid().ToString("N") + ".log");
			File.WriteAllText(path, "");
			return path;
		}

		public static void Append(string path, string line)
		{
			File.AppendAllText(path, line + "\n");
		}

		/// <summary>
		/// A JSON string literal, for building configs.
		/// </summary>
		public static string Q(string value)
		{
			return Newtonsoft.Json.JsonConvert.ToString(value);
		}

		public static bool WaitFor(Func<bool> condition, int seconds = 10)
		{
			DateTime end = DateTime.Now.AddSeconds(seconds);
			while (!condition())
			{
				if (DateTime.Now > end)
				{
					return false;
				}
				Thread.Sleep(100);
			}
			return true;
		}

		/// <summary>
		/// Runs a program under mono and returns its exit code and what it printed.
		/// </summary>
		public static int Run(string file, string args, out string output)
		{
			var info = new ProcessStartInfo("mono", "\"" + file + "\" " + args);
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			using (Process p = Process.Start(info))
			{
				output = p.StandardOutput.ReadToEnd();
				p.WaitForExit();
				return p.ExitCode;
			}
		}

		public static string CliExe
		{
			get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EWatchCLI.exe"); }
		}

		/// <summary>
		/// Receives one datagram on a local UDP port.
		/// </summary>
		public static string ReceiveUdp(UdpClient udp)
		{
			udp.Client.ReceiveTimeout = 10000;
			var from = new System.Net.IPEndPoint(System.Net.IPAddress.Any, 0);
			return Encoding.UTF8.GetString(udp.Receive(ref from));
		}
	}
}
