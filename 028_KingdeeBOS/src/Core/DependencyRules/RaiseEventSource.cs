/*
 * Serves as the base for the event argument that describes what caused a data change: the field,
 * the data entity, the relation and the event type. It is tied to the Table, Field, Relation, Rule
 * and context types through self-referencing generic constraints. Disposal follows the dispose
 * pattern: both an explicit Dispose and the finalizer end in one call to the subclass's Close.
 */
using System;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.DependencyRules
{
    /// <summary>
    /// 引发数据发生变更的来源
    /// </summary>
    [Serializable]
    public abstract class RaiseEventSource<T, F, R, L, S, C> : EventArgs, IDisposable
        where T : Table<T, F, R, L>
        where F : Field<T, F, R, L>
        where R : Relation<T, F, R, L>
        where L : Rule<T, F, R, L, S, C>
        where S : RaiseEventSource<T, F, R, L, S, C>
        where C : ActionExecuteContext<T, F, R, L, S, C>
    {
        /// <summary>
        /// 是否已经销毁
        /// </summary>
        protected bool _disposed; // Flag: Has Dispose already been called?

        /// <summary>
        /// 引发来源的字段
        /// </summary>
        public abstract F Field { get; }

        /// <summary>
        ///引发事件的数据实体
        /// </summary>
        public abstract object DataEntity { get; }

        /// <summary>
        /// Rules are asked through QueryExecute whether they run for a given value of this type.
        /// </summary>
        public abstract RaiseEventType RaiseEventType { get; }

        /// <summary>
        /// 引发变化的关联。
        /// </summary>
        public abstract R Relation { get; }

        /// <summary>
        /// 销毁
        /// </summary>
        public abstract void Close();

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Setting the flag before calling Close means any nested Dispose call made from inside
        /// Close returns at once. Close runs on both paths, including from the finalizer where
        /// disposing is false.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                _disposed = true;
                Close();
                if (disposing)
                {
                    // Finalization is suppressed only after an explicit Dispose, because Close has
                    // already run by then.
                    GC.SuppressFinalize(this);
                }
            }
        }

        /// <summary>
        /// Acts as a fallback for sources that are never disposed, so Close still runs during
        /// garbage collection.
        /// </summary>
        ~RaiseEventSource()
        {
            Dispose(false);
        }
    }
}
