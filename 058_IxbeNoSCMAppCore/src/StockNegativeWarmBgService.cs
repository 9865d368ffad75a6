/*
 * Scheduled job that rebuilds the negative-stock warning views. It reads warning schemes and
 * gathers stock org ids from each scheme's quick-filter JSON; if any scheme sets FIsAllOrg, it
 * uses every org whose functions contain '103' instead. It then records a run in
 * T_STK_NEGATIVEWARN with status '1', works out a date range, and invokes CreateMoveReportView by
 * reflection, once for DateOrderType '1' and once for '2'. Afterwards the run row is set to status
 * '2' and warning rows older than three days are purged. The run's GUID links the status row to
 * the report parameters.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Log;
using IxbeNo.Core.SCM.STK;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.SCM.Contracts;
using System.Data;
using Newtonsoft.Json.Linq;
using Kingdee.BOS.App.Data;
using System.Reflection;
using ServiceFactory = IxbeNo.SCM.Contracts.ServiceFactory; // the one of the three ServiceFactory classes this file calls

namespace IxbeNo.SCM.App.Core
{
    public class StockNegativeWarmBgService : IScheduleService
    {
        public void Run(Context ctx, Schedule schedule)
        {
            InvokeStockNegativeReportData(ctx, schedule);
        }

        /// <summary>
        /// 生成负库存预警表Web API服务
        /// </summary>
        /// <param name="schedule"></param>
        private void InvokeStockNegativeReportData(Context ctx, Schedule schedule)
        {
            var l_tableWarnScheme = GetWarnScheme(ctx);
            if (l_tableWarnScheme == null || l_tableWarnScheme.Rows.Count <= 0)
            {
                return;
            }
            bool l_isAll = false;
            var l_lstOrgIds = new List<long>();
            foreach (DataRow dr1 in l_tableWarnScheme.Rows)
            {
                string l_strWarnResult = Convert.ToString(dr1["FQUICKFILTERRESULT"]);

                JObject l_jo = JObject.Parse(l_strWarnResult);

                if (l_jo == null) continue;

                // The match is case-sensitive on the trimmed text 'True'. The first scheme that
                // has it ends the loop, and the ids gathered so far are then replaced by
                // GetOrgIds.
                if (l_jo["FIsAllOrg"].ToString().Trim().Equals("True"))
                {
                    l_isAll = true;
                    break;
                }

                // FStockOrgId is a comma-separated list: "100,101,,100" adds 100 and 101, because
                // blank pieces are skipped and Contains drops repeats across all schemes.
                string l_strStockOrgId = l_jo["FStockOrgId"].ToString();
                foreach (var l_strOrgId in l_strStockOrgId.Split(','))
                {
                    if (string.IsNullOrWhiteSpace(l_strOrgId)) continue;

                    Int64 l_OrgId = Convert.ToInt64(l_strOrgId);
                    if (!l_lstOrgIds.Contains(l_OrgId))
                        l_lstOrgIds.Add(l_OrgId);
                }
            }
            if (l_isAll)
            {
                l_lstOrgIds = GetOrgIds(ctx);
            }
            // This return happens before any run row is inserted, so when no org is found there is
            // no status row and no purge.
            if (l_lstOrgIds.Count <= 0)
            {
                return;
            }
            string strFID = Kingdee.BOS.Util.SequentialGuid.NewGuid().ToString();
            // Database-side clock expression: GETDATE() on SQL Server and SYSDATE otherwise. It is
            // formatted into the SQL text rather than passed as a parameter, and it is reused
            // later for FMODIFYDATE.
            string strDateFormat =   ctx.DatabaseType == DatabaseType.SqlServer ? "GETDATE()": "SYSDATE";
            string strInsertTable = string.Format("INSERT INTO T_STK_NEGATIVEWARN(FID,FSCHEDULEID,FEXECUTESTATUS,FCREATEDATE) VALUES(@FID,@ScheduleId,'1',{0})", strDateFormat);
            var l_insertParams = new List<SqlParam>();
            l_insertParams.Add(new SqlParam("@FID", DbType.String, strFID));
            l_insertParams.Add(new SqlParam("@ScheduleId", DbType.String, schedule.ScheduleId));

            int l_ret = DBUtils.Execute(ctx, strInsertTable, l_insertParams);
            // If no row was inserted there is no run record, so nothing further is done.
            if (l_ret <= 0) return;
            DateTime endTime;
            DateTime l_dicStartDate = this.GetOrgStartDate(ctx, l_lstOrgIds, out endTime);
            // GetOrgStartDate returns DateTime.MinValue only when the last close date it receives
            // is MinValue. Returning here leaves the run row at status '1' and skips the three-day
            // purge.
            if (l_dicStartDate == DateTime.MinValue)
            {
                return;
            }
            // The two passes differ only in DateOrderType; both share the run GUID, the org list
            // and the date range.
            List<string> l_lstOrderTypes = new List<string>() { "1", "2" };
            foreach (string l_item in l_lstOrderTypes)
            {
                NegativeRptCustomParam reportParam = new NegativeRptCustomParam()
                {
                    NegativeWarnId = strFID,
                    ScheduleId = schedule.ScheduleId,
                    FilterString = "",
                    StockOrgId = l_lstOrgIds,
                    StartDate = l_dicStartDate,
                    EndDate = endTime,
                    DateOrderType = l_item,
                    ShowForbidMaterial = "True",
                    SplitPageByOrg = "False",
                    SplitPageByOwner = "False"
                };
                // Each pass loads the builder type by its assembly-qualified name, creates it with
                // its parameterless constructor and calls CreateMoveReportView(ctx, reportParam).
                // A failure is logged and the next pass still runs.
                try
                {
                    //调用OP库存负库存预警表创建视图服务
                    Type viewBuilderType = TypesContainer.GetOrRegister("IxbeNo.SCM.App.Stock.Report.NegativeWebServiceViewBuilder,IxbeNo.SCM.App.Stock.Report");
                    var viewBuilder = Activator.CreateInstance(viewBuilderType);
                    MethodInfo l_method = viewBuilder.GetType().GetMethod("CreateMoveReportView");
                    l_method.Invoke(viewBuilder, new object[] { ctx, reportParam });
                }
                catch (Exception exx)
                {
                    string logMessage = exx.Message;

                    // MethodInfo.Invoke wraps exceptions thrown by the target in a
                    // TargetInvocationException, so the real cause is found in InnerException.
                    if (exx.InnerException != null)
                    {
                        logMessage += ";InnerException:" + exx.InnerException.Message;
                    }

                    logMessage = Kingdee.BOS.Resource.ResManager.LoadKDString("重建视图异常:", "004001000039047", Kingdee.BOS.Resource.SubSystemType.SCM) + logMessage;

                    Logger.Error("STK", logMessage, exx);
                }
            }
            // This runs after both passes whatever their outcome, so status '2' marks that the
            // attempt finished, not that it succeeded.
            UpdateExecuteAndDeleteTempData(ctx, strDateFormat, strFID);
        }
        /// <summary>
        /// 修改日志表的执行状态和删除3天前的日志信息
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dateFormat"></param>
        /// <param name="fid"></param>
        private void UpdateExecuteAndDeleteTempData(Context ctx, string dateFormat, string fid)
        {
            // The three statements go into one ExecuteBatch. The run row gets status '2' and a
            // modify time, then header and entry rows created more than three days before the
            // system time are deleted; for example, a run at day 10, 09:00 removes rows created
            // before day 7, 09:00. Both deletes share one parameter list.
            var l_SqlObjList = new List<SqlObject>();
            var l_warnSqlParams = new List<SqlParam>();
            ITimeService l_TimeService = Kingdee.BOS.App.ServiceHelper.GetService<Kingdee.BOS.Contracts.ITimeService>();
            //删除超过3天的数据
            l_warnSqlParams.Add(new SqlParam("@LastTime", DbType.DateTime, l_TimeService.GetSystemDateTime(ctx).AddDays(-3)));

            string l_Sql = string.Format(@" UPDATE T_STK_NEGATIVEWARN SET FMODIFYDATE={0},FEXECUTESTATUS='2' WHERE FID=@FID", dateFormat);
            var l_updateParams = new List<SqlParam>();
            l_updateParams.Add(new SqlParam("@FID", DbType.String, fid));
            l_SqlObjList.Add(new SqlObject(l_Sql, l_updateParams));
            l_Sql = string.Format("DELETE T_STK_NEGATIVEWARN WHERE FCREATEDATE < @LastTime");
            l_SqlObjList.Add(new SqlObject(l_Sql, l_warnSqlParams));
            l_Sql = string.Format("DELETE T_STK_NEGATIVEWARNENTRY WHERE FCREATEDATE < @LastTime");
            l_SqlObjList.Add(new SqlObject(l_Sql, l_warnSqlParams));
            DBUtils.ExecuteBatch(ctx, l_SqlObjList);
        }

        /// <summary>
        /// 获取库存组织的预警开始日期,有调用出
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        public DateTime GetOrgStartDate(Context ctx, List<Int64> stockOrgIds, out DateTime endTime)
        {
            //预警起始日期默认为本周或本月的第一天中较早者
            //但是当关账日期早于上述起始日期时，起始日为关账日期
            DateTime l_dtCurDate = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
            // endTime is the current system time. The start is the earliest of the current week's
            // Sunday, the first day of the month and the last close date.
            endTime = l_dtCurDate;
            DateTime dt_StartTime = DateTime.MinValue;
            // DayOfWeek formatted with "d" gives its number, 0 for Sunday through 6 for Saturday,
            // so this steps back to the latest Sunday. On a Friday the 20th it gives Sunday the
            // 15th, and the month start, the 1st, is then chosen as the earlier date.
            DateTime dtWeekStt = l_dtCurDate.AddDays(-Convert.ToInt32(l_dtCurDate.DayOfWeek.ToString("d")));
            // Formatting to yyyy-MM-dd and parsing back drops the time of day. The close date from
            // GetStockOrgAcctLastCloseDate is not truncated this way.
            dt_StartTime = Convert.ToDateTime(dtWeekStt.ToString("yyyy-MM-dd"));

            DateTime dtMonthStt = l_dtCurDate.AddDays(1 - l_dtCurDate.Day);
            dtMonthStt = Convert.ToDateTime(dtMonthStt.ToString("yyyy-MM-dd"));

            if (dtMonthStt < dt_StartTime)
                dt_StartTime = dtMonthStt;

            IStockWarnService l_warnService = ServiceFactory.GetStockWarnService(ctx);
            // The close date replaces the start only if it is earlier. A MinValue result passes
            // straight through and makes the caller stop.
            DateTime l_nextDate = l_warnService.GetStockOrgAcctLastCloseDate(ctx, stockOrgIds);
            if (l_nextDate < dt_StartTime)
                dt_StartTime = l_nextDate;

            return dt_StartTime;

        }

        #region 私有方法
        /// <summary>
        /// 获取参数方案表--负库存报警的数据
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private DataTable GetWarnScheme(Context ctx)
        {
            // The caller reads only FQUICKFILTERRESULT from these rows, which are filtered to
            // warning object 503 with compute point '2'.
            string strSql = @"SELECT FID,FBILLNO,FWARNOBJECTID,FCOMPUTEPOINT,FWARNFIELD,FSUMMODE,FFILTERSTRING,FQUICKFILTERRESULT FROM T_SCM_WARNSCHEME WHERE FWARNOBJECTID=503 AND FCOMPUTEPOINT='2'";

            return DBUtils.ExecuteDataSet(ctx, strSql).Tables[0];
        }
        /// <summary>
        /// 获取系统的所有库存组织
        /// </summary>
        /// <param name="ctx"></param>
        private List<long> GetOrgIds(Context ctx)
        {
            List<Int64> l_OrgIds = new List<Int64>();
            // Unlike the query in StockInvCheckBGService, this takes every org whose FORGFUNCTIONS
            // contains '103', with no profile condition.
            string strOrgSql = @"SELECT DISTINCT T1.FORGID FROM T_ORG_ORGANIZATIONS T1 
                            WHERE T1.FORGFUNCTIONS LIKE  '%103%'";
            using (IDataReader i_result = DBUtils.ExecuteReader(ctx, strOrgSql))
            {
                while (i_result.Read())
                {
                    l_OrgIds.Add(Convert.ToInt64(i_result[0]));
                }
                i_result.Close();
            }
            return l_OrgIds;
        }


        #endregion
    }
}
