// Stand-in for Outlook's MailItem: one mail file of the mailbox (header lines such as
// "Subject: ...", a blank line, the body; a file ending in .html has an HTML body).
using System;
using System.IO;

namespace Microsoft.Office.Interop.Outlook
{
	public class MailItem
	{
		private MailStore store;
		private string path;
		private string subject = "";
		private string body = "";
		private string htmlBody = "";

		internal MailItem(MailStore store, string path)
		{
			this.store = store;
			this.path = path;
			if (path == null)
				return;
			StringReader reader = new StringReader(File.ReadAllText(path));
			string line;
			while ((line = reader.ReadLine()) != null && line.Length > 0)
				if (line.StartsWith("Subject:"))
					this.subject = line.Substring(8).Trim();
			string text = reader.ReadToEnd();
			if (IsHtml)
				this.htmlBody = text;
			else
				this.body = text;
		}

		private bool IsHtml { get { return this.path != null && this.path.EndsWith(".html"); } }

		public string Subject { get { return this.subject; } set { this.subject = value; } }
		public string Body { get { return this.body; } set { this.body = value; } }
		public string HTMLBody { get { return this.htmlBody; } set { this.htmlBody = value; } }
		public string MessageClass { get { return "IPM.Note"; } }
		public DateTime ReceivedTime { get { return File.GetLastWriteTime(this.path); } }
		public string EntryID { get { return this.path == null ? null : this.store.EntryIDOf(this.path); } }
		public object MAPIOBJECT { get { return this; } }
		public Attachments Attachments { get { return new Attachments(); } }

		/// <summary>The folder holding the file; a new mail belongs to Drafts.</summary>
		public object Parent
		{
			get { return this.store.GetFolder(this.path == null ? Path.Combine(this.store.Root, "Drafts") : Path.GetDirectoryName(this.path)); }
		}

		/// <summary>Moves the file into the folder (same name, made unique there) and returns the moved mail.</summary>
		public object Move(MAPIFolder DestFldr)
		{
			string target = MailStore.UniquePath(DestFldr.Path, Path.GetFileName(this.path));
			File.Move(this.path, target);
			return DestFldr.Items.Added(target);
		}

		/// <summary>Writes the file; a new mail goes into Drafts.</summary>
		public void Save()
		{
			if (this.path == null)
				this.path = MailStore.UniquePath(Path.Combine(this.store.Root, "Drafts"), "mail.txt");
			File.WriteAllText(this.path, "Subject: " + this.subject + "\n\n" + (IsHtml ? this.htmlBody : this.body));
		}

		public MailItem Reply()
		{
			return New("RE: ");
		}

		public MailItem Forward()
		{
			return New("FW: ");
		}

		private MailItem New(string prefix)
		{
			MailItem mail = new MailItem(this.store, null);
			mail.subject = prefix + this.subject;
			mail.body = this.body;
			mail.htmlBody = this.htmlBody;
			return mail;
		}
	}

	/// <summary>Stand-in for a mail's attachments: mail files carry none.</summary>
	public class Attachments
	{
	}
}
