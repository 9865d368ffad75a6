/*
 * A dependency rule whose action is a delegate supplied by a plug-in: QueryExecute reports whether
 * a raised event type overlaps the declared flags, and Execute forwards the context to the
 * callback.
 */
using System;
using System.Collections.ObjectModel;

namespace Kingdee.BOS.Core.DependencyRules
{
    /// <summary>
    /// 插件注册的规则：在声明的事件类型触发时执行插件给的回调
    /// </summary>
    [Serializable]
    internal sealed class PluginRule : BOSRule
    {
        private readonly RaiseEventType _raiseEventType;

        private Action<BOSActionExecuteContext> _callback;

        public PluginRule(BOSTable declarationSource, RaiseEventType raiseEventType, Action<BOSActionExecuteContext> callback, ReadOnlyCollection<BOSField> readOnlyFields, ReadOnlyCollection<BOSRelation> readOnlyRelations)
            : base(declarationSource, readOnlyFields, readOnlyRelations)
        {
            this._raiseEventType = raiseEventType;
            this._callback = callback;
        }

        public override void Execute(BOSActionExecuteContext context)
        {
            if (this._callback != null)
            {
                this._callback(context);
            }
        }

        public override bool QueryExecute(RaiseEventType raiseEventType)
        {
            // Any shared flag is enough: a rule declared for two event types answers true when
            // either one is raised, and None never matches.
            return (this._raiseEventType & raiseEventType) != RaiseEventType.None;
        }

        /// <summary>
        /// 释放回调（及其捕获的插件对象）
        /// </summary>
        public override void Close()
        {
            base.Close();
            // Clearing the callback after base cleanup turns later Execute calls into no-ops.
            this._callback = null;
        }
    }
}
