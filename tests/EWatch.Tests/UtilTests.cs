using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using EWatch.Utils;
using Xunit;

namespace EWatch.Tests
{
	public class UtilTests
	{
		[Fact]
		public void ActionTypeListingSkipsTypesWithoutNamespaceOrBaseType()
		{
			// corlib holds types in no namespace, and Object and the interfaces of System have no
			// base type
			Assert.Empty(Util.ListTypeInNameSpace(typeof(object).Assembly, "System"));
		}

		[Fact]
		public void MailHeaderFoldsIntoWholeEncodedWords()
		{
			var strict = new UTF8Encoding(false, true);
			// plain text that nearly fills the line, then one- and three-byte characters mixed
			string value = string.Concat(Enumerable.Repeat("あa", 20));
			string[] lines = new EMailStringBuilder().Append("Subject: " + new string('x', 60)).Append(value).ToStrings();
			string decoded = "";
			foreach (string line in lines)
			{
				Assert.True(line.Length <= 76, line);
				string rest = Regex.Replace(line, @"=\?UTF-8\?B\?([A-Za-z0-9+/=]*)\?=", m =>
				{
					decoded += strict.GetString(Convert.FromBase64String(m.Groups[1].Value));
					return "";
				});
				Assert.DoesNotContain("?", rest);
			}
			Assert.Equal(value, decoded);
		}
	}
}
