/*
 * Runs as a scheduled job that refreshes sales logistics traces from the courier query service. It
 * first checks the account parameters and the date-control switch. While the plan table has no
 * rows dated today, it deletes older rows and reloads distinct carrier and waybill pairs within
 * the date window, all under a lock. It then reads up to 100 pending rows and queries the service
 * once per row, pausing one second between calls. It collects every trace line, marks the rows it
 * read as done, and hands the traces to SaleService.UpdateLogisticsDeTails.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.SCM.SAL;
using IxbeNo.BD.Contracts.ECC;
using IxbeNo.SCM.App.Core.Util;

namespace IxbeNo.SCM.App.Core
{
    public class UpdateSalLogisticsInfo : IScheduleService
    {
        private Context context;

        public void Run(Context ctx, Schedule schedule)
        {
            context = ctx;
            string customer = Convert.ToString(ServiceFactory.GetService<ISystemParameterService>(ctx).GetParamter(ctx, 0, 0, "BD_KD100Parameter", "Customer"));
            string comkey = Convert.ToString(ServiceFactory.GetService<ISystemParameterService>(ctx).GetParamter(ctx, 0, 0, "BD_KD100Parameter", "Comkey"));
            // Both account values are required. Otherwise the job logs and ends without touching
            // any data.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(customer) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(comkey))
            {
                Logger.Info("SAL", string.Format(ResManager.LoadKDString("快递100帐号设置有误，请检查系统参数", "004001000039060", SubSystemType.SCM), new object[0]));
                return;
            }
            var dateControl = Convert.ToBoolean(ServiceFactory.GetService<ISystemParameterService>(ctx).GetParamter(ctx, -1, -1, "BD_KD100Parameter", "UpdateSalLogisticsInfoByDateControl"));
            // The job does nothing unless the date-control parameter is true. A missing value
            // converts to false.
            if (!dateControl) return;
            var controlDays = Convert.ToInt32(ServiceFactory.GetService<ISystemParameterService>(ctx).GetParamter(ctx, -1, -1, "BD_KD100Parameter", "ControlDays"));
            DateTime sysDate = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
            // The window is capped at 30 days. Example: a setting of 45 becomes 30, so bills dated
            // from 30 days before the system date are taken. A setting of 0 or less takes bills
            // dated from the system date itself.
            if (controlDays > 30) controlDays = 30;
            //判断是否添加过滤时间，controlDays>0 则从单据日期为起始时间进行更新，否则从当前系统日期更新
            var bWhere = string.Format(" AND A.FDATE >= {0}", controlDays > 0 ? DateTimeFormatUtils.ToKSQlFormat(sysDate.AddDays(-controlDays)) : DateTimeFormatUtils.ToKSQlFormat(sysDate));
            DynamicObjectCollection dys = null;
            // The day boundaries use the local clock, while the date window above uses the
            // service's system date.
            DateTime now = DateTime.Now;
            DateTime dayBegin = now.Date;
            // dayEnd is the last tick of today, so the count covers today's rows from midnight to
            // midnight.
            DateTime dayEnd = now.Date.AddDays(1).AddTicks(-1);
            // SyncObject is an instance field, so this lock only serializes runs that share this
            // instance.
            lock (SyncObject)
            {
                SqlParam dayBeginParam = new SqlParam("@DayBegin", KDDbType.DateTime, dayBegin);
                SqlParam dayEndParam = new SqlParam("@DayEnd", KDDbType.DateTime, dayEnd);
                int rowsCount = DBUtils.ExecuteScalar(ctx, string.Format("SELECT COUNT(*) RowsCount FROM {0} WHERE FDATETIME >= @DayBegin AND FDATETIME <= @DayEnd", LogisticsTableName), 0, dayBeginParam, dayEndParam);
                // The plan table is rebuilt only while no row is dated today, so normally it is
                // rebuilt once per day.
                if (rowsCount <= 0)
                {
                    // The delete runs before the insert in one batch. New rows are stamped with
                    // GETDATE, which is later than @Now, so they survive.
                    string delSql = string.Format("DELETE FROM {0} WHERE FDATETIME < @Now", LogisticsTableName);
                    // GROUP BY collapses repeated carrier, waybill and phone rows into one pending
                    // row with status '0'. A null phone becomes an empty string. Bills with trace
                    // status '3' are left out.
                    string batchSql = string.Format(@"INSERT INTO {0}(FID, FCODE, FCARRYBILLNO, FLOGCOMID, FPHONENUMBER, FSTATUS, FDATETIME)
SELECT NEWID() FID, B.FCODE, A.FCARRYBILLNO, A.FLOGCOMID, ISNULL(A.FPHONENUMBER, ''), '0' STATUS, GETDATE()
FROM V_SAL_LOGISTICSINFO A
INNER JOIN T_BD_KD100LOGISTICSCOM B ON B.FID = A.FLOGCOMID
WHERE A.FTRACESTATUS != '3' {1}
GROUP BY B.FCODE, A.FCARRYBILLNO, A.FLOGCOMID, A.FPHONENUMBER;
", LogisticsTableName, bWhere);
                    List<SqlObject> sqlList = new List<SqlObject>();
                    sqlList.Add(new SqlObject(delSql, new SqlParam("@Now", KDDbType.DateTime, now)));
                    sqlList.Add(new SqlObject(batchSql, new List<SqlParam>()));
                    DBUtils.ExecuteBatch(ctx, sqlList);
                }
            }
            //读取100条未查询的信息
            string sql = string.Format("SELECT TOP {0} FID, FCODE, FCARRYBILLNO, FLOGCOMID, FPHONENUMBER FROM {1} WHERE FSTATUS = '0'",
                CountPerExecute, LogisticsTableName);
            List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
            IKuaiDi100Service kDService = IxbeNo.BD.Contracts.ServiceFactory.GetService<IKuaiDi100Service>(ctx);
            dys = DBUtils.ExecuteDynamicObject(ctx, sql);
            if (dys.Count > 0)
            {
                //记录读取到的记录FID，用于更改查询状态
                List<string> ids = new List<string>();
                foreach (DynamicObject dy in dys)
                {
                    // Every row read is recorded so that it gets marked done later, whether or not
                    // a trace was found.
                    ids.Add(((object)dy["FID"]).ToString());
                    //物流公司简码
                    string logComNo = Convert.ToString(dy["FCODE"]);
                    //物流公司内码
                    string logComId = Convert.ToString(dy["FLOGCOMID"]);
                    string carryBillNo = Convert.ToString(dy["FCARRYBILLNO"]);
                    string phoneNo = Convert.ToString(dy["FPHONENUMBER"]);

                    // One remote call per row, using the company code, waybill number, account
                    // values and phone number.
                    string info = kDService.QueryLogisticsTraceInfo(ctx, UpdateSalLogisticsInfo.Url, logComNo, carryBillNo, customer, comkey, phoneNo);
                    //拒绝访问的错误判定
                    if (info.Contains("Access denied"))
                    {
                        Logger.Info("SAL", string.Format(ResManager.LoadKDString("不能访问外部订单100接口", "004001000039061", SubSystemType.SCM), new object[0]));
                        return;
                    }
                    else
                    {
                        KuaiDi100Result result = KDObjectConverter.DeserializeObject<KuaiDi100Result>(info);
                        if (result.Result == true)
                        {
                            if (result.Data != null)
                            {
                                // Trace lines with a repeated FTime are collapsed before
                                // numbering.
                                result.Data = LinqUtil.DistinctBy(result.Data, p => p.FTime).ToList();
                                //遍历每条物流轨迹
                                for (var i = 0; i < result.Data.Count(); i++)
                                {
                                    Dictionary<string, string> dic = new Dictionary<string, string>();
                                    // The key LogComNo carries the company's internal id, not its
                                    // code.
                                    dic.Add("LogComNo", logComId);
                                    dic.Add("CarryBillNo", carryBillNo);
                                    dic.Add("FTime", Convert.ToString(result.Data[i].FTime));
                                    dic.Add("Context", Convert.ToString(result.Data[i].Context));
                                    dic.Add("State", Convert.ToString(result.State));
                                    // Seq is the line's position after deduplication, starting at
                                    // 0.
                                    dic.Add("Seq", i.ToString());//顺序
                                    list.Add(dic);
                                }
                            }
                            else
                            {
                                Logger.Info("SAL", string.Format(ResManager.LoadKDString("查询不到运单号【{0}】的物流信息", "004001000039062", SubSystemType.SCM), carryBillNo));
                            }
                        }
                        else
                        {
                            Logger.Info("SAL", string.Format(ResManager.LoadKDString("查询不到运单号【{0}】的物流信息", "004001000039062", SubSystemType.SCM), carryBillNo));
                        }
                    }
                    // The one-second pause per row means a full batch of 100 rows takes at least
                    // 100 seconds.
                    System.Threading.Thread.Sleep(1000);
                }
                // Marks all rows read in this run with status '1', so they are not read again
                // until the next daily rebuild. The cardinality hint uses the id count.
                string updateSql = string.Format(@"
UPDATE {0}
SET FSTATUS = '1'
WHERE EXISTS (SELECT {1} 1 FROM TABLE(fn_StrSplit(@IdList, ',', 2)) TMP WHERE TMP.FID = {0}.FID)
", LogisticsTableName, SCMCommonUtil.GetCardinalityString(ctx, "TMP", ids.Count));
                DBUtils.Execute(ctx, updateSql, new List<SqlParam>() { new SqlParam("@IdList", KDDbType.udt_varchartable, ids.ToArray()) });
                //更新快递信息到物料计划
                SaleService sale = new SaleService();
                // Passes the traces from every row in this batch at once. The list may be empty
                // when no trace was found.
                sale.UpdateLogisticsDeTails(ctx, list);
            }
        }

        /// <summary>
        /// The batch size for the pending-row query.
        /// </summary>
        private static readonly int CountPerExecute = 100;
        /// <summary>
        /// Created per instance, so separate instances do not block each other.
        /// </summary>
        private object SyncObject = new object();
        private static string Url = @"http://poll.kuaidi100.com/poll/query.do";
        private static string LogisticsTableName = "T_SAL_LOGISTICINFOPLAN";
    }
}
