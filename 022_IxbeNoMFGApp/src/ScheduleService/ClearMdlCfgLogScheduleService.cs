/*
 * Scheduled job that deletes progress message rows older than a cutoff, together with their detail
 * rows. The cutoff is the system time moved back by one execution interval of the schedule. For
 * day, week, month and year units it is then truncated to midnight, and for any other unit it
 * becomes midnight of the previous day. Detail rows are deleted first because their delete finds
 * matching messages by FID and date; deleting the messages first would leave those details behind.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace IxbeNo.MFG.App.ScheduleService
{
    public class ClearMdlCfgLogScheduleService : IScheduleService
    {
        /// <summary>
        /// 运行
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="schedule"></param>
        public void Run(Context ctx, Schedule schedule)
        {
            // The time is read with schedule.Context rather than ctx, and both statements also run
            // against schedule.Context.
            DateTime currentDate = AppServiceContext.TimeService.GetSystemDateTime(schedule.Context);
            String cfgLogSql = "DELETE FROM T_MFG_PROGRESSMSG WHERE FDATETIME<@currentDate " ;
            String dtlLogSql = "DELETE FROM T_MFG_PROGRESSDETAIL WHERE EXISTS(SELECT 1 FROM T_MFG_PROGRESSMSG T2 WHERE FDATETIME<@currentDate AND T_MFG_PROGRESSDETAIL.FID = T2.FID)";

            //进度执行天数
            int unit = -schedule.ExecuteInterval;
            // unit is the negated interval, so each Add call moves backwards. Example: the Day
            // unit with interval 3 at 14:30 on the 10th gives midnight on the 7th. The Minute unit
            // keeps the time of day.
            switch (schedule.ExecuteIntervalUnit)
            {
                case ExecuteIntervalUnit.Minute:
                    {
                        currentDate = currentDate.AddMinutes(unit);
                        break;
                    }
                case ExecuteIntervalUnit.Day:
                    {
                        var temp = currentDate.AddDays(unit);
                        currentDate = temp.Date;
                        break;
                    }
                case ExecuteIntervalUnit.Week:
                    {
                        var temp = currentDate.AddDays(unit*7);
                        currentDate = temp.Date;
                        break;
                    }
                case ExecuteIntervalUnit.Month:
                    {
                        var temp = currentDate.AddMonths(unit);
                        currentDate = temp.Date;
                        break;
                    }
                case ExecuteIntervalUnit.Year:
                    {
                        var temp = currentDate.AddYears(unit);
                        currentDate = temp.Date;
                        break;
                    }
                default:
                    {
                        // Units not handled above ignore the interval and go back one day, to
                        // midnight.
                        currentDate = currentDate.AddDays(-1).Date;
                        break;
                    }
            }

            //执行
            var param = new List<Kingdee.BOS.SqlParam>()
            {
                new Kingdee.BOS.SqlParam("@currentDate",Kingdee.BOS.KDDbType.DateTime, currentDate)
            };
            // One parameter list serves both statements, and the comparison is strictly less than,
            // so rows stamped exactly at the cutoff are kept.
            AppServiceContext.DBService.Execute(schedule.Context, dtlLogSql,param);
            AppServiceContext.DBService.Execute(schedule.Context, cfgLogSql,param);
        }
    }
}
