/*
 * Sends one plain-text message over SMTP through the SmtpHelper base: Send opens or reuses the
 * session, issues the sender, builds header lines, names every recipient and then hands headers
 * and body over as data lines. Server, port, protection and login settings are read by Connect
 * only when no session is open. Header text is encoded and folded by EMailStringBuilder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Text;

namespace EWatch.Utils
{
    public class EMailSender : SmtpHelper
    {
        private const string DefaultUserAgent = "EWatch EMailSender";

        public string Server { get; set; }

        public int Port { get; set; }

        public Protections Protection { get; set; }

        public AuthenticateMethods AuthenticateMethod { get; set; }

        public string UserID { get; set; }

        public string Password { get; set; }

        public string UserAgent { get; set; }

        /// <summary>
        /// When non-empty, Connect opens it through OpenDumpFile on every Send in place of the
        /// connection, handshake and login.
        /// </summary>
        public string DumpFile { private get; set; }

        public EMailSender(string server, int port)
            : this(server, port, Protections.None, AuthenticateMethods.None, null, null, null)
        { }

        public EMailSender(string server, int port, Protections protection, AuthenticateMethods authMethod,
            string userId, string password, string userAgent)
        {
            Server = server;
            Port = port;
            Protection = protection;
            AuthenticateMethod = authMethod;
            UserID = userId;
            Password = password;
            // A null agent falls back to DefaultUserAgent.
            UserAgent = userAgent ?? DefaultUserAgent;
        }

        /// <summary>
        /// fromAddress and body must not be null; a null recipient array is skipped.
        /// </summary>
        public void Send(string subject, string body, MailAddress fromAddress, MailAddress[] toAddresses,
            MailAddress[] ccAddresses, MailAddress[] bccAddresses, bool urgent)
        {
            Connect();

            // SMTP needs MAIL FROM before RCPT TO and RCPT TO before DATA, the order kept here.
            SendMailFrom(fromAddress.Address);

            var toList = new List<string>();
            var headers = new List<string>();

            headers.AddRange(CreateHeader("From", fromAddress));

            if (toAddresses != null)
            {
                toList.AddRange(toAddresses.Select(x => x.Address));
                headers.AddRange(CreateHeader("To", toAddresses));
            }

            if (ccAddresses != null)
            {
                toList.AddRange(ccAddresses.Select(x => x.Address));
                headers.AddRange(CreateHeader("Cc", ccAddresses));
            }

            // Bcc addresses become recipients but get no header, so other recipients do not see
            // them.
            if (bccAddresses != null)
            {
                toList.AddRange(bccAddresses.Select(x => x.Address));
            }

            if (subject != null)
            {
                headers.AddRange(CreateHeader("Subject", subject));
            }

            headers.AddRange(CreateHeader("Content-Type", "text/plain; charset=utf-8; format=flowed"));
            headers.AddRange(CreateHeader("Content-Transfer-Encoding", "8bit"));
            headers.AddRange(CreateHeader("User-Agent", UserAgent));

            if (urgent)
            {
                headers.AddRange(CreateHeader("Priority", "urgent"));
                headers.AddRange(CreateHeader("X-Priority", "1"));
            }

            // The first empty line ends the header block.
            headers.Add(string.Empty);
            headers.Add(string.Empty);

            SendRcptTo(toList.ToArray());

            // Removing CR and then splitting on LF turns CRLF and bare LF alike into lines, e.g.
            // "a\r\nb" gives "a" and "b".
            IEnumerable<string> data = headers.Concat(body.Replace("\r", string.Empty).Split(new char[] {'\n'}));

            // Every line is cut by Util.SplitByLength with 300 before all of them go to SendData.
            SendData(data.SelectMany(x => Util.SplitByLength(x, 300)).ToArray());
        }

        private void Connect()
        {
            if (!string.IsNullOrEmpty(DumpFile))
            {
                OpenDumpFile(DumpFile);
            }
            else if (!Connected)
            {
                // Runs only without an open session, so later Sends reuse it; the flag requests
                // TLS from the start only for SslTls.
                Connect(Server, Port, Protection == Protections.SslTls);
                Receive();
                SendEHlo(null);
                if (Protection == Protections.StartTls)
                {
                    SendStartTls();
                    // After STARTTLS the client must greet again with EHLO, since the extensions
                    // offered before TLS no longer hold.
                    SendEHlo(null);
                }
                // Login comes after STARTTLS, so with StartTls the credentials are sent only over
                // TLS.
                switch (AuthenticateMethod)
                {
                    case AuthenticateMethods.None:
                        break;
                    case AuthenticateMethods.Plain:
                        SendAuthPlain(UserID, UserID, Password);
                        break;
                    case AuthenticateMethods.Login:
                        SendAuthLogin(UserID, Password);
                        break;
                }
            }
        }

        /// <summary>
        /// Continuation lines of a long or encoded value start with a space, as header folding
        /// requires.
        /// </summary>
        private IEnumerable<string> CreateHeader(string name, string value)
        {
            var builder = new EMailStringBuilder();
            return builder.Append(name).Append(": ").Append(value).ToStrings();
        }

        /// <summary>
        /// Commas go after each address but the last, and a display name is appended apart so only
        /// it gets encoded; e.g. [A &lt;a@x&gt;, b@y] gives "To: A &lt;a@x&gt;,b@y".
        /// </summary>
        private IEnumerable<string> CreateHeader(string name, params MailAddress[] addresses)
        {
            var builder = new EMailStringBuilder();
            builder.Append(name).Append(": ");
            int lastIndex = addresses.Length - 1;
            for (int i = 0; i < addresses.Length; i++)
            {
                var address = addresses[i];
                if (!String.IsNullOrEmpty(address.DisplayName))
                {
                    builder.Append(address.DisplayName);
                    builder.Append(String.Format(" <{0}>", address.Address) +
                                   (lastIndex == i ? string.Empty : ","));
                }
                else
                {
                    builder.Append(address.Address + (lastIndex == i ? string.Empty : ","));
                }
            }

            return builder.ToStrings();
        }

        public enum AuthenticateMethods
        {
            /// <summary>認証不要</summary>
            None,

            /// <summary>PLAIN認証</summary>
            Plain,

            /// <summary>LOGIN認証</summary>
            Login
        }

        public enum Protections
        {
            /// <summary>実通信</summary>
            None,

            /// <summary>STARTTLS</summary>
            StartTls,

            /// <summary>SSL/TLS</summary>
            SslTls
        }
    }
}
