/*
 * Flags accounts-receivable bills and sales invoices whose fetched cost is older than the latest
 * cost accounting run for their accounting policy, accounting system, finance org, and the fiscal
 * year and period of their source stock document. ExecutePatrolCheckItem parses the parameter
 * string and loads candidate rows through GetBillCostInfo. It fills CostCalInfo once through
 * GetCostCalInfo, then maps each row's source date to a year and period through the cached
 * GetYearPeriod. BillCostExpire compares the two dates, and every stale bill becomes an error
 * entry. GetCostCalInfo must run before BillCostExpire, and both build their lookup keys in the
 * same policy&system&org&year&period order.
 */
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using IxbeNo.Core.PAT.Model;
using IxbeNo.Core.PAT;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS.Resource;
using IxbeNo.FIN.App.Core;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.App;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.FIN.AR.App.Core.ARCloudCheck
{
    /// <summary>
    /// 检查单据获取的成本是否为最新核算的成本
    /// </summary>
    public class CheckBillCostNewly : IPatrolMainService
    {
        #region 单据标识
        /// <summary>
        /// 销售出库单
        /// </summary>
        string SAL_OUTSTOCK { get; set; }

        /// <summary>
        /// 退货单
        /// </summary>
        string SAL_RETURNSTOCK { get; set; }

        /// <summary>
        /// 期初销售出库单
        /// </summary>
        string SAL_INITOUTSTOCK { get; set; }

        /// <summary>
        /// 分步调出
        /// </summary>
        string STK_TRANSFEROUT { get; set; }

        /// <summary>
        /// 分步调入
        /// </summary>
        string STK_TRANSFERIN { get; set; }

        /// <summary>
        /// 委外超耗
        /// </summary>
        string SUB_EXCONSUME { get; set; }
        #endregion

        /// <summary>
        /// Loads the localized document-type names that the SQL compares against FOUTSTOCKTYPE, so
        /// they must equal the text stored in that column. It also creates both dictionaries, so
        /// lookups work even when GetCostCalInfo finds no rows.
        /// </summary>
        public CheckBillCostNewly()
        {
            this.SAL_OUTSTOCK = ResManager.LoadKDString("销售出库单", "003018000032079", SubSystemType.BOS);
            this.SAL_RETURNSTOCK = ResManager.LoadKDString("销售退料单", "003018000032073", SubSystemType.BOS);
            this.SAL_INITOUTSTOCK = ResManager.LoadKDString("期初销售出库单", "003018000032087", SubSystemType.BOS);
            this.STK_TRANSFEROUT = ResManager.LoadKDString("分步式调出单", "003018000032088", SubSystemType.BOS);
            this.STK_TRANSFERIN = ResManager.LoadKDString("分步式调入单", "003018000032089", SubSystemType.BOS);
            this.SUB_EXCONSUME = ResManager.LoadKDString("委外超耗单", "003184000022273", SubSystemType.BOS);
            this.CostCalInfo = new Dictionary<string, DateTime>();
            this.YearPeriod = new Dictionary<string, Tuple<long, long>>();
        }

        /// <summary>
        /// Returns one row per bill and cost entry, taken from a union of receivable and
        /// sales-invoice cost entries. Each row carries the cost dimensions, the fetch date, the
        /// bill's own date as FBUSDATE, and as FDATE the date of the source stock document matching
        /// the entry's type.
        /// </summary>
        private DynamicObjectCollection GetBillCostInfo(Context ctx, CheckParameter ckPara)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("select distinct t1.FID,t1.FBILLNO,t1.FFORMID,t1.FDATE AS FBUSDATE,t1.FSETTLEORGID,t1.FGETCOSTLASTEDDATE, ");
            sb.AppendFormat("case ");
            // Only the source join matching the row's type can be filled, so FDATE comes from that
            // document. Any other type yields null, and ExecutePatrolCheckItem skips that row.
            sb.AppendFormat("  when t1.FOUTSTOCKTYPE='{0}' then out0.FDATE ", SAL_OUTSTOCK);
            sb.AppendFormat("  when t1.FOUTSTOCKTYPE='{0}' then ret0.FDATE ", SAL_RETURNSTOCK);
            sb.AppendFormat("  when t1.FOUTSTOCKTYPE='{0}' then trout0.FDATE ", STK_TRANSFEROUT);
            sb.AppendFormat("  when t1.FOUTSTOCKTYPE='{0}' then trin0.FDATE ", STK_TRANSFERIN);
            sb.AppendFormat("  when t1.FOUTSTOCKTYPE='{0}' then sub0.FDATE ", SUB_EXCONSUME);
            sb.AppendFormat("else null end as FDATE, ");
            sb.AppendFormat("t1.FACCTPOLICY,t1.FACCTSYS,t1.FFINORGID ");
            sb.AppendFormat("from ( ");
            sb.AppendFormat("  select r0.FID,r0.FBILLNO,r0.FDATE,r0.FSETTLEORGID,r1.FGETCOSTLASTEDDATE,c1.FOUTSTOCKTYPE,c1.FACCTPOLICY,c1.FACCTSYS,c1.FFINORGID,c1.FBILLNOSRC,c1.FROWNOSRC ");
            // Receivable rows get the fixed form id AR_receivable, while invoice rows carry their
            // own FFORMID; this becomes the reported bill type.
            sb.AppendFormat("    ,'{0}' as FFORMID ", "AR_receivable");
            sb.AppendFormat("  from T_AR_RECEIVABLE r0 ");
            sb.AppendFormat("  left join T_AR_RECEIVABLE_O r1 on r1.FID=r0.FID ");
            sb.AppendFormat("  left join T_AR_SOCCOSTENTRY c1 on r0.FID=c1.FID ");
            // Keeps only bills that have already fetched cost and whose cost entry names both a
            // policy and a system, since both are parts of the lookup key.
            sb.AppendFormat("  where r1.FGETCOSTLASTEDDATE is not null and c1.FACCTPOLICY is not null and c1.FACCTSYS is not null ");
            if (!string.IsNullOrWhiteSpace(ckPara.FBillBeginDate))
            {
                // FBillBeginDate is written straight into the SQL, so it must already be in a form
                // the database accepts after ">".
                sb.AppendLine(string.Format(" and r0.FDATE>{0} ", ckPara.FBillBeginDate));
            }
            // UNION, together with the outer DISTINCT, drops rows repeated across or within the
            // two branches.
            sb.AppendFormat("  union ");
            sb.AppendFormat("  select v0.FID,v0.FBILLNO,v0.FDATE,v0.FSETTLEORGID,v1.FGETCOSTLASTEDDATE,c2.FOUTSTOCKTYPE,c2.FACCTPOLICY,c2.FACCTSYS,c2.FFINORGID,c2.FBILLNOSRC,c2.FROWNOSRC ");
            sb.AppendFormat("    ,v0.FFORMID ");
            sb.AppendFormat("  from T_IV_SALESIC v0 ");
            sb.AppendFormat("  left join T_IV_SALESIC_O v1 on v1.FID=v0.FID ");
            sb.AppendFormat("  left join T_IV_SOCCOSTENTRY c2 on v0.FID=c2.FID ");
            sb.AppendFormat("  where v1.FGETCOSTLASTEDDATE is not null and c2.FACCTPOLICY is not null and c2.FACCTSYS is not null ");
            if (!string.IsNullOrWhiteSpace(ckPara.FBillBeginDate))
            {
                sb.AppendLine(string.Format(" and v0.FDATE>{0} ", ckPara.FBillBeginDate));
            }
            sb.AppendFormat(") t1 ");
            //销售出库单
            sb.AppendFormat("left join T_SAL_OUTSTOCKENTRY out1 on t1.FROWNOSRC=out1.FENTRYID and t1.FOUTSTOCKTYPE='{0}' ", SAL_OUTSTOCK);
            // The source header must match both the source bill number and the joined entry's FID;
            // otherwise its date stays null.
            sb.AppendFormat("left join T_SAL_OUTSTOCK out0 on t1.FBILLNOSRC=out0.FBILLNO and out0.FID=out1.FID ");
            //退货单
            sb.AppendFormat("left join T_SAL_RETURNSTOCKENTRY ret1 on t1.FROWNOSRC=ret1.FENTRYID and t1.FOUTSTOCKTYPE='{0}' ", SAL_RETURNSTOCK);
            sb.AppendFormat("left join T_SAL_RETURNSTOCK ret0 on t1.FBILLNOSRC=ret0.FBILLNO and ret0.FID=ret1.FID ");
            //分步调出单
            sb.AppendFormat("left join T_STK_STKTRANSFEROUTENTRY trout1 on t1.FROWNOSRC=trout1.FENTRYID and t1.FOUTSTOCKTYPE='{0}' ", STK_TRANSFEROUT);
            sb.AppendFormat("left join T_STK_STKTRANSFEROUT trout0 on t1.FBILLNOSRC=trout0.FBILLNO and trout0.FID=trout1.FID ");
            //分步调入单
            sb.AppendFormat("left join T_STK_STKTRANSFERINENTRY trin1 on t1.FROWNOSRC=trin1.FENTRYID and t1.FOUTSTOCKTYPE='{0}' ", STK_TRANSFERIN);
            sb.AppendFormat("left join T_STK_STKTRANSFERIN trin0 on t1.FBILLNOSRC=trin0.FBILLNO and trin0.FID=trin1.FID ");
            //委外超耗单
            sb.AppendFormat("left join T_SUB_EXCONSUMEENTRY sub1 on t1.FROWNOSRC=sub1.FENTRYID and t1.FOUTSTOCKTYPE='{0}' ", SUB_EXCONSUME);
            sb.AppendFormat("left join T_SUB_EXCONSUME sub0 on t1.FBILLNOSRC=sub0.FBILLNO and sub0.FID=sub1.FID ");
            // Drops initial sales outstock rows. Rows with a null FOUTSTOCKTYPE are dropped too,
            // because a comparison with NULL is never true.
            sb.AppendFormat("where t1.FOUTSTOCKTYPE<>'{0}' ", SAL_INITOUTSTOCK);

            return DBUtils.ExecuteDynamicObject(ctx, sb.ToString());
        }

        /// <summary>
        /// Fills model with one error head per stale bill. If nothing is stale or no rows come
        /// back, it sets the default data instead.
        /// </summary>
        public void ExecutePatrolCheckItem(Context ctx, string paramter, PatCheckResult model)
        {
            CheckBillCommon ckService = new CheckBillCommon();
            CheckParameter ckPara = ckService.GetCheckParameter(paramter);

            DynamicObjectCollection BillCostObjs = GetBillCostInfo(ctx, ckPara);

            // With no candidate rows it skips the cost and calendar queries entirely.
            if (BillCostObjs != null && BillCostObjs.Count > 0)
            {
                //获取所有成本核算维度的最大成本核算日期
                GetCostCalInfo(ctx);

                //获取默认日历
                long calendarId = CommonFunction.GetDefaultAccountCalendarIdByOrg(ctx, BillCostObjs.Where(p => Convert.ToInt64(p["FSETTLEORGID"]) != 0).Select(p => Convert.ToInt64(p["FSETTLEORGID"])).FirstOrDefault());

                // The calendar above comes from the first row with a nonzero settlement org, and
                // every row's period is resolved against that one calendar.
                bool flag = false;
                Tuple<long, long> myearPeriod = null;
                string reason = ResManager.LoadKDString("业务日期为'{0}'单据编号为'{1}'的单据获取的成本不是最新成本。", "003184000021713", SubSystemType.BOS);
                string suggestion = ResManager.LoadKDString("请重新获取成本，必要时请联系管理人员。", "003184000021714", SubSystemType.BOS);

                foreach (DynamicObject dataInfo in BillCostObjs)
                {
                    // Rows with no source-document date cannot be placed in a period and are
                    // silently skipped.
                    if (dataInfo["FDATE"] != null)
                    {
                        //获取年度期间
                        myearPeriod = GetYearPeriod(ctx, calendarId, Convert.ToDateTime(dataInfo["FDATE"]).ToShortDateString());
                        // Each stale bill gets its own head, with its accounting org taken from
                        // the cost entry's FFINORGID and a single entry.
                        if (BillCostExpire(dataInfo, myearPeriod))
                        {
                            PatCheckResultHead headModel = new PatCheckResultHead();
                            headModel.AcctgOrgId = Int64.Parse(Convert.ToString(dataInfo["FFINORGID"]));
                            PatCheckResultEntry entryModel = new PatCheckResultEntry();
                            entryModel.SrcBillNo = Convert.ToString(dataInfo["FBILLNO"]);
                            entryModel.TryToSrcBillId(dataInfo["FID"]);
                            // {0} is filled with the receivable or invoice business date, not the
                            // source document date, and {1} with the bill number.
                            entryModel.Detail = string.Format(
                                reason,
                                Convert.ToDateTime(dataInfo["FBUSDATE"]).ToShortDateString(),
                                dataInfo["FBILLNO"]);
                            entryModel.OperSuggest = string.Format(
                                suggestion,
                                dataInfo["FBILLNO"]);
                            entryModel.CreateTime = AppServiceContext.GetSysDate(ctx);
                            entryModel.SrcBillTypeId = Convert.ToString(dataInfo["FFORMID"]);
                            headModel.CheckResultEntryList.Add(entryModel);
                            model.CheckResultHeadList.Add(headModel);
                            flag = true;
                        }
                    }
                }
                // A single stale bill marks the whole check as Error.
                if (flag)
                {
                    model.CheckResult = CheckResult.Error;
                }
                else
                {
                    model.SetDefaultData();
                }
            }
            else
            {
                model.SetDefaultData();
            }
            // EndTime is set on every path, including the empty one.
            model.EndTime = AppServiceContext.GetSysDate(ctx);
        }

        /// <summary>
        /// Returns true when the bill fetched its cost before the latest accounting end date
        /// recorded for its policy, system, finance org, year and period. When no record exists for
        /// that key, the comparison date defaults to the fetch date itself, so the bill counts as
        /// current. For example, cost fetched on the 10th with accounting that ended on the 15th of
        /// the same period gives true.
        /// </summary>
        private bool BillCostExpire(DynamicObject doBillInfo, Tuple<long, long> myearPeriod)
        {
            bool flag = false;
            //当前单据获取成本日期
            DateTime dtGetCostDate = Convert.ToDateTime(doBillInfo["FGETCOSTLASTEDDATE"]);
            //成本最大核算日期
            DateTime dtMaxcalculateDate = dtGetCostDate;
            //获取成本核算维度存在的月份
            string key = string.Format("{0}&{1}&{2}&{3}&{4}", doBillInfo["FACCTPOLICY"], doBillInfo["FACCTSYS"], doBillInfo["FFINORGID"], myearPeriod.Item1, myearPeriod.Item2);
            if (this.CostCalInfo.ContainsKey(key))
            {
                dtMaxcalculateDate = this.CostCalInfo[key];
            }
            // The test is strict, so a fetch at exactly the accounting end time is treated as
            // current.
            if (dtGetCostDate < dtMaxcalculateDate)
            {
                flag = true;
            }
            return flag;
        }

        /// <summary>
        /// 获取年度期间
        /// </summary>
        /// <returns></returns>
        private Tuple<long, long> GetYearPeriod(Context ctx, long calendarId, string dtShortDate)
        {
            // Caches by the short-date string, so many bills on the same day cost a single
            // calendar lookup.
            if (this.YearPeriod.ContainsKey(dtShortDate))
            {
                return this.YearPeriod[dtShortDate];
            }
            long yearid = 0;
            long periodid = 0;
            // The cache key is parsed back to a date, using the same culture that formatted it.
            DateTime bookdate = Convert.ToDateTime(dtShortDate);
            // Both ids start at 0, so if the call does not set them, the cached and returned pair
            // is (0, 0).
            CommonFunction.GetYearPeriodOfDateByAcctCalendar(ctx, calendarId, bookdate, ref yearid, ref periodid);
            this.YearPeriod[dtShortDate] = new Tuple<long, long>(yearid, periodid);
            return this.YearPeriod[dtShortDate];
        }

        /// <summary>
        /// 获取所有成本核算维度最大成本核算日期
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private void GetCostCalInfo(Context ctx)
        {
            // Reads, for each cost dimension and fiscal year and period, the latest non-null
            // accounting end date from the outbound accounting records.
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("SELECT T1.FACCTSYSTEMID,T1.FACCTPOLICYID,T1.FFINORGID,T0.FYEAR,T0.FPERIOD,max(T0.FACCTGENDDATE) as FACCTGENDDATE ");
            sql.AppendFormat("FROM T_HS_OUTACCTG T0 ");
            sql.AppendFormat("INNER JOIN T_HS_CALDIMENSIONS T1 ON T0.FDIMENSIONID = T1.FDIMENSIONID ");
            sql.AppendFormat("where t0.FACCTGENDDATE is not null ");
            // Keeps only dimensions whose system is a default accounting system, whose org is that
            // system's main org, and whose policy is that org's default policy.
            sql.AppendLine(" and exists (select 1 from T_ORG_ACCTSYSENTRY a1 inner join T_ORG_ACCOUNTSYSTEM a2 on a1.FACCTSYSTEMID=a2.FACCTSYSTEMID where a2.FISDEFAULT='1' and a1.FACCTSYSTEMID=T1.FACCTSYSTEMID and a1.FMAINORGID=T1.FFINORGID and a1.FDEFACCTPOLICY=T1.FACCTPOLICYID) ");
            sql.AppendFormat("group by T1.FACCTSYSTEMID,T1.FACCTPOLICYID,T1.FFINORGID,T0.FYEAR,T0.FPERIOD ");
            DynamicObjectCollection objs = DBUtils.ExecuteDynamicObject(ctx, sql.ToString());
            if (objs != null && objs.Count > 0)
            {
                // The key order policy&system&org&year&period must stay in step with
                // BillCostExpire. When the query returns nothing, the dictionary created in the
                // constructor is kept.
                this.CostCalInfo = objs.GroupBy(x => string.Format("{0}&{1}&{2}&{3}&{4}", x["FACCTPOLICYID"], x["FACCTSYSTEMID"], x["FFINORGID"], x["FYEAR"], x["FPERIOD"])).ToDictionary(x => x.Key, y => y.ToList().Max(x => Convert.ToDateTime(x["FACCTGENDDATE"])));
            }
        }

        private Dictionary<string, DateTime> CostCalInfo { get; set; }

        //已经计算的日期对应的年度期间
        private Dictionary<string, Tuple<long, long>> YearPeriod { get; set; }

        /// <summary>
        /// Repair is not supported; stale costs must be fetched again on the bill itself.
        /// </summary>
        public void RepairCheckItem(Context ctx, string paramter, PatCheckResult model)
        {
            //不支持修复
        }

        /// <summary>
        /// Nothing is changed by this check, so there is nothing to roll back.
        /// </summary>
        public void RollBACKCheckItem(Context ctx, string paramter, PatCheckResult model)
        {
            //不支持回滚
        }
    }
}
