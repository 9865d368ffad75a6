/*
 * Scheduled job that runs each TimelyGetCost plan whose next execution time has come. Under a
 * process-wide lock it loads the plan rows, groups them by fid, and for each due plan calls
 * RunByTimelyGetCost and logs the outcome. A plan that throws is logged and the remaining plans
 * still run; the first such exception is rethrown after the loop, while a failure outside the loop
 * is logged and rethrown at once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using IxbeNo.FIN.App.Core;
using System.Runtime.ExceptionServices;

namespace IxbeNo.FIN.AR.App.Core.TimelyGetCost
{
    [Description("自动定时获取成本后台执行程序")]
    public class TimelyGetCostBackGroundService : IScheduleService
    {
        /// <summary>
        /// Static, so overlapping runs in the same process wait for each other instead of
        /// processing plans concurrently.
        /// </summary>
        private static readonly object locker = new object();
        /// <summary>
        /// 后台定时执行
        /// </summary>
        public void Run(Context ctx, Schedule schedule)
        {
            lock (locker)
            {
                string methodName = "TimelyGetCostBackGroundService";
                // Holds the first per-plan exception so it can be rethrown after every plan has
                // had its turn.
                Exception planError = null;
                try
                {
                    TimelyGetCostService timelyGetCostservice = new TimelyGetCostService();
                    DynamicObjectCollection dyn = timelyGetCostservice.GetTimelyGetCostData(ctx,"");
                    // Each group holds the rows sharing one fid value, and its first row supplies
                    // the fid and next execution time used below.
                    var sl = dyn.GroupBy(k => k["fid"], v => v).ToList();
                    foreach (var s in sl)
                    {
                        List<DynamicObject> listDyn = s.ToList();
                        try
                        {
                        //配置的下次执行时间已到，执行下面的方法。
                        if(checkIsExecute(ctx,listDyn)){
                            string message = ResManager.LoadKDString("开始执行，执行的自动定时获取成本方案FID为{0}，执行完成时间{1}", "003184000022067",SubSystemType.FIN);
                            Logger.Info("FIN.TIME_ARGETCOST", methodName + string.Format(message, listDyn[0]["fid"].ToString(), CommonFunction.GetSystemTime(ctx)));
                            //执行自动定时获取成本的功能
                            IOperationResult operationResult = timelyGetCostservice.RunByTimelyGetCost(ctx, listDyn, true);
                            //执行成功
                            if (operationResult.IsSuccess)
                            {
                                message = ResManager.LoadKDString("执行成功，执行的自动定时获取成本方案FID为{0}，执行完成时间{1}", "003184000022068",SubSystemType.FIN);
                                Logger.Info("FIN.TIME_ARGETCOST", methodName + string.Format(message, listDyn[0]["fid"].ToString(), CommonFunction.GetSystemTime(ctx)));
                            }
                            //失败
                            else
                            {
                                // A result that is not successful is only logged; it does not set
                                // planError and the job does not fail for it.
                                message = ResManager.LoadKDString("执行自动定时获取成本出现了错误，执行结束", "003184000022069",SubSystemType.FIN);
                                Logger.Info("FIN.TIME_ARGETCOST", methodName + message);
                            }
                        }
                        }
                        catch (Exception planE)
                        {
                            string message = ResManager.LoadKDString("执行出现错误，执行时间：{0}，错误信息：{1}", "003184000021593",SubSystemType.FIN);
                            Logger.Info("FIN.TIME_ARGETCOST", methodName + string.Format(message, CommonFunction.GetSystemTime(ctx), planE.Message));
                            // Later failures are logged but not kept, so only the first is
                            // rethrown.
                            if (planError == null)
                            {
                                planError = planE;
                            }
                        }
                    }

                }
                catch (Exception ex)
                {

                    string message = ResManager.LoadKDString("执行出现错误，执行时间：{0}，错误信息：{1}", "003184000021593",SubSystemType.FIN);
                    Logger.Info("FIN.TIME_ARGETCOST", methodName + string.Format(message, CommonFunction.GetSystemTime(ctx), ex.Message));
                    // The exception is rethrown after logging so the scheduler still sees the failure.
                    throw;
                }
                if (planError != null)
                {
                    // ExceptionDispatchInfo rethrows the stored exception with its original stack
                    // trace.
                    ExceptionDispatchInfo.Capture(planError).Throw();
                }
            }

        }

        /// <summary>
        /// Returns true when the list is null or empty; otherwise true only if the first row's
        /// fexecutenexttime is at or before the current system time.
        /// </summary>
        public bool checkIsExecute(Context ctx, List<DynamicObject> sl)
        {
            Boolean falg = true;
            if (sl != null && sl.Count > 0)
            {
                if (Convert.ToDateTime(sl[0]["fexecutenexttime"]) <= CommonFunction.GetSystemTime(ctx))
                {
                    falg = true;
                }
                else
                {
                    falg = false;
                }
            }

            return falg;
        }
    }
}
