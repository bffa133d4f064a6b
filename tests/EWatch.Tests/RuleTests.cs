/*
 * Checks rule selection. The first test calls ActionTable.IsMatch directly with one fixed entry
 * and sets one filter at a time. The second runs a service whose file key has two rules and shows
 * that each line is handled only by the first rule that matches it.
 */
using System;
using System.Threading;
using EWatch.Models;
using EWatch.Models.Configurations;
using Xunit;
using static EWatch.Tests.TestSupport;

namespace EWatch.Tests
{
	public class RuleTests
	{
		static LogData Entry()
		{
			// Every filter test below compares against these field values.
			return new LogData { Level = "E", Source = "app", Code = 42, HostName = "web01", Message = "disk full on /var" };
		}

		[Fact]
		public void EachFilterPassesAFittingEntryAndStopsAnother()
		{
			// A table with no filters set passes any entry.
			Assert.True(new ActionTable().IsMatch(Entry()));

			Assert.True(new ActionTable { LogLevel = "E" }.IsMatch(Entry()));
			Assert.False(new ActionTable { LogLevel = "W" }.IsMatch(Entry()));

			Assert.True(new ActionTable { EventSource = "app" }.IsMatch(Entry()));
			Assert.False(new ActionTable { EventSource = "db" }.IsMatch(Entry()));

			Assert.True(new ActionTable { EventId = 42 }.IsMatch(Entry()));
			Assert.False(new ActionTable { EventId = 43 }.IsMatch(Entry()));

			Assert.True(new ActionTable { HostName = "web01" }.IsMatch(Entry()));
			// HostName is a regex as well as a literal: ^web[0-9]+$ matches web01.
			Assert.True(new ActionTable { HostName = "^web[0-9]+$" }.IsMatch(Entry()));
			Assert.False(new ActionTable { HostName = "^db" }.IsMatch(Entry()));

			Assert.True(new ActionTable { MatchPattern = "disk" }.IsMatch(Entry()));
			Assert.False(new ActionTable { MatchPattern = "^cpu" }.IsMatch(Entry()));

			// IgnorePattern rejects an entry whose message matches it. Here /var occurs in "disk
			// full on /var".
			Assert.False(new ActionTable { IgnorePattern = "/var" }.IsMatch(Entry()));
			Assert.True(new ActionTable { IgnorePattern = "/tmp" }.IsMatch(Entry()));

			// ignore wins over match
			Assert.False(new ActionTable { MatchPattern = "disk", IgnorePattern = "var" }.IsMatch(Entry()));
		}

		[Fact]
		public void FirstMatchingRuleOfAKeyWins()
		{
			string file = NewFile();
			string config = "{ \"File\": { " + Q(file) + ": [ "
				+ "{ \"match\": \"disk\", \"actions\": [ { \"type\": \"nop\" } ] }, "
				+ "{ \"match\": \".\", \"actions\": [ { \"type\": \"forward\", \"Destination\": \"localhost:9\" } ] } ] } }";
			using (var service = new TestService(config))
			{
				Append(file, "disk full");
				Append(file, "cpu hot");
				Assert.True(WaitFor(() => service.Logged().Contains("action:forward success")), service.Logged());
				// The pause lets any further action lines arrive before the log is counted.
				Thread.Sleep(500);
				string[] lines = service.Logged().Split('\n');
				// Assert.Single fails if "disk full" appears on two lines, which would happen if
				// both rules had run.
				Assert.Contains("action:nop", Assert.Single(lines, l => l.Contains("disk full")));
				Assert.Contains("action:forward", Assert.Single(lines, l => l.Contains("cpu hot")));
			}
		}
	}
}
