/*
 * Process-wide queue of statements waiting to be sent. Any thread may call Add, and the sender
 * drains everything with TakeAll.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Kingdee.BOS.Performance
{
    /// <summary>
    /// 已结束事务和事件的INSERT语句缓存，等待发送到性能数据服务器（IPerformanceService.PublisherPerformanceData）。
    /// 超过上限时丢弃最早的语句。
    /// </summary>
    public static class PerfDataCache
    {
        private const int MaxCount = 10000;

        private static readonly ConcurrentQueue<string> sqls = new ConcurrentQueue<string>();

        public static void Add(IEnumerable<string> statements)
        {
            foreach (string sql in statements)
            {
                if (string.IsNullOrEmpty(sql))
                {
                    continue;
                }
                sqls.Enqueue(sql);
            }
            string dropped;
            // Null or empty statements are skipped. After adding, the oldest entries are dropped
            // until 10000 remain: 9998 queued plus 5 new means 3 are dropped.
            while (sqls.Count > MaxCount && sqls.TryDequeue(out dropped))
            {
            }
        }

        /// <summary>
        /// 取出全部缓存的语句
        /// </summary>
        public static List<string> TakeAll()
        {
            var result = new List<string>();
            string sql;
            while (sqls.TryDequeue(out sql))
            {
                result.Add(sql);
            }
            return result;
        }
    }
}
