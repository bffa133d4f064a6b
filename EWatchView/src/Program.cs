/*
 * Starts visual styles and runs MainForm on an STA thread until it closes.
 */
using System;
using System.Windows.Forms;

namespace EWatchView
{
    internal sealed class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new MainForm());
        }
    }
}
