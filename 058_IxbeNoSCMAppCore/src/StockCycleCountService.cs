/*
 * Builds cycle-count tables from cycle-count plans, and fills book and serial quantities into
 * count-input bills. GenerateCycleCountTable loads the plans, checks the add permission once and
 * skips plans that fail BillVerify. For each remaining plan it picks materials per ABC group entry
 * into a session temp backup table and joins them with inventory into a second temp table. It then
 * saves a header, bulk-inserts the entries and advances the plan and its per-material count
 * history in one transaction. GetBackUpQty copies inventory into count-input entries, converts
 * units, derives gain, loss and error percent, and rebuilds serial rows.
 */
using Kingdee.BOS.App;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.Report;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.SQL;
using Kingdee.BOS.Util;
using IxbeNo.BD.Contracts;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.SCM;
using IxbeNo.SCM.App.Core.StockCycleCount;
using IxbeNo.SCM.Common.BusinessEntity.STK;
using IxbeNo.SCM.Contracts;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Transactions;
using ServiceFactory = Kingdee.BOS.Contracts.ServiceFactory;

namespace IxbeNo.SCM.App.Core
{
    /// <summary>
    /// 物料周期盘点表服务
    /// </summary>
    public class StockCycleCountService : IStockCycleCountService
    {
        /// <summary>
        /// 物料盘点表生成的单据类型ID
        /// </summary>
        private const string COUNTTABLEBILLTYPE = "94e3ddd060ea453d8585d91d45ef572b";

        /// <summary>
        /// 生成物料盘点表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="planIds"></param>
        public OperateResultCollection GenerateCycleCountTable(Context ctx, long[] planIds)
        {
            // Loads the requested plans through the view service and hands them to the other
            // overload. Each plan gets at most one result, or the whole batch gets a single result
            // when the add permission is missing.
            OperateResultCollection operateResults = new OperateResultCollection();
            OQLFilter filter = new OQLFilter();
            OQLFilterHeadEntityItem headFilter = new OQLFilterHeadEntityItem();
            headFilter.EntityKey = "FBillHead";
            // The ids are formatted straight into an in-list on the header FID, so ids 3 and 7
            // become FID in (3,7).
            headFilter.FilterString = string.Format("FID in ({0})", string.Join(",", planIds));
            filter.Add(headFilter);
            // Later code reads these loaded properties: StartSeq, NextCycleDate, LapseDate,
            // Period, PeriodUnit, AutoAudit, CountOverTol, StockRange, ZeroStockInCount,
            // DocumentStatus and CloseStatus. It also reads the ABC entry fields GroupEntryId and
            // Percent.
            List<SelectorItemInfo> selectors = new List<SelectorItemInfo>();
            selectors.Add(new SelectorItemInfo("FBillNo"));
            selectors.Add(new SelectorItemInfo("FName"));
            selectors.Add(new SelectorItemInfo("FStockOrgId"));
            selectors.Add(new SelectorItemInfo("FStartSeq"));
            selectors.Add(new SelectorItemInfo("FPeriodUnit"));
            selectors.Add(new SelectorItemInfo("FLastCycleDate"));
            selectors.Add(new SelectorItemInfo("FNextCycleDate"));
            selectors.Add(new SelectorItemInfo("FPeriod"));
            selectors.Add(new SelectorItemInfo("FLastCountDate"));
            selectors.Add(new SelectorItemInfo("FAllowProcAddMaterial"));
            selectors.Add(new SelectorItemInfo("FZeroStockInCount"));
            selectors.Add(new SelectorItemInfo("FCountOverTol"));
            selectors.Add(new SelectorItemInfo("FStockRange"));
            selectors.Add(new SelectorItemInfo("FStockId"));
            selectors.Add(new SelectorItemInfo("FStockLocId"));
            selectors.Add(new SelectorItemInfo("FABCGroupId"));
            selectors.Add(new SelectorItemInfo("FDocumentStatus"));
            selectors.Add(new SelectorItemInfo("FCloseStatus"));
            selectors.Add(new SelectorItemInfo("FLapseDate"));
            selectors.Add(new SelectorItemInfo("FGroupEntryId"));
            selectors.Add(new SelectorItemInfo("FGroupNo"));
            selectors.Add(new SelectorItemInfo("FGroupName"));
            selectors.Add(new SelectorItemInfo("FGroupNumber"));
            selectors.Add(new SelectorItemInfo("FTimesPYear"));
            selectors.Add(new SelectorItemInfo("FPercent"));
            selectors.Add(new SelectorItemInfo("FControlTol"));
            selectors.Add(new SelectorItemInfo("FGainTol"));
            selectors.Add(new SelectorItemInfo("FLossTol"));
            selectors.Add(new SelectorItemInfo("FMatGroupName"));
            selectors.Add(new SelectorItemInfo("FMaterialId"));
            selectors.Add(new SelectorItemInfo("FMatControlTol"));
            selectors.Add(new SelectorItemInfo("FMatGainTol"));
            selectors.Add(new SelectorItemInfo("FMatLossTol"));
            selectors.Add(new SelectorItemInfo("FCheckQtyDefault"));
            selectors.Add(new SelectorItemInfo("FNotIncludeForbidMat"));
            selectors.Add(new SelectorItemInfo("FAutoAudit"));
            IViewService viewService = ServiceFactory.GetViewService(ctx);
            // The plans come back as dynamic objects of the STK_CycleCountPlan form, including the
            // ABC entry collection that CreateBackUpData reads.
            DynamicObject[] dyPlans = viewService.Load(ctx, "STK_CycleCountPlan", selectors, filter);
            GenerateCycleCountTable(ctx, dyPlans, operateResults);
            return operateResults;
        }

