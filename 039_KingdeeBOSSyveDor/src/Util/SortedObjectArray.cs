/*
 * Keeps objects in ascending IComparable order in a growable array, with binary search, insertion,
 * removal and compaction. Search returns either the matching index or an encoded insertion point,
 * -(pos + 1), and Insert, Remove and the positional Insert all use that encoding. Only the first
 * _count slots hold live items. The array is created on the first insert and grows by half its
 * length when full.
 */
using System;
namespace Kingdee.BOS.SyveDor.Util
{
	public class SortedObjectArray
	{
		private static int MIN_SIZE = 2;

		private static readonly double ALLOC_FACTOR = 1.5;

		/// <summary>
		/// Null until the first insert. Slots from _count upward are unused.
		/// </summary>
		protected internal object[] _array;

		protected int _count;

		public int Size
		{
			get
			{
				return this._count;
			}
		}

		public SortedObjectArray()
		{
			this._count = 0;
		}

		public override string ToString()
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder("[");
			if (!this.IsEmpty())
			{
				for (int i = 0; i < this._count; i++)
				{
					if (i != 0)
					{
						stringBuilder.Append(',');
					}
					stringBuilder.Append(this._array[i].ToString());
				}
			}
			stringBuilder.Append(']');
			return stringBuilder.ToString();
		}

		public void Clear()
		{
			if (!this.IsEmpty())
			{
				Array.Clear(this._array, 0, this._count);
				this._count = 0;
			}
		}

		public bool IsEmpty()
		{
			// Also true before the first insert, when no array exists yet.
			return this._count == 0 || this._array == null;
		}

		public object GetAt(int index)
		{
			return this._array[index];
		}

