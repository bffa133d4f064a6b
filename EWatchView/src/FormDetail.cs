/*
 * Shows every field of one LogData in read-only boxes. Assigning the LogData property stores the
 * entry and fills all six boxes at once; the getter hands back the stored entry.
 */
using System;
using System.Windows.Forms;
using EWatch.Models;

namespace EWatchView
{
	/// <summary>
	/// Shows every field of one entry, read-only.
	/// </summary>
	public partial class FormDetail : Form
	{
		LogData _logData;
		
		public FormDetail()
		{
			InitializeComponent();
		}
		
		public LogData LogData
		{
			get
			{
				return _logData;
			}
			set
			{
				_logData = value;
				// An entry with no timestamp shows an empty box; otherwise the time is shown to
				// the millisecond, as in 2024-01-31 09:05:07.123.
				textBoxTime.Text = value.TimeStamp.HasValue ? value.TimeStamp.Value.ToString("yyyy-MM-dd HH:mm:ss.fff") : string.Empty;
				textBoxHost.Text = value.HostName;
				textBoxSource.Text = value.Source;
				textBoxLevel.Text = value.Level;
				textBoxCode.Text = value.Code.ToString();
				textBoxMessage.Text = value.Message;
			}
		}
	}
}