        /// <summary>
        /// 生成物料盘点表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dyPlans">盘点计划</param>
        public OperateResultCollection GenerateCycleCountTable(Context ctx, DynamicObject[] dyPlans, OperateResultCollection results)
        {
            // The session scope bounds the session temp tables. Both are created once here,
            // truncated and refilled for every plan in the loop, and dropped in the finally block
            // before the scope ends.
            using (new Kingdee.BOS.App.Data.SessionScope())
            {
                // BuildCycleGenTableTmpTable fills these through ref with the generated table
                // names. The first table holds candidate entry rows, the second the materials
                // selected for a plan.
                string strMatHisTableName = "";
                string strBackUpTableName = "";
                BuildCycleGenTableTmpTable(ctx, ref strMatHisTableName, ref strBackUpTableName);
                try
                {
                    #region 单据权限检查
                    // The add permission on STK_CycleCountTable is checked once for the whole
                    // batch. On failure one failed result is returned and no plan is touched,
                    // while the finally block still drops the temp tables.
                    Kingdee.BOS.Core.DynamicForm.OperateResult opResult;
                    var permissionService = ServiceFactory.GetPermissionService(ctx);
                    var businessInfo = new BusinessObject();
                    businessInfo.Id = "STK_CycleCountTable";
                    PermissionAuthResult authResult = permissionService.FuncPermissionAuth(ctx, businessInfo, @"fce8b1aca2144beeb3c6655eaf78bc34");
                    ServiceFactory.CloseService(permissionService);
                    if (!authResult.Passed)
                    {
                        opResult = new Kingdee.BOS.Core.DynamicForm.OperateResult();
                        opResult.Message = ResManager.LoadKDString("没有物料盘点表的新增权限！", "004001030001879",
                            SubSystemType.SCM);
                        opResult.MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.Normal;
                        opResult.SuccessStatus = false;
                        results.Add(opResult);
                        return results;
                    }
                    #endregion
                    // The count table metadata and the bill type object are loaded once, outside
                    // the loop, and every generated header uses them.
                    IMetaDataService metaService = Kingdee.BOS.App.ServiceHelper.GetService<IMetaDataService>();
                    FormMetadata formMetadata = metaService.Load(ctx, "STK_CycleCountTable", true) as FormMetadata;
                    var dtHead = formMetadata.BusinessInfo.GetEntryEntity("FEntity").DynamicObjectType;
                    FormMetadata billTypeMetaData = metaService.Load(ctx, "BOS_BillType", true) as FormMetadata;
                    var viewService = Kingdee.BOS.App.ServiceHelper.GetService<IViewService>();
                    var dyCounTableBillType = viewService.LoadSingle(ctx, COUNTTABLEBILLTYPE, billTypeMetaData.BusinessInfo.GetDynamicObjectType());
                    IDBService dbServicece = Kingdee.BOS.App.ServiceHelper.GetService<IDBService>();
                    // Server time from the time service stamps the created and modified dates and
                    // is the reference year for the history purge below.
                    DateTime nowTime = Kingdee.BOS.App.ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
                    foreach (var dyPlan in dyPlans)
                    {
                        // BillVerify returns true only after it has already added a failed result,
                        // so a failing plan just needs to be skipped here.
                        if (BillVerify(ctx, dyPlan, results))
                        {
                            continue;
                        }
                        //删掉整一年都没生成过的记录
                        using (KDTransactionScope scope = new KDTransactionScope(TransactionScopeOption.Required))
                        {
                            // The oldest history row of the plan decides the purge. With no rows
                            // the query's default of today's date applies, so lastYear lands in
                            // next year and nothing is deleted.
                            string findOldestDateSql = string.Format(@"select min(FDate) as FDate from T_STK_CYCLECOUNTPLANMATHIS where FPlanId = {0}", dyPlan["Id"]);
                            DateTime oldestDate = DBUtils.ExecuteScalar(ctx, findOldestDateSql, nowTime.Date);
                            DateTime lastYear = oldestDate.AddYears(1);
                            // All history of the plan is removed once the oldest row's year plus
                            // one is still before the current year. An oldest row in year Y with
                            // now in Y+2 gives Y+1 < Y+2 and deletes; an oldest row in Y+1 keeps
                            // everything. Clearing resets FCOUNTTIMES, so CreateBackUpData again
                            // treats every material as never counted.
                            if (lastYear.Year < nowTime.Year)
                            {
                                string deleteSql = string.Format(@"DELETE FROM T_STK_CYCLECOUNTPLANMATHIS WHERE FPLANID = {0}", dyPlan["Id"]);
                                DBUtils.Execute(ctx, deleteSql);
                            }
                            scope.Complete();
                        }
                        //获取符合条件的ABC分组物料
                        DataTable dtMatHis = GetABCGroupMaterial(ctx, dyPlan, strBackUpTableName, strMatHisTableName);
                        // dtMatHis holds the rows GetABCGroupMaterial left in the history temp
                        // table: one row per selected material, stock and location found in
                        // inventory, with ids and plan date still empty.
                        int counts = dtMatHis.Rows.Count;
                        // With no rows, no ids are reserved and nothing is saved. The plan gets a
                        // failed result and keeps its sequence and next cycle date.
                        if (counts == 0)
                        {
                            opResult = new Kingdee.BOS.Core.DynamicForm.OperateResult();
                            opResult.Message = ResManager.LoadKDString("没有物料或者没有符合条件的即时库存数据，生成物料周期盘点表失败！", "004001030001882",
                                SubSystemType.SCM);
                            opResult.MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.Normal;
                            opResult.SuccessStatus = false;
                            opResult.PKValue = dyPlan["Id"];
                            opResult.Name = dyPlan["BillNo"].ToString();
                            results.Add(opResult);
                            continue;
                        }
                        // One header id and one entry id per row are drawn from the tables'
                        // sequences before anything is written.
                        var ids = dbServicece.GetSequenceInt64(ctx, "T_STK_CYCLECOUNTTABLE", 1).ToArray();
                        long headID = ids[0];
                        var entryIDs = dbServicece.GetSequenceInt64(ctx, "T_STK_CYCLECOUNTTABLEITEM", counts).ToArray();
                        // The header is a new instance of the count table's object type, filled
                        // from the plan, and all statuses start at A. PlanSeq copies StartSeq,
                        // which the update below raises by one, so the next run forms a new plan
                        // number plus sequence pair for BillVerify's duplicate check.
                        DynamicObject dyPlanHead = (DynamicObject)formMetadata.BusinessInfo.GetDynamicObjectType().CreateInstance();
                        dyPlanHead["Id"] = headID;
                        dyPlanHead["StockOrgId_Id"] = Convert.ToInt64(dyPlan["StockOrgId_Id"]);
                        dyPlanHead["PlanId"] = Convert.ToInt64(dyPlan["ID"]);
                        dyPlanHead["PlanNumber"] = Convert.ToString(dyPlan["BillNo"]);
                        dyPlanHead["PlanName"] = Convert.ToString(dyPlan["Name"]);
                        dyPlanHead["PlanSeq"] = Convert.ToInt64(dyPlan["StartSeq"]);
                        dyPlanHead["AllowAddMaterial"] = Convert.ToBoolean(dyPlan["AllowProcAddMaterial"]);
                        dyPlanHead["ZeroStockInCount"] = Convert.ToBoolean(dyPlan["ZeroStockInCount"]);
                        dyPlanHead["CancelStatus"] = "A";
                        dyPlanHead["CloseStatus"] = "A";
                        dyPlanHead["DocumentStatus"] = "A";
                        dyPlanHead["FBillTypeID_Id"] = COUNTTABLEBILLTYPE;
                        dyPlanHead["FBillTypeID"] = dyCounTableBillType;
                        // The table's date is the plan's next cycle date, which is also the start
                        // of the window used for per-material plan dates.
                        dyPlanHead["FDate"] = Convert.ToDateTime(dyPlan["NextCycleDate"]);
                        dyPlanHead["FCreatorId_Id"] = ctx.UserId;
                        dyPlanHead["FModifierId_Id"] = ctx.UserId;
                        dyPlanHead["FCreateDate"] = nowTime;
                        dyPlanHead["FModifyDate"] = nowTime;
                        // The check-quantity default flag is copied as loaded. GetCheckQtyDefault
                        // later reads it from the saved table when book quantities are captured.
                        dyPlanHead["FCheckQtyDefault"] = dyPlan["FCheckQtyDefault"];
                        dyPlanHead["NotIncludeForbidMat"] = dyPlan["NotIncludeForbidMat"];
                        //计算最晚盘点日期
                        DateTime dtFromday = Convert.ToDateTime(dyPlan["NextCycleDate"]).Date;
                        DateTime dtToday = dtFromday;
                        DateTime dtLpaseDay = Convert.ToDateTime(dyPlan["LapseDate"]).Date;
                        int iPeriod = Convert.ToInt32(dyPlan["Period"]);//计划周期
                        // PeriodUnit chooses the step, multiplied by Period: 0 days, 1 weeks, 2
                        // ten-day blocks, 3 calendar months, 4 ninety-day blocks. Period 2 with
                        // unit 1 gives a 14-day window. With unit 3 from day 31, AddMonths clamps
                        // to the target month's last day. Any other unit leaves dtToday equal to
                        // dtFromday.
                        switch (Convert.ToInt16(dyPlan["PeriodUnit"]))
                        {
                            case 0:
                                dtToday = dtToday.AddDays(iPeriod);
                                break;
                            case 1:
                                dtToday = dtToday.AddDays(7 * iPeriod);
                                break;
                            case 2:
                                dtToday = dtToday.AddDays(10 * iPeriod);
                                break;
                            case 3:
                                dtToday = dtToday.AddMonths(iPeriod);
                                break;
                            case 4:
                                dtToday = dtToday.AddDays(90 * iPeriod);
                                break;
                        }
                        // Maps each material to its plan date inside the window, or to
                        // DateTime.MinValue when none applies.
                        Dictionary<long, DateTime> dicMatLatestPlanDate = new Dictionary<long, DateTime>();
                        // Reads each material's count cycle and count day from its stock settings.
                        // The join to the temp table limits the read to materials of this table.
                        string sql = string.Format(@"SELECT A.FCOUNTCYCLE,A.FCOUNTDAY,A.FMATERIALID FROM T_BD_MATERIALSTOCK A 
                                                INNER JOIN {0} B ON A.FMATERIALID=B.FMATERIALID ", strMatHisTableName);
                        using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql))
                        {
                            while (reader.Read())
                            {
                                string strCountCycle = Convert.ToString(reader["FCOUNTCYCLE"]);
                                int countDay = Convert.ToInt32(reader["FCOUNTDAY"]);
                                long lMatId = Convert.ToInt64(reader["FMATERIALID"]);
                                // The temp table holds one row per material, stock and location,
                                // so the join repeats a material; only its first reader row is
                                // used.
                                if (!dicMatLatestPlanDate.Keys.Contains(lMatId))
                                {
                                    dicMatLatestPlanDate.Add(lMatId, CountPlanDate(dtFromday, dtToday, dtLpaseDay, strCountCycle, countDay));
                                }
                            }
                        }
                        // Naming the DataTable after the entry table lets BulkInserts write it
                        // there. The temp table's columns were created to match the entry columns.
                        dtMatHis.TableName = "T_STK_CYCLECOUNTTABLEITEM";
                        // Entries get the reserved ids in row order, a 1-based FSEQ and the header
                        // id, so three rows get FSEQ 1, 2 and 3.
                        for (int i = 0; i < counts; i++)
                        {
                            dtMatHis.Rows[i]["FENTRYID"] = entryIDs[i];
                            dtMatHis.Rows[i]["FSEQ"] = 1 + i;
                            dtMatHis.Rows[i]["FID"] = headID;
                            // FPLANDATE stays null when CountPlanDate found no day in the window.
                            // The lookup relies on every material of the table having been read
                            // into the dictionary above.
                            if (dicMatLatestPlanDate[Convert.ToInt64(dtMatHis.Rows[i]["FMATERIALID"])] != DateTime.MinValue)
                            {
                                dtMatHis.Rows[i]["FPLANDATE"] = dicMatLatestPlanDate[Convert.ToInt64(dtMatHis.Rows[i]["FMATERIALID"])];
                            }
                        }
                        // Saving, inserting entries, the optional audit and the plan updates share
                        // one transaction. SaveCycleCountTable and AuditCycleCountTable throw
                        // KDException on failure. That leaves this scope without Complete and
                        // propagates out of the loop, so later plans in the array are not
                        // processed.
                        using (KDTransactionScope scope = new KDTransactionScope(TransactionScopeOption.Required))
                        {
                            // Only the header object goes through the save service; its entries
                            // are written separately by the bulk insert below.
                            var operateResult = SaveCycleCountTable(ctx, formMetadata, (STK_CycleCountTable)dyPlanHead);
                            DBUtils.BulkInserts(ctx, "", "", dtMatHis);
                            // With AutoAudit on the plan, the saved table is submitted and then
                            // audited before the plan is advanced.
                            if (Convert.ToBoolean(dyPlan["AutoAudit"]))
                            {
                                AuditCycleCountTable(ctx, formMetadata, operateResult);
                            }
                            List<SqlParam> pars = new List<SqlParam>();
                            var sqlArray = new List<SqlObject>();
                            pars = new List<SqlParam>();
                            // Advances the plan: StartSeq goes up by one, the last cycle date
                            // takes the old next date, and the next date becomes dtToday. The date
                            // is written as an ODBC {ts'...'} literal in yyyy-MM-dd HH:mm:ss form.
                            sql = @"UPDATE T_STK_CYCLECOUNTPLAN SET FSTARTSEQ = FSTARTSEQ + 1
                                                ,FLASTCYCLEDATE = FNEXTCYCLEDATE, FNEXTCYCLEDATE={ts'" + dtToday.ToString("yyyy-MM-dd HH:mm:ss") + @"'}  WHERE FID = " + dyPlan["ID"];
                            SqlObject so = new SqlObject(sql, pars);
                            sqlArray.Add(so);
                            // Each material of this table that is already in the plan history gets
                            // one more count.
                            sql = string.Format(@"UPDATE T_STK_CYCLECOUNTPLANMATHIS as T0 SET FCOUNTTIMES = FCOUNTTIMES + 1 
                                                WHERE EXISTS (SELECT 1 FROM {0} T1 WHERE T1.FMATERIALID = T0.FMATERIALID) AND T0.FPLANID = {1}", strMatHisTableName, dyPlan["Id"]);
                            so = new SqlObject(sql, pars);
                            sqlArray.Add(so);
                            // Materials new to the history are inserted with count 1 and the
                            // database date. This runs after the update, so they are not counted
                            // twice.
                            sql = string.Format(@"INSERT INTO T_STK_CYCLECOUNTPLANMATHIS (FDetailId, FPLANID,FMATERIALID,FCOUNTTIMES,FDATE)
                                                SELECT NEWID(), {0}, FMATERIALID,1, GETDATE() FROM {1} T0 WHERE NOT EXISTS(SELECT 1 FROM T_STK_CYCLECOUNTPLANMATHIS T1 
                                                WHERE T0.FMATERIALID = T1.FMATERIALID AND T1.FPLANID = {0})", dyPlan["Id"], strMatHisTableName);
                            so = new SqlObject(sql, pars);
                            sqlArray.Add(so);
                            // The three plan and history statements run as one batch inside the
                            // transaction.
                            DBUtils.ExecuteBatch(ctx, sqlArray);
                            scope.Complete();
                            // The success result is added only after the scope completed.
                            opResult = new Kingdee.BOS.Core.DynamicForm.OperateResult();
                            opResult.Message = ResManager.LoadKDString("生成物料周期盘点表成功！", "004001030001885",
                                SubSystemType.SCM);
                            opResult.MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.Tips;
                            opResult.SuccessStatus = true;
                            opResult.PKValue = dyPlan["ID"];
                            opResult.Name = dyPlan["BillNo"].ToString();
                            results.Add(opResult);
                        }
                    }
                    return results;
                }
                finally
                {
                    // The temp tables are dropped in every case, including the permission early
                    // return and exceptions.
                    DBUtils.DropSessionTemplateTable(ctx, strMatHisTableName);
                    DBUtils.DropSessionTemplateTable(ctx, strBackUpTableName);
                }
            }
        }
        /// <summary>
        /// 周期计划日期计算
        /// </summary>
        /// <param name="dtFromday"></param>
        /// <param name="dtToday"></param>
        /// <param name="dtLapseDay"></param>
        /// <param name="strCountCycle"></param>
        /// <param name="countDay"></param>
        /// <returns></returns>
        private DateTime CountPlanDate(DateTime dtFromday, DateTime dtToday, DateTime dtLapseDay, string strCountCycle, int countDay)
        {
            // Returns a plan date for one material inside the window, with DateTime.MinValue as
            // the no-date result. A countDay of 0 means no fixed day.
            DateTime datenull = DateTime.MinValue;
            if (countDay == 0)
            {
                return datenull;
            }
            int iDay;
            // Cycle 1 is weekly, and countDay is a weekday numbered Monday 1 to Sunday 7. From a
            // Wednesday (3) with countDay 5 the date is two days later, Friday. With countDay 1 it
            // is 7 + 1 - 3 = 5 days later, the next Monday.
            if (strCountCycle == "1")//周计划
            {
                iDay = GetDayOfWeek(dtFromday.DayOfWeek.ToString());
                datenull = iDay <= countDay ? dtFromday.AddDays(countDay - iDay) : dtFromday.AddDays(7 + countDay - iDay);
            }
            else if (strCountCycle == "2")//月计划
            {
                // Cycle 2 is monthly, and countDay is a day of the month. Starting on day 20 with
                // countDay 25 gives five days later. With countDay 10 it gives one month later
                // minus ten days, which is day 10 of the next month.
                iDay = dtFromday.Day;
                DateTime dtNextMonth = dtFromday.AddMonths(1);
                // Days 29 to 31 are capped to the start month's length. That length is the day
                // difference between the first of this month and the first of the next, so
                // countDay 31 in a 30-day month becomes 30.
                if (countDay >= 29)
                {
                    DateTime dtThisMonth = Convert.ToDateTime(string.Format("{0}/{1}/1", dtFromday.Year.ToString(), dtFromday.Month.ToString()));
                    DateTime dtNextM = Convert.ToDateTime(string.Format("{0}/{1}/1", dtNextMonth.Year.ToString(), dtNextMonth.Month.ToString()));
                    int iDays = (dtNextM - dtThisMonth).Days;
                    countDay = countDay > iDays ? iDays : countDay;
                }
                datenull = iDay <= countDay ? dtFromday.AddDays(countDay - iDay) : dtNextMonth.AddDays(countDay - iDay);
            }
            // Dates past the window end or the lapse date, compared at end of day, are discarded.
            // Any cycle other than 1 or 2 keeps MinValue, which passes this check and is returned
            // as no date.
            if (DateTimeFormatUtils.EndDateTimeOfDay(datenull) > DateTimeFormatUtils.EndDateTimeOfDay(dtToday) || DateTimeFormatUtils.EndDateTimeOfDay(datenull) > DateTimeFormatUtils.EndDateTimeOfDay(dtLapseDay))
            {
                datenull = DateTime.MinValue;
            }
            return datenull;
        }
        /// <summary>
        /// 获取数字对应的星期
        /// </summary>
        /// <param name="weekDay"></param>
        /// <returns></returns>
        private int GetDayOfWeek(string weekDay)
        {
            // DayOfWeek.ToString yields the enum's English names in any culture, which these cases
            // match. Monday gives 1 and Sunday 7; any other string gives 0.
            int day = 0;
            switch (weekDay)
            {
                case "Monday":
                    day = 1;
                    break;
                case "Tuesday":
                    day = 2;
                    break;
                case "Wednesday":
                    day = 3;
                    break;
                case "Thursday":
                    day = 4;
                    break;
                case "Friday":
                    day = 5;
                    break;
                case "Saturday":
                    day = 6;
                    break;
                case "Sunday":
                    day = 7;
                    break;
            }
            return day;
        }
        /// <summary>
        /// 创建临时表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="strMatHisTableName"></param>
        /// <param name="strBackUpTableName"></param>
        private void BuildCycleGenTableTmpTable(Context ctx, ref string strMatHisTableName, ref string strBackUpTableName)
        {
            //物料盘点备份临时表
            string sSql = @" (FENTRYID INT NOT NULL DEFAULT 0,
FSEQ INT NULL,
FID  INT NOT NULL DEFAULT 0,
FMATERIALID INT NOT NULL DEFAULT 0,
FSTOCKID    INT NOT NULL DEFAULT 0,
FSTOCKLOCID    INT NOT NULL DEFAULT 0,
FPLANDATE   DATETIME)";
            // The history temp table mirrors the entry columns FENTRYID through FPLANDATE, so
            // GenerateCycleCountTable can fill in ids and bulk-insert its rows as entries. The
            // returned name is the session's actual table name, handed back through ref.
            strMatHisTableName = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_GENCYCTABLEMATHIS", sSql);

            // Index names take 22 hex characters of a fresh GUID, so each session gets its own
            // name. The FMATERIALID index serves the joins and EXISTS checks on material.
            Guid guIdx = Guid.NewGuid();
            string sIdxName = guIdx.ToString("N").Substring(0, 22);
            sSql = string.Format(@" CREATE INDEX IDX_MAT{0} ON {1} ({2}) ",
                sIdxName, strMatHisTableName, "FMATERIALID");
            DBUtils.CreateSessionTemplateTableIndex(ctx, sSql);
            //生成范围备份临时表
            sSql = @" (FID VARCHAR(36) NOT NULL DEFAULT NEWID(), 
 FGROUUPENTRYID  INT NOT NULL DEFAULT 0,
 FMATERIALID INT NULL,
 FSTOCKID INT NOT NULL DEFAULT 0,
 FSTOCKLOCID INT NOT NULL DEFAULT 0,
 FMUSTSELECT INT NOT NULL DEFAULT 0)";//FMUSTSELECT -2 未生成前盘亏超容差物料 -1系统提示重复生成物料 1必盘物料
            // The backup table holds the materials chosen for one plan. FGROUUPENTRYID is the ABC
            // entry, or -1 for must-count additions and -2 for tolerance additions. FMUSTSELECT
            // stays 0 for random picks and is set to 1 or 2 by CreateBackUpData;
            // GetABCGroupMaterial keeps any value above 0 even with zero stock.
            strBackUpTableName = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_GENCYCTABLEMBAK", sSql);
            //适度索引过宽，太长索引无法创建
            guIdx = Guid.NewGuid();
            sIdxName = guIdx.ToString("N").Substring(0, 22);
            sSql = string.Format(@" CREATE INDEX IDX_MAT{0} ON {1} ({2}) ",
                sIdxName, strBackUpTableName, "FMATERIALID");
            DBUtils.CreateSessionTemplateTableIndex(ctx, sSql);
        }

