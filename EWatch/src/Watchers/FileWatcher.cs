/*
 * Tails a text file by polling: each Watch call reopens the file, reads the lines appended since
 * the previous call, and passes each line as LogData to the action matching.
 */
using EWatch.Utils;
using EWatch.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using log4net;
using EWatch.Actions;
using EWatch.Models.Configurations;

namespace EWatch.Watchers
{
	public class FileWatcher : BaseWatcher
	{
		private string path;
		private Encoding encoding;
		/// <summary>
		/// -1 marks that no pass has run yet; otherwise the value is the byte offset where the next
		/// read starts.
		/// </summary>
		private long position = -1;
		private bool successRead = true;

		public FileWatcher(string path, Encoding encoding, List<ActionTable> actionTable)
			: base(actionTable)
		{
			this.path = path;
			this.encoding = encoding;
		}

		public override void Watch()
		{
			try
			{
				using (FileStream stream = new FileStream(this.path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				{
					// init
					stream.Seek(0, SeekOrigin.End);
					// The first call only records the current end of file, so content already
					// present is never matched.
					if (this.position < 0)
					{
						this.position = stream.Position;
					}
					else
					{
						// A saved offset past the end means the file shrank, so reading restarts
						// from the beginning.
						if (this.position > stream.Position)
						{
							this.position = 0;
						}
						stream.Seek(this.position, SeekOrigin.Begin);
						using (StreamReader reader = new StreamReader(stream, this.encoding))
						{
							while (!reader.EndOfStream)
							{
								string line = reader.ReadLine();
								LogData data = new LogData();
								data.TimeStamp = DateTime.Now;
								data.HostName = Environment.MachineName;
								data.Source = this.path;
								data.Message = line;
								this.FindAndExecute(data);
							}
							this.position = reader.BaseStream.Position;
						}
					}
				}
				successRead = true;
			}
			catch (Exception ex)
			{
				// Logs only the first of a run of failures, and a later successful pass re-arms
				// the warning.
				if (successRead)
				{
					this.log.WarnFormat("Read error : {0}", ex.Message);
					this.successRead = false;
				}
			}
		}

		public override void Dispose()
		{
		}
	}
}
