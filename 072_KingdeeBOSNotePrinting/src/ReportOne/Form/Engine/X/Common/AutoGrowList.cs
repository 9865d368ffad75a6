/*
 * An ArrayList subclass that pads with nulls instead of throwing when its added methods reach past
 * the end. ensureIndex does the padding, and getSure, set and setSize build on it. The inherited
 * indexer and methods keep ArrayList's own bounds checks.
 */
using System;
using System.Collections;

namespace Kingdee.BOS.NotePrinting.ReportOne.Form.Engine.X.Common
{
    /**
      * <p>只会自动增长的Vector。 扩充了：</p>
      * <ul>
      * <li/>按下标范围设置对象的操作
      * <li/>按下标的依序直接安插
      * <li/>新建依size操作
      *</ul>
      */
    public class AutoGrowList : ArrayList
    {
        public AutoGrowList()
        {
        }

        /**
         * Constructs an empty list with the specified initial capacity.
         *
         * @param   initialCapacity   the initial capacity of the list.
         */
        public AutoGrowList(int initialCapacity)
            : base(initialCapacity)
        {

        }

        public AutoGrowList(ICollection c)
            : base(c)
        {
        }

        /// <summary>
        /// Appends index - Count + 1 nulls when index is past the end. For example, with Count 3
        /// and index 5, it adds 3 nulls, so Count becomes 6 and index 5 exists.
        /// </summary>
        private void ensureIndex(int index)
        {
            if (index >= Count)
            {
                for (int i = index - Count; i >= 0; i--)
                {
                    Add(null);
                }
            }
        }

        public Object getSure(int index)
        {
            ensureIndex(index);
            return base[index];
        }

        public Object set(int index, Object element)
        {
            ensureIndex(index);
            base[index] = element;
            return element;
        }

        /// <summary>
        /// Pads with nulls or drops trailing entries until Count equals x. From Count 3, setSize(5)
        /// pads to 5 entries, while setSize(1) removes entries 1 and 2.
        /// </summary>
        public void setSize(int x)
        {
            int size = Count;
            if (x > size)
                ensureIndex(x - 1);
            else if (x < size)
                RemoveRange(x, size - x);
        }

    }
}
