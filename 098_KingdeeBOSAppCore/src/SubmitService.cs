using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.App.Core
{
    // STAND-IN: submitting through the application server's operation engine (not in the tree); see OperationEngineStandIn.
    public class SubmitService
    {
        /// <summary>A failed result (IsSuccess false) with a message saying the engine is not in this build.</summary>
        public IOperationResult Submit(Context ctx, BusinessInfo businessInfo, object[] pkValues, string operationNumber, IOperateOption option = null)
        {
            return OperationEngineStandIn.NotRun(operationNumber);
        }
    }
}
