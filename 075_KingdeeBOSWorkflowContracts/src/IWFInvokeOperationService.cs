/*
 * Runs workflow-driven operations against bill data entities, either from an InvokeServiceModel or
 * by a single operation name. Both return an IOperationResult and accept an optional OperateOption
 * and a needNewTrans flag that stays false unless the caller sets it.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.WorkflowService;

namespace Kingdee.BOS.Workflow.Contracts
{
    public interface IWFInvokeOperationService
    {
        IOperationResult InvokeServices(Context ctx, InvokeServiceModel serviceModel, BusinessInfo info, DynamicObject[] dataEntities, OperateOption option = null, bool needNewTrans = false);
        IOperationResult InvokeService(Context ctx, string operationName, BusinessInfo info, DynamicObject[] dataEntities, OperateOption option = null, bool needNewTrans = false);
    }
}
