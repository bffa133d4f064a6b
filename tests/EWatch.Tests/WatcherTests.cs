/*
 * Checks each watcher kind through a nop rule: an appended file with a code page, syslog datagrams
 * on UDP 5514, Mono's local event log, and pausing of the file poll. Each test writes input and
 * then searches the service's log for the entry. Absence checks come after a fixed sleep, because
 * the watchers work on their own threads.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;
using static EWatch.Tests.TestSupport;

namespace EWatch.Tests
{
	/// <summary>
	/// Each watcher as WatchThread builds it from the config, seen through its rule's action.
	/// </summary>
	public class WatcherTests
	{
		/// <summary>
		/// A JSON fragment that gives a rule one nop action.
		/// </summary>
		const string Nop = "\"actions\": [ { \"type\": \"nop\" } ]";

		[Fact]
		public void FileKeyWithCodePageDecodesAppendedLines()
		{
			string file = NewFile();
			File.WriteAllText(file, "old line\n");
			// A [932] prefix on the file key names the code page the watcher decodes with. The
			// test appends text in that same encoding.
			using (var service = new TestService("{ \"File\": { " + Q("[932]" + file) + ": [ { " + Nop + " } ] } }"))
			{
				File.AppendAllText(file, "日本語のログ\n", Encoding.GetEncoding(932));
				Assert.True(WaitFor(() => service.Logged().Contains("\"Message\":\"日本語のログ\"")), service.Logged());
				// A line already in the file when the service starts is not reported.
				Assert.DoesNotContain("old line", service.Logged());
			}
		}

		[Fact]
		public void SyslogDatagramBecomesEntryWithLevelAndFacility()
		{
			using (var service = new TestService("{ \"Syslog\": { \"5514\": [ { \"logLevel\": \"E\", \"source\": \"user\", " + Nop + " } ] } }"))
			using (var udp = new UdpClient())
			{
				// <11> is facility 1 (user), severity 3 (error)
				byte[] datagram = Encoding.UTF8.GetBytes("<11>Dec 14 18:30:00 myhost app: disk full");
				udp.Send(datagram, datagram.Length, "127.0.0.1", 5514);
				// <12> is severity 4, a warning, which the rule's logLevel stops
				datagram = Encoding.UTF8.GetBytes("<12>Dec 14 18:30:01 myhost app: disk nearly full");
				udp.Send(datagram, datagram.Length, "127.0.0.1", 5514);

				Assert.True(WaitFor(() => service.Logged().Contains("disk full")), service.Logged());
				string logged = service.Logged();
				// The host comes from the syslog header, and the message is the rest after the
				// host.
				Assert.Contains("\"HostName\":\"myhost\"", logged);
				Assert.Contains("\"Source\":\"user\"", logged);
				Assert.Contains("\"Message\":\"app: disk full\",\"Level\":\"E\"", logged);
				// The pause gives the second datagram time to arrive before its absence is
				// checked.
				Thread.Sleep(500);
				Assert.DoesNotContain("nearly", service.Logged());
			}
		}

		[Fact]
		public void EventLogErrorWithIdReachesRule()
		{
			// Mono's local event log stands in for Windows' one.
			string folder = Path.Combine(Path.GetTempPath(), "ewatch-eventlog-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + folder);
			try
			{
				// CreateEventSource fails for a source that already exists, hence the check.
				if (!EventLog.SourceExists("EWatchTest"))
				{
					EventLog.CreateEventSource("EWatchTest", "Application");
				}
				var service = new TestService("{ \"EventLog\": { \"Application\": [ { \"logLevel\": \"E\", \"eventId\": \"42\", " + Nop + " } ] } }");
				using (service)
				{
					EventLog.WriteEntry("EWatchTest", "disk warning", EventLogEntryType.Warning, 42);
					EventLog.WriteEntry("EWatchTest", "disk broken", EventLogEntryType.Error, 42);
					Assert.True(WaitFor(() => service.Logged().Contains("disk broken")), service.Logged());
					Assert.Contains("\"Source\":\"EWatchTest\",\"Code\":42", service.Logged());
					// Both entries carry id 42, and logLevel E filters out the warning.
					Assert.DoesNotContain("disk warning", service.Logged());
				}
				// a stopped service no longer handles entries
				EventLog.WriteEntry("EWatchTest", "after the stop", EventLogEntryType.Error, 42);
				// The service was disposed at the end of the using block, and the wait shows no
				// late handling.
				Thread.Sleep(2000);
				Assert.DoesNotContain("after the stop", service.Logged());
			}
			finally
			{
				// Clearing the variable keeps the local log out of later tests.
				Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", null);
			}
		}

		[Fact]
		public void PauseHoldsFilePollUntilContinue()
		{
			string file = NewFile();
			using (var service = new TestService("{ \"File\": { " + Q(file) + ": [ { " + Nop + " } ] } }"))
			{
				Assert.True(service.CanPauseAndContinue);
				// The service is paused mid-poll, and the sleep lets the current round finish
				// before the line is appended.
				service.Pause();
				// the poll loop finishes the round it is in
				Thread.Sleep(2000);
				Append(file, "while paused");
				Thread.Sleep(2500);
				Assert.DoesNotContain("while paused", service.Logged());

				service.Continue();
				Assert.True(WaitFor(() => service.Logged().Contains("while paused")), service.Logged());

				// a stop while paused ends the watch thread
				service.Pause();
				Thread.Sleep(2000);
				// The stop runs on its own thread so that a hang shows up as a timed-out Join and
				// not as a stuck test.
				var stop = new Thread(service.StopWatch);
				stop.Start();
				bool stopped = stop.Join(10000);
				// Continue runs before the assert, so a hung stop is released and the service is
				// disposed normally.
				service.Continue();
				Assert.True(stopped, "the stop hangs while paused");
			}
		}
	}
}
