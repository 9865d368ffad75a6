/*
 * Caches one work calendar document in memory and answers date questions about it: which row holds
 * a date, which row is a date's PreDay or NxtDay neighbour, which date lies N InterId steps away,
 * and which rows bound a given week, month or year. ParseCalendarData must run first. It stores
 * the document, resolves static property handles for the WorkCalData row type, builds lookups by
 * date, by InterId and by week, month and year id, and clears the per-period min/max result
 * caches. The other methods then read those dictionaries: from a date to its row, from a row to
 * its neighbour, and from InterId arithmetic back to a row. The property handles are static, so
 * every instance shares them.
 */
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper.DLinq;
using IxbeNo.MFG.Common.BusinessEntity.ENG;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;

namespace IxbeNo.MFG.App
{
    /// <summary>
    /// 生产日历缓存对象
    /// </summary>
    [Serializable]
    public class CalendarCacheObject
    {
        /// <summary>
        /// Rows of the WorkCalData collection keyed by Day with the time part dropped. It is filled
        /// in ParseCalendarData and is the base of every date lookup, so it is null until that
        /// method runs with a non-null package.
        /// </summary>
        private Dictionary<DateTime, DynamicObject> calendarEntityDataDict = null;

        #region // 动态属性和数据集对象声明

        /// <summary>
        /// Checked by ParseCalendarData to decide whether the static property handles below are
        /// resolved from the row type.
        /// </summary>
        private static bool _InitialDynamicProperty = false;

        /// <summary>
        /// Property handles for the WorkCalData row fields, shared by all instances because they
        /// are static. Each is assigned in InitializeFieldDynamicProperty from the field name given
        /// there, for example PreDayIdProperty from PreId.
        /// </summary>
        private static DynamicProperty InterIdProperty;
        private static DynamicProperty DayProperty;
        private static DynamicProperty DayIdProperty;
        private static DynamicProperty PreDayProperty;
        private static DynamicProperty NxtDayProperty;
        private static DynamicProperty PreDayIdProperty;
        private static DynamicProperty NxtDayIdProperty;
        private static DynamicProperty WeekIdProperty;
        private static DynamicProperty MonthIdProperty;
        private static DynamicProperty YearIdProperty;

        #endregion // End 动态属性和数据集对象声明

        /// <summary>
        /// 数据实体分组信息，Key：数据实体内部ID
        /// </summary>
        private Dictionary<long, System.Linq.IGrouping<long, DynamicObject>> CalendarEntityDataGroups;

        #region // 属性访问器

        /// <summary>
        /// 工作日历内码
        /// </summary>
        public long Id { get; private set; }

        /// <summary>
        /// 工作日历单据数据包
        /// </summary>
        public DynamicObject DataEntity
        {
            get;
            private set;
        }

        /// <summary>
        /// 最大日期对应的工作日历行
        /// </summary>
        public DynamicObject MaxDateRow 
        { 
            get; 
            private set; 
        }

        /// <summary>
        /// 最大工作日对应的工作日历行
        /// </summary>
        public DynamicObject MaxWorkDateRow
        {
            get;
            private set;
        }

        /// <summary>
        /// 最小日期对应的工作日历行
        /// </summary>
        public DynamicObject MinDateRow
        {
            get;
            private set;
        }

        /// <summary>
        /// 最小工作日对应的工作日历行
        /// </summary>
        public DynamicObject MinWorkDateRow
        {
            get;
            private set;
        }

        #endregion // End 属性访问器

        #region // 工作日历缓存管理

