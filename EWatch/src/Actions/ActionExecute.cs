/*
 * Runs a configured command line through cmd for one log entry, after filling the placeholders
 * $timestamp, $hostname, $source, $level, $code and $message from the entry. Validate only checks
 * that CommandLine is non-empty. Execute builds the command, starts it without the shell, blocks
 * until it exits and turns a non-zero exit code into an exception, which BaseAction.ExecuteStart
 * then logs as an action error.
 */
using System;
using System.Linq;
using System.Text;
using System.Diagnostics;
using EWatch.Models;
using EWatch.Utils;

namespace EWatch.Actions
{
    public class ActionExecute : BaseAction
    {
        public const string Name = "execute";

        public string CommandLine { get; set; }

        public ActionExecute() { }

        public override bool Validate()
        {
            if (Util.IsNullOrEmpty(CommandLine))
            {
                return false;
            }

            log.DebugFormat("validate : {0}", CommandLine);

            return true;
        }

        public override void Execute(LogData data)
        {
            // An entry without a timestamp uses the current local time, written with milliseconds,
            // such as 14:03:07.250 for the time part.
            string timestampStr = (data.TimeStamp ?? DateTime.Now).ToString("yyyy-MM-dd HH:mm:ss.fff");

            // Field values pass through Sanitize; $code is a number and $timestamp is formatted
            // above, so neither is sanitized. A null field removes its placeholder, as
            // String.Replace does with a null replacement.
            string cmd = CommandLine.Replace("$timestamp", timestampStr)
                            .Replace("$hostname", Sanitize(data.HostName))
                            .Replace("$source", Sanitize(data.Source))
                            .Replace("$level", Sanitize(data.Level))
                            .Replace("$code", data.Code.ToString())
                            .Replace("$message", Sanitize(data.Message));

            ProcessStartInfo psInfo = new ProcessStartInfo();
            psInfo.UseShellExecute = false;
            psInfo.FileName = "cmd";
            // The whole command goes inside one pair of quotes after /c.
            psInfo.Arguments = string.Format("/c \"{0}\"", cmd);

            log.DebugFormat("Run : {0}", cmd);

            using (Process p = Process.Start(psInfo))
            {
                p.WaitForExit();
                // Any non-zero code counts as failure, so exit code 1 raises "exitcode=1".
                if (p.ExitCode != 0)
                {
                    throw new Exception(string.Format("exitcode={0}", p.ExitCode));
                }
            }
        }

        /// <summary>
        /// Removes characters that the command shell would interpret.
        /// </summary>
        private static string Sanitize(string value)
        {
            if (value == null)
            {
                return null;
            }

            StringBuilder buf = new StringBuilder(value.Length);
            foreach (char ch in value)
            {
                // Characters in this set are dropped, not escaped, so "a&b" becomes "ab".
                if ("&|<>^%\"()\r\n".IndexOf(ch) < 0)
                {
                    buf.Append(ch);
                }
            }

            return buf.ToString();
        }
    }
}
