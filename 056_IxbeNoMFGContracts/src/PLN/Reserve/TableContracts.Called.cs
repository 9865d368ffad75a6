/*
 * Declares the reservation-link operations of IReserveLinkService: creating, editing, converting
 * and changing links, and releasing links or supply. Almost every member takes a ReserveArgs<T> or
 * a view-data sequence plus an OperateOption, and reports back through a ReserveOperationResult.
 * DeleteAllReserveLink takes only the Context and returns void. The interface is partial, so these
 * members combine with any other declaration of it.
 */
using IxbeNo.Core.MFG.PLN.MrpEntity;
using IxbeNo.Core.MFG;
using IxbeNo.MFG.Contracts.PLN.Reserve;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.Metadata.BusinessService;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using System.Linq;
using System.Text;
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
    public partial interface IReserveLinkService
    {
        /// <summary>
        /// The release members taking ReserveArgs&lt;ReleaseRowInfo&gt; share one signature and
        /// differ only by name, so passing arguments meant for one to another still compiles.
        /// </summary>
        ReserveOperationResult ReleaseReserveLinkAndCleanLinkLog(Context ctx, ReserveArgs<ReleaseRowInfo> releaseLinkArg, OperateOption option);
        ReserveOperationResult OnBizBillChange(Context ctx, ReserveArgs<ReserveChangeRow> bizBillChangeArgs, OperateOption option);
        ReserveOperationResult ReserveLinkOnConvert(Context ctx, ReserveConvertArgs convertArgs, OperateOption option);
        ReserveOperationResult ReleaseWeakSupply(Context ctx, ReserveArgs<ReleaseRowInfo> releaseWeakSupplyArgs, OperateOption option);
        ReserveOperationResult ReleaseReserveLink(Context ctx, ReserveArgs<ReleaseRowInfo> releaseLinkArg, OperateOption option);
        ReserveOperationResult ReleaseAllSupply(Context ctx, ReserveArgs<ReleaseRowInfo> releaseSupplyArgs, OperateOption option);
        void DeleteAllReserveLink(Context ctx);

        // Called by 057 (its service helpers in 119); signatures as the callers use them.
        decimal GetParentExpandNeedQty(Context ctx, decimal parentQty, DynamicObject demandLinkView, decimal yieldRate);
        /// <summary>
        /// This is the only member here whose OperateOption is optional; omitting it passes null.
        /// </summary>
        ReserveOperationResult ReleaseChildDemand(Context ctx, ReserveArgs<BomChildDemandInfo> releaseChildDemandArgs, OperateOption option = null);
        /// <summary>
        /// Both view-based calls take IEnumerable&lt;DynamicObject&gt;, so any sequence can be
        /// passed, including a lazy LINQ query that runs again each time it is enumerated.
        /// </summary>
        ReserveOperationResult ReserveLinkCreateByReserveView(Context ctx, IEnumerable<DynamicObject> reserveViewDataSet, OperateOption option);
        ReserveOperationResult ReserveLinkEditByReserveEditView(Context ctx, IEnumerable<DynamicObject> reserveLinkEditData, OperateOption option);
    }
}
