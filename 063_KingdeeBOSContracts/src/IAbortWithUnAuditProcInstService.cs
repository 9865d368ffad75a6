/*
 * Declares an operation-service contract that aborts workflow process instances of the given ids
 * and also un-audits them.
 */
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.Contracts
{
    public interface IAbortWithUnAuditProcInstService:IOperationService
    {
        IOperationResult AbortWithUnAudit(Context ctx, BusinessInfo info, object[] Ids, string operationNumber, OperateOption option = null);
    }
}
