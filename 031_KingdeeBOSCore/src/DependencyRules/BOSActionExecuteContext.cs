/*
 * Execution context for dependency-rule actions that run against a dynamic form view, tying the
 * base context to that view and to a service parameter.
 */
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Core.DependencyRules
{
    [System.Serializable]
    public sealed class BOSActionExecuteContext : ActionExecuteContext<BOSTable, BOSField, BOSRelation, BOSRule, BOSRaiseEventSource, BOSActionExecuteContext>
    {
        private IDynamicFormView _view;

        /// <summary>
        /// 所属视图
        /// </summary>
        public IDynamicFormView View
        {
            get { return _view; }
        }

        public BOSActionExecuteContext(IDynamicFormView view)
            : this(view, new ExcuteServiceParam())
        {
        }

        public BOSActionExecuteContext(IDynamicFormView view, ExcuteServiceParam excuteServiceParam)
        {
            this._view = view;
            // A null parameter is replaced by a new one, so base.ExcuteServiceParam is never left
            // null by either constructor.
            if (excuteServiceParam == null)
            {
                excuteServiceParam = new ExcuteServiceParam();
            }
            base.ExcuteServiceParam = excuteServiceParam;
        }
    }
}
