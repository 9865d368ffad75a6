/*
 * Provides lookups for account checking: the set of organisations under an accounting system, and
 * the start and end dates of an accounting calendar period. Query results are cached in the
 * remoting CallContext, so repeated calls in the same logical call context reuse earlier results
 * instead of querying again.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.FIN.Core.CheckAccount
{
    /// <summary>
    /// 公共函数
    /// </summary>
    public class CheckAccountFunction
    {
        /// <summary>
        /// 获取核算体系信息
        /// </summary>
        public static HashSet<long> GetSubOrgID(Context ctx, long acctSysID, long mainOrgID)
        {
            HashSet<long> listSubOrg = new HashSet<long>();
            // The main organisation is always part of the result. The HashSet drops a
            // sub-organisation equal to it or repeated. For example, system 1, main org 100 and
            // rows with sub-orgs 101 and 102 give {100, 101, 102}.
            listSubOrg.Add(mainOrgID);

            DynamicObjectCollection accountSys = GetAccountSystem(ctx);
            // Rows must match both the accounting system and the main organisation; with no match,
            // only the main organisation is returned.
            var listaccountsys=accountSys.Where(e => e.GetValue<long>("FAcctSystemID", 0) == acctSysID && e.GetValue<long>("FMainOrgID", 0) == mainOrgID);
            foreach (var item in listaccountsys)
            {
                var suborgID = Convert.ToInt64(item["FSubOrgID"]);
                listSubOrg.Add(suborgID);
            }
            return listSubOrg;
        }

        /// <summary>
        /// 获取核算体系配置信息集合
        /// </summary>
        static DynamicObjectCollection GetAccountSystem(Context ctx)
        {
            // The whole accounting-system table is loaded once per call context and then filtered
            // in memory by the caller.
            DynamicObjectCollection accountSys = System.Runtime.Remoting.Messaging.CallContext.GetData("Org_AccountSystem") as DynamicObjectCollection;
            if (accountSys == null)
            {
                var queryParameter = new QueryBuilderParemeter();
                queryParameter.FormId = "Org_AccountSystem";
                queryParameter.SelectItems = new List<SelectorItemInfo>
                {
                    new SelectorItemInfo("FAcctSystemID"),
                    new SelectorItemInfo("FMainOrgID"),
                    new SelectorItemInfo("FSubOrgID")
                };
                accountSys = QueryServiceHelper.GetDynamicObjectCollection(ctx, queryParameter);
                System.Runtime.Remoting.Messaging.CallContext.SetData("Org_AccountSystem", accountSys);
            }
            return accountSys;
        }

        /// <summary>
        /// 获取会计日历期间信息
        /// </summary>
        public static Tuple<DateTime, DateTime> GetYearPeriodInfo(Kingdee.BOS.Context ctx, long bookCalaID, int year, int period)
        {
            // The cache key joins calendar ID, year and period with underscores, so each period is
            // cached separately.
            string keyDate = $@"{bookCalaID}_{year}_{period}";

            var date = System.Runtime.Remoting.Messaging.CallContext.GetData(keyDate);
            if (date != null)
            {
                return date as Tuple<DateTime, DateTime>;
            }

            DateTime systemDate = TimeServiceHelper.GetSystemDateTime(ctx);
            Tuple<DateTime, DateTime> defaulttupleDate = new Tuple<DateTime, DateTime>(systemDate, systemDate);

            // A zero calendar ID returns the system date as both start and end, and this result is
            // not cached.
            if (bookCalaID == 0)
            {
                return defaulttupleDate;
            }

            #region 获取会计日历期间

            var qf = new QueryBuilderParemeter();
            qf.FormId = "BD_ACCOUNTCALENDAR";
            qf.SelectItems.Add(new SelectorItemInfo("FID"));
            qf.SelectItems.Add(new SelectorItemInfo("FNumber"));
            qf.SelectItems.Add(new SelectorItemInfo("FName"));
            qf.SelectItems.Add(new SelectorItemInfo("FYEAR"));
            qf.SelectItems.Add(new SelectorItemInfo("FPERIOD"));
            qf.SelectItems.Add(new SelectorItemInfo("FPERIODSTARTDATE"));
            qf.SelectItems.Add(new SelectorItemInfo("FPERIODENDDATE"));
            qf.FilterClauseWihtKey = $@" FID={bookCalaID} And FYEAR ={year} And FPERIOD={period} ";

            var calendar = QueryServiceHelper.GetDynamicObjectCollection(ctx, qf);

            if (calendar != null && calendar.Count > 0)
            {
                // If the field has no value, the supplied default (system date plus 500 years) is
                // used.
                var strtdate = calendar[0].GetValue<DateTime>("FPERIODSTARTDATE", systemDate.AddYears(500));
                // The end date is pushed to 23:59:59 of its day so the range includes the whole
                // final day.
                var enddate = Convert.ToDateTime(calendar[0].GetValue<DateTime>("FPERIODENDDATE", systemDate.AddYears(500)).ToString("yyyy-MM-dd 23:59:59"));

                defaulttupleDate = new Tuple<DateTime, DateTime>(strtdate, enddate);
            }

            #endregion

            // The system-date fallback is cached too when no calendar row matched, so later calls
            // with the same key return it without querying.
            System.Runtime.Remoting.Messaging.CallContext.SetData(keyDate, defaulttupleDate);
            return defaulttupleDate;
        }
    }
}
