/*
 * Holds report helpers. Filter copies accounting context from an "OpenParameter" dictionary into
 * the report's custom filter when a report is opened with one and no accounting system is chosen
 * yet, then calls an optional callback. ExchangeHistoryTable picks one of three table names by
 * comparing a requested period range with the system's current accounting period.
 */
namespace IxbeNo.FIN.HS.App.Report
{
    using Kingdee.BOS;
    using Kingdee.BOS.Contracts;
    using Kingdee.BOS.Core.Metadata;
    using Kingdee.BOS.Core.Report;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Orm.Metadata.DataEntity;
    using IxbeNo.FIN.App.Core;
    using IxbeNo.FIN.Core.Object;
    using System;
    using System.Collections.Generic;

    public class ReportCommonFunction
    {
        public static void Filter(Context ctx, IRptParams filter, Action<IRptParams> action = null)
        {
            // Returns without change, and without calling the callback, when there is no
            // OpenParameter or an accounting system is already set.
            if (!filter.CustomParams.ContainsKey("OpenParameter")
                || Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGSYSTEMID_Id"]) > 0)
            {
                return;
            }

            Dictionary<string, object> openParemeter = filter.CustomParams["OpenParameter"] as Dictionary<string, object>;
            // FAcctgSysId is the only key checked; the other keys read below must also be present,
            // since the dictionary indexer throws KeyNotFoundException for a missing key.
            if (openParemeter == null || !openParemeter.ContainsKey("FAcctgSysId"))
            {
                return;
            }
            DynamicObject customFilter = filter.FilterParameter.CustomFilter;
            customFilter["ACCTGSYSTEMID_Id"] = openParemeter["FAcctgSysId"];
            IMetaDataService service = ServiceFactory.GetMetaDataService(ctx);
            // The accounting-system metadata is loaded once, and its object type is used to build
            // all three reference objects for system, organisation and policy.
            FormMetadata systemMetaData = service.Load(ctx, "Org_AccountSystem", true) as FormMetadata;
            customFilter["ACCTGSYSTEMID"] = new DynamicObject(systemMetaData.BusinessInfo.GetDynamicObjectType())
            {
                ["Id"] = openParemeter["FAcctgSysId"],
                ["Name"] = openParemeter["FAcctgSysName"],
                ["Number"] = openParemeter["FAcctgSysNumber"]
            };
            customFilter["ACCTGORGID_Id"] = openParemeter["FAcctgOrgId"];
            customFilter["ACCTGORGID"] = new DynamicObject(systemMetaData.BusinessInfo.GetDynamicObjectType())
            {
                ["Id"] = openParemeter["FAcctgOrgId"],
                ["Name"] = openParemeter["FAcctgOrgName"],
                ["Number"] = openParemeter["FAcctgOrgNumber"]
            };
            customFilter["ACCTPOLICYID_Id"] = openParemeter["FAcctPolicyId"];
            customFilter["ACCTPOLICYID"] = new DynamicObject(systemMetaData.BusinessInfo.GetDynamicObjectType())
            {
                ["Id"] = openParemeter["FAcctPolicyId"],
                ["Name"] = openParemeter["FAcctPolicyName"],
                ["Number"] = openParemeter["FAcctPolicyNumber"]
            };
            customFilter["Year"] = openParemeter["FYear"];
            customFilter["Period"] = openParemeter["FPeriod"];
            // When the filter has end fields, the end is set to the same year and period, giving a
            // one-period range.
            if (customFilter.DynamicObjectType.Properties.ContainsKey("EndYear"))
            {
                customFilter["EndYear"] = openParemeter["FYear"];
                customFilter["EndPeriod"] = openParemeter["FPeriod"];
            }

            if (customFilter.DynamicObjectType.Properties.ContainsKey("CHXEXPENSE"))
            {
                // ISSHOWDETAIL is converted to a boolean and stored in CHXEXPENSE only when the
                // filter type has that field.
                customFilter["CHXEXPENSE"] = Convert.ToBoolean(openParemeter["ISSHOWDETAIL"]);
            }

            if (action != null)
            {
                // The callback runs only on this path, after the filter has been filled.
                action(filter);
            }
        }


        /// <summary>
        /// 决定查询哪个暂估表——暂估收料报表、暂估发料报表
        ///     当前会计期间之前，使用T_HS_ADJUSTMENTENTRY、T_HS_SADJUSTMENTENTRY
        ///     当前会计当期：T_HS_ADJUSTMENTENTRY、T_HS_SADJUSTMENTENTRY，同时UNION基础数据表 T_HS_RESULT、T_HS_SRESULT
        ///     当前会计期间之后：查询基础数据表 T_HS_RESULT、T_HS_SRESULT
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="acctSysId"></param>
        /// <param name="acctOrgId"></param>
        /// <param name="acctPolicyId"></param>
        /// <param name="startPeriod"></param>
        /// <param name="endPeriod"></param>
        /// <param name="tables"></param>
        /// <returns></returns>
        public static string ExchangeHistoryTable(Context ctx, long acctSysId, long acctOrgId, long acctPolicyId, YearPeriod startPeriod, YearPeriod endPeriod, Tuple<string, string, string> tables)
        {
            Tuple<int, int> currentPeriod = CommonFunction.GetSystemCurrYearPeriod(ctx, acctSysId, acctOrgId, acctPolicyId, "HS");
            if (currentPeriod == null)
            {
                // Without a current period for the "HS" system, the second table name is returned.
                return tables.Item2;
            }

            // Periods are compared as year*100+period, so period 3 of year Y becomes Y*100+3 and
            // orders correctly against other periods.
            int systemPeriod = currentPeriod.Item1 * 100 + currentPeriod.Item2;
            if (startPeriod.Year * 100 + startPeriod.Period >= systemPeriod)
            {
                // A range that starts at or after the current period returns Item1.
                return tables.Item1;
            }

            if (endPeriod.Year * 100 + endPeriod.Period < systemPeriod)
            {
                // A range that ends before the current period returns Item2.
                return tables.Item2;
            }

            // A range that spans the current period returns Item3.
            return tables.Item3;
        }
    }
}