		public object GetLast()
		{
			object result;
			if (!this.IsEmpty())
			{
				result = this._array[this._count - 1];
			}
			else
			{
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Appends without a search when the last item is smaller than obj. An equal item is
		/// replaced rather than duplicated, and obj is returned either way.
		/// </summary>
		public object Insert(object obj)
		{
			object result = obj;
			if (this.IsEmpty())
			{
				this._array = new object[SortedObjectArray.MIN_SIZE];
				this._array[0] = obj;
				this._count = 1;
			}
			else
			{
				if (((IComparable)this._array[this._count - 1]).CompareTo(obj) < 0)
				{
					this.Append(obj);
				}
				else
				{
					int num = this.Search(obj);
					if (num >= 0)
					{
						this._array[num] = result;
					}
					else
					{
						// Decodes the insertion point, so a search result of -3 means position 2.
						num = -(num + 1);
						if (this._count + 1 > this._array.Length)
						{
							object[] array = new object[this.GetIncreasedCellsSize()];
							Array.Copy(this._array, 0, array, 0, num);
							Array.Copy(this._array, num, array, num + 1, this._count - num);
							this._array = array;
						}
						else
						{
							Array.Copy(this._array, num, this._array, num + 1, this._count - num);
						}
						this._array[num] = obj;
						this._count++;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Null entries are skipped, which matters when InsertAll passes in a backing array with
		/// unused trailing slots.
		/// </summary>
		public void InsertAll(object[] objs)
		{
			if (objs == null || objs.Length == 0)
			{
				return;
			}
			for (int i = 0; i < objs.Length; i++)
			{
				object obj = objs[i];
				if (obj != null)
				{
					this.Insert(obj);
				}
			}
		}

		public void InsertAll(SortedObjectArray soa)
		{
			if (soa == null || soa.Size == 0)
			{
				return;
			}
			this.InsertAll(soa._array);
		}

		/// <summary>
		/// Inserts at the given index without checking order, so the caller must choose a position
		/// that keeps the array sorted. A negative search result is accepted and decoded. On an
		/// empty array the position is ignored.
		/// </summary>
		public void Insert(int pos, object obj)
		{
			if (this.IsEmpty())
			{
				this._array = new object[SortedObjectArray.MIN_SIZE];
				this._array[0] = obj;
				this._count = 1;
				return;
			}
			if (pos < 0)
			{
				pos = -(pos + 1);
			}
			if (this._count + 1 > this._array.Length)
			{
				object[] array = new object[this.GetIncreasedCellsSize()];
				Array.Copy(this._array, 0, array, 0, pos);
				Array.Copy(this._array, pos, array, pos + 1, this._count - pos);
				this._array = array;
			}
			else
			{
				Array.Copy(this._array, pos, this._array, pos + 1, this._count - pos);
			}
			this._array[pos] = obj;
			this._count++;
		}

		private void Append(object obj)
		{
			if (this._count + 1 > this._array.Length)
			{
				object[] array = new object[this.GetIncreasedCellsSize()];
				Array.Copy(this._array, 0, array, 0, this._count);
				this._array = array;
			}
			this._array[this._count] = obj;
			this._count++;
		}

		public object Remove(object obj)
		{
			return this.RemoveByPos(this.Search(obj));
		}

		public object RemoveByPos(int pos)
		{
			if (pos < 0 || pos >= this._count)
			{
				return null;
			}
			object result = this._array[pos];
			int num = this._count - (pos + 1);
			if (num > 0)
			{
				Array.Copy(this._array, pos + 1, this._array, pos, num);
			}
			this._array[--this._count] = null;
			return result;
		}

		public object[] RemoveByPos(int pos, int pos2)
		{
			if (pos < 0 || pos >= this._count || pos2 < 0 || pos2 >= this._count || pos2 < pos)
			{
				return null;
			}
			int removedCount = pos2 - pos + 1;
			object[] array = new object[removedCount];
			Array.Copy(this._array, pos, array, 0, removedCount);
			int tailCount = this._count - (pos2 + 1);
			if (tailCount > 0)
			{
				Array.Copy(this._array, pos2 + 1, this._array, pos, tailCount);
			}
			// After the shift, the last removedCount slots are stale copies. They are cleared so that they
			// no longer hold references.
			Array.Clear(this._array, this._count - removedCount, removedCount);
			this._count -= removedCount;
			return array;
		}

		/// <summary>
		/// Grows by at least one slot, so lengths go 2, 3, 4, 6, 9 and so on.
		/// </summary>
		protected int GetIncreasedCellsSize()
		{
			return Math.Max(this._array.Length + 1, (int)((double)this._array.Length * SortedObjectArray.ALLOC_FACTOR));
		}

		/// <summary>
		/// Binary search over the live items. For [1, 3, 5] and 4, the range narrows to index 2 and
		/// the result is -3. An empty array gives -1, meaning position 0.
		/// </summary>
		public int Search(object obj)
		{
			int result;
			if (this.IsEmpty())
			{
				result = -1;
			}
			else
			{
				int i = 0;
				int high = this._count - 1;
				while (i <= high)
				{
					int middle = i + high >> 1;
					object middleItem = this._array[middle];
					int comparison = ((IComparable)middleItem).CompareTo(obj);
					if (comparison < 0)
					{
						i = middle + 1;
					}
					else
					{
						if (comparison <= 0)
						{
							result = middle;
							return result;
						}
						high = middle - 1;
					}
				}
				result = -(i + 1);
			}
			return result;
		}

		public void TrimToSize()
		{
			object[] array = new object[this._count];
			Array.Copy(this._array, 0, array, 0, this._count);
			this._array = array;
		}

		/// <summary>
		/// Removes null entries by shifting each run of nulls out and clearing the freed tail,
		/// keeping the rest in order. Returns true if any entries were removed.
		/// </summary>
		public bool Reduce()
		{
			int count = this._count;
			int i = 0;
			while (i < this._count)
			{
				int runStart;
				int runEnd;
				runStart = (runEnd = i);
				while (runEnd < this._count && this._array[runEnd] == null)
				{
					runEnd++;
				}
				if (runStart != runEnd)
				{
					int tailLength = this._count - runEnd;
					Array.Copy(this._array, runEnd, this._array, runStart, tailLength);
					int nullCount = runEnd - runStart;
					Array.Clear(this._array, this._count - nullCount, nullCount);
					this._count -= nullCount;
				}
				i++;
			}
			return count != this._count;
		}
	}
}