        /// <summary>
        /// 解析工作日历数据对象
        /// </summary>
        /// <param name="calendarData">工作日历动态数据包</param>
        public void ParseCalendarData(DynamicObject calendarData)
        {
            // A null package leaves all earlier state untouched, including dictionaries from a
            // previous parse.
            if (calendarData == null) { return; }

            DataEntity = calendarData;
            // Id is the document's primary key value, read through the document's own type
            // metadata.
            Id = DataEntity.DynamicObjectType.PrimaryKey.GetValue<long>(DataEntity);

            // 初始化动态属性数据包
            DynamicObjectCollection dyCalDataCol = calendarData["WorkCalData"] as DynamicObjectCollection;
            if (!_InitialDynamicProperty)
            {
                // The handles must exist before the GroupBy calls below, because every key
                // selector reads a row field through them.
                InitializeFieldDynamicProperty(dyCalDataCol.DynamicCollectionItemPropertyType);
            }

            // The week, month and year groupings are rebuilt from scratch here. The per-id min/max
            // result caches further down are cleared as well.
            dctMinDateInfoByWeekId.Clear();
            dctMaxDateInfoByWeekId.Clear();
            dctMinDateInfoByMonthId.Clear();
            dctMaxDateInfoByMonthId.Clear();
            dctMinDateInfoByYearId.Clear();
            dctMaxDateInfoByYearId.Clear();
            // Each entry maps a WeekId to the rows that carry it. GetDateScopeByWeekId scans these
            // groups for the earliest and latest Day.
            dctEntityDataByWeekId = dyCalDataCol.GroupBy(g => WeekIdProperty.GetValue<long>(g))
                .ToDictionary(d => d.Key, d => d);

            dctEntityDataByMonthId = dyCalDataCol.GroupBy(g => MonthIdProperty.GetValue<long>(g))
                .ToDictionary(d => d.Key, d => d);

            dctEntityDataByYearId = dyCalDataCol.GroupBy(g => YearIdProperty.GetValue<long>(g))
                .ToDictionary(d => d.Key, d => d);

            // InterId groups feed TryGetDateEntityRowByInterId, which lets GetWorkDate and
            // GetNaturalDays move from an InterId back to a row.
            CalendarEntityDataGroups = dyCalDataCol.GroupBy(g => InterIdProperty.GetValue<long>(g))
                .ToDictionary(d => d.Key, d => d);

            // Rows are ordered by Day ascending before being keyed by date. ToDictionary throws
            // ArgumentException if two rows fall on the same calendar date, so the package must
            // hold one row per date.
            calendarEntityDataDict = (from k in dyCalDataCol.OrderBy2<DynamicObject>(string.Format("{0} asc", "Day"))
                                      select k).ToDictionary(k => DayProperty.GetValue<DateTime>(k).Date, k => k);

            // The first and last dictionary entries give the earliest and latest dated rows. Both
            // are null when the collection is empty.
            MinDateRow = calendarEntityDataDict.FirstOrDefault().Value;
            MaxDateRow = calendarEntityDataDict.LastOrDefault().Value;

            #region // 取对应全局的最小、最大工作日

            DynamicObject workDateRow = null;
            // MinWorkDateRow is the row at the NxtDay of the earliest row, and MaxWorkDateRow
            // below is the row at the PreDay of the latest row. GetWorkDate clamps its results to
            // these two rows.
            TryGetWorkDateEntityRow(DayProperty.GetValue<DateTime?>(MinDateRow), out workDateRow);
            MinWorkDateRow = workDateRow;

            workDateRow = null;
            // Passing true selects PreDay, so the search moves back from the last date instead of
            // forward past it.
            TryGetWorkDateEntityRow(DayProperty.GetValue<DateTime?>(MaxDateRow), out workDateRow, true);
            MaxWorkDateRow = workDateRow;

            #endregion // End 取对应全局的最小、最大工作日
        }

        private void InitializeFieldDynamicProperty(DynamicObjectType dynamicObjectType)
        {
            // Only the given row type's property collection is read, and the statics are
            // overwritten with handles from whichever row type is passed in.
            InterIdProperty = dynamicObjectType.Properties["InterId"];
            DayProperty = dynamicObjectType.Properties["Day"];
            DayIdProperty = dynamicObjectType.Properties["DayId"];
            PreDayIdProperty = dynamicObjectType.Properties["PreId"];
            PreDayProperty = dynamicObjectType.Properties["PreDay"];
            NxtDayIdProperty = dynamicObjectType.Properties["NxtId"];
            NxtDayProperty = dynamicObjectType.Properties["NxtDay"];
            WeekIdProperty = dynamicObjectType.Properties["WeekId"];
            MonthIdProperty = dynamicObjectType.Properties["MonthId"];
            YearIdProperty = dynamicObjectType.Properties["YearId"];
        }

        /// <summary>
        /// 试获取工作日历行数据对象
        /// </summary>
        /// <param name="dtItem">指定日期</param>
        /// <param name="calendarRow">工作日历行数据对象</param>
        /// <returns></returns>
        public bool TryGetDateEntityRow(DateTime? dtItem, out DynamicObject calendarRow)
        {
            calendarRow = null;
            // A null date yields false with a null row. Otherwise the time of day is dropped, so
            // any moment of a day finds that day's row.
            if (dtItem == null) { return false; }

            return calendarEntityDataDict.TryGetValue(dtItem.Value.Date, out calendarRow);
        }

