/*
 * Declares how a mobile bill view runs a form operation, given either an operation number or an
 * operation object; each overload returns a bool.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;

namespace Kingdee.BOS.Mobile.Web.OperationHandlers
{
    public interface IOperationHandler
    {
        bool InvokeFormOperation(MobileBillView view, string operationNumber);

        /// <summary>
        /// 执行表单操作
        /// </summary>
        bool InvokeFormOperation(MobileBillView mobBillView, IFormOperation op);
    }
}
