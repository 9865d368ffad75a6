/*
 * Starts inventory age analysis tasks and works out the query end dates they use. DoInvAgeAnalize
 * reads a task row, builds and loads its scheme, applies the task's time rule and then queues the
 * analysis on a background worker, so the call returns before the analysis ends.
 * GetSchemeQueryDate and GetTimeRuleDate turn a rule code into a date: "11" means a stored
 * specified date, "1" to "10" are dates counted from today's system date, and anything else gives
 * DateTime.MinValue. GetSchemeTaskQueryDate reads the time of the last analysis for a scheme.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using IxbeNo.SCM.App.Core.InvAge;
using IxbeNo.SCM.Contracts;
using System;
using System.Data;

namespace IxbeNo.SCM.App.Core
{
    public class InvAgeService : IInvAgeService
    {

        public void DoInvAgeAnalize(Context ctx, Int64 taskId)
        {
            string sql = string.Format(@"SELECT FSCHEMEID,FBEGINTIMERULE,FSPECIFYDATE FROM T_STK_INVAGETASK WHERE FID = @TaskId");
            SqlParam paramTask = new SqlParam("@TaskId", KDDbType.Int64, taskId);
            Int64 schemeId = 0;
            DateTime fspecifyDate = DateTime.MinValue;
            string timeRule = "";
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql, paramTask))
            {
                // Only the first row is read; when no task matches, schemeId stays 0 and the
                // method returns without doing anything.
                if (reader.Read())
                {
                    schemeId = Convert.ToInt64(reader[0]);
                    timeRule = Convert.ToString(reader[1]);
                    if (!(reader[2] is DBNull))
                    {
                        fspecifyDate = Convert.ToDateTime(reader[2]);
                    }
                }
                reader.Close();
            }
            if (schemeId == 0)
            {
                return;
            }

            SchemeInfo scheme = new SchemeInfo(ctx, schemeId, taskId);
            // The analysis is skipped whenever the scheme reports that it cannot run.
            if (!scheme.CanDoAnalize())
            {
                return;
            }
            scheme.LoadData();

            scheme.TimeRule = timeRule;
            // A "11" rule uses the task's own specified date as the end date, but only when that
            // date is not null in the table.
            if ("11".Equals(timeRule) && fspecifyDate != DateTime.MinValue)
            {
                scheme.SetSpecifyEndDate(fspecifyDate);
            }

            InvAgeAnalizeService analizeService = new InvAgeAnalizeService();

            // The analysis runs on a worker thread; failures do not reach the caller but are
            // logged in the completion callback, exceptions as errors and unsuccessful results as
            // info.
            MainWorker.QuequeTask(ctx, () =>
            {
                analizeService.DoAnalize(ctx, scheme);
            }, result =>
            {
                if (result.Exception != null)
                {
                    Logger.Error("STK", "IxbeNo.SCM.App.Core.InvAgeService.DoInvAgeAnalize", result.Exception);
                }
                else if (!result.Success)
                {
                    Logger.Info("SCM", result.Message);
                }
            });
        }

        public DateTime GetSchemeQueryDate(Context ctx, Int64 schemeId)
        {
            string sql = string.Format(@"SELECT FID,FBEGINTIMERULE,FSPECIFYDATE FROM T_STK_INVAGETASK WHERE FSCHEMEID = @SchemeId");
            SqlParam paramTask = new SqlParam("@SchemeId", KDDbType.Int64, schemeId);
            DateTime fspecifyDate = DateTime.MinValue;
            string timeRule = "";
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql, paramTask))
            {
                // Only the first task found for the scheme is used; with no row the rule stays
                // empty and the method returns DateTime.MinValue.
                if (reader.Read())
                {
                    Int64 taskId = Convert.ToInt64(reader[0]);
                    timeRule = Convert.ToString(reader[1]);
                    if (!(reader[2] is DBNull))
                    {
                        fspecifyDate = Convert.ToDateTime(reader[2]);
                    }
                }
                reader.Close();
            }

            if (string.IsNullOrWhiteSpace(timeRule))
            {
                return DateTime.MinValue;
            }

            if (timeRule == "11")
            {
                // Returns DateTime.MinValue when the stored specified date is null.
                return fspecifyDate;
            }

            return GetTimeRuleDate(ctx, timeRule);
        }


        public DateTime GetSchemeTaskQueryDate(Context ctx, Int64 schemeId)
        {
            string sql = string.Format(@"SELECT FLASTANALIZETIME FROM T_STK_INVAGETASK WHERE FSCHEMEID = @SchemeId");
            SqlParam paramTask = new SqlParam("@SchemeId", KDDbType.Int64, schemeId);
            DateTime lastDt = DateTime.MinValue;
            using (IDataReader reader = DBUtils.ExecuteReader(ctx, sql, paramTask))
            {
                if (reader.Read())
                {
                    if (!(reader[0] is DBNull))
                    {
                        lastDt = Convert.ToDateTime(reader[0]);
                    }
                }
                reader.Close();
            }
            // DateTime.MinValue means no task row or no recorded analysis time.
            return lastDt;
        }

        /// <summary>
        /// Codes outside "1" to "10", including "11" and null, fall through the switch and return
        /// DateTime.MinValue; all results are midnight dates.
        /// </summary>
        public DateTime GetTimeRuleDate(Context ctx, string timeRule)
        {
            DateTime endDate = DateTime.MinValue;

            DateTime curt = ServiceHelper.GetService<ITimeService>().GetSystemDateTime(ctx);
            DateTime toDay = curt.Date;
            DateTime weekMonday = GetWeekMondaytDay(toDay);
            switch (timeRule)
            {
                case "1"://本月末
                    // Moving one month ahead, taking the 1st of that month and subtracting a day
                    // gives the last day of the current month, for example the 31st when today
                    // falls in March.
                    endDate = toDay.AddMonths(1);
                    endDate = new DateTime(endDate.Year, endDate.Month, 1).AddDays(-1);
                    break;
                case "2"://上月末
                    // The 1st of the current month minus one day is the last day of the previous
                    // month.
                    endDate = new DateTime(toDay.Year, toDay.Month, 1).AddDays(-1);
                    break;
                case "3"://本周一
                    endDate = weekMonday;
                    break;
                case "4"://本周二
                    endDate = weekMonday.AddDays(1);
                    break;
                case "5"://本周三
                    endDate = weekMonday.AddDays(2);
                    break;
                case "6"://本周四
                    endDate = weekMonday.AddDays(3);
                    break;
                case "7"://本周五
                    endDate = weekMonday.AddDays(4);
                    break;
                case "8"://本周六
                    endDate = weekMonday.AddDays(5);
                    break;
                case "9"://本周日
                    endDate = weekMonday.AddDays(6);
                    break;
                case "10"://今天
                    endDate = toDay;
                    break;
            }

            return endDate;
        }

        /// <summary>
        /// Weeks run Monday to Sunday: Tuesday to Sunday step back one to six days, and a Monday
        /// matches no case and is returned unchanged. On a Sunday the result is six days earlier,
        /// so rule "9" returns that same Sunday.
        /// </summary>
        private DateTime GetWeekMondaytDay(DateTime dtBase)
        {
            DateTime weekMonday = dtBase;
            switch (dtBase.DayOfWeek)
            {
                case DayOfWeek.Sunday:
                    weekMonday = dtBase.AddDays(-6);
                    break;
                case DayOfWeek.Saturday:
                    weekMonday = dtBase.AddDays(-5);
                    break;
                case DayOfWeek.Friday:
                    weekMonday = dtBase.AddDays(-4);
                    break;
                case DayOfWeek.Thursday:
                    weekMonday = dtBase.AddDays(-3);
                    break;
                case DayOfWeek.Wednesday:
                    weekMonday = dtBase.AddDays(-2);
                    break;
                case DayOfWeek.Tuesday:
                    weekMonday = dtBase.AddDays(-1);
                    break;
            }
            return weekMonday;
        }
    }
}