        /// <summary>
        /// 试获取对应日期的工作日期信息
        /// </summary>
        /// <param name="dtItem">指定日期</param>
        /// <param name="calendarRow">工作日历行数据对象</param>
        /// <param name="bGetPreDay">是否取上一个工作日</param>
        /// <returns>
        /// <para>成功返回真，不成功返回假</para>
        /// <para>失败原因可能包括：工作日历无此业务日期、无法获取到其上一个工作日或下一个工作日信息等</para>
        /// </returns>
        public bool TryGetWorkDateEntityRow(DateTime? dtItem, out DynamicObject calendarRow, bool bGetPreDay = false)
        {
            DynamicObject calendarRow_1 = null;
            if (TryGetDateEntityRow(dtItem, out calendarRow_1))
            {
                // The found row is not itself returned. Its PreDay or NxtDay value is looked up
                // again, so the result is the neighbouring row named by that field. If either
                // lookup fails, including when that field is null, the method gives false and a
                // null row.
                DateTime? dtSpecifiedDate = bGetPreDay ? PreDayProperty.GetValue<DateTime?>(calendarRow_1) : NxtDayProperty.GetValue<DateTime?>(calendarRow_1);
                return TryGetDateEntityRow(dtSpecifiedDate, out calendarRow);
            }
            else
            {
                calendarRow = null;
                return false;
            }
        }

        /// <summary>
        /// 试获取日期项（逻辑上的一天）数据对象
        /// </summary>
        /// <param name="lInterId">内码</param>
        /// <param name="calendarRow">工作日历行数据对象</param>
        /// <returns></returns>
        public bool TryGetDateEntityRowByInterId(long lInterId, out DynamicObject calendarRow)
        {
            calendarRow = null;
            // Non-positive ids, and a calendar that is unparsed or empty, return false without a
            // lookup.
            if (lInterId <= 0 || ListUtils.IsEmpty(CalendarEntityDataGroups)) { return false; }

            IGrouping<long, DynamicObject> igDatesItem = null;
            if (CalendarEntityDataGroups.TryGetValue(lInterId, out igDatesItem))
            {
                // When several rows share an InterId, the first in collection order is returned.
                calendarRow = igDatesItem.FirstOrDefault();
            }
            return calendarRow != null;
        }

        /// <summary>
        /// 获取工作日
        /// </summary>
        /// <param name="dtBaseDate">
        /// <para>基准日期（如果传入值是无值类型，则返回默认日期）</para>
        /// </param>
        /// <param name="iOffsetDays">基准日期的偏移天数（0：基准日期本身；+N：基准日期之后的工作日；-N：基准日期之前的工作日）</param>
        /// <param name="bGetPreDay">是否获取上一个工作日</param>
        /// <param name="dtDefaultDate">默认日期（如果无法获取到或者基准日期无值，则返回此默认值）</param>
        /// <returns>一个无值类型的时间类型对象</returns>
        public DateTime? GetWorkDate(DateTime? dtBaseDate, long iOffsetDays, bool bGetPreDay, DateTime? dtDefaultDate = null)
        {
            if (dtBaseDate == null) { return dtDefaultDate; }

            DynamicObject dyBaseDateRow = null;
            // The starting row is the PreDay or NxtDay neighbour of the base date, not the base
            // date's own row. An offset of 0 therefore returns that neighbour's date.
            TryGetWorkDateEntityRow(dtBaseDate, out dyBaseDateRow, bGetPreDay);

            if (dyBaseDateRow == null) { return dtDefaultDate; }

            // The offset is added to the InterId, so each step is one InterId. Example: with a
            // neighbour InterId of 100, offset 3 and bounds of 50 and 400, the result is the row
            // with InterId 103. Offset -60 gives 40, which is below 50, so the MinWorkDateRow date
            // is returned.
            var lResultInterId = InterIdProperty.GetValue<long>(dyBaseDateRow) + iOffsetDays;
            if (lResultInterId < InterIdProperty.GetValue<long>(MinWorkDateRow))
            {
                DateTime dtTime = DayProperty.GetValue<DateTime?>(MinWorkDateRow).Value;
                // A clamped result puts the base date's time of day on the boundary date.
                return dtTime.Date + dtBaseDate.Value.TimeOfDay;  // "日期+时间"工作;
            }
            else if (lResultInterId > InterIdProperty.GetValue<long>(MaxWorkDateRow))
            {
                DateTime dtTime = DayProperty.GetValue<DateTime?>(MaxWorkDateRow).Value;
                return dtTime.Date + dtBaseDate.Value.TimeOfDay;  // "日期+时间"工作
            }

            // Inside the bounds, a missing InterId returns dtDefaultDate instead of clamping.
            TryGetDateEntityRowByInterId(lResultInterId, out dyBaseDateRow);
            return dyBaseDateRow == null ? dtDefaultDate : DayProperty.GetValue<DateTime?>(dyBaseDateRow).Value.Date + dtBaseDate.Value.TimeOfDay;  // "日期+时间"工作
        }