        /// <summary>
        /// 单据校验
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dyPlan"></param>
        /// <param name="results"></param>
        /// <returns></returns>
        private bool BillVerify(Context ctx, DynamicObject dyPlan, OperateResultCollection results)
        {
            // Runs four checks in order and stops at the first failure, which adds one failed
            // result carrying the plan's id and number. True tells the caller to skip the plan.
            bool result = false;
            // Only audited plans, DocumentStatus C, may generate a table.
            if (dyPlan["DocumentStatus"].ToString() != "C")
            {
                var operateResult = new Kingdee.BOS.Core.DynamicForm.OperateResult();
                operateResult.Message = ResManager.LoadKDString("单据未审核，生成失败!", "004001030001888",
                    SubSystemType.SCM);
                operateResult.MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.Normal;
                operateResult.SuccessStatus = false;
                operateResult.PKValue = dyPlan["ID"];
                operateResult.Name = dyPlan["BillNo"].ToString();
                results.Add(operateResult);
                result = true;
            }
            // CloseStatus 1 blocks generation.
            if (!result && dyPlan["CloseStatus"].ToString() == "1")
            {
                var operateResult = new Kingdee.BOS.Core.DynamicForm.OperateResult();
                operateResult.Message = ResManager.LoadKDString("单据已关闭，生成失败!", "004001030001891",
                    SubSystemType.SCM);
                operateResult.MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.Normal;
                operateResult.SuccessStatus = false;
                operateResult.PKValue = dyPlan["ID"];
                operateResult.Name = dyPlan["BillNo"].ToString();
                results.Add(operateResult);
                result = true;
            }
            if (!result)
            {
                // Both dates are pushed to end of day, so a next cycle date on the lapse date
                // itself still passes, and one day later fails.
                DateTime dtNextDate = Convert.ToDateTime(dyPlan["NextCycleDate"]);
                if (DateTime.Compare(DateTimeFormatUtils.EndDateTimeOfDay(dtNextDate.Date),
                        DateTimeFormatUtils.EndDateTimeOfDay(Convert.ToDateTime(dyPlan["LapseDate"]).Date)) > 0)
                {
                    var operateResult = new Kingdee.BOS.Core.DynamicForm.OperateResult();
                    operateResult.Message = ResManager.LoadKDString("下次计划日期大于失效日期，生成失败!", "004001030001894",
                        SubSystemType.SCM);
                    operateResult.MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.Normal;
                    operateResult.SuccessStatus = false;
                    operateResult.PKValue = dyPlan["ID"];
                    operateResult.Name = dyPlan["BillNo"].ToString();
                    results.Add(operateResult);
                    result = true;
                }
            }
            if (!result)
            {
                // Rejects a plan whose current StartSeq was already used by a count table with the
                // same plan number. The number goes in as a parameter; the sequence is formatted
                // into the text.
                string sql = string.Format("select count(1) from T_STK_CYCLECOUNTTABLE where FPLANNUMBER = @PlanNumber and FPLANSEQ={0}",
                    dyPlan["StartSeq"]);
                int iCount = DBUtils.ExecuteScalar<int>(ctx, sql, 0,
                    new SqlParam("@PlanNumber", System.Data.DbType.String, dyPlan["BillNo"].ToString()));
                if (iCount > 0)
                {
                    var operateResult = new Kingdee.BOS.Core.DynamicForm.OperateResult();
                    operateResult.Message = ResManager.LoadKDString("关联同一张周期盘点计划生成的物料周期盘点表中存在[盘点计划编号+盘点计划序号]重复单据，生成失败!", "004001030001897",
                        SubSystemType.SCM);
                    operateResult.MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.Normal;
                    operateResult.SuccessStatus = false;
                    operateResult.PKValue = dyPlan["ID"];
                    operateResult.Name = dyPlan["BillNo"].ToString();
                    results.Add(operateResult);
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// 保存物料周期盘点表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formMetadata"></param>
        /// <param name="formHeadView"></param>
        /// <returns></returns>
        private IOperationResult SaveCycleCountTable(Context ctx, FormMetadata formMetadata, STK_CycleCountTable formHeadView)
        {
            // Saves the header through the save service. On failure every validation message is
            // joined, one per line, into a KDException with the form's localized name. The service
            // is closed in finally either way.
            IOperationResult operateResult = null;
            //进行保存，生成
            var saveService = ServiceFactory.GetService<ISaveService>(ctx);
            try
            {
                OperateOption option = OperateOption.Create();
                OperateOptionUtils.SetIgnoreWarning(option, false);
                OperateOptionUtils.SetIsThrowValidationInfo(option, false);
                // The returned result carries the saved entities that AuditCycleCountTable reads.
                operateResult = saveService.Save(ctx, formMetadata.BusinessInfo, new DynamicObject[] { (DynamicObject)formHeadView });
                if (!operateResult.IsSuccess)
                {
                    var sb = new StringBuilder();
                    for (int i = 0; i < operateResult.ValidationErrors.Count; i++)
                    {
                        sb.AppendLine(operateResult.ValidationErrors[i].Message);
                    }
                    throw new KDException("", string.Format(ResManager.LoadKDString("保存生成的{0}失败，原因:{1}", "004001030001900",
                        SubSystemType.SCM),
                        formMetadata.Name[ctx.UserLocale.LCID], sb.ToString()));
                }
            }
            finally
            {
                ServiceFactory.CloseService(saveService);
            }
            return operateResult;
        }


        /// <summary>
        /// Submits and then audits the entities the save returned, and does nothing when the save
        /// returned none. Each step throws KDException with the joined validation messages when it
        /// fails.
        /// </summary>
        private void AuditCycleCountTable(Context ctx, FormMetadata formMetadata, IOperationResult operResult)
        {
            var saveService = ServiceFactory.GetService<ISaveService>(ctx);
            try
            {
                if (operResult.SuccessDataEnity != null && operResult.SuccessDataEnity.Count() > 0)
                {
                    // The ids are the saved entities' Id values as longs.
                    object[] ids = GetDynamicObjectIds(operResult.SuccessDataEnity.ToArray());
                    var submitService = ServiceFactory.GetService<ISubmitService>(ctx);
                    operResult = submitService.Submit(ctx, formMetadata.BusinessInfo, ids, "Submit");
                    if (!operResult.IsSuccess)
                    {
                        var sb = new StringBuilder();
                        for (int i = 0; i < operResult.ValidationErrors.Count; i++)
                        {
                            sb.AppendLine(operResult.ValidationErrors[i].Message);
                        }

                        throw new KDException("", string.Format(ResManager.LoadKDString("提交生成的{0}失败，原因:{1}", "004001000036263",
                            SubSystemType.SCM),
                            formMetadata.Name[ctx.UserLocale.LCID], sb.ToString()));
                    }
                    // Audit runs only on the entities the submit reported as successful, each
                    // paired with an empty value for SetBillStatus.
                    if (operResult.SuccessDataEnity != null && operResult.SuccessDataEnity.Count() > 0)
                    {
                        var setStatusService = ServiceFactory.GetService<ISetStatusService>(ctx);
                        var types = new List<object>();
                        types.Add("1");
                        types.Add("");
                        var pkids = GetDynamicObjectIds(operResult.SuccessDataEnity.ToArray()).Select(m => new KeyValuePair<object, object>(m, "")).ToList();
                        operResult = setStatusService.SetBillStatus(ctx, formMetadata.BusinessInfo, pkids, types, "Audit");
                        if (!operResult.IsSuccess)
                        {
                            var sb = new StringBuilder();
                            for (int i = 0; i < operResult.ValidationErrors.Count; i++)
                            {
                                sb.AppendLine(operResult.ValidationErrors[i].Message);
                            }

                            throw new KDException("", string.Format(ResManager.LoadKDString("审核生成的{0}失败，原因:{1}", "004001000036264",
                                SubSystemType.SCM),
                                formMetadata.Name[ctx.UserLocale.LCID], sb.ToString()));
                        }
                    }
                }
            }
            finally
            {
                // The service fetched at the start is closed here; the submit and status services
                // come from the factory separately.
                ServiceFactory.CloseService(saveService);
            }
        }

        /// <summary>
        /// 获取所有dynamicObject的ID
        /// </summary>
        /// <param name="dylist"></param>
        /// <returns></returns>
        private object[] GetDynamicObjectIds(DynamicObject[] dylist)
        {
            // Copies each entity's Id, converted to long and boxed, into an array of the same
            // length and order. An empty input gives an empty array.
            object[] ids = new object[dylist.Length];
            for (int i = 0; i < ids.Length; i++)
            {
                ids[i] = Convert.ToInt64(dylist[i]["Id"]);
            }

            return ids;
        }

        /// <summary>
        /// 获取符合计划的ABC分组的物料
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dyPlan"></param>
        /// <param name="strBackUpTableName"></param>
        /// <param name="strMatHisTableName"></param>
        /// <returns></returns>
        private DataTable GetABCGroupMaterial(Context ctx, DynamicObject dyPlan, string strBackUpTableName, string strMatHisTableName)
        {
            // CreateBackUpData refills the backup table for this plan, and its row count feeds the
            // cardinality hint in the insert below.
            CreateBackUpData(ctx, dyPlan, strBackUpTableName);
            long lRows = DBUtils.ExecuteScalar(ctx,
                string.Format("SELECT COUNT(1) FROM {0}", strBackUpTableName), 0L);
            //清空物料历史表
            DBUtils.Execute(ctx, string.Format("TRUNCATE TABLE {0}", strMatHisTableName));
            //从即时库存表中取出数据到物料表
            string sExport = " AND T0.FSTOCKORGID = T1.FUSEORGID";
            // The three join conditions start as plain use-org matches and are passed by ref to
            // GetBaseDataShareString. Whatever sExport and sExportTM hold afterwards is appended
            // to the material and stock joins.
            string sExportTM = " AND T0.FSTOCKORGID = TS.FUSEORGID";
            string sExportTMS = " AND T0.FSTOCKORGID = TB.FUSEORGID";

            CommonService.GetBaseDataShareString(ctx, ref sExport, ref sExportTMS, ref sExportTM);

            // Fills the history temp table with distinct material, stock and location rows from
            // inventory of the plan's stock org, limited to materials in the backup table.
            // FENTRYID, FSEQ and FID keep their default 0, and FPLANDATE stays null until
            // GenerateCycleCountTable sets them.
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("INSERT INTO {0}", strMatHisTableName);
            sb.AppendLine(" (FMATERIALID,FSTOCKID,FSTOCKLOCID) ");
            sb.AppendFormat("SELECT /*+ cardinality(T2 {0})*/ DISTINCT T1.FMATERIALID, TS.FSTOCKID, T0.FSTOCKLOCID ", lRows);
            sb.AppendLine(" FROM T_STK_INVENTORY T0 ");
            sb.AppendFormat(" INNER JOIN T_BD_MATERIAL T1 ON T0.FMATERIALID = T1.FMASTERID {0} \n", sExport);
            sb.AppendFormat(" INNER JOIN T_BD_STOCK TS ON T0.FSTOCKID = TS.FMASTERID {0} \n", sExportTM);
            sb.AppendFormat(" INNER JOIN {0} T2 ON T1.FMATERIALID = T2.FMATERIALID ", strBackUpTableName);
            sb.AppendFormat(" WHERE T0.FSTOCKORGID={0}", dyPlan["StockOrgId_Id"]);
            // A plan with StockRange APPOINTSTOCK only counts its listed stocks. A listed location
            // of 0 admits every location of that stock.
            if (dyPlan["StockRange"].ToString().ToUpperInvariant() == "APPOINTSTOCK")
            {
                sb.AppendFormat(" AND EXISTS(SELECT 1 FROM T_STK_CYCLECOUNTPLANSTOCK T3 WHERE T3.FID = {0} ", dyPlan["Id"]);
                sb.AppendLine(" AND T0.FSTOCKID = T3.FSTOCKID AND (T0.FSTOCKLOCID = T3.FSTOCKLOCID OR T3.FSTOCKLOCID = 0)) ");
            }
            // Without ZeroStockInCount, inventory rows with zero base quantity are dropped unless
            // the material was forced in with FMUSTSELECT above 0. A must-count material with
            // nothing on hand therefore still gets an entry.
            if (!Convert.ToBoolean(dyPlan["ZeroStockInCount"]))
            {
                sb.AppendFormat(" AND ((T2.FMUSTSELECT = 0 AND t0.FBASEQTY <> 0) OR (T2.FMUSTSELECT > 0) )");
            }

            DBUtils.Execute(ctx, sb.ToString());

            // Columns are read back in the entry table's order, so the DataTable can be
            // bulk-inserted once ids are filled.
            string sql = string.Format(@"SELECT FENTRYID,FSEQ,FID,FMATERIALID,FSTOCKID,FSTOCKLOCID,FPLANDATE FROM {0}", strMatHisTableName);
            return DBUtils.ExecuteDataSet(ctx, sql).Tables[0];
        }

        /// <summary>
        /// 创建必盘物料备份表
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dyPlan"></param>
        /// <param name="strBackUpTableName"></param>
        private string CreateBackUpData(Context ctx, DynamicObject dyPlan, string strBackUpTableName)
        {
            //删掉备份表
            DBUtils.Execute(ctx, string.Format(@"TRUNCATE TABLE {0}", strBackUpTableName));
            // ABCGroupId_Id is the ABC group the plan counts from, and the plan's own ABC entries
            // supply the percentage for each group entry.
            long lplanId = Convert.ToInt64(dyPlan["ID"]);
            long lABCGroupId = Convert.ToInt64(dyPlan["ABCGroupId_Id"]);
            DynamicObjectCollection dicABCEntry = dyPlan["STK_CYCLECOUNTPLANABC"] as DynamicObjectCollection;
            SqlObject so;
            var pars = new List<SqlParam>();
            var sqlArray = new List<SqlObject>();
            //取出每个明细分录需要盘点物料的数量
            DynamicObject dyGroupEntry;
            var sb = new StringBuilder();
            sb.Clear();
            // Counts all materials per group entry of the ABC group, whatever their FIsCycleCount
            // flag. The selects below only pick flagged materials, so an entry can yield fewer
            // rows than its target.
            sb.AppendLine(" SELECT t1.FEntryId, count(t0.FEntryId) AS FCount FROM t_STK_MaterialABCGroupMat t0");
            sb.AppendLine(" LEFT JOIN t_STK_MaterialABCGroupEty t1 ON t0.FEntryId=t1.FEntryId");
            sb.AppendLine(" LEFT JOIN t_STK_MaterialABCGroup t2 ON t1.FID=t2.FID");
            sb.AppendFormat(" WHERE t2.FID={0} GROUP BY t1.FEntryID", lABCGroupId);//分组分录ID和分录下-------必盘非必盘的物料个数
            var dicGroup = new Dictionary<long, int>();
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sb.ToString()))
            {
                while (reader.Read())
                {
                    dicGroup.Add(Convert.ToInt64(reader["FEntryId"]), Convert.ToInt32(reader["FCount"]));
                }
            }

            // Group entries that have no matching row in the plan's ABC entries are skipped.
            foreach (var kv in dicGroup)
            {
                sb.Clear();
                dyGroupEntry = dicABCEntry.FirstOrDefault(g => Convert.ToInt64(g["GroupEntryId"]) == kv.Key);
                if (dyGroupEntry != null)
                {
                    // The target is the ceiling of percent times count over 100, with a minimum of
                    // 1. For example, 23 materials at 10% give 2.3, so 3; 0% gives 0, which is
                    // raised to 1.
                    decimal dPerCnt = Convert.ToDecimal(dyGroupEntry["Percent"]);//盘点百分比
                    decimal dPerTotalCnt = Math.Ceiling(dPerCnt * kv.Value / 100);
                    if (dPerTotalCnt < 1)
                    {
                        dPerTotalCnt = 1;
                    }

                    // Selection takes up to the target in three random passes, each covering only
                    // the remaining shortfall. First come materials with no history under this
                    // plan, then those counted fewer times than the entry's times per year, then
                    // the rest. Oracle uses a ROWNUM subquery ordered by DBMS_RANDOM.VALUE.
                    if (ctx.DatabaseType == DatabaseType.Oracle)
                    {
                        sb.Append("/*dialect*/");
                        sb.AppendFormat(@"INSERT INTO {0} (FGROUUPENTRYID, FMATERIALID)", strBackUpTableName).AppendLine();
                        sb.AppendFormat(@"SELECT FENTRYID,FMATERIALID FROM (SELECT t0.FENTRYID,t0.FMATERIALID FROM t_STK_MaterialABCGroupMat t0
                        --INNER JOIN T_BD_MATERIALSTOCK T1 ON T0.FMATERIALID=T1.FMATERIALID
                        WHERE NOT EXISTS(SELECT 1 FROM T_STK_CYCLECOUNTPLANMATHIS T2 WHERE T0.FMATERIALID=T2.FMATERIALID AND t2.FPlanId = {1}) 
                        AND t0.FEntryId={0} AND t0.FIsCycleCount='1' ORDER BY DBMS_RANDOM.VALUE) WHERE ROWNUM <= {2}", dyGroupEntry["GroupEntryId"],
                            lplanId, Convert.ToInt32(dPerTotalCnt));
                        // Execute returns the inserted row count, which tracks the shortfall. A
                        // target of 5 with only 2 never-counted materials leaves 3 for the next
                        // pass.
                        int iRevCount = DBUtils.Execute(ctx, sb.ToString());
                        //计算此次盘点应该盘点次数少的
                        if (iRevCount < dPerTotalCnt)
                        {
                            sb.Clear();
                            sb.Append("/*dialect*/");
                            sb.AppendFormat(@"INSERT INTO {0} (FGROUUPENTRYID, FMATERIALID)", strBackUpTableName).AppendLine();
                            sb.AppendFormat(@"SELECT FENTRYID,FMATERIALID FROM (SELECT t0.FENTRYID,t0.FMATERIALID from t_STK_MaterialABCGroupMat t0
                            INNER JOIN T_STK_MATERIALABCGROUPETY T1 ON T0.FENTRYID=T1.FENTRYID
                            INNER JOIN T_STK_CYCLECOUNTPLANMATHIS T2 ON T0.FMATERIALID=T2.FMATERIALID
                            --INNER JOIN T_BD_MATERIALSTOCK T3 ON T0.FMATERIALID=T3.FMATERIALID
                            WHERE T2.FCOUNTTIMES<T1.FTIMESPYEAR AND T0.FENTRYID={0} and T2.FPlanId = {1} AND T0.FIsCycleCount='1' 
                            ORDER BY DBMS_RANDOM.VALUE) WHERE ROWNUM <= {2}", dyGroupEntry["GroupEntryId"],
                                lplanId, (dPerTotalCnt - iRevCount));
                            iRevCount += DBUtils.Execute(ctx, sb.ToString());
                        }
                        // Materials already at or above the times per year fill whatever is still
                        // missing.
                        if (iRevCount < dPerTotalCnt)
                        {
                            sb.Clear();
                            sb.Append("/*dialect*/");
                            sb.AppendFormat(@"INSERT INTO {0} (FGROUUPENTRYID, FMATERIALID)", strBackUpTableName).AppendLine();
                            sb.AppendFormat(@"SELECT FENTRYID,FMATERIALID FROM (SELECT T0.FENTRYID,T0.FMATERIALID FROM T_STK_MATERIALABCGROUPMAT T0
                            INNER JOIN T_STK_MATERIALABCGROUPETY T1 ON T0.FENTRYID=T1.FENTRYID
                            INNER JOIN T_STK_CYCLECOUNTPLANMATHIS T2 ON T0.FMATERIALID=T2.FMATERIALID
                            --INNER JOIN T_BD_MATERIALSTOCK T3 ON T0.FMATERIALID=T3.FMATERIALID
                            WHERE T2.FCOUNTTIMES>=T1.FTIMESPYEAR AND T0.FENTRYID={0} and T2.FPlanId = {1} AND T0.FIsCycleCount='1' 
                            ORDER BY DBMS_RANDOM.VALUE) WHERE ROWNUM <= {2}", dyGroupEntry["GroupEntryId"],
                                lplanId, (dPerTotalCnt - iRevCount));
                            iRevCount += DBUtils.Execute(ctx, sb.ToString());
                        }
                    }
                    else
                    {
                        // Same three passes as the Oracle branch, written with TOP and ORDER BY
                        // NEWID().
                        sb.AppendFormat(@"INSERT INTO {0} (FGROUUPENTRYID, FMATERIALID)", strBackUpTableName).AppendLine();
                        sb.AppendFormat(@" SELECT TOP {0} t0.FENTRYID,t0.FMATERIALID FROM T_STK_MATERIALABCGROUPMAT t0
                        --INNER JOIN T_BD_MATERIALSTOCK t1 on t0.FMATERIALID=t1.FMATERIALID                        
                        WHERE NOT EXISTS(SELECT 1 FROM T_STK_CYCLECOUNTPLANMATHIS t2 WHERE t2.FPlanId = {1} and t0.FMATERIALID=t2.FMATERIALID) 
                        AND t0.FEntryId={2} AND t0.FIsCycleCount='1' ORDER BY NEWID()", Convert.ToInt32(dPerTotalCnt), lplanId,
                            dyGroupEntry["GroupEntryId"].ToString());
                        int iRevCount = DBUtils.Execute(ctx, sb.ToString());
                        //计算此次盘点应该盘点次数少的
                        if (iRevCount < dPerTotalCnt)
                        {
                            sb.Clear();
                            sb.AppendFormat(@"INSERT INTO {0} (FGROUUPENTRYID, FMATERIALID)", strBackUpTableName).AppendLine();
                            sb.AppendFormat(@" SELECT TOP {0} T0.FENTRYID,T0.FMATERIALID FROM T_STK_MATERIALABCGROUPMAT T0
                        INNER JOIN T_STK_MATERIALABCGROUPETY T1 ON T0.FENTRYID=T1.FENTRYID
                        INNER JOIN T_STK_CYCLECOUNTPLANMATHIS T2 ON T0.FMATERIALID=T2.FMATERIALID
                        --INNER JOIN T_BD_MATERIALSTOCK T3 on t0.FMATERIALID=T3.FMATERIALID
                        WHERE T2.FCOUNTTIMES < T1.FTIMESPYEAR AND T0.FENTRYID={1} and t2.FPlanId = {2} AND T0.FIsCycleCount='1'
                        ORDER BY NEWID()", (Convert.ToInt32(dPerTotalCnt) - iRevCount), dyGroupEntry["GroupEntryId"].ToString(), lplanId);
                            iRevCount += DBUtils.Execute(ctx, sb.ToString());
                        }
                        // The last pass again takes materials at or above the times per year,
                        // limited to the remaining count.
                        if (iRevCount < dPerTotalCnt)
                        {
                            sb.Clear();
                            sb.AppendFormat(@"INSERT INTO {0} (FGROUUPENTRYID, FMATERIALID)", strBackUpTableName).AppendLine();
                            sb.AppendFormat(@" SELECT TOP {0} T0.FENTRYID,T0.FMATERIALID FROM T_STK_MATERIALABCGROUPMAT T0
                        INNER JOIN T_STK_MATERIALABCGROUPETY T1 ON T0.FENTRYID=T1.FENTRYID
                        INNER JOIN T_STK_CYCLECOUNTPLANMATHIS T2 ON T0.FMATERIALID=T2.FMATERIALID
                        --INNER JOIN T_BD_MATERIALSTOCK T3 on t0.FMATERIALID=T3.FMATERIALID
                        WHERE T2.FCOUNTTIMES >= T1.FTIMESPYEAR AND T0.FENTRYID={1} and t2.FPlanId = {2} AND T0.FIsCycleCount='1'
                        ORDER BY NEWID()", (Convert.ToInt32(dPerTotalCnt) - iRevCount), dyGroupEntry["GroupEntryId"].ToString(), lplanId);
                            iRevCount += DBUtils.Execute(ctx, sb.ToString());
                        }
                    }
                }
            }

            // Marks randomly picked materials that are also the plan's must-count materials with
            // FMUSTSELECT 1. The remaining must-count materials are then added with group entry -1
            // and flag 1, so each must-count material is present once whatever the random draw
            // gave.
            sqlArray.Clear();
            sb.Clear();
            sb.AppendFormat("UPDATE {0} AS t0 SET FMUSTSELECT=1", strBackUpTableName);
            sb.AppendFormat(@" WHERE EXISTS(SELECT t1.FMATERIALID FROM T_STK_CYCLECOUNTPLANMAT t1 
                WHERE t0.FMATERIALID=t1.FMATERIALID AND t1.FID={0})", lplanId);
            so = new SqlObject(sb.ToString(), pars);
            sqlArray.Add(so);
            sb.Clear();
            sb.AppendFormat(@"INSERT INTO {0} (FGROUUPENTRYID, FMATERIALID, FMUSTSELECT)", strBackUpTableName);
            sb.AppendLine(" SELECT -1, t0.FMATERIALID, 1 FROM T_STK_CYCLECOUNTPLANMAT t0");
            sb.AppendFormat(@" WHERE NOT EXISTS(SELECT T1.FMATERIALID FROM {0} T1 WHERE T0.FMATERIALID=T1.FMATERIALID)", strBackUpTableName);
            sb.AppendFormat(" AND t0.FID={0}", lplanId);
            so = new SqlObject(sb.ToString(), pars);
            sqlArray.Add(so);
            DBUtils.ExecuteBatch(ctx, sqlArray);

            //盘点作业容差范围外的产品强制生成 
            if (Convert.ToBoolean(dyPlan["CountOverTol"]))
            {
                //手工盘点计划
                sb.Clear();
                // With CountOverTol, materials from the plan's latest count input of source
                // CYCLECOUNTPLAN are added with their stock and location, group entry -2 and flag
                // 2. The condition keeps rows where the tolerance exceeds the error's size, for
                // example error -3 with loss tolerance 5, and only where control tolerance is on.
                // Materials already in the table are skipped.
                sb.AppendFormat(@"INSERT INTO {0} (FGROUUPENTRYID, FMATERIALID, FSTOCKID, FSTOCKLOCID, FMUSTSELECT)", strBackUpTableName);
                sb.AppendFormat(@"SELECT -2, T1.FMATERIALID,T1.FSTOCKID,T1.FSTOCKLOCID, 2 FROM T_STK_STKCOUNTINPUT T0  --盘点作业表
                    INNER JOIN T_STK_STKCOUNTINPUTENTRY T1 ON T0.FID=T1.FID --盘点作业分录表
                    INNER JOIN T_STK_CYCLECOUNTPLAN T2 ON T0.FSCHEMEID=T2.FID --盘点计划
                    INNER JOIN T_STK_CYCLECOUNTPLANMAT T3 ON T2.FID=T3.FID --盘点计划必盘物料表
                    WHERE ((T1.FCOUNTERROR <0 AND T3.FLOSSTOL > -1*T1.FCOUNTERROR ) --盘亏容差>-1*盘点误差
                    OR  (T1.FCOUNTERROR >0 AND T3.FGAINTOL > T1.FCOUNTERROR )) --盘盈容差>盘点误差
                    AND T0.FID=(SELECT MAX(FID) FROM T_STK_STKCOUNTINPUT WHERE FSCHEMEID = {0} AND FSOURCE = '{1}' )  --上次生成的盘点作业
                    AND T3.FCONTROLTOL = '1' --控制容差
                    AND T2.FID={0}  --当前盘点计划
                    AND NOT EXISTS(SELECT 1 FROM {2} T4 WHERE T4.FMATERIALID = T3.FMATERIALID) --物料不存在于盘点备份表", dyPlan["ID"], CountSource.CYCLECOUNTPLAN, strBackUpTableName);
                DBUtils.Execute(ctx, sb.ToString());

                //ABC分组计划
                sb.Clear();
                // Applies the tolerances of the plan's matching ABC entry instead of the
                // must-count material's, for materials not on the must-count list, and again skips
                // materials already present.
                sb.AppendFormat(@"INSERT INTO {0} (FGROUUPENTRYID, FMATERIALID, FSTOCKID, FSTOCKLOCID, FMUSTSELECT)", strBackUpTableName);
                sb.AppendFormat(@"SELECT -2, T1.FMATERIALID,T1.FSTOCKID,T1.FSTOCKLOCID, 2 FROM T_STK_STKCOUNTINPUT T0 --盘点作业表
                    INNER JOIN T_STK_STKCOUNTINPUTENTRY T1 ON T0.FID=T1.FID  --盘点作业分录表
                    INNER JOIN T_STK_MATERIALABCGROUPMAT T2 ON T1.FMATERIALID=T2.FMATERIALID --ABC分组的物料
                    INNER JOIN T_STK_MATERIALABCGROUPETY T3 ON T2.FENTRYID = T3.FENTRYID --ABC分组的分组
                    INNER JOIN T_STK_MATERIALABCGROUP T4 ON T3.FID=T4.FID  --ABC分组
                    INNER JOIN T_STK_CYCLECOUNTPLAN T7 ON T7.FABCGROUPID = T4.FID  --盘点计划
                    INNER JOIN T_STK_CYCLECOUNTPLANABC T8 ON T7.FID = T8.FID AND T8.FGROUPENTRYID=T3.FENTRYID --盘点计划的ABC分组
                    WHERE ((T1.FCOUNTERROR <0 AND T8.FLOSSTOL > -1*T1.FCOUNTERROR ) --盘亏容差>-1*盘点误差
                    OR  (T1.FCOUNTERROR >0 AND T8.FGAINTOL > T1.FCOUNTERROR )) --盘盈容差>盘点误差
                    AND T0.FID=(SELECT MAX(FID) FROM T_STK_STKCOUNTINPUT WHERE FSCHEMEID = {0} AND FSOURCE = '{1}')  --上次生成的盘点作业
                    AND T8.FCONTROLTOL = '1' --控制容差
                    AND T7.FID={0}  --当前盘点计划
                    AND NOT EXISTS(SELECT 1 FROM T_STK_CYCLECOUNTPLANMAT T10 WHERE T10.FID=T3.FID AND T1.FMATERIALID=T10.FMATERIALID) --不存在于必盘物料表
                    AND NOT EXISTS(SELECT 1 FROM {2} T11 WHERE T11.FMATERIALID = T1.FMATERIALID) --物料不存在于盘点备份表 ", dyPlan["ID"], CountSource.CYCLECOUNTPLAN, strBackUpTableName);
                DBUtils.Execute(ctx, sb.ToString());
            }
            // Returns the same table name it was given.
            return strBackUpTableName;
        }

        /// <summary>
        /// 获取ABC分组相关的数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lABCGroupId"></param>
        /// <returns></returns>
        public List<STK_CycleCountPlanABC> LoadABCGroupData(Context ctx, long lABCGroupId)
        {
            // Reads the group entries with their name in the user's locale. The WHERE is (group
            // and locale) OR (no name row and group), so entries without any name row are still
            // returned, with an empty name.
            var sb = new StringBuilder();
            sb.AppendLine(string.Format(@"SELECT t0.FENTRYID,t0.FGROUPNO,t1.FNAME,t0.FTIMESPYEAR,t0.FCONTROLTOL,t0.FGAINTOL,t0.FLOSSTOL,t0.FNOTE 
                                             FROM T_STK_MATERIALABCGROUPETY t0 LEFT JOIN T_STK_MATERIALABCGROUPETY_L t1 ON t0.FENTRYID= t1.FENTRYID 
                                             WHERE t0.FID = {0} AND t1.FLOCALEID = {1} OR (t1.FNAME IS NULL AND t0.FID = {2})",
                    lABCGroupId, ctx.UserLocale.LCID, lABCGroupId));
            using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, sb.ToString()))
            {
                List<STK_CycleCountPlanABC> result = new List<STK_CycleCountPlanABC>();
                while (dataReader.Read())
                {
                    STK_CycleCountPlanABC info = new STK_CycleCountPlanABC();
                    info.GroupEntryId = Convert.ToString(dataReader["FENTRYID"]);
                    info.GroupNo = Convert.ToString(dataReader["FGROUPNO"]);
                    info.GroupName = Convert.ToString(dataReader["FNAME"]);
                    info.TimesPYear = Convert.ToInt64(dataReader["FTIMESPYEAR"]);
                    // ControlTol is true only for the stored value 1.
                    if (Convert.ToString(dataReader["FCONTROLTOL"]) == "1")
                    {
                        info.ControlTol = true;
                    }
                    else
                    {
                        info.ControlTol = false;
                    }
                    info.GainTol = Convert.ToDecimal(dataReader["FGAINTOL"]);
                    info.LossTol = Convert.ToDecimal(dataReader["FLOSSTOL"]);
                    info.GropuNote = Convert.ToString(dataReader["FNOTE"]);
                    result.Add(info);
                }

                return result;
            }
        }

