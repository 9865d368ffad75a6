/*
 * Tracks the progress bar for the running task on each thread. The first scope created on a thread
 * becomes Current there until it is disposed. Scopes nested inside it leave it unchanged.
 */
using System;
using System.Threading;

namespace Kingdee.BOS.Core.RalraTor
{
    /// <summary>
    /// 任务进度条的范围
    /// </summary>
    public class RalraTorProgressBarScope : IDisposable
    {
        private static ThreadLocal<RalraTorProgressBarScope> _current;
        public static RalraTorProgressBarScope Current
        {
            get
            {
                if (_current != null && _current.IsValueCreated)
                {
                    return _current.Value;
                }
                return null;
            }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="workerProgressBar">工作进度条</param>
        public RalraTorProgressBarScope(IRalraTorProgressBar workerProgressBar)
        {
            if (_current == null)
            {
                _current = new ThreadLocal<RalraTorProgressBarScope>();
            }
            // IsValueCreated is checked first, so an unset slot is also treated as empty. Either
            // way, the first scope on the thread claims the slot.
            if (!_current.IsValueCreated || _current.Value == null)
            {
                _current.Value = this;
            }
            this.RalraTorProgressBar = workerProgressBar;
        }

        /// <summary>
        /// 工作进度条
        /// </summary>
        public IRalraTorProgressBar RalraTorProgressBar { get; set; }


        /// <summary>
        /// 关闭
        /// </summary>
        public void Close()
        {
            // Drops the shared ThreadLocal for every thread, so Current returns null everywhere
            // until a new scope is constructed.
            _current = null;
        }

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            var current = _current;
            if (current != null && current.IsValueCreated && current.Value == this)
            {
                current.Value = null;
            }
        }
    }
}
