/*
 * One named business operation: OperationName identifies it, and Execute runs it over the given
 * data entities and returns an IOperationResult.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Workflow.Contracts
{
    public interface IWorkflowBusinessService
    {
        String OperationName { get; }
        IOperationResult Execute(Context ctx, BusinessInfo info,DynamicObject[] dataEntities,OperateOption option=null);
    }

}
