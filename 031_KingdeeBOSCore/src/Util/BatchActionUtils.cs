/*
 * Splits a sequence into consecutive chunks of at most batchMaxCount items and hands each chunk to
 * a callback, in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.Util
{
    public class BatchActionUtils
    {
        /// <summary>
        /// 批处理
        /// </summary>
        /// <param name="items">待处理的数据集</param>
        /// <param name="batchMaxCount">最大批处理数</param>
        /// <param name="batchAction">批处理操作</param>
        public static void BacthDo<T>(IEnumerable<T> items, int batchMaxCount, Action<IEnumerable<T>> batchAction)
        {
            if (batchAction == null)
            {
                throw new ArgumentException("the batchAction parameter is null.");
            }
            if (batchMaxCount < 0)
            {
                throw new ArgumentException("the batchMaxCount less then zero.");
            }
            var count = items.Count();
            // A sequence no longer than the limit goes to the callback whole and unchanged,
            // including an empty one.
            if (count <= batchMaxCount)
            {
                batchAction(items);
                return;
            }
            var batchCount = 0;
            var curCount = 0;
            var batchList = new List<T>();
            foreach (var item in items)
            {
                batchList.Add(item);
                batchCount++;
                // A chunk is flushed when it reaches the limit or at the last item; for example, 5
                // items with a limit of 2 give chunks of 2, 2 and 1. Each flush passes a copy, and
                // a fresh list then collects the next chunk.
                if (count == curCount + 1 || batchCount >= batchMaxCount)
                {
                    batchAction(batchList.ToList());
                    batchList = new List<T>();
                    batchCount = 0;
                }
                curCount++;
            }
        }
    }
}
