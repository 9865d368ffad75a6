/*
 * Schedule job that runs the due timely match schemes one group at a time under a process-wide
 * lock. It loads every executable scheme, groups the rows by fid and runs a group through
 * TimelyMatchService.RunByTimelyMatch when its next execution time has passed. If one scheme
 * throws, the error is logged and the loop moves on to the next scheme. Once all schemes have been
 * tried, the first such exception is rethrown with its original stack; an error outside the loop
 * is logged and rethrown at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Log;
using IxbeNo.FIN.App.Core;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using System.Runtime.ExceptionServices;

namespace IxbeNo.FIN.AR.App.Core
{
    /// <summary>
    /// 定时核销排程服务类——该类为排程服务类
    /// </summary>
    [Description("定时核销后台执行程序（新）")]
    public class TimelyMatchBackGroundService : IScheduleService
    {
        /// <summary>
        /// 执行入口 
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="schedule">定时器实体</param>
        public void Run(Context ctx, Schedule schedule)
        {
            //一个线程
            lock (locker)
            {
                // Holds only the first scheme failure, so that later schemes still run.
                Exception schemeError = null;
                try
                {
                    TimelyMatchService service = new TimelyMatchService();

                    //获取配置的可执行的方案
                    DynamicObjectCollection sda = service.GetTimelyMatchs(ctx, "");

                    // Grouping by fid keeps all entry rows of one scheme together; the first row
                    // of each group supplies the header fields.
                    IEnumerable<IGrouping<object, DynamicObject>> group = sda.GroupBy(k => k["fid"], k => k).ToList();
                    foreach (IGrouping<object, DynamicObject> sl in group)
                    {
                        List<DynamicObject> sll = sl.ToList();
                        try
                        {
                        //如果时间匹配
                        if (checkIsExecute(ctx, sll))
                        {
                            Logger.Info("FIN.TIME_ARAP", string.Format("TimelyMatchBackGroundService开始执行，执行的定时核销方案FID为{0}，执行完成时间{1}", sll[0]["fid"].ToString(), CommonFunction.GetSystemTime(ctx)));

                            // Passing true makes the service treat this as an automatic run.
                            IOperationResult res = service.RunByTimelyMatch(ctx, sll, true);
                            if (res.IsSuccess)
                            {
                                Logger.Info("FIN.TIME_ARAP", string.Format("TimelyMatchBackGroundService执行成功，执行的定时核销方案FID为{0}，执行完成时间{1}", sll[0]["fid"].ToString(), CommonFunction.GetSystemTime(ctx)));

                            }
                            else
                            {
                                //自动核销执行失败 记录日志
                                Logger.Info("FIN.TIME_ARAP", "RunByTimelyMatch执行定时核销出现了错误，执行结束");
                            }
                        }
                        }
                        catch (Exception schemeE)
                        {
                            Logger.Info("FIN.TIME_ARAP", string.Format("TimelyMatchBackGroundService执行出现错误，执行时间：{0}，错误信息：{1}", CommonFunction.GetSystemTime(ctx), schemeE.Message));
                            // Later failures are only logged; just the first one is rethrown.
                            if (schemeError == null)
                            {
                                schemeError = schemeE;
                            }
                        }
                    }
                }
                catch (Exception innerE)
                {
                    Logger.Info("FIN.TIME_ARAP", string.Format("TimelyMatchBackGroundService执行出现错误，执行时间：{0}，错误信息：{1}", CommonFunction.GetSystemTime(ctx), innerE.Message));
                    throw;
                }
                if (schemeError != null)
                {
                    // Rethrows the captured exception with its original stack trace, after every
                    // scheme has been tried.
                    ExceptionDispatchInfo.Capture(schemeError).Throw();
                }
            }
        }


        /// <summary>
        /// 检查是否满足执行的时间
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="sl"></param>
        public bool checkIsExecute(Context ctx, List<DynamicObject> sl)
        {
            // A null or empty list counts as due, because result starts as true.
            bool result = true;

            if (sl != null && sl.Count > 0)
            {
                // Uses the first row's next execution time; a time equal to the current system
                // time also counts as due.
                if (Convert.ToDateTime(sl[0]["fexecutenexttime"]) <= CommonFunction.GetSystemTime(ctx))
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// The lock is static, so runs of this job in the same process never overlap, whichever
        /// instance starts them.
        /// </summary>
        private static readonly object locker = new object();
    }
}
