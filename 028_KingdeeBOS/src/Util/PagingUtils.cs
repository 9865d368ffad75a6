/*
 * Splits a sequence into consecutive pages of at most iMaxCount items, keeping their order; empty
 * input yields an empty list.
 */
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Util
{
    public class PagingUtils 
    {
        /// <summary>
        /// 将一个数据集分页
        /// </summary>
        /// <typeparam name="T">集合项的数据类型</typeparam>
        /// <param name="items">要分页的集合</param>
        /// <param name="iMaxCount">每页最大数量</param>
        /// <returns>已分页的(二维)集合</returns>
        public static List<List<T>> PagingList<T>(IEnumerable<T> items, int iMaxCount)
        {
            List<List<T>> result = new List<List<T>>();
            if (ListUtils.IsEmpty(items))
            {
                return result;
            }
            // The count is taken up front so that the last, possibly partial page is added when
            // the final item is reached; the sequence is enumerated twice.
            int iCount = items.Count();
            int iCurCcount = 0;
            int iNewPageCount = 0;
            List<T> subItems = new List<T>();
            foreach (T item in items)
            {
                // A full page is added only when the next item arrives: 5 items with iMaxCount 2
                // give pages [1,2], [3,4] and [5].
                if (iNewPageCount == iMaxCount)
                {
                    result.Add(subItems);
                    subItems = new List<T>();
                    iNewPageCount = 0;
                }
                subItems.Add(item);
                iNewPageCount++;
                iCurCcount++;
                if (iCurCcount == iCount)
                {
                    result.Add(subItems);
                }
            }
            return result;
        }
    }
}
