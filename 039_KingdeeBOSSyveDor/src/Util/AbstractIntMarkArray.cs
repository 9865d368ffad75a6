/*
 * A sorted, growable array of entries keyed by their IntMark, which stays in strictly ascending
 * order so that Search can binary search it. Subclasses supply the largest mark allowed through
 * GetIndexLimit, and that limit also caps how far the backing array grows. Single inserts place an
 * entry in sorted position. Range Insert and Remove shift the marks of later entries and cut off
 * those that would pass the limit, returning the entries taken out. GetProperPos turns a mark into
 * an array position and is shared by range removal, Subset and the row iterators.
 */
using System;
using System.Linq;
using System.Text;

namespace Kingdee.BOS.SyveDor.Util
{
    abstract public class AbstractIntMarkArray
    {
        /// <summary>
        /// The first allocation holds four entries, and each growth multiplies capacity by 1.5,
        /// bounded by the index limit.
        /// </summary>
        static readonly int MIN_SIZE = 4;

        static readonly float ALLOC_FACTOR = 1.5F;

        /// <summary>
        /// Only the first _count slots are in use, sorted by IntMark with no duplicate marks; slots
        /// past _count are kept null.
        /// </summary>
        protected IIntMarkEntry[] _array;

        protected int _count;

        protected abstract int GetIndexLimit();

        protected AbstractIntMarkArray()
        {
            _array = null;
            _count = 0;
        }

        public string ToString()
        {
            StringBuilder buf = new StringBuilder("[");
            if (!(IsNull()))
            {
                for (int i = 0; i < _count; i++)
                {
                    if (i != 0) { buf.Append(','); }
                    buf.Append(_array[i].ToString());
                }
            }
            buf.Append(']');
            return buf.ToString();
        }

        public int Size
        {
            get
            {
                return _count;
            }
        }

        public bool IsNull()
        {
            return (_count == 0 || _array == null);
        }

        /// <summary>
        /// Nulls the used slots but keeps the allocated capacity for reuse.
        /// </summary>
        public void Clear()
        {
            if (_array != null)
            {
                Array.Clear(_array, 0, _count);
            }
            _count = 0;
        }

        /// <summary>
        /// Reads the last used slot, which holds the largest mark because the array is sorted;
        /// returns -1 when empty.
        /// </summary>
        public int GetMaxIntMark()
        {
            return IsNull() ? -1 : _array[_count - 1].IntMark;
        }


        /// <summary>
        /// Counts every call that returned non-null, which includes duplicates where the already
        /// stored entry is returned instead of the new one.
        /// </summary>
        public int Insert(IIntMarkEntry[] aIns)
        {
            int ins_count = 0;
            if (aIns != null)
            {
                for (int i = 0; i < aIns.Length; i++)
                {
                    if (Insert(aIns[i]) != null)
                    {
                        ins_count++;
                    }
                }
            }
            return ins_count;
        }

