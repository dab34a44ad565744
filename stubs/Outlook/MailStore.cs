// Stand-in for Outlook's message store: a mailbox folder on disk (sub-folders are mail folders,
// each file directly inside one is a mail). The MAPI33 stand-in reads the same store through it.
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Microsoft.Office.Interop.Outlook
{
	public class MailStore
	{
		private static MailStore current;
		private string root;
		private string storeID;
		private Hashtable folders = new Hashtable();

		public MailStore(string root)
		{
			this.root = Path.GetFullPath(root).TrimEnd(Path.DirectorySeparatorChar);
			Directory.CreateDirectory(Path.Combine(this.root, "Drafts"));
			this.storeID = Hash(this.root);
			current = this;
		}

		public static MailStore Current { get { return current; } }
		public string Root { get { return this.root; } }
		public string StoreID { get { return this.storeID; } }

		public string EntryIDOf(string path)
		{
			string full = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar);
			return Hash(full.Substring(this.root.Length).TrimStart(Path.DirectorySeparatorChar));
		}

		public string PathOf(string entryID)
		{
			if (EntryIDOf(this.root) == entryID)
				return this.root;
			foreach (string path in Directory.GetFileSystemEntries(this.root, "*", SearchOption.AllDirectories))
				if (EntryIDOf(path) == entryID)
					return path;
			return null;
		}

		public static string SearchKeyOf(string path)
		{
			return Hash(Path.GetFileName(path));
		}

		public MAPIFolder GetFolder(string path)
		{
			path = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar);
			// One MAPIFolder is cached per full path, so ItemAdd and FolderRemove handlers stay
			// attached even if the caller keeps no reference, unlike Outlook, where handlers on an
			// unkept Items or Folders object can stop firing.
			MAPIFolder folder = (MAPIFolder)this.folders[path];
			if (folder == null)
			{
				folder = new MAPIFolder(this, path);
				this.folders[path] = folder;
			}
			return folder;
		}

		public MailItem GetMail(string path)
		{
			return new MailItem(this, path);
		}

		/// <summary>A new mail arrives in the Inbox: a copy of the file, delivered now (ItemAdd).</summary>
		public MailItem Deliver(string file)
		{
			MAPIFolder inbox = GetFolder(Path.Combine(this.root, "Inbox"));
			string path = UniquePath(inbox.Path, Path.GetFileName(file));
			File.Copy(file, path);
			File.SetLastWriteTime(path, DateTime.Now);
			return inbox.Items.Added(path);
		}

		internal static string UniquePath(string dir, string name)
		{
			string path = Path.Combine(dir, name);
			for (int i = 1; File.Exists(path); i++)
				path = Path.Combine(dir, Path.GetFileNameWithoutExtension(name) + "-" + i + Path.GetExtension(name));
			return path;
		}

		private static string Hash(string text)
		{
			StringBuilder hex = new StringBuilder();
			foreach (byte b in MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(text)))
				hex.Append(b.ToString("X2"));
			return hex.ToString();
		}
	}
}
