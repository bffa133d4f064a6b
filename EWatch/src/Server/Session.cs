using System.IO;
using System.Text;
using EWatch.Models;

namespace EWatch.Server
{
	/// <summary>
	/// One client connection. Entries are written from several watcher threads, so each line is
	/// written whole under a lock.
	/// </summary>
	public class Session
	{
		private Stream stream;

		public bool Receiving { get; set; }

		public Session(Stream stream)
		{
			this.stream = stream;
		}

		public void WriteLine(string line)
		{
			byte[] bytes = Encoding.UTF8.GetBytes(line + "\r\n");
			lock (this)
			{
				this.stream.Write(bytes, 0, bytes.Length);
				this.stream.Flush();
			}
		}

		/// <summary>
		/// Writes the entry as one line {"LogData":{...}}.
		/// </summary>
		public void WriteLogData(LogData data)
		{
			WriteLine("{\"LogData\":" + data.ToString() + "}");
		}
	}
}
