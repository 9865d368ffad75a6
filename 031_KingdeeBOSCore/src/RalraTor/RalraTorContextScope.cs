/*
 * Gives each thread its current task context. The first scope created on a thread becomes Current
 * for that thread until it is disposed. Nested scopes created meanwhile do not replace it.
 */
using System;
using System.Threading;

namespace Kingdee.BOS.Core.RalraTor
{
    /// <summary>
    /// 任务上下文的范围
    /// </summary>
    public class RalraTorContextScope : IDisposable
    {
        /// <summary>
        /// Shared static holder in which each thread sees its own Value. Close sets it to null,
        /// which makes Current return null on every thread.
        /// </summary>
        private static ThreadLocal<RalraTorContextScope> _current;
        public static RalraTorContextScope Current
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
        /// <param name="workerContext">任务上下文</param>
        public RalraTorContextScope(RalraTorContext workerContext)
        {
            if (_current == null)
            {
                _current = new ThreadLocal<RalraTorContextScope>();
            }
            if (_current.Value == null)
            {
                _current.Value = this;
            }
            this.RalraTorContext = workerContext;
        }

        /// <summary>
        /// 任务上下文
        /// </summary>
        public RalraTorContext RalraTorContext { get; set; }


        /// <summary>
        /// 关闭
        /// </summary>
        public void Close()
        {
            _current = null;
        }

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            var current = _current;
            // Only the current scope clears the slot, so disposing a nested scope leaves the outer
            // one in place.
            if (current != null && current.IsValueCreated && current.Value == this)
            {
                current.Value = null;
            }
        }
    }
}
