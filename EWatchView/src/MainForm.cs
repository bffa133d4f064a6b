/*
 * Shows log entries that arrive over the network in an owner-drawn list of at most 1000 rows,
 * highlighting new entries for a set number of seconds and scrolling the selected highlighted
 * message sideways when it is too wide. A Receiver's thread calls AddLogData, which posts AddItem
 * to the UI thread. timer1 runs every 500 ms: it notices a finished receiver and expires
 * highlights. _animTimer moves the selected row's text one pixel per 16 ms tick, and
 * SelectedIndexChanged restarts it. The settings button saves Configuration, rebuilds the fonts
 * and reconnects.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EWatch.Models;

namespace EWatchView
{
	public partial class MainForm : Form
	{
		const int LISTMAX = 1000;
		
		/// <summary>
		/// Entries still drawn in the highlight colour, touched only on the UI thread and cleared
		/// by age in Timer1Tick or by leaving the list.
		/// </summary>
		readonly HashSet<LogData> highlightDataSet = new HashSet<LogData>();
		Font _font;
		Font _fontSmall;
		Receiver receiver;
		Configuration config;
		Timer _animTimer;
		/// <summary>
		/// Horizontal scroll in pixels for the selected row; DisplayLogData may reset it while
		/// painting.
		/// </summary>
		int _animOffset;
		int _animIndex = -1;
		
		public MainForm()
		{
			InitializeComponent();
			this.DoubleBuffered = true;
			config = Configuration.Load();
			SetFonts();
			Connect();
			timer1.Interval = 500;
			timer1.Start();
			
			_animTimer = new Timer();
			_animTimer.Interval = 16;
			_animTimer.Tick += _animTimer_Tick;
		}
		
		void ListBox1DrawItem(object sender, DrawItemEventArgs e)
		{
			if (e.Index >= 0)
			{
				var data = (LogData)listBox1.Items[e.Index];
				var selected = (e.State & DrawItemState.Selected) != 0;
				DisplayLogData(data, e.Graphics, e.Bounds, selected, highlightDataSet.Contains(data));
			}
		}
		
		void DisplayLogData(LogData data, Graphics g, Rectangle rect, bool selected, bool hilight)
		{
			g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			// Selected rows get a light blue background; others are erased to the list colour
			// before text is drawn.
			using (var eraseBrush = new SolidBrush(selected ? Color.FromArgb(210, 230, 255) : listBox1.BackColor))
			{
				g.FillRectangle(eraseBrush, rect);
			}
			var drawRect = rect;
			var deviceRect = rect;
			// The header line starts 4 px inside the row and is one small-font line tall; the
			// message line sits below it, matching the ItemHeight set in SetFonts.
			deviceRect.Y += 4;
			deviceRect.Height = _fontSmall.Height;
			if (selected && hilight)
			{
				var textSize = g.MeasureString(data.Message, _font);
				// Example: text 900 px wide in a 600 px row scrolls while offset goes from 1 up to
				// 400, when its end is 100 px inside the right edge; offset then becomes -100, so
				// about 100 ticks pass unshifted before it scrolls again. Text that fits keeps
				// getting -100 and never moves.
				if (textSize.Width - _animOffset + 100 <= drawRect.Width)
				{
					_animOffset = -100;
				} else {
					if (_animOffset > 0)
					{
						if (_animOffset >= textSize.Width)
						{
							_animOffset = -drawRect.Width;
						}
						drawRect.X -= _animOffset;
						drawRect.Width += _animOffset; 
					}
				}
			}
			drawRect.Y = deviceRect.Bottom;
			drawRect.Height = _font.Height + 4;
			using (var brush = new SolidBrush(hilight ? Color.FromArgb(config.HilightColorInt) : Color.Black))
			{
				g.DrawString(string.Format("{0} [{1}] {2}", data.TimeStamp.Value.ToString("yyyy-MM-dd HH:mm:ss"), data.HostName, GetLevelString(data.Level) ?? string.Empty), _fontSmall, brush, deviceRect);
				g.DrawString(data.Message, _font, brush, drawRect);
				// The scroll extent only grows, to the right edge of the widest message painted so
				// far.
				if (listBox1.HorizontalExtent < drawRect.Right)
				{
					listBox1.HorizontalExtent = drawRect.Right;
				}
			}
		}
		
		/// <summary>
		/// Only the first letter is checked, so "Err" and "E" both give ERROR; empty or unknown
		/// levels give null, which the header shows as nothing.
		/// </summary>
		string GetLevelString(string level)
		{
			if (!string.IsNullOrEmpty(level))
			{
				switch (level[0])
				{
					case 'E':
						return "ERROR";
					case 'W':
						return "WARNING";
					case 'I':
						return "INFORMATION";
				}
			}
			return null;
		}
		
		delegate void AddItemDelegate(LogData data);
		/// <summary>
		/// Called from the receiver thread. BeginInvoke hands the item to the UI thread, which is the
		/// only thread that touches the list and the set, without waiting for it: the UI thread may
		/// be joining the receiver thread in Disconnect.
		/// </summary>
		public void AddLogData(LogData data)
		{
			Action a = () => AddItem(data);
			if (this.InvokeRequired)
			{
				this.BeginInvoke(a);
			} else {
				a();
			}
		}
		
		void AddItem(LogData data)
		{
			// Once 1000 rows are listed, the oldest is dropped before adding and also taken out of
			// the highlight set.
			if(listBox1.Items.Count + 1 > LISTMAX)
			{
				var top = listBox1.Items[0] as LogData;
				listBox1.Items.RemoveAt(0);
				if (top != null && highlightDataSet.Contains(top))
				{
					highlightDataSet.Remove(top);
				}
			}
			highlightDataSet.Add(data);
			listBox1.Items.Add(data);
			listBox1.SelectedItem = data;
			// Scrolls so the newest row is at the bottom: with height 342, ItemHeight 38 and 20
			// rows, 342 / 38 = 9 and TopIndex = 20 - 9 + 1 = 12.
			listBox1.TopIndex = listBox1.Items.Count - listBox1.Height / listBox1.ItemHeight + 1;
		}
		
		void MainFormFormClosed(object sender, FormClosedEventArgs e)
		{
			// Timers stop before Disconnect, which waits for the receiver thread.
			timer1.Stop();
			_animTimer.Stop();
			Disconnect();
		}
		
		void Timer1Tick(object sender, EventArgs e)
		{
			if (receiver != null && receiver.Disconnected)
			{
				Disconnect();
			}
			bool updateFlag = false;
			// Entries whose timestamp is older than now minus HilightSeconds lose their highlight;
			// the list repaints once if any did.
			var border = DateTime.Now.AddSeconds(-config.HilightSeconds);
			foreach (LogData data in listBox1.Items)
			{
				if (highlightDataSet.Contains(data))
				{
					if (data.TimeStamp.Value < border)
					{
						highlightDataSet.Remove(data);
						updateFlag = true;
					}
				}
			}
			if (updateFlag)
			{
				listBox1.Invalidate();
			}
		}
		
		void ToolStripButton1Click(object sender, EventArgs e)
		{
			using (var form = new FormSetting())
			{
				form.SetData(config);
				if (form.ShowDialog() == DialogResult.OK)
				{
					form.GetData(config);
					config.Save();
					SetFonts();
					Reconnect();
				}
			}
		}
		
		void SetFonts()
		{
			// The fonts of the last call are set together, so both are released together.
			if (_font != null)
			{
				_font.Dispose();
				_fontSmall.Dispose();
			}
			// The small font is 80% of the configured size; a row holds both lines plus 4 px
			// padding under each.
			_font = new Font(config.FontName, config.FontSize);
			_fontSmall = new Font(config.FontName, config.FontSize * 0.8f);
			listBox1.ItemHeight =  _fontSmall.Height + 4 + _font.Height + 4;
			// Removing and re-adding every row lays the existing rows out again with the new
			// ItemHeight.
			var a = listBox1.Items.Cast<LogData>().ToList();
			listBox1.Items.Clear();
			listBox1.Items.AddRange(a.ToArray());
		}
		
		void Connect()
		{
			Reconnect();
		}
		
		void Reconnect()
		{
			// The old receiver is shut down and its thread joined before a new one starts.
			Disconnect();
			receiver = new Receiver(config.HostAndPort, this);
			SetTitle();
		}
		
		void Disconnect()
		{
			// The title shows this while Dispose waits for the thread, which can take up to the 2
			// s read timeout.
			SetTitle("Disconnecting...");
			if (receiver != null)
			{
				receiver.Dispose();
				receiver = null;
			}
			SetTitle();
		}
		
		void ToolStripButton2Click(object sender, EventArgs e)
		{
			Disconnect();
		}
		
		void SetTitle(string message = null)
		{
			// With no message, the title shows the configured address when a receiver exists,
			// otherwise "disconnected".
			message = message ?? (receiver != null ? config.HostAndPort : "disconnected");
			Text = string.Format("EWatchView {0}", message);
		}
		
		void ListBox1DoubleClick(object sender, EventArgs e)
		{
			var data = listBox1.SelectedItem as LogData;
			if (data != null)
			{
				// Each double-click opens a separate non-modal detail window.
				var form = new FormDetail();
				form.LogData = data;
				form.Show();
			}
		}
		
		LogData GetLogDataFromList(int index)
		{
			if (index >= 0 && index < listBox1.Items.Count)
			{
				return listBox1.Items[index] as LogData;
			}
			return null;
		}
		
		void InvalidateList(int index)
		{
			if (index >= 0 && index < listBox1.Items.Count)
			{
				var rect = listBox1.GetItemRectangle(index);
				listBox1.Invalidate(rect);
			}
		}
		
		private void _animTimer_Tick(object sender, System.EventArgs e)
		{
			var index = listBox1.SelectedIndex;
			var data = GetLogDataFromList(index);
			if (data != null)
			{
				// One pixel per tick, about 60 pixels a second, applied only while the row is
				// selected and highlighted.
				_animOffset ++;
				InvalidateList(index);
			}
		}
		
		private void ListBox1SelectedIndexChanged(object sender, EventArgs e)
		{
			var index = listBox1.SelectedIndex;
			if (_animIndex != index)
			{
				// The previously animated row is repainted so its text is drawn unshifted again.
				InvalidateList(_animIndex);
				_animTimer.Enabled = false;
				_animOffset = 0;
				_animTimer.Enabled = true;
				_animIndex = index;
			}
		}
	}
}
