// Types of the assembly IxbeNo.FIN.AR.Common.Core that 049 names; written from 049's callers.
using System;
using Kingdee.BOS;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.ServiceHelper;

namespace IxbeNo.FIN.AR.Common.Core
{
    /// <summary>Keys of the receivables portal's figures (ARPortalService).</summary>
    public class PublicEnums
    {
        public enum ArReportDataType
        {
            ShouldpayAmount = 1,
            CurrentAmount,
            CurrentReceiveAmount,
            CurrentRefundAmount,
            OtherReceivable,
            LateReceivable
        }

        /// <summary>Ageing buckets of the open receivables.</summary>
        public enum AnalysisDataType
        {
            ThirtyDays = 1,
            SixtyDays,
            NinetyDays,
            NinetyMoreDays,
            UnDue
        }

        /// <summary>The six months of a half year, oldest first.</summary>
        public enum partYearMonth
        {
            First = 1,
            Second,
            Third,
            Fourth,
            Fifth,
            Sixth
        }
    }

    /// <summary>Sub-systems under which the receivables services write the system log.</summary>
    public enum LogSubSystem
    {
        AR = 1,
        AP
    }

    public static class ARCommonFunction
    {
        /// <summary>Writes one line to the system operation log.</summary>
        public static void WriteLog(Context ctx, string operateName, string objectTypeId, string subSystemId, string description)
        {
            LogObject logObject = new LogObject();
            logObject.OperateName = operateName;
            logObject.ObjectTypeId = objectTypeId;
            logObject.SubSystemId = subSystemId;
            logObject.Description = description;
            logObject.Environment = OperatingEnvironment.BizOperate;
            LogServiceHelper.WriteLog(ctx, logObject);
        }

        /// <summary>
        /// Next run of a timed plan: the plan's time moved on by <paramref name="interval"/> units
        /// (unit as stored in FEXECUTEINTERVALUNIT, numbered as Kingdee.BOS.Core.ExecuteIntervalUnit)
        /// until it lies after the current time.
        /// </summary>
        public static DateTime CalculateNextRunTime(Context ctx, string unit, int interval, DateTime runTime)
        {
            if (interval <= 0)
            {
                interval = 1;
            }
            DateTime now = TimeServiceHelper.GetSystemDateTime(ctx);
            DateTime next = runTime;
            do
            {
                switch (unit)
                {
                    case "0": next = next.AddMinutes(interval); break;
                    case "1": next = next.AddHours(interval); break;
                    case "3": next = next.AddDays(7 * interval); break;
                    case "4": next = next.AddMonths(interval); break;
                    case "5": next = next.AddYears(interval); break;
                    default: next = next.AddDays(interval); break;
                }
            }
            while (next <= now);
            return next;
        }
    }
}

namespace IxbeNo.FIN.AR.Common.Core.ARCloud
{
    /// <summary>A customer's receivable not yet confirmed (amounts in ten thousands).</summary>
    public class ARCloudUnRecRecord
    {
        public long CustomerID { get; set; }
        public string CustomerName { get; set; }
        public long CurrencyID { get; set; }
        public string CurrencySymbol { get; set; }
        public decimal SalesAmount { get; set; }
        public decimal ConfirmRecAmt { get; set; }
        public decimal BalanceAmt { get; set; }
    }

    /// <summary>A customer's open receivable and open advance (amounts in ten thousands).</summary>
    public class ARCloudRecord
    {
        public long CustomerId { get; set; }
        public string CustomerName { get; set; }
        public long CurrencyId { get; set; }
        public string CurrencySymbol { get; set; }
        public decimal ARNonVerifyAmt { get; set; }
        public decimal NonVerifyAmt { get; set; }
    }

    /// <summary>An open internal receivable per accounting system (amounts in ten thousands).</summary>
    public class ARInnerRecRecord
    {
        public long CustomerId { get; set; }
        public string CustomerName { get; set; }
        public long CurrencyId { get; set; }
        public string CurrencySymbol { get; set; }
        public long AcctSysId { get; set; }
        public string AcctSysName { get; set; }
        public decimal NonVerifyAmt { get; set; }
    }
}

namespace IxbeNo.FIN.AR.Common.Core
{
    /// <summary>
    /// T_CN_RECPAYPURPOSE.FFINMANEGEMENT of a receipt purpose: 1 = settled against receivables/invoices (the value
    /// 050's receipt plug-in filters on for bills with a source).
    /// </summary>
    public enum FinManagement
    {
        Invoice = 1
    }
}
