/*
 * Exercises the command server on port 31301 and the CLI. MatchedEntryReachesReceiveAndGet talks
 * the line protocol directly over TCP: "receive" streams matched entries, and "close" ends the
 * session. The CLI's get then lists the same retained entries. The other tests check the CLI's
 * exit codes: 1 for help, and 9 for an unknown option or a server error.
 */
using System.IO;
using System.Threading;
using System.Net.Sockets;
using System.Text;
using EWatch.Utils;
using Xunit;
using static EWatch.Tests.TestSupport;

namespace EWatch.Tests
{
	/// <summary>
	/// The command server on port 31301, as EWService starts it, and EWatchCLI through its own exe.
	/// </summary>
	public class ServerTests
	{
		static string Config(string file)
		{
			return "{ \"File\": { " + Q(file) + ": [ { \"match\": \"ERROR\", \"actions\": [ { \"type\": \"nop\" } ] } ] } }";
		}

		static void Send(Stream stream, string line)
		{
			// Commands are UTF-8 lines ended by CRLF.
			byte[] bytes = Encoding.UTF8.GetBytes(line + "\r\n");
			stream.Write(bytes, 0, bytes.Length);
		}

		[Fact]
		public void MatchedEntryReachesReceiveAndGet()
		{
			string file = NewFile();
			using (new TestService(Config(file)))
			using (var client = new TcpClient("127.0.0.1", 31301))
			{
				var stream = client.GetStream();
				Send(stream, "receive");
				// The delay lets the server register the receive before the lines are appended.
				Thread.Sleep(300);
				Append(file, "ok line");
				Append(file, "an ERROR for receive");

				// The timeout bounds the blocking read if no entry arrives.
				client.ReceiveTimeout = 10000;
				string line = StreamUtil.ReadLine(stream);
				Assert.StartsWith("{\"LogData\":{", line);
				Assert.Contains("\"Message\":\"an ERROR for receive\"", line);

				// close ends the connection
				Send(stream, "close");
				// ReadLine returning null means the server closed the stream.
				Assert.Null(StreamUtil.ReadLine(stream));

				string output;
				Assert.Equal(0, Run(CliExe, "-s localhost:31301 get", out output));
				Assert.Contains("{\"LogData\":{", output);
				Assert.Contains("an ERROR for receive", output);
				// Only the line containing ERROR matches the rule, so "ok line" is never retained.
				Assert.DoesNotContain("ok line", output);
			}
		}

		[Fact]
		public void UnknownCommandGetsErrorAndCliExitsNine()
		{
			using (new TestService("{}"))
			{
				string output;
				// -s is given no port here, and the test expects the CLI to reach the service on
				// 31301 anyway. The server answers the unknown command with [error] and echoes it.
				Assert.Equal(9, Run(CliExe, "-s localhost foo bar", out output));
				Assert.Contains("[error]", output);
				Assert.Contains("foo bar", output);
			}
		}

		[Fact]
		public void CliHelpAndUnknownOption()
		{
			string output;
			Assert.Equal(1, Run(CliExe, "-h", out output));
			Assert.Contains("-s,--server hostname[:port]", output);

			Assert.Equal(9, Run(CliExe, "-x get", out output));
			Assert.Contains("unknown option : -x", output);
		}
	}
}
