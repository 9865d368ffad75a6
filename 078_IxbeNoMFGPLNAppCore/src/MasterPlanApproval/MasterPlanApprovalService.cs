/*
 * Builds and serves a master-plan approval view. Working days from a given date are cut into day,
 * week and month columns, and those columns are cloned onto copies of form metadata. Demand,
 * plan-order and capacity-center rows are then filled with quantities or load percentages per
 * column. GetTimeZoneField yields columns whose PropertyKey names the dynamic properties that
 * BindOrderEntry, CreatePlanRows and BindCenterEntry later set, each column covering the half-open
 * range from BeginDate up to EndDate. SaveModifyDatas writes user adjustments back as plan orders
 * and reserve links inside one transaction, and both query and save report progress through a
 * TaskProgressItem looked up by task id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Transactions;
using Kingdee.BOS;
using Kingdee.BOS.App.Core.DefaultValueService;
using Kingdee.BOS.App.Core.PlugInProxy;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.Core.BD;
using IxbeNo.Core.BD.ServiceArgs;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.DynamicReport;
using IxbeNo.Core.MFG.PLN.MasterPlanApproval;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.Contracts;
using IxbeNo.MFG.Contracts.PLN;
using IxbeNo.MFG.PLN.App.Core.MasterPlanApproval.MasterPlanApprovalAction;

namespace IxbeNo.MFG.PLN.App.Core.MasterPlanApproval
{
    /// <summary>
    /// 主计划核准服务类
    /// </summary>
    public class MasterPlanApprovalService : IMasterPlanApprovalService
    {


        #region 主计划核准报表构建
        /// <summary>
        /// 数据加载页面：时间区间配置处理：获取报表字段信息 
        /// </summary>
        public List<PLNTimeZoneField> GetTimeZoneField(Context ctx, MasterPlanApprovalQueryParam queryParam, List<PLNTimeZoneSetting> timeZoneSettings)
        {
            // ret is what an early return hands back, so a query with no usable working days
            // yields an empty column list rather than null.
            List<PLNTimeZoneField> ret = new List<PLNTimeZoneField>();
            // Uses the caller's CurrDate when it is set and later than the system minimum date,
            // otherwise the server date with its time stripped; every later clamp and filter
            // measures "today" from this value.
            DateTime today = !ObjectUtils.IsNullOrEmpty(queryParam.CurrDate) && queryParam.CurrDate > KDTimeZone.MinSystemDateTime.Date ? queryParam.CurrDate : AppServiceContext.GetService<ITimeService>().GetSystemDateTime(ctx).Date;
            // 取今天及以后的工作日
            List<DateTime> WorkShopDays = queryParam.WorkShopDays.Where(w => w.Date.CompareTo(today) >= 0).ToList();
            // With no working day on or after today no column can be built. Later steps treat
            // WorkShopDays as ascending: they read positions by index and take the last element as
            // the end of the calendar.
            if (ListUtils.IsEmpty(WorkShopDays))
            {
                return ret;
            }
            // 时间跨越是否超过一年
            bool isOverOneYear = queryParam.EndDate.Year - queryParam.BeginDate.Year >= 1;
            // isOverOneYear is true whenever the range crosses a calendar year boundary, even by
            // one day (12/31 to 01/01 gives 1); titles then include the year and columns are
            // wider. curIndex is passed by reference to every slicing call, so the day, week and
            // month passes consume the working days in sequence, each starting where the previous
            // one stopped.
            int curIndex = default(int);    // 区间变换时使用的游标
            // 初始化数据
            List<PLNTimeZoneField> dayResult = new List<PLNTimeZoneField>();
            List<PLNTimeZoneField> weekResult = new List<PLNTimeZoneField>();
            List<PLNTimeZoneField> monthResult = new List<PLNTimeZoneField>();

            // Settings are split by the unit codes D, W and M and ordered by Seq; a setting with
            // any other unit is ignored. In each setting, Length is the number of units per column
            // and Number is how many columns it produces.
            List<PLNTimeZoneSetting> sortDays = timeZoneSettings.Where(w => w.Unit == "D").OrderBy(o => o.Seq).ToList();
            List<PLNTimeZoneSetting> sortWeeks = timeZoneSettings.Where(w => w.Unit == "W").OrderBy(o => o.Seq).ToList();
            List<PLNTimeZoneSetting> sortMonths = timeZoneSettings.Where(w => w.Unit == "M").OrderBy(o => o.Seq).ToList();

            // 1、处理日区间
            foreach (var daySetting in sortDays)
            {
                // Each day setting appends up to Number columns of Length working days. For
                // example, Length 1 and Number 7 gives seven single-day columns starting at the
                // first working day on or after today.
                this.ProcessDayZone(WorkShopDays, daySetting, isOverOneYear, ref dayResult, ref curIndex);
            }

            // 2、处理周区间
            foreach (var weekSetting in sortWeeks)
            {
                // The week pass receives dayResult and the last day setting so that, for natural
                // weeks, it can trim or extend the day columns in place; dayResult can therefore
                // change while this loop runs.
                this.ProcessWeekZone(WorkShopDays, weekSetting, isOverOneYear, dayResult, sortDays.LastOrDefault(), ref weekResult, ref curIndex);

                // 首个区间起始早于今天时调整为今天
                PLNTimeZoneField firstField = weekResult.FirstOrDefault();
                if (!ObjectUtils.IsNullOrEmpty(firstField))
                {
                    DateTime bDate = firstField.BeginDate;
                    if (bDate.CompareTo(today) < 0)
                    {
                        // Natural week alignment can move a week start back before today, for
                        // example to Monday when today is Wednesday. The first column is clamped
                        // to today and its title is rebuilt so the dates shown match the clamped
                        // range.
                        firstField.BeginDate = today;
                        this.BuildTitle(weekSetting, firstField, isOverOneYear);
                    }
                }
            }

            // 3、处理月区间
            foreach (var monthSetting in sortMonths)
            {
                // Mirrors the week pass with weekResult and the last week setting. With no week
                // setting, LastOrDefault gives null and the month pass leaves earlier columns
                // untouched.
                this.ProcessMonthZone(WorkShopDays, monthSetting, isOverOneYear, weekResult, sortWeeks.LastOrDefault(), ref monthResult, ref curIndex);

                // 首个区间起始早于今天时调整为今天
                PLNTimeZoneField firstField = monthResult.FirstOrDefault();
                if (!ObjectUtils.IsNullOrEmpty(firstField))
                {
                    DateTime bDate = firstField.BeginDate;
                    if (bDate.CompareTo(today) < 0)
                    {
                        // A natural month begins on the 1st, so with today at 04/17 a first column
                        // of 04/01~04/30 becomes 04/17~04/30.
                        firstField.BeginDate = today;
                        this.BuildTitle(monthSetting, firstField, isOverOneYear);
                    }
                }
            }

            // Columns are gathered here in day, week, month order; they are only put in calendar
            // order by the sort in step 5.
            ret.AddRange(dayResult);
            ret.AddRange(weekResult);
            ret.AddRange(monthResult);

            // 4、处理其他区间
            DateTime maxEndDate = ret.Max(m => m.EndDate);
            // The catch-all column starts the day after the latest column end and runs to the last
            // working day. It is added only when that start lies strictly before the last working
            // day, so a single leftover day gets no column. For example, columns ending 06/30 and
            // a last working day of 07/20 give 07/01~07/20.
            DateTime otherBDate = maxEndDate.AddDays(1);

            // The last list entry is taken as the calendar end, which relies on WorkShopDays being
            // ascending.
            DateTime maxWorkCalendarDay = WorkShopDays[WorkShopDays.Count - 1];
            TimeSpan timeSpan = otherBDate.Subtract(maxWorkCalendarDay);
            if (timeSpan.Days < 0)
            {
                PLNTimeZoneField field = new PLNTimeZoneField();
                field.BeginDate = otherBDate;
                field.EndDate = maxWorkCalendarDay;
                if (isOverOneYear)
                {
                    field.Title = string.Format(ResManager.LoadKDString("其他({0}~{1})", "015094000026995", SubSystemType.MFG), field.BeginDate.ToString("yyyy/MM/dd"), field.EndDate.ToString("yyyy/MM/dd"));
                    field.Width = 180;
                }
                else
                {
                    field.Title = string.Format(ResManager.LoadKDString("其他({0}~{1})", "015094000026995", SubSystemType.MFG), field.BeginDate.ToString("MM/dd"), field.EndDate.ToString("MM/dd"));
                    field.Width = 120;
                }
                ret.Add(field);
            }

            // 5、设置主键
            List<PLNTimeZoneField> orderResult = ret.OrderBy(o => o.BeginDate).ToList();
            int index = 1;
            foreach (var item in orderResult)
            {
                // Guid becomes the metadata field Id in AddCustomFileds, Key is appended to the
                // entity key to form the field key, and PropertyKey becomes the property name that
                // the row builders write to.
                item.Guid = SequentialGuid.NewGuid().ToString();
                item.Id = index.ToString("CUST00000");
                item.Key = $"F{item.Id}";
                item.PropertyKey = $"P{item.Id}";
                item.Seq = index;

                item.BeginDate = item.BeginDate.Date;   // 日起始不变
                // After this step EndDate is midnight of the day after the last covered day, so
                // every consumer tests dates with >= BeginDate and < EndDate. A column shown as
                // 04/01~04/07 is therefore stored as 04/01 00:00 up to 04/08 00:00.
                item.EndDate = item.EndDate.Date.AddDays(1);    // 日结束+1天，避免15日 12:10秒数据查询不到

                index++;
            }
            return orderResult;
        }

        /// <summary>
        /// 数据加载页面：时间区间配置处理：按配置构建新的BusinessInfo  这里其实要生成新的的FormMetadata，但构建了其中的一部分
        /// </summary>
        public Tuple<BusinessInfo, LayoutInfo> GetNewBusinessInfo(Context ctx, FormMetadata metaData, List<string> entityKeys, List<PLNTimeZoneField> newField, string templateFiled)
        {
            // The columns are added to a copy made by ObjectUtils.CreateCopy, and the layout is
            // taken from that same copy, so fields and appearances are registered on one matching
            // metadata pair.
            var copyMetaData = ObjectUtils.CreateCopy(metaData) as FormMetadata;
            BusinessInfo newBizInfo = copyMetaData.BusinessInfo;
            
            LayoutInfo layoutInfo = copyMetaData.GetLayoutInfo();
            foreach (string entityKey in entityKeys)
            {
                // For FCenterEntity the template becomes FTextTmp, which suits center cells whose
                // values BindCenterEntry writes as strings such as 12.50%. The parameter itself is
                // reassigned, so any entity key processed after FCenterEntity also uses FTextTmp.
                if (StringUtils.EqualsIgnoreCase(entityKey, "FCenterEntity"))
                {
                    templateFiled = "FTextTmp";
                }
                // Entity, template field and template appearance are looked up per entity key, so
                // each entity gets its own set of column fields.
                Entity entity = newBizInfo.GetEntity(entityKey);
                Field templField = newBizInfo.GetField(templateFiled);
                Appearance templAppearance = layoutInfo.GetAppearance(templateFiled);
                foreach (var field in newField)
                {
                    // The template field and its appearance are cloned once per column, so each
                    // column gets its own objects. The type checks pick the matching appearance
                    // type, and a template of any other field type adds no column for that entity.
                    if (templField is DecimalField)
                    {
                        DecimalField fieldCopy = (ObjectUtils.CreateCopy(templField) as DecimalField);
                        DecimalFieldAppearance appearance = (ObjectUtils.CreateCopy(templAppearance) as DecimalFieldAppearance);
                        this.AddCustomFileds(ctx, newBizInfo, layoutInfo, entity, entityKey, fieldCopy, appearance, field);
                    }
                    else if (templField is BaseDataField)
                    {
                        BaseDataField fieldCopy = (ObjectUtils.CreateCopy(templField) as BaseDataField);
                        BaseDataFieldAppearance appearance = (ObjectUtils.CreateCopy(templAppearance) as BaseDataFieldAppearance);
                        this.AddCustomFileds(ctx, newBizInfo, layoutInfo, entity, entityKey, fieldCopy, appearance, field);
                    }
                    else if (templField is TextField)
                    {
                        TextField fieldCopy = (ObjectUtils.CreateCopy(templField) as TextField);
                        TextFieldAppearance appearance = (ObjectUtils.CreateCopy(templAppearance) as TextFieldAppearance);
                        this.AddCustomFileds(ctx, newBizInfo, layoutInfo, entity, entityKey, fieldCopy, appearance, field);
                    }
                }

            }

            // Returns the copied BusinessInfo and LayoutInfo together, since the added fields and
            // appearances only make sense as a pair.
            return new Tuple<BusinessInfo, LayoutInfo>(newBizInfo, layoutInfo);
        }

        /// <summary>
        /// 日区间切片处理
        /// </summary>
        private void ProcessDayZone(List<DateTime> timeInfo, PLNTimeZoneSetting zoneSetting, bool isOverOneYear, ref List<PLNTimeZoneField> result, ref int refIndex, bool isCount = true)
        {
            // Slices working days, not calendar days, from the shared cursor, with each column
            // spanning Length consecutive entries of timeInfo. With isCount true it stops after
            // Number columns; with false it runs to the end of the list, as AdjustFrontFileds
            // needs when it re-slices a short subset.
            int count = 0;
            for (int i = refIndex; i < timeInfo.Count; i = refIndex)
            {
                PLNTimeZoneField field = new PLNTimeZoneField();    // 初始开始记录

                int startIndex = i;
                int maxIndex = i + zoneSetting.Length - 1;  // 日需要减去自身1天
                // Near the end the span is cut at the last entry. With 10 days, cursor 8 and
                // Length 3, maxIndex is 10 and exceeds the list, so the column covers entries 8
                // and 9.
                int endIndex = maxIndex + 1 > timeInfo.Count ? (timeInfo.Count - 1) : maxIndex;
                field.BeginDate = timeInfo[startIndex];
                field.EndDate = timeInfo[endIndex];
                this.BuildTitle(zoneSetting, field, isOverOneYear);

                // 生效下一个起始
                i += zoneSetting.Length;
                // The cursor is written back after every column so the caller and the next pass
                // resume right after it; the loop header reloads i from refIndex.
                refIndex = i;
                result.Add(field);
                count++;
                // isCount is false only in the call from AdjustFrontFileds, where every day of the
                // subset must become a column.
                if (isCount && count >= zoneSetting.Number)
                {
                    break;
                }
                // Stops once every day is used, even if fewer than Number columns were made.
                if (i >= timeInfo.Count)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// 周区间切片处理：按周维度处理
        /// </summary>
        private void ProcessWeekZone(List<DateTime> timeInfo, PLNTimeZoneSetting zoneSetting, bool isOverOneYear, 
            List<PLNTimeZoneField> frontFileds, PLNTimeZoneSetting frontZoneSetting, 
            ref List<PLNTimeZoneField> result, ref int refIndex, bool isCount = true)
        {
            // A week column starts at the cursor day and takes the following working days until
            // RptUtils.WeekOfYear has advanced by Length; the first day of that later week becomes
            // the next cursor. With Length 2 and a start in week 14, days of weeks 14 and 15 are
            // taken and the column ends at the last working day before week 16.
            int count = 0;
            for (int i = refIndex; i < timeInfo.Count; )
            {
                PLNTimeZoneField field = new PLNTimeZoneField();    // 初始开始记录

                DateTime bDate = timeInfo[i];
                field.BeginDate = bDate;
                int bWeekYear = RptUtils.WeekOfYear(bDate);

                bool isFindMax = false; // 是否找到周的最大值
                for (int j = i + 1; j < timeInfo.Count; j++)
                {
                    DateTime cDate = timeInfo[j];

                    int cWeekYear = RptUtils.WeekOfYear(cDate);
                    // For dates in a later year than the zone start, the week number is offset by
                    // the week number of the start year's last day, so weeks keep counting on; a
                    // week split by the new year is numbered in both years and counts once.
                    if (cDate.Year - bDate.Year >= 1)
                    {
                        cWeekYear += RptUtils.WeekOfYear(new DateTime(bDate.Year, 12, 31))
                            - (new DateTime(bDate.Year + 1, 1, 1).DayOfWeek == CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek ? 0 : 1);
                    }
                    // diff counts how many week numbers lie between the start day and the day
                    // being checked, using the year-adjusted number for days in the following
                    // year.
                    int diff = cWeekYear - bWeekYear;
                    if (diff >= zoneSetting.Length)
                    {
                        // 前一个就是结束值
                        field.EndDate = timeInfo[j - 1];
                        isFindMax = true;
                        // 生效下一个起始
                        i = j;
                        refIndex = i;
                        // 需要退出内部循环
                        break;
                    }
                }

                // If the list ends before the week count is reached, the column takes all
                // remaining days and the cursor moves to the end, so later passes receive no days.
                if (!isFindMax)
                {
                    // 未找到结束值，使用最后一个
                    field.EndDate = timeInfo[timeInfo.Count - 1];
                    i = timeInfo.Count;
                    refIndex = i;
                }

                #region 调整起始周期
                // With IsKeepNatural the column is widened to whole calendar weeks: the start
                // moves back to the culture's first day of week and the end moves forward to the
                // day before it. The widened range can include non-working days and days before
                // the cursor.
                if (zoneSetting.IsKeepNatural)
                {
                    DateTime startDate = field.BeginDate;
                    DateTime endDate = field.EndDate;
                    DayOfWeek currWeekStart = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
                    if (field.BeginDate.DayOfWeek == currWeekStart)
                    {
                        startDate = field.BeginDate;
                    }
                    else
                    {
                        // Searching back at most six days always reaches the first day of week,
                        // because a week has seven days.
                        for (int j = -1; j > -7; j--)
                        {
                            DateTime start = field.BeginDate.AddDays(j);
                            if (start.DayOfWeek == currWeekStart)
                            {
                                startDate = start;
                                break;  // 跳出内部循环
                            }
                        }
                    }

                    // The last day of the week is the day before FirstDayOfWeek: Monday (1) gives
                    // 0, Sunday; Sunday (0) gives -1, which is mapped to 6, Saturday.
                    int weekEndIndex = ((int)currWeekStart % 7) - 1;  // 周的最后一天
                    weekEndIndex = weekEndIndex < 0 ? 6 : weekEndIndex;
                    DayOfWeek currWeekEnd = (DayOfWeek)weekEndIndex;
                    if (field.EndDate.DayOfWeek == currWeekEnd)
                    {
                        endDate = field.EndDate;
                    }
                    else
                    {
                        for (int j = 1; j < 7; j++)
                        {
                            DateTime end = field.EndDate.AddDays(j);
                            if (end.DayOfWeek == currWeekEnd)
                            {
                                endDate = end;
                                break;  // 跳出内部循环
                            }
                        }
                    }

                    field.BeginDate = startDate;
                    field.EndDate = endDate;

                    // 非日区间，且前面信息是日数据，则调整
                    if (!ListUtils.IsEmpty(frontFileds) && !ObjectUtils.IsNullOrEmpty(frontZoneSetting))
                    {
                        // When day columns precede, AdjustFrontFileds trims the last day column
                        // that reaches into this week. If every day column begins inside this
                        // week, it instead turns the rest of the week into day columns and returns
                        // the index after them.
                        int backIndex = AdjustFrontFileds(frontFileds, field, frontZoneSetting, zoneSetting, timeInfo, isOverOneYear);
                        if (backIndex > -1)
                        {
                            // In that case this week is neither added nor counted. The shared
                            // cursor takes the returned index, and the loop continues from i,
                            // which the scan above already moved to the next week's first day or
                            // to the end of the list.
                            refIndex = backIndex;
                            continue;
                        }
                    }

                }
                #endregion
                // Titles are built after alignment so their dates and week numbers match the final
                // range.
                this.BuildTitle(zoneSetting, field, isOverOneYear);

                result.Add(field);
                count++;
                // Only columns actually added count toward Number.
                if (isCount && count >= zoneSetting.Number)
                {
                    break;
                }
                if (i >= timeInfo.Count)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// 月度区间切片处理：按月维度处理 
        /// </summary>
        internal void ProcessMonthZone(List<DateTime> timeInfo, PLNTimeZoneSetting zoneSetting, bool isOverOneYear, 
            List<PLNTimeZoneField> frontFileds, PLNTimeZoneSetting frontZoneSetting,
            ref List<PLNTimeZoneField> result, ref int refIndex, bool isCount = true)
        {
            // Slices by calendar month: a column runs until the month number advances by Length or
            // the year changes, so a column never spans a year boundary even when Length would
            // allow it. With Length 3 and a start on 11/05, the column ends at the last working
            // day of December, and January starts a new column.
            int count = 0;
            for (int i = refIndex; i < timeInfo.Count; )
            {
                PLNTimeZoneField field = new PLNTimeZoneField();    // 初始开始记录

                DateTime bDate = timeInfo[i];
                field.BeginDate = bDate;
                int bMonth = bDate.Month;

                bool isFindMax = false; // 是否找到月的最大值
                for (int j = i + 1; j < timeInfo.Count; j++)
                {
                    DateTime cDate = timeInfo[j];

                    int cMonth = cDate.Month;
                    if (cMonth - bMonth >= zoneSetting.Length || cDate.Year - bDate.Year >= 1)
                    {
                        // 前一个就是结束值
                        field.EndDate = timeInfo[j - 1];
                        isFindMax = true;
                        // 生效下一个起始
                        i = j;
                        refIndex = i;
                        // 需要退出内部循环
                        break;
                    }
                }

                // If no later month is reached, the column takes every remaining day and the
                // cursor moves to the end.
                if (!isFindMax)
                {
                    // 未找到结束值，使用最后一个
                    field.EndDate = timeInfo[timeInfo.Count - 1];
                    i = timeInfo.Count;
                    refIndex = i;
                }

                #region 调整起始月份
                if (zoneSetting.IsKeepNatural)
                {
                    // Natural months move BeginDate to the 1st and EndDate to the month's last
                    // day. For example, an end of 2024-02-10 becomes 02-01, then 03-01 after
                    // AddMonths, then 02-29, so going through the next month's 1st handles months
                    // of 28 to 31 days and leap years.
                    field.BeginDate = field.BeginDate.AddDays(1 - field.BeginDate.Day);   // 月初
                    field.EndDate = field.EndDate.AddDays(1 - field.EndDate.Day).AddMonths(1).AddDays(-1); // 月底

                    // 非周区间，且前面信息是周数据，则调整
                    if (!ListUtils.IsEmpty(frontFileds) && !ObjectUtils.IsNullOrEmpty(frontZoneSetting))
                    {
                        // The preceding week columns are trimmed against this month start. If all
                        // of them start inside the month, the rest of that month is sliced into
                        // week columns and this month column is dropped, as in ProcessWeekZone.
                        int backIndex = AdjustFrontFileds(frontFileds, field, frontZoneSetting, zoneSetting, timeInfo, isOverOneYear);
                        if (backIndex > -1)
                        {
                            refIndex = backIndex;
                            continue;
                        }
                    }
                }
                #endregion
                // The title is built only for a month that is kept, from its final aligned dates.
                this.BuildTitle(zoneSetting, field, isOverOneYear);

                result.Add(field);
                count++;
                if (isCount && count >= zoneSetting.Number)
                {
                    break;
                }
                if (i >= timeInfo.Count)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// 构建标题
        /// </summary>
        /// <param name="zoneSetting">时间区间配置</param>
        /// <param name="zonField">数据字段</param>
        /// <param name="isOverOneYear">跨度是否超过一年</param>
        internal void BuildTitle(PLNTimeZoneSetting zoneSetting, PLNTimeZoneField zonField, bool isOverOneYear)
        {
            #region 日区间构建title
            // Day columns of Length 1 show one date and longer ones show a begin~end range. The
            // year appears only when isOverOneYear, and Width grows with the longer text. Title
            // and Width are written into the field in place, so callers rebuild the title after
            // changing dates.
            if (zoneSetting.Unit == "D")
            {
                if (zoneSetting.Length <= 1)
                {
                    if (isOverOneYear)
                    {
                        zonField.Title = zonField.BeginDate.ToString("yyyy/MM/dd");
                        zonField.Width = 80;
                    }
                    else
                    {
                        zonField.Title = zonField.BeginDate.ToString("MM/dd");
                        zonField.Width = 60;
                    }
                }
                else
                {
                    if (isOverOneYear)
                    {
                        zonField.Title = string.Format("{0}~{1}", zonField.BeginDate.ToString("yyyy/MM/dd"), zonField.EndDate.ToString("yyyy/MM/dd"));
                        zonField.Width = 160;
                    }
                    else
                    {
                        zonField.Title = string.Format("{0}~{1}", zonField.BeginDate.ToString("MM/dd"), zonField.EndDate.ToString("MM/dd"));
                        zonField.Width = 120;
                    }
                }
            }
            #endregion
            #region 周、月区间构建title
            else
            {
                // Week and month titles share localized formats whose *** placeholder is replaced
                // by the unit word. start and end are week-of-year numbers for W and month numbers
                // otherwise, so any unit other than D or W is titled as months.
                string unit = zoneSetting.Unit == "W" ? ResManager.LoadKDString("周", "015094000026984", SubSystemType.MFG) : ResManager.LoadKDString("月", "015094000026985", SubSystemType.MFG);
                int start = zoneSetting.Unit == "W" ? RptUtils.WeekOfYear(zonField.BeginDate) : zonField.BeginDate.Month;
                int end = zoneSetting.Unit == "W" ? RptUtils.WeekOfYear(zonField.EndDate) : zonField.EndDate.Month;
                if (zoneSetting.Length <= 1)
                {
                    // With Length 1 only the start number appears. The year placeholder takes
                    // BeginDate's year, so a column across New Year shows its start year.
                    string yearTitleFormat = ResManager.LoadKDString("{0}年第{1}***（{2}~{3}）", "015094000026986", SubSystemType.MFG).Replace("***", unit);
                    string titleFormat = ResManager.LoadKDString("第{0}***（{1}~{2}）", "015094000026987", SubSystemType.MFG).Replace("***", unit);
                    if (isOverOneYear)
                    {
                        zonField.Title = string.Format(yearTitleFormat, zonField.BeginDate.Year, start, zonField.BeginDate.ToString("MM/dd"), zonField.EndDate.ToString("MM/dd"));
                        zonField.Width = 180;
                    }
                    else
                    {
                        zonField.Title = string.Format(titleFormat, start, zonField.BeginDate.ToString("MM/dd"), zonField.EndDate.ToString("MM/dd"));
                        zonField.Width = 140;
                    }
                }
                else
                {
                    // With Length above 1 both the start and end numbers appear, followed by the
                    // MM/dd range, for example weeks 14 to 15 with 04/01~04/14.
                    string yearTitleFormat = ResManager.LoadKDString("{0}年第{1}***~第{2}***（{3}~{4}）", "015094000026988", SubSystemType.MFG).Replace("***", unit);
                    string titleFormat = ResManager.LoadKDString("第{0}***~第{1}***（{2}~{3}）", "015094000026989", SubSystemType.MFG).Replace("***", unit);
                    if (isOverOneYear)
                    {
                        zonField.Title = string.Format(yearTitleFormat, zonField.BeginDate.Year, start, end, zonField.BeginDate.ToString("MM/dd"), zonField.EndDate.ToString("MM/dd"));
                        zonField.Width = 180;
                    }
                    else
                    {
                        zonField.Title = string.Format(titleFormat, start, end, zonField.BeginDate.ToString("MM/dd"), zonField.EndDate.ToString("MM/dd"));
                        zonField.Width = 140;
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// 调整前面的字段时间范围
        /// </summary>
        /// <param name="frontFileds">前面日后者周字段</param>
        /// <param name="backFiled">后面周后者月字段</param>
        /// <param name="frontZoneSetting">前面的字段范围设置</param>
        /// <param name="zoneSetting">后面的字段范围设置</param>
        /// <param name="timeInfo">时间表</param>
        /// <returns>返回新的游标</returns>
        private int AdjustFrontFileds(List<PLNTimeZoneField> frontFileds, PLNTimeZoneField backFiled, PLNTimeZoneSetting frontZoneSetting, PLNTimeZoneSetting zoneSetting,
            List<DateTime> timeInfo, bool isOverOneYear)
        {
            // Returns -1 when the back column can be kept, or the timeInfo index just after the
            // days it moved into front columns. Trimming changes the same field objects that
            // frontFileds holds, because newFrontFields copies only references.
            int backIndex = -1;
            if (ListUtils.IsEmpty(frontFileds) || ObjectUtils.IsNullOrEmpty(frontZoneSetting))
            {
                return backIndex;
            }
            List<PLNTimeZoneField> newFrontFields = new List<PLNTimeZoneField>();   // 拷贝一份
            newFrontFields.AddRange(frontFileds);
            // 移除超过当前的字段信息
            for (int i = newFrontFields.Count - 1; i >= 0; i--)
            {
                // Walking from the end, front columns that start on or after the back column's
                // start are dropped; the walk stops at the first earlier one, which relies on the
                // front columns being in date order.
                if (newFrontFields[i].BeginDate >= backFiled.BeginDate)
                {
                    newFrontFields.RemoveAt(i);
                    continue;
                }
                else
                {
                    break;
                }
            }
            // 调整最后一个日结束时间
            int lastIndex = newFrontFields.Count - 1;
            // Only the last kept column can reach into the back range, because earlier ones end
            // before it starts.
            if (lastIndex >= 0 && newFrontFields[lastIndex].EndDate >= backFiled.BeginDate)
            {
                // The last kept column is cut to end the day before the back column starts. A
                // front column 04/01~04/05 and a week from 04/03 give AddDays((04/03 - 04/05).Days
                // - 1) = AddDays(-3), so it ends on 04/02.
                newFrontFields[lastIndex].EndDate = newFrontFields[lastIndex].EndDate.AddDays(backFiled.BeginDate.Subtract(newFrontFields[lastIndex].EndDate).Days - 1);
                this.BuildTitle(frontZoneSetting, newFrontFields[lastIndex], isOverOneYear);
            }

            // Every front column began inside the back range. They stay in frontFileds unchanged,
            // and the working days after the last of them, within the back column's first week or
            // month, are collected to become more front columns.
            if (ListUtils.IsEmpty(newFrontFields))
            {
                // 赋值起始日
                int beginNum = zoneSetting.Unit == "W" ? RptUtils.WeekOfYear(backFiled.BeginDate) : backFiled.BeginDate.Month;

                List<DateTime> newSubTimes = new List<DateTime>();  // 补充日期子集
                // Example: day columns on Wednesday and Thursday are followed by a week widened
                // back to Monday. Both start on or after Monday, so Friday and Saturday of that
                // week are collected, backIndex becomes the index after Saturday, and they become
                // two more day columns.
                for (int k = 0; k < timeInfo.Count; k++)
                {
                    DateTime current = timeInfo[k];
                    int currNum = zoneSetting.Unit == "W" ? RptUtils.WeekOfYear(current) : current.Month;
                    TimeSpan timeSpan = current.Subtract(frontFileds[frontFileds.Count - 1].EndDate);
                    if (timeSpan.Days > 0)  // 正常应从前一个日区间末尾之后的一天开始
                    {
                        // Days after the back column's end are skipped, and the first in-range day
                        // whose week or month number differs from the back start stops the scan.
                        if (current.Subtract(backFiled.EndDate).Days <= 0)
                        {
                            if (currNum != beginNum)
                            {
                                break;   // 需要结束
                            }
                            // backIndex always points one past the last collected day, so the
                            // caller's cursor resumes right after it.
                            backIndex = k + 1;
                            newSubTimes.Add(timeInfo[k]);
                        }
                    }
                }

                int curIndex = default(int);
                // A back week turns the gap into day columns and a back month turns it into week
                // columns. Both runs start a fresh cursor at 0 on the subset, ignore Number, and
                // append to frontFileds; ProcessWeekZone gets no front data here, so it makes no
                // further adjustment.
                if (zoneSetting.Unit == "W" && !ListUtils.IsEmpty(newSubTimes))
                {
                    // 如果后面是周则表示前面需要加入日区间的数据
                    ProcessDayZone(newSubTimes, frontZoneSetting, isOverOneYear, ref frontFileds, ref curIndex, false);
                }
                if (zoneSetting.Unit == "M" && !ListUtils.IsEmpty(newSubTimes))
                {
                    ProcessWeekZone(newSubTimes, frontZoneSetting, isOverOneYear, null, null, ref frontFileds, ref curIndex, false); // 如果后面是月，则表示前面需要插入周区间的数据
                }
            }
            else
            {
                // Otherwise the caller's list is replaced with the trimmed copy, removing front
                // columns that start inside the back range, and -1 keeps the back column.
                frontFileds.Clear();
                frontFileds.AddRange(newFrontFields);
            }
            // The value becomes the shared cursor in ProcessWeekZone or ProcessMonthZone when it
            // is above -1.
            return backIndex;
        }

        /// <summary>
        /// 增加自定义字段
        /// </summary>
        private void AddCustomFileds(Context ctx, BusinessInfo newBizInfo, LayoutInfo layoutInfo, Entity entity,
            String entityKey, Field field, FieldAppearance appearance, PLNTimeZoneField zonField)
        {
            // The clone is bound to the target entity and identified by the column. Its key is the
            // entity key plus the column Key (entity key E1 and Key FCUST00001 give E1FCUST00001),
            // and PropertyName is the column PropertyKey under which row values are stored.
            field.Entity = entity;
            field.EntityKey = entityKey;
            field.Id = zonField.Guid;
            field.Name = new LocaleValue(zonField.Title, ctx.UserLocale.LCID);
            field.PropertyName = zonField.PropertyKey;
            field.Key = entityKey + zonField.Key;

            #region 设置字段位置
            // Tab and list-tab indexes are set one past the highest among all fields already in
            // the BusinessInfo. They are recomputed on every call, so columns added one after
            // another line up in the order of newField; with no fields yet both stay 1.
            var tabIndex = 1;
            var listTabIndex = 1;
            var flds = newBizInfo.Elements.Where(w => w is Field);
            if(!ListUtils.IsEmpty(flds))
            {
                listTabIndex = flds.Max(m => (m as Field).ListTabIndex) + 1;
                tabIndex = flds.Max(m => (m as Field).Tabindex) + 1;
            }
            field.ListTabIndex = listTabIndex;
            field.Tabindex = tabIndex;
            appearance.ListTabIndex = listTabIndex;
            appearance.Tabindex = tabIndex;
            #endregion

            // The appearance takes its key, Id and caption from the field so layout and business
            // element match by key. Width comes from the column width set in BuildTitle.
            appearance.Field = field;
            appearance.EntityKey = entityKey;
            appearance.Key = field.Key;
            appearance.Id = field.Id;
            appearance.Caption = field.Name;
            appearance.Field = field;
            appearance.Visible = 1023;  // VisibleProperty 可见性
            appearance.Width = new LocaleValue(zonField.Width.ToString());

            // The field and its appearance are added to the copied metadata pair that
            // GetNewBusinessInfo returns.
            newBizInfo.Add(field);

            layoutInfo.Add(appearance);
        }



        #endregion

        #region 4.1多版本主计划核准
        public List<DynamicObject> GetDailyLoad(Context ctx, DateTime currDate, List<long> centerIds)
        {
            // Delegates to MPAQueryDataAction; GetAllEntryDatas passes the same kind of rows to
            // BindCenterEntry, which reads center id, date and quantities from them.
            MPAQueryDataAction action = new MPAQueryDataAction();
            return action.GetDailyLoad(ctx, currDate, centerIds);
        }
        

        public IOperationResult SaveLineChangeEntity(List<DynamicObject> centerEntrs, Context ctx, long capCenterId)
        {
            // A non-positive center id returns the initial failed result without loading or saving
            // anything.
            IOperationResult result = new OperationResult() { IsSuccess = false };
            if (capCenterId <= 0)
            {
                return result;
            }
            FormMetadata meta = AppServiceContext.MetadataService.Load(ctx, "PLN_CompetentCenter", true) as FormMetadata;   // 主计划核准能力中心产能表达界面
            // The loaded records are typed by the form's dynamic object type, so the model proxy
            // below can edit them with that form's rules.
            List<DynamicObject> centers = AppServiceContext.ViewService.Load(ctx, new object[] { capCenterId }, meta.BusinessInfo.GetDynamicObjectType()).OfType<DynamicObject>().ToList();
            var modelProxy = new DynamicFormModelProxy();   // 动态加载数据处理
            var provider = new ForgaldeRoProvider();
            provider.Add(typeof(IDefaultValueCalculator), new DefaultValueCalculator());    // 默认值
            // The model proxy gets a default value calculator and is put in initialization mode.
            // Each loaded record becomes its DataObject in turn so MPAUpdateDataAction changes it
            // through the model, and EndIniti closes that mode before reference data is loaded and
            // the records are saved.
            modelProxy.SetContext(ctx, meta.BusinessInfo, provider);
            modelProxy.BeginIniti();
            try
            {
                centers.ForEach(lineItem =>
                {
                    modelProxy.DataObject = lineItem;
                    // Rows without data are cleared before each update, so the saved record
                    // carries only filled entries.
                    modelProxy.ClearNoDataRow();
                    MPAUpdateDataAction action = new MPAUpdateDataAction();
                    action.ChangeDataEntityUpdate(modelProxy, centerEntrs); // 更新能力中心产能记录
                });
                modelProxy.EndIniti();
                // Referenced objects are loaded onto the edited records before Save, which then
                // works with complete objects.
                AppServiceContext.DBService.LoadReferenceObject(ctx, centers.ToArray(), meta.BusinessInfo.GetDynamicObjectType(), true);
                result = AppServiceContext.SaveService.Save(ctx, meta.BusinessInfo, centers.ToArray(), null, "");
            }
            catch (Exception ex)
            {
                // Any failure is logged with message and stack, and the caller receives a failed
                // result with a general message pointing to the system log.
                LoggerWithContext.Error(ctx, "修改能力中心产能记录报错", string.Format("修改能力中心产能记录报错，{0},程序堆栈信息为{1}", ex.Message, ex.StackTrace), ex);
                result.IsSuccess = false;
                result.OperateResult.Add(new OperateResult
                {
                    Message = "修改能力中心产能记录出现异常，详细异常信息请查看系统日志",
                    MessageType = MessageType.Normal,
                    SuccessStatus = false
                });
            }
            return result;
        }

        public IOperationResult SaveModifyDatas(Context ctx, QueryResultDatas returnResult, string taskId)
        {
            // With no adjustment objects the result stays failed and nothing is read or written.
            IOperationResult result = new OperationResult { IsSuccess = false };
            List<AdjustObjectView> modifyReserveLinks = returnResult.PlanOrderAdjustObjects;
            if (ListUtils.IsEmpty(modifyReserveLinks))
            {
                return result;
            }
            // A missing progress item is replaced by a local one so the progress updates below
            // always have a target.
            TaskProgressItem taskProgressItem = AppServiceContext.GetService<ITaskProgressService>().GetTaskProgress(ctx, taskId);
            if (ObjectUtils.IsNullOrEmpty(taskProgressItem))
            {
                taskProgressItem = new TaskProgressItem();
            }
            try
            {
                taskProgressItem.ProgressValue = 2;
                taskProgressItem.Message = "正在准备数据。。。";
                // Adjustments are grouped by FAdjType: A creates plan orders, B changes existing
                // ones and C closes them; other types are ignored. Dictionary keys are unique, so
                // each branch runs at most once and closeData is assigned at most once.
                Dictionary<string, IGrouping<string, AdjustObjectView>> adjDatas = modifyReserveLinks.GroupBy(x => x.FAdjType).ToDictionary(x => x.Key);   // 以调整类型字段分组
                MPAUpdateDataAction updateDatas = new MPAUpdateDataAction();
                MPAQueryDataAction queryDataAction = new MPAQueryDataAction();
                MPAAddDataAction addDataAction = new MPAAddDataAction();
                MPACloseAction closeAction = new MPACloseAction();
                List<DynamicObject> needSaves = new List<DynamicObject>(); // 要保存的数据记录
                // The plan order form metadata drives creating, modifying, closing and saving
                // alike.
                FormMetadata metaData = AppServiceContext.MetadataService.Load(ctx, "PLN_PLANORDER", true) as FormMetadata;

                // Existing reserve links for every adjustment, and existing plan orders for B and
                // C rows, are loaded before the transaction, together with unit conversions keyed
                // by plan order id for the B branch.
                Dictionary<long, ReserveLinkView> oldReserveLinks = queryDataAction.GetAllReserveLink(modifyReserveLinks, ctx);
                List<DynamicObject> oldPlanOrders = queryDataAction.GetBillData(modifyReserveLinks.Where(x => x.FAdjType == "B" || x.FAdjType == "C").ToList(), ctx, metaData);
                Dictionary<long, UnitConvert> oldUcs = GetPlanOrderUnitConvert(ctx, oldPlanOrders);

                Dictionary<long, List<DynamicObject>> newModifyReseveLinks = new Dictionary<long, List<DynamicObject>>();
                Dictionary<long, List<AdjustObjectView>> updateModifyReseveLinks = new Dictionary<long, List<AdjustObjectView>>();
                taskProgressItem.ProgressValue = 20;
                taskProgressItem.Message = "正在数据调整。。。";
                // The writes run in a scope opened with RequiresNew, so they do not join a
                // transaction the caller may hold; Complete is reached only if no exception
                // escapes.
                using (KDTransactionScope kdtx = new KDTransactionScope(TransactionScopeOption.RequiresNew))
                {
                    List<KeyValuePair<object, object>> closeData = new List<KeyValuePair<object, object>>();
                    foreach (var item in adjDatas)
                    {
                        string type = item.Key;
                        if (type.Equals("A"))
                        {
                            needSaves.AddRange(addDataAction.CreatePlanOrder(item.Value.ToList(), ctx, metaData, ref newModifyReseveLinks));
                        }
                        else if (type.Equals("B") && !ListUtils.IsEmpty(oldPlanOrders))
                        {
                            needSaves.AddRange(updateDatas.ModifyPlanOrderData(item.Value.ToList(), ctx, oldPlanOrders, oldUcs, ref updateModifyReseveLinks));
                        }
                        else if (type.Equals("C"))
                        {
                            // Closing prepares updated plan orders for saving and hands back
                            // through closeData the source orders to close after the save.
                            needSaves.AddRange(closeAction.ClosePlanOrderUpdate(item.Value.ToList(), ctx, oldPlanOrders, metaData, out closeData));
                        }
                    }
                    taskProgressItem.ProgressValue = 50;
                    taskProgressItem.Message = ResManager.LoadKDString("正在保存更新数据。。。", "0151515153517030050493", SubSystemType.MFG);
                    // Plan orders are saved first through SaveTargetBill. Reserve link entries are
                    // built only when that save reported no validation errors and returned saved
                    // entities.
                    result = this.SaveTargetBill(needSaves, metaData, ctx);
                    if (ListUtils.IsEmpty(result.ValidationErrors) && !ListUtils.IsEmpty(result.SuccessDataEnity))
                    {
                        // 处理 PLN_RESERVELINK_LINK_BOTTOM 预留关联明细
                        if (!ListUtils.IsEmpty(newModifyReseveLinks))
                        {
                            // New link entries come from the plan orders created for A, and
                            // updates come from the orders changed for B. Both calls receive
                            // oldReserveLinks, which ReserveLinkSave then writes.
                            addDataAction.CreateReserveLinkEntryData(oldReserveLinks, newModifyReseveLinks);
                        }
                        if (!ListUtils.IsEmpty(updateModifyReseveLinks))
                        {
                            updateDatas.UpdateReserveLinkEntryData(oldReserveLinks, updateModifyReseveLinks);
                        }
                        // Errors inside ReserveLinkSave are merged into result rather than thrown,
                        // so the scope still completes.
                        ReserveLinkSave(oldReserveLinks, ctx, result, taskProgressItem); // 保存修改的关联数据
                        if (!ListUtils.IsEmpty(closeData))
                        {
                            // 关闭源头订单
                            taskProgressItem.ProgressValue = 80;
                            taskProgressItem.Message = "正在关闭订单。。。";
                            // Closing the orders gathered in the C branch runs last, and its
                            // result is merged into the save result.
                            OperationResultExt.MergeResult(result, closeAction.ClosePlanOrderUpdate(closeData, ctx, metaData));    // 关闭能力中心订单
                        }
                        taskProgressItem.ProgressValue = 90;
                        taskProgressItem.Message = "数据更新完成。。。";
                    }
                    // Complete is called on every path that reaches it, including when the
                    // plan-order save reported validation errors.
                    kdtx.Complete();
                }
            }
            catch (Exception ex)
            {
                // On an exception the result is rebuilt with a single failed entry named
                // MFG_PLN_ZJHHZ_SAVE carrying the message and stack trace, and the scope is left
                // without Complete.
                result = new OperationResult();
                result.OperateResult.Add(new OperateResult());
                result.OperateResult[0].Name = "MFG_PLN_ZJHHZ_SAVE";
                result.OperateResult[0].SuccessStatus = false;
                result.OperateResult[0].Message = ex.Message + ex.StackTrace;
                taskProgressItem.Result = result;
            }
            // Both paths end at progress 99 with the result stored on the progress item.
            taskProgressItem.ProgressValue = 99;
            taskProgressItem.Result = result;
            return result;
        }

        public IOperationResult GetEntryDatas(Context ctx, MasterPlanApprovalQueryParam queryParam, DynamicObjectType orderType, DynamicObjectType centerType, string taskId)
        {
            IOperationResult result;
            // Any exception from GetAllEntryDatas becomes a failed result named
            // MFG_PLN_ZJHHZ_QUERY, and progress always finishes at 99 with the result attached.
            TaskProgressItem taskProgressItem = AppServiceContext.GetService<ITaskProgressService>().GetTaskProgress(ctx, taskId);
            if (ObjectUtils.IsNullOrEmpty(taskProgressItem))
            {
                taskProgressItem = new TaskProgressItem();
            }
            try
            {
                result = GetAllEntryDatas(ctx, queryParam, orderType, centerType, taskProgressItem);
            }
            catch (Exception ex)
            {
                result = new OperationResult { IsSuccess = false };
                result.OperateResult.Add(new OperateResult());
                result.OperateResult[0].Name = "MFG_PLN_ZJHHZ_QUERY";
                result.OperateResult[0].SuccessStatus = false;
                result.OperateResult[0].Message = ex.Message + ex.StackTrace;
                taskProgressItem.Result = result;
            }
            taskProgressItem.ProgressValue = 99;
            taskProgressItem.Result = result;
            return result;
        }

        private IOperationResult GetAllEntryDatas(Context ctx, MasterPlanApprovalQueryParam queryParam, DynamicObjectType orderType, DynamicObjectType centerType, TaskProgressItem taskProgressItem)
        {
            // Loads in order: demand reserves, material capacity centers, seven supply reserve
            // sets, unit conversions, order rows and center rows, moving progress from 2 to 80.
            // BindOrderEntry needs the conversions and grouped supplies filled first.
            IOperationResult result = new OperationResult();
            QueryResultDatas resultData = new QueryResultDatas();
            result.IsSuccess = false;

            // 获取需求单：数据库行锁
            taskProgressItem.ProgressValue = 2;
            taskProgressItem.Message = ResManager.LoadKDString("正在获取单据需求信息。。。", "0151515153517030050487", SubSystemType.MFG);
            MPAQueryDataAction queryDataAction = new MPAQueryDataAction();
            resultData.DemandReserveDataResult = queryDataAction.GetDemandReserveData(ctx, queryParam);
            // With no demand rows, or with no capacity center for the demanded materials, a
            // warning result is merged into the progress item's result and returned; every later
            // step is skipped.
            if(ListUtils.IsEmpty(resultData.DemandReserveDataResult))
            {
                result.IsSuccess = false;
                result.OperateResult.Add(new OperateResult
                {
                    Message = ResManager.LoadKDString("主计划核准，获取不到单据的需求", "0151515153517030050488", SubSystemType.MFG),
                    MessageType = MessageType.Warning,
                    SuccessStatus = false
                });
                OperationResultExt.MergeResult(taskProgressItem.Result, result);
                return result;
            }
            // Each demand row's FID is its reserve link id, and every supply query and later
            // grouping is keyed by it.
            List<long> reserveLinkIds = resultData.DemandReserveDataResult.Select(x => x.GetDynamicValue<long>("FID")).ToList();

            taskProgressItem.ProgressValue = 20;
            taskProgressItem.Message = ResManager.LoadKDString("正在获取信息。。。", "0151515153517030050489", SubSystemType.MFG);
            List<DynamicObject> curMtrlCenters = queryDataAction.GetMaterialCenter(ctx, queryParam, resultData);
            if(ListUtils.IsEmpty(curMtrlCenters))
            {
                result.IsSuccess = false;
                result.OperateResult.Add(new OperateResult
                {
                    Message = ResManager.LoadKDString("主计划核准，获取不到需求物料的能力中心，请先创建能力中心！", "0151515153517000030696", SubSystemType.MFG),
                    MessageType = MessageType.Warning,
                    SuccessStatus = false
                });
                OperationResultExt.MergeResult(taskProgressItem.Result, result);
                return result;
            }
            #region 加载所有预留信息
            // Mo and plan supplies are each loaded twice, with the last argument false and true.
            // The two groupings are stored as the Result and All sets, which BindOrderEntry uses
            // for different totals.
            List<DynamicObject> moReserveDatas = queryDataAction.GetMoSupplyResereLinkData(ctx, reserveLinkIds, false);
            List<DynamicObject> moReserveDatasAll = queryDataAction.GetMoSupplyResereLinkData(ctx, reserveLinkIds, true);
            List<DynamicObject> subReserveDatas = queryDataAction.GetSubSupplyResereLinkData(ctx, reserveLinkIds);
            List<DynamicObject> invReserveDatas = queryDataAction.GetInvSupplyResereLinkData(ctx, reserveLinkIds);
            List<DynamicObject> planReserveDatas = queryDataAction.GetPlanSupplyResereLinkData(ctx, reserveLinkIds, false);
            List<DynamicObject> planReserveDatasAll = queryDataAction.GetPlanSupplyResereLinkData(ctx, reserveLinkIds, true);
            List<DynamicObject> reqReserveDatas = queryDataAction.GetReqSupplyResereLinkData(ctx, reserveLinkIds);
            // Each set is grouped by FID into a dictionary, empty when the query returned nothing,
            // so lookups by reserve link id can use TryGetValue.
            resultData.MoSupplyReserveDataResult = ListUtils.IsEmpty(moReserveDatas) ? new Dictionary<long, IGrouping<long, DynamicObject>>() : moReserveDatas.GroupBy(x => x.GetDynamicValue<long>("FID")).ToDictionary(x => x.Key);
            resultData.MoSupplyReserveDataAll = ListUtils.IsEmpty(moReserveDatasAll) ? new Dictionary<long, IGrouping<long, DynamicObject>>() : moReserveDatasAll.GroupBy(x => x.GetDynamicValue<long>("FID")).ToDictionary(x => x.Key);
            resultData.SubSupplyReserveDataResult = ListUtils.IsEmpty(subReserveDatas) ? new Dictionary<long, IGrouping<long, DynamicObject>>() : subReserveDatas.GroupBy(x => x.GetDynamicValue<long>("FID")).ToDictionary(x => x.Key);
            resultData.InvSupplyReserveDataResult = ListUtils.IsEmpty(invReserveDatas) ? new Dictionary<long, IGrouping<long, DynamicObject>>() : invReserveDatas.GroupBy(x => x.GetDynamicValue<long>("FID")).ToDictionary(x => x.Key);
            resultData.PlanSupplyReserveDataResult = ListUtils.IsEmpty(planReserveDatas) ? new Dictionary<long, IGrouping<long, DynamicObject>>() : planReserveDatas.GroupBy(x => x.GetDynamicValue<long>("FID")).ToDictionary(x => x.Key);
            resultData.PlanSupplyReserveDataAll = ListUtils.IsEmpty(planReserveDatasAll) ? new Dictionary<long, IGrouping<long, DynamicObject>>() : planReserveDatasAll.GroupBy(x => x.GetDynamicValue<long>("FID")).ToDictionary(x => x.Key);
            resultData.ReqSupplyReserveDataResult = ListUtils.IsEmpty(reqReserveDatas) ? new Dictionary<long, IGrouping<long, DynamicObject>>() : reqReserveDatas.GroupBy(x => x.GetDynamicValue<long>("FID")).ToDictionary(x => x.Key);
            #endregion 加载所有预留信息

            resultData.MtrlCapCenter = ListUtils.IsEmpty(curMtrlCenters) ? new List<DynamicObject>() : curMtrlCenters;
            taskProgressItem.ProgressValue = 25;
            taskProgressItem.Message = "正在加载单据物料单位换算信息。。。";
            // Must run before BindOrderEntry, which drops any demand row whose reserve link has no
            // entry in MtrlUniConvert.
            this.GetUnitConvert(ctx, resultData);


            taskProgressItem.ProgressValue = 30;
            taskProgressItem.Message = "正在加载订单表体数据。。。";
            this.BindOrderEntry(ctx, resultData, queryParam, orderType);
            taskProgressItem.ProgressValue = 50;
            taskProgressItem.Message = "正在加载能力中心表体数据。。。";
            if (!ListUtils.IsEmpty(resultData.MtrlCapCenter))
            {
                // Center rows are built per distinct center id from daily loads for the query
                // date, over the time-zone fields carried by queryParam; the loads are also kept
                // in CurDailyLoad.
                List<long> cnterIds = resultData.MtrlCapCenter.Select(x => x.GetDynamicValue<long>("FID")).Distinct().ToList();
                List<DynamicObject> curOrgDaylyLoads = queryDataAction.GetDailyLoad(ctx, queryParam.CurrDate, cnterIds); // 时间精度到天为单位
                resultData.CurDailyLoad = curOrgDaylyLoads;
                List<DynamicObject> center = this.BindCenterEntry(ctx, cnterIds, curOrgDaylyLoads, queryParam.TimeZoneField, centerType);
                resultData.CenterEntryDatas = center;
            }
            // FuncResult carries the QueryResultDatas with order rows, center rows and every
            // grouped supply set for the caller.
            result.FuncResult = resultData;
            result.IsSuccess = true;
            taskProgressItem.Result = result;
            taskProgressItem.ProgressValue = 80;
            taskProgressItem.Message = "数据加载完成。。。";
            return result;
        }

        /// <summary>
        /// 构建所有能力中心表体数据
        /// </summary>
        public List<DynamicObject> BindCenterEntry(Context ctx, List<long> centerIds, List<DynamicObject> curDailyLoad, List<PLNTimeZoneField> timeZoneField, DynamicObjectType centerType)
        {
            // Builds one row per distinct center id holding, for each column, that center's load
            // percentage as text; a center without daily loads shows 0.00% everywhere.
            List<DynamicObject> centers = new List<DynamicObject>();
            centerIds = centerIds.Distinct().ToList();
            if (ListUtils.IsEmpty(centerIds))
            {
                return centers;
            }
            // Daily loads are grouped by FCENTERID so each center reads only its own days.
            Dictionary<long, IGrouping<long, DynamicObject>> dicOrgDaylyLoads = ListUtils.IsEmpty(
                curDailyLoad) ? new Dictionary<long, IGrouping<long, DynamicObject>>() : curDailyLoad.GroupBy(x => x.GetDynamicValue<long>("FCENTERID")).ToDictionary(x => x.Key);

            foreach (long id in centerIds)
            {
                IGrouping<long, DynamicObject> curOrgDaylyLoads = null;    // 每个能力中心维护的日加载率
                dicOrgDaylyLoads.TryGetValue(id, out curOrgDaylyLoads);

                DynamicObject curCapCenter = new DynamicObject(centerType);
                // Each row is keyed by the center id under CapeCenterIdD_Id; column values are
                // then added under each column's PropertyKey.
                curCapCenter.SetDynamicObjectItemValue("CapeCenterIdD_Id", id);

                foreach (var item in timeZoneField)
                {
                    string value = "0.00%";
                    DateTime startTime = item.BeginDate;
                    DateTime endTime = item.EndDate;

                    if (!ListUtils.IsEmpty(curOrgDaylyLoads))
                    {
                        // totalNum counts calendar days in the column, using the next-day EndDate
                        // from GetTimeZoneField, so a single-day column divides by 1 and
                        // 04/01~04/07 divides by 7.
                        int totalNum = endTime.Subtract(startTime).Days;    // 区间天数

                        // Loads match when FdateTime lies in the column's half-open range.
                        var curOrderReserveLoad = curOrgDaylyLoads.ToList().Where(x => x.GetDynamicValue<DateTime>("FdateTime") >= startTime && x.GetDynamicValue<DateTime>("FdateTime") < endTime).ToList();
                        decimal curcapcity = 0;
                        decimal needloadM = 0;
                        foreach (var load in curOrderReserveLoad)
                        {
                            // 周期额定产能
                            decimal fbaseScheduleQty = load.GetDynamicValue<decimal>("fbaseScheduleQty");
                            decimal FbaseProductQty = load.GetDynamicValue<decimal>("FbaseProductQty");
                            decimal changerate = load.GetDynamicValue<decimal>("FCHANGERATE", 1);
                            // Each day's load is scheduled quantity over capacity, capacity being
                            // FbaseProductQty times FCHANGERATE. Days with zero capacity add
                            // nothing, yet still count in totalNum like days with no load.
                            curcapcity = FbaseProductQty * changerate;
                            if (curcapcity == 0)
                            {
                                continue;
                            }
                            needloadM += fbaseScheduleQty / curcapcity;
                        }
                        if (!ListUtils.IsEmpty(curOrderReserveLoad))
                        {
                            // Example: a seven-day column with two loaded days at 80/100 and
                            // 50/100 gives needloadM 1.3 and 130/7 = 18.57%. If every matched load
                            // has zero capacity, the column shows 0.00%.
                            value = ((needloadM * 100) / totalNum).ToString("f2") + "%";
                        }
                    }
                    curCapCenter.SetDynamicObjectItemValue(item.PropertyKey, value);
                }
                centers.Add(curCapCenter);
            }
            return centers;
        }

        private void GetUnitConvert(Context ctx, QueryResultDatas resultData)
        {
            List<GetUnitConvertRateArgs> args = new List<GetUnitConvertRateArgs>();
            // One request is made per distinct reserve link, converting from the demand base unit
            // to the produce unit. The result goes to MtrlUniConvert, which BindOrderEntry looks
            // up by reserve link id.
            var demands = resultData.DemandReserveDataResult.DistinctBy(x => x.GetDynamicValue<long>("FID")).ToList();
            foreach (var item in demands)
            {
                GetUnitConvertRateArgs demandItem = new GetUnitConvertRateArgs
                {
                    PrimaryKey = item.GetDynamicValue<long>("FID"),
                    MasterId = item.GetDynamicValue<long>("FMASTERID"),
                    SourceUnitId = item.GetDynamicValue<long>("FBASEDEMANDUNITID"),
                    DestUnitId = item.GetDynamicValue<long>("FPRODUCEUNITID")
                };
                args.Add(demandItem);
            }
            // 需求单物料单位到主库存单位的转换值：固定
            if (!ListUtils.IsEmpty(args))
            {
                // When there are no demand rows, no request is sent and the dictionary keeps
                // whatever value it had.
                resultData.MtrlUniConvert = AppServiceContext.BDService.GetUnitConvertRateList(ctx, args);
            }

            // 相反方向
            args.Clear();
            // The same args list is cleared and refilled for the reverse direction, from produce
            // unit to demand base unit, stored in MtrlUniConvertTBase.
            foreach (var item in demands)
            {
                GetUnitConvertRateArgs demandItem = new GetUnitConvertRateArgs
                {
                    PrimaryKey = item.GetDynamicValue<long>("FID"),
                    MasterId = item.GetDynamicValue<long>("FMASTERID"),
                    SourceUnitId = item.GetDynamicValue<long>("FPRODUCEUNITID"),
                    DestUnitId = item.GetDynamicValue<long>("FBASEDEMANDUNITID")
                };
                args.Add(demandItem);
            }
            if (!ListUtils.IsEmpty(args))
            {
                resultData.MtrlUniConvertTBase = AppServiceContext.BDService.GetUnitConvertRateList(ctx, args);
            }
        }

        /// <summary>
        /// 构建所有订单表体数据
        /// </summary>
        private void BindOrderEntry(Context ctx, QueryResultDatas resultData, MasterPlanApprovalQueryParam queryParam, DynamicObjectType orderType)
        {
            // For each demand row this adds a top-level order row followed by its plan-order child
            // rows and its capacity-center child rows; children point to the parent through
            // PARENTROWID.
            foreach (DynamicObject dataEntity in resultData.DemandReserveDataResult)
            {
                long reserveLinkId = dataEntity.GetDynamicValue<long>("FID");
                UnitConvert curMtrlUC = null;   // 物料维度单位换算信息
                long masterid = dataEntity.GetDynamicValue<long>("FMASTERID");
                // A demand row without a unit conversion is left out entirely, because every
                // quantity below may need curMtrlUC.
                if (!resultData.MtrlUniConvert.TryGetValue(reserveLinkId, out curMtrlUC))
                {
                    continue;
                }
                // 构建订单表体数据
                DynamicObject curOrderEntry = new DynamicObject(orderType);
                // The new ROWID is what the child rows of this order reference as their
                // PARENTROWID.
                string rowId = Guid.NewGuid().ToString();
                curOrderEntry.SetDynamicObjectItemValue("ROWEXPANDTYPE", 0);
                curOrderEntry.SetDynamicObjectItemValue("PARENTROWID", null);
                curOrderEntry.SetDynamicObjectItemValue("ROWID", rowId);
                curOrderEntry.SetDynamicObjectItemValue("IsSelect", false);
                curOrderEntry.SetDynamicObjectItemValue("ReqOrgId_Id", dataEntity.GetDynamicValue<long>("FDEMANDORGID"));
                curOrderEntry.SetDynamicObjectItemValue("SrcFormId_Id", dataEntity.GetDynamicValue<string>("FDEMANDFORMID"));
                // BillNo joins the demand bill number and entry sequence with a slash.
                curOrderEntry.SetDynamicObjectItemValue("BillNo", dataEntity.GetDynamicValue<string>("FDEMANDBILLNO") + "/" + dataEntity.GetDynamicValue<string>("FSEQ"));
                curOrderEntry.SetDynamicObjectItemValue("ReserveLinkId", reserveLinkId);
                curOrderEntry.SetDynamicObjectItemValue("OrderInterid", dataEntity.GetDynamicValue<long>("FDEMANDINTERID"));
                curOrderEntry.SetDynamicObjectItemValue("OrderEntryId", dataEntity.GetDynamicValue<long>("FDEMANDENTRYID"));
                curOrderEntry.SetDynamicObjectItemValue("MaterialId_Id", dataEntity.GetDynamicValue<long>("FMATERIALID"));
                curOrderEntry.SetDynamicObjectItemValue("BomId_Id", dataEntity.GetDynamicValue<long>("FBOMID"));
                curOrderEntry.SetDynamicObjectItemValue("MTONO", dataEntity.GetDynamicValue<string>("FMTONO"));
                curOrderEntry.SetDynamicObjectItemValue("DemandDatetime", dataEntity.GetDynamicValue<DateTime>("FDEMANDDATE"));   // 需求日期
                curOrderEntry.SetDynamicObjectItemValue("BaseUnitID_Id", dataEntity.GetDynamicValue<long>("FBASEDEMANDUNITID"));
                curOrderEntry.SetDynamicObjectItemValue("UnitID_Id", dataEntity.GetDynamicValue<long>("FPRODUCEUNITID"));
                curOrderEntry.SetDynamicObjectItemValue("BaseNeedQty", dataEntity.GetDynamicValue<decimal>("FBASEDEMANDQTY"));   // 基本需求数量

                #region 获取物料所有供应数据
                // Supply groups are looked up by reserve link id. plsu comes from
                // PlanSupplyReserveDataAll and plsuAll from PlanSupplyReserveDataResult, and a
                // missing group stays null and sums to 0.
                IGrouping<long, DynamicObject> mosu = null, subsu = null, reqsu = null, invsu = null, plsu = null, plsuAll = null;
                long FBASEDEMANDUNITID = dataEntity.GetDynamicValue<long>("FBASEDEMANDUNITID");
                long FPRODUCEUNITID = dataEntity.GetDynamicValue<long>("FPRODUCEUNITID");

                if (!ListUtils.IsEmpty(resultData.MoSupplyReserveDataAll))
                {
                    resultData.MoSupplyReserveDataAll.TryGetValue(reserveLinkId, out mosu);
                }
                if (!ListUtils.IsEmpty(resultData.SubSupplyReserveDataResult))
                {
                    resultData.SubSupplyReserveDataResult.TryGetValue(reserveLinkId, out subsu);
                }
                if (!ListUtils.IsEmpty(resultData.ReqSupplyReserveDataResult))
                {
                    resultData.ReqSupplyReserveDataResult.TryGetValue(reserveLinkId, out reqsu);
                }
                if (!ListUtils.IsEmpty(resultData.InvSupplyReserveDataResult))
                {
                    resultData.InvSupplyReserveDataResult.TryGetValue(reserveLinkId, out invsu);
                }
                if (!ListUtils.IsEmpty(resultData.PlanSupplyReserveDataAll))
                {
                    resultData.PlanSupplyReserveDataAll.TryGetValue(reserveLinkId, out plsu);
                }
                if (!ListUtils.IsEmpty(resultData.PlanSupplyReserveDataResult))
                {
                    resultData.PlanSupplyReserveDataResult.TryGetValue(reserveLinkId, out plsuAll);
                }

                // BasePlanQty sums plsu, while the schedule, delay and column values below use
                // mosu and plsuAll.
                decimal qtyNum = ListUtils.IsEmpty(plsu) ? 0 : plsu.Sum(x => x.GetDynamicValue<decimal>("FBASEQTY"));
                decimal baseMoQty = ListUtils.IsEmpty(mosu) ? 0 : mosu.Sum(x => x.GetDynamicValue<decimal>("FBASEQTY"));
                #region 以下都是基本单位数量，需要转换到物料单位
                decimal baseSubQty = ListUtils.IsEmpty(subsu) ? 0 : subsu.Sum(x => x.GetDynamicValue<decimal>("FBASEQTY"));
                decimal baseInvQty = ListUtils.IsEmpty(invsu) ? 0 : invsu.Sum(x => x.GetDynamicValue<decimal>("FBASEQTY"));
                decimal basePlanResultQty = ListUtils.IsEmpty(plsuAll) ? 0 : plsuAll.Sum(x => x.GetDynamicValue<decimal>("FBASEQTY"));
                decimal baseReqQty = ListUtils.IsEmpty(reqsu) ? 0 : reqsu.Sum(x => x.GetDynamicValue<decimal>("FBASEQTY"));
                #endregion
                curOrderEntry.SetDynamicObjectItemValue("BaseMoQty", baseMoQty);
                curOrderEntry.SetDynamicObjectItemValue("BaseSubQty", baseSubQty);
                curOrderEntry.SetDynamicObjectItemValue("BaseInvQty", baseInvQty);
                curOrderEntry.SetDynamicObjectItemValue("BasePlanQty", qtyNum);
                curOrderEntry.SetDynamicObjectItemValue("BaseReqQty", baseReqQty);
                #endregion
                decimal loadDelayM = 0;
                // The scheduled quantity is the Mo All supply plus the plan Result supply, less
                // everything whose FSCHEDULEDATE is before the query's CurrDate. For example, Mo
                // 100 with 30 earlier plus plan 50 gives 150 - 30 = 120, with DelayQty 30.
                decimal scheduleQty = baseMoQty + basePlanResultQty;

                if (!ListUtils.IsEmpty(mosu))
                {
                    IGrouping<long, DynamicObject> curmoReservesDelay = mosu;
                    loadDelayM = curmoReservesDelay.Where(x => x.GetDynamicValue<DateTime>("FSCHEDULEDATE") < queryParam.CurrDate).Sum(x => x.GetDynamicValue<decimal>("FBASEQTY"));
                }
                if (!ListUtils.IsEmpty(plsuAll))
                {
                    IGrouping<long, DynamicObject> curplnReservesDelay = plsuAll;
                    loadDelayM = loadDelayM + curplnReservesDelay.Where(x => x.GetDynamicValue<DateTime>("FSCHEDULEDATE") < queryParam.CurrDate).Sum(x => x.GetDynamicValue<decimal>("FBASEQTY"));
                }
                scheduleQty = scheduleQty - loadDelayM;

                decimal needValue = curOrderEntry.GetDynamicValue<decimal>("BaseNeedQty");

                decimal curScheduleQty = scheduleQty;
                decimal curNeedValue = needValue;
                decimal curMoQty = baseMoQty;
                decimal curSubQty = baseSubQty;
                decimal curInvQty = baseInvQty;
                decimal curPlanQty = qtyNum;
                decimal curReqQty = baseReqQty;
                decimal curDelayQty = loadDelayM;

                // The Base fields keep demand base-unit quantities. The display fields are
                // converted only when the demand base unit and produce unit differ; otherwise they
                // show the same numbers.
                if (FBASEDEMANDUNITID != FPRODUCEUNITID)
                {
                    curScheduleQty = curMtrlUC.ConvertQty(scheduleQty);
                    curNeedValue = curMtrlUC.ConvertQty(needValue);
                    curMoQty = curMtrlUC.ConvertQty(baseMoQty);
                    curSubQty = curMtrlUC.ConvertQty(baseSubQty);
                    curInvQty = curMtrlUC.ConvertQty(baseInvQty);
                    curPlanQty = curMtrlUC.ConvertQty(qtyNum);
                    curDelayQty = curMtrlUC.ConvertQty(loadDelayM);
                    curReqQty = curMtrlUC.ConvertQty(baseReqQty);
                }
                curOrderEntry.SetDynamicObjectItemValue("BaseScheduleQty", scheduleQty);  // 当前已排产数量-基本单位数量
                curOrderEntry.SetDynamicObjectItemValue("ScheduleQty", curScheduleQty);
                curOrderEntry.SetDynamicObjectItemValue("NeedQty", curNeedValue);
                curOrderEntry.SetDynamicObjectItemValue("MoQty", curMoQty);
                curOrderEntry.SetDynamicObjectItemValue("SubQty", curSubQty);
                curOrderEntry.SetDynamicObjectItemValue("InvQty", curInvQty);
                curOrderEntry.SetDynamicObjectItemValue("PlanQty", curPlanQty);
                curOrderEntry.SetDynamicObjectItemValue("ReqQty", curReqQty);
                curOrderEntry.SetDynamicObjectItemValue("DelayQty", curDelayQty);

                #region 构造时间字段数量
                // Each time column sums Mo and plan supply by schedule day inside the column's
                // half-open range. BeginDateTimeOfDay drops the time, so a record at 15:00 on the
                // column's last day still falls inside.
                foreach (var item in queryParam.TimeZoneField)
                {
                    decimal val = 0;
                    DateTime startTime = item.BeginDate;
                    DateTime endTime = item.EndDate;
                    val = ListUtils.IsEmpty(mosu) ? 0 : mosu.Where(
                        x => x.GetDynamicValue<DateTime>("FSCHEDULEDATE").BeginDateTimeOfDay() >= startTime
                        && x.GetDynamicValue<DateTime>("FSCHEDULEDATE").BeginDateTimeOfDay() < endTime).Sum(
                        x => x.GetDynamicValue<decimal>("FBASEQTY"));   // 工单
                    val = val + (ListUtils.IsEmpty(plsuAll) ? 0 : plsuAll.Where(
                        x => x.GetDynamicValue<DateTime>("FSCHEDULEDATE").BeginDateTimeOfDay() >= startTime
                        && x.GetDynamicValue<DateTime>("FSCHEDULEDATE").BeginDateTimeOfDay() < endTime).Sum(
                        x => x.GetDynamicValue<decimal>("FBASEQTY")));   // 计划订单
                    decimal qty = val;
                    if (FBASEDEMANDUNITID != FPRODUCEUNITID)
                    {
                        qty = curMtrlUC.ConvertQty(val);
                    }

                    curOrderEntry.SetDynamicObjectItemValue(item.PropertyKey, qty);
                }
                #endregion

                // The parent is added before its children, so in OrderEntryDatas every order row
                // is directly followed by its plan and center rows.
                resultData.OrderEntryDatas.Add(curOrderEntry);

                #region 构建对应的计划订单数据
                // Plan-order child rows come from the same plsuAll group used in the totals above.
                if (!ListUtils.IsEmpty(plsuAll))
                {
                    CreatePlanRows(curOrderEntry, plsuAll.ToList(), resultData, queryParam, curMtrlUC);
                }
                #endregion

                #region 构建对应的能力中心数据
                // Centers holding plan supplies with FRELEASESTATUS 0, FFORBIDSTATUS A and
                // FDOCUMENTSTATUS C already appear as plan-order rows through the same filter in
                // CreatePlanRows, so they are removed from the center rows.
                List<long> plnCenterIds = ListUtils.IsEmpty(plsuAll) ? new List<long>() : plsuAll.Where(
                    x => x.GetDynamicValue<string>("FRELEASESTATUS") == "0" &&
                    x.GetDynamicValue<string>("FFORBIDSTATUS") == "A" &&
                    x.GetDynamicValue<string>("FDOCUMENTSTATUS") == "C").Select(x => x.GetDynamicValue<long>("FCENTERID")).ToList();  // 需要排除的能力中心ID

                IGrouping<long, DynamicObject> curCapMtrls;
                List<DynamicObject> curAllCenters = new List<DynamicObject>();
                // Capacity centers are matched to the demand by material master id; this grouping
                // is rebuilt for every demand row.
                var dictionary = resultData.MtrlCapCenter.GroupBy(x => x.GetDynamicValue<long>("FMASTERID")).ToDictionary(x => x.Key);
                if (dictionary.TryGetValue(masterid, out curCapMtrls))
                {
                    curAllCenters = curCapMtrls.ToList();   // 物料维度可能订单存在的所有能力中心
                    if (!ListUtils.IsEmpty(plnCenterIds))
                    {
                        // RemoveAll works on the list copied by ToList, so the grouped capacity
                        // centers themselves stay unchanged for later demand rows.
                        curAllCenters.RemoveAll(x => plnCenterIds.Contains(x.GetDynamicValue<long>("FID")));
                    }
                }
                if (!ListUtils.IsEmpty(curAllCenters))
                {
                    CreateCenterRows(curOrderEntry, curAllCenters, resultData, curMtrlUC);
                }
                #endregion
            }
        }

        /// <summary>
        /// 构建某笔订单下所有计划订单数量信息
        /// </summary>
        /// <param name="parentOrderEntry">订单父节点信息</param>
        /// <param name="plnDatas">当前预留为计划订单数据</param>
        /// <param name="resultData">最终返回数据</param>
        /// <param name="queryParam">查询参数</param>
        /// <param name="curMtrlUC">物料维度单位转换信息</param>
        private void CreatePlanRows(DynamicObject parentOrderEntry, List<DynamicObject> plnDatas, QueryResultDatas resultData, MasterPlanApprovalQueryParam queryParam, UnitConvert curMtrlUC)
        {
            // Only plan supplies passing the status filter count. One child row is made per
            // capacity center, so several plan supplies on one center share a single row.
            if (ListUtils.IsEmpty(plnDatas) || ObjectUtils.IsNullOrEmpty(parentOrderEntry))
            {
                return;
            }
            Dictionary<long, IGrouping<long, DynamicObject>> dictionary = plnDatas.Where(
                x => x.GetDynamicValue<string>("FRELEASESTATUS") == "0" &&
                x.GetDynamicValue<string>("FFORBIDSTATUS") == "A" &&
                x.GetDynamicValue<string>("FDOCUMENTSTATUS") == "C").GroupBy(x => x.GetDynamicValue<long>("FCENTERID")).ToDictionary(x => x.Key);    // 计划订单在每个中心的数据
            foreach (var curPlnOrder in dictionary)
            {
                // 某个计划订单相关信息
                DynamicObject curPlanOrderRow = new DynamicObject(parentOrderEntry.DynamicObjectType);
                // The reserve link id and FBASEPRDQTY come from the first record in the center's
                // group.
                long reserveLinkId = curPlnOrder.Value.FirstOrDefault().GetDynamicValue<long>("FID");
                decimal planOrderQty = curPlnOrder.Value.FirstOrDefault().GetDynamicValue<decimal>("FBASEPRDQTY");
                string rowId = Guid.NewGuid().ToString();
                long baseUnitId = parentOrderEntry.GetDynamicValue<long>("BaseUnitID_Id");
                long unitId = parentOrderEntry.GetDynamicValue<long>("UnitID_Id");
                curPlanOrderRow.SetDynamicObjectItemValue("ROWEXPANDTYPE", 0);
                curPlanOrderRow.SetDynamicObjectItemValue("PARENTROWID", parentOrderEntry.GetDynamicValue<string>("ROWID"));
                curPlanOrderRow.SetDynamicObjectItemValue("ROWID", rowId);
                curPlanOrderRow.SetDynamicObjectItemValue("IsSelect", false);
                curPlanOrderRow.SetDynamicObjectItemValue("UnitID_Id", unitId);
                curPlanOrderRow.SetDynamicObjectItemValue("BaseUnitID_Id", baseUnitId);
                curPlanOrderRow.SetDynamicObjectItemValue("CapCenterId_Id", curPlnOrder.Key);
                curPlanOrderRow.SetDynamicObjectItemValue("ReserveLinkId", reserveLinkId);
                curPlanOrderRow.SetDynamicObjectItemValue("BaseProducQty", planOrderQty); // 计划产量=生产数量，基本单位的值
                curPlanOrderRow.SetDynamicObjectItemValue("MaterialId_Id", parentOrderEntry.GetDynamicValue<long>("MaterialId_Id"));
                // ProducQty is converted to the produce unit only when the parent's base unit and
                // unit differ.
                decimal realProdNum = planOrderQty;
                if (baseUnitId != unitId)
                {
                    realProdNum = curMtrlUC.ConvertQty(planOrderQty);
                }
                curPlanOrderRow.SetDynamicObjectItemValue("ProducQty", realProdNum);

                #region 构建时间字段值
                foreach (var item in queryParam.TimeZoneField)
                {
                    decimal val = 0;
                    DateTime startTime = item.BeginDate;
                    DateTime endTime = item.EndDate;

                    // Column values sum every record of the group whose schedule day lies in the
                    // column's range.
                    foreach (var temp in curPlnOrder.Value)
                    {
                        if (temp.GetDynamicValue<DateTime>("FSCHEDULEDATE").BeginDateTimeOfDay() >= startTime &&
                            temp.GetDynamicValue<DateTime>("FSCHEDULEDATE").BeginDateTimeOfDay() < endTime)
                        {
                            val += temp.GetDynamicValue<decimal>("FBASEQTY");
                        }
                    }

                    decimal qty = val;
                    if (baseUnitId != unitId)
                    {
                        qty = curMtrlUC.ConvertQty(val);
                    }
                    curPlanOrderRow.SetDynamicObjectItemValue(item.PropertyKey, qty);
                }
                #endregion
                // Plan rows are appended right after their parent order row in OrderEntryDatas.
                resultData.OrderEntryDatas.Add(curPlanOrderRow);
            }
        }

        /// <summary>
        /// 构建某笔订单下的所有能力中心数据信息
        /// </summary>
        /// <param name="parentOrderEntry">订单父节点信息</param>
        /// <param name="curAllCenters">能力中心数据</param>
        /// <param name="resultData">构造的数据结果，用于最终返回的</param>
        private void CreateCenterRows(DynamicObject parentOrderEntry, List<DynamicObject> curAllCenters, QueryResultDatas resultData, UnitConvert curMtrlUC)
        {
            if (ListUtils.IsEmpty(curAllCenters))
            {
                return;
            }
            // When a center appears several times for the material, only the record with the
            // earliest FEFFECTDATE is used; a single record is taken as is.
            Dictionary<long, IGrouping<long, DynamicObject>> curCentersDict = curAllCenters.GroupBy(x => x.GetDynamicValue<long>("FID")).ToDictionary(x => x.Key); // 每个能力中心独立计算
            List<DynamicObject> curCentersReal = new List<DynamicObject>(); // 主组织替代组织过滤后的能力中心
            foreach (var center in curCentersDict)
            {
                if (center.Value.Count() == 1)
                {
                    curCentersReal.Add(center.Value.FirstOrDefault());
                    continue;
                }
                curCentersReal.Add(center.Value.OrderBy(x => x.GetDynamicValue<DateTime>("FEFFECTDATE")).FirstOrDefault());
            }

            foreach (DynamicObject centerData in curCentersReal)
            {
                long curCenterId = centerData.GetDynamicValue<long>("FID");
                // FBASEQTY of the center record is the rated capacity shown as BaseProducQty;
                // these rows receive no time column values.
                decimal qty = centerData.GetDynamicValue<decimal>("FBASEQTY");
                DynamicObject curCapCenter = new DynamicObject(parentOrderEntry.DynamicObjectType);
                string rowId = Guid.NewGuid().ToString();
                long curBaseUintId = parentOrderEntry.GetDynamicValue<long>("BaseUnitID_Id");
                long curUintId = parentOrderEntry.GetDynamicValue<long>("UnitID_Id");
                curCapCenter.SetDynamicObjectItemValue("ROWEXPANDTYPE", 0);

                curCapCenter.SetDynamicObjectItemValue("PARENTROWID", parentOrderEntry.GetDynamicValue<string>("ROWID"));
                curCapCenter.SetDynamicObjectItemValue("ROWID", rowId);
                curCapCenter.SetDynamicObjectItemValue("IsSelect", false);
                curCapCenter.SetDynamicObjectItemValue("CapCenterId_Id", curCenterId);
                curCapCenter.SetDynamicObjectItemValue("UnitID_Id", curUintId);
                curCapCenter.SetDynamicObjectItemValue("BaseUnitID_Id", curBaseUintId);
                curCapCenter.SetDynamicObjectItemValue("MaterialId_Id", parentOrderEntry.GetDynamicValue<long>("MaterialId_Id"));
                // Center rows carry the parent's reserve link id, so an adjustment on them can be
                // tied back to the demand.
                curCapCenter.SetDynamicObjectItemValue("ReserveLinkId", parentOrderEntry.GetDynamicValue<long>("ReserveLinkId"));
                curCapCenter.SetDynamicObjectItemValue("BaseProducQty", qty);   // 额定产能
                decimal showQty = qty;
                if (curBaseUintId != curUintId)
                {
                    showQty = curMtrlUC.ConvertQty(qty);
                }
                curCapCenter.SetDynamicObjectItemValue("ProducQty", showQty);
                resultData.OrderEntryDatas.Add(curCapCenter);
            }
        }

        private IOperationResult SaveTargetBill(IEnumerable<DynamicObject> lstTargetBill, FormMetadata metaData, Context ctx)
        {
            // The option sets IgnoreReserveLinkChangeService and ignores warnings, while reserve
            // links are written separately by ReserveLinkSave after this save.
            OperateOption option = OperateOption.Create();
            option.SetVariableValue("IgnoreReserveLinkChangeService", true);
            OperateOptionUtils.SetIgnoreWarning(option, true);
            return AppServiceContext.SaveService.Save(ctx, metaData.BusinessInfo, lstTargetBill.ToArray(), option, "");
        }

        /// <summary>
        /// 获取计划订单单位换算信息
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="oldPlanOrder">计划订单动态对象集合</param>
        /// <returns>计划订单单位转换</returns>
        private Dictionary<long, UnitConvert> GetPlanOrderUnitConvert(Context ctx, List<DynamicObject> oldPlanOrder)
        {
            // One request is made per plan order, keyed by its ID, from BaseUnitId_Id to UnitID_Id
            // for the material's MsterId. The returned dictionary is keyed by plan order id, which
            // is how ModifyPlanOrderData receives it.
            List<GetUnitConvertRateArgs> GetUnitConvertRateArgs = new List<GetUnitConvertRateArgs>();
            foreach (DynamicObject obj in oldPlanOrder)
            {
                DynamicObject material = obj.GetDynamicValue<DynamicObject>("MaterialId");

                var args = new GetUnitConvertRateArgs
                {
                    PrimaryKey = obj.GetDynamicValue<long>("ID"),   // 计划订单内码
                    MasterId = material.GetDynamicValue<long>("MsterId"),   // MasterId
                    SourceUnitId = obj.GetDynamicValue<long>("BaseUnitId_Id"),  // source这里应该是主库存单位 
                    DestUnitId = obj.GetDynamicValue<long>("UnitID_Id")   // dest这里是配置单位
                };
                GetUnitConvertRateArgs.Add(args);
            }

            return AppServiceContext.BDService.GetUnitConvertRateList(ctx, GetUnitConvertRateArgs);
        }

        #region 预留关联表维护
        /// <summary>
        /// 预留关联保存接口
        /// </summary>
        /// <param name="reserveLinks">所有要更新的预留关系</param>
        /// <param name="ctx"></param>
        /// <param name="linkResult">预留关联保存结果</param>
        /// <param name="taskProgressItem"></param>
        private void ReserveLinkSave(Dictionary<long, ReserveLinkView> reserveLinks, Context ctx, IOperationResult linkResult, TaskProgressItem taskProgressItem)
        {
            // Progress moves to 70 before reserve links are written.
            taskProgressItem.ProgressValue = 70;
            taskProgressItem.Message = "预留数据更新。。。";
            try
            {
                FormMetadata metaData = AppServiceContext.MetadataService.Load(ctx, "PLN_RESERVELINK", true) as FormMetadata;   // 预留保留表
                // 更新数据
                List<DynamicObject> resLinkObjs = new List<DynamicObject>();
                // Every reserve link loaded for the adjustments is saved, whether or not it was
                // changed.
                foreach (var reserveLink in reserveLinks)
                {
                    resLinkObjs.Add(reserveLink.Value);
                }
                AppServiceContext.SaveService.Save(ctx, resLinkObjs.ToArray());

                // After the first save the objects are grouped by dynamic object type, given
                // primary keys through AutoSetPrimaryKey, and written again through
                // MFGDataManagerUtil type by type.
                var group = resLinkObjs.GroupBy(p => p.DynamicObjectType);
                foreach (IGrouping<DynamicObjectType, DynamicObject> item in group)
                {
                    DynamicObject[] needSaveLinks = item.ToArray();
                    AppServiceContext.DBService.AutoSetPrimaryKey(ctx, needSaveLinks, item.Key);
                    MFGDataManagerUtil.SaveData(ctx, needSaveLinks, item.Key, true, true);
                }
            }
            catch (Exception ex)
            {
                // Errors become a failed entry with message and stack merged into linkResult
                // instead of being thrown, so the caller's flow and its transaction scope
                // continue.
                IOperationResult errorResult = new OperationResult();
                errorResult.OperateResult.Add(new OperateResult());
                errorResult.OperateResult[0].Name = "MFG_PLN_ZJHHZ_SAVE";
                errorResult.OperateResult[0].SuccessStatus = false;
                errorResult.OperateResult[0].Message = ex.Message + ex.StackTrace;
                OperationResultExt.MergeResult(linkResult, errorResult);
            }
        }
        #endregion
        #endregion
    }
}