        /// <summary>
        /// 获取两个工作日之间的自然日差异
        /// </summary>
        /// <param name="lSrcInterId">原始日期对象的内码</param>
        /// <param name="lDstInterId">目标日期对象的内码</param>
        /// <returns></returns>
        public long GetNaturalDays(long lSrcInterId, long lDstInterId)
        {
            DynamicObject objSrcDayRow = null;
            DynamicObject objDstDayRow = null;

            // If either id is missing or non-positive, the result is 0, the same value as two rows
            // sharing one DayId.
            TryGetDateEntityRowByInterId(lSrcInterId, out objSrcDayRow);
            TryGetDateEntityRowByInterId(lDstInterId, out objDstDayRow);

            if (objSrcDayRow == null || objDstDayRow == null)
            {
                return 0;
            }
            else
            {
                // The distance is measured in DayId, not InterId, and has no sign. Example: DayId
                // 40 and DayId 45 give 5, whichever one is the source.
                return Math.Abs(DayIdProperty.GetValue<long>(objSrcDayRow) - DayIdProperty.GetValue<long>(objDstDayRow));
            }
        }

        /// <summary>
        /// Per-week caches of the earliest and latest rows. ParseCalendarData clears them, and a
        /// stored entry may be a null row.
        /// </summary>
        private Dictionary<long, DynamicObject> dctMinDateInfoByWeekId = new Dictionary<long, DynamicObject>();
        private Dictionary<long, DynamicObject> dctMaxDateInfoByWeekId = new Dictionary<long, DynamicObject>();
        private Dictionary<long, IGrouping<long, DynamicObject>> dctEntityDataByWeekId = new Dictionary<long, IGrouping<long, DynamicObject>>();

        /// <summary>
        /// 获取制定周编码对应的时间范围
        /// </summary>
        /// <param name="lWeekId">周编码</param>
        /// <param name="minDateRow">返回对应的最小日期数据行</param>
        /// <param name="maxDateRow">返回对应的最大日期数据行</param>
        public void GetDateScopeByWeekId(long lWeekId, out DynamicObject minDateRow, out DynamicObject maxDateRow)
        {
            // A cache hit returns at once. On a miss with no group for the id, minDateRow stays
            // null and nothing is cached, so the next call tries again.
            if (!dctMinDateInfoByWeekId.TryGetValue(lWeekId, out minDateRow))
            {
                IGrouping<long, DynamicObject> igEntityDatas = null;
                if (dctEntityDataByWeekId.TryGetValue(lWeekId, out igEntityDatas))
                {
                    // Day is read by casting each row to WorkCalCustomBillView.WorkCalData. The
                    // resulting date is then mapped back through calendarEntityDataDict, so the
                    // returned object is the row stored there.
                    DateTime? dtMinDate = igEntityDatas.Min(o => ((WorkCalCustomBillView.WorkCalData)o).Day);
                    calendarEntityDataDict.TryGetValue(dtMinDate.Value.Date, out minDateRow);
                    dctMinDateInfoByWeekId[lWeekId] = minDateRow;
                }
            }

            // The max side is cached separately, so one side can be cached while the other is
            // still computed.
            if (!dctMaxDateInfoByWeekId.TryGetValue(lWeekId, out maxDateRow))
            {
                IGrouping<long, DynamicObject> igEntityDatas = null;
                if (dctEntityDataByWeekId.TryGetValue(lWeekId, out igEntityDatas))
                {
                    DateTime? dtMaxDate = igEntityDatas.Max(o => ((WorkCalCustomBillView.WorkCalData)o).Day);
                    calendarEntityDataDict.TryGetValue(dtMaxDate.Value.Date, out maxDateRow);
                    dctMaxDateInfoByWeekId[lWeekId] = maxDateRow;
                }
            }
        }

        /// <summary>
        /// Month counterparts of the week caches and groups; ParseCalendarData clears and rebuilds
        /// them the same way.
        /// </summary>
        private Dictionary<long, DynamicObject> dctMinDateInfoByMonthId = new Dictionary<long, DynamicObject>();
        private Dictionary<long, DynamicObject> dctMaxDateInfoByMonthId = new Dictionary<long, DynamicObject>();
        private Dictionary<long, IGrouping<long, DynamicObject>> dctEntityDataByMonthId = new Dictionary<long, IGrouping<long, DynamicObject>>();