        /// <summary>
        /// Returns null and stores nothing when the mark exceeds the limit. A mark above the
        /// current last one goes through the cheaper Append path. An existing mark returns the
        /// stored entry and leaves e unstored.
        /// </summary>
        public IIntMarkEntry Insert(IIntMarkEntry e)
        {
            int intMark = e.IntMark;
            if (intMark > GetIndexLimit())
            {
                return null;
            }
            IIntMarkEntry ret = e;
            if (IsNull())
            {
                if (_array == null)
                {
                    _array = new IIntMarkEntry[AbstractIntMarkArray.MIN_SIZE];
                }
                _array[0] = e;
                _count = 1;
            }
            else
            {
                if (_array[_count - 1].IntMark < intMark)
                {
                    Append(e);
                }
                else
                {
                    int pos = Search(intMark);
                    if (pos >= 0)
                    {
                        ret = _array[pos];
                    }
                    else
                    {
                        // Decodes Search's negative result back to an insertion index: -3 becomes
                        // 2.
                        pos = -(pos + 1);
                        if (_count + 1 > _array.Length)
                        {
                            // When full, the array is copied into a larger one, leaving a gap at
                            // pos in the same pass.
                            IIntMarkEntry[] strs = new IIntMarkEntry[GetIncreasedCellsSize()];
                            System.Array.Copy(_array, 0, strs, 0, pos);
                            System.Array.Copy(_array, pos, strs, pos + 1, _count - pos);
                            _array = strs;
                        }
                        else
                        {
                            System.Array.Copy(_array, pos, _array, pos + 1, _count - pos);
                        }
                        _array[pos] = e;
                        _count++;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 在指定位置插入此索引项
        /// </summary>
        /// <param name="e"></param>
        /// <param name="pos"></param>
        public void Insert(IIntMarkEntry e, int pos)
        {
            int intMark = e.IntMark;
            if (intMark > GetIndexLimit())
            {
                return;
            }
            if (IsNull())
            {
                if (_array == null)
                {
                    _array = new IIntMarkEntry[AbstractIntMarkArray.MIN_SIZE];
                }
                _array[0] = e;
                _count = 1;
                return;
            }
            else
            {
                pos = -(pos + 1);
                if (_count + 1 > _array.Length)
                {
                    IIntMarkEntry[] strs = new IIntMarkEntry[GetIncreasedCellsSize()];
                    System.Array.Copy(_array, 0, strs, 0, pos);
                    //从pos后面第一个开始复制
                    if (_count > pos)
                    {
                        System.Array.Copy(_array, pos, strs, pos + 1, _count - pos);
                    }
                    _array = strs;
                }
                else
                {
                    // When pos equals _count the entry goes at the end, so nothing needs to move.
                    if (_count > pos) //否则就是尾部insert，不需要异动后面的元素
                    {
                        System.Array.Copy(_array, pos, _array, pos + 1, _count - pos);
                    }
                }
                _array[pos] = e;
                _count++;
            }
        }
        protected void Append(IIntMarkEntry e)
        {
            if (_count + 1 > _array.Length)
            {
                IIntMarkEntry[] strs = new IIntMarkEntry[GetIncreasedCellsSize()];
                System.Array.Copy(_array, 0, strs, 0, _count);
                _array = strs;
            }
            _array[_count] = e;
            _count++;
        }

        /// <summary>
        /// Grows by half: lengths go 4, 6, 9, 13, and so on, but never past GetIndexLimit() + 1
        /// slots.
        /// </summary>
        private int GetIncreasedCellsSize()
        {
            return Math.Min(GetIndexLimit() + 1, Math.Max(AbstractIntMarkArray.MIN_SIZE, (int)(_array.Length * ALLOC_FACTOR)));
        }

        /// <summary>
        /// Binary search over the used slots: returns the index of an exact match, or -(insertion
        /// index + 1). With marks [1,4,7], searching 5 returns -3, and an empty array returns -1.
        /// </summary>
        public int Search(int intMark)
        {
            if (IsNull())
            {
                return -1;
            }
            int low = 0;
            int high = _count - 1;
            while (low <= high)
            {
                int middle = (low + high) >> 1;
                int midVal = _array[middle].IntMark;
                if (midVal < intMark)
                {
                    low = middle + 1;
                }
                else if (midVal > intMark)
                {
                    high = middle - 1;
                }
                else
                {
                    return middle;
                }
            }
            return -(low + 1);
        }

        /// <summary>
        /// Opens a gap of to - from + 1 columns at from by raising the marks of every entry at or
        /// after from, but only when updateIntMark is set. The first entry that would pass the
        /// limit, and every entry after it, is cut off and returned. With limit 10 and marks
        /// [2,5,9], inserting 4..5 moves 5 to 7 and cuts off 9.
        /// </summary>
        public IIntMarkEntry[] Insert(int from, int to, bool updateIntMark)
        {
            int indexLimit = GetIndexLimit();
            from = Math.Min(from, indexLimit);
            to = Math.Min(to, indexLimit);

            // Both ends are clamped to the limit first, so a range starting past the limit is not
            // rejected by this check.
            if (from > to)
            {
                return null;
            }
            int count = to - from + 1; //被插入的格子数
            IIntMarkEntry[] ret = null;

            int pos = GetProperPos(from, false);
            for (; pos < _count; pos++)
            {
                IIntMarkEntry e = _array[pos];
                if (e.IntMark + count > indexLimit)
                {
                    break;
                }
                if (updateIntMark)
                {
                    e.IntMark = e.IntMark + count;
                }
            }
            if (pos < _count)
            {
                ret = new IIntMarkEntry[(_count - pos)];
                System.Array.Copy(_array, pos, ret, 0, ret.Length);
                System.Array.Clear(_array, pos, _count - pos);
                _count -= ret.Length;
            }
            return ret;
        }

        public IIntMarkEntry Remove(int intMark)
        {
            return RemoveByPos(Search(intMark));
        }

        /// <summary>
        /// Returns null for any position outside the used slots; otherwise later entries move down
        /// one slot and the freed last slot is nulled.
        /// </summary>
        public IIntMarkEntry RemoveByPos(int pos)
        {
            if (pos < 0 || pos >= _count)
            {
                return null;
            }
            IIntMarkEntry ret = _array[pos];
            int move_rec_cnt = _count - (pos + 1);
            System.Array.Copy(_array, pos + 1, _array, pos, move_rec_cnt);
            _array[_count = _count - 1] = null;
            return ret;
        }

        /// <summary>
        /// Removes the entries whose marks fall within from..to and returns them, or returns null
        /// when none do. When updateIntMark is set, every later entry's mark drops by the range
        /// width even if nothing was removed. With marks [2,5,9], removing 4..6 takes out 5 and
        /// moves 9 to 6.
        /// </summary>
        public IIntMarkEntry[] Remove(int from, int to, bool updateIntMark)
        {
            int indexLimit = GetIndexLimit();
            from = Math.Min(from, indexLimit);
            to = Math.Min(to, indexLimit);
            if (from > to)
            {
                return null;
            }
            int f = GetProperPos(from, false);
            int l = GetProperPos(to, true);
            IIntMarkEntry[] ret = null;

            if (f <= l)
            {
                ret = new IIntMarkEntry[(l - f + 1)];
                System.Array.Copy(_array, f, ret, 0, ret.Length);
                int move_rec_cnt = _count - (l + 1);
                System.Array.Copy(_array, l + 1, _array, f, move_rec_cnt);
                System.Array.Clear(_array, (_count - ret.Length), ret.Length);
                _count -= ret.Length;
            }
            if (updateIntMark)
            {
                int count = to - from + 1; //被移除的格子数
                for (; f < _count; f++)
                {
                    IIntMarkEntry e = _array[f];
                    e.IntMark = e.IntMark - count;
                }
            }
            return ret;
        }

        /// <summary>
        /// Shrinks capacity to exactly _count; an empty array is left untouched.
        /// </summary>
        public void TrimToSize()
        {
            if (!IsNull())
            {
                IIntMarkEntry[] newArray = new IIntMarkEntry[_count];
                System.Array.Copy(_array, 0, newArray, 0, _count);
                _array = newArray;
            }
        }

        /// <summary>
        /// Maps a mark to an array position. An exact match returns its own position. On a miss,
        /// bLater false gives the first position with a larger mark, and bLater true gives the last
        /// position with a smaller mark. With marks [1,4,7] and index 5, these are 2 and 1; they
        /// can be _count or -1 at the ends.
        /// </summary>
        public int GetProperPos(int index, bool bLater)
        {
            int i = Search(index);
            if (i < 0)
            {
                i = -(i + 1);
                if (bLater)
                {
                    i--;
                }
            }
            return i;
        }

        /// <summary>
        /// Copies the entries with marks in from..to without removing them, or returns null when
        /// none fall in the range.
        /// </summary>
        public IIntMarkEntry[] Subset(int from, int to)
        {
            IIntMarkEntry[] ret = null;
            int f = GetProperPos(from, false);
            int l = GetProperPos(to, true);
            if (f <= l)
            {
                ret = new IIntMarkEntry[(l - f + 1)];
                System.Array.Copy(_array, f, ret, 0, ret.Length);
            }
            return ret;
        }
    }
}
