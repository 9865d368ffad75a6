// IxbeNo.MFG.ServiceHelper.PLN: planning helpers (MRP compute, reservation links) over 056's PLN contracts.
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.Contracts.PLN.Reserve;

namespace IxbeNo.MFG.ServiceHelper.PLN
{
    /// <summary>MRP运算</summary>
    public static partial class MrpComputeServiceHelper
    {
        /// <summary>预先加载MRP运算用的制造数据（打开制造单据时在后台发起）</summary>
        public static void AccelerateMrpCompute(Context ctx)
        {
            // A new IMrpComputeService is requested from MFGServiceFactory for the caller's
            // context on every call, and no instance is kept between calls. Each helper call is
            // therefore one complete open, call and close cycle.
            IMrpComputeService service = MFGServiceFactory.GetService<IMrpComputeService>(ctx);
            try
            {
                service.AccelerateMrpCompute(ctx);
            }
            finally
            {
                // The finally block passes the service to CloseService whether
                // AccelerateMrpCompute returns or throws, and any exception reaches the caller
                // only after that. If GetService itself throws, the try is never entered and
                // CloseService is not called.
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// Takes a single bill number and returns the service's string unchanged. The
        /// List&lt;string&gt; overload below is chosen when a list is passed. A bare null literal
        /// matches both overloads and does not compile without a cast.
        /// </summary>
        public static string GetMrpComputeIdByBillNo(Context ctx, string mrpBillNo)
        {
            IMrpComputeService service = MFGServiceFactory.GetService<IMrpComputeService>(ctx);
            try
            {
                return service.GetMrpComputeIdByBillNo(ctx, mrpBillNo);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The whole list goes to the service in one call rather than one call per bill number, and
        /// the list the service builds is returned unchanged.
        /// </summary>
        public static List<string> GetMrpComputeIdByBillNo(Context ctx, List<string> mrpBillNos)
        {
            IMrpComputeService service = MFGServiceFactory.GetService<IMrpComputeService>(ctx);
            try
            {
                return service.GetMrpComputeIdByBillNo(ctx, mrpBillNos);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    /// <summary>预留关系</summary>
    public static partial class ReserveLinkServiceHelper
    {
        /// <summary>
        /// Reading links goes through IReserveLinkQueryService, while
        /// ReleaseReserveLinkAndCleanLinkLog below goes through IReserveLinkService. Each is
        /// obtained and closed on its own, and the two never share an instance.
        /// </summary>
        public static DynamicObject[] GetAllRelationLink(Context ctx, List<OriBillInfo> billInfos)
        {
            IReserveLinkQueryService service = MFGServiceFactory.GetService<IReserveLinkQueryService>(ctx);
            try
            {
                return service.GetAllRelationLink(ctx, billInfos);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// The ReserveArgs and the OperateOption are passed along untouched, and the
        /// ReserveOperationResult that comes back is whatever the service produced.
        /// </summary>
        public static ReserveOperationResult ReleaseReserveLinkAndCleanLinkLog(Context ctx, ReserveArgs<ReleaseRowInfo> releaseLinkArg, OperateOption option)
        {
            IReserveLinkService service = MFGServiceFactory.GetService<IReserveLinkService>(ctx);
            try
            {
                return service.ReleaseReserveLinkAndCleanLinkLog(ctx, releaseLinkArg, option);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }

    /// <summary>预留查看</summary>
    public static partial class ReserveViewServiceHelper
    {
        /// <summary>
        /// Returns nothing, so any write-back happens inside the service. The materialKey and
        /// reserveTypeKey strings are passed along exactly as given, with no checks here.
        /// </summary>
        public static void WriteBackReserveTypeByMtrl(Context ctx, BusinessInfo businessinfo, string materialKey, string reserveTypeKey, List<ReleaseRowInfo> releaseRowInfos)
        {
            IReserveViewService service = MFGServiceFactory.GetService<IReserveViewService>(ctx);
            try
            {
                service.WriteBackReserveTypeByMtrl(ctx, businessinfo, materialKey, reserveTypeKey, releaseRowInfos);
            }
            finally
            {
                MFGServiceFactory.CloseService(service);
            }
        }
    }
}
