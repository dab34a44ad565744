// Helpers for the add-in's tests: a mailbox in a temp folder, the host's way of starting the
// add-in (as stubs/OutlookHost/Host.cs joins it) and the answering of modal dialogs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Extensibility;
using iMailLight.COM;
using iMailLight.ExtMAPI;
using iMailLight.Forms;
using iMailLight.Model;
using iText;
using Xunit;
using Office = Microsoft.Office.Interop.Office;
using Outlook = Microsoft.Office.Interop.Outlook;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace iMailLight.Tests
{
	/// <summary>
	/// The host's side: one main window, registered as Outlook's, on its own thread, where all
	/// the add-in's work runs; settings, model and templates are kept below a temp folder.
	/// </summary>
	public static class Ui
	{
		[DllImport("user32.dll")] private static extern void RegisterWindow(string className, int hwnd);

		public static readonly string Root = Path.Combine(Path.GetTempPath(), "iMailLightTests-" + Guid.NewGuid().ToString("N"));
		private static Form host;

		/// <summary>
		/// Under Mono XDG_CONFIG_HOME holds the application data (settings, model, list of sorted
		/// mails) and the isolated storage (reply templates); the working folder takes the
		/// templates folder the options dialog makes.
		/// </summary>
		static Ui()
		{
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "home"));
			Directory.CreateDirectory(Root);
			Environment.CurrentDirectory = Root;
			EventHandler clean = delegate { if (Directory.Exists(Root)) Directory.Delete(Root, true); };
			AppDomain.CurrentDomain.DomainUnload += clean;
			AppDomain.CurrentDomain.ProcessExit += clean;
		}

		/// <summary>The main window, shown and registered on its own thread at first use.</summary>
		private static Form Window()
		{
			if (host == null)
			{
				Form form = null;
				ManualResetEvent shown = new ManualResetEvent(false);
				Thread thread = new Thread(delegate()
				{
					form = new Form();
					form.Shown += delegate { RegisterWindow("rctrl_renwnd32", (int)form.Handle); shown.Set(); };
					Application.Run(form);
				});
				thread.IsBackground = true;
				thread.Start();
				Assert.True(shown.WaitOne(30000), "no main window");
				host = form;
			}
			return host;
		}

		/// <summary>
		/// Runs action on the window's thread. A timer answers the dialogs it opens from inside
		/// their modal loops: each tick hands the dialog on top to the next answer, which returns
		/// true once it has acted. An ErrorForm, a dialog no answer expects, an answer whose dialog
		/// does not come or a run past the bound fails the test. Gives the types of forms seen.
		/// </summary>
		public static List<string> Run(Action action, params Func<Form, bool>[] answers)
		{
			List<string> seen = new List<string>();
			ArrayList acted = new ArrayList(), faults = new ArrayList();
			int next = 0;
			Exception error = null;
			DateTime end = DateTime.Now.AddSeconds(30);
			Form window = Window();
			// as a click in the host's own loop: the thread's culture (set at startup) holds
			AsyncFlowControl flow = ExecutionContext.SuppressFlow();
			IAsyncResult run = window.BeginInvoke((MethodInvoker)delegate
			{
				System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
				timer.Interval = 20;
				timer.Tick += delegate
				{
					Form top = Top(seen);
					if (top == null)
						return;
					// a dialog already answered may still be on top while it closes
					if (top is ErrorForm || (next == answers.Length && !acted.Contains(top)) || DateTime.Now > end)
					{
						faults.Add(top.GetType().Name + ": " + Texts(top));
						Button cancel = Find(top, "cancel") as Button; // the wizard closes only so
						if (cancel != null)
							cancel.PerformClick();
						top.Close();
					}
					else if (next < answers.Length && answers[next](top))
					{
						acted.Add(top);
						next++;
					}
				};
				timer.Start();
				try
				{
					action();
				}
				catch (Exception e)
				{
					error = e;
				}
				timer.Dispose();
				Top(seen);
				foreach (Form f in new ArrayList(Application.OpenForms))
					if (f is TrainingForm)
						f.Close();
			});
			flow.Undo();
			Assert.True(run.AsyncWaitHandle.WaitOne(60000), "the add-in did not return");
			if (error != null)
				throw new Exception("the add-in threw", error);
			Assert.Empty(faults);
			Assert.Equal(answers.Length, next);
			return seen;
		}

		/// <summary>The form opened last besides the main window and progress windows.</summary>
		private static Form Top(List<string> seen)
		{
			Form top = null;
			foreach (Form f in Application.OpenForms)
			{
				if (!seen.Contains(f.GetType().Name))
					seen.Add(f.GetType().Name);
				if (f != host && !(f is TrainingForm))
					top = f;
			}
			return top;
		}

		/// <summary>
		/// An answer: on the dialog of that type (by name) that shows a control of that name (or
		/// any), act is posted, so that dialogs it opens run outside the tick.
		/// </summary>
		public static Func<Form, bool> On(string type, string shown, Action<Form> act)
		{
			return delegate(Form f)
			{
				if (f.GetType().Name != type || (shown != null && Find(f, shown) == null))
					return false;
				f.BeginInvoke((MethodInvoker)delegate { act(f); });
				return true;
			};
		}

		/// <summary>Clicks the buttons of those names in turn.</summary>
		public static Func<Form, bool> Click(string type, string shown, params string[] buttons)
		{
			return On(type, shown, delegate(Form f)
			{
				foreach (string b in buttons)
					((Button)Find(f, b)).PerformClick();
			});
		}

		public static Control Find(Control c, string name)
		{
			if (c.Name == name)
				return c;
			foreach (Control child in c.Controls)
			{
				Control found = Find(child, name);
				if (found != null)
					return found;
			}
			return null;
		}

		public static string Texts(Control c)
		{
			string text = c.Text;
			foreach (Control child in c.Controls)
				text += " | " + Texts(child);
			return text;
		}

		/// <summary>A private field's value (the add-in's manager, a message box's text).</summary>
		public static object Field(object o, string name)
		{
			return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
		}
	}

	/// <summary>
	/// The test mailbox (Inbox, Work, Private, News) and the host started on it; the add-in's
	/// singletons are reset as a new process would have them.
	/// </summary>
	public class Host
	{
		public static readonly string Mailbox = Path.Combine(Ui.Root, "mbox");
		public static readonly string Store = Path.Combine(Ui.Root, "home", "iMailLight");
		private static readonly string TrainedCopy = Path.Combine(Ui.Root, "trained");
		private static readonly string[] Folders = { "Inbox", "Work", "Private", "News" };
		private static readonly string[] Words = {
			"newsletter offer discount shop sale coupon voucher price",
			"meeting project budget report deadline client invoice contract",
			"holiday family birthday dinner garden weekend party beach",
			"election weather football market storm league vote parliament" };
		private static readonly int[] Counts = { 6, 20, 20, 5 };

		public Outlook.MailStore MailStore;
		public Outlook.Application Application;
		public Outlook.ExplorerClass Explorer;
		public Connect AddIn;
		private Array custom = new object[0];

		/// <summary>A new mailbox with no settings; its mails carry their folder's words.</summary>
		public static void NewMailbox()
		{
			foreach (string dir in new string[] { Mailbox, Path.Combine(Ui.Root, "home") })
				if (Directory.Exists(dir))
					Directory.Delete(dir, true);
			for (int f = 0; f < Folders.Length; f++)
			{
				Directory.CreateDirectory(Path.Combine(Mailbox, Folders[f]));
				for (int i = 0; i < Counts[f]; i++)
					Mail(Path.Combine(Mailbox, Folders[f], Folders[f].ToLower() + i + ".txt"), f, i);
			}
		}

		/// <summary>A mail of that folder's words (the i-th of its kind) written to path.</summary>
		public static string Mail(string path, int folder, int i)
		{
			string[] words = Words[folder].Split(' ');
			string body = "";
			for (int w = 0; w < 5; w++)
				body += words[(i + w) % words.Length] + " ";
			File.WriteAllText(path, "Subject: " + words[i % words.Length] + "\n\n" + body + "\n");
			return path;
		}

		/// <summary>
		/// A new mailbox with the settings and model the setup wizard leaves (trained once, then
		/// copied).
		/// </summary>
		public static void Trained()
		{
			NewMailbox();
			if (!Directory.Exists(TrainedCopy))
			{
				new Host(Wizard()).Quit();
				Directory.Move(Store, TrainedCopy);
			}
			Directory.CreateDirectory(Store);
			foreach (string file in Directory.GetFiles(TrainedCopy))
				File.Copy(file, Path.Combine(Store, Path.GetFileName(file)));
		}

		/// <summary>
		/// The setup wizard's answers: Work and Private besides the Inbox, then training. Clicks that
		/// depend on each other go in one answer, as a dialog's end lets posted clicks run early.
		/// </summary>
		public static Func<Form, bool>[] Wizard()
		{
			return new Func<Form, bool>[] {
				Ui.Click("SetupWizard", "WelcomeStep", "next"),
				Ui.Click("SetupWizard", "BuildCategoriesStep", "bAddCategory", "bAddCategory", "next"),
				AddCategory("/Work"),
				AddCategory("/Private"),
				Ui.Click("SetupWizard", "FinishSetupStep", "next") };
		}

		/// <summary>Picks the folder by its path in AddCategoryForm (name and target follow) and OKs.</summary>
		public static Func<Form, bool> AddCategory(string path)
		{
			return Ui.On("AddCategoryForm", null, delegate(Form f)
			{
				ComboBox folders = (ComboBox)Ui.Find(f, "folderComboBox");
				folders.SelectedIndex = folders.Items.IndexOf(path);
				((Button)Ui.Find(f, "okButton")).PerformClick();
			});
		}

		/// <summary>The add-in's singletons as a new process has them.</summary>
		public static void Reset()
		{
			foreach (Type type in new Type[] { typeof(Configuration), typeof(OutlookInterface), typeof(ExtendedMAPI) })
				foreach (FieldInfo field in type.GetFields(BindingFlags.NonPublic | BindingFlags.Static))
					if (field.FieldType == type)
						field.SetValue(null, null);
			CategoriserArgs.DEFAULT = new CategoriserArgs();
		}

		/// <summary>Starts as the host does: explorer on the Inbox, then the add-in.</summary>
		public Host(params Func<Form, bool>[] answers)
		{
			Reset();
			this.MailStore = new Outlook.MailStore(Mailbox);
			this.Application = new Outlook.Application(this.MailStore);
			Ui.Run(delegate
			{
				Outlook.MAPIFolder inbox = this.Application.GetNamespace("MAPI").GetDefaultFolder(Outlook.OlDefaultFolders.olFolderInbox);
				this.Explorer = (Outlook.ExplorerClass)this.Application.Explorers.Add(inbox, Type.Missing);
				this.AddIn = new Connect();
				this.AddIn.OnConnection(this.Application, ext_ConnectMode.ext_cm_Startup, null, ref this.custom);
				this.AddIn.OnStartupComplete(ref this.custom);
			}, answers);
		}

		public AddInManager Manager
		{
			get { return (AddInManager)Ui.Field(this.AddIn, "addInManager"); }
		}

		public OutlookCategory Category(string name)
		{
			foreach (OutlookCategory c in this.Manager.Categoriser.Categories)
				if (c.Name == name)
					return c;
			return null;
		}

		public Outlook.MAPIFolder Folder(string path)
		{
			return this.MailStore.GetFolder(Path.Combine(Mailbox, path));
		}

		public static string[] Files(string folder)
		{
			string[] names = Directory.GetFiles(Path.Combine(Mailbox, folder));
			for (int i = 0; i < names.Length; i++)
				names[i] = Path.GetFileName(names[i]);
			Array.Sort(names);
			return names;
		}

		/// <summary>The toolbar control with that caption (pop-up entries too), as the host finds it.</summary>
		public Office.CommandBarControl Control(string caption, Outlook.ExplorerClass explorer = null)
		{
			foreach (Office.CommandBar bar in (explorer ?? this.Explorer).CommandBars)
			{
				Office.CommandBarControl found = Find(bar.Controls, caption);
				if (found != null)
					return found;
			}
			return null;
		}

		private static Office.CommandBarControl Find(Office.CommandBarControls controls, string caption)
		{
			foreach (Office.CommandBarControl control in controls)
			{
				Office.CommandBarPopup popup = control as Office.CommandBarPopup;
				Office.CommandBarControl found = control.Caption == caption ? control : popup == null ? null : Find(popup.Controls, caption);
				if (found != null)
					return found;
			}
			return null;
		}

		public List<string> Click(string caption, params Func<Form, bool>[] answers)
		{
			return Ui.Run(delegate { this.Control(caption).Execute(); }, answers);
		}

		/// <summary>A new mail of that folder's words arrives in the Inbox, as a copy of a file of that name.</summary>
		public void Deliver(string name, int folder)
		{
			string file = Mail(Path.Combine(Ui.Root, name), folder, 0);
			Ui.Run(delegate { this.MailStore.Deliver(file); });
		}

		public void Quit()
		{
			Ui.Run(delegate
			{
				this.Explorer.Close();
				this.AddIn.OnBeginShutdown(ref this.custom);
				this.AddIn.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref this.custom);
			});
		}
	}
}
