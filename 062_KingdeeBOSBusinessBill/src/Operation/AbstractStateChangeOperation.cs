/*
 * Base class for bill state-change operations; by default it uses the form operation's name as the
 * displayed name, and subclasses may override this.
 */
using Kingdee.BOS.Core.Bill;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 状态变更操作成继类
    /// </summary>
    public abstract class AbstractStateChangeOperation : AbstractBillOperation
    {
        /// <summary>
        /// 前端显示的操作名称，可在子类中重写
        /// </summary>
        protected virtual string OperationName
        {
            get
            {
                return this.FormOperation.Name;
            }
        }
    }
}
