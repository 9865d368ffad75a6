/*
 * Runs as a scheduled job that reads production parameters and then makes up to three independent
 * passes: it backflushes materials for audited production stock-in entries, moves production order
 * entries to finished, and moves order entries to closed. Each pass starts only when its
 * organization list from the parameters is non-empty, and the finish and close passes also need a
 * non-blank quantity filter code. The org IDs feed SQL queries that pick stock-in or order entry
 * rows. The backflush pass turns those rows into flush items for IBackFlushService, while the
 * state passes send entry IDs to IMOService.MOStateTransfer in batches of 500. The passes always
 * run in the same order (backflush, finish, close) and share only the context and the parameter
 * values.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.CommonFilter.ConditionVariableAnalysis;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PRD;
using IxbeNo.Core.MFG.PRD.BackFlush;
using IxbeNo.MFG.Contracts.PRD;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.App
{
    /// <summary>
    /// 生产倒冲执行计划
    /// </summary>
    [Description("生产倒冲执行计划")]
    public class PrdMoBackFlushImpPlanService : IScheduleService
    {
        /// <summary>
        /// Resolved once through the platform service locator, when this service object is
        /// constructed.
        /// </summary>
        private ITimeService timeService = Kingdee.BOS.App.ServiceHelper.GetService<ITimeService>();

        /// <summary>
        ///计划调度执行
        /// </summary>
        public void Run(Context ctx, Schedule schedule)
        {
            //依次读取每个参数
            ISystemParameterService parameterService = ServiceFactory.GetSystemParameterService(ctx);

            //倒冲入库组织
            DynamicObjectCollection instockorgIds = parameterService.GetParamter(ctx, 0, 0, "MFG_ProducutonParameter", "InstockOrgId", 0) as DynamicObjectCollection;

            //完工入库组织
            DynamicObjectCollection finishOrgIds = parameterService.GetParamter(ctx, 0, 0, "MFG_ProducutonParameter", "FinishOrgId", 0) as DynamicObjectCollection;

            //完工过滤
            string finishFilter = Convert.ToString(parameterService.GetParamter(ctx, 0, 0, "MFG_ProducutonParameter", "QtyRange", 0));

            //关闭入库组织
            DynamicObjectCollection closeOrgIds = parameterService.GetParamter(ctx, 0, 0, "MFG_ProducutonParameter", "CloseOrgId", 0) as DynamicObjectCollection;

            //关闭过滤
            string closeFilter = Convert.ToString(parameterService.GetParamter(ctx, 0, 0, "MFG_ProducutonParameter", "CQtyRange", 0));

            //获取倒冲入库组织列表
            List<long> instockOrgIdList = instockorgIds.Select(x => x.GetDynamicValue<long>("InstockOrgId_Id", 0)).Distinct().ToList();

            //获取完工入库组织列表
            List<long> finishOrgIdList = finishOrgIds.Select(x => x.GetDynamicValue<long>("FinishOrgId_Id", 0)).Distinct().ToList();

            //获取关闭入库组织列表
            List<long> closeOrgIdList = closeOrgIds.Select(x => x.GetDynamicValue<long>("CloseOrgId_Id", 0)).Distinct().ToList();

            //倒冲先进先流
            if (!instockOrgIdList.IsEmpty())
            {
                //获取倒冲入库组织下满足倒冲条件的入库单
                var instockDatas = GetInstockDatas(ctx, instockOrgIdList);
                // GetInstockDatas can return an empty list, or null when no main-product order
                // entry matches; only a non-empty result reaches BackFlush.
                if (!instockDatas.IsEmpty())
                {
                    //执行先进先流倒冲
                    this.BackFlush(ctx, instockDatas);
                }
            }

            //完工进度状态转换
            if (!finishOrgIdList.IsEmpty() && !finishFilter.IsNullOrEmptyOrWhiteSpace())
            {
                //获取满足完工条件的生产订单列表
                var moDatas = this.GetMoDatas(ctx, finishOrgIdList, finishFilter);
                // moDatas holds one row per order entry that passed the status and quantity checks
                // in GetMoDatas; with no rows, nothing is transferred.
                if (!moDatas.IsEmpty())
                {
                    //获取对应的生产订单分录ID
                    List<long> moEntryIDs = moDatas.Select(s => s.GetDynamicValue<long>("FENTRYID", 0)).ToList();
                    List<List<long>> all = new List<List<long>>();
                    // Batch size for each MOStateTransfer call; indexLength marks the end of the
                    // current window and must grow by the same step as i.
                    int length = 500; //每次处理数量
                    int indexLength = length;
                    // Take(indexLength).Skip(i) yields the window from i up to i+500. For 1200 IDs
                    // the passes are Take(500).Skip(0) = items 0-499, Take(1000).Skip(500) =
                    // 500-999 and Take(1500).Skip(1000) = 1000-1199, giving three batches with a
                    // short last one.
                    for (int i = 0; i < moEntryIDs.Count; i += length)
                    {
                        List<long> res = new List<long>();
                        res = moEntryIDs.Take(indexLength).Skip(i).ToList();
                        indexLength += length;
                        all.Add(res);
                    }
                    // One option, with the ForceNoTransaction variable set to true, is created
                    // here and passed to every finish batch.
                    OperateOption option = OperateOption.Create();
                    option.SetVariableValue("ForceNoTransaction", true);

                    //状态转换为完工
                    var operationResult = new Kingdee.BOS.Core.DynamicForm.OperationResult();
                    // Each batch goes through Distinct before the "ToFinish" transfer, and each
                    // call's result is merged into operationResult.
                    foreach (var MoEntryIDs in all)
                    {
                        IOperationResult result = AppServiceContext.GetService<IMOService>().MOStateTransfer(ctx, MoEntryIDs.Distinct(), "ToFinish", option);
                        operationResult.MergeResult(result);
                    }
                }
            }

            //关闭进度状态转换
            if (!closeOrgIdList.IsEmpty() && !closeFilter.IsNullOrEmptyOrWhiteSpace())
            {
                //获取满足关闭条件的生产订单列表
                var moDatas = this.GetMoCloseDatas(ctx, closeOrgIdList, closeFilter);
                // Uses the same 500-row windowing as the finish pass, but here the rows themselves
                // are batched and the entry IDs are taken per batch.
                if (!moDatas.IsEmpty())
                {
                    List<List<DynamicObject>> all = new List<List<DynamicObject>>();
                    int length = 500; //每次处理数量
                    int indexLength = length;
                    for (int i = 0; i < moDatas.Count; i += length)
                    {
                        List<DynamicObject> res = new List<DynamicObject>();
                        res = moDatas.Take(indexLength).Skip(i).ToList();
                        indexLength += length;
                        all.Add(res);
                    }

                    foreach (var moData in all)
                    {
                        //获取对应的生产订单分录ID
                        List<long> moEntryIDs = moData.Select(s => s.GetDynamicValue<long>("FENTRYID", 0)).ToList();

                        // A fresh option with ForceNoTransaction is built for each close batch,
                        // and the result of each "ToClose" call is not collected.
                        OperateOption option = OperateOption.Create();
                        option.SetVariableValue("ForceNoTransaction", true);
                        AppServiceContext.GetService<IMOService>().MOStateTransfer(ctx, moEntryIDs.Distinct(), "ToClose", option);
                    }
                }
            }
        }

        /// <summary>
        /// 先进先流倒冲
        /// </summary>
        private IOperationResult BackFlush(Context ctx, List<DynamicObject> instockDatas)
        {
            // Collects one FlushItem per eligible stock-in entry and submits them all in a single
            // BackFlushMtrl call at the end, so the call is still made with an empty item list
            // when no row qualifies.
            BackFlushParam param = new BackFlushParam();
            //获取入库单对应的生产订单ID列表
            List<long> moIds = instockDatas.Select(s => s.GetDynamicValue<long>("FMOID", 0)).ToList();

            //获取工单类型参数
            Dictionary<long, string> moTypeDic = AppServiceContext.PRDService.MOService.GetMoTypeByMoId(ctx, moIds);
            // The dictionary indexer requires every row's FMOID to be a key of moTypeDic. The bill
            // type parameters are loaded once per row, even for rows that share an order type.
            foreach (DynamicObject row in instockDatas)
            {
                int seriesType = row.GetDynamicValue<int>("FPRODUCTTYPE", 0);
                string moTypeId = moTypeDic[row.GetDynamicObjectItemValue<long>("FMOID", 0)];
                var dyObj = AppServiceContext.BusinessDataService.LoadBillTypePara(ctx, "MoBillTypeParaSetting", moTypeId, true);
                // BackFlushMode comes from the order type's bill type parameter set; rows whose
                // mode is "2" add no flush item.
                string backFlushMode = dyObj.GetDynamicValue<string>("BackFlushMode", null);
                //先进先出模式，排除强制按订单模式
                if (backFlushMode != "2")
                {
                    // Main products are always flushed. Co-products (type > 1) are flushed only
                    // when FISBACKFLUSH is set. Other types are skipped.
                    if (seriesType == 1)//主产品
                    {
                        // Passes the stock-in header FID, the entry ID as a string, the
                        // "PRD_INSTOCK" form key and the order type ID; the remaining 0, 0 and
                        // false are the same in both product branches.
                        FlushItem item = new FlushItem(row.GetDynamicValue<long>("FID", 0), Convert.ToString(row.GetDynamicObjectItemValue<long>("FENTRYID", 0)), 0, "PRD_INSTOCK", moTypeId, 0, false);

                        param.FlushItems.Add(item);
                    }
                    else if (seriesType > 1 && row.GetDynamicValue<bool>("FISBACKFLUSH", false))//联产品,且需倒冲
                    {
                        FlushItem item = new FlushItem(row.GetDynamicObjectItemValue<long>("FID", 0), Convert.ToString(row.GetDynamicObjectItemValue<long>("FENTRYID", 0)), 0, "PRD_INSTOCK", moTypeId, 0, false);

                        param.FlushItems.Add(item);
                    }
                }
            }
            // The third argument is passed as null; the operation result is returned to Run.
            return AppServiceContext.GetService<IBackFlushService>().BackFlushMtrl(ctx, param, null);
        }

        /// <summary>
        /// 获取入库单据（入库单，非委外，审核状态，满足预设条件）
        /// </summary>
        /// <param name="inStockOrgIds">入库组织</param>
        /// <returns></returns>
        public List<DynamicObject> GetInstockDatas(Context ctx, List<long> inStockOrgIds, string instockDateRange = "1")
        {
            List<DynamicObject> instockObjs = new List<DynamicObject>();
            // An empty org list short-circuits to an empty list before any SQL is built.
            if (inStockOrgIds.IsEmpty())
            {
                return instockObjs;
            }
            StringBuilder builder = new StringBuilder();
            // These columns are exactly the ones BackFlush and the final filter read; FISBACKFLUSH
            // comes from the _A extension table.
            builder.AppendLine(" SELECT INSE.FID,INSE.FENTRYID,INSE.FMOID,INSE.FMOENTRYID,INSE.FPRODUCTTYPE,INSEA.FISBACKFLUSH FROM T_PRD_INSTOCKENTRY INSE ");
            builder.AppendLine(" INNER JOIN T_PRD_INSTOCKENTRY_A INSEA ON INSE.FENTRYID=INSEA.FENTRYID ");
            // Keeps only audited stock-in headers (FDOCUMENTSTATUS 'C') with FISENTRUST '0'.
            builder.AppendLine(" INNER JOIN T_PRD_INSTOCK INS ON INSE.FID=INS.FID AND INS.FDOCUMENTSTATUS='C' AND INS.FISENTRUST='0'");
            // GetSqlWithCardinality emits a table expression over the @STOCKORGIDS array, sized by
            // the distinct org count; joining on TT.FID limits headers to the configured stock
            // orgs.
            builder.AppendFormat(" INNER JOIN {0} TT ON INS.FSTOCKORGID=TT.FID",
                StringUtils.GetSqlWithCardinality(inStockOrgIds.Distinct().Count(), "@STOCKORGIDS")).AppendLine();
            // The linked order entry must have FSTATUS 3, 4 or 5.
            builder.AppendLine("  INNER JOIN T_PRD_MOENTRY_A TRA ON TRA.FENTRYID=INSE.FMOENTRYID AND TRA.FSTATUS IN ('3','4','5') ");
            //获取满足入库单据日期条件
            string rangeDate = this.GetInstockDateRange(ctx, instockDateRange);
            // For range codes other than "1" to "3" the filter is empty and no WHERE clause is
            // added, so stock-ins of any date qualify.
            if (!rangeDate.IsNullOrEmptyOrWhiteSpace())
            {
                builder.AppendFormat(" WHERE {0}", rangeDate).AppendLine();
            }
            //构造条件
            List<SqlParam> sqlParams = new List<SqlParam>();
            // The array holds the same distinct IDs whose count sized the table expression above.
            sqlParams.Add(new SqlParam("@STOCKORGIDS", KDDbType.Int64Array, inStockOrgIds.Distinct().ToArray()));

            DynamicObjectCollection instockData = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, builder.ToString(), sqlParams.ToArray());
            if (instockData.IsEmpty()) { return instockObjs; }
            // FMOID values are order header IDs; they drive a second query for the main-product
            // entries of those orders.
            List<long> moIDs = instockData.Select(s => s.GetDynamicValue<long>("FMOID", 0)).ToList();
            List<long> moEntryIds = new List<long>();
            List<long> rightMoEntryIds = new List<long>();
            StringUtils.GetSqlWithCardinality(moIDs.Distinct().Count(), "@FMOENTRYID");
            // Selects entries of those orders with FPRODUCTTYPE '1' and FSTATUS 3, 4 or 5;
            // fn_StrSplit expands the @FID array into rows that are joined on the order header ID.
            string mosql = @"SELECT T1.FENTRYID as Id 
                            FROM T_PRD_MOENTRY T1
                            INNER JOIN T_PRD_MOENTRY_A T2 ON T1.FENTRYID=T2.FENTRYID
                            INNER JOIN table(fn_StrSplit(@FID,',',1)) TMPB ON t1.FID=TMPB.FID
                            WHERE T1.FPRODUCTTYPE='1' AND T2.FSTATUS IN ('3','4','5') ";

            DynamicObjectCollection mos = AppServiceContext.DBService.ExecuteDynamicObject(ctx, mosql, null, null, CommandType.Text,
                new SqlParam("@FID", KDDbType.Int64Array, moIDs.Distinct().ToArray()));
            // This exit returns null, while the other exits of this method return an empty list.
            if (mos.IsEmpty()) { return null; }
            moEntryIds = mos.Select(o => o.GetDynamicObjectItemValue<long>("id", 0)).ToList();
            // IsFitBackFlush narrows the main-product entry IDs, with "3" as its last argument;
            // only the IDs it returns are kept.
            rightMoEntryIds = AppServiceContext.PRDService.MOService.IsFitBackFlush(ctx, moEntryIds, "3");
            if (rightMoEntryIds.IsEmpty()) { return instockObjs; }
            // A stock-in row survives only when its FMOENTRYID is one of the approved main-product
            // entries. Example: rows with FMOENTRYID 11, 12 and 13 and approved IDs {11, 13} keep
            // only the rows for 11 and 13.
            instockObjs = instockData.Where(w => rightMoEntryIds.Contains(w.GetDynamicValue<long>("FMOENTRYID", 0))).ToList();

            return instockObjs;
        }

        /// <summary>
        /// Maps a range code to a SQL condition on FDATE relative to the system date: "1" gives
        /// this month, "2" last month and "3" this week, while "4", "5", "6" and any other code
        /// give an empty string.
        /// </summary>
        private string GetInstockDateRange(Context ctx, string instockDateRange)
        {
            string strFilter = string.Empty;
            // The date from AppServiceContext.GetSysDate is the reference that DateTimeFunctions
            // uses for every range.
            DateTime sysDate = AppServiceContext.GetSysDate(ctx);
            DateTimeFunctions dts = new DateTimeFunctions(ctx, sysDate);
            switch (instockDateRange)
            {
                case "1":
                    // FDATE has no table alias, so it must resolve unambiguously among the tables
                    // joined in GetInstockDatas.
                    strFilter = ThisMonthAnalysis(ctx, "FDATE", "BETWEEN", dts, false);
                    break;

                case "2":
                    strFilter = LastMonthAnalysis(ctx, "FDATE", "BETWEEN", dts, false);
                    break;

                case "3":
                    strFilter = ThisWeekAnalysis(ctx, "FDATE", "BETWEEN", dts, false);
                    break;

                case "4":
                case "5":
                case "6":
                default:
                    break;
            }
            return strFilter;
        }

        /// <summary>
        /// Every caller passes isShortDate false, so the second branch runs. It moves the month
        /// start back 30 days before converting both ends with ToSystemDate, so a 31-day month
        /// yields a window of about 61 days that also covers the previous month.
        /// </summary>
        private string ThisMonthAnalysis(Context ctx, string fieldName, string operater, DateTimeFunctions dts, bool isShortDate)
        {
            Tuple<DateTime, DateTime> dtTuple = dts.GetMonth(0);
            if (isShortDate)
            {
                return dts.GetCompareDateTimeString(fieldName, operater, dtTuple.Item1, dtTuple.Item2);
            }
            return dts.GetCompareDateTimeString(fieldName, operater,
                                                dts.ToSystemDate(dtTuple.Item1.AddDays(-30)),
                                                dts.ToSystemDate(dtTuple.Item2));
        }

        /// <summary>
        /// GetMonth(-1) gives the previous month's bounds; unlike ThisMonthAnalysis, the long-date
        /// branch does not widen the start.
        /// </summary>
        private string LastMonthAnalysis(Context ctx, string fieldName, string operater, DateTimeFunctions dts, bool isShortDate)
        {
            Tuple<DateTime, DateTime> dtTuple = dts.GetMonth(-1);
            if (isShortDate)
            {
                return dts.GetCompareDateTimeString(fieldName, operater, dtTuple.Item1, dtTuple.Item2);
            }
            return dts.GetCompareDateTimeString(fieldName, operater,
                                                dts.ToSystemDate(dtTuple.Item1),
                                                dts.ToSystemDate(dtTuple.Item2));
        }

        /// <summary>
        /// GetWeek(0) gives the current week's bounds; both ends go through ToSystemDate because
        /// all callers pass isShortDate false.
        /// </summary>
        private string ThisWeekAnalysis(Context ctx, string fieldName, string operater, DateTimeFunctions dts, bool isShortDate)
        {
            Tuple<DateTime, DateTime> dtTuple = dts.GetWeek(0);
            if (isShortDate)
            {
                return dts.GetCompareDateTimeString(fieldName, operater, dtTuple.Item1, dtTuple.Item2);
            }
            return dts.GetCompareDateTimeString(fieldName, operater,
                                                dts.ToSystemDate(dtTuple.Item1),
                                                dts.ToSystemDate(dtTuple.Item2));
        }

        /// <summary>
        /// 获取满足条件的生产到完工的订单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="finishOrgIds">生产组织</param>
        /// <param name="finishFilter">完工条件</param>
        /// <returns></returns>
        public List<DynamicObject> GetMoDatas(Context ctx, List<long> finishOrgIds, string finishFilter)
        {
            List<DynamicObject> moObjs = new List<DynamicObject>();
            // An empty org list returns an empty list without querying.
            if (finishOrgIds.IsEmpty())
            {
                return moObjs;
            }
            StringBuilder builder = new StringBuilder();
            builder.AppendLine(" SELECT MO.FBILLNO,MOE.FSEQ,MOE.FID,MOE.FENTRYID FROM T_PRD_MOENTRY MOE ");
            // Entries must be unsuspended (FISSUSPEND '0') with FSTATUS exactly '4', and belong to
            // audited order headers.
            builder.AppendLine(" INNER JOIN T_PRD_MOENTRY_A MOEA ON MOE.FENTRYID=MOEA.FENTRYID AND MOE.FISSUSPEND='0' AND MOEA.FSTATUS='4' ");
            builder.AppendLine(" INNER JOIN T_PRD_MOENTRY_Q MOEQ ON MOE.FENTRYID=MOEQ.FENTRYID ");
            builder.AppendLine(" INNER JOIN T_PRD_MO MO ON MOE.FID=MO.FID AND MO.FDOCUMENTSTATUS='C' ");
            builder.AppendFormat(" INNER JOIN {0} TT ON MO.FPRDORGID=TT.FID",
                StringUtils.GetSqlWithCardinality(finishOrgIds.Distinct().Count(), "@PRDORGIDS")).AppendLine();
            // Each code compares the net stocked-in base quantity (qualified + failed + scrap +
            // remade − returned) with a different target: "1" uses FBASEUNITQTY, "2"
            // FBASESTOCKINLIMITH and "3" FBASESTOCKINLIMITL. Example: 80 + 10 + 5 + 5 − 0 = 100
            // matches an FBASEUNITQTY of 100 under code 1, but 101 would not, because the test is
            // exact equality. Any other code adds no WHERE clause, so every entry in the orgs
            // qualifies.
            if (StringUtils.EqualsIgnoreCase(finishFilter, "1"))
            {
                builder.AppendLine(" WHERE MOEA.FSTOCKINQUAQTY+MOEA.FSTOCKINFAILQTY+MOEA.FBASESTOCKINSCRAPQTY+MOEQ.FSTOCKINREMADEQTY-MOEQ.FBASERESTKQTY=MOE.FBASEUNITQTY ");
            }
            if (StringUtils.EqualsIgnoreCase(finishFilter, "2"))
            {
                builder.AppendLine(" WHERE MOEA.FSTOCKINQUAQTY+MOEA.FSTOCKINFAILQTY+MOEA.FBASESTOCKINSCRAPQTY+MOEQ.FSTOCKINREMADEQTY-MOEQ.FBASERESTKQTY=MOE.FBASESTOCKINLIMITH ");
            }
            if (StringUtils.EqualsIgnoreCase(finishFilter, "3"))
            {
                builder.AppendLine(" WHERE MOEA.FSTOCKINQUAQTY+MOEA.FSTOCKINFAILQTY+MOEA.FBASESTOCKINSCRAPQTY+MOEQ.FSTOCKINREMADEQTY-MOEQ.FBASERESTKQTY=MOE.FBASESTOCKINLIMITL ");
            }
            //构造条件
            List<SqlParam> sqlParams = new List<SqlParam>();

            // Uses the same distinct IDs whose count sized the table expression.
            sqlParams.Add(new SqlParam("@PRDORGIDS", KDDbType.Int64Array, finishOrgIds.Distinct().ToArray()));
            DynamicObjectCollection moData = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, builder.ToString(), sqlParams.ToArray());

            // An empty result returns the pre-built empty list instead of the collection.
            if (moData.IsEmpty())
            {
                return moObjs;
            }
            //获取满足在制的生产订单
            return moData.ToList();
        }

        /// <summary>
        /// 获取操作结果
        /// </summary>
        /// <param name="result"></param>
        /// <param name="operationName"></param>
        /// <returns></returns>
        private void GetOperationResult(IOperationResult result, List<DynamicObject> moDatas, IEnumerable<long> moEntryIds, string operationName)
        {
            // Validation errors are identified by BillPKID and compared with entry IDs below, so
            // an error suppresses the success line only when its BillPKID equals that row's
            // FENTRYID.
            List<long> errOptIds = result.ValidationErrors.Select(s => Convert.ToInt64(s.BillPKID)).ToList();
            foreach (var row in moDatas)
            {
                var billNo = row.GetDynamicValue<string>("FBILLNO", null);
                var fid = row.GetDynamicValue<long>("FID", 0);
                var entryId = row.GetDynamicValue<long>("FENTRYID", 0);
                // Adds a success line for each row that was submitted (in moEntryIds) and has no
                // error. PKValue is the order header FID, so several entries of one order add
                // several lines with the same key.
                if (moEntryIds.Contains(entryId) && !errOptIds.Contains(entryId))
                {
                    int seq = row.GetDynamicValue<int>("FSEQ", 0);
                    result.OperateResult.Add(new OperateResult()
                    {
                        SuccessStatus = true,
                        Message = this.GetMessage(billNo, seq, operationName),
                        MessageType = MessageType.Normal,
                        PKValue = fid
                    });
                }
            }
        }

        /// <summary>
        /// Fills the localized template with the bill number, the entry sequence and the operation
        /// name, in that order.
        /// </summary>
        private string GetMessage(string billNo, int seq, string operationName)
        {
            return string.Format(ResManager.LoadKDString("【执行计划】生产订单{0}第{1}行分录{2}成功！", "015064000016638", SubSystemType.MFG), billNo, seq, operationName);
        }

        //关闭

        /// <summary>
        /// 获取满足条件的生产到关闭的订单
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="closeOrgIds">生产组织</param>
        /// <param name="closeFilter">关闭条件</param>
        /// <returns></returns>
        public List<DynamicObject> GetMoCloseDatas(Context ctx, List<long> closeOrgIds, string closeFilter)
        {
            List<DynamicObject> moObjs = new List<DynamicObject>();
            // An empty org list returns an empty list without querying.
            if (closeOrgIds.IsEmpty())
            {
                return moObjs;
            }
            StringBuilder builder = new StringBuilder();
            builder.AppendLine(" SELECT MO.FBILLNO,MOE.FSEQ,MOE.FID,MOE.FENTRYID FROM T_PRD_MOENTRY MOE ");
            // Differs from GetMoDatas only here, accepting FSTATUS 3, 4 or 5 instead of just 4.
            builder.AppendLine(" INNER JOIN T_PRD_MOENTRY_A MOEA ON MOE.FENTRYID=MOEA.FENTRYID AND MOE.FISSUSPEND='0' AND MOEA.FSTATUS IN ('3','4','5') ");
            builder.AppendLine(" INNER JOIN T_PRD_MOENTRY_Q MOEQ ON MOE.FENTRYID=MOEQ.FENTRYID ");
            builder.AppendLine(" INNER JOIN T_PRD_MO MO ON MOE.FID=MO.FID AND MO.FDOCUMENTSTATUS='C' ");
            builder.AppendFormat(" INNER JOIN {0} TT ON MO.FPRDORGID=TT.FID",
                StringUtils.GetSqlWithCardinality(closeOrgIds.Distinct().Count(), "@PRDORGIDS")).AppendLine();
            // The codes work as in GetMoDatas: only "1", "2" or "3" add a WHERE clause, and any
            // other code lets all matching entries through.
            if (StringUtils.EqualsIgnoreCase(closeFilter, "1"))
            {
                builder.AppendLine(" WHERE MOEA.FSTOCKINQUAQTY+MOEA.FSTOCKINFAILQTY+MOEA.FBASESTOCKINSCRAPQTY+MOEQ.FSTOCKINREMADEQTY-MOEQ.FBASERESTKQTY=MOE.FBASEUNITQTY ");
            }
            if (StringUtils.EqualsIgnoreCase(closeFilter, "2"))
            {
                builder.AppendLine(" WHERE MOEA.FSTOCKINQUAQTY+MOEA.FSTOCKINFAILQTY+MOEA.FBASESTOCKINSCRAPQTY+MOEQ.FSTOCKINREMADEQTY-MOEQ.FBASERESTKQTY=MOE.FBASESTOCKINLIMITH ");
            }
            if (StringUtils.EqualsIgnoreCase(closeFilter, "3"))
            {
                builder.AppendLine(" WHERE MOEA.FSTOCKINQUAQTY+MOEA.FSTOCKINFAILQTY+MOEA.FBASESTOCKINSCRAPQTY+MOEQ.FSTOCKINREMADEQTY-MOEQ.FBASERESTKQTY=MOE.FBASESTOCKINLIMITL ");
            }
            //构造条件
            List<SqlParam> sqlParams = new List<SqlParam>();

            // Uses the same distinct org IDs whose count sized the table expression.
            sqlParams.Add(new SqlParam("@PRDORGIDS", KDDbType.Int64Array, closeOrgIds.Distinct().ToArray()));
            DynamicObjectCollection moData = AppServiceContext.DbUtils.ExecuteDynamicObject(ctx, builder.ToString(), sqlParams.ToArray());

            // An empty result returns the pre-built empty list.
            if (moData.IsEmpty())
            {
                return moObjs;
            }
            //获取满足在制的生产订单
            return moData.ToList();
        }
    }
}
