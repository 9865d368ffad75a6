// Contracts that MFGServiceFactory's table names and that upper parts (022, 078, 079) call through
// AppServiceContext.GetService<T>/GetMFGService<T>: their operations are added with the callers' part.
using System;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;

namespace IxbeNo.MFG.Contracts.PLN.Reserve
{
    public interface IReserveLinkService
    {
        ReserveOperationResult ReleaseReserveLinkAndCleanLinkLog(Context ctx, ReserveArgs<ReleaseRowInfo> releaseLinkArg, OperateOption option);
        ReserveOperationResult OnBizBillChange(Context ctx, ReserveArgs<ReserveChangeRow> bizBillChangeArgs, OperateOption option);
        ReserveOperationResult ReserveLinkOnConvert(Context ctx, ReserveConvertArgs convertArgs, OperateOption option);
        ReserveOperationResult ReleaseWeakSupply(Context ctx, ReserveArgs<ReleaseRowInfo> releaseWeakSupplyArgs, OperateOption option);
        ReserveOperationResult ReleaseReserveLink(Context ctx, ReserveArgs<ReleaseRowInfo> releaseLinkArg, OperateOption option);
        ReserveOperationResult ReleaseAllSupply(Context ctx, ReserveArgs<ReleaseRowInfo> releaseSupplyArgs, OperateOption option);
        void DeleteAllReserveLink(Context ctx);
    }
}
