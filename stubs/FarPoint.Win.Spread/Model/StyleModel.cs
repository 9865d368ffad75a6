// Stand-in for FarPoint Spread's sheet style, span and axis models: the style set directly on each
// cell and the named style it refers to, the merged (spanned) cell ranges, and the size and
// visibility of each row and column. All of them move with inserted rows and columns.
using System;
using System.Collections.Generic;

namespace FarPoint.Win.Spread.Model
{
	public interface ISheetStyleModel
	{
		/// <summary>The style set directly on the cell (copied into info when given), or null.</summary>
		StyleInfo GetDirectInfo(int row, int column, StyleInfo info);

		void SetDirectInfo(int row, int column, StyleInfo info);
	}

	[Serializable]
	public class DefaultSheetStyleModel : ISheetStyleModel
	{
		private Dictionary<long, StyleInfo> _styles = new Dictionary<long, StyleInfo>();

		private Dictionary<long, string> _names = new Dictionary<long, string>();

		internal static long Key(int row, int column)
		{
			return ((long)row << 32) | (uint)column;
		}

		internal static int RowOf(long key)
		{
			return (int)(key >> 32);
		}

		internal static int ColumnOf(long key)
		{
			return (int)(key & 0xFFFFFFFF);
		}

		public StyleInfo GetDirectInfo(int row, int column, StyleInfo info)
		{
			StyleInfo style;
			if (!this._styles.TryGetValue(Key(row, column), out style) || style.IsEmpty)
			{
				return null;
			}
			StyleInfo result = info ?? new StyleInfo();
			result.Merge(style, true);
			result.Parent = style.Parent;
			return result;
		}

		public void SetDirectInfo(int row, int column, StyleInfo info)
		{
			if (info == null)
			{
				this._styles.Remove(Key(row, column));
			}
			else
			{
				this._styles[Key(row, column)] = new StyleInfo(info);
			}
		}

		/// <summary>The cell's own style object, created when asked for.</summary>
		internal StyleInfo Direct(int row, int column, bool create)
		{
			long key = Key(row, column);
			StyleInfo style;
			if (!this._styles.TryGetValue(key, out style) && create)
			{
				style = new StyleInfo();
				this._styles[key] = style;
			}
			return style;
		}

		internal string GetStyleName(int row, int column)
		{
			string name;
			return this._names.TryGetValue(Key(row, column), out name) ? name : null;
		}

		internal void SetStyleName(int row, int column, string name)
		{
			if (string.IsNullOrEmpty(name))
			{
				this._names.Remove(Key(row, column));
			}
			else
			{
				this._names[Key(row, column)] = name;
			}
		}

		internal IEnumerable<KeyValuePair<long, StyleInfo>> DirectStyles
		{
			get { return this._styles; }
		}

		internal IEnumerable<KeyValuePair<long, string>> StyleNames
		{
			get { return this._names; }
		}

		internal void Clear(int row, int column, int rowCount, int columnCount)
		{
			foreach (long key in new List<long>(this._styles.Keys))
			{
				if (Inside(key, row, column, rowCount, columnCount))
				{
					this._styles.Remove(key);
				}
			}
			foreach (long key in new List<long>(this._names.Keys))
			{
				if (Inside(key, row, column, rowCount, columnCount))
				{
					this._names.Remove(key);
				}
			}
		}

		private static bool Inside(long key, int row, int column, int rowCount, int columnCount)
		{
			int r = RowOf(key), c = ColumnOf(key);
			return r >= row && r < row + rowCount && c >= column && c < column + columnCount;
		}

		internal void Shift(int start, int count, bool rows)
		{
			this._styles = Shift(this._styles, start, count, rows);
			this._names = Shift(this._names, start, count, rows);
		}

		private static Dictionary<long, T> Shift<T>(Dictionary<long, T> map, int start, int count, bool rows)
		{
			Dictionary<long, T> moved = new Dictionary<long, T>();
			foreach (KeyValuePair<long, T> pair in map)
			{
				int r = RowOf(pair.Key), c = ColumnOf(pair.Key);
				if (rows && r >= start)
				{
					r += count;
				}
				else if (!rows && c >= start)
				{
					c += count;
				}
				moved[Key(r, c)] = pair.Value;
			}
			return moved;
		}
	}

	/// <summary>A block of cells shown as one: its top-left cell and its size.</summary>
	[Serializable]
	internal struct SpanRange
	{
		public int Row;

		public int Column;

		public int RowCount;

		public int ColumnCount;

		public bool Contains(int row, int column)
		{
			return row >= this.Row && row < this.Row + this.RowCount && column >= this.Column && column < this.Column + this.ColumnCount;
		}
	}

	/// <summary>Sizes and visibility along one axis (rows or columns), with a default size.</summary>
	[Serializable]
	internal sealed class AxisModel
	{
		private Dictionary<int, float> _sizes = new Dictionary<int, float>();

		private HashSet<int> _hidden = new HashSet<int>();

		public AxisModel(float defaultSize)
		{
			this.DefaultSize = defaultSize;
		}

		public float DefaultSize { get; set; }

		public float GetSize(int index)
		{
			float size;
			return this._sizes.TryGetValue(index, out size) ? size : this.DefaultSize;
		}

		public void SetSize(int index, float size)
		{
			this._sizes[index] = size;
		}

		public bool GetVisible(int index)
		{
			return !this._hidden.Contains(index);
		}

		public void SetVisible(int index, bool visible)
		{
			if (visible)
			{
				this._hidden.Remove(index);
			}
			else
			{
				this._hidden.Add(index);
			}
		}

		/// <summary>Indexes that differ from the default (own size or hidden).</summary>
		public IEnumerable<int> Items
		{
			get
			{
				SortedSet<int> items = new SortedSet<int>(this._sizes.Keys);
				items.UnionWith(this._hidden);
				return items;
			}
		}

		public void Shift(int start, int count)
		{
			Dictionary<int, float> sizes = new Dictionary<int, float>();
			foreach (KeyValuePair<int, float> pair in this._sizes)
			{
				sizes[pair.Key >= start ? pair.Key + count : pair.Key] = pair.Value;
			}
			this._sizes = sizes;
			HashSet<int> hidden = new HashSet<int>();
			foreach (int index in this._hidden)
			{
				hidden.Add(index >= start ? index + count : index);
			}
			this._hidden = hidden;
		}
	}
}
