// PLNCommonUtil member the MRP model (079 DeletePLPolicy.cs) and 078's reserve-link services call: the trace of a reserve-link
// service call in the application log.
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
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

        /// <summary>
        /// Logs who called the reserve-link service and for which bill rows (any reserve argument: release, convert, convert
        /// selection and change rows, each by the bill row it names).
        /// </summary>
        public static void RecordReserveLinkCallLog<T>(Context ctx, string caller, ReserveArgs<T> args, OperateOption option) where T : class
        {
            string rows = args == null || args.SelectRows == null ? string.Empty
                : string.Join(",", args.SelectRows.Select(r => RowKey(r)));
            Logger.Info("PLN", string.Format("{0} (user {1}): {2}", caller, ctx == null ? 0L : ctx.UserId, rows));
        }

        private static string RowKey(object row)
        {
            OriBillInfo bill = row as OriBillInfo;
            if (bill == null && row is ConvertRowInfo)
            {
                bill = ((ConvertRowInfo)row).SrcBillInfo;
            }
            else if (bill == null && row is ReserveChangeRow)
            {
                bill = ((ReserveChangeRow)row).BillInfo;
            }
            else if (bill == null && row is ReserveLinkSupplyRow)
            {
                bill = ((ReserveLinkSupplyRow)row).SupplyBillInfo;
            }
            return bill == null ? System.Convert.ToString(row) : bill.FormID + ":" + bill.InterID + ":" + bill.EntryID;
        }
    }
}
