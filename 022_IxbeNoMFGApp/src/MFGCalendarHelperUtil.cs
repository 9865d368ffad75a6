/*
 * Resolves which work calendar applies to a business object and answers date questions against
 * that calendar: matching days, day, week and month spans, date ranges and offsets counted over
 * work days. Most entry points first turn the object id and search type into a calendar id through
 * the calendar setup tree (GetWorkCalId). They then get a CalendarCacheObject from
 * LoadCalendarCacheObject, which keeps parsed calendars in one process-wide dictionary keyed by
 * database and calendar id. The row lookups themselves are delegated to that cache object. When no
 * calendar id maps, or its data cannot be loaded, most methods fall back to plain date arithmetic
 * on the inputs or return the input date, null or 0 instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.Core.MFG.ENG.Calendar;
using IxbeNo.MFG.Common.BusinessEntity.ENG;

namespace IxbeNo.MFG.App
{
    public static class MFGCalendarHelperUtil
    {
        /// <summary>
        /// Shared by every caller in the process and guarded by locking on the dictionary itself.
        /// Keys have the form "DBId_calId", so equal calendar ids from different databases stay
        /// apart. Nothing in this class removes an entry; only a forced refresh that loads
        /// successfully replaces one.
        /// </summary>
        private static Dictionary<string, CalendarCacheObject> dctCalendarCache = new Dictionary<string, CalendarCacheObject>();
        /// <summary>
        /// The whole lookup, database load and parse run inside one lock, so concurrent callers
        /// wait while any calendar loads. No other caller can see a new entry before
        /// ParseCalendarData has finished.
        /// </summary>
        public static CalendarCacheObject LoadCalendarCacheObject(Context ctx, long lCalId, bool bForceRefresh = false)
        {
            lock (dctCalendarCache)
            {
                string strKey = string.Format("{0}_{1}", ctx.DBId, lCalId);
                CalendarCacheObject obj = null;
                // A cache hit is returned only when no refresh is asked for. With bForceRefresh
                // the old entry stays in the dictionary until a successful load below overwrites
                // it.
                if (dctCalendarCache.TryGetValue(strKey, out obj) && (!bForceRefresh))
                {
                    return obj;
                }
                // This check comes after the cache lookup, but no "dbid_0" key is ever stored
                // here, so a zero id always ends in null.
                if (lCalId == 0)
                {
                    return null;
                }
                // The bill metadata is loaded without a version check. LoadData gets the single
                // id, and the first DynamicObject it returns is taken.
                FormMetadata meta = AppMetadataContext.LoadWithNoVerCheck(ctx, "ENG_WorkCalCustom");
                DynamicObject dynObj = MFGDataManagerUtil.LoadData(ctx, new object[] { lCalId }, meta.BusinessInfo.GetDynamicObjectType()).OfType<DynamicObject>().FirstOrDefault();
                // A calendar that is missing from the database is not cached, so every later call
                // for the same id queries the database again.
                if (dynObj == null)
                {
                    return null;
                }

                obj = new CalendarCacheObject();
                // The new object is stored before it is parsed. Because the lock is still held,
                // other callers only ever see it after parsing.
                dctCalendarCache[strKey] = obj;
                obj.ParseCalendarData(dynObj);
                return obj;
            }
        }


        /// <summary>
        /// 根据业务对象单据头id，获取工作日历单据头Id
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lFId"></param>
        /// <param name="lSearchType">查询的数据的类型，参考WorkCalTreeDataSearchType.cs意思如下：在AllData或是MapByID中都可以查询，说明是实体对象上的lFId，因为两个ID都有意义：如果是AllData 说明是工作日历组织关系Id，如果是MapByID，直接就是工作日历单据头Id。赋值2，是MapByIDAndOrgId：用eid和orgid去map的父节点查询 其中2不可以用了，原来用在KSQL字段查询，现在字段已删除</param>
        /// <returns></returns>
        public static long GetWorkCalId(Context ctx, long lFId, int lSearchType)
        {
            // The setup tree is requested on every call. Code that resolves many ids can fetch the
            // tree once and use the extension overload below.
            WorkCalTreeData treeData = AppServiceContext.ENGService.CalendarService.GetWorkCalendarSetupTreeData(ctx, false, true);
            // FindObjectItem reads lFId according to lSearchType. A null result means no calendar
            // is mapped to that object, which is reported as 0.
            AbstractBaseDataView pItem = treeData.FindObjectItem(lFId, lSearchType);
            if (pItem != null)
            {
                return pItem.CalId;
            }
            return 0;
        }

        /// <summary>
        /// Gives the same result as the overload above but uses a tree the caller already holds, so
        /// there is no service call. A return of 0 means no calendar is mapped.
        /// </summary>
        public static long GetWorkCalId(this WorkCalTreeData treeData, long lFId, int lSearchType)
        {
            AbstractBaseDataView pItem = treeData.FindObjectItem(lFId, lSearchType);
            if (pItem != null)
            {
                return pItem.CalId;
            }
            return 0;
        }

        /// <summary>
        /// 检查传入的<paramref name="dtDate"/>是否在工作日历范围内
        /// </summary>
        public static bool IsInWorkCal(Context ctx, DateTime dtDate, long lFId, int lSearchType)
        {
            long lWorkCalId = GetWorkCalId(ctx, lFId, lSearchType);
            // An object with no mapped calendar is treated as in range, so calendar checks never
            // reject its dates.
            if (lWorkCalId == 0) { return true; }

            CalendarCacheObject workCalCache = LoadCalendarCacheObject(ctx, lWorkCalId);
            // A calendar id whose data cannot be loaded is also treated as in range.
            if (workCalCache == null) { return true; }

            // Both bounds are inclusive and the comparison includes the time of day. If the stored
            // Day values carry no time, an input at noon on the last day is greater than maxDate
            // and returns false, so callers pass dates already cut to the day.
            DateTime maxDate = (DateTime)workCalCache.MaxDateRow["Day"];
            DateTime minDate = (DateTime)workCalCache.MinDateRow["Day"];
            if (dtDate >= minDate && dtDate <= maxDate)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 根据业务对象单据头id，获取工作日历里设置的日期
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dtDate">时间，要求有整理到天层次，由调用方进行整理</param>
        /// <param name="lFId"></param>
        /// <param name="lSearchType">查询的数据的类型，参考WorkCalTreeDataSearchType.cs意思如下：在AllData或是MapByID中都可以查询，说明是实体对象上的lFId，因为两个ID都有意义：如果是AllData 说明是工作日历组织关系Id，如果是MapByID，直接就是工作日历单据头Id。赋值2，是MapByIDAndOrgId：用eid和orgid去map的父节点查询 其中2不可以用了，原来用在KSQL字段查询，现在字段已删除</param>
        /// <param name="bGetPreDay">如果找不到的时候，是否返回前一天的日期，如果设置true，返回前一天日期</param>
        /// <returns></returns>
        public static DateTime? ToCalendarDate(Context ctx, DateTime dtDate, long lFId, int lSearchType, bool bGetPreDay = false)
        {
            long lWorkCalId = GetWorkCalId(ctx, lFId, lSearchType);
            // lSearchType is passed through, but ToCalendarDateByCalId does not read it.
            return ToCalendarDateByCalId(ctx, dtDate, lWorkCalId, lSearchType, bGetPreDay);
        }

        /// <summary>
        /// Returns the matching calendar day with the input's time of day put back on it. In every
        /// other case it returns dtDate unchanged, so none of its paths return null.
        /// </summary>
        public static DateTime? ToCalendarDateByCalId(Context ctx, DateTime dtDate, long lCalId, int lSearchType, bool bGetPreDay = false)
        {
            if (lCalId == 0)
            {
                //没找到日历，这时候返回原来日期
                return dtDate;
            }

            //加载工作日历
            CalendarCacheObject calCache = LoadCalendarCacheObject(ctx, lCalId);
            if (calCache == null)
            {
                return dtDate;
            }
            DynamicObject workDayRow = null;
            // With bGetPreDay the cache may answer with an earlier day when dtDate itself has no
            // work-day row. That rule lives in TryGetWorkDateEntityRow.
            if (calCache.TryGetWorkDateEntityRow(dtDate, out workDayRow, bGetPreDay))
            {
                WorkCalCustomBillView.WorkCalData workDayData = workDayRow;
                // The date part comes from the calendar row and the time part from the input. For
                // example, a row for day D and an input at 14:30 give D at 14:30. Day.Value throws
                // if the row has no Day.
                return workDayData.Day.Value.Date + dtDate.TimeOfDay;
            }
            return dtDate;
        }

        /// <summary>
        /// 根据时间范围，获取工作日历的天数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="startDate">开始时间，要求有整理到天层次，由调用方进行整理</param>
        /// <param name="endDate">截止时间，要求有整理到天层次，由调用方进行整理</param>
        /// <param name="lFId"></param>
        /// <param name="lSearchType">查询的数据的类型，参考WorkCalTreeDataSearchType.cs意思如下：在AllData或是MapByID中都可以查询，说明是实体对象上的lFId，因为两个ID都有意义：如果是AllData 说明是工作日历组织关系Id，如果是MapByID，直接就是工作日历单据头Id。赋值2，是MapByIDAndOrgId：用eid和orgid去map的父节点查询 其中2不可以用了，原来用在KSQL字段查询，现在字段已删除</param>
        /// <param name="startGetPreDay">如果开始时间未找到时，是否以前一天的日期进行计算</param>
        /// <param name="endGetPreDay">如果截止时间未找到时，是否以前一天的日期进行计算</param>
        /// <returns></returns>
        public static int GetCalendarDateSpan(Context ctx, DateTime startDate, DateTime endDate,
            long lFId, int lSearchType, bool startGetPreDay = false, bool endGetPreDay = false)
        {
            long lWorkCalId = GetWorkCalId(ctx, lFId, lSearchType);
            if (lWorkCalId == 0)
            {
                //没找到日历，这时候返回时间差
                return (endDate - startDate).Days;
            }
            CalendarCacheObject calCache = LoadCalendarCacheObject(ctx, lWorkCalId);
            if (calCache == null)
            {
                return (endDate - startDate).Days;
            }
            DynamicObject startWorkDayRow = null;
            DynamicObject endWorkDayRow = null;
            // Both ends must resolve to rows. The && short-circuits, so the end date is not looked
            // up when the start date fails.
            if (calCache.TryGetWorkDateEntityRow(startDate, out startWorkDayRow, startGetPreDay) && calCache.TryGetWorkDateEntityRow(endDate, out endWorkDayRow, endGetPreDay))
            {

                WorkCalCustomBillView.WorkCalData startWorkDayData = startWorkDayRow;
                WorkCalCustomBillView.WorkCalData endWorkDayData = endWorkDayRow;
                // The span is the difference between the rows' InterId values, not elapsed time.
                // For example, InterIds 105 and 112 give 7, whatever the real dates of those rows
                // are.
                long lDays = endWorkDayData.InterId - startWorkDayData.InterId;
                return (int)lDays;
            }
            // If either end has no row, the result falls back to elapsed whole days, the same as
            // when no calendar is mapped.
            return (endDate - startDate).Days;
        }

        /// <summary>
        /// 根据时间范围，获取工作日历的周数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="startDate">开始时间，要求有整理到天层次，由调用方进行整理</param>
        /// <param name="endDate">截止时间，要求有整理到天层次，由调用方进行整理</param>
        /// <param name="lFId"></param>
        /// <param name="lSearchType">查询的数据的类型，参考WorkCalTreeDataSearchType.cs意思如下：在AllData或是MapByID中都可以查询，说明是实体对象上的lFId，因为两个ID都有意义：如果是AllData 说明是工作日历组织关系Id，如果是MapByID，直接就是工作日历单据头Id。赋值2，是MapByIDAndOrgId：用eid和orgid去map的父节点查询 其中2不可以用了，原来用在KSQL字段查询，现在字段已删除</param>
        /// <param name="startGetPreDay">如果开始时间未找到时，是否以前一天的日期进行计算</param>
        /// <param name="endGetPreDay">如果截止时间未找到时，是否以前一天的日期进行计算</param>
        /// <returns></returns>
        public static int GetCalendarWeekSpan(Context ctx, DateTime startDate, DateTime endDate,
            long lFId, int lSearchType, bool startGetPreDay = false, bool endGetPreDay = false)
        {
            long lWorkCalId = GetWorkCalId(ctx, lFId, lSearchType);
            if (lWorkCalId == 0)
            {
                //没找到日历，这时候返回时间差
                return (endDate - startDate).Days / 7;
            }
            CalendarCacheObject calCache = LoadCalendarCacheObject(ctx, lWorkCalId);
            if (calCache == null)
            {
                return (endDate - startDate).Days / 7;
            }
            DynamicObject startWorkDayRow = null;
            DynamicObject endWorkDayRow = null;
            if (calCache.TryGetWorkDateEntityRow(startDate, out startWorkDayRow, startGetPreDay) && calCache.TryGetWorkDateEntityRow(endDate, out endWorkDayRow, endGetPreDay))
            {
                WorkCalCustomBillView.WorkCalData startWorkDayData = startWorkDayRow;
                WorkCalCustomBillView.WorkCalData endWorkDayData = endWorkDayRow;
                // The difference of the rows' WeekId values. For example, WeekIds 40 and 42 give 2
                // even when the dates are only eight days apart.
                long lDays = endWorkDayData.WeekId - startWorkDayData.WeekId;
                return (int)lDays;
            }
            return (endDate - startDate).Days / 7;
        }

        /// <summary>
        /// 根据时间范围，获取工作日历的月份数
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="startDate">开始时间，要求有整理到天层次，由调用方进行整理</param>
        /// <param name="endDate">截止时间，要求有整理到天层次，由调用方进行整理</param>
        /// <param name="lFId"></param>
        /// <param name="lSearchType">查询的数据的类型，参考WorkCalTreeDataSearchType.cs意思如下：在AllData或是MapByID中都可以查询，说明是实体对象上的lFId，因为两个ID都有意义：如果是AllData 说明是工作日历组织关系Id，如果是MapByID，直接就是工作日历单据头Id。赋值2，是MapByIDAndOrgId：用eid和orgid去map的父节点查询 其中2不可以用了，原来用在KSQL字段查询，现在字段已删除</param>
        /// <param name="startGetPreDay">如果开始时间未找到时，是否以前一天的日期进行计算</param>
        /// <param name="endGetPreDay">如果截止时间未找到时，是否以前一天的日期进行计算</param>
        /// <returns></returns>
        public static int GetCalendarMonthSpan(Context ctx, DateTime startDate, DateTime endDate,
            long lFId, int lSearchType, bool startGetPreDay = false, bool endGetPreDay = false)
        {
            long lWorkCalId = GetWorkCalId(ctx, lFId, lSearchType);
            if (lWorkCalId == 0)
            {
                //没找到日历，这时候返回时间差
                return (endDate.Year - startDate.Year) * 12 + (endDate.Month - startDate.Month);
            }
            CalendarCacheObject calCache = LoadCalendarCacheObject(ctx, lWorkCalId);
            if (calCache == null)
            {
                return (endDate.Year - startDate.Year) * 12 + (endDate.Month - startDate.Month);
            }
            DynamicObject startWorkDayRow = null;
            DynamicObject endWorkDayRow = null;
            if (calCache.TryGetWorkDateEntityRow(startDate, out startWorkDayRow, startGetPreDay) && calCache.TryGetWorkDateEntityRow(endDate, out endWorkDayRow, endGetPreDay))
            {
                WorkCalCustomBillView.WorkCalData startWorkDayData = startWorkDayRow;
                WorkCalCustomBillView.WorkCalData endWorkDayData = endWorkDayRow;
                // The difference of the rows' MonthId values, taken from the calendar's own month
                // numbering.
                long lDays = endWorkDayData.MonthId - startWorkDayData.MonthId;
                return (int)lDays;
            }

            // Taking Date does not change Year or Month, so this fallback equals the one used when
            // no calendar is mapped.
            int startYear = startDate.Date.Year;
            int startMonth = startDate.Date.Month;
            int endYear = endDate.Date.Year;
            int endMonth = endDate.Date.Month;
            //这时候计算日历差了
            return (endYear - startYear) * 12 + (endMonth - startMonth);
        }

        /// <summary>
        /// 根据时间点,获取工作日历的行
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dtDate">日期，要求有整理到天层次，由调用方进行整理</param>
        /// <param name="lFId"></param>
        /// <param name="lSearchType"></param>
        /// <param name="bGetPreDay">如果找不到的时候，是否返回前一天的日期，如果设置true，返回前一天日期，如果是Standard类型的日历，该参数无效</param>
        /// <returns></returns>
        public static DynamicObject ToCalendarRow(Context ctx, DateTime? dtDate, long lFId, int lSearchType, bool bGetPreDay = false)
        {
            long lWorkCalId = GetWorkCalId(ctx, lFId, lSearchType);
            // A missing calendar mapping yields null here, not a fallback value.
            if (lWorkCalId == 0)
            {
                //没找到日历，这时候返回空
                return null;
            }
            return ToCalendarRow(ctx, dtDate, lWorkCalId, bGetPreDay);
        }

        /// <summary>
        /// 根据时间点,获取工作日历的行
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dtDate">日期，要求有整理到天层次，由调用方进行整理</param>
        /// <param name="lCalId">工作日历ID</param>
        /// <param name="bGetPreDay">如果找不到的时候，是否返回前一天的日期，如果设置true，返回前一天日期，如果是Standard类型的日历，该参数无效</param>
        /// <returns></returns>
        public static DynamicObject ToCalendarRow(Context ctx, DateTime? dtDate, long lCalId, bool bGetPreDay = false)
        {
            // This overload has no zero-id check of its own. LoadCalendarCacheObject returns null
            // for id 0, so the method returns null in that case.
            CalendarCacheObject calCache = LoadCalendarCacheObject(ctx, lCalId);
            if (calCache == null)
            {
                return null;
            }
            DynamicObject workDayRow = null;
            // The boolean result is ignored, and the caller receives whatever the out argument
            // holds. How a null dtDate and bGetPreDay are handled is decided by the cache object.
            calCache.TryGetWorkDateEntityRow(dtDate, out workDayRow, bGetPreDay);
            return workDayRow;
        }

        /// <summary>
        /// 根据时间点,获取工作日历的行
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lDayId">日历天内码，由调用方进行整理</param>
        /// <param name="lFId"></param>
        /// <param name="lSearchType"></param>
        /// <returns></returns>
        public static DynamicObject ToCalendarRow(Context ctx, long lDayId, long lFId, int lSearchType)
        {
            long lWorkCalId = GetWorkCalId(ctx, lFId, lSearchType);
            if (lWorkCalId == 0)
            {
                //没找到日历，这时候返回空
                return null;
            }
            // Delegates to the overload that looks a row up by day InterId, so no previous-day
            // fallback applies.
            return ToCalendarRow(ctx, lDayId, lWorkCalId);
        }

        /// <summary>
        /// 根据时间点,获取工作日历的行
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lDayId">日历天内码，由调用方进行整理</param>
        /// <param name="lCalId"></param>
        /// <returns></returns>
        public static DynamicObject ToCalendarRow(Context ctx, long lDayId, long lCalId)
        {
            //加载工作日历
            CalendarCacheObject calCache = LoadCalendarCacheObject(ctx, lCalId);
            if (calCache == null)
            {
                return null;
            }
            DynamicObject workDayRow = null;
            // Looks the row up by its InterId rather than by date. The success flag is ignored,
            // and the out value is returned as is.
            calCache.TryGetDateEntityRowByInterId(lDayId, out workDayRow);
            return workDayRow;
        }

        /// <summary>
        /// 根据传入的周ID，创建时间范围
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lWeekId">周ID，WEEK（周），周的第一天作为起始的时间的第一天，最后一天作为截止时间的最后一天</param>
        /// <param name="lCalId"></param>
        /// <param name="startCalendarRow">开始天的日历行</param>
        /// <param name="endCalendarRow">截止天的日历行</param>
        public static void GetDateScopeByWeekId(Context ctx, long lWeekId, long lCalId, out DynamicObject startCalendarRow, out DynamicObject endCalendarRow)
        {
            //初始化
            startCalendarRow = null;
            // Both out rows are set to null before the early return, so callers get two nulls when
            // the calendar cannot be loaded.
            endCalendarRow = null;

            //加载工作日历
            CalendarCacheObject calCache = LoadCalendarCacheObject(ctx, lCalId);
            if (calCache == null)
            {
                return;
            }
            // The cache object finds the first and last rows of the given week.
            calCache.GetDateScopeByWeekId(lWeekId, out startCalendarRow, out endCalendarRow);
        }

        /// <summary>
        /// 根据传入的月份ID，创建时间范围
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lMonthId">月份ID，MONTH（月份），月份的第一天作为起始的时间的第一天，最后一天作为截止时间的最后一天</param>
        /// <param name="lCalId"></param>
        /// <param name="startCalendarRow">开始天的日历行</param>
        /// <param name="endCalendarRow">截止天的日历行</param>
        public static void GetDateScopeByMonthId(Context ctx, long lMonthId, long lCalId, out DynamicObject startCalendarRow, out DynamicObject endCalendarRow)
        {
            //初始化
            startCalendarRow = null;
            // Same pattern as the week version: both outputs start as null so that a missing
            // calendar still assigns them.
            endCalendarRow = null;

            //加载工作日历
            CalendarCacheObject calCache = LoadCalendarCacheObject(ctx, lCalId);
            if (calCache == null)
            {
                return;
            }
            // The cache object finds the first and last rows of the given month.
            calCache.GetDateScopeByMonthId(lMonthId, out startCalendarRow, out endCalendarRow);
        }

        /// <summary>
        /// 根据传入的年份ID，创建时间范围
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lYearId">年份ID，ZEAR（年份），年份的第一天作为起始的时间的第一天，最后一天作为截止时间的最后一天</param>
        /// <param name="lCalId"></param>
        /// <param name="startCalendarRow">开始天的日历行</param>
        /// <param name="endCalendarRow">截止天的日历行</param>
        public static void GetDateScopeByYearId(Context ctx, long lYearId, long lCalId, out DynamicObject startCalendarRow, out DynamicObject endCalendarRow)
        {
            //初始化
            startCalendarRow = null;
            // Both outputs start as null so that the early return below still assigns every out
            // parameter.
            endCalendarRow = null;

            //加载工作日历
            CalendarCacheObject calCache = LoadCalendarCacheObject(ctx, lCalId);
            if (calCache == null)
            {
                return;
            }
            // The cache object finds the first and last rows of the given year.
            calCache.GetDateScopeByYearId(lYearId, out startCalendarRow, out endCalendarRow);
        }

        /// <summary>
        /// 根据时间点获取周ID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lFId"></param>
        /// <param name="lSearchType"></param>
        /// <param name="startDate">开始时间，要求有整理到天层次，由调用方进行整理</param>
        /// <returns></returns>
        public static long GetWeekIdByDate(Context ctx, long lFId, int lSearchType, DateTime startDate)
        {
            // 0 is both the default and the "not found" result, so callers cannot tell a missing
            // calendar apart from a date with no row.
            long lWeekId = 0;//默认WeekId为0
            long lWorkCalId = GetWorkCalId(ctx, lFId, lSearchType);
            if (lWorkCalId == 0) { return lWeekId; }

            //加载工作日历
            CalendarCacheObject calCache = LoadCalendarCacheObject(ctx, lWorkCalId);
            if (calCache == null) { return lWeekId; }
            DynamicObject startWorkDayRow = null;
            // Uses TryGetDateEntityRow, not the work-date lookup, and offers no previous-day
            // option, so the week comes from the date's own row.
            if (calCache.TryGetDateEntityRow(startDate, out startWorkDayRow))
            {
                WorkCalCustomBillView.WorkCalData startWorkDayData = startWorkDayRow;
                lWeekId = startWorkDayData.WeekId;
            }
            return lWeekId;
        }

        /// <summary>
        /// 根据时间点获取月ID
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="lFId"></param>
        /// <param name="lSearchType"></param>
        /// <param name="startDate">开始时间，要求有整理到天层次，由调用方进行整理</param>
        /// <returns></returns>
        public static long GetMonthIdByDate(Context ctx, long lFId, int lSearchType, DateTime startDate)
        {
            // 0 means no calendar, no data or no row for the date.
            long lMonthId = 0;//默认lMonthId为0
            long lWorkCalId = GetWorkCalId(ctx, lFId, lSearchType);
            if (lWorkCalId == 0) { return lMonthId; }

            //加载工作日历
            CalendarCacheObject calCache = LoadCalendarCacheObject(ctx, lWorkCalId);
            if (calCache == null) { return lMonthId; }
            DynamicObject startWorkDayRow = null;
            // Reads the month from the row of the exact date, with no previous-day substitution.
            if (calCache.TryGetDateEntityRow(startDate, out startWorkDayRow))
            {
                WorkCalCustomBillView.WorkCalData startWorkDayData = startWorkDayRow;
                lMonthId = startWorkDayData.MonthId;
            }
            return lMonthId;
        }

        /// <summary>
        /// 获取基础时间lBase之后，第lOffset位非工作日的时间
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dtBase">基础时间</param>
        /// <param name="lOffset">偏移量，当传入正整数则返回之后的非工作天，负数则返回之前的非工作天</param>
        /// <param name="lCalId"></param>
        /// <param name="dtDefault">默认结果日期，一般为dtBase+lOffset</param>
        /// <param name="bGetPreDay">如果找不到的时候，是否返回前一天的日期，如果设置true，返回前一天日期</param>
        /// <returns></returns>
        public static DateTime? GetWorkDate(Context ctx, DateTime dtBase, long lOffset, long lCalId, DateTime? dtDefault = null, bool bGetPreDay = false)
        {
            //加载工作日历
            CalendarCacheObject calCache = LoadCalendarCacheObject(ctx, lCalId);
            // An unloadable calendar returns dtBase unchanged, not dtDefault. The lFId overload
            // instead returns dtBase plus lOffset when no calendar id maps.
            if (calCache == null)
            {
                return dtBase;
            }
            // Walking lOffset days through the calendar and using dtDefault when no day is found
            // are both handled by the cache object.
            return calCache.GetWorkDate(dtBase, lOffset, bGetPreDay, dtDefault);
        }

        /// <summary>
        /// 根据业务对象单据头id，获取工作日历里设置的日期
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="dtBase">基础时间</param>
        /// <param name="lOffset">偏移量，当传入正整数则返回之后的非工作天，负数则返回之前的非工作天</param>
        /// <param name="lFId"></param>
        /// <param name="lSearchType"></param>
        /// <param name="bGetPreDay"></param>
        /// <returns></returns>
        public static DateTime GetWorkDate(Context ctx, DateTime dtBase, long lOffset, long lFId, int lSearchType, bool bGetPreDay = false)
        {
            long lWorkCalId = GetWorkCalId(ctx, lFId, lSearchType);
            // The fallback is lOffset plain calendar days from dtBase; for example, an offset of 3
            // gives three days later. It is handed on as dtDefault.
            DateTime? defaultValue = dtBase.AddDays(lOffset);
            // With no calendar mapped, the same plain-day arithmetic is the answer.
            if (lWorkCalId == 0) { return dtBase.AddDays(lOffset); }
            DateTime? dt = GetWorkDate(ctx, dtBase, lOffset, lWorkCalId, defaultValue, bGetPreDay);
            // Convert.ToDateTime turns a null DateTime? into DateTime.MinValue, so a null from the
            // call above becomes that value here.
            return Convert.ToDateTime(dt);
        }

        /***
		  由于DateTime.Now和shiftHandOverTime只是时分的的DaeTime ,所以配置取出来的时间，只是时分，所以要经这个方法，设置正确的DateTime。
		  */
        public static DateTime SetSliceTimeTodayTime(DateTime currDate, DateTime sliceTime)
        {
            // Keeps the date of currDate and takes the time of day from sliceTime. For example,
            // currDate on day D at any hour and sliceTime 08:30 give D at 08:30; the time of
            // currDate is dropped.
            DateTime todayTime = currDate.Date.Add(sliceTime.TimeOfDay);

            return todayTime;
        }
    }
}
