/*
 * Wraps a running ComputeTask for its executor so it can report progress, append log entries and
 * check for cancellation. Every update is written straight onto the shared task object, so whoever
 * holds that task sees it at once. The cancellation token is only read here and never signalled.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Computing
{
    /// <summary>
    /// 计算上下文
    /// </summary>
    public sealed class ComputeContext
    {
        /// <summary>
        /// 计算任务
        /// </summary>
        public ComputeTask Task { get; private set; }

        /// <summary>
        /// 任务取消标识
        /// </summary>
        private CancellationToken _cancellationToken; 

        public ComputeContext(ComputeTask task, CancellationToken token)
        {
            this.Task = task;
            this._cancellationToken = token;
        }

        /// <summary>
        /// 是否已取消
        /// </summary>
        public bool IsCancelled
        {
            get
            {
                return _cancellationToken.IsCancellationRequested;
            }
        }

        /// <summary>
        /// 更新计算进度
        /// </summary>
        /// <param name="progress"></param>
        public void UpdateProgress(int progress)
        {
            // Both ends are inclusive: 0 and 100 pass, while -1 or 101 throws before the task is
            // touched.
            if (progress > 100 || progress < 0)
            {
                throw new ArgumentOutOfRangeException("progress", ResManager.LoadKDString("进度必须是一个介于0-100的整数", "002013030013957",Kingdee.BOS.Resource.SubSystemType.SVC));
            }
            this.Task.Progress = progress;
        }

        /// <summary>
        /// Sets the description with no check, so null or empty text is stored as given.
        /// </summary>
        public void UpdateProgressDescrip(string descri)
        {
            this.Task.ProgressDescri = descri;
        }

        /// <summary>
        /// Progress is checked first, so on a bad value neither the progress nor the description
        /// changes.
        /// </summary>
        public void UpdateProgressAndDescrip(int progress, string descri)
        {
            if (progress > 100 || progress < 0)
            {
                throw new ArgumentOutOfRangeException("progress", ResManager.LoadKDString("进度必须是一个介于0-100的整数", "002013030013957", Kingdee.BOS.Resource.SubSystemType.SVC));
            }
            this.Task.Progress = progress;
            this.Task.ProgressDescri = descri;
        }

        /// <summary>
        /// 记录执行日志
        /// </summary>
        /// <param name="message"></param>
        public void WriteLog(string message)
        {
            // Null, empty and whitespace-only messages are all rejected with
            // ArgumentNullException.
            if (string.IsNullOrWhiteSpace(message))
            {
                throw new ArgumentNullException(
                    "message",
                    ResManager.LoadKDString("消息不能为空", "002013030013960",Kingdee.BOS.Resource.SubSystemType.SVC));
            }

            // Each entry is stamped with the local time at the moment it is written.
            var log = new ComputeLog(message);
            this.Task.Logs.Add(log);
        }

        /// <summary>
        /// Throws OperationCanceledException once cancellation has been requested, so an executor
        /// ends its run by unwinding; otherwise it returns and does nothing.
        /// </summary>
        public void CancelTask()
        {
            if (_cancellationToken.IsCancellationRequested)
            {
                _cancellationToken.ThrowIfCancellationRequested();
            }
        }
    }
}
