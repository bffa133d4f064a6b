/*
 * Runs each action type end to end. Every test writes a JSON config, starts a TestService with it
 * and appends lines to a watched file. It then checks what the action produced: a file written by
 * a command, a UDP datagram, a syslog line caught by the service itself, a report sent to a local
 * tracker stub, or warnings from config validation. Rules are built with Config and Rule. Each
 * matches on the start of a line, so one file can steer different lines to different actions.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using EWatch.Actions;
using EWatch.Models;
using Xunit;
using static EWatch.Tests.TestSupport;

namespace EWatch.Tests
{
	/// <summary>
	/// Each action type as Configuration builds it from the JSON, run on an entry that a file
	/// watcher matched.
	/// </summary>
	public class ActionTests
	{
		/// <summary>
		/// Wraps rules, already joined with commas, as the rule list of a single File key.
		/// </summary>
		static string Config(string file, string rules)
		{
			return "{ \"File\": { " + Q(file) + ": [ " + rules + " ] } }";
		}

		/// <summary>
		/// Builds one rule: a regex on the message and a list holding exactly the given action
		/// JSON.
		/// </summary>
		static string Rule(string match, string action)
		{
			return "{ \"match\": " + Q(match) + ", \"actions\": [ " + action + " ] }";
		}

		[Fact]
		public void ExecuteRunsSubstitutedCommandAndReportsExitCode()
		{
			// stubs/cmd stands in for Windows' command interpreter
			Environment.SetEnvironmentVariable("PATH", Path.Combine(Root, "stubs") + ":" + Environment.GetEnvironmentVariable("PATH"));
			// A fresh file per test keeps lines from one test out of another's rules.
			string file = NewFile();
			string output = file + ".out";
			string config = Config(file,
				Rule("^run", "{ \"type\": \"execute\", \"CommandLine\": " + Q("echo [$message] from $hostname >> " + output) + " }") + ", "
				+ Rule("^fail", "{ \"type\": \"execute\", \"CommandLine\": \"exit 4\" }"));
			using (var service = new TestService(config))
			{
				// The shell operators in this line are absent from the expected output below: "run
				// a & b | (c) > d" becomes "run a b c d". So the substituted $message neither
				// splits nor redirects the command.
				Append(file, "run a & b | (c) > d");
				Append(file, "fail now");
				// Waiting for non-empty content rather than for the file alone avoids reading
				// while the echo is still writing.
				Assert.True(WaitFor(() => File.Exists(output) && File.ReadAllText(output).Length > 0), service.Logged());
				Assert.Equal("[run a b c d] from " + Environment.MachineName + "\n", File.ReadAllText(output));
				// The second rule's command exits with 4, and the service is expected to log that
				// code as an ERROR.
				Assert.True(WaitFor(() => service.Logged().Contains("ERROR action:execute exitcode=4 log=")), service.Logged());
			}
		}

		[Fact]
		public void ForwardSendsEntryAsJsonDatagram()
		{
			// Binding to port 0 lets the system pick a free port, which is read back and put into
			// the Destination.
			using (var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
			{
				string file = NewFile();
				int port = ((IPEndPoint)udp.Client.LocalEndPoint).Port;
				using (new TestService(Config(file, Rule(".", "{ \"type\": \"forward\", \"Destination\": \"localhost:" + port + "\" }"))))
				{
					Append(file, "forward me");
					string datagram = ReceiveUdp(udp);
					// The datagram is the entry serialised as JSON, with HostName as its first
					// property.
					Assert.StartsWith("{\"HostName\":", datagram);
					Assert.Contains("\"Message\":\"forward me\"", datagram);
				}
			}
		}

		[Fact]
		public void SyslogSendsLineToRemoteHostPort514()
		{
			// EWatch's own Syslog key 514 receives what the action sends.
			string file = NewFile();
			// The syslog action sends to localhost, and the same service's Syslog key 514 logs
			// what arrives there through a nop rule.
			string config = "{ \"File\": { " + Q(file) + ": [ " + Rule(".", "{ \"type\": \"syslog\", \"RemoteHost\": \"localhost\" }") + " ] }, "
				+ "\"Syslog\": { \"514\": [ { \"actions\": [ { \"type\": \"nop\" } ] } ] } }";
			using (var service = new TestService(config))
			{
				Append(file, "relayed line");
				Assert.True(WaitFor(() => service.Logged().Contains("\"Source\":\"user\"")), service.Logged());
				Assert.Contains("action:syslog success", service.Logged());
				// The relayed line comes back with Level E and Source user, so the sent priority
				// carries error severity and the user facility.
				Assert.Contains("\"Message\":\"relayed line\",\"Level\":\"E\"", service.Logged());
			}
		}

		[Fact]
		public void MantisFilesReportAndFailsOnUnknownProjectOrPassword()
		{
			// The stub tracker knows projects Alpha and Beta only, and the password holds &, +, =
			// and %. These characters have meaning in URL encoding and must survive the trip.
			var info = new ProcessStartInfo("python3", "\"" + Path.Combine(Root, "stubs/mantis.py") + "\" --port 18989 --user ew --password \"s&cret+1=%\" --project 1=Alpha --project 2=Beta");
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			info.RedirectStandardError = true;
			using (Process tracker = Process.Start(info))
			{
				try
				{
					var reports = new System.Collections.Concurrent.ConcurrentQueue<string>();
					tracker.OutputDataReceived += (s, e) => { if (e.Data != null) reports.Enqueue(e.Data); };
					// Standard error is read and dropped, so a full error pipe cannot stall the
					// stub.
					tracker.ErrorDataReceived += (s, e) => { };
					tracker.BeginOutputReadLine();
					tracker.BeginErrorReadLine();
					// The second gives the stub time to start listening before the first report.
					Thread.Sleep(1000);
					string file = NewFile();
					string mantis = "{ \"type\": \"mantis\", \"BaseUrl\": \"http://localhost:18989/\", \"UserID\": \"ew\", ";
					string config = Config(file,
						Rule("^report", mantis + "\"Password\": \"s&cret+1=%\", \"Project\": \"Beta\" }") + ", "
						+ Rule("^unknown", mantis + "\"Password\": \"s&cret+1=%\", \"Project\": \"Gamma\" }") + ", "
						+ Rule("^wrong", mantis + "\"Password\": \"guess\", \"Project\": \"Beta\" }"));
					using (var service = new TestService(config))
					{
						Append(file, "report disk full");
						string report = null;
						// The lambda assigns report through TryPeek, so the first report line is
						// available once the wait succeeds.
						Assert.True(WaitFor(() => reports.TryPeek(out report)), service.Logged());
						Assert.Contains("\"project\": \"Beta\", \"summary\": \"report disk full\"", report);
						// The report body holds the source, a tab, the file path, CRLF and the
						// message, shown here JSON-escaped.
						Assert.Contains("source:\\t" + file + "\\r\\nreport disk full", report);

						// an entry without a timestamp is reported too
						new ActionMantis { BaseUrl = "http://localhost:18989/", UserID = "ew", Password = "s&cret+1=%", Project = "Beta" }.Execute(new LogData { Message = "no time" });
						Assert.True(WaitFor(() => reports.ToArray().Any(r => r.Contains("\"summary\": \"no time\""))));

						Append(file, "unknown project");
						Append(file, "wrong password");
						// Gamma is not one of the stub's projects, and the wrong password is
						// answered with HTTP 403. Each failure is logged while the service keeps
						// running.
						Assert.True(WaitFor(() => service.Logged().Contains("Cannot get project ID of Gamma.")), service.Logged());
						Assert.True(WaitFor(() => service.Logged().Contains("ERROR action:mantis The remote server returned an error: (403)")), service.Logged());
					}
				}
				finally
				{
					// Kill runs even when an assertion fails, so the stub's port is freed for
					// later runs.
					tracker.Kill();
				}
			}
		}

		[Fact]
		public void InvalidActionsAreDroppedAndTheRuleStays()
		{
			string file = NewFile();
			string config = Config(file, Rule(".", "{ \"type\": \"bogus\" }, { \"type\": \"mantis\", \"Project\": \"Beta\" }, { \"type\": \"nop\" }"));
			using (var service = new TestService(config))
			{
				// The bogus type and the mantis action with only a Project are dropped with
				// warnings. The nop action in the same rule still runs on later lines.
				Assert.Contains("WARN Invalid action type : bogus", service.Logged());
				Assert.Contains("WARN Validation failed : type=mantis", service.Logged());
				Append(file, "still handled");
				Assert.True(WaitFor(() => service.Logged().Contains("action:nop success")), service.Logged());
			}
		}
	}
}
