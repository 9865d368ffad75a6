using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.App.Core
{
    // STAND-IN: status changes (audit...) through the application server's operation engine (not in the tree);
    // see OperationEngineStandIn.
    public class SetStatusService
    {
        /// <summary>A failed result (IsSuccess false) with a message saying the engine is not in this build.</summary>
        public IOperationResult SetBillStatus(Context ctx, BusinessInfo businessInfo, List<KeyValuePair<object, object>> pkEntryIds, List<object> paras, string operationNumber, IOperateOption option = null)
        {
            return OperationEngineStandIn.NotRun(operationNumber);
        }
    }
}
