// Stand-in for Outlook's object model (Application, NameSpace, folders and their collections)
// over the mailbox of MailStore. Plain: holds state and raises Outlook's events.
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
	public enum OlDefaultFolders { olFolderInbox, olFolderDrafts }
	public enum OlItemType { olMailItem }
	public delegate void ItemsEvents_ItemAddEventHandler(object Item);
	public delegate void FoldersEvents_FolderRemoveEventHandler();

	public class Application
	{
		private NameSpace nameSpace;
		private Explorers explorers = new Explorers();

		public Application(MailStore store)
		{
			this.nameSpace = new NameSpace(store);
		}

		public Explorers Explorers { get { return this.explorers; } }

		/// <summary>"MAPI" is the only namespace.</summary>
		public NameSpace GetNamespace(string Type)
		{
			return this.nameSpace;
		}

		/// <summary>The explorer opened last; null when there is none.</summary>
		public Explorer ActiveExplorer()
		{
			return this.explorers.Count == 0 ? null : this.explorers.Item(this.explorers.Count);
		}
	}

	public class NameSpace
	{
		private MailStore store;
		private Folders folders;

		internal NameSpace(MailStore store)
		{
			this.store = store;
			this.folders = new Folders(store, null);
		}

		/// <summary>The store's top folder: the mailbox itself.</summary>
		public Folders Folders { get { return this.folders; } }

		public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType)
		{
			return this.store.GetFolder(Path.Combine(this.store.Root, FolderType == OlDefaultFolders.olFolderInbox ? "Inbox" : "Drafts"));
		}

		/// <summary>The mailbox has one store, so EntryIDStore (an ID or Type.Missing) is not needed.</summary>
		public MAPIFolder GetFolderFromID(string EntryIDFolder, object EntryIDStore)
		{
			string path = this.store.PathOf(EntryIDFolder);
			if (path == null || !Directory.Exists(path))
				throw new COMException("No folder with the entry ID " + EntryIDFolder);
			return this.store.GetFolder(path);
		}
	}

	public class MAPIFolder
	{
		private MailStore store;
		private string path;
		private Folders folders;
		private Items items;

		internal MAPIFolder(MailStore store, string path)
		{
			this.store = store;
			this.path = path;
			this.folders = new Folders(store, path);
			this.items = new Items(store, path);
		}

		/// <summary>The folder's directory.</summary>
		public string Path { get { return this.path; } }
		public string Name { get { return System.IO.Path.GetFileName(this.path); } }
		public string EntryID { get { return this.store.EntryIDOf(this.path); } }
		public string StoreID { get { return this.store.StoreID; } }
		public OlItemType DefaultItemType { get { return OlItemType.olMailItem; } }
		public Folders Folders { get { return this.folders; } }
		public Items Items { get { return this.items; } }

		/// <summary>The folder above; null for the mailbox itself.</summary>
		public object Parent
		{
			get { return this.path == this.store.Root ? null : this.store.GetFolder(System.IO.Path.GetDirectoryName(this.path)); }
		}

		/// <summary>Removes the directory with its mails (FolderRemove of the folder above).</summary>
		public void Delete()
		{
			Directory.Delete(this.path, true);
			((MAPIFolder)Parent).Folders.Removed();
		}
	}

	public class Folders
	{
		private MailStore store;
		private string path;
		public event FoldersEvents_FolderRemoveEventHandler FolderRemove;

		/// <summary>The sub-folders of the directory path; with no path, the mailbox itself.</summary>
		internal Folders(MailStore store, string path)
		{
			this.store = store;
			this.path = path;
		}

		private string[] Paths()
		{
			if (this.path == null)
				return new string[] { this.store.Root };
			string[] paths = Directory.GetDirectories(this.path);
			Array.Sort(paths);
			return paths;
		}

		public int Count { get { return Paths().Length; } }

		public MAPIFolder Item(int Index)
		{
			return this.store.GetFolder(Paths()[Index - 1]);
		}

		internal void Removed()
		{
			if (FolderRemove != null)
				FolderRemove();
		}
	}

	public class Items
	{
		private MailStore store;
		private string path;
		public event ItemsEvents_ItemAddEventHandler ItemAdd;

		internal Items(MailStore store, string path)
		{
			this.store = store;
			this.path = path;
		}

		private string[] Paths()
		{
			string[] paths = Directory.GetFiles(this.path);
			Array.Sort(paths);
			return paths;
		}

		public int Count { get { return Paths().Length; } }

		public object Item(int Index)
		{
			return this.store.GetMail(Paths()[Index - 1]);
		}

		/// <summary>A mail file has come into the folder: ItemAdd with the new mail.</summary>
		internal MailItem Added(string file)
		{
			MailItem mail = this.store.GetMail(file);
			if (ItemAdd != null)
				ItemAdd(mail);
			return mail;
		}
	}

	public class Selection
	{
		private IList items;

		internal Selection(IList items)
		{
			this.items = items;
		}

		public int Count { get { return this.items.Count; } }

		public object Item(int Index)
		{
			return this.items[Index - 1];
		}
	}
}
