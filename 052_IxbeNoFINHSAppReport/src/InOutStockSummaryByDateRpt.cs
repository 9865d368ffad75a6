/*
 * Builds an inventory receipt, issue and balance summary over any date range instead of whole
 * accounting periods, reusing the base summary service and overriding the SQL it generates. When
 * the requested begin date is not the start of its accounting period, a first pass runs the base
 * summary from the period start up to the begin date with IsCalInit set. QueryTempTableData then
 * turns that pass's ending quantities and amounts into opening rows and runs the receipt, issue
 * and ending updates for the requested range on the same table. The shared BeginDate, EndDate and
 * IsCalInit properties decide which window the merge statements filter on and whether the cleanup
 * steps run, so they are set before each pass's SQL is built. Both windows include their start and
 * exclude their end, so the requested end date is moved one day forward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.DynamicForm;
using IxbeNo.Core.BD;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Contracts;
using IxbeNo.FIN.App.Core;
using Kingdee.BOS.JSON;
using IxbeNo.Core.FIN;
using Kingdee.BOS.Core.SqlBuilder;
using System.Data;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.FIN.HS.App.Report
{
    /// <summary>
    /// 存货核算报表--存货收发存汇总表按日期查询服务插件
    /// </summary>
    [System.ComponentModel.Description("存货核算报表--存货收发存汇总表按日期查询服务插件")]
    public class InOutStockSummaryByDateRpt : InOutStockSummaryService
    {
        /// <summary>
        /// 开始日期
        /// </summary>
        private DateTime BeginDate { get; set; }

        /// <summary>
        /// 结束日期  因为范围是【】 所以结束日期加一
        /// </summary>
        private DateTime EndDate { get; set; }

        /// <summary>
        /// 这一次是否计算年初
        /// </summary>
        private bool IsCalInit { get; set; }
        /// <summary>
        /// 获取报表抬头部分
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public override ReportTitles GetReportTitles(IRptParams filter)
        {
            // Only the FPeriod title is rewritten; if the base returns no such title, the titles
            // come back unchanged.
            ReportTitles reportTitles = base.GetReportTitles(filter);
            ReportTitle reportTitle = reportTitles.FirstOrDefault(i => i.TitleKey == "FPeriod");
            if (reportTitle != null)
            {
                DateTime beginDate = filter.FilterParameter.CustomFilter.GetValue<DateTime>("BEGINDATE");
                DateTime endDate = filter.FilterParameter.CustomFilter.GetValue<DateTime>("ENDDATE");
                // Shows the dates as entered, without the extra day that is added to EndDate for
                // the query window.
                reportTitle.TitleValue = String.Format("【{0}】-【{1}】", beginDate.ToShortDateString(), endDate.ToShortDateString());
            }
            return reportTitles;
        }
        /// <summary>
        /// 构建SQL及临时表
        /// </summary>
        /// <param name="filter"></param>
        public override void BuilderReportSqlAndTempTable(IRptParams filter, string tableName)
        {
            // The by-date path runs only when the custom filter holds a nonzero accounting system
            // id; otherwise the base period-based build is used.
            if (filter.FilterParameter != null && filter.FilterParameter.CustomFilter != null &&
                 Convert.ToInt64(filter.FilterParameter.CustomFilter["ACCTGSYSTEMID_Id"]) != 0)
            {
                InitParamters(filter);

                if (this.IsStartSplit)
                {
                    this.SetSplitTableToDic();
                }

                SetGroupByColumnVisiable(filter);

                // The whole calculation, the opening pass and the range pass alike, runs inside
                // one SessionScope.
                using (new SessionScope())
                {
                    CalSumDataByDate(filter, tableName);
                }
            }
            else
            {
                base.BuilderReportSqlAndTempTable(filter, tableName);
            }
        }
        /// <summary>
        /// 更新收发数量
        /// </summary>
        /// <returns></returns>
        protected override string UpdateReceiveSendQty(string tableName)
        {
            StringBuilder sbSql = new StringBuilder();
            // Merges per-dimension sums into the result table, with cardinarySql formatted for
            // alias T and tempDataCount placed right after merge.
            sbSql.AppendFormat(" merge {1} into {0} T ", tableName, string.Format(cardinarySql, "T", tempDataCount));
            sbSql.AppendFormat(" using (select T1.{0} FDIMEENTRYID {1},", dimeEntryIdField, isDisplayPeriod ? ",T1.FACCTGID" : string.Empty);
            // FINOUTINDEX '1' rows count as receipts and '0' rows as issues, so a dimension with
            // receipts of 5 and 3 and an issue of 2 gets FRECEIVEQTY 8 and FSENDQTY 2.
            sbSql.AppendFormat(" Sum(case when T1.FINOUTINDEX = '1' then T1.FQTY else 0 end) as FRECEIVEQTY,");
            sbSql.AppendFormat(" Sum(case when T1.FINOUTINDEX = '0' then T1.FQTY else 0 end) as FSENDQTY  ");
            // With dispalyDimType 1 the largest FACCTGDIMEENTRYID of each group is also written to
            // FACCTGDIMID.
            if (this.dispalyDimType == 1)
            {
                sbSql.AppendFormat(",max(T1.FACCTGDIMEENTRYID)FACCTGDIMEENTRYID ", dimeEntryIdField);
            }
            sbSql.AppendFormat(" from {0} T1 ", GetTable("T_HS_OutInStockSeq"));
            sbSql.AppendFormat(" where T1.FACCTGID in ({0}) ", string.Join(",", AcctgIds));
            // Rows dated on BeginDate are included and rows dated on EndDate are not, which is why
            // the range pass adds a day to the requested end date.
            sbSql.AppendFormat(" and T1.FBILLDATE>={0} and T1.FBILLDATE<{1} ", BeginDate.ToKSQlFormat(), EndDate.ToKSQlFormat());
            sbSql.AppendFormat(tempDimeFilter, "T1");
            sbSql.AppendFormat(GetNoStatistical("T1"));
            // FACCTGID joins the grouping and the ON clause only when isDisplayPeriod is set;
            // otherwise each dimension's sum spans all selected accounting ids.
            sbSql.AppendFormat(" group by T1.{0}{1}) RET ", dimeEntryIdField, isDisplayPeriod ? ",T1.FACCTGID" : string.Empty);
            sbSql.AppendFormat(" on (T.FDIMID = RET.FDIMEENTRYID {0}) ", isDisplayPeriod ? " and T.FACCTGID = RET.FACCTGID " : string.Empty);
            // Only rows already in the table are updated; sums for dimensions without a row are
            // not inserted.
            sbSql.AppendFormat(" when matched then update set T.FRECEIVEQTY = RET.FRECEIVEQTY, T.FSENDQTY = RET.FSENDQTY ");
            if (this.dispalyDimType == 1)
            {
                sbSql.AppendFormat(",T.FACCTGDIMID = RET.FACCTGDIMEENTRYID ", dimeEntryIdField);
            }
            return sbSql.ToString();
        }
        /// <summary>
        /// 更新收发金额
        /// </summary>
        /// <returns></returns>
        protected override string UpdateReceiveSendPriceAmount(string tableName)
        {
            DateTime beginDate = BeginDate;
            DateTime endDate = EndDate;
            StringBuilder sbSql = new StringBuilder();
            sbSql.AppendFormat(" merge {1} into {0} T using ( ", tableName, string.Format(cardinarySql, "T", tempDataCount));
            // With chxExpense, amounts come from the expense breakdown of each sequence entry and
            // are grouped and matched by expense number too, a missing number becoming a single
            // space in both the sequence and adjustment parts.
            if (this.chxExpense)
            {
                sbSql.AppendFormat(" select to_decimal(sum(rt2.FRECEIVEAMOUNT),28,10) as FRECEIVEAMOUNT,to_decimal(sum(rt2.FSENDAMOUNT),28,10) as FSENDAMOUNT,rt2.FDIMEENTRYID {0},FEXPENSEID ", isDisplayPeriod ? ",rt2.FACCTGID" : string.Empty);
                sbSql.AppendFormat(" from ( select T1.FACCTGID,t1.{0} FDIMEENTRYID,isnull(exp.FNUMBER,N' ') FEXPENSEID,", dimeEntryIdField);
                // Entry index 32 is never a receipt: an inbound row of that index with amount 100
                // gives receipt 0 and send -100, while an outbound row keeps its positive amount
                // because the first WHEN matches.
                sbSql.AppendFormat("  case when t1.FInOutIndex='1' and t1.FINDEXENTRYID <> 32 then t2.FAcctgAmount else 0 end  as FRECEIVEAMOUNT,");
                sbSql.AppendFormat("  case when t1.FInOutIndex='0' then t2.FAcctgAmount when t1.FINDEXENTRYID = 32 then 0-t2.FAcctgAmount else 0 end as FSENDAMOUNT ");
                sbSql.AppendFormat("  from {0} t1", GetTable("T_HS_OutInStockSeq"));
                sbSql.AppendFormat("  left join {0} t2 on t1.FEntryId =t2.FSeqEntryId ", GetTable("T_HS_Expenses"));
                sbSql.AppendFormat("  left join {0} exp on t2.FExpensesItemId = exp.FEXPID  ", "T_BD_EXPENSE");
                sbSql.AppendFormat(" where T1.FACCTGID in ({0}) ", string.Join(",", AcctgIds));
                sbSql.AppendFormat(" and T1.FBILLDATE>={0} and T1.FBILLDATE<{1} ", beginDate.ToKSQlFormat(), endDate.ToKSQlFormat());
                sbSql.AppendFormat(tempDimeFilter, "T1");
                sbSql.AppendFormat(GetNoStatistical("T1"));
                // Adjustment bill amounts are appended before grouping; they carry no quantities,
                // so they change amounts and prices but not FRECEIVEQTY or FSENDQTY.
                sbSql.AppendFormat(" union all {0} ) rt2 ", GetAdjustDataByPeriod());
                sbSql.AppendFormat(" group by FDIMEENTRYID {0},FEXPENSEID) ret ", isDisplayPeriod ? ",FACCTGID" : string.Empty);
                sbSql.AppendFormat(" on (T.FDIMID = RET.FDIMEENTRYID {0} and t.FEXPENSEID =ret.FEXPENSEID ) ", isDisplayPeriod ? " and T.FACCTGID = RET.FACCTGID " : string.Empty);
            }
            else
            {
                // Without expenses the accounting amount is read from the sequence row itself,
                // with the same receipt and send split as above.
                sbSql.AppendFormat(" select to_decimal(sum(rt2.FRECEIVEAMOUNT),28,10) as FRECEIVEAMOUNT,to_decimal(sum(rt2.FSENDAMOUNT),28,10) as FSENDAMOUNT,rt2.FDIMEENTRYID {0} ", isDisplayPeriod ? ",rt2.FACCTGID" : string.Empty);
                sbSql.AppendFormat(" from ( select T1.FACCTGID,t1.{0} FDIMEENTRYID,", dimeEntryIdField);
                sbSql.AppendFormat(" case when t1.FInOutIndex='1' and t1.FINDEXENTRYID <> 32 then t1.FAcctgAmount else 0 end  as FRECEIVEAMOUNT,");
                sbSql.AppendFormat(" case when t1.FInOutIndex='0' then t1.FAcctgAmount when t1.FINDEXENTRYID = 32 then 0-t1.FAcctgAmount else 0 end as FSENDAMOUNT ");
                sbSql.AppendFormat(" from {0} T1 ", GetTable("T_HS_OutInStockSeq"));
                sbSql.AppendFormat(" where T1.FACCTGID in ({0}) ", string.Join(",", AcctgIds));
                sbSql.AppendFormat(" and T1.FBILLDATE>={0} and T1.FBILLDATE<{1} ", beginDate.ToKSQlFormat(), endDate.ToKSQlFormat());
                sbSql.AppendFormat(tempDimeFilter, "T1");
                sbSql.AppendFormat(GetNoStatistical("T1"));
                sbSql.AppendFormat(" union all {0} ) rt2 ", GetAdjustDataByPeriod());
                sbSql.AppendFormat(" group by FDIMEENTRYID {0}) ret ", isDisplayPeriod ? ",FACCTGID" : string.Empty);
                sbSql.AppendFormat(" on (T.FDIMID = RET.FDIMEENTRYID {0})", isDisplayPeriod ? " and T.FACCTGID = RET.FACCTGID " : string.Empty);
            }
            // Prices divide by the quantities already in the table, so the quantity merge must
            // have run first: amount 150 over quantity 3 gives 50, and quantity 0 gives price 0
            // instead of a division error.
            sbSql.AppendFormat(" when matched then update set ");
            sbSql.AppendFormat("  t.FRECEIVEPRICE=case t.FRECEIVEQTY when 0 then 0 else round(ret.FRECEIVEAMOUNT/t.FRECEIVEQTY,10) end, ");
            sbSql.AppendFormat("  t.FSENDPRICE=case t.FSENDQTY when 0 then 0 else round(ret.FSENDAMOUNT/t.FSENDQTY,10) end, ");
            sbSql.AppendFormat("  t.FRECEIVEAMOUNT =ret.FRECEIVEAMOUNT,t.FSENDAMOUNT=ret.FSENDAMOUNT ");
            return sbSql.ToString();
        }
        /// <summary>
        /// 清理期初出入库均0的行
        /// </summary>
        /// <returns></returns>
        protected override string CleanAllZeroRow(string tableName)
        {
            // While the opening pass runs, zero rows are kept and 'select 1' is returned, which
            // changes no data.
            if (!this.IsCalInit)
            {
                return base.CleanAllZeroRow(tableName);
            }
            return "select 1";
        }

        protected override List<SqlObject> ClearNoInNoOut(string tableName)
        {
            // During the opening pass no rows are removed for lacking receipts or issues, so every
            // detail row is still present when SetEndDataToInit copies ending balances into
            // opening rows.
            if (!this.IsCalInit)
            {
                return base.ClearNoInNoOut(tableName);
            }
            return new List<SqlObject>();
        }

        /// <summary>
        /// 获取费用分类汇总数据
        /// </summary>
        /// <returns></returns>
        protected override List<SqlObject> GetExpenSumDataSQL(string retTableName)
        {
            // Expense summary statements are produced only in the range pass, after
            // CalReceiveSendEndData has cleared IsCalInit.
            if (!this.IsCalInit)
            {
                return base.GetExpenSumDataSQL(retTableName);
            }
            return new List<SqlObject>();
        }

        /// <summary>
        /// 查出临时表数据
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="retTableName"></param>
        /// <param name="filterDyo"></param>
        protected override void QueryTempTableData(string tableName, string retTableName, DynamicObject filterDyo)
        {
            // The opening pass ends here: its ending balances become opening rows and the
            // requested range is calculated on the same result table. CalReceiveSendEndData clears
            // IsCalInit and calls back into this method, which then takes the base branch, so the
            // switch happens once.
            if (this.IsCalInit)
            {
                SetEndDataToInit(retTableName);
                CalReceiveSendEndData(filterDyo, retTableName, tableName);
            }
            else
            {
                base.QueryTempTableData(tableName, retTableName, filterDyo);
            }
        }

        /// <summary>
        /// 不用调整是否出现1为初始数的差异
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        protected override bool JudgeHaveDiffData(string tableName)
        {
            // Returns false for every table name.
            return false;
        }

        /// <summary>
        /// 获取单据的期初计算语句
        /// </summary>
        /// <returns></returns>
        protected override string GetAdjustDataByPeriod()
        {
            #region 存货调整单
            StringBuilder sbSql = new StringBuilder();
            // The column order FACCTGID, FDIMEENTRYID, optional FEXPENSEID, receipt amount, send
            // amount must match the sequence-table select it is unioned with in
            // UpdateReceiveSendPriceAmount.
            sbSql.AppendFormat(" select T0.FACCTGID,ADJENTRY.{0} FDIMEENTRYID,", dimeEntryIdField);
            if (this.chxExpense)
            {
                sbSql.AppendFormat(" Isnull(BDEXP.FNUMBER, N' ') as FEXPENSEID, ");
                // Bills with FINOUTINDEX '1' add to receipts and any other value goes to send, so
                // a bill with index '0' and expense amount 20 gives receipt 0 and send 20.
                sbSql.AppendFormat(" case when T0.FINOUTINDEX = '1' then EXP.FEXPENSEAMOUNT  else 0  end as FRECEIVEAMOUNT,");
                sbSql.AppendFormat(" case when T0.FINOUTINDEX = '1' then 0 else EXP.FEXPENSEAMOUNT end as FSENDAMOUNT ");
                sbSql.AppendFormat(" from {0} T0 ", "T_HS_AdjustmentBill");
                sbSql.AppendFormat(" inner join {0} ADJENTRY on T0.FID = ADJENTRY.FID ", "T_HS_AdjustmentBillEntry");
                sbSql.AppendFormat(" left join {0} EXP on ADJENTRY.FENTRYID = EXP.FENTRYID ", "T_HS_ADJUSTEXPENSEENTRY");
                sbSql.AppendFormat(" left join {0} BDEXP on EXP.FEXPENSEID = BDEXP.FEXPID ", "T_BD_EXPENSE");
            }
            else
            {
                sbSql.AppendFormat(" case when T0.FINOUTINDEX = '1' then ADJENTRY.FADJUSTMENTAMOUNT else 0 end as FRECEIVEAMOUNT,");
                sbSql.AppendFormat(" case when T0.FINOUTINDEX = '1' then 0  else ADJENTRY.FADJUSTMENTAMOUNT end as FSENDAMOUNT ");
                sbSql.AppendFormat(" from {0} T0 ", "T_HS_AdjustmentBill");
                sbSql.AppendFormat(" inner join {0} ADJENTRY on T0.FID = ADJENTRY.FID ", "T_HS_AdjustmentBillEntry");
            }
            sbSql.AppendFormat(" where T0.FACCTGID in ({0}) ", string.Join(",", AcctgIds));
            // Uses the same start-inclusive, end-exclusive window as the sequence rows, so each
            // bill falls into only one of the two passes.
            sbSql.AppendFormat("  and T0.FDATE >= {0} ", this.BeginDate.ToKSQlFormat());
            sbSql.AppendFormat("  and T0.FDATE < {0} ", this.EndDate.ToKSQlFormat());
            //将调整单（包括生成、生成后在存货核算的单据）纳入报表的计算框架
            sbSql.AppendFormat(" and (T0.FBUSINESSTYPE = '0' or T0.FISACCTGGENERATE = '1')");
            // Only bills with document status C and forbid status A are counted.
            sbSql.AppendFormat(" and T0.FDOCUMENTSTATUS = '{0}' and T0.FFORBIDSTATUS = '{1}' ", DocumentStatus.C, ForbidStatus.A);
            //加上过滤条件
            sbSql.AppendFormat(tempDimeFilter, "ADJENTRY");
            return sbSql.ToString();
            #endregion
        }
        /// <summary>
        /// 计算按日期查出的期初
        /// </summary>
        /// <param name="filter"></param>
        /// <param name="tableName"></param>
        private void CalSumDataByDate(IRptParams filter, string tableName)
        {
            DynamicObject filterObj = filter.FilterParameter.CustomFilter;
            DateTime beginDate = filterObj.GetValue<DateTime>("BEGINDATE");
            DateTime endDate = filterObj.GetValue<DateTime>("ENDDATE");
            DateTime periodBegin = filterObj.GetValue<DateTime>("PERIODSTARTDATE");

            if (periodBegin == DateTime.MinValue)//测试的时候从非账簿层过来 需要根据会计政策计算会计期间
            {
                #region 根据会计政策取开始日期和结束日期所在的会计期间 不在会计日历范围内则提示
                // Both dates must lie in a period of the accounting policy's calendar; a null
                // result for either one throws.
                var firstPeriod = CommonFunction.GetYearPeriodInfoByPolicy(Context, this.AcctPolicyId, beginDate);

                var endPeriod = CommonFunction.GetYearPeriodInfoByPolicy(Context, this.AcctPolicyId, endDate);

                if (firstPeriod == null || endPeriod == null)
                {
                    throw new KDBusinessException("HS_ReportParam", ResManager.LoadKDString("开始日期或结束日期不在会计日历范围内！", "003043000032002", SubSystemType.FIN));
                }
                int Year = firstPeriod.GetInt("FYear");
                int Period = firstPeriod.GetInt("FPeriod");

                JSONObject StartPeriodInfo =
                    CommonFunction.GetSystemStartYearPeriod(Context,
                        this.AcctgSystemId, this.AcctgOrgId, this.AcctPolicyId, "HS");

                var StartYear = StartPeriodInfo.GetInt("StartYear");
                var StartPeriod = StartPeriodInfo.GetInt("StartPeriod");

                // Periods compare as year*100+period: a system start of year 2 period 7 gives 207
                // and a begin in year 2 period 3 gives 203, which is earlier, so the query is
                // rejected.
                if (StartYear * 100 + StartPeriod > (Year * 100 + Period))
                {
                    throw new KDBusinessException("HS_ReportParam", ResManager.LoadKDString("开始日期或结束日期不在会计日历范围内！", "003043000032002", SubSystemType.FIN));
                }
               
                // The opening pass will start from the first day of the begin date's period.
                periodBegin = Convert.ToDateTime(firstPeriod.GetString("FPeriodStartDate"));

                // Year, Period, EndYear and EndPeriod are set on the instance only on this path;
                // when PERIODSTARTDATE is supplied they keep their earlier values.
                this.Year = Year;
                this.Period = Period;
                this.EndYear = endPeriod.GetInt("FYear");
                this.EndPeriod = endPeriod.GetInt("FPeriod");
                #endregion
            }


            if (periodBegin != beginDate)//表明开始日期在会计期间内 时间段的往来数据需要期初数据
            {
                // Opening pass window: with a period starting on day 1 and a begin date of day 10,
                // bills from day 1 through day 9 feed the opening balances; the requested range is
                // calculated later from QueryTempTableData.
                this.BeginDate = periodBegin;
                this.EndDate = beginDate;
                this.IsCalInit = true;
                this.GetSummaryData(filter, tableName);
            }
            else
            {
                // No opening pass is needed: the window runs from beginDate up to, but excluding,
                // the day after endDate.
                this.BeginDate = beginDate;
                this.EndDate = endDate.AddDays(1);
                this.IsCalInit = false;
                this.GetSummaryData(filter, tableName);

            }


          
        }
        /// <summary>
        /// 置为期初
        /// </summary>
        /// <param name="tableName"></param>
        private void SetEndDataToInit(string tableName)
        {
            StringBuilder sbSql = new StringBuilder();
            // Tags every existing row first, so the rows inserted next can be told apart from them
            // and the old rows removed afterwards.
            sbSql.AppendFormat(" update {0} set FDetailBillFormID = 'ENDDATA' ", tableName);
            FINDBUtils.ExecuteWithTime(Context, sbSql.ToString(), null);
            sbSql.Clear();
            sbSql.AppendFormat(" insert /*+append*/ into {0} ", tableName);
            // Copies each non-total row with its ending quantity, amount and price written into
            // the opening columns; receipt, issue and ending columns are not in the list, and
            // GetExpenField adds the same columns to both sides.
            sbSql.AppendFormat(" (FDIMID,FACCTGDIMID,FACCTGSYSTEMID, FACCTGORGID,FACCTPOLICYID,FYEAR,FPERIOD,FACCTGID,FMATERIALBASEID,FMATERIALID,FMATERIALNAME,FMODEL,FLOTNO,");
            sbSql.AppendFormat("  FASSIPROPERTYID,FMATERPROPERTY,FMATERTYPE,FBOMNO,FPLANNO,FSEQUENCENO,FPROJECTNO,FOWNERID,FSTOCKORGID,");
            sbSql.AppendFormat("  FSTOCKSTATUSID,FSTOCKID,FSTOCKPLACEID,FACCTGRANGEID,FUNITID,FVALUATION,FDetailBillFormID,FINITQTY,FINITAMOUNT,FINITPRICE,FISTOTAL {0}) ", GetExpenField(""));
            sbSql.AppendFormat(" select FDIMID,FACCTGDIMID,FACCTGSYSTEMID, FACCTGORGID,FACCTPOLICYID,FYEAR,FPERIOD,FACCTGID,FMATERIALBASEID,FMATERIALID,FMATERIALNAME,FMODEL,FLOTNO,");
            sbSql.AppendFormat("  FASSIPROPERTYID,FMATERPROPERTY,FMATERTYPE,FBOMNO,FPLANNO,FSEQUENCENO,FPROJECTNO,FOWNERID,FSTOCKORGID,");
            // The new rows get HS_INOUTSTOCKDETAILRPT instead of ENDDATA, so the delete below
            // leaves them in place.
            sbSql.AppendFormat("  FSTOCKSTATUSID,FSTOCKID,FSTOCKPLACEID,FACCTGRANGEID,FUNITID,FVALUATION,'HS_INOUTSTOCKDETAILRPT',FENDQTY,FENDAMOUNT,FENDPRICE,FISTOTAL {0} ", GetExpenField(""));
            sbSql.AppendFormat("  from {0} ", tableName);
            // Rows whose FISTOTAL is not '0' are not copied and disappear with the delete.
            sbSql.AppendFormat(" where FISTOTAL = '0' ");
            FINDBUtils.ExecuteWithTime(Context, sbSql.ToString(), null);
            sbSql.Clear();
            // Removes every original row, totals included, leaving only the new opening rows.
            sbSql.AppendFormat(" delete {0} where FDetailBillFormID = 'ENDDATA' ", tableName);
            FINDBUtils.ExecuteWithTime(Context, sbSql.ToString(), null);
        }
        /// <summary>
        /// 使用临时表计算 收发数量 收发金额 期末数量 期末金额
        /// </summary>
        /// <param name="filterObj"></param>
        /// <param name="retTableName"></param>
        private void CalReceiveSendEndData(DynamicObject filterObj, string retTableName, string tableName)
        {
            // Clearing IsCalInit makes the cleanup and expense overrides call their base versions
            // and sends the final QueryTempTableData call to the base branch.
            HaveDiffEndData = false;
            this.IsCalInit = false;//再计算往来 防止循环
            // Moves the shared window to the requested range before any statement below is built,
            // since each builder reads BeginDate and EndDate when it is called.
            this.BeginDate = filterObj.GetValue<DateTime>("BEGINDATE");
            this.EndDate = filterObj.GetValue<DateTime>("ENDDATE").AddDays(1);//结束日期范围是【】 故此加1 去掉时分秒问题 
            // Statements are queued in dependency order: quantities before amounts, because prices
            // divide by quantities, both before ending balances, and cleanup and totals last.
            List<SqlObject> listSql = new List<SqlObject>();
            //SQL1：收发数量更新
            listSql.Add(new SqlObject(this.UpdateReceiveSendQty(retTableName), new List<SqlParam>()));
            //SQL2：收发金额更新
            listSql.Add(new SqlObject(this.UpdateReceiveSendPriceAmount(retTableName), new List<SqlParam>()));
            //SQL3：期末数量金额更新
            listSql.Add(new SqlObject(this.UpdateEndData(retTableName), new List<SqlParam>()));
            //SQL4：没收发没期初的过滤
            listSql.AddRange(this.ClearNoInNoOut(retTableName));
            //SQL5：清除数据为全0的行
            listSql.Add(new SqlObject(this.CleanAllZeroRow(retTableName), new List<SqlParam>()));
            //SQL6：获取费用分类汇总数据
            listSql.AddRange(GetExpenSumDataSQL(retTableName));
            //SQL7：插入汇总数据
            if (!base.ReportProperty.IsGroupSummary)
            {
                listSql.Add(new SqlObject(this.InsertSumDataByField(retTableName), new List<SqlParam>()));
            }
            // Runs the whole list in one batch with no timeout.
            FINDBUtils.ExecuteBatchNoTimeOut(Context, listSql);
            // The valuation method is updated after the batch, on the final rows.
            UpdateValuationMethod(retTableName);
            // IsCalInit is now false, so this call takes the base query branch.
            this.QueryTempTableData(tableName, retTableName, filterObj);
        }
    }
}
