/*
 * Sends a log entry as one UDP datagram of UTF-8 JSON text to a "host:port" destination. The
 * Destination setter fills the host and port fields, and Validate rejects an empty host or port 0.
 * Execute resolves the host on every call and sends to the first IPv4 address it finds.
 */
using System;
using System.Net.Sockets;
using System.Net;
using EWatch.Models;
using System.Text;
using EWatch.Utils;

namespace EWatch.Actions
{
    public class ActionForward : BaseAction
    {
        public const string Name = "forward";

        public string Destination 
        {
            get
            {
                return string.Format("{0}:{1}", _destinationHost, _destinationPort);
            }
            // "host" alone gets port 31300. A port that fails to parse leaves the port at 0, since
            // TryParse writes 0 on failure, and Validate refuses it.
            set 
            {
                // Only the first two colon-separated parts are read, so "logs:5000" gives host
                // "logs" and port 5000.
                string[] values = value.Split(':');

                _destinationHost = values[0];
                _destinationPort = 31300;
                if (values.Length >= 2)
                {
                    Int32.TryParse(values[1], out _destinationPort);
                }
            }
        }
        private string _destinationHost;
        private int _destinationPort;

        public ActionForward() { }

        public override bool Validate()
        {
            if (Util.IsNullOrEmpty(this._destinationHost) || this._destinationPort == 0)
            {
                return false;
            }

            return true;
        }

        public override void Execute(LogData param)
        {
            // The payload is LogData.ToString, which is the entry's serialized form.
            byte[] buf = Encoding.UTF8.GetBytes(param.ToString());

            IPAddress[] addresses = Dns.GetHostAddresses(_destinationHost);

            if (addresses.Length > 0)
            {
                // IPv6 addresses are skipped. The datagram goes only to the first IPv4 address,
                // and the method then returns.
                foreach (IPAddress address in addresses)
                {
                    if (address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        using (UdpClient client = new UdpClient())
                        {
                            client.Send(buf, buf.Length, new IPEndPoint(address, _destinationPort));
                        }
                        return;
                    }
                }
            }

            // Reached when the lookup returns no IPv4 address.
            throw new Exception("Invalid destination address");
        }
    }
}
