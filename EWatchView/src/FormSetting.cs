/*
 * Edits a Configuration through a dialog. SetData copies the values into the host box, the font
 * and colour dialogs and the seconds box. GetData copies them back, so the caller reads it only
 * after OK. The two dialogs keep the current font and colour between clicks, and ShowChoices
 * mirrors them into the value labels.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EWatchView
{
	/// <summary>
	/// Edits the server's host:port, the font and the highlight colour and seconds.
	/// </summary>
	public partial class FormSetting : Form
	{
		public FormSetting()
		{
			InitializeComponent();
		}
		
		public void SetData(Configuration config)
		{
			textBoxHost.Text = config.HostAndPort;
			fontDialog1.Font = new Font(config.FontName, config.FontSize);
			colorDialog1.Color = Color.FromArgb(config.HilightColorInt);
			// The designer limits this box to 0 through 86400, so a stored value outside that
			// range is refused by NumericUpDown.
			numericUpDownSeconds.Value = config.HilightSeconds;
			ShowChoices();
		}
		
		public void GetData(Configuration config)
		{
			config.HostAndPort = textBoxHost.Text;
			config.FontName = fontDialog1.Font.Name;
			config.FontSize = fontDialog1.Font.Size;
			// ToArgb is the inverse of the FromArgb call in SetData, so an unchanged colour saves
			// the same int.
			config.HilightColorInt = colorDialog1.Color.ToArgb();
			config.HilightSeconds = (int)numericUpDownSeconds.Value;
		}
		
		void ShowChoices()
		{
			labelFontValue.Text = string.Format("{0} {1}pt", fontDialog1.Font.Name, fontDialog1.Font.Size);
			labelColorValue.BackColor = colorDialog1.Color;
		}
		
		void ButtonFontClick(object sender, EventArgs e)
		{
			// A cancelled dialog keeps its earlier choice, so the labels need no refresh.
			if (fontDialog1.ShowDialog() == DialogResult.OK)
			{
				ShowChoices();
			}
		}
		
		void ButtonColorClick(object sender, EventArgs e)
		{
			if (colorDialog1.ShowDialog() == DialogResult.OK)
			{
				ShowChoices();
			}
		}
	}
}
