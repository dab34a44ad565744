// Stand-in for the MAPI33 library (Extended MAPI for .NET): logon, error codes, property tags and
// entry IDs. Sessions work on the Outlook stand-in's mailbox (MailStore.Current).
using System;
using Microsoft.Office.Interop.Outlook;
using MAPI33.MapiTypes;

namespace MAPI33
{
	public static class MAPI
	{
		[Flags]
		public enum FLAGS
		{
			MAPI_EXTENDED = 0x20,
			MAPI_USE_DEFAULT = 0x40,
			MAPI_NO_MAIL = 0x8000
		}

		public enum TYPE
		{
			FOLDER = 3,
			MAPI_FOLDER = 3,
			MAPI_MESSAGE = 5
		}

		public static Error Initialize(object init)
		{
			return Error.Success;
		}

		/// <summary>Opens a session on the mailbox the host opened.</summary>
		public static Error LogonEx(IntPtr uiParam, string profileName, string password, FLAGS flags, out IMAPISession session)
		{
			session = MailStore.Current == null ? null : new IMAPISession(MailStore.Current);
			return session == null ? Error.MAPI_E_LOGON_FAILED : Error.Success;
		}

		public static void Uninitialize()
		{
		}
	}

	/// <summary>MAPI's HRESULTs.</summary>
	public enum Error
	{
		Success = 0,
		SUCCESS = 0,
		E_ACCESSDENIED = unchecked((int)0x80070005),
		E_OUTOFMEMORY = unchecked((int)0x8007000E),
		MAPI_E_NOT_FOUND = unchecked((int)0x8004010F),
		MAPI_E_LOGON_FAILED = unchecked((int)0x80040111)
	}

	/// <summary>Property tags: the property ID in the high word, its type in the low word.</summary>
	public enum Tags
	{
		PR_MESSAGE_CLASS = 0x001A001E,
		PR_DELIVER_TIME = 0x0E060040,
		PR_NORMALIZED_SUBJECT = 0x0E1D001E,
		PR_STORE_ENTRYID = 0x0FFB0102,
		PR_ENTRYID = 0x0FFF0102,
		PR_BODY = 0x1000001E,
		PR_BODY_HTML = 0x1013001E,
		PR_SEARCH_KEY = 0x300B0102
	}

	/// <summary>An entry ID (or search key): its bytes, compared by value.</summary>
	[Serializable]
	public class ENTRYID
	{
		public byte[] ab;

		private ENTRYID(byte[] ab)
		{
			this.ab = ab;
		}

		public static ENTRYID Create(Value value)
		{
			return new ENTRYID((byte[])value.data);
		}

		public static ENTRYID Create(string hex)
		{
			return new ENTRYID(Bytes(hex));
		}

		internal static byte[] Bytes(string hex)
		{
			byte[] bytes = new byte[hex.Length / 2];
			for (int i = 0; i < bytes.Length; i++)
				bytes[i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
			return bytes;
		}

		internal string Hex
		{
			get { return BitConverter.ToString(ab).Replace("-", ""); }
		}

		public override bool Equals(object obj)
		{
			ENTRYID other = obj as ENTRYID;
			return other != null && Hex == other.Hex;
		}

		public override int GetHashCode()
		{
			return Hex.GetHashCode();
		}
	}
}