        /// <summary>
        /// 获取ABC分组的必盘物料
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lABCGroupId"></param>
        /// <returns></returns>
        public List<STK_CycleCountPlanABC> LoadMatGroupData(Context ctx, long lABCGroupId)
        {
            // Returns one row per must-select material of the group (FMUSTSELECT 1) that has stock
            // settings and an audited material record, carrying its group entry's tolerances. A
            // missing localized name becomes an empty string.
            var sb = new StringBuilder();
            sb.AppendLine("SELECT t0.FGROUPNO,t2.FNAME,t0.FCONTROLTOL,t0.FGAINTOL,t0.FLOSSTOL,t0.FNOTE, t1.FMATERIALID");
            sb.AppendLine("FROM T_STK_MATERIALABCGROUPETY t0");
            sb.AppendLine(string.Format("INNER JOIN T_STK_MATERIALABCGROUPMAT t1 ON t1.FENTRYID = t0.FENTRYID AND t0.FID = {0} AND t1.FMUSTSELECT = '1'", lABCGroupId));
            sb.AppendLine(string.Format("LEFT JOIN T_STK_MATERIALABCGROUPETY_L t2 ON t2.FENTRYID = t0.FENTRYID AND t2.FLOCALEID = {0}", ctx.UserLocale.LCID));
            sb.AppendLine("INNER JOIN T_BD_MATERIALSTOCK t3 ON t3.FMATERIALID = t1.FMATERIALID AND t1.FMustSelect = '1'");
            sb.AppendLine("INNER JOIN T_BD_MATERIAL t4 ON t4.FMATERIALID = t1.FMATERIALID AND t4.FDOCUMENTSTATUS = 'C'");
            using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, sb.ToString()))
            {
                List<STK_CycleCountPlanABC> result = new List<STK_CycleCountPlanABC>();
                while (dataReader.Read())
                {
                    STK_CycleCountPlanABC info = new STK_CycleCountPlanABC();
                    info.GroupNo = Convert.ToString(dataReader["FGROUPNO"]);
                    info.GroupName = Convert.ToString(dataReader["FNAME"]);
                    if (Convert.ToString(dataReader["FCONTROLTOL"]) == "1")
                    {
                        info.ControlTol = true;
                    }
                    else
                    {
                        info.ControlTol = false;
                    }
                    info.GainTol = Convert.ToDecimal(dataReader["FGAINTOL"]);
                    info.LossTol = Convert.ToDecimal(dataReader["FLOSSTOL"]);
                    info.GropuNote = Convert.ToString(dataReader["FNOTE"]);
                    info.MaterialId = Convert.ToInt64(dataReader["FMATERIALID"]);
                    result.Add(info);
                }

                return result;
            }
        }

        /// <summary>
        /// 获取盘点计划设置 根据盘点作业表(物料周期盘点表)获取盘点计划是否进行盘点数量取账存默认值 
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="fid"></param>
        /// <returns></returns>
        public bool GetCheckQtyDefault(Context ctx, long fid)
        {
            // Looks for the count table whose bill number equals the count input's scheme number
            // and whose FCheckQtyDefault is 1. With no such row the default 0 gives false; a hit
            // gives 1 and true.
            int result = DBUtils.ExecuteScalar<int>
                (ctx,
                 "select 1 from T_STK_CycleCountTable  t1 \r\ninner join T_STK_STKCOUNTINPUT  t2 on t1.FBillNo = t2.FSchemeNo where t1.FCheckQtyDefault = '1' and t2.fid = " + fid.ToString(), 0);
            return Convert.ToBoolean(result);
        }

        /// <summary>
        /// 获取账存备份数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="orgId">库存组织id</param>
        /// <param name="fid">盘点作业单id</param>
        public bool GetBackUpQty(Context ctx, long fid, long orgId)
        {
            //先搜出所需的库存数据
            //[FENTRYID,FBASEQTY,FSECQTY]
            using (new SessionScope())
            {
                // The temp table pairs each count-input entry with the inventory row it matched,
                // plus that row's base and secondary quantities.
                string sSql = @" ( FENTRYID      INT NOT NULL DEFAULT 0,
FINVID        VARCHAR(36),
FBASEQTY      DECIMAL(23,10),
FSECQTY       DECIMAL(23,10)) ";

                // Share conditions for the material, stock and BOM joins start as use-org matches
                // and are handed by ref to GetBaseDataShareString before going into the SQL.
                string sExport = " AND T1.FSTOCKORGID = TM.FUSEORGID";
                string sExportTM = " AND T1.FSTOCKORGID = TS.FUSEORGID";
                string sExportTMS = " AND T1.FSTOCKORGID = TBO.FUSEORGID";
                CommonService.GetBaseDataShareString(ctx, ref sExport, ref sExportTMS, ref sExportTM);
                string strBackUpTableName = DBUtils.CreateSessionTemplateTable(ctx, "TM_STK_GETINVBACKUPQTY", sSql);
                bool result = false;

                try
                {
                    using (KDTransactionScope scope = new KDTransactionScope(TransactionScopeOption.Required))
                    {
                        //创建会话临时表，插入库存记录
                        string nullStr = "{ts'1900-01-01 00:00:00'}";
                        SqlParam strIDpar = new SqlParam("@Id", KDDbType.Int64, fid);

                        // Matches each entry of the bill to inventory on stock, location, status,
                        // material, aux property, owner, keeper, project, MTO, BOM (0 when none)
                        // and lot. Production and expiry dates come from the lot master when
                        // FISEXPPARTOFLOT is 1, otherwise from inventory, with null dates compared
                        // as the 1900 literal. The WHERE on T1 keeps only entries that found an
                        // inventory row in the given org.
                        sSql = string.
                            Format(
                                @"INSERT INTO {0} (FENTRYID,FINVID,FBASEQTY,FSECQTY)
SELECT TC.FENTRYID,T1.FID,ISNULL(T1.FBASEQTY,0),ISNULL(T1.FSECQTY,0) FROM T_STK_INVENTORY T1 
INNER JOIN T_BD_MATERIAL TM ON T1.FMATERIALID = TM.FMASTERID {1}
INNER JOIN T_BD_MATERIALSTOCK TMS ON TM.FMATERIALID = TMS.FMATERIALID
INNER JOIN T_BD_STOCK TS ON T1.FSTOCKID = TS.FMASTERID {2}
  {3}
  {4}
LEFT JOIN T_ENG_BOM TBO ON T1.FBOMID = TBO.FMASTERID {5}
 LEFT JOIN T_BD_LOTMASTER TLI ON TLI.FMATERIALID = T1.FMATERIALID AND TLI.FMASTERID = T1.FLOT 
    AND TLI.FUSEORGID = T1.FSTOCKORGID AND TLI.FBIZTYPE = '1'
 LEFT JOIN T_BD_LOTMASTER TLC ON TLC.FMATERIALID = TLI.FMATERIALID AND TLC.FNUMBER = TLI.FNUMBER 
    AND TLC.FUSEORGID = TLI.FUSEORGID AND TLC.FBIZTYPE = '2'
  RIGHT JOIN T_STK_STKCOUNTINPUTENTRY TC ON TC.FSTOCKID=TS.FSTOCKID AND TC.FSTOCKLOCID=T1.FSTOCKLOCID 
  AND TC.FSTOCKSTATUSID=T1.FSTOCKSTATUSID 
  AND TC.FMATERIALID=TM.FMATERIALID AND TC.FAUXPROPID=T1.FAUXPROPID
  AND TC.FOWNERTYPEID=T1.FOWNERTYPEID AND TC.FOWNERID=TOW.FITEMID 
  AND TC.FKEEPERTYPEID=T1.FKEEPERTYPEID AND TC.FKEEPERID = TK.FITEMID 
  AND TC.FPROJECTNO = T1.FPROJECTNO AND TC.FMTONO = T1.FMTONO 
  AND TC.FBOMID = ISNULL(TBO.FID, 0) AND TC.FLOT = ISNULL(TLC.FLOTID, 0) 
  AND ((ISNULL(TC.FPRODUCEDATE, {6})= CASE WHEN TMS.FISEXPPARTOFLOT = '1' THEN ISNULL(TLI.FPRODUCEDATE, {6}) ELSE ISNULL(T1.FPRODUCEDATE, {6}) END )
  AND ISNULL(TC.FEXPIRYDATE, {6}) = CASE WHEN TMS.FISEXPPARTOFLOT = '1' THEN ISNULL(TLI.FEXPIRYDATE, {6}) ELSE ISNULL(T1.FEXPIRYDATE, {6}) END ) 
  WHERE TC.FID = @Id AND T1.FSTOCKORGID = @OrgId ; ",
                                strBackUpTableName, sExport, sExportTM, 
                                CommonService.GetMultiItemJoinSql(ctx, "T1",
                                                    "V_ITEMCLASS_KEEPER", "TK", "FKEEPERTYPEID", "FKEEPERID",
                                                    "FSTOCKORGID", "INNER", false), CommonService.GetMultiItemJoinSql(ctx, "T1",
                                                    "V_ITEMCLASS_OWNER", "TOW", "FOWNERTYPEID", "FOWNERID",
                                                    "FSTOCKORGID", "INNER", false), sExportTMS, nullStr);
                        List<SqlParam> pars = new List<SqlParam>();
                        pars.Add(strIDpar);
                        pars.Add(new SqlParam("@OrgId", KDDbType.Int64, orgId));
                        DBUtils.Execute(ctx, sSql, pars);
                        // The FINVID index serves GetBackUpSerial, which joins this table to
                        // serial traces on FINVID.
                        Guid guIdx = Guid.NewGuid();
                        string sIdxName = guIdx.ToString("N").Substring(0, 22);
                        sSql = string.Format(@" CREATE INDEX IDX_I{0} ON {1} ({2}) ",
                            sIdxName, strBackUpTableName, "FINVID");
                        DBUtils.CreateSessionTemplateTableIndex(ctx, sSql);
                        // The row count goes into the cardinality hints of the later statements
                        // that read this table.
                        long tmpDataCount = DBUtils.ExecuteScalar(ctx,
                            string.Format("SELECT COUNT(1) FROM {0}", strBackUpTableName), 0L);
                        //盘点设置各设置的值 [是否盘点数量取账存默认值]
                        bool bDefault = GetCheckQtyDefault(ctx, fid);
                        //更新作业表
                        DateTime nowTime = ServiceFactory.GetTimeService(ctx).GetSystemDateTime(ctx);
                        // Only the date part is kept, because entries are matched on FPLANDATE
                        // equal to today; entries planned for another day are not touched by the
                        // merges below.
                        nowTime = nowTime.Date;
                        string sysDateSql1 = "";
                        string sysDateSql2 = "";
                        string sysDateSql3 = "";
                        string sysDateSql4 = "";
                        if (ctx.DatabaseType == DatabaseType.Oracle)
                        {
                            sysDateSql1 = ":SDate";
                            sysDateSql2 = ":Id";
                            sysDateSql4 = "NVL";
                        }
                        else
                        {
                            sysDateSql1 = "@SDate";
                            sysDateSql2 = "@Id";
                            sysDateSql3 = ";";
                            sysDateSql4 = "ISNULL";
                        }

                        SqlParam datepar = new SqlParam("@SDate", KDDbType.DateTime, nowTime);
                        SqlParam datepar1 = new SqlParam(sysDateSql1, KDDbType.DateTime, nowTime);
                        SqlParam strIDpar1 = new SqlParam(sysDateSql2, KDDbType.Int64, fid);
                        List<SqlObject> sqlArray = new List<SqlObject>();
                        //更新表体字段账存
                        sSql = string.Format(@"merge into T_STK_STKCOUNTINPUTENTRY IT 
USING (SELECT /*+ cardinality(T1 {0})*/ T1.FBASEQTY,T1.FSECQTY,T2.FENTRYID FROM {1} T1 INNER JOIN T_STK_STKCOUNTINPUTENTRY T2 
ON T2.FENTRYID = T1.FENTRYID WHERE T2.FPLANDATE = {2} ) IT2
ON (IT.FENTRYID = IT2.FENTRYID)
WHEN MATCHED THEN UPDATE SET 
IT.FBASEACCTQTY = IT2.FBASEQTY,IT.FSECACCTQTY = IT2.FSECQTY {3} ", tmpDataCount,
                            strBackUpTableName, sysDateSql1,
                                bDefault
                                    ? ",IT.FBASECOUNTQTY = CASE WHEN IT2.FBASEQTY > 0 THEN IT2.FBASEQTY ELSE 0 END,IT.FSECCOUNTQTY = CASE WHEN IT2.FSECQTY > 0 THEN IT2.FSECQTY ELSE 0 END "
                                    : "");
                        // Copies the captured quantities into the entries' book quantities. When
                        // bDefault is true the count quantities are set as well, with negatives
                        // replaced by 0, so a book quantity of -2 gives a count of 0.
                        sqlArray.Add(new SqlObject(sSql, datepar));
                        List<SqlParam> pars1 = new List<SqlParam>();

                        pars1.Add(strIDpar1);
                        pars1.Add(datepar1);
                        IUnitConvertService unitService = ServiceHelper.GetService<IUnitConvertService>();
                        //更新作业表的基本单位数量
                        UnitConvertParam param = new UnitConvertParam(true);
                        /* 定义基础关联核心参数 */
                        param.TablePrimaryKey = "FENTRYID";            //被换算表主键FENTRYID
                        param.MaterialFieldName = "FMATERIALID";    //被换算表物料字段名FMATERIALID
                        param.SrcUnitFieldName = "FBASEUNITID";    //被换算表当前计量单位字段名FUNITID
                        param.DstUntiFieldName = "FUNITID";    //被换算表目的计量单位字段名
                        param.IsMasterId = false;
                        /* 定义进阶关联核心参数 */
                        param.TableName = "T_STK_STKCOUNTINPUTENTRY"; //被换算表表名 
                        param.TableNameAlias = "TR";    //被换算表表名别名
                                                        //获得账存数量、账存副单位数量换算账存数量的换算SQL语句
                        string getJoinSql = unitService.GetUnitConvertSql(param);
                        // The conversion SQL yields a numerator and denominator per entry. The
                        // appended WHERE limits it to this bill and today's plan date, and
                        // TransUtil.Translate adapts it to the database type. For example, 100
                        // base units at 1/12 give a FACCTQTY of 8.333…, which the next merge
                        // rounds.
                        getJoinSql += string.Format("  WHERE TR.FID = {0} AND TR.FPLANDATE = {1}", sysDateSql2, sysDateSql1);
                        string getJoinSql1 = TransUtil.Translate(getJoinSql, (int)ctx.DatabaseType);

                        sSql = string.Format(@"/*dialect*/ 
merge into T_STK_STKCOUNTINPUTENTRY IT 
USING ({0}) IT2
ON (IT.FENTRYID = IT2.FENTRYID)
WHEN MATCHED THEN UPDATE SET 
IT.FACCTQTY = IT.FBASEACCTQTY * IT2.FCONVERTNUMERATOR / IT2.FCONVERTDENOMINATOR  {1}"
                        , getJoinSql1, sysDateSql3);
                        sqlArray.Add(new SqlObject(sSql, pars1));
                        // GetRoundSqlString produces ISNULL-based SQL; replacing ISNULL with the
                        // per-database function name lets the same text run on Oracle.
                        string isNull = SqlMetaUtil.GetRoundSqlString("T1.FACCTQTY", "TMU", "TMU.FROUNDTYPE");
                        sSql = string.Format(@"/*dialect*/ 
merge into T_STK_STKCOUNTINPUTENTRY IT 
USING (SELECT {0} AS FACCTQTY ,T1.FENTRYID
 FROM T_STK_STKCOUNTINPUTENTRY T1 INNER JOIN T_BD_UNIT TMU 
   ON T1.FUNITID = TMU.FUNITID 
WHERE T1.FID = {1} AND T1.FPLANDATE = {2} ) IT2 
ON (IT.FENTRYID = IT2.FENTRYID)
WHEN MATCHED THEN UPDATE SET 
IT.FACCTQTY = IT2.FACCTQTY {3}", isNull.Replace("ISNULL", sysDateSql4), sysDateSql2, sysDateSql1, sysDateSql3);
                        sqlArray.Add(new SqlObject(sSql, pars1));


                        List<SqlParam> pars2 = new List<SqlParam>();
                        pars2.Add(strIDpar);
                        pars2.Add(datepar);
                        //账存数量设置默认值
                        if (bDefault)
                        {
                            // With bDefault, the count quantity in the entry's unit follows the
                            // same rule, using FACCTQTY after it was converted and rounded.
                            sSql = @"UPDATE T_STK_STKCOUNTINPUTENTRY  
SET FCOUNTQTY = CASE WHEN FACCTQTY > 0 THEN FACCTQTY ELSE 0 END WHERE FID = @Id AND T_STK_STKCOUNTINPUTENTRY.FPLANDATE = @SDate ;";
                            sqlArray.Add(new SqlObject(sSql, pars2));
                        }

                        //更新辅助单位数量
                        param = new UnitConvertParam(true);
                        /* 定义基础关联核心参数 */
                        param.TablePrimaryKey = "FENTRYID";            //被换算表主键FENTRYID
                        // Same conversion and rounding for the secondary book quantity into the
                        // extra auxiliary unit, followed by the same default rule for its count
                        // quantity.
                        param.MaterialFieldName = "FMATERIALID";    //被换算表物料字段名FMATERIALID
                        param.SrcUnitFieldName = "FSECUNITID";    //被换算表当前计量单位字段名FUNITID
                        param.DstUntiFieldName = "FEXTAUXUNITID";    //被换算表目的计量单位字段名
                        param.IsMasterId = false;
                        /* 定义进阶关联核心参数 */
                        param.TableName = "T_STK_STKCOUNTINPUTENTRY"; //被换算表表名 
                        param.TableNameAlias = "TR";    //被换算表表名别名
                                                        //获得账存数量、账存副单位数量换算账存数量的换算SQL语句
                        getJoinSql = unitService.GetUnitConvertSql(param);
                        getJoinSql += string.Format("  WHERE TR.FID = {0} AND TR.FPLANDATE = {1}", sysDateSql2, sysDateSql1);
                        getJoinSql1 = TransUtil.Translate(getJoinSql, (int)ctx.DatabaseType);

                        sSql = string.Format(@"/*dialect*/ 
merge into T_STK_STKCOUNTINPUTENTRY IT 
USING ({0}) IT2
ON (IT.FENTRYID = IT2.FENTRYID)
WHEN MATCHED THEN UPDATE SET 
IT.FEXTSECACCTQTY = IT.FSECACCTQTY * IT2.FCONVERTNUMERATOR / IT2.FCONVERTDENOMINATOR {1}", getJoinSql1, sysDateSql3);
                        sqlArray.Add(new SqlObject(sSql, pars1));
                        //更新辅助单位数量
                        isNull = SqlMetaUtil.GetRoundSqlString("T1.FEXTSECACCTQTY", "TMU", "TMU.FROUNDTYPE");
                        sSql = string.Format(@"/*dialect*/ 
merge into T_STK_STKCOUNTINPUTENTRY IT 
USING (SELECT {0} AS FEXTSECACCTQTY ,T1.FENTRYID
 FROM T_STK_STKCOUNTINPUTENTRY T1 INNER JOIN T_BD_UNIT TMU 
   ON T1.FEXTAUXUNITID = TMU.FUNITID 
WHERE T1.FID = {1} AND T1.FPLANDATE = {2} ) IT2 
ON (IT.FENTRYID = IT2.FENTRYID)
WHEN MATCHED THEN UPDATE SET 
IT.FEXTSECACCTQTY = IT2.FEXTSECACCTQTY {3}", isNull.Replace("ISNULL", sysDateSql4), sysDateSql2, sysDateSql1, sysDateSql3);
                        sqlArray.Add(new SqlObject(sSql, pars1));
                        //账存辅助数量设置默认值
                        if (bDefault)
                        {
                            sSql = @"UPDATE T_STK_STKCOUNTINPUTENTRY  
SET FEXTAUXUNITQTY = CASE WHEN FEXTSECACCTQTY > 0 THEN FEXTSECACCTQTY ELSE 0 END WHERE FID = @Id AND T_STK_STKCOUNTINPUTENTRY.FPLANDATE = @SDate;";
                            sqlArray.Add(new SqlObject(sSql, pars2));
                        }

                        //更新盘盈盘亏
                        sSql = string.Format(@"/*dialect*/ 
merge into T_STK_STKCOUNTINPUTENTRY IT 
USING (SELECT CASE WHEN T1.FBASECOUNTQTY > T1.FBASEACCTQTY THEN T1.FBASECOUNTQTY - T1.FBASEACCTQTY ELSE 0 END AS FBASEGAINQTY,
CASE WHEN T1.FBASECOUNTQTY > T1.FBASEACCTQTY THEN T1.FCOUNTQTY - T1.FACCTQTY ELSE 0 END AS FGAINQTY,
CASE WHEN T1.FSECCOUNTQTY > T1.FSECACCTQTY THEN T1.FSECCOUNTQTY - T1.FSECACCTQTY ELSE 0 END AS FSECGAINQTY,
CASE WHEN T1.FEXTAUXUNITQTY > T1.FEXTSECACCTQTY THEN T1.FEXTAUXUNITQTY - T1.FEXTSECACCTQTY ELSE 0 END AS FEXTSECGAINQTY,
CASE WHEN T1.FBASECOUNTQTY < T1.FBASEACCTQTY THEN T1.FBASEACCTQTY - T1.FBASECOUNTQTY ELSE 0 END AS FBASELOSSQTY,
CASE WHEN T1.FBASECOUNTQTY < T1.FBASEACCTQTY THEN T1.FACCTQTY - T1.FCOUNTQTY ELSE 0 END AS FLOSSQTY,
CASE WHEN T1.FSECCOUNTQTY < T1.FSECACCTQTY THEN T1.FSECACCTQTY - T1.FSECCOUNTQTY ELSE 0 END AS FSECLOSSQTY,
CASE WHEN T1.FEXTAUXUNITQTY < T1.FEXTSECACCTQTY THEN T1.FEXTSECACCTQTY - T1.FEXTAUXUNITQTY ELSE 0 END AS FEXTSECLOSSQTY,
CASE WHEN T1.FBASEACCTQTY = 0 AND T1.FBASECOUNTQTY <> 0 THEN 9999.0 
WHEN T1.FBASEACCTQTY = T1.FBASECOUNTQTY THEN 0.0
WHEN T1.FBASECOUNTQTY > T1.FBASEACCTQTY AND T1.FBASEACCTQTY <> 0 THEN ROUND(ABS((T1.FBASECOUNTQTY - T1.FBASEACCTQTY)/T1.FBASEACCTQTY)*100.0,2)
WHEN T1.FBASEACCTQTY > T1.FBASECOUNTQTY AND T1.FBASEACCTQTY <> 0 THEN ROUND(ABS((T1.FBASEACCTQTY - T1.FBASECOUNTQTY)/T1.FBASEACCTQTY)*(-100.0),2) END
 AS FCOUNTERROR,
CASE WHEN T1.FSECACCTQTY = 0 AND T1.FSECCOUNTQTY <> 0 THEN 9999.0 
WHEN T1.FSECACCTQTY = T1.FSECCOUNTQTY THEN 0.0
WHEN T1.FSECCOUNTQTY > T1.FSECACCTQTY AND T1.FSECACCTQTY <> 0 THEN ROUND(ABS((T1.FSECCOUNTQTY - T1.FSECACCTQTY)/T1.FSECACCTQTY)*100.0,2)
WHEN T1.FSECACCTQTY > T1.FSECCOUNTQTY AND T1.FSECACCTQTY <> 0 THEN ROUND(ABS((T1.FSECACCTQTY - T1.FSECCOUNTQTY)/T1.FSECACCTQTY)*(-100.0),2) END
 AS FSECCOUNTERROR, T1.FENTRYID
 FROM T_STK_STKCOUNTINPUTENTRY T1 WHERE T1.FID={0} AND T1.FPLANDATE = {1}) IT2
ON (IT.FENTRYID = IT2.FENTRYID)
WHEN MATCHED THEN UPDATE SET 
IT.FBASEGAINQTY = IT2.FBASEGAINQTY, IT.FGAINQTY = IT2.FGAINQTY, IT.FSECGAINQTY = IT2.FSECGAINQTY,    
IT.FBASELOSSQTY = IT2.FBASELOSSQTY, IT.FLOSSQTY = IT2.FLOSSQTY, IT.FSECLOSSQTY = IT2.FSECLOSSQTY,    
IT.FCOUNTERROR = IT2.FCOUNTERROR, IT.FEXTSECGAINQTY = IT2.FEXTSECGAINQTY, IT.FEXTSECLOSSQTY = IT2.FEXTSECLOSSQTY,IT.FSECCOUNTERROR = IT2.FSECCOUNTERROR
{2}
", sysDateSql2, sysDateSql1, sysDateSql3);
                        // Gain and loss are the positive difference between count and book. The
                        // unit gain and loss follow the base comparison, while the secondary ones
                        // use their own. Error percent is 9999 when book is 0 and count is not, 0
                        // when they are equal, and otherwise the signed difference over book times
                        // 100, rounded to 2 places: book 50 with count 55 gives 10.00, with count
                        // 45 gives -10.00.
                        sqlArray.Add(new SqlObject(sSql, pars1));
                        //处理序列号相关
                        sqlArray.AddRange(GetBackUpSerialQty(ctx, unitService, strIDpar1, datepar1, sysDateSql3, sysDateSql4));
                        // The serial quantity merges from GetBackUpSerialQty were appended just
                        // before this, after the gain/loss merge whose base values they convert.
                        // Both backup dates use the database clock and cover every entry of the
                        // bill, not only today's.
                        sqlArray.Add(new SqlObject(" UPDATE T_STK_STKCOUNTINPUTENTRY SET FGETBACKUPDATE = GETDATE() where FID = @Id;", strIDpar));
                        sqlArray.Add(new SqlObject(" UPDATE T_STK_STKCOUNTINPUT SET FBACKUPDATE = GETDATE() where FID = @Id;", strIDpar));
                        // All statements run in one batch, in the listed order, inside the
                        // transaction.
                        DBUtils.ExecuteBatch(ctx, sqlArray);
                        // Serial numbers are processed after the batch. The date literal is written
                        // in one fixed pattern, which to_date's mask matches.
                        GetBackUpSerial(ctx, strBackUpTableName, tmpDataCount, unitService, strIDpar, ctx.DatabaseType == DatabaseType.Oracle ? string.Format("to_date('{0}','yyyy-mm-dd hh24:mi:ss')", nowTime.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)) : string.Format("'{0}'", nowTime.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)));
                        // Completed only after the serial rows were rebuilt, so an exception in
                        // any step leaves the scope incomplete together with the quantity updates.
                        scope.Complete();
                    }

                    result = true;
                }
                catch (KDException ex)
                {
                    // result becomes true only after the scope completed. KDException is rethrown,
                    // other exceptions pass through uncaught, and the temp table is dropped either
                    // way.
                    result = false;
                    throw ex;
                }
                finally
                {
                    DBUtils.DropSessionTemplateTable(ctx, strBackUpTableName);
                }

                return result;
            }
        }

        /// <summary>
        /// 获取盘点序列号并判断盘盈状态
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="unitService">单位换算接口</param>
        /// <param name="billIdpara">盘点作业id</param>
        /// <param name="sDatePara">账存产生日期</param>
        /// <param name="strSema">更新会话临时表语句后,用于拼接盘点作业表全表更新前的分号</param>
        /// <returns></returns>
        private List<SqlObject> GetBackUpSerialQty(Context ctx, IUnitConvertService unitService, SqlParam billIdpara, SqlParam sDatePara, string strSema, string nullStr)
        {
            // Builds, without running them, three merges into the entries' extension table: serial
            // gain and loss converted from the base unit to the serial unit, then each rounded by
            // that unit's rounding type. nullStr carries the ISNULL or NVL name and strSema the
            // terminator. Parameter names are taken from the SqlParams, so the text matches their
            // prefixes.
            List<SqlObject> sqlArray = new List<SqlObject>();
            string sSql = string.Empty;
            List<SqlParam> pars = new List<SqlParam>();
            pars.Add(billIdpara);
            pars.Add(sDatePara);

            UnitConvertParam param = new UnitConvertParam(true);
            /* 定义基础关联核心参数 */
            param.TablePrimaryKey = "FENTRYID";            //被换算表主键FENTRYID
            param.MaterialFieldName = "FMATERIALID";    //被换算表物料字段名FMATERIALID
            param.SrcUnitFieldName = "FBASEUNITID";    //被换算表当前计量单位字段名FUNITID
            param.DstUntiFieldName = "FSNUNITID";    //被换算表目的计量单位字段名
            param.IsMasterId = false;
            /* 定义进阶关联核心参数 */
            param.TableName = "T_STK_STKCOUNTINPUTENTRY"; //被换算表表名 
            param.TableNameAlias = "TR";    //被换算表表名别名

            string getJoinSql = unitService.GetUnitConvertSql(param);
            getJoinSql += string.Format("  WHERE TR.FID = {0} AND TR.FPLANDATE = {1}", billIdpara.Name, sDatePara.Name);
            string getJoinSql1 = TransUtil.Translate(getJoinSql, (int)ctx.DatabaseType);

            // For example, a base gain of 24 at a 1/12 rate gives 2 serial units of gain.
            sSql = string.Format(@"/*dialect*/ 
merge into T_STK_STKCOUNTINPUTENTRY_T IT 
USING (SELECT T1.FBASEGAINQTY * T2.FCONVERTNUMERATOR / T2.FCONVERTDENOMINATOR AS FSNGAINQTY, 
              T1.FBASELOSSQTY * T2.FCONVERTNUMERATOR / T2.FCONVERTDENOMINATOR AS FSNLOSSQTY,T1.FENTRYID
         FROM T_STK_STKCOUNTINPUTENTRY T1 INNER JOIN ({0}) T2 ON T1.FENTRYID = T2.FENTRYID ) IT2
ON (IT.FENTRYID = IT2.FENTRYID)
WHEN MATCHED THEN UPDATE SET 
IT.FSNGAINQTY = IT2.FSNGAINQTY,IT.FSNLOSSQTY = IT2.FSNLOSSQTY {1}", getJoinSql1, strSema);
            sqlArray.Add(new SqlObject(sSql, pars));

            //更新盘盈序列号数量
            string isNull = SqlMetaUtil.GetRoundSqlString("TT.FSNGAINQTY", "TMU", "TMU.FROUNDTYPE");
            sSql = string.Format(@"/*dialect*/ 
merge into T_STK_STKCOUNTINPUTENTRY_T IT 
USING (SELECT {0} AS FSNGAINQTY ,T1.FENTRYID
 FROM T_STK_STKCOUNTINPUTENTRY T1 INNER JOIN T_STK_STKCOUNTINPUTENTRY_T TT ON T1.FENTRYID = TT.FENTRYID
INNER JOIN T_BD_UNIT TMU ON T1.FSNUNITID = TMU.FUNITID 
WHERE T1.FID = {1} AND T1.FPLANDATE = {2} ) IT2 
ON (IT.FENTRYID = IT2.FENTRYID)
WHEN MATCHED THEN UPDATE SET 
IT.FSNGAINQTY = IT2.FSNGAINQTY {3}", isNull.Replace("ISNULL", nullStr), billIdpara.Name, sDatePara.Name, strSema);
            sqlArray.Add(new SqlObject(sSql, pars));

            //更新盘亏序列号数量
            isNull = isNull.Replace("TT.FSNGAINQTY", "TT.FSNLOSSQTY");
            // The loss rounding reuses the gain expression with the column name swapped.
            sSql = string.Format(@"/*dialect*/ 
merge into T_STK_STKCOUNTINPUTENTRY_T IT 
USING (SELECT {0} AS FSNLOSSQTY ,T1.FENTRYID
 FROM T_STK_STKCOUNTINPUTENTRY T1 INNER JOIN T_STK_STKCOUNTINPUTENTRY_T TT ON T1.FENTRYID = TT.FENTRYID
INNER JOIN T_BD_UNIT TMU ON T1.FSNUNITID = TMU.FUNITID 
WHERE T1.FID = {1} AND T1.FPLANDATE = {2} ) IT2 
ON (IT.FENTRYID = IT2.FENTRYID)
WHEN MATCHED THEN UPDATE SET 
IT.FSNLOSSQTY = IT2.FSNLOSSQTY {3}", isNull.Replace("ISNULL", nullStr), billIdpara.Name, sDatePara.Name, strSema);
            sqlArray.Add(new SqlObject(sSql, pars));
            return sqlArray;
        }

        /// <summary>
        /// 获取序列号备份数
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="tmptbName">会话临时表名</param>
        /// <param name="tmpDataCount">会话临时表数据量</param>
        /// <param name="unitService">单位换算服务</param>
        /// <param name="billIdpara">盘点作业id</param>
        /// <param name="strsysDate">账存产生日期</param>
        private void GetBackUpSerial(Context ctx, string tmptbName, long tmpDataCount, IUnitConvertService unitService, SqlParam billIdpara, string strsysDate)
        {
            // Removes the existing serial rows of every entry in the temp table before they are
            // rebuilt.
            string sSql = string.Format(@"DELETE T_STK_STKCOUNTINPUTSERIAL WHERE EXISTS (SELECT /*+ cardinality(T1 {0})*/ 1 FROM {1} T1 
WHERE T_STK_STKCOUNTINPUTSERIAL.FENTRYID = T1.FENTRYID )"
            , tmpDataCount, tmptbName);
            //首先将库存序列号表中已存在的数据全部清除
            DBUtils.Execute(ctx, sSql);
            //检索出序列号
            sSql = string.Format(@"SELECT /*+ cardinality(T0 {0})*/ ISNULL(T0.FINVID,' ') AS FINVID ,ISNULL(T0.FENTRYID,0) AS FENTRYID,TS.FNUMBER AS FSERIALNO,TS.FSERIALID 
FROM {1} T0
RIGHT JOIN T_BD_SERIALBILLTRACE T2 ON T0.FINVID = T2.FINVID
INNER JOIN (SELECT MAX(FBILLTRACEID) AS FBILLTRACEID,FSERIALID FROM T_BD_SERIALBILLTRACE GROUP BY FSERIALID) TMAX                   
           ON T2.FBILLTRACEID = TMAX.FBILLTRACEID 
INNER JOIN T_BD_SERIALMASTER TS ON T2.FSERIALID = TS.FSERIALID
WHERE T2.FSTATE = '1' AND T2.FINVID <> ' ' ", tmpDataCount, tmptbName);
            // For each serial, the latest trace row (highest FBILLTRACEID) decides its state. Only
            // serials in state 1 with an inventory id are read, and they are linked to entries
            // through the inventory id in the temp table.
            DataTable dt = DBUtils.ExecuteDataSet(ctx, sSql).Tables[0];

            if (dt.Rows.Count > 0)
            {
                //插入序列号表
                DataRow[] arrData = dt.Select("", " FENTRYID,FSERIALNO ");
                // The table's name and columns match T_STK_STKCOUNTINPUTSERIAL so BulkInserts can
                // write it; the flag columns hold strings.
                DataTable invSerialTable = new DataTable("T_STK_STKCOUNTINPUTSERIAL");
                invSerialTable.Columns.Add(new DataColumn
                {
                    AllowDBNull = false,
                    ColumnName = "FENTRYID",
                    DataType = typeof(long),
                    DefaultValue = 0
                });

                invSerialTable.Columns.Add(new DataColumn
                {
                    AllowDBNull = false,
                    ColumnName = "FDETAILID",
                    DataType = typeof(long),
                    DefaultValue = 0
                });

                invSerialTable.Columns.Add(new DataColumn
                {
                    AllowDBNull = false,
                    ColumnName = "FSEQ",
                    DataType = typeof(int),
                    DefaultValue = 0
                });

                invSerialTable.Columns.Add(new DataColumn
                {
                    AllowDBNull = false,
                    ColumnName = "FSERIALNO",
                    DataType = typeof(string),
                    DefaultValue = ""
                });

                invSerialTable.Columns.Add(new DataColumn
                {
                    AllowDBNull = false,
                    ColumnName = "FSTATUS",
                    DataType = typeof(string),
                    DefaultValue = 0
                });

                invSerialTable.Columns.Add(new DataColumn
                {
                    AllowDBNull = false,
                    ColumnName = "FISGAIN",
                    DataType = typeof(string),
                    DefaultValue = 0
                });

                invSerialTable.Columns.Add(new DataColumn
                {
                    AllowDBNull = false,
                    ColumnName = "FISLOSS",
                    DataType = typeof(string),
                    DefaultValue = 0
                });

                invSerialTable.Columns.Add(new DataColumn
                {
                    AllowDBNull = false,
                    ColumnName = "FISACCOUNT",
                    DataType = typeof(string),
                    DefaultValue = 0
                });

                invSerialTable.Columns.Add(new DataColumn
                {
                    AllowDBNull = false,
                    ColumnName = "FSERIALID",
                    DataType = typeof(long),
                    DefaultValue = 0
                });

                IDBService dbService = Kingdee.BOS.App.ServiceHelper.GetService<IDBService>();
                List<long> tmpEntryIds = new List<long>();
                // One detail id is reserved per row, and i walks these ids in sorted order.
                tmpEntryIds = dbService.GetSequenceInt64(ctx, "T_STK_STKCOUNTINPUTSERIAL", dt.Rows.Count).ToList();
                int i = 0;
                int iseq = 1;
                long lEntryId = 0;
                // Rows were sorted by entry, then serial number, so FSEQ restarts for each entry:
                // entry 5 with serials A and B followed by entry 7 gives 1, 2, 1.
                foreach (DataRow dr in arrData)
                {
                    long currEntryID = Convert.ToInt64(dr["FENTRYID"]);
                    if (currEntryID != lEntryId)
                    {
                        iseq = 1;
                        lEntryId = currEntryID;
                    }

                    DataRow drNew = invSerialTable.NewRow();
                    drNew.BeginEdit();
                    drNew["FENTRYID"] = currEntryID;
                    drNew["FDETAILID"] = tmpEntryIds[i];
                    drNew["FSEQ"] = iseq;
                    drNew["FSERIALNO"] = dr["FSERIALNO"];
                    drNew["FSERIALID"] = dr["FSERIALID"];
                    // Each inserted serial is written with status 1, gain 0, loss 0 and account 1.
                    drNew["FSTATUS"] = "1";
                    drNew["FISGAIN"] = "0";
                    drNew["FISLOSS"] = "0";
                    drNew["FISACCOUNT"] = "1";
                    drNew.EndEdit();
                    invSerialTable.Rows.Add(drNew);

                    i++;
                    iseq++;
                }

                DBUtils.BulkInserts(ctx, "", "", invSerialTable);
            }

            List<SqlObject> sqlArray = new List<SqlObject>();
            // Counts the serial rows flagged as gain for each entry of the temp table. MERGE only
            // updates matched entries, so an entry with no such rows keeps its previous value.
            sSql = string.Format(@"MERGE INTO T_STK_STKCOUNTINPUTENTRY_T IT 
USING (SELECT ISNULL(COUNT(1),0) AS FCNT,FENTRYID FROM T_STK_STKCOUNTINPUTSERIAL 
        WHERE FISGAIN = '1' AND FENTRYID IN (SELECT /*+ cardinality(TP {0})*/ TP.FENTRYID FROM {1} TP) GROUP BY FENTRYID) IT2
ON (IT.FENTRYID = IT2.FENTRYID)
WHEN MATCHED THEN UPDATE SET
IT.FGAINSNCOUNT = IT2.FCNT", tmpDataCount, tmptbName);
            List<SqlParam> pars = new List<SqlParam>();
            sqlArray.Add(new SqlObject(sSql, pars));

            // Same count for rows flagged as loss.
            sSql = string.Format(@"MERGE INTO T_STK_STKCOUNTINPUTENTRY_T IT 
USING (SELECT ISNULL(COUNT(1),0) AS FCNT,FENTRYID FROM T_STK_STKCOUNTINPUTSERIAL 
        WHERE FISLOSS = '1' AND FENTRYID IN (SELECT /*+ cardinality(TP {0})*/ TP.FENTRYID FROM {1} TP) GROUP BY FENTRYID) IT2
ON (IT.FENTRYID = IT2.FENTRYID)
WHEN MATCHED THEN UPDATE SET
IT.FLOSSSNCOUNT = IT2.FCNT", tmpDataCount, tmptbName);
            sqlArray.Add(new SqlObject(sSql, pars));
            //更新盘盈盘亏序列号转化 

            UnitConvertSqlItem sqlItem = unitService.GetUnitConvertSqlItem("TR", "FSNUNITID", "FBASEUNITID", "FMATERIALID");
            // The conversion item supplies a rate expression and a join from the serial unit to
            // the base unit for alias TR. The base gain serial count becomes the gain serial count
            // times that rate, for entries of this bill planned on the given date. strsysDate is a
            // literal, to_date on Oracle, in an Oracle-style SET (column) = (subquery).
            sSql = string.Format(@"UPDATE T_STK_STKCOUNTINPUTENTRY_T  
SET (FBASEGAINSNCOUNT) = (SELECT T2.FBASEGAINSNCOUNT FROM (SELECT TT.FGAINSNCOUNT * ({0}) AS FBASEGAINSNCOUNT,TR.FENTRYID
 FROM T_STK_STKCOUNTINPUTENTRY TR INNER JOIN T_STK_STKCOUNTINPUTENTRY_T TT ON TR.FENTRYID = TT.FENTRYID
INNER JOIN T_BD_MATERIALSTOCK TMS 
   ON TR.FMATERIALID = TMS.FMATERIALID INNER JOIN T_BD_UNIT TMU 
   ON TMS.FSNUNIT = TMU.FUNITID 
 {1} WHERE TR.FID=@Id AND TR.FPLANDATE = {2}) T2
 WHERE T_STK_STKCOUNTINPUTENTRY_T.FENTRYID = T2.FENTRYID 
 AND T_STK_STKCOUNTINPUTENTRY_T.FID = @Id );", sqlItem.Rate, sqlItem.JoinString, strsysDate
);
            sqlArray.Add(new SqlObject(sSql, billIdpara));

            // The following update sets FBASEGAINSNCOUNT to the gain serial count rounded by the
            // rounding type of the material's serial unit.
            string isNull = SqlMetaUtil.GetRoundSqlString("TT.FGAINSNCOUNT", "TMU", "TMU.FROUNDTYPE");
            sSql = string.Format(@"UPDATE T_STK_STKCOUNTINPUTENTRY_T  
SET (FBASEGAINSNCOUNT) = (SELECT T2.FBASEGAINSNCOUNT FROM (SELECT {0} AS FBASEGAINSNCOUNT ,T1.FENTRYID
 FROM T_STK_STKCOUNTINPUTENTRY T1 INNER JOIN T_STK_STKCOUNTINPUTENTRY_T TT ON T1.FENTRYID = TT.FENTRYID
INNER JOIN T_BD_MATERIALSTOCK TMS 
   ON T1.FMATERIALID = TMS.FMATERIALID INNER JOIN T_BD_UNIT TMU 
   ON TMS.FSNUNIT = TMU.FUNITID 
WHERE T1.FID = @Id AND T1.FPLANDATE = {1}) T2 
 WHERE T_STK_STKCOUNTINPUTENTRY_T.FENTRYID = T2.FENTRYID 
 AND T_STK_STKCOUNTINPUTENTRY_T.FID=@Id );", isNull, strsysDate);
            sqlArray.Add(new SqlObject(sSql, billIdpara));

            // Loss counterparts of the two gain statements above, with the rounding expression
            // switched to FLOSSSNCOUNT.
            sSql = string.Format(@"UPDATE T_STK_STKCOUNTINPUTENTRY_T  
SET (FBASELOSSSNCOUNT) = (SELECT T2.FBASELOSSSNCOUNT FROM (SELECT TT.FLOSSSNCOUNT * ({0}) AS FBASELOSSSNCOUNT,TR.FENTRYID
 FROM T_STK_STKCOUNTINPUTENTRY TR INNER JOIN T_STK_STKCOUNTINPUTENTRY_T TT ON TR.FENTRYID = TT.FENTRYID
INNER JOIN T_BD_MATERIALSTOCK TMS 
   ON TR.FMATERIALID = TMS.FMATERIALID INNER JOIN T_BD_UNIT TMU 
   ON TMS.FSNUNIT = TMU.FUNITID 
 {1} WHERE TR.FID=@Id AND TR.FPLANDATE = {2}) T2
 WHERE T_STK_STKCOUNTINPUTENTRY_T.FENTRYID = T2.FENTRYID 
 AND T_STK_STKCOUNTINPUTENTRY_T.FID = @Id );", sqlItem.Rate, sqlItem.JoinString, strsysDate);
            sqlArray.Add(new SqlObject(sSql, billIdpara));
            isNull = isNull.Replace("TT.FGAINSNCOUNT", "TT.FLOSSSNCOUNT");
            sSql = string.Format(@"UPDATE T_STK_STKCOUNTINPUTENTRY_T  
SET (FBASELOSSSNCOUNT) = (SELECT T2.FBASELOSSSNCOUNT FROM (SELECT {0} AS FBASELOSSSNCOUNT ,T1.FENTRYID
 FROM T_STK_STKCOUNTINPUTENTRY T1 INNER JOIN T_STK_STKCOUNTINPUTENTRY_T TT ON T1.FENTRYID = TT.FENTRYID
INNER JOIN T_BD_MATERIALSTOCK TMS 
   ON T1.FMATERIALID = TMS.FMATERIALID INNER JOIN T_BD_UNIT TMU 
   ON TMS.FSNUNIT = TMU.FUNITID 
WHERE T1.FID = @Id AND T1.FPLANDATE = {1}) T2 
 WHERE T_STK_STKCOUNTINPUTENTRY_T.FENTRYID = T2.FENTRYID 
 AND T_STK_STKCOUNTINPUTENTRY_T.FID=@Id );", isNull, strsysDate);
            sqlArray.Add(new SqlObject(sSql, billIdpara));
            // The two count merges and the four base updates run as one batch after the bulk
            // insert.
            DBUtils.ExecuteBatch(ctx, sqlArray);
        }


        /// <summary>
        /// 基本单位数量换算
        /// </summary>
        /// <param name="unitPara">换算参数</param>
        /// <returns></returns>
        private UnitConvert GetDestUnitConvertRate(GetUnitConvertRateArgs unitPara, Context ctx)
        {
            // Resolves the conversion service through the BD contracts factory and returns its
            // rate for the given arguments.
            var unitService = IxbeNo.BD.Contracts.ServiceFactory.GetService<IUnitConvertService>(ctx);
            return unitService.GetUnitConvertRate(ctx, unitPara);
        }

        /// <summary>
        /// 获取ABC分组
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="filterPara">查询条件</param>
        /// <param name="sTmpTable">临时表名</param>
        /// <returns></returns>
        public List<string> GetMaterialABCGroup(Context ctx, FilterParameter filterPara, string sTmpTable)
        {
            // GroupRule 0 to 4 selects the data source that fills the caller's temp table. Any
            // other value leaves group null, and the FillValue call below fails.
            object rule = filterPara.CustomFilter["GroupRule"];
            string sRule = System.Convert.ToString(rule);
            AbsGroupDataSource group = null;
            if (sRule == "0")
            {
                group = new NewInPriceGroupDataSource();
            }
            else if (sRule == "1")
            {
                group = new NewOutPriceGroupDataSource();
            }
            else if (sRule == "2")
            {
                group = new PeriodAvgBalGroupDataSource();
            }
            else if (sRule == "3")
            {
                group = new PeriodBalanceGroupDataSource();
            }
            else if (sRule == "4")
            {
                group = new InvAmountGroupDataSource();
            }
            // Only the filling runs inside the session scope; the temp table itself is owned and
            // dropped by the caller.
            using (new SessionScope())
            {
                group.FillValue(ctx, filterPara, sTmpTable);
            }
            List<string> result = new List<string>();
            // Returns each group number once, ignoring rows without a material, that is with
            // FMATERIALID 0 or less.
            string sqlABCGroup = string.Format(@" SELECT DISTINCT FGROUPNO FROM {0} WHERE FMATERIALID>0 ", sTmpTable);
            using (IDataReader dataReader = DBUtils.ExecuteReader(ctx, sqlABCGroup))
            {
                while (dataReader.Read())
                {
                    result.Add(dataReader["FGROUPNO"].ToString());
                }
            }

            return result;
        }

        /// <summary>
        /// 获取ABC分组
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="filterPara">查询条件</param>
        /// <param name="sTmpTable">临时表名</param>
        /// <returns></returns>
        public void GetMaterialABCGroup(Context ctx, IRptParams filterPara, string sTmpTable)
        {
            // Same rule mapping as the other overload, with the rule read from the report
            // parameters. The data source writes the report rows to sTmpTable, and nothing is
            // returned.
            object rule = filterPara.FilterParameter.CustomFilter["GroupRule"];
            string sRule = System.Convert.ToString(rule);
            AbsGroupDataSource group = null;
            if (sRule == "0")
            {
                group = new NewInPriceGroupDataSource();
            }
            else if (sRule == "1")
            {
                group = new NewOutPriceGroupDataSource();
            }
            else if (sRule == "2")
            {
                group = new PeriodAvgBalGroupDataSource();
            }
            else if (sRule == "3")
            {
                group = new PeriodBalanceGroupDataSource();
            }
            else if (sRule == "4")
            {
                group = new InvAmountGroupDataSource();
            }
            using (new SessionScope())
            {
                group.GetABCGroupDataForReport(ctx, filterPara, sTmpTable);
            }
        }


        /// <summary>
        /// 启用或停用盘点计划自动生成计划
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="planIds"></param>
        /// <param name="start"></param>
        public void StartStopCycleCountAutoPlan(Context ctx, long[] planIds, bool start = true)
        {
            // Null or empty input changes nothing.
            if (planIds == null || planIds.Length < 1)
            {
                return;
            }

            using (KDTransactionScope scope = new KDTransactionScope(TransactionScopeOption.Required))
            {
                string strCond = string.Format("FID in ({0})", string.Join(",", planIds));
                // Starting sets FOperator to the current user and FIsAutoPlan to 1 for every
                // listed plan; stopping sets both to 0.
                string strSql = string.Format(@"UPDATE T_STK_CYCLECOUNTPLAN SET FOperator = {0}, FIsAutoPlan = '{1}' WHERE {2} ", (start ? ctx.UserId : 0), (start ? "1" : "0"), strCond);
                List<SqlObject> sqlObjectArray = new List<SqlObject>();
                List<SqlParam> paramStr = new List<SqlParam>();
                sqlObjectArray.Add(new SqlObject(strSql, paramStr));
                // Reads the status of one fixed schedule. A null status and a missing row both
                // give 1.
                strSql = @"SELECT ISNULL(FSTATUS,'1') FROM T_BAS_SCHEDULEINFO WHERE FSCHEDULEID = @FSCHEDULEID ;";
                paramStr.Add(new SqlParam("@FSCHEDULEID", System.Data.DbType.AnsiString, "9CEBF03D-E02F-41B0-9284-35E987961657"));
                string str = DBUtils.ExecuteScalar<string>(ctx, strSql, "1", paramStr.ToArray());
                // Only starting, while the status is 1, adds the update that sets the schedule to
                // 0; stopping leaves the schedule as it is.
                if (start && string.Equals(str, "1"))
                {
                    strSql = @"UPDATE T_BAS_SCHEDULEINFO SET FSTATUS = '0' WHERE  FSCHEDULEID = @FSCHEDULEID ;";
                    sqlObjectArray.Add(new SqlObject(strSql, paramStr));
                }
                // The plan and schedule updates run in one batch and commit together when the
                // scope completes.
                DBUtils.ExecuteBatch(ctx, sqlObjectArray);
                scope.Complete();
            }
        }
    }
}
