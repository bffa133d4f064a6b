/*
 * Sends a log entry as a syslog-style text line over UDP port 514 to RemoteHost. The line holds a
 * priority taken from the entry's level, a timestamp, the host name and the message. Execute
 * resolves RemoteHost on every call and sends to the first IPv4 address it returns.
 */
using System;
using System.Net.Sockets;
using System.Net;
using EWatch.Models;
using System.Text;
using EWatch.Utils;

namespace EWatch.Actions
{
    public class ActionSyslog : BaseAction
    {
        public const string Name = "syslog";

        public string RemoteHost { get; set; }

        public ActionSyslog() { }

        public override bool Validate()
        {
            if (Util.IsNullOrEmpty(RemoteHost))
            {
                log.Error("RemoteHost is not specified.");
                return false;
            }

            return true;
        }

        public override void Execute(LogData data)
        {
            // With level "Warning", host web1, message "disk full" and no timestamp, this gives
            // "<12> web1 disk full", because the null timestamp formats as empty.
            string format = "<{0}>{1} {2} {3}";

            string str = string.Format(format, GetPriorityNumber(data.Level), GetTimestampString(data.TimeStamp), data.HostName, data.Message);
            
            log.DebugFormat("send message=[{0}]", str);

            byte[] buf = Encoding.UTF8.GetBytes(str);

            IPAddress[] addresses = Dns.GetHostAddresses(RemoteHost);

            if (addresses.Length > 0)
            {
                foreach (IPAddress address in addresses)
                {
                    // IPv6 addresses are skipped, and only the first IPv4 address gets the
                    // datagram.
                    if (address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        using (UdpClient client = new UdpClient())
                        {
                            client.Send(buf, buf.Length, new IPEndPoint(address, 514));
                        }
                        return;
                    }
                }
            }

            throw new Exception("Invalid remote address");
        }

        private int GetPriorityNumber(string level)
        {
            int syslogLevel = 0;     // emerg

            if (!Util.IsNullOrEmpty(level))
            {
                switch (level[0])
                {
                    case 'E':
                        syslogLevel = 3;
                        break;
                    case 'W':
                        syslogLevel = 4;
                        break;
                    case 'I':
                        syslogLevel = 6;
                        break;
                }
            }

            // facility: user
            return 1 * 8 + syslogLevel;
        }

        private string GetTimestampString(DateTime? timestamp)
        {
            if (timestamp.HasValue)
            {
                // Days 1 to 9 are padded with a space, as in "Mar  5".
                return string.Format("{0} {1,2} {2}", Util.GetMonthString(timestamp.Value.Month), timestamp.Value.Day, timestamp.Value.ToString("HH:mm:ss"));
            }

            // A null result leaves the timestamp field empty in the sent line.
            return null;
        }
    }
}
