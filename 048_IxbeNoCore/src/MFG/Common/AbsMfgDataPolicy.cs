/*
 * Base for data policies: InitOption stores the context, option and result object for later use,
 * and Execute does nothing until a subclass overrides it.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Business;
using Kingdee.BOS.Orm;

namespace IxbeNo.Core.MFG.Common
{
    /// <summary>
    /// 生产数据策略抽象类
    /// </summary>
    public class AbsMfgDataPolicy : IDataPolicy
    {
        public Context Ctx { get; set; }

        public OperateOption ParmOption { get; set; }

        public IOperationResult PolicyExecuteResult { get; set; }

        public virtual void Execute()
        {
        }

        /// <summary>
        /// Must run before Execute in subclasses that read Ctx, ParmOption or PolicyExecuteResult,
        /// which are null until this is called.
        /// </summary>
        public virtual void InitOption(Context ctx, OperateOption paramOption, IOperationResult operationResult)
        {
            this.Ctx = ctx;
            this.ParmOption = paramOption;
            this.PolicyExecuteResult = operationResult;
        }
    }
}
