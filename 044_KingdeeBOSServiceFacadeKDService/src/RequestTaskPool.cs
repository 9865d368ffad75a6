/*
 * Runs request work as IAsyncResult tasks kept in a static map by request id, so a later progress
 * request can find the running task and wait on it. StartWebTask files the task and runs the work.
 * Run then removes the task and completes it even when the work throws. Completion happens once
 * only: it sets the wait handle, completes every progress result attached to the task, then calls
 * the task's callback. A progress request for an id with no running task gets an already completed
 * result.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.ServiceFacade.KDServiceFx
{
    /// <summary>
    /// 异步请求的任务池：运行中的任务按请求标识登记，进度报告请求据此查找
    /// </summary>
    public class RequestTaskPool
    {
        private static readonly ConcurrentDictionary<string, WebTask> tasks = new ConcurrentDictionary<string, WebTask>();

        /// <summary>
        /// Files a task under the request id and runs the work, on the calling thread when
        /// synchronously is true, else on the thread pool. The callback gets the task when the work has ended.
        /// </summary>
        public static IAsyncResult StartWebTask(WebContext context, string requestId, AsyncCallback cb, Action work, bool synchronously)
        {
            WebTask task = new WebTask(requestId, cb, context);
            // Assignment replaces any task already filed under this id. The older task keeps
            // running but GetTask no longer finds it.
            tasks[requestId] = task;
            if (synchronously)
            {
                task.Run(work, true);
            }
            else
            {
                // Work queued on the pool completes with CompletedSynchronously false.
                ThreadPool.QueueUserWorkItem(state => task.Run(work, false));
            }
            return task;
        }

        /// <summary>
        /// The running task of the request id; a completed task when none runs under it.
        /// </summary>
        internal static WebTask GetTask(string requestId)
        {
            WebTask task;
            if (requestId != null && tasks.TryGetValue(requestId, out task))
            {
                return task;
            }
            // A null or unknown id gets a fresh task that is completed at once, so waiting on it
            // returns immediately.
            task = new WebTask(requestId, null, null);
            task.Complete(true);
            return task;
        }

        /// <summary>
        /// Removes the entry only while it still maps to this very task, so a newer task filed
        /// under the same id stays registered.
        /// </summary>
        internal static void Remove(WebTask task)
        {
            ((ICollection<KeyValuePair<string, WebTask>>)tasks).Remove(new KeyValuePair<string, WebTask>(task.RequestId, task));
        }
    }

    /// <summary>
    /// 一个异步请求任务（IAsyncResult）
    /// </summary>
    public class WebTask : IAsyncResult
    {
        private readonly AsyncCallback callback;

        private readonly ManualResetEvent done = new ManualResetEvent(false);

        /// <summary>
        /// Progress results that wait for this task. The list is guarded by locking done and is set
        /// to null once the task completes.
        /// </summary>
        private List<WebTask> reports = new List<WebTask>();

        internal WebTask(string requestId, AsyncCallback callback, object state)
        {
            this.RequestId = requestId;
            this.callback = callback;
            this.AsyncState = state;
        }

        public string RequestId { get; private set; }

        public object AsyncState { get; private set; }

        public WaitHandle AsyncWaitHandle
        {
            get { return this.done; }
        }

        public bool CompletedSynchronously { get; private set; }

        public bool IsCompleted { get; private set; }

        internal void Run(Action work, bool synchronously)
        {
            try
            {
                work();
            }
            catch (Exception ex)
            {
                Logger.Error("BOS", ex.Message, ex);
            }
            finally
            {
                // Both steps sit in finally, so work that throws still leaves the pool and
                // completes; the exception is only logged.
                RequestTaskPool.Remove(this);
                this.Complete(synchronously);
            }
        }

        internal void Complete(bool synchronously)
        {
            List<WebTask> waiting;
            // The flag check and the hand-off of the reports list share one lock. A second call
            // therefore returns early, and StartReportProgress cannot add to a list that was
            // already taken.
            lock (this.done)
            {
                if (this.IsCompleted)
                {
                    return;
                }
                this.IsCompleted = true;
                this.CompletedSynchronously = synchronously;
                waiting = this.reports;
                this.reports = null;
            }
            // Signalling and callbacks run outside the lock. Attached progress results complete,
            // with CompletedSynchronously false, before this task's own callback runs.
            this.done.Set();
            foreach (WebTask report in waiting)
            {
                report.Complete(false);
            }
            if (this.callback != null)
            {
                this.callback(this);
            }
        }

        /// <summary>
        /// A result that completes, and calls cb, when this task has completed.
        /// </summary>
        public IAsyncResult StartReportProgress(AsyncCallback cb)
        {
            // The report shares the request id but has no state. If the task is still pending, the
            // report is queued for Complete. Otherwise it completes right here, calling cb on this
            // thread with CompletedSynchronously true.
            WebTask report = new WebTask(this.RequestId, cb, null);
            lock (this.done)
            {
                if (!this.IsCompleted)
                {
                    this.reports.Add(report);
                    return report;
                }
            }
            report.Complete(true);
            return report;
        }
    }
}
