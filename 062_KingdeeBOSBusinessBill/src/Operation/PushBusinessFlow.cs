/*
 * Pushes the business flow for the bills selected in a list by passing the bill form id and the
 * selected primary keys to the business-flow data service. It returns the service's operation
 * result unchanged.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.BusinessFlow.ServiceArgs;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>单据列表推进工作流操作</summary>
    public class PushBusinessFlow : AbstractDynamicFormOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new PushBusinessFlow();
        }

        /// <summary>执行操作</summary>
        /// <returns>操作返回对象</returns>
        protected override IOperationResult ExecuteOperation()
        {
            object[] selectedPks = this.SelectedIDs;
            // When the selection is null or empty it shows a message and returns null without
            // calling the service.
            if (selectedPks == null || selectedPks.Length <= 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("请选择要推进流程的单据！", "002012030003499", SubSystemType.BOS));
                return null;
            }
            // Builds the service arguments from the bill form id and the raw selected primary
            // keys.
            PushBusinessFlowArgs args = new PushBusinessFlowArgs(this.View.BillBusinessInfo.GetForm().Id, selectedPks);
            IOperationResult result = BusinessFlowDataServiceHelper.PushBusinessFlow(this.View.Context, args);            
            return result;
        }

    }
}
