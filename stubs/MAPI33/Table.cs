// Stand-in for the MAPI33 library: a folder's contents table (sorted, restricted, read in rows)
// and the Compare restriction.
using System;
using System.Collections;
using MAPI33.MapiTypes;

namespace MAPI33
{
	public class MAPITable : IUnknown
	{
		[Flags]
		public enum FLAGS
		{
			NONE = 0
		}
	}

	/// <summary>The messages of a folder, one row each.</summary>
	public class IMAPITable : MAPITable, IComparer
	{
		internal ArrayList rows = new ArrayList();
		private Tags[] columns = new Tags[0];
		private SortOrderSet sortOrder;
		private MapiRestrictions.Compare restriction;
		private int position = 0;

		internal IMAPITable()
		{
		}

		public Error SortTable(SortOrderSet sortOrder, FLAGS flags)
		{
			this.sortOrder = sortOrder;
			position = 0;
			return Error.Success;
		}

		public Error SetColumns(Tags[] columns, FLAGS flags)
		{
			this.columns = columns;
			return Error.Success;
		}

		public Error Restrict(MapiRestrictions.Compare restriction, FLAGS flags)
		{
			this.restriction = restriction;
			position = 0;
			return Error.Success;
		}

		/// <summary>Reads up to rowCount rows from the current position on; a missing value is null.</summary>
		public Error QueryRows(int rowCount, FLAGS flags, out Value[,] rowSet)
		{
			ArrayList view = new ArrayList();
			foreach (MAPIProp row in rows)
				if (restriction == null || restriction.Matches(row))
					view.Add(row);
			if (sortOrder != null)
				view.Sort(this);
			int count = Math.Max(0, Math.Min(rowCount, view.Count - position));
			rowSet = new Value[count, columns.Length];
			for (int i = 0; i < count; i++)
				for (int j = 0; j < columns.Length; j++)
					((MAPIProp)view[position + i]).GetProp(columns[j], out rowSet[i, j]);
			position += count;
			return Error.Success;
		}

		int IComparer.Compare(object x, object y)
		{
			foreach (SortOrder segment in sortOrder.Segments)
			{
				// Comparer.Default throws an ArgumentException for two distinct byte arrays, so
				// sorting on a binary property fails here, while MAPI sorts binary columns.
				int result = Comparer.Default.Compare(((MAPIProp)x).Prop(segment.Tag), ((MAPIProp)y).Prop(segment.Tag));
				if (result != 0)
					return segment.Order == SortOrder.TYPE.TABLE_ORDER_DESCEND ? -result : result;
			}
			return 0;
		}
	}

	public class SortOrder
	{
		public enum TYPE
		{
			TABLE_ORDER_ASCEND = 0,
			TABLE_ORDER_DESCEND = 1
		}

		public TYPE Order;
		public Tags Tag;
	}

	public class SortOrderSet
	{
		public SortOrder[] Segments;

		public SortOrderSet(int count)
		{
			Segments = new SortOrder[count];
		}
	}
}

namespace MapiRestrictions
{
	using MAPI33;

	/// <summary>Keeps the rows whose property compares to the value as the relation says.</summary>
	public class Compare
	{
		public enum TYPES
		{
			LT = 0,
			LE = 1,
			GT = 2,
			GE = 3,
			EQ = 4,
			NE = 5
		}

		private Tags tag;
		private TYPES type;
		private Value value;

		public Compare(Tags tag, TYPES type, Value value)
		{
			this.tag = tag;
			this.type = type;
			this.value = value;
		}

		internal bool Matches(MAPIProp row)
		{
			object data = row.Prop(tag);
			if (data == null)
				return false;
			// Comparer.Default throws an ArgumentException for two distinct byte arrays, so a
			// binary property cannot be restricted here, while MAPI compares binary values.
			int result = Comparer.Default.Compare(data, value.data);
			switch (type)
			{
				case TYPES.LT: return result < 0;
				case TYPES.LE: return result <= 0;
				case TYPES.GT: return result > 0;
				case TYPES.GE: return result >= 0;
				case TYPES.EQ: return result == 0;
				default: return result != 0;
			}
		}
	}
}
