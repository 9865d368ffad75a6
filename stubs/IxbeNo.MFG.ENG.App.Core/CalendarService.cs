// Stand-in for the ENG application server's work-calendar service (IxbeNo.MFG.ENG.App.Core is not in the tree; 056's
// MFGServiceFactory maps ICalendarService to this class). It reads the work calendars stored in T_ENG_WORKCAL (one per
// owner: FCALUSERTYPE/FCALUSERID, approved and in use) and their days in T_ENG_WORKCALFULLDATA (FDAY, FISWORKTIME), the
// tables 078's reports read. Only organisations' calendars are read ('ORG_Organizations', as 078 names them).
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeNo.Core.MFG.ENG.Calendar;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.MFG.Contracts.ENG;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;

namespace IxbeNo.MFG.ENG.App.Core
{
    public class CalendarService : ICalendarService
    {
        /// <summary>
        /// The organisations that have a work calendar, each with its calendar id (an empty tree when none is stored). The two
        /// flags are not read (value without evidence of their meaning).
        /// </summary>
        public WorkCalTreeData GetWorkCalendarSetupTreeData(Context ctx, bool arg1, bool arg2)
        {
            WorkCalTreeData tree = new WorkCalTreeData();
            DynamicObjectCollection rows = DBUtils.ExecuteDynamicObject(ctx, "SELECT FID, FCALUSERID FROM T_ENG_WORKCAL WHERE FCALUSERTYPE = @TYPE AND FFORBIDSTATUS = 'A' AND FDOCUMENTSTATUS = 'C' ORDER BY FID", null, null, System.Data.CommandType.Text,
                new SqlParam("@TYPE", KDDbType.String, "ORG_Organizations"));
            foreach (DynamicObject row in rows)
            {
                long orgId = Convert.ToInt64(row["FCALUSERID"]);
                if (tree.Organizations[orgId] != null)
                {
                    continue;
                }
                OrganizationData org = new DynamicObject(AbstractBaseDataView.DynamicObjectType);
                org.Id = orgId;
                org.CalId = Convert.ToInt64(row["FID"]);
                tree.Organizations.Add(org);
            }
            return tree;
        }

        /// <summary>
        /// Each row's date moved by its DayInterval working days of its calendar (later when IsForwardCalc, else earlier; 0 moves
        /// a day off work to the next working day that way). The calendar is the row's CalId, else its owner's (CalRefId of
        /// CalRefIdType), else its main organisation's; without one the days are calendar days, as the calendar helpers take
        /// a date without a calendar. A date earlier than the system date becomes the system date when the row asks so. A
        /// calendar that ends before the count is reached fails that row.
        /// </summary>
        public Dictionary<long, CalendarCalcResultRowInfo> CalculateWorkCalendarDate(Context ctx, List<CalendarCalcRowInfo> rows)
        {
            Dictionary<long, CalendarCalcResultRowInfo> results = new Dictionary<long, CalendarCalcResultRowInfo>();
            if (rows == null || rows.Count == 0)
            {
                return results;
            }
            WorkCalTreeData tree = null;
            Dictionary<long, List<DateTime>> workDays = new Dictionary<long, List<DateTime>>();
            foreach (CalendarCalcRowInfo row in rows)
            {
                long calId = row.CalId;
                if (calId == 0)
                {
                    tree = tree ?? this.GetWorkCalendarSetupTreeData(ctx, false, false);
                    AbstractBaseDataView owner = row.CalRefId != 0 ? tree.FindObjectItem(row.CalRefId, row.CalRefIdType) : null;
                    owner = owner ?? (row.MainOrgId != 0 ? tree.FindObjectItem(row.MainOrgId, (int)Enums.Enu_CalendarOwnerLayerType.KdOrgan) : null);
                    calId = owner == null ? 0 : owner.CalId;
                }
                CalendarCalcResultRowInfo result = new CalendarCalcResultRowInfo(row.EntityKey, row.RefRowIndex) { CalId = calId, SrcDateTime = row.DateTime };
                int step = row.IsForwardCalc ? 1 : -1;
                DateTime? date;
                if (calId == 0)
                {
                    date = row.DateTime.AddDays(step * row.DayInterval);
                }
                else
                {
                    List<DateTime> days;
                    if (!workDays.TryGetValue(calId, out days))
                    {
                        days = DBUtils.ExecuteDynamicObject(ctx, "SELECT FDAY FROM T_ENG_WORKCALFULLDATA WHERE FID = @FID AND FISWORKTIME = '1' ORDER BY FDAY", null, null, System.Data.CommandType.Text,
                            new SqlParam("@FID", KDDbType.Int64, calId)).Select(d => Convert.ToDateTime(d["FDAY"]).Date).Distinct().ToList();
                        workDays[calId] = days;
                    }
                    date = MoveByWorkDays(days, row.DateTime, row.DayInterval, step);
                }
                if (date == null)
                {
                    result.OperationResult.IsSuccess = false;
                    result.OperationResult.OperateResult.Add(new OperateResult
                    {
                        SuccessStatus = false,
                        Message = string.Format("The work calendar {0} has no working day {1} day(s) {2} {3:yyyy-MM-dd}.", calId, row.DayInterval, step > 0 ? "after" : "before", row.DateTime)
                    });
                    result.Result = row.DateTime;
                }
                else
                {
                    result.Result = row.IsUseCurrentDateWhenEarly && date.Value < row.SysDateTime ? row.SysDateTime : date.Value;
                    result.IsUpdateSrcDate = result.Result != row.DateTime;
                }
                results[row.RefRowIndex] = result;
            }
            return results;
        }

        /// <summary>The working day count days from the date's day (its time of day kept); null when the calendar runs out.</summary>
        private static DateTime? MoveByWorkDays(List<DateTime> days, DateTime date, int count, int step)
        {
            int index = days.BinarySearch(date.Date);
            if (index < 0)
            {
                // Off work: the next working day that way counts as the first one.
                index = ~index;
                index = step > 0 ? index : index - 1;
                count = Math.Max(count - 1, 0);
            }
            index += step * count;
            if (index < 0 || index >= days.Count)
            {
                return null;
            }
            return days[index] + date.TimeOfDay;
        }

        // The members below have no caller on the paths that run here; they say so when called.
        public DynamicObject GetWorkCalendarData(Context ctx, long lFId, Enums.Enu_CalendarOwnerLayerType iTypeCode) { throw NotInBuild("GetWorkCalendarData"); }
        public DynamicObjectCollection GetIsWorkDay(Context ctx, List<long> workShopIds, int ownerType, DateTime? date) { throw NotInBuild("GetIsWorkDay"); }

        private static NotSupportedException NotInBuild(string member)
        {
            return new NotSupportedException("CalendarService." + member + " is not in this build.");
        }
    }
}
