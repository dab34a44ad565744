// Stand-in for the MAPI33 library: the COM stream OpenProperty gives over a property.
using System;
using MAPI33;

namespace __MAPI33__INTERNALS__
{
	public class IStream : IUnknown
	{
		public static readonly Guid IID = new Guid("0000000C-0000-0000-C000-000000000046");
		private byte[] data;
		private int position = 0;

		internal IStream(byte[] data)
		{
			this.data = data;
		}

		public Error Read(byte[] buffer, uint count, out int read)
		{
			read = Math.Min((int)count, data.Length - position);
			Array.Copy(data, position, buffer, 0, read);
			position += read;
			return Error.Success;
		}

		public Error Stat(out STATSTG stat, STATFLAG flag)
		{
			stat = new STATSTG();
			stat.Size = data.Length;
			return Error.Success;
		}
	}

	public enum STATFLAG
	{
		NONAME = 1
	}
}

/// <summary>
/// In the global namespace: callers also import System.Runtime.InteropServices, whose own (obsolete)
/// STATSTG would make the name ambiguous in any imported namespace.
/// </summary>
public struct STATSTG
{
	public long Size;
}
