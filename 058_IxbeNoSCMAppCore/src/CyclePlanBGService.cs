/*
 * Scheduled job that finds the cycle count plans due today and creates the count table for each
 * one. A static lock makes overlapping runs in the same process take turns. For every matching
 * plan the shared context is given that plan's organization, locale and user before
 * GenerateCycleCountTable is called, so each row overwrites the previous row's settings and the
 * context keeps the last plan's values afterwards.
 */
namespace IxbeNo.SCM.App.Core
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Linq;
    using Kingdee.BOS;
    using Kingdee.BOS.App;
    using Kingdee.BOS.App.Data;
    using Kingdee.BOS.Contracts;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Util;

    /// <summary>
    ///  循环盘点--采购
    /// </summary>
    [Description("循环盘点 - 采购服务")]
    public class CyclePlanBGService : IScheduleService
    {
        /// <summary>
        /// Static, so the lock is shared by every instance of the service in the process.
        /// </summary>
        private static readonly object ExecuteObject = new object();

        /// <summary>
        /// 调度服务
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="Schedule"></param>
        public void Run(Context ctx, Kingdee.BOS.Core.Schedule Schedule)
        {
            // The date is read before the lock is taken, so a run that waits on the lock still
            // uses the date from when it started.
            DateTime dt = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
            lock (ExecuteObject)
            {
                //获取满足循环盘点计划的数据
                #region 获取满足循环盘点人数据

                string sql = @"
                                    SELECT T.FID,T.FOPERATOR,T.FAUTOPLANLOCALEID,TG.FORGID,
                                    TG.FACCTORGTYPE,TG.FORGFUNCTIONS,ISNULL(TGL.FNAME,' ') AS FORGNAME
                                    FROM T_STK_CYCLECOUNTPLAN T 
                                    INNER JOIN T_ORG_ORGANIZATIONS TG ON T.FSTOCKORGID = TG.FORGID
                                    LEFT JOIN T_ORG_ORGANIZATIONS_L TGL ON TG.FORGID = TGL.FORGID
                                    AND T.FAUTOPLANLOCALEID = TGL.FLOCALEID
                                    WHERE T.FOPERATOR>0 --操作人
                                    AND T.FDOCUMENTSTATUS='C' --已审核
                                    AND T.FCLOSESTATUS=0
                                    AND T.FNextCycleDate = @CurDate --今天执行的
                                    AND T.FLapseDate>T.FNextCycleDate   --失效日期必须大于执行日期                                    
                                ";
                List<SqlParam> paras = new List<SqlParam>();
                // dt.Date strips the time, so plans are matched against today's date at midnight.
                paras.Add(new SqlParam("@CurDate", KDDbType.DateTime, dt.Date));
                DataSet dsPeopleUser = DBUtils.ExecuteDataSet(ctx, sql, paras);
                DataTable dtPeopleUser = dsPeopleUser.Tables[0];

                StockCycleCountService cycleService = new StockCycleCountService();
                // With no due plans the job returns without calling the count service.
                if (dtPeopleUser == null || dtPeopleUser.Rows.Count < 1)
                {
                    return;
                }

                //循环处理
                foreach (DataRow drPeopleUser in dtPeopleUser.Rows)
                {
                    List<long> functions = new List<long>();
                    // A comma list such as "101,102" becomes [101, 102]; a null or blank value
                    // gives an empty list, and any entry that is not a number makes long.Parse
                    // throw.
                    if (!(drPeopleUser["FORGFUNCTIONS"] is DBNull) && !string.IsNullOrWhiteSpace(drPeopleUser["FORGFUNCTIONS"].ToString()))
                    {
                        string[] list = drPeopleUser["FORGFUNCTIONS"].ToString().Split(new char[] { ',' });
                        functions = list.Select<string, long>(p => long.Parse(p)).ToList();
                    }

                    // The organization is replaced for each plan so the count table is created for
                    // that plan's stock organization.
                    ctx.CurrentOrganizationInfo = new OrganizationInfo()
                    {
                        ID = Convert.ToInt64(drPeopleUser["FORGID"]),
                        AcctOrgType = drPeopleUser["FACCTORGTYPE"].ToString(),
                        FunctionIds = functions,
                        Name = drPeopleUser["FORGNAME"].ToString(),
                    };
                    // The locale comes from the plan's FAUTOPLANLOCALEID, the same locale used
                    // above to pick the organization name.
                    ctx.UserLocale = new System.Globalization.CultureInfo(Convert.ToInt32(drPeopleUser["FAUTOPLANLOCALEID"]));
                    ctx.UserId = Convert.ToInt64(drPeopleUser["FOPERATOR"]);
                    // One plan id is passed per call, so each plan is processed separately under
                    // its own context settings.
                    long[] billIDArray = new long[] { Convert.ToInt64(drPeopleUser["FID"]) };
                    cycleService.GenerateCycleCountTable(ctx, billIDArray);

                }
                #endregion
            }
           
        }
    }
}
