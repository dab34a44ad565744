// Stand-in for the MAPI33 library: the MAPI objects (session, store, folder, message) over the
// Outlook stand-in's mailbox.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Office.Interop.Outlook;
using MAPI33.MapiTypes;
using __MAPI33__INTERNALS__;

namespace MAPI33
{
	/// <summary>Base of every MAPI object. Nothing is held that needs releasing.</summary>
	public class IUnknown : IDisposable
	{
		public void Dispose()
		{
		}
	}

	/// <summary>An object with properties.</summary>
	public class MAPIProp : IUnknown
	{
		/// <summary>MAPI hands out larger properties only as a stream.</summary>
		internal const int MaxInlineLength = 32 * 1024;

		[Flags]
		public enum FLAGS
		{
			NONE = 0
		}

		/// <summary>The property's value (string, byte[] or DateTime); null when absent.</summary>
		internal virtual object Prop(Tags tag)
		{
			return null;
		}

		internal virtual Error SetProp(Value value)
		{
			return Error.E_ACCESSDENIED;
		}

		internal Error GetProp(Tags tag, out Value value)
		{
			object data = Prop(tag);
			value = null;
			if (data == null)
				return Error.MAPI_E_NOT_FOUND;
			if (data is string && ((string)data).Length > MaxInlineLength)
				return Error.E_OUTOFMEMORY;
			value = data is string ? new MapiString(tag, (string)data) : data is byte[] ? new MapiBinary(tag, (byte[])data) : new Value(tag, data);
			return Error.Success;
		}

		/// <summary>Opens the property as a stream (strings in the system's default encoding).</summary>
		public Error OpenProperty(Tags tag, Guid iid, uint interfaceOptions, FLAGS flags, out IUnknown unknown)
		{
			object data = Prop(tag);
			unknown = data == null ? null : new IStream(data as byte[] ?? Encoding.Default.GetBytes(data.ToString()));
			return data == null ? Error.MAPI_E_NOT_FOUND : Error.Success;
		}

		public virtual Error SaveChanges(FLAGS flags)
		{
			return Error.Success;
		}
	}

	/// <summary>A mail of the mailbox.</summary>
	public class IMessage : MAPIProp
	{
		private MailItem mail;
		private MailStore store;

		internal IMessage(MailItem mail, MailStore store)
		{
			this.mail = mail;
			this.store = store;
		}

		/// <summary>The message behind MailItem.MAPIOBJECT's IUnknown pointer.</summary>
		public static explicit operator IMessage(IntPtr unknown)
		{
			return new IMessage((MailItem)Marshal.GetObjectForIUnknown(unknown), MailStore.Current);
		}

		internal override object Prop(Tags tag)
		{
			switch (tag)
			{
				case Tags.PR_BODY: return Text(mail.Body);
				case Tags.PR_BODY_HTML: return Text(mail.HTMLBody);
				case Tags.PR_NORMALIZED_SUBJECT: return Text(Normalize(mail.Subject));
				case Tags.PR_MESSAGE_CLASS: return Text(mail.MessageClass);
				case Tags.PR_DELIVER_TIME: return mail.ReceivedTime;
				case Tags.PR_STORE_ENTRYID: return ENTRYID.Bytes(store.StoreID);
				case Tags.PR_ENTRYID: return mail.EntryID == null ? null : ENTRYID.Bytes(mail.EntryID);
				case Tags.PR_SEARCH_KEY: return mail.EntryID == null ? null : ENTRYID.Bytes(MailStore.SearchKeyOf(store.PathOf(mail.EntryID)));
			}
			return null;
		}

		private static string Text(string text)
		{
			return string.IsNullOrEmpty(text) ? null : text;
		}

		/// <summary>The subject without a prefix such as "RE: " (up to three characters).</summary>
		private static string Normalize(string subject)
		{
			int colon = subject.IndexOf(": ");
			return colon > 0 && colon <= 3 ? subject.Substring(colon + 2) : subject;
		}

		internal override Error SetProp(Value value)
		{
			if (value.tag != Tags.PR_BODY)
				return base.SetProp(value);
			mail.Body = (string)value.data;
			return Error.Success;
		}

		public override Error SaveChanges(FLAGS flags)
		{
			mail.Save();
			return Error.Success;
		}
	}

	public class MAPISession : IUnknown
	{
		[Flags]
		public enum FLAGS
		{
			NONE = 0,
			MDB_WRITE = 0x4,
			MAPI_DEFERRED_ERRORS = 0x8,
			MDB_NO_MAIL = 0x80
		}
	}

	/// <summary>A session on one mailbox.</summary>
	public class IMAPISession : MAPISession
	{
		private MailStore store;

		internal IMAPISession(MailStore store)
		{
			this.store = store;
		}

		public Error OpenMsgStore(IntPtr uiParam, ENTRYID storeId, Guid iid, FLAGS flags, out IMsgStore msgStore)
		{
			msgStore = storeId.Equals(ENTRYID.Create(store.StoreID)) ? new IMsgStore(store) : null;
			return msgStore == null ? Error.MAPI_E_NOT_FOUND : Error.Success;
		}

		public Error Logoff(IntPtr uiParam, FLAGS flags)
		{
			return Error.Success;
		}
	}

	public class MsgStore : MAPIProp
	{
		[Flags]
		public new enum FLAGS
		{
			MAPI_MODIFY = 0x1,
			MAPI_DEFERRED_ERRORS = 0x8
		}
	}

	/// <summary>The mailbox as a message store.</summary>
	public class IMsgStore : MsgStore
	{
		private MailStore store;

		internal IMsgStore(MailStore store)
		{
			this.store = store;
		}

		/// <summary>Opens the folder or mail with that entry ID.</summary>
		public Error OpenEntry(ENTRYID entryId, Guid iid, FLAGS flags, out MAPI.TYPE type, out IUnknown unknown)
		{
			string path = store.PathOf(entryId.Hex);
			type = 0;
			unknown = null;
			if (path == null)
				return Error.MAPI_E_NOT_FOUND;
			if (Directory.Exists(path))
			{
				type = MAPI.TYPE.FOLDER;
				unknown = new IMAPIFolder(store, path);
			}
			else
			{
				type = MAPI.TYPE.MAPI_MESSAGE;
				unknown = new IMessage(store.GetMail(path), store);
			}
			return Error.Success;
		}
	}

	public class MAPIContainer : MAPIProp
	{
		[Flags]
		public new enum FLAGS
		{
			NONE = 0
		}
	}

	/// <summary>A folder of the mailbox: a directory, each file in it a mail.</summary>
	public class IMAPIFolder : MAPIContainer
	{
		private MailStore store;
		private string path;

		internal IMAPIFolder(MailStore store, string path)
		{
			this.store = store;
			this.path = path;
		}

		public Error GetContentsTable(FLAGS flags, out IMAPITable table)
		{
			table = new IMAPITable();
			foreach (string file in Directory.GetFiles(path))
				table.rows.Add(new IMessage(store.GetMail(file), store));
			return Error.Success;
		}
	}
}
