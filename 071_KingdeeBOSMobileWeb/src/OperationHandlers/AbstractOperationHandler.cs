/*
 * Runs a bill operation for a mobile bill view through its BillViewForMobile, wrapped in the
 * mobile view's before and after events. Both overloads keep the same order: save the model's
 * DataChanged flag, fire the before event, copy its IsHandleOperationResult to the bill view,
 * invoke with the event's Option, read OperationResult, fire the after event and finally set
 * DataChanged. HandleOperationResult turns a failed result that carries an interaction context
 * into messages on the mobile view.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Web.DynamicForm;

namespace Kingdee.BOS.Mobile.Web.OperationHandlers
{
    public abstract class AbstractOperationHandler : IOperationHandler
    {
        /// <summary>
        /// The returned bool is what InvokeBillFormOperation reports, while the after event gets
        /// the bill view's OperationResult.
        /// </summary>
        public bool InvokeFormOperation(MobileBillView mobBillView, string operationNumber)
        {
            bool returnValue = false;
            IOperationResult operationResult = null;
            BillViewForMobile billview = (BillViewForMobile)mobBillView.BillView;
            bool changed = billview.Model.DataChanged;

            try
            {
                BeforeInvokeBillOperationEventArgs args = mobBillView.FireBeforeInvokeBillOperation(billview.Model, operationNumber);

                billview.IsSysHandleOperationResult = args.IsHandleOperationResult;
                returnValue = billview.InvokeBillFormOperation(operationNumber, args.Option);
                AbstractDynamicFormOperation curFormOperation = (AbstractDynamicFormOperation)billview.GetFormOperation(operationNumber);
                operationResult = billview.OperationResult;

                mobBillView.FireAfterInvokeBillOperation(billview.Model, operationNumber, operationResult);
            }
            finally
            {
                // This runs even if an event or the operation throws. A successful result clears
                // DataChanged, while failure, a null result or an exception restores the flag
                // saved at the start, so an edited bill whose save fails stays marked changed.
                billview.Model.DataChanged = (operationResult != null && operationResult.IsSuccess) ? false : changed;
            }
            return returnValue;
        }

        public bool InvokeFormOperation(MobileBillView mobBillView, IFormOperation op)
        {
            bool returnValue;
            IOperationResult operationResult = null;
            BillViewForMobile billview = (BillViewForMobile)mobBillView.BillView;
            bool changed = billview.Model.DataChanged;

            try
            {
                BeforeInvokeBillOperationEventArgs args = mobBillView.FireBeforeInvokeBillOperation(billview.Model, op.FormOperation.Id);
                billview.IsSysHandleOperationResult = args.IsHandleOperationResult;
                // The operation actually invoked is fetched again from the bill view by op's id,
                // rather than using op itself.
                IFormOperation operation = billview.GetFormOperation(op.FormOperation.Id);
                returnValue = billview.InvokeBillFormOperation(operation, args.Option);
                operationResult = billview.OperationResult;

                mobBillView.FireAfterInvokeBillOperation(billview.Model, op.FormOperation.Id, operationResult);
            }
            finally
            {
                billview.Model.DataChanged = (operationResult != null && operationResult.IsSuccess) ? false : changed;
            }
            return returnValue;
        }

        /// <summary>
        /// 交互操作返回的处理
        /// </summary>
        private void HandleOperationResult(MobileBillView view, BillViewForMobile billview,
            IOperationResult oResult, AbstractDynamicFormOperation operation)
        {
            // Null and successful results need no interaction, and a failed result without an
            // interaction context also shows nothing.
            if (oResult == null)
            {
                return;
            }
            if (oResult.IsSuccess)
            {
                return;
            }
            if (oResult.InteractionContext != null) //返回了交互结果
            {
                var msg = oResult.InteractionContext.SimpleMessage; //不要取FullErrorMessage，试过了，只有错误结果才有值，交互处理时没有内容。

                //业务在交互处理中，未设置简易消息，则提示“存在移动端不支持的交互处理，请到PC端处理”。
                if (!oResult.InteractionContext.SupportMobile || string.IsNullOrWhiteSpace(msg))
                {
                    var message = ResManager.LoadKDString("存在移动端不支持的交互处理，请到PC端处理。",
                        "002406030028103", Resource.SubSystemType.FORM);
                    view.ShowErrMessage(message);
                    return;
                }

                if (oResult.InteractionContext.IsInteractive == false)
                {
                    view.ShowMessage(msg);
                    return;
                }
                // The Yes/No answer and any value stored in the interaction option under the
                // interaction form id go to the operation's callback. The new result comes back
                // through this method, so chained confirmations repeat until one ends without
                // interaction.
                view.ShowMessage(msg, MessageBoxOptions.YesNo, (msgResult) =>
                {
                    //当//useBootstrap=true时,弹框提示无法正确返回YesNo,因此使用pc涉及的逻辑进行代码兼容
                    object selectedRowsInfo = null;
                    oResult.InteractionContext.Option.TryGetVariableValue(oResult.InteractionContext.InteractionFormId, out selectedRowsInfo);

                    InteractionFormResult interactionResult = new InteractionFormResult((msgResult == MessageBoxResult.Yes), selectedRowsInfo);
                    operation.InteractionCallBack(interactionResult, oResult, (o) =>
                    {
                        HandleOperationResult(view, billview, (IOperationResult)o, operation);
                    });
                });
            }
        }
    }
}
