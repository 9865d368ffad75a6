/*
 * Base class for the context passed to dependency-rule actions. It is generic over table, field,
 * relation, rule, event-source and its own concrete type, with C constrained to a derived context.
 * The event sources, data entities and trigger type are exposed as read-only properties over
 * internal fields, which code in the same assembly fills in. The service parameter can only be set
 * by derived classes.
 */
using System.Collections;
using System.Collections.ObjectModel;

namespace Kingdee.BOS.Core.DependencyRules
{
    /// <summary>
    /// 动作执行的上下文
    /// </summary>
    /// 
    /// <typeparam name="T">表类型</typeparam>
    /// <typeparam name="F">字段类型</typeparam>
    /// <typeparam name="R">关联类型</typeparam>
    /// <typeparam name="L">规则类型</typeparam>
    /// <typeparam name="S">事件源类型</typeparam>
    /// <typeparam name="C">动作类型</typeparam>
    public abstract class ActionExecuteContext<T, F, R, L, S, C> where T : Table<T, F, R, L> where F : Field<T, F, R, L> where R : Relation<T, F, R, L> where L : Rule<T, F, R, L, S, C> where S : RaiseEventSource<T, F, R, L, S, C> where C : ActionExecuteContext<T, F, R, L, S, C>
    {
        /// <summary>
        /// 字段修改的集合
        /// </summary>
        internal ReadOnlyCollection<S> _raiseEventSources;

        /// <summary>
        /// 引发事件的动态加载的DataEntityType
        /// </summary>
        internal IEnumerable _dataEntities;

        /// <summary>
        /// 事件触发类型标识，用于标识是由什么事件触发的执行
        /// </summary>
        internal RaiseEventType _raiseEventTypeFlag;

        /// <summary>
        /// Backing field for ExcuteServiceParam; unlike the internal fields above, it is assigned
        /// only through the protected setter, so only derived classes can set it.
        /// </summary>
        private ExcuteServiceParam _excuteServiceParam;

        /// <summary>
        /// 字段修改的集合
        /// </summary>
        public ReadOnlyCollection<S> RaiseEventSources => _raiseEventSources;

        /// <summary>
        /// 引发事件的动态加载的DataEntityType
        /// </summary>
        public IEnumerable DataEntities => _dataEntities;

        /// <summary>
        /// 事件触发类型标识，用于标识是由什么事件触发的执行
        /// </summary>
        public RaiseEventType RaiseEventTypeFlag => _raiseEventTypeFlag;

        /// <summary>
        /// 服务参数
        /// </summary>
        public ExcuteServiceParam ExcuteServiceParam
        {
            get
            {
                return _excuteServiceParam;
            }
            protected set
            {
                _excuteServiceParam = value;
            }
        }

        protected ActionExecuteContext()
        {
        }
    }
}
