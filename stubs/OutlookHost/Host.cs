// Stand-in for Outlook.exe: opens a mailbox folder, shows one plain main window, starts the add-in
// as Outlook does and runs the commands read from standard input (README, "Starting the add-in").
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Extensibility;
using Office = Microsoft.Office.Interop.Office;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OutlookHost
{
	public class Host : Form
	{
		[DllImport("user32.dll")] private static extern void RegisterWindow(string className, int hwnd);

		private Outlook.MailStore store;
		private Outlook.Application application;
		private Outlook.ExplorerClass explorer;
		private string addInFile;
		private IDTExtensibility2 addIn;
		private Array custom = new object[0];

		[STAThread]
		public static void Main(string[] args)
		{
			// A failure at startup ends the program instead of leaving a dialog waiting for a script.
			System.Windows.Forms.Application.SetUnhandledExceptionMode(UnhandledExceptionMode.ThrowException);
			System.Windows.Forms.Application.Run(new Host(args[0], args[1]));
		}

		public Host(string mailbox, string addInFile)
		{
			this.store = new Outlook.MailStore(mailbox);
			this.application = new Outlook.Application(this.store);
			this.addInFile = addInFile;
			this.Text = "OutlookHost - " + this.store.Root;
		}

		/// <summary>
		/// Registers the window, opens the explorer on the Inbox, starts the add-in, then the command
		/// reader (Mono's Invoke runs on the calling thread until the window is shown).
		/// </summary>
		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			RegisterWindow("rctrl_renwnd32", (int)this.Handle);
			Outlook.MAPIFolder inbox = this.application.GetNamespace("MAPI").GetDefaultFolder(Outlook.OlDefaultFolders.olFolderInbox);
			this.explorer = (Outlook.ExplorerClass)this.application.Explorers.Add(inbox, Type.Missing);
			foreach (Type type in Assembly.LoadFrom(this.addInFile).GetTypes())
			{
				foreach (ProgIdAttribute progId in type.GetCustomAttributes(typeof(ProgIdAttribute), false))
					if (progId.Value == "iMailLight.Connect")
						this.addIn = (IDTExtensibility2)Activator.CreateInstance(type);
			}
			this.addIn.OnConnection(this.application, ext_ConnectMode.ext_cm_Startup, null, ref this.custom);
			this.addIn.OnStartupComplete(ref this.custom);
			Thread reader = new Thread(new ThreadStart(ReadCommands));
			reader.IsBackground = true;
			reader.Start();
		}

		/// <summary>Closing the window shuts Outlook down: every explorer closes, then the add-in is told.</summary>
		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			for (int i = 1; i <= this.application.Explorers.Count; i++)
				((Outlook.ExplorerClass)this.application.Explorers.Item(i)).Close();
			this.addIn.OnBeginShutdown(ref this.custom);
			this.addIn.OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref this.custom);
			Console.WriteLine("ok");
			base.OnFormClosed(e);
		}

		/// <summary>One command a line, each run on the window's thread; the end of input quits.</summary>
		private void ReadCommands()
		{
			// Commands run in the window thread's own context (its culture), as Outlook's events do.
			ExecutionContext.SuppressFlow();
			string line;
			do
			{
				line = Console.ReadLine();
				if (line == null)
					line = "quit";
				this.Invoke(new Action<string>(Run), line);
			}
			while (line != "quit");
		}

		private void Run(string line)
		{
			string[] words = line.Split(new char[] { ' ' }, 2);
			string argument = words.Length > 1 ? words[1] : "";
			try
			{
				switch (words[0])
				{
					case "list":
						List(this.store.GetFolder(this.store.Root).Folders);
						break;
					case "open":
						this.explorer.CurrentFolder = this.store.GetFolder(Path.Combine(this.store.Root, argument));
						break;
					case "window":
						this.explorer = (Outlook.ExplorerClass)this.application.Explorers.Add(this.store.GetFolder(Path.Combine(this.store.Root, argument)), Type.Missing);
						break;
					case "select":
						ArrayList mails = new ArrayList();
						foreach (string n in argument.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
							mails.Add(this.explorer.CurrentFolder.Items.Item(int.Parse(n)));
						this.explorer.Select(mails);
						break;
					case "click":
						Office.CommandBarControl control = null;
						foreach (Office.CommandBar bar in this.explorer.CommandBars)
							control = control ?? Find(bar.Controls, argument);
						if (control == null)
							throw new ArgumentException("no control " + argument);
						control.Execute();
						break;
					case "deliver":
						this.store.Deliver(argument);
						break;
					case "delete":
						this.store.GetFolder(Path.Combine(this.store.Root, argument)).Delete();
						break;
					case "quit":
						Close();
						return;
					default:
						throw new ArgumentException("unknown command " + line);
				}
				Console.WriteLine("ok");
			}
			catch (Exception e)
			{
				Console.WriteLine("error " + e.Message);
			}
		}

		/// <summary>Each folder's path below the mailbox, then its mails numbered with their subjects.</summary>
		private void List(Outlook.Folders folders)
		{
			for (int i = 1; i <= folders.Count; i++)
			{
				Outlook.MAPIFolder folder = folders.Item(i);
				Console.WriteLine(folder.Path.Substring(this.store.Root.Length + 1));
				for (int n = 1; n <= folder.Items.Count; n++)
					Console.WriteLine("  " + n + " " + ((Outlook.MailItem)folder.Items.Item(n)).Subject);
				List(folder.Folders);
			}
		}

		/// <summary>The control with that caption, looking into pop-ups too.</summary>
		private static Office.CommandBarControl Find(Office.CommandBarControls controls, string caption)
		{
			foreach (Office.CommandBarControl control in controls)
			{
				if (control.Caption == caption)
					return control;
				Office.CommandBarPopup popup = control as Office.CommandBarPopup;
				Office.CommandBarControl found = popup == null ? null : Find(popup.Controls, caption);
				if (found != null)
					return found;
			}
			return null;
		}
	}
}
