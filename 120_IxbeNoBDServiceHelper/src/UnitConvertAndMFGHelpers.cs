// Written for 120 (IxbeNo.BD.ServiceHelper): members 080 calls, over 105's contracts, in the style of
// BDServiceHelpers.cs. UnitConvertServiceHelper is partial, its other members stand there.
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.BD.Contracts;
using IxbeNo.BD.Contracts.MFG;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;

namespace IxbeNo.BD.ServiceHelper
{
    /// <summary>单位换算</summary>
    public static partial class UnitConvertServiceHelper
    {
        /// <summary>Rates of several conversions at once (080 BackFlushWork.cs:1878, SrcOrderScheduleQuery.cs:380/714, ...)</summary>
        public static Dictionary<long, UnitConvert> GetUnitConvertRateList(Context ctx, List<GetUnitConvertRateArgs> args)
        {
            IUnitConvertService service = ServiceFactory.GetService<IUnitConvertService>(ctx);
            try
            {
                return service.GetUnitConvertRateList(ctx, args);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }

    /// <summary>制造为基础资料提供的服务</summary>
    public static class MFGServiceHelperForBD
    {
        /// <summary>Each order's type (080 InStockEdit.cs:243, PRDReportBillEdit.DataChanges.cs:309, PRDReportBillEdit.EntityRowClick.cs:159)</summary>
        public static Dictionary<long, string> GetMoTypeByMoId(Context ctx, List<long> moIds)
        {
            IMFGServiceForBD service = ServiceFactory.GetService<IMFGServiceForBD>(ctx);
            try
            {
                return service.GetMoTypeByMoId(ctx, moIds);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
