// Stand-in for the MAPI33 library: property values, and the helper that reads and writes them.

namespace MAPI33.MapiTypes
{
	/// <summary>A property value (a DateTime one, PR_DELIVER_TIME, is a plain Value).</summary>
	public class Value
	{
		internal Tags tag;
		internal object data;

		internal Value(Tags tag, object data)
		{
			this.tag = tag;
			this.data = data;
		}
	}

	public class MapiString : Value
	{
		public MapiString(Tags tag, string value) : base(tag, value)
		{
		}

		public string Value
		{
			get { return (string)data; }
		}
	}

	public class MapiBinary : Value
	{
		internal MapiBinary(Tags tag, byte[] value) : base(tag, value)
		{
		}
	}
}

namespace MAPI33.Helpers
{
	using MAPI33.MapiTypes;

	public static class Property
	{
		/// <summary>MAPI_E_NOT_FOUND when absent, E_OUTOFMEMORY when too long (OpenProperty reads it).</summary>
		public static Error Get(MAPIProp item, Tags tag, out Value value)
		{
			return item.GetProp(tag, out value);
		}

		public static Error Set(MAPIProp item, Value value)
		{
			return item.SetProp(value);
		}
	}
}
