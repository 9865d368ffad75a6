using System.Collections.Generic;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.App.Core
{
    // STAND-IN: status changes (audit...) through the application server's operation engine (not in the tree);
    // see OperationEngineStandIn. 063's ServiceFactory names this class for ISetStatusService.
    public class SetStatusService : ISetStatusService
    {
        /// <summary>A failed result (IsSuccess false) with a message saying the engine is not in this build.</summary>
        public IOperationResult SetBillStatus(Context ctx, BusinessInfo businessInfo, List<KeyValuePair<object, object>> pkEntryIds, List<object> paras, string operationNumber, IOperateOption option = null)
        {
            return OperationEngineStandIn.NotRun(operationNumber);
        }

        IOperationResult ISetStatusService.SetBillStatus(Context ctx, BusinessInfo businessInfo, List<KeyValuePair<object, object>> pkEntryIds, List<object> paras, string operationNumber, OperateOption option)
        {
            return this.SetBillStatus(ctx, businessInfo, pkEntryIds, paras, operationNumber, (IOperateOption)option);
        }

        public IOperationResult Validate(Context ctx, BusinessInfo info, object[] pkArray, string operationNumber, Enum_TimingPoint timingPoint = Enum_TimingPoint.AFTER, OperateOption option = null)
        {
            return OperationEngineStandIn.NotRun(operationNumber);
        }

        public IOperationResult Validate(Context ctx, BusinessInfo info, DynamicObject[] obj, string operationNumber, Enum_TimingPoint timingPoint = Enum_TimingPoint.AFTER, OperateOption option = null)
        {
            return OperationEngineStandIn.NotRun(operationNumber);
        }

        public ValidateContext TryValidate(Context ctx, BusinessInfo info, IEnumerable<DynamicObject> dataEntities, string operationNumber, Enum_TimingPoint timingPoint = Enum_TimingPoint.AFTER, OperateOption option = null)
        {
            throw OperationEngineStandIn.NotSupported("TryValidate");
        }
    }
}
