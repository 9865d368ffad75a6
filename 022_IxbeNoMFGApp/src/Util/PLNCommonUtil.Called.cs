// PLNCommonUtil member the MRP model (079 DeletePLPolicy.cs) calls: the trace of a reserve-link release call in the application log.
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;

namespace IxbeNo.MFG.App.Util
{
    public static partial class PLNCommonUtil
    {
        /// <summary>Option variable: who called the reserve-link service (078's business services and converts set it).</summary>
        public const string ReserveCallSourceKey = "ReserveCallSource";

        /// <summary>Option variable: the form of the stock bill whose reserve links are released.</summary>
        public const string ReserveCallStockBillFormKey = "ReserveCallStockBillForm";

        /// <summary>Logs who called the reserve-link service and for which bill rows.</summary>
        public static void RecordReserveLinkCallLog(Context ctx, string caller, ReserveArgs<ReleaseRowInfo> args, OperateOption option)
        {
            string rows = args == null || args.SelectRows == null ? string.Empty
                : string.Join(",", args.SelectRows.Select(r => r.FormID + ":" + r.InterID + ":" + r.EntryID));
            Logger.Info("PLN", string.Format("{0} (user {1}): {2}", caller, ctx == null ? 0L : ctx.UserId, rows));
        }
    }
}
