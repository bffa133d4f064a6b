/*
 * A command-line client that takes a server address option, joins the remaining arguments into one
 * text line and sends it over TCP to the first IPv4 address of the host. Reply lines are printed
 * as they arrive, except lines containing "[error]", which are held back and thrown together once
 * the connection is closed. Main turns the outcome into an exit code: 1 after help, and 9 after
 * printing any exception.
 */
using EWatchCLI.Args;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace EWatchCLI
{
    class Program
    {
	/// <summary>
	/// Defaults used when no -s option is given.
	/// </summary>
	private string host = "127.0.0.1";
	private int port = 31301;

	[Option("s", LongName = "server", HasArg=true, ArgName="hostname[:port]", Description="Specify server host and port number.")]
	public string Host {
		set {
			if(value != null) {
				// "example:8080" gives host "example" and port 8080. A value without a colon
				// changes only the host, and a value with two or more colons keeps the text before
				// the first colon as host and leaves the port as it was.
				string [] hostsplit = value.Split(':');
				host = hostsplit[0];
				if(hostsplit.Length == 2) {
					// A non-numeric port throws, and the parser then leaves the port unchanged.
					port = int.Parse(hostsplit[1]);
				}
			}
		}

		get {
			return host + ":" + port;
		}
	}

        public static void Main( string[] args )
        {
            try {
                // コマンドライン引数の解析処理
                Program program = new Program();
                string[] cmds = Parser.Parse( args, program );

                // ヘルプ表示が行われた場合はnullが返る
                if (cmds == null) {
                    Environment.Exit (1);
                    return;
                }
                
                // サーバへコマンドを送信
                program.Execute(cmds);
            }
            catch (Exception e) {
                Console.WriteLine(e.Message);
                Console.WriteLine(e.StackTrace);
                Environment.Exit (9);
            }
        }

        void Execute(string[] commandLine) {
	    List<String> lineErrors = new List<String>();
            // The arguments are joined with spaces, ended by CRLF and encoded as UTF-8, so the
            // arguments "status all" send "status all\r\n".
            byte [] writebuffer = Encoding.UTF8.GetBytes (string.Join(" ", commandLine) + "\r\n");
            // ソケット宣言
            TcpClient tcpClient = new TcpClient();

            IPAddress [] hostAddresses = Dns.GetHostAddresses( host );

            if (hostAddresses.Length > 0) {
                foreach (IPAddress ipaddress in hostAddresses) {
                    // Only the first IPv4 address is used. A failed Connect throws to Main instead
                    // of trying the next address, and a host with no IPv4 address falls through to
                    // the final exception.
                    if (ipaddress.AddressFamily == AddressFamily.InterNetwork) {
                        // サーバ接続
                        tcpClient.Connect(new IPEndPoint(ipaddress, port));
                        NetworkStream stream = tcpClient.GetStream();

                        // サーバ送信
                        stream.Write(writebuffer, 0, writebuffer.Length);
                        stream.Flush();
                        // Shutting down the send side marks the end of the request while keeping
                        // the receive side open for the reply.
                        tcpClient.Client.Shutdown(SocketShutdown.Send);

                        // サーバから受信
                        if (stream.CanRead)
                        {
                            string line;
                            // Reading stops at the end of the stream or at the first empty reply
                            // line.
                            while (!string.IsNullOrEmpty(line = ReadLine(stream)))
                            {
                                // The match ignores case, so "[ERROR]" is also counted.
                                if (line.ToLower().Contains("[error]"))
                                {
                                    lineErrors.Add(line);
                                }
                                else
                                {
                                    Console.Out.WriteLine(line);
                                }
                            }
                        }

                        tcpClient.Close();

                        if (lineErrors.Count  > 0) {
                            // The error lines are joined by newlines, after all other lines have
                            // already gone to standard output.
                            throw new Exception(string.Join("\n", lineErrors.ToArray()));
                        }
                        return;
                    }
                }
            }

            // 接続先アドレスが無い場合はエラー
            throw new Exception("Invalid destination address");
        }

        string ReadLine (Stream stream) {
            using ( MemoryStream ms = new MemoryStream())
            {
                while(true) { 
                    int target = stream.ReadByte();
                    // Reading one byte at a time takes nothing past the newline from the stream.
                    // At the end of the stream with no bytes read, the method returns an empty
                    // string, which ends the caller's loop.
                    if (  target == -1 || target == '\n') {
                        break;
                    }
                    ms.WriteByte( (byte) (target & 0xFF));
                }
                // All carriage returns are removed, so the bytes "ok\r\n" give "ok".
                return Encoding.UTF8.GetString( ms.ToArray() ).Replace("\r","");
            }
        }
    }
}
