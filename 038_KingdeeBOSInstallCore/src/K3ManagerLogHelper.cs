/*
 * Reporter that sends queued install log batches to a management url through ApiClient, with a
 * retry queue for failed sends. Before each send it fills GlobalDCId on messages that carry a
 * DCId, asking the url once per DCId and caching non-empty answers. A failed send puts the batch
 * on a static unfinished queue and starts a single retry loop. That loop waits RetryInterval
 * seconds, resends everything queued, and repeats until the queue is empty or RetryCount rounds
 * have failed.
 */
using Kingdee.BOS.Install.Core.WebApi;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Collections.Generic;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Install.Core
{
    public class K3ManagerLogHelper : InstallLogAdapter
    {
        /// <summary>
        /// Static, so every instance shares this cache, and each run of the constructor empties it.
        /// </summary>
        private static Dictionary<string, string> globalDCIdCache = new Dictionary<string, string>();
        private static ConcurrentQueue<ReportInstallerArg> unfinishQueue;

        protected static ConcurrentQueue<ReportInstallerArg> UnfinishQueue
        {
            get
            {
                if (unfinishQueue == null)
                {
                    unfinishQueue = new ConcurrentQueue<ReportInstallerArg>();
                }
                return unfinishQueue;
            }
        }

        /// <summary>
        /// Protected: instances come only from CreateInstance, which shares the base singleton with
        /// MCLogHelper. If MCLogHelper was built first, this type is never instantiated.
        /// </summary>
        protected K3ManagerLogHelper(string mcUrl) : base(mcUrl)
        {
            globalDCIdCache.Clear();
        }

        public static IInstallLog CreateInstance(string mcUrl)
        {
            if (logInstance == null)
            {
                lock (syncLock)
                {
                    if (logInstance == null)
                        logInstance = new K3ManagerLogHelper(mcUrl);
                }
            }
            return logInstance;
        }

        protected override void Log(ReportInstallerArg arg)
        {
            // Without a url, nothing is sent and the batch is not put on the retry queue.
            if (!string.IsNullOrWhiteSpace(MCUrl) && arg != null )
            {
                try
                {
                    ApiClient.CreateInstance(MCUrl).ReportInstallLog(arg);
                }
                catch (Exception)
                {
                    // On a failed send, the whole batch moves to the retry queue rather than being
                    // lost.
                    UnfinishQueue.Enqueue(arg);
                    BeginUnFinishTask();
                }
            }
        }

        protected override void BeforeLog(ReportInstallerArg arg)
        {
            if (!string.IsNullOrWhiteSpace(MCUrl) && arg != null && arg.Logs != null && arg.Logs.Count > 0)
            {
                foreach (var item in arg.Logs)
                {
                    if (!string.IsNullOrWhiteSpace(item.DCId))
                    {
                        item.GlobalDCId = GetGlobalDCId(MCUrl, item.DCId);
                    }
                }
            }
        }

        private static string GetGlobalDCId(string mcUrl, string dcId)
        {
            string value = string.Empty;
            if (!string.IsNullOrWhiteSpace(mcUrl) && !string.IsNullOrWhiteSpace(dcId))
            {
                // A DCId whose lookup returned empty or threw is not cached, so it is asked again
                // on every later batch.
                if (globalDCIdCache.ContainsKey(dcId))
                {
                    globalDCIdCache.TryGetValue(dcId, out value);
                    return value;
                }
                try
                {
                    value = ApiClient.CreateInstance(mcUrl).GetGlobalDCId(dcId);
                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        globalDCIdCache.Add(dcId, value);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("", "K3ManagerLogHelper.GetGlobalDCId Fail", ex);
                }
            }
            return value;
        }

        /// <summary>
        /// Counts retry rounds. It is incremented at the start of each round and reset to 0 when
        /// the queue empties or the retry limit is reached.
        /// </summary>
        private static int failCount = 0;
        private static bool unfinishQueueEnable = false;
        private static readonly object unfinishQueueRollLock = new object();
        private DateTime unfinishBeginTime = DateTime.MinValue;
        private void BeginUnFinishTask()
        {
            if (!unfinishQueueEnable && UnfinishQueue.Count > 0)
            {
                // Same double check as BeginLog: only one retry loop runs while
                // unfinishQueueEnable is true.
                lock (this.GetType())
                {
                    if (!unfinishQueueEnable)
                    {
                        unfinishQueueEnable = true;
                        Action action = delegate
                        {
                            DoUnFinishTask();
                        };
                        action.BeginInvoke(null, null);
                    }
                }
            }
        }

        private void DoUnFinishTask()
        {
            failCount++;
            // RetryInterval is in seconds, so a value of 120 sleeps 120000 ms before this round
            // sends anything.
            int delay = InstallLogUtil.RetryInterval * 1000;
            int retryCount = InstallLogUtil.RetryCount;
            Thread.Sleep(delay);
            List<ReportInstallerArg> tmpList = new List<ReportInstallerArg>();
            while (unfinishQueueEnable)
            {
                if (UnfinishQueue.Count > 0)
                {
                    lock (unfinishQueueRollLock)
                    {
                        ReportInstallerArg arg;
                        UnfinishQueue.TryDequeue(out arg);
                        try
                        {
                            BeforeLog(arg);
                            ApiClient.CreateInstance(MCUrl).ReportInstallLog(arg);
                        }
                        catch (Exception ex)
                        {
                            // Errors are written to the log only from the third round on, for
                            // example when failCount is 3.
                            if (failCount > 2)
                            {
                                Logger.Error("", string.Format("K3ManagerLogHelper.Log(To MC) Fail, RetryCount:{0}", failCount), ex);
                            }
                            // Failed batches are held aside rather than requeued at once. The
                            // inner loop then ends when the queue empties instead of resending the
                            // same batch immediately.
                            tmpList.Add(arg);
                        }
                    }
                }
                if (UnfinishQueue.Count == 0)
                {
                    break;
                }
            }
            // On full success the flag is cleared and BeginUnFinishTask is called again, which
            // starts a new loop only if entries arrived in the meantime.
            if (UnfinishQueue.Count == 0 && tmpList.Count == 0)
            {
                failCount = 0;
                tmpList.Clear();
                unfinishQueueEnable = false;
                BeginUnFinishTask();
                return;
            }
            if (unfinishQueueEnable)
            {
                // With RetryCount 3, the third round that still has failures ends the loop, and
                // the batches held in tmpList are cleared without being sent.
                if (failCount >= retryCount)
                {
                    failCount = 0;
                    tmpList.Clear();
                    unfinishQueueEnable = false;
                    return;
                }
                else
                {
                    // Failed batches go back on the queue, and the next round runs as a recursive
                    // call on the same thread, sleeping the interval again.
                    if (tmpList.Count > 0 || UnfinishQueue.Count > 0)
                    {
                        foreach (var item in tmpList)
                        {
                            UnfinishQueue.Enqueue(item);
                        }
                        DoUnFinishTask();
                    }
                }
            }
        }

        /// <summary>
        /// Static: clears the retry flag, the failure count and the retry queue, then clears the
        /// shared base queue through InstallLogAdapter.Close.
        /// </summary>
        public static void Dispose()
        {
            try
            {
                unfinishQueueEnable = false;
                failCount = 0;
                if (unfinishQueue != null)
                {
                    for (int i = 0; i < unfinishQueue.Count; i++)
                    {
                        ReportInstallerArg tmp;
                        unfinishQueue.TryDequeue(out tmp);
                        if (tmp != null)
                        {
                            tmp = null;
                        }
                    }
                    unfinishQueue = null;
                }
                InstallLogAdapter.Close();
            }
            catch (Exception ex)
            {
                Logger.Error("", "K3ManagerLogHelper log queue dispose error!", ex);
            }
        }
    }
}