        /// <summary>
        /// 获取制定月份编码对应的时间范围
        /// </summary>
        /// <param name="lMonthId">月份编码</param>
        /// <param name="minDateRow">返回对应的最小日期数据行</param>
        /// <param name="maxDateRow">返回对应的最大日期数据行</param>
        public void GetDateScopeByMonthId(long lMonthId, out DynamicObject minDateRow, out DynamicObject maxDateRow)
        {
            // Same steps as the week version, using the MonthId groups and the month caches.
            if (!dctMinDateInfoByMonthId.TryGetValue(lMonthId, out minDateRow))
            {
                IGrouping<long, DynamicObject> igEntityDatas = null;
                if (dctEntityDataByMonthId.TryGetValue(lMonthId, out igEntityDatas))
                {
                    DateTime? dtMinDate = igEntityDatas.Min(o => ((WorkCalCustomBillView.WorkCalData)o).Day);
                    calendarEntityDataDict.TryGetValue(dtMinDate.Value.Date, out minDateRow);
                    dctMinDateInfoByMonthId[lMonthId] = minDateRow;
                }
            }

            if (!dctMaxDateInfoByMonthId.TryGetValue(lMonthId, out maxDateRow))
            {
                IGrouping<long, DynamicObject> igEntityDatas = null;
                if (dctEntityDataByMonthId.TryGetValue(lMonthId, out igEntityDatas))
                {
                    DateTime? dtMaxDate = igEntityDatas.Max(o => ((WorkCalCustomBillView.WorkCalData)o).Day);
                    calendarEntityDataDict.TryGetValue(dtMaxDate.Value.Date, out maxDateRow);
                    dctMaxDateInfoByMonthId[lMonthId] = maxDateRow;
                }
            }
        }

        /// <summary>
        /// Year caches and groups. ParseCalendarData fills dctEntityDataByYearId, while
        /// GetDateScopeByYearId builds its own grouping.
        /// </summary>
        private Dictionary<long, DynamicObject> dctMinDateInfoByYearId = new Dictionary<long, DynamicObject>();
        private Dictionary<long, DynamicObject> dctMaxDateInfoByYearId = new Dictionary<long, DynamicObject>();
        private Dictionary<long, IGrouping<long, DynamicObject>> dctEntityDataByYearId = new Dictionary<long, IGrouping<long, DynamicObject>>();

        /// <summary>
        /// 获取制定年份编码对应的时间范围
        /// </summary>
        /// <param name="lYearId">年份编码</param>
        /// <param name="minDateRow">返回对应的最小日期数据行</param>
        /// <param name="maxDateRow">返回对应的最大日期数据行</param>
        public void GetDateScopeByYearId(long lYearId, out DynamicObject minDateRow, out DynamicObject maxDateRow)
        {
            // The year groups are rebuilt from DataEntity on every call instead of being read from
            // dctEntityDataByYearId. This needs a parsed DataEntity even when the result is
            // already cached.
            DynamicObjectCollection dyCalDataCol = DataEntity["WorkCalData"] as DynamicObjectCollection;
            Dictionary<long, IGrouping<long, DynamicObject>> dctYearGroups = dyCalDataCol.GroupBy(g => YearIdProperty.GetValue<long>(g))
                .ToDictionary(d => d.Key, d => d);

            // From here the steps match the week version, using the year caches.
            if (!dctMinDateInfoByYearId.TryGetValue(lYearId, out minDateRow))
            {
                IGrouping<long, DynamicObject> igEntityDatas = null;
                if (dctYearGroups.TryGetValue(lYearId, out igEntityDatas))
                {
                    DateTime? dtMinDate = igEntityDatas.Min(o => ((WorkCalCustomBillView.WorkCalData)o).Day);
                    calendarEntityDataDict.TryGetValue(dtMinDate.Value.Date, out minDateRow);
                    dctMinDateInfoByYearId[lYearId] = minDateRow;
                }
            }

            if (!dctMaxDateInfoByYearId.TryGetValue(lYearId, out maxDateRow))
            {
                IGrouping<long, DynamicObject> igEntityDatas = null;
                if (dctYearGroups.TryGetValue(lYearId, out igEntityDatas))
                {
                    DateTime? dtMaxDate = igEntityDatas.Max(o => ((WorkCalCustomBillView.WorkCalData)o).Day);
                    calendarEntityDataDict.TryGetValue(dtMaxDate.Value.Date, out maxDateRow);
                    dctMaxDateInfoByYearId[lYearId] = maxDateRow;
                }
            }
        }

        #endregion // End 工作日历缓存管理
    }
}
