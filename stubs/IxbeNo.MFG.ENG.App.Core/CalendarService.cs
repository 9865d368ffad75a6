// Stand-in for the ENG application server's work-calendar service (IxbeNo.MFG.ENG.App.Core is not in the tree; 056's
// MFGServiceFactory maps ICalendarService to this class). It reads the work calendars stored in T_ENG_WORKCAL (one per
// owner: FCALUSERTYPE/FCALUSERID, approved and in use), the table 078's reports read, and moves dates by working days through
// 022's calendar helper (the stored ENG_WorkCalCustom form). Only organisations' calendars are read ('ORG_Organizations', as
// 078 names them).
using System;
using System.Collections.Generic;
using System.Linq;
using IxbeNo.Core.MFG.ENG.Calendar;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.MFG.App;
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
        /// Each row's date moved by its DayInterval working days of its calendar (later when IsForwardCalc, else earlier; a day
        /// off work counts from the next working day that way), through 022's calendar helper over the stored work calendar.
        /// The calendar is the row's CalId, else its owner's (CalRefId of CalRefIdType), else its main organisation's; without
        /// one the days are calendar days, as the calendar helpers take a date without a calendar. A date earlier than the
        /// system date becomes the system date when the row asks so. A date the calendar does not hold fails that row.
        /// </summary>
        public Dictionary<long, CalendarCalcResultRowInfo> CalculateWorkCalendarDate(Context ctx, List<CalendarCalcRowInfo> rows)
        {
            Dictionary<long, CalendarCalcResultRowInfo> results = new Dictionary<long, CalendarCalcResultRowInfo>();
            if (rows == null || rows.Count == 0)
            {
                return results;
            }
            WorkCalTreeData tree = null;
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
                    date = MFGCalendarHelperUtil.GetWorkDate(ctx, row.DateTime, step * row.DayInterval, calId, null, step < 0);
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

        // The members below have no caller on the paths that run here; they say so when called.
        public DynamicObject GetWorkCalendarData(Context ctx, long lFId, Enums.Enu_CalendarOwnerLayerType iTypeCode) { throw NotInBuild("GetWorkCalendarData"); }
        public DynamicObjectCollection GetIsWorkDay(Context ctx, List<long> workShopIds, int ownerType, DateTime? date) { throw NotInBuild("GetIsWorkDay"); }

        private static NotSupportedException NotInBuild(string member)
        {
            return new NotSupportedException("CalendarService." + member + " is not in this build.");
        }
    }
}
