/*
 * Tracks running imports per database and limits how many may run at the same time. A static map
 * keyed by the context's DBId holds one concurrent set of record IDs for each database.
 * SetImportRunning and RemoveImport add and drop IDs, and the size of the set drives the
 * CheckImportQueue overloads. The overloads that take a recId check the limit and then register
 * the ID, while the others only check. A registered ID must be removed with RemoveImport when its
 * import ends, or its slot stays taken.
 */
using System;
using System.Collections.Concurrent;

namespace Kingdee.BOS.Util
{
    public static class ImportQueueUtils
    {
        /// <summary>
        /// Each inner dictionary works as a set, with the record ID as both key and value, so
        /// registering the same ID twice still counts once.
        /// </summary>
        private static ConcurrentDictionary<string, ConcurrentDictionary<string, string>> dicRunningQueue = new ConcurrentDictionary<string, ConcurrentDictionary<string, string>>();

        /// <summary>
        /// The first call for a DBId creates and stores an empty set, and later calls for that DBId
        /// share it.
        /// </summary>
        private static ConcurrentDictionary<string, string> GetRunningQueue(Context ctx)
        {
            if (dicRunningQueue.ContainsKey(ctx.DBId))
            {
                return dicRunningQueue[ctx.DBId];
            }
            ConcurrentDictionary<string, string> queue = new ConcurrentDictionary<string, string>();
            dicRunningQueue[ctx.DBId] = queue;
            return queue;
        }

        public static void SetImportRunning(Context ctx, string recId)
        {
            GetRunningQueue(ctx)[recId] = recId;
        }

        public static int GetRunningImportCount(Context ctx)
        {
            return GetRunningQueue(ctx).Count;
        }

        /// <summary>
        /// Removing an ID that was never registered leaves the set unchanged.
        /// </summary>
        public static void RemoveImport(Context ctx, string recId)
        {
            string val;
            var queue = GetRunningQueue(ctx);
            if (queue.ContainsKey(recId))
            {
                queue.TryRemove(recId, out val);
            }
        }
        public static void ClearImportQueue(Context ctx)
        {
            GetRunningQueue(ctx).Clear();
        }

        [Obsolete]
        /// <summary>
        /// 后台排队校验引入队列，返回false表示此时正在引入的排队的已达上限
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="recId">单据ID，也可以是其他GUID</param>
        /// <param name="notice">队列达到上限的提示</param>
        /// <returns></returns>
        public static bool CheckImportQueue(Context ctx, string recId, Action<string> notice)
        {
            // The limit comes from the ImportParalleNumber configuration setting.
            int paralleNum = KDConfiguration.Current.ImportParalleNumber;
            return CheckImportQueue(ctx, recId, paralleNum, notice);
        }

        /// <summary>
        /// 后台排队校验引入队列，返回false表示此时正在引入的排队的已达上限
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="recId">单据ID，也可以是其他GUID</param>
        /// <param name="paralleNum">自定义的队列大小</param>
        /// <param name="notice">队列达到上限的提示</param>
        /// <returns></returns>
        public static bool CheckImportQueue(Context ctx, string recId, int paralleNum, Action<string> notice)
        {
            // A limit of 0 turns off throttling, so the call returns true without registering
            // recId.
            if (paralleNum == 0)
            {
                return true;
            }
            int runingCount = GetRunningImportCount(ctx);
            // With a limit of 3 and three IDs running, notice is raised and false is returned;
            // with two running, recId is added and the count becomes 3.
            if (runingCount >= paralleNum)
            {
                if (notice != null)
                {
                    notice(GetMsg(ctx));
                }
                return false;
            }
            SetImportRunning(ctx, recId);
            return true;
        }

        [Obsolete]
        /// <summary>
        /// 切换后台，UI执行排队的引入操作，那么只能查询队列排队数里同来操作限制。
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="notice">队列达到上限的提示</param>
        /// <returns></returns>
        public static bool CheckImportQueue(Context ctx, Action<string> notice)
        {
            int paralleNum = KDConfiguration.Current.ImportParalleNumber;
            return CheckImportQueue(ctx, paralleNum, notice);
        }

        /// <summary>
        /// 切换后台，UI执行排队的引入操作，那么只能查询队列排队数里同来操作限制。
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="paralleNum">自定义的队列大小</param>
        /// <param name="notice">队列达到上限的提示</param>
        /// <returns></returns>
        public static bool CheckImportQueue(Context ctx, int paralleNum, Action<string> notice)
        {
            // This is the same check as the overload above, but nothing is registered, so passing
            // it does not reserve a slot.
            if (paralleNum == 0)
            {
                return true;
            }
            int runingCount = GetRunningImportCount(ctx);
            if (runingCount >= paralleNum)
            {
                if (notice != null)
                {
                    notice(GetMsg(ctx));
                }
                return false;
            }
            return true;
        }

        private static string GetMsg(Context ctx)
        {
            // The placeholder in the localized resource string is filled with the running count at
            // the moment the message is built.
            var msg = string.Format(Kingdee.BOS.Resource.ResManager.LoadKDString("为了保障您的业务顺畅，系统对引入操作进行了限流。当前同时引入人数已达上限{0}人，请等待其他用户引入完成后再操作。", "00215190000008668", Kingdee.BOS.Resource.SubSystemType.BOS), GetRunningImportCount(ctx));
            return msg;
        }
    }
}
