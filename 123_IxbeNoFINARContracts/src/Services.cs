// Service contracts of the assembly IxbeNo.FIN.AR.Contracts that 049's app services implement;
// members are those the implementing classes of 049 declare public.
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.AR.Common.Core;
using IxbeNo.FIN.AR.Common.Core.ARCloud;

namespace IxbeNo.FIN.AR.Contracts
{
    /// <summary>Receivable cost fetching (ARService).</summary>
    public interface IARService
    {
        /// <summary>
        /// The single-ID overload returns an IOperationResult, while the list overload returns a
        /// dictionary of bool flags keyed by string.
        /// </summary>
        IOperationResult GetCost(Context ctx, long lngID, int intType);
        Dictionary<string, bool> GetCost(Context ctx, List<long> lstBillID, int intType);
        /// <summary>
        /// These three members have the same signatures as those of ITimelyGetCostService, so one
        /// public method in a class can implement both contracts.
        /// </summary>
        IOperationResult RunByTimelyGetCost(Context ctx, List<DynamicObject> autoTimeData, bool isAuto);
        DynamicObjectCollection GetTimelyGetCostData(Context ctx, string fid);
        DynamicObjectCollection GetResultMsg(Context ctx, List<long> timelyIds);
        /// <summary>
        /// This takes the same list and type arguments as the list overload of GetCost but returns
        /// an IOperationResult instead of a dictionary.
        /// </summary>
        IOperationResult GetCostPlus(Context ctx, List<long> lstBillID, int intType);
    }

    /// <summary>Timed cost fetching plans (TimelyGetCostService).</summary>
    public interface ITimelyGetCostService
    {
        IOperationResult RunByTimelyGetCost(Context ctx, List<DynamicObject> autoTimeData, bool isAuto);
        DynamicObjectCollection GetTimelyGetCostData(Context ctx, string fid);
        DynamicObjectCollection GetResultMsg(Context ctx, List<long> timelyIds);
    }

    /// <summary>Receivables portal figures (ARPortalService).</summary>
    public interface IARPortalService
    {
        /// <summary>
        /// This is the only member here that takes a date window; the others take just the
        /// settlement org.
        /// </summary>
        Dictionary<PublicEnums.ArReportDataType, decimal> GetArReportData(Context ctx, long settleOrgID, DateTime startDate, DateTime endDate);
        Dictionary<PublicEnums.AnalysisDataType, decimal> GetAnalysisData(Context ctx, long settleOrgId);
        Dictionary<PublicEnums.partYearMonth, decimal> GetReceivableData(Context ctx, long settleOrgId);
        /// <summary>
        /// The near-year methods key their amounts by int, while the plain variants key them by the
        /// partYearMonth enum.
        /// </summary>
        Dictionary<int, decimal> GetNearYearReceivableData(Context ctx, long settleOrgId);
        Dictionary<PublicEnums.partYearMonth, decimal> GetReceivebillData(Context ctx, long settleOrgId);
        Dictionary<int, decimal> GetNearYearReceivebillData(Context ctx, long settleOrgId);
    }

    /// <summary>Receivables cloud lists (ARCloudService).</summary>
    public interface IARCloudService
    {
        /// <summary>
        /// Every list method takes a row count and an amount-unit string along with the business
        /// org and currency ids.
        /// </summary>
        List<ARCloudUnRecRecord> GetUnconfirmRecRecord(Context ctx, long mainBuzOrgId, List<long> currencyId, int showcount, string amtUnit);
        List<ARCloudRecord> GetReceiveRecord(Context ctx, long mainBuzOrgId, List<long> currencyId, int showcount, string amtUnit);
        List<ARCloudRecord> GetInvoicedRecord(Context ctx, long mainBuzOrgId, List<long> currencyId, int showcount, string amtUnit);
        /// <summary>
        /// The two inner-record methods also take a list of accounting-system ids.
        /// </summary>
        List<ARInnerRecRecord> GetInnerNonClearRecRecord(Context ctx, long mainBuzOrgId, List<long> currencyId, List<long> acctSys, int showcount, string amtUnit);
        List<ARInnerRecRecord> GetInnerNonClearInvoiceRecord(Context ctx, long mainBuzOrgId, List<long> currencyId, List<long> acctSys, int showcount, string amtUnit);
    }

    /// <summary>Bad-debt bills, write-offs and recoveries (BadDebtBillService).</summary>
    public interface IBadDebtBillService
    {
        DynamicObjectCollection GetLastBadDebtBill(Context ctx, long settleOrgId);
        /// <summary>
        /// The current-period amounts take both lastTime and curTime, while the cumulative GetLast*
        /// methods take only lastTime.
        /// </summary>
        DynamicObjectCollection GetCurBadAmountfor(Context ctx, long settleOrgId, DateTime lastTime, DateTime curTime);
        DynamicObjectCollection GetLastSumBadAmountfor(Context ctx, long settleOrgId, DateTime lastTime);
        DynamicObjectCollection GetCurBadRecoverAmountfor(Context ctx, long settleOrgId, DateTime lastTime, DateTime curTime);
        DynamicObjectCollection GetLastSumBadRecoverAmountfor(Context ctx, long settleOrgId, DateTime lastTime);
        DynamicObjectCollection GetNextBadDebtBills(Context ctx, List<long> settleOgIds);
        /// <summary>
        /// This takes a single settlement org, while GetNextBadDebtBills takes a list of them.
        /// </summary>
        bool ExistsNoInistBadDebtBill(Context ctx, long settleOgId);
    }

    /// <summary>Receipt conditions: interest and cash discount (PaymentConditionService).</summary>
    public interface IPaymentConditionService
    {
        List<decimal> GetInterestAndDiscountAmount(Context ctx, List<string> lst);
        decimal GetInterest(Context ctx, List<string> lst);
        decimal GetDiscountAmount(Context ctx, List<string> lst);
        /// <summary>
        /// ComputeInterest and ComputeDiscount take no Context, so they work on their arguments
        /// alone, unlike every other member here.
        /// </summary>
        decimal ComputeInterest(decimal amount, decimal day, decimal rate, bool isCompoundInterest);
        decimal ComputeDiscount(decimal amount, decimal rate);
    }

    /// <summary>Due date from a receipt condition (PaySetConditionService).</summary>
    public interface IPaySetConditionService
    {
        /// <summary>
        /// The receipt condition id is passed as an object, and the due date comes back as a
        /// string.
        /// </summary>
        string GetODDate(Context ctx, object Id, DateTime billDate);
    }
}
