/*
 * Queues full DC info items for upload and drains the queue on the caller's thread. The queue, the
 * running flag and the locks are static, so every instance shares one queue and only one drain
 * loop runs at a time. Each drained item is uploaded through HttpClientHelper when it reports
 * online, and a successful upload calls the subclass's ChangeUploadDate with the current time. A
 * caller that enqueues while a drain runs returns at once, and the running loop picks up its item.
 * Close clears the flag and drops the queue, which stops the loop after its current item.
 */
using System;
using System.Collections.Concurrent;
using Kingdee.BOS.DataCenterInfo;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.Install.Core
{
    public abstract class SyncRecordAdapter : ISyncRecord, IDisposable
    {
        /// <summary>
        /// Single-instance slot filled by the subclass's CreateInstance; it is volatile for the
        /// unlocked first check.
        /// </summary>
        protected static volatile ISyncRecord syncInstance = null;
        protected static readonly Object syncLock = new Object();

        private static readonly Object queueOutLock = new Object();
        private static readonly Object queueRollLock = new Object();
        private static bool syncQueueEnable = false;
        private static ConcurrentQueue<UploadFullDCInfo> syncQueue;

        /// <summary>
        /// Holds the last item passed to UploadFullDCInfo.
        /// </summary>
        public UploadFullDCInfo FullDCInfo { get; set; }

        protected ConcurrentQueue<UploadFullDCInfo> SyncQueue
        {
            get
            {
                // Recreated on demand, so an enqueue after Close starts a new queue.
                if (syncQueue == null)
                {
                    syncQueue = new ConcurrentQueue<UploadFullDCInfo>();
                }
                return syncQueue;
            }
        }

        public void UploadFullDCInfo(UploadFullDCInfo fullDCInfo)
        {
            if(fullDCInfo != null)
            {
                this.FullDCInfo = fullDCInfo;

                SyncQueue.Enqueue(this.FullDCInfo);
                // If no drain is running, this call uploads everything queued before it returns.
                BeginUpload();
            }
        }

        public void BeginUpload()
        {
            if (!syncQueueEnable)
            {
                lock (queueRollLock)
                {
                    // Checked again under the lock so two callers cannot both start a loop; Do
                    // runs inside the lock, so the lock stays held for the whole drain.
                    if (!syncQueueEnable)
                    {
                        syncQueueEnable = true;

                        Do();
                    }
                }
            }
        }

        private void Do()
        {
            while (syncQueueEnable)
            {
                UploadFullDCInfo fullDCInfo = new UploadFullDCInfo();
                // The break makes this loop take at most one item per pass, so it acts as an if.
                while (this.SyncQueue.Count > 0)
                {
                    lock (queueOutLock)
                    {
                        UploadFullDCInfo fullDCInfo2;
                        this.SyncQueue.TryDequeue(out fullDCInfo2);
                        fullDCInfo = fullDCInfo2;
                    }
                    break;
                }

                // Uploads the dequeued item passed in.
                RunTask(fullDCInfo);

                // The loop ends once an upload leaves the queue empty, or when Close clears the
                // flag.
                if (this.SyncQueue.Count == 0)
                {
                    syncQueueEnable = false;
                }
            }
        }

        private void RunTask(UploadFullDCInfo uploadFullDCInfos)
        {
            try
            {
                // Items are dropped while offline; they are not queued again.
                if (HttpClientHelper.CheckOnLine())
                {
                    if (HttpClientHelper.UploadFullDCInfo(uploadFullDCInfos))
                    {
                        // The upload date is recorded only after a successful upload, keyed by the
                        // item's DataCenterID.
                        ChangeUploadDate(uploadFullDCInfos.DCInfo.DataCenterID, DateTime.Now);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed so the loop moves on to the next item.
                Logger.Error("", "SyncRecordAdapter.Log(To CDP) Fail", ex);
            }
        }

        public void EndUpload()
        {
            // Calls the static Close, which stops uploads for every instance.
            this.Dispose();
        }

        public void Dispose()
        {
            Close();
        }

        public static void Close()
        {
            try
            {
                // A running Do loop sees this and exits after its current item.
                syncQueueEnable = false;
                if (syncQueue != null)
                {
                    for (int i = 0; i < syncQueue.Count; i++)
                    {
                        UploadFullDCInfo fullDCInfo;
                        syncQueue.TryDequeue(out fullDCInfo);
                        if (fullDCInfo != null)
                        {
                            fullDCInfo = null;
                        }
                    }
                    // The next SyncQueue access builds a new queue.
                    syncQueue = null;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("", " SyncRecordAdapter log queue dispose fail!", ex);
            }
        }

        public abstract void ChangeUploadDate(string dataCenterId, DateTime? uploadDate);

        /// <summary>
        /// 主动同步
        /// </summary>
        /// <param name="mcUrl"></param>
        /// <param name="dataCenterId"></param>
        public abstract void SyncFullDCInfo(string mcUrl, string dataCenterId, string ptNo = "");

    }
}
