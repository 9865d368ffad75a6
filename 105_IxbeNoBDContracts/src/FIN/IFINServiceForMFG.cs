// Assembly IxbeNo.BD.Contracts: the finance application's services for manufacturing (implemented
// by 160 IxbeNo.BD.App.Core); members as 022 calls them.
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using IxbeNo.Core.FIN;
using Kingdee.BOS.JSON;

namespace IxbeNo.BD.Contracts.FIN
{
    public interface IFINServiceForMFG
    {
        long GetDefCurrencyAndExchangeTypeByBizOrgID(Context ctx, long bizOrgId, long acctSystemId = 0);

        /// <summary>The last closed date of the cost (HS) period of each organisation.</summary>
        Dictionary<long, DateTime> GetHSLastClosedDate(Context ctx, List<long> orgIds);

        List<BizBillVoucherInfor> GetBizBillVoucherInfor(Context ctx, string formId, IEnumerable<long> billIds);
    }

    /// <summary>
    /// Common finance services (exchange rates, the organisations' default currency, AR/AP data)
    /// as the supply-chain application calls them (implemented by 160 IxbeNo.BD.App.Core).
    /// </summary>
    public interface IFINServiceForCommon
    {
        /// <summary>The business exchange rate from one currency to another of the rate type on the date.</summary>
        decimal GetExchangeBusRate(Context ctx, long fromCurrencyId, long toCurrencyId, long rateTypeId, DateTime date);

        /// <summary>The exchange rate valid in the period and its decimal digits.</summary>
        KeyValuePair<decimal, int> GetExchangeBusRateAndDecimal(Context ctx, long fromCurrencyId, long toCurrencyId, long rateTypeId, DateTime beginDate, DateTime endDate);

        /// <summary>The organisation's default currency (FCyForID) and exchange-rate type (FRateType).</summary>
        JSONObject GetDefCurrencyAndExchangeTypeByBizOrgID(Context ctx, long bizOrgId);

        /// <summary>Builds the AR ("AR") or AP ("AP") balance data of the condition into a table and returns its name.</summary>
        string GetARAPTableNameAfterBuildData(Context ctx, CheckARAPReportCondition condition, string arapType);

        /// <summary>
        /// Builds a temporary table of the default rate type and currency data (FSETTLEORGID, FLOCALCURRENCYID ...)
        /// of the sub-organisations (comma-separated ids) and returns its name.
        /// </summary>
        string GetDefaultRateTypeAndCurrDataBySubOrgIds(Context ctx, string subOrgIds, long acctSystemId = 0L);
    }

    /// <summary>
    /// Finance services for the supply chain (implemented by 160 IxbeNo.BD.App.Core).
    /// </summary>
    public interface IFINServiceForSCM
    {
        /// <summary>Fills the cost price (FCOSTPRICE) of every material row of the temporary table in place.</summary>
        void GetMaterialCostPriceForTempTable(Context ctx, string tempTableName);
    }
}
