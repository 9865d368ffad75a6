/*
 * Represents one queued export job: an action to run, its priority, a unique id, its creation time
 * and a one-shot completion signal. WaitExecute blocks a caller until Finish is called or the
 * timeout elapses. SetException stores any error for the waiting side to read.
 */
using System;

namespace Kingdee.BOS.NotePrinting.Model
{
    /// <summary>
    /// 导出任务
    /// </summary>
    internal sealed class ExportTask
    {
        private readonly System.Threading.ManualResetEvent _runCondition;
        #region internal 属性

        /// <summary>
        /// 任务编号
        /// </summary>
        internal string TaskId { get; private set; }

        /// <summary>
        /// 任务执行优先级
        /// </summary>
        internal ExportLevel Level { get; private set; } = ExportLevel.Normal;

        /// <summary>
        /// 创建时间
        /// </summary>
        internal DateTime CreateTime { get; private set; }

        /// <summary>
        /// 执行时间
        /// </summary>
        internal DateTime? StartTime { get; private set; }

        /// <summary>
        /// 执行Pdf导出任务
        /// </summary>
        internal Action ExecuteExportTask { get; set; }

        /// <summary>
        /// 异常信息
        /// </summary>
        internal Exception exception { get; private set; }

        #endregion internal 属性

        #region ctor

        internal ExportTask() : this(ExportLevel.Normal)
        {
        }

        internal ExportTask(ExportLevel level)
        {
            TaskId = Guid.NewGuid().ToString();
            Level = level;
            CreateTime = DateTime.Now;
            // Starts unsignaled; once Finish sets it, it stays set, so every later WaitExecute
            // returns true at once.
            _runCondition = new System.Threading.ManualResetEvent(false);
        }

        #endregion ctor

        #region internal 方法
        internal void SetException(Exception ex)
        {
            exception = ex;
        }

        /// <summary>
        /// 阻塞等待
        /// </summary>
        internal bool WaitExecute(int millisecondsTimeout)
        {
            // Returns true when Finish was called before the timeout and false when the wait timed
            // out; Timeout.Infinite (-1) waits without limit.
            return _runCondition.WaitOne(millisecondsTimeout);
        }


        /// <summary>
        /// 任务执行完成
        /// </summary>
        internal void Finish()
        {
            _runCondition.Set();
        }

        #endregion internal 方法
    }
}
