/*
 * Drives EWatchView's MainForm against a live service. The nested View class runs the form on its
 * own STA thread with a message loop. Ui marshals each read or action onto that thread with
 * Invoke. Field reads private fields of a form by reflection, and Opened polls
 * Application.OpenForms for dialogs. Anything that opens a modal dialog or may block is posted
 * with BeginInvoke instead, so the test thread stays free to watch and close it.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using EWatch.Models;
using EWatchView;
using Xunit;
using static EWatch.Tests.TestSupport;

namespace EWatch.Tests
{
	/// <summary>
	/// EWatchView's MainForm on its own UI thread, connected to a running EWatch. Needs a display
	/// (xvfb-run).
	/// </summary>
	public class ViewTests
	{
		class View : IDisposable
		{
			public MainForm Form;
			Thread thread;

			/// <summary>
			/// The form is created, shown and run on the new thread. The event is set only after
			/// Form is assigned, so the constructor never returns with a null Form.
			/// </summary>
			public View()
			{
				var ready = new ManualResetEvent(false);
				thread = new Thread(() =>
				{
					Form = new MainForm();
					Form.Show();
					ready.Set();
					Application.Run(Form);
				});
				thread.SetApartmentState(ApartmentState.STA);
				thread.Start();
				Assert.True(ready.WaitOne(20000), "the window did not open");
			}

			public T Ui<T>(Func<T> func)
			{
				// Invoke blocks until the UI thread has run func, so callers see a settled value.
				return (T)Form.Invoke(func);
			}

			public static T Field<T>(object owner, string name)
			{
				// Only fields declared on the object's own runtime type are found, as instance
				// non-public fields.
				return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
			}

			public ListBox List
			{
				// Only the ListBox reference is read here; its items are read through Ui.
				get { return Field<ListBox>(Form, "listBox1"); }
			}

			public string Title
			{
				get { return Ui(() => Form.Text); }
			}

			/// <summary>
			/// Waits for a window of the type that the form opened and returns it.
			/// </summary>
			public T Opened<T>() where T : Form
			{
				T opened = null;
				// Each poll reads OpenForms on the UI thread, where dialogs are added.
				Assert.True(WaitFor(() => (opened = Ui(() => Application.OpenForms.OfType<T>().FirstOrDefault())) != null));
				return opened;
			}

			public void Dispose()
			{
				// Closing the main form ends Application.Run, which lets the thread exit. The join
				// then confirms it within 15 seconds.
				Form.BeginInvoke(new Action(Form.Close));
				Assert.True(thread.Join(15000), "the window did not close");
			}
		}

		static string Config(string file)
		{
			return "{ \"File\": { " + Q(file) + ": [ { \"actions\": [ { \"type\": \"nop\" } ] } ] } }";
		}

		[Fact]
		public void EntriesAppearHighlightedThenTurnBlack()
		{
			string file = NewFile();
			using (new TestService(Config(file)))
			using (var view = new View())
			{
				Assert.Equal("EWatchView localhost:31301", view.Title);
				// Shortening the highlight period on the form's private config keeps the test
				// short.
				View.Field<EWatchView.Configuration>(view.Form, "config").HilightSeconds = 2;
				// The half second lets the form connect before the line is written.
				Thread.Sleep(500);
				Append(file, "shown in the list");

				LogData data = null;
				Assert.True(WaitFor(() => (data = view.Ui(() => view.List.Items.Cast<LogData>().LastOrDefault())) != null));
				Assert.Equal("shown in the list", data.Message);
				Assert.Equal(Environment.MachineName, data.HostName);
				// The set is changed on the UI thread, so every Contains check goes through Ui.
				var highlighted = View.Field<System.Collections.Generic.HashSet<LogData>>(view.Form, "highlightDataSet");
				Assert.True(view.Ui(() => highlighted.Contains(data)));
				// The entry must drop out of the set after the shortened period.
				Assert.True(WaitFor(() => !view.Ui(() => highlighted.Contains(data)), 5));
			}
		}

		[Fact]
		public void SettingsOkSavesAndReconnectsCancelChangesNothing()
		{
			string saved = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "etc/EWatchView.config.json");
			using (new TestService("{}"))
			using (var view = new View())
			{
				try
				{
					// Cancel runs first, so the absence of a saved file proves that Cancel saved
					// nothing before OK saves.
					foreach (string button in new[] { "buttonCancel", "buttonOK" })
					{
						// The button opens a modal dialog. Invoke would block until that dialog
						// closed, so the click is posted with BeginInvoke.
						view.Form.BeginInvoke(new Action(View.Field<ToolStripButton>(view.Form, "toolStripButton1").PerformClick));
						var setting = view.Opened<FormSetting>();
						// the same server under another name: a port where nothing listens would show an error box
						view.Ui(() => View.Field<TextBox>(setting, "textBoxHost").Text = "127.0.0.1:31301");
						view.Ui(() => { View.Field<Button>(setting, button).PerformClick(); return 0; });
						Assert.True(WaitFor(() => view.Ui(() => Application.OpenForms.OfType<FormSetting>().Count()) == 0));
						if (button == "buttonCancel")
						{
							Assert.Equal("EWatchView localhost:31301", view.Title);
							Assert.False(File.Exists(saved));
						}
					}
					// After OK, the form reconnects to the new host, shows it in the title and
					// saves it to the config file.
					Assert.True(WaitFor(() => view.Title == "EWatchView 127.0.0.1:31301"));
					Assert.Contains("\"HostAndPort\": \"127.0.0.1:31301\"", File.ReadAllText(saved));
				}
				finally
				{
					// Deleting the saved file leaves later view tests with the default server.
					File.Delete(saved);
				}
			}
		}

		[Fact]
		public void DisconnectButtonEndsConnection()
		{
			string file = NewFile();
			using (new TestService(Config(file)))
			using (var view = new View())
			{
				Thread.Sleep(500);
				// clicked while entries are still arriving
				File.AppendAllText(file, string.Concat(Enumerable.Range(0, 500).Select(i => "entry " + i + "\n")));
				Assert.True(WaitFor(() => view.Ui(() => view.List.Items.Count) > 0));
				var clicked = new ManualResetEvent(false);
				// The event is set only after PerformClick returns, so a disconnect that blocks
				// the UI thread makes the wait time out.
				view.Form.BeginInvoke(new Action(() => { View.Field<ToolStripButton>(view.Form, "toolStripButton2").PerformClick(); clicked.Set(); }));
				Assert.True(clicked.WaitOne(15000), "the window hangs on disconnect");
				Assert.Equal("EWatchView disconnected", view.Title);
			}
		}

		[Fact]
		public void DoubleClickOpensDetail()
		{
			string file = NewFile();
			using (new TestService(Config(file)))
			using (var view = new View())
			{
				Thread.Sleep(500);
				Append(file, "look at me");
				// The test waits for an item and for a selection, since the double click acts on
				// the selected entry.
				Assert.True(WaitFor(() => view.Ui(() => view.List.Items.Count) > 0 && view.Ui(() => view.List.SelectedItem) != null));
				// OnDoubleClick is protected, so it is called by reflection on the UI thread to
				// raise the list's DoubleClick.
				view.Form.BeginInvoke(new Action(() => typeof(Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(view.List, new object[] { EventArgs.Empty })));
				var detail = view.Opened<FormDetail>();
				Assert.Equal("look at me", view.Ui(() => View.Field<TextBox>(detail, "textBoxMessage").Text));
				Assert.Equal(Environment.MachineName, view.Ui(() => View.Field<TextBox>(detail, "textBoxHost").Text));
				// For a file watcher, an entry's Source is the watched file's path.
				Assert.Equal(file, view.Ui(() => View.Field<TextBox>(detail, "textBoxSource").Text));
				Assert.True(view.Ui(() => View.Field<TextBox>(detail, "textBoxTime").ReadOnly));
				view.Ui(() => { detail.Close(); return 0; });
			}
		}
	}
}
