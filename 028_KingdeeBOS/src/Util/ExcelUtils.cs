/*
 * Cleans sheet names and tracks background export jobs per database in two in-memory queues,
 * waiting and running. Each queue is a static map from ctx.DBId to an inner map from record id to
 * the Unix time in milliseconds when the record entered that queue. The state is shared by every
 * caller in the process and is not persisted. A record moves through JoinToExportQueue, then
 * SetExportRunning, which moves it from waiting to running, and then RemoveExport. The position
 * methods rank a record by how many entries in the same queue carry an earlier timestamp.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// Excel及后台导出队列帮助类
    /// </summary>
    public static class ExcelUtils
    {
        /// <summary>
        /// Length limit offered to callers; GetValidSheetName itself does not shorten names.
        /// </summary>
        public const int SheetNameMaxLength = 31;
        /// <summary>
        /// Both the ASCII and the full-width forms of the colon and the question mark are listed,
        /// and every occurrence of each entry is removed.
        /// </summary>
        private static readonly string[] illegalExcelSheetName = new string[]
        {
            ":",
            "：",
            @"\",
            @"/",
            "?",
            "？",
            "*",
            "[",
            "]"
        };

        /// <summary>
        /// 从excel获取有效sheetname值
        /// </summary>
        /// <param name="sheetName"></param>
        /// <returns></returns>
        public static string GetValidSheetName(string sheetName)
        {
            string defaultStr = "Sheet1";
            // Trim runs before the blank check, so sheetName must not be null.
            sheetName = sheetName.Trim();
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(sheetName))
            {
                return defaultStr;
            }
            // Characters are removed after trimming, and the result is not trimmed again. For
            // example, "  [Q1]: " gives "Q1", "a : b" gives "a  b", and "??" ends up empty and
            // falls back to "Sheet1".
            sheetName = illegalExcelSheetName.Aggregate<string,string>(sheetName, (current, t) => current.Replace(t, string.Empty));
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(sheetName))
            {
                return sheetName;
            }
            return defaultStr;
        }

        /// <summary>
        /// 排队的防止永远排不上队，此为等待队列（不运行）
        /// </summary>
        private static ConcurrentDictionary<string, ConcurrentDictionary<long, long>> dicWaitingQueue = new
            ConcurrentDictionary<string, ConcurrentDictionary<long, long>>();
        /// <summary>
        /// 排队的防止永远排不上队，此为运行队列（正在运行）
        /// </summary>
        private static ConcurrentDictionary<string, ConcurrentDictionary<long, long>> dicRunningQueue = new
            ConcurrentDictionary<string, ConcurrentDictionary<long, long>>();

        /// <summary>
        /// 加入后台导出到等待队列
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="recId"></param>
        public static void JoinToExportQueue(Context ctx, long recId)
        {
            ConcurrentDictionary<long, long> q = GetWaitingQueue(ctx);
            // Indexer assignment adds or overwrites, so joining again refreshes the timestamp and
            // moves the record to the back of the waiting order.
            q[recId] = DateTimeOffset.Now.ToUnixTimeMilliseconds();
        }

        /// <summary>
        /// 加入后台运行任务队列中
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="recId"></param>
        public static void SetExportRunning(Context ctx, long recId)
        {
            ConcurrentDictionary<long, long> waitingQueue = GetWaitingQueue(ctx);
            if (waitingQueue.ContainsKey(recId))
            {
                long ticks;
                // The record gets a fresh timestamp when it enters the running queue, so its
                // running position reflects when it started. A record that was never waiting is
                // still added.
                waitingQueue.TryRemove(recId, out ticks);
            }

            ConcurrentDictionary<long, long> q = GetRunningQueue(ctx);
            q[recId] = DateTimeOffset.Now.ToUnixTimeMilliseconds();
        }

        /// <summary>
        /// 获取执行中的导出任务数
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static int GetRunningExportCount(Context ctx)
        {
            return GetRunningQueue(ctx).Count;
        }

        /// <summary>
        /// 获取导出队列总数（正在执行+等待执行）
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public static int GetRunningAndWaitingExportCount(Context ctx)
        {
            return GetRunningQueue(ctx).Count + GetWaitingQueue(ctx).Count;
        }
        /// <summary>
        /// 是否在导出队列中
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="recId"></param>
        /// <returns></returns>
        public static bool IsInExportQueue(Context ctx, long recId)
        {
            if (GetWaitingQueue(ctx).ContainsKey(recId))
            {
                return true;
            }
            if (GetRunningQueue(ctx).ContainsKey(recId))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取任务在正在运行的数组中运行的顺序（默认：为运行中的总数）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="recId"></param>
        /// <returns></returns>
        public static int GetExportRunningPosition(Context ctx, long recId)
        {
            ConcurrentDictionary<long, long> queue = GetRunningQueue(ctx);
            if (queue.TryGetValue(recId, out var ticks))
            {
                // Position is the number of running entries with a strictly earlier timestamp.
                // With entries at 100, 200 and 200 ms, the first record gets 0 and both later ones
                // get 1.
                return queue.Count(q => q.Value < ticks);
            }
            // A record that is not running is ranked after every running entry.
            return queue.Count;
        }

        /// <summary>
        /// 获取任务在等待运行的数组中的顺序（默认值：为0）
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="recId"></param>
        /// <returns></returns>
        public static int GetExportWaitingPosition(Context ctx, long recId)
        {
            ConcurrentDictionary<long, long> queue = GetWaitingQueue(ctx);
            if (queue.TryGetValue(recId, out var ticks))
            {
                return queue.Where(q => q.Value < ticks).Count();
            }
            // A record that is not waiting reports 0, the same value as the record at the head of
            // the waiting queue.
            return 0;
        }

        /// <summary>
        /// 从队列中移出
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="recId"></param>
        public static void RemoveExport(Context ctx, long recId)
        {
            // Removes the record from both queues, so this works whatever stage the record
            // reached; unknown ids are ignored.
            long ticks;
            // 删除正在运行队列中的数据
            ConcurrentDictionary<long, long> queue = GetRunningQueue(ctx);
            if (queue.ContainsKey(recId))
            {
                queue.TryRemove(recId, out ticks);
            }
            // 删除等待队列数据
            ConcurrentDictionary<long, long> waitingQueue = GetWaitingQueue(ctx);
            if (waitingQueue.ContainsKey(recId))
            {
                waitingQueue.TryRemove(recId, out ticks);
            }
        }

        /// <summary>
        /// 清空导出对列
        /// </summary>
        /// <param name="ctx"></param>
        public static void ClearExportQueue(Context ctx)
        {
            // Clears only the queues for ctx.DBId; other databases keep their entries.
            GetRunningQueue(ctx).Clear();
            GetWaitingQueue(ctx).Clear();
        }

        /// <summary>
        /// Returns the inner map for ctx.DBId, creating and storing an empty one on first use, so
        /// the queue methods always get a map to work on.
        /// </summary>
        private static ConcurrentDictionary<long, long> GetWaitingQueue(Context ctx)
        {
            if (dicWaitingQueue.ContainsKey(ctx.DBId))
            {
                return dicWaitingQueue[ctx.DBId];
            }
            else
            {
                var queue = new ConcurrentDictionary<long, long>();
                dicWaitingQueue[ctx.DBId] = queue;
                return queue;
            }
        }

        /// <summary>
        /// Same lookup-or-create as GetWaitingQueue, applied to the running map.
        /// </summary>
        private static ConcurrentDictionary<long, long> GetRunningQueue(Context ctx)
        {
            if (dicRunningQueue.ContainsKey(ctx.DBId))
            {
                return dicRunningQueue[ctx.DBId];
            }
            else
            {
                var queue = new ConcurrentDictionary<long, long>();
                dicRunningQueue[ctx.DBId] = queue;
                return queue;
            }
        }
    }
}
