/*
 * Splits a list of report dates into consecutive time-zone columns and registers such columns as
 * report fields. ProcessDayZone cuts the dates into runs of a fixed number of dates, and
 * ProcessWeekZone cuts them into runs spanning a set number of calendar weeks, optionally widened
 * to whole weeks. Both advance a ref index so a caller can chain several zone settings over one
 * date list, and with counting on both stop after the setting's Number of zones. When a widened
 * week zone reaches back over zones built by the previous setting, AdjustFrontFileds trims or
 * rebuilds those earlier zones and may move the scan index. AddCustomFileds turns one zone into a
 * field plus its layout appearance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.DynamicReport;
using IxbeNo.MFG.Contracts.PLN;

namespace IxbeNo.MFG.PLN.App.Core
{
    public partial class SupplyDemandStateRptService : ISupplyDemandStateRptService
    {
        /// <summary>
        /// Makes the earlier zones end before backFiled begins and returns -1. When no earlier zone
        /// is left before backFiled, it can instead return the timeInfo index just past the dates
        /// handed to regenerated earlier zones, so the caller restarts its scan there.
        /// </summary>
        private int AdjustFrontFileds(List<PLNTimeZoneField> frontFileds, PLNTimeZoneField backFiled, PLNTimeZoneSetting frontZoneSetting, PLNTimeZoneSetting zoneSetting, List<DateTime> timeInfo, bool isOverOneYear)
        {
            int index = -1;
            // Without earlier zones or their setting there is nothing to adjust, and -1 tells the
            // caller to keep its zone as built.
            if (ListUtils.IsEmpty(frontFileds) || ObjectUtils.IsNullOrEmpty(frontZoneSetting))
            {
                return index;
            }
            // Works on a separate list so frontFileds is only replaced once trimming is known to
            // leave at least one zone.
            List<PLNTimeZoneField> result = new List<PLNTimeZoneField>();
            result.AddRange(frontFileds);
            int lastIndex;
            // Walks back from the newest zone, dropping each zone that starts on or after
            // backFiled's start; the first zone that starts earlier ends the walk, so this relies
            // on the zones being in date order.
            for (lastIndex = result.Count - 1; lastIndex >= 0; lastIndex--)
            {
                if (result[lastIndex].BeginDate >= backFiled.BeginDate)
                {
                    result.RemoveAt(lastIndex);
                }
                else
                {
                    break;
                }
            }
            // The surviving last zone may still overlap, so its end moves to the day before
            // backFiled begins. Example: end on the 10th, back zone begins on the 8th: (8 - 10) -
            // 1 = -3 days gives the 7th.
            if (lastIndex >= 0 && result[lastIndex].EndDate >= backFiled.BeginDate)
            {
                result[lastIndex].EndDate = result[lastIndex].EndDate.AddDays((backFiled.BeginDate - result[lastIndex].EndDate).Days - 1);
                BuildTitle(frontZoneSetting, result[lastIndex], isOverOneYear);
            }
            // Every earlier zone started inside backFiled, so the dates between the old last
            // earlier zone and backFiled are rebuilt with the earlier setting.
            if (ListUtils.IsEmpty(result))
            {
                // A week unit compares week numbers; any other unit compares month numbers, with
                // no check on the year.
                int backWeekOfYear = zoneSetting.Unit == "W" ? RptUtils.WeekOfYear(backFiled.BeginDate) : backFiled.BeginDate.Month;
                List<DateTime> rangeList = new List<DateTime>();
                for (int i = 0; i < timeInfo.Count; i++)
                {
                    DateTime current = timeInfo[i];
                    int weekOfYear = zoneSetting.Unit == "W" ? RptUtils.WeekOfYear(current) : current.Month;
                    TimeSpan frontEndWeekSpan = current - frontFileds[frontFileds.Count - 1].EndDate;
                    // Only dates after the last earlier zone's end and not after backFiled's end
                    // are considered. The first such date outside backFiled's starting week or
                    // month ends the scan, and index keeps pointing one past the last date taken.
                    if (frontEndWeekSpan.Days > 0 && (current - backFiled.EndDate).Days <= 0)
                    {
                        if (weekOfYear != backWeekOfYear)
                        {
                            break;
                        }
                        else
                        {
                            index = i + 1;
                            rangeList.Add(timeInfo[i]);
                        }
                    }
                }
                // count serves as the start index into rangeList, so regeneration begins at its
                // first date; the false argument lifts the Number limit.
                int count = 0;
                if (zoneSetting.Unit == "W" && !ListUtils.IsEmpty(rangeList))
                {
                    // Under a week back zone, the leftover days are split by the earlier day
                    // setting and appended to frontFileds.
                    ProcessDayZone(rangeList, frontZoneSetting, isOverOneYear, ref frontFileds, ref count, false);
                }
                if (zoneSetting.Unit == "M" && !ListUtils.IsEmpty(rangeList))
                {
                    // Under a month back zone they are split by weeks; passing no earlier zones
                    // keeps this call from adjusting again.
                    ProcessWeekZone(rangeList, frontZoneSetting, isOverOneYear, null, null, ref frontFileds, ref count, false);
                }
            }
            else
            {
                // Replaces the contents in place so the caller's own list sees the trimmed zones.
                frontFileds.Clear();
                frontFileds.AddRange(result);
            }
            return index;
        }

        /// <summary>
        /// 添加自定义列
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="newBizInfo"></param>
        /// <param name="layoutInfo"></param>
        /// <param name="entity"></param>
        /// <param name="entityKey"></param>
        /// <param name="field"></param>
        /// <param name="appearance"></param>
        /// <param name="zonField"></param>
        private void AddCustomFileds(Context ctx, BusinessInfo newBizInfo, LayoutInfo layoutInfo, Entity entity, string entityKey
            , Field field, FieldAppearance appearance, PLNTimeZoneField zonField)
        {
            field.Entity = entity;
            field.EntityKey = entityKey;
            field.Id = zonField.Guid;
            field.Name = new Kingdee.BOS.LocaleValue(zonField.Title, ctx.UserLocale.LCID);
            field.PropertyName = zonField.PropertyKey;
            field.Key = zonField.Key;
            // Tab orders are 1 when newBizInfo holds no fields, otherwise one past the highest
            // existing values. They are read before the new field is added, so it does not count
            // itself.
            int listTabIndex = 1, tabIndex = 1;
            var tabs = newBizInfo.Elements.Where(w => w is Field);
            if (!ListUtils.IsEmpty(tabs))
            {
                listTabIndex = tabs.Max(m => (m as Field).ListTabIndex) + 1;
                tabIndex = tabs.Max(m => (m as Field).Tabindex) + 1;
            }
            field.ListTabIndex = listTabIndex;
            field.Tabindex = tabIndex;
            appearance.ListTabIndex = listTabIndex;
            appearance.Tabindex = tabIndex;
            appearance.Field = field;
            appearance.EntityKey = entityKey;
            appearance.Key = field.Key;
            appearance.Id = field.Id;
            appearance.Caption = field.Name;
            appearance.Field = field;
            // Sets each of the ten lowest bits, 1023 in all.
            appearance.Visible = 1 + 2 + 4 + 8 + 16 + 32 + 64 + 128 + 256 + 512;
            appearance.Width = new LocaleValue(zonField.Width.ToString());

            // Field and appearance are added as a pair sharing Key and Id.
            newBizInfo.Add(field);
            layoutInfo.Add(appearance);
        }

        /// <summary>
        /// Cuts timeInfo from refIndex into zones of Length consecutive dates, the last one
        /// possibly shorter, and leaves refIndex at the first unused date. Example: 10 dates,
        /// Length 3, starting at 0 give zones 0-2, 3-5, 6-8 and 9-9, unless Number stops it sooner.
        /// </summary>
        private void ProcessDayZone(List<DateTime> timeInfo, PLNTimeZoneSetting zoneSetting, bool isOverOneYear,  
            ref List<PLNTimeZoneField> result, ref int refIndex, bool isCount = true)
        {
            int count = 0;
            for (int i = refIndex; i < timeInfo.Count; i = refIndex)
            {
                PLNTimeZoneField child = new PLNTimeZoneField();
                int beginIndex = i;
                // When fewer than Length dates remain, the zone ends at the last date instead of
                // running past the list.
                int endIndex = (i + zoneSetting.Length) > timeInfo.Count ? (timeInfo.Count - 1) : (i + zoneSetting.Length - 1);
                child.BeginDate = timeInfo[beginIndex];
                child.EndDate = timeInfo[endIndex];
                BuildTitle(zoneSetting, child, isOverOneYear);
                // Length must be at least 1 for the index to move forward.
                i += zoneSetting.Length;   // 处理循环索引
                // Written back on each pass so the caller resumes where this call stopped,
                // including after a Number break.
                refIndex = i;   // 根据条件设置外部循环索引
                result.Add(child);


                count++;
                bool isBreak = isCount ? count >= zoneSetting.Number : false;   // 是否根据数量跳出循环
                if(isBreak)
                {
                    break;
                }
                if(i >= timeInfo.Count)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Groups dates from refIndex into zones that each cover Length week numbers counted from
        /// the zone's first date, leaving refIndex at the first date of the next zone.
        /// </summary>
        private void ProcessWeekZone(List<DateTime> timeInfo, PLNTimeZoneSetting zoneSetting, bool isOverOneYear, List<PLNTimeZoneField> frontFileds,
            PLNTimeZoneSetting frontZoneSetting, ref List<PLNTimeZoneField> result, ref int refIndex, bool isCount = true)
        {
            int count = 0;
            for (int i = refIndex; i < timeInfo.Count; )
            {
                PLNTimeZoneField child = new PLNTimeZoneField();
                // 第一周开始时间
                DateTime firstDay = timeInfo[i];
                child.BeginDate = firstDay;
                int weekOfYear = RptUtils.WeekOfYear(firstDay);
                bool isFoundEnd = false;
                // 查找最后一周的开始星期几
                for (int j = i + 1; j < timeInfo.Count; j++)
                {
                    // 相对第一个星期，当前星期 
                    DateTime currentStart = timeInfo[j];
                    int currentWeek = RptUtils.WeekOfYear(currentStart);
                    // When the scan crosses into a later year, the week number restarts, so it is
                    // offset by the number of weeks in each earlier year to keep the difference
                    // growing; a week split by the new year is numbered in both years and counts
                    // once. Example: first day in week 50, the year's last week 53 split by the new
                    // year, current week 2 of the next year gives 2 + 52 = 54, a distance of 4.
                    if(currentStart.Year - firstDay.Year >= 1)
                    {
                        for (int year = firstDay.Year; year < currentStart.Year; year++)
                        {
                            DateTime newYear = new DateTime(year + 1, 1, 1);
                            currentWeek += RptUtils.WeekOfYear(newYear.AddDays(-1))
                                - (newYear.DayOfWeek == CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek ? 0 : 1);
                        }
                    }
                    // 是否满足周阈值
                    if (currentWeek - weekOfYear >= zoneSetting.Length)
                    {                       
                        // The first date Length or more weeks past the first date opens the next
                        // zone, so this zone ends on the date before it. Example: Length 2 and
                        // first date in week 10: the first date found in week 12 closes the zone
                        // at the previous date.
                        child.EndDate = timeInfo[j - 1];
                        isFoundEnd = true; 
                        i = j;  // 设置外部循环索引
                        refIndex = i;
                        break;
                    }
                }
                // With no such date, the zone runs to the last date and the outer loop ends.
                if (!isFoundEnd)
                {
                    // 未满足条件表示未意义分区
                    child.EndDate = timeInfo[timeInfo.Count - 1];
                    i = timeInfo.Count;
                    refIndex = i;
                }

                // Widens the zone to whole weeks: begin moves back to the culture's first day of
                // the week, and end moves forward to the day before that weekday.
                if (zoneSetting.IsKeepNatural)  // 是否到当前周起始
                {
                    DateTime start = child.BeginDate;
                    DateTime end = child.EndDate;
                    DayOfWeek dayOfWeek = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
                    if (child.BeginDate.DayOfWeek != dayOfWeek)
                    {
                        // A week start is always within six days back, so the search is bounded.
                        for (int j = -1; j > -7; j--)
                        {
                            var temp = child.BeginDate.AddDays(j);
                            if (temp.DayOfWeek == dayOfWeek)
                            {
                                start = temp;
                                break;
                            }
                        }
                    }
                    else
                    {
                        start = child.BeginDate;
                    }
                    // The week's last day is the day before FirstDayOfWeek: Monday (1) gives 0,
                    // Sunday, and Sunday (0) gives -1, wrapped to 6, Saturday.
                    int endWeekIndex = (int)dayOfWeek % 7 - 1;
                    endWeekIndex = endWeekIndex < 0 ? 6 : endWeekIndex;
                    DayOfWeek endWeek = (DayOfWeek)endWeekIndex;
                    if (child.EndDate.DayOfWeek != endWeek)
                    {
                        for (int j = 1; j < 7; j++)
                        {
                            var temp = child.EndDate.AddDays(j);
                            if (temp.DayOfWeek == endWeek)
                            {
                                end = temp;
                                break;
                            }
                        }
                    }
                    else
                    {
                        end = child.EndDate;
                    }
                    child.BeginDate = start;
                    child.EndDate = end;

                    // 重新设置前一个分区
                    if (!ListUtils.IsEmpty(frontFileds) && !ObjectUtils.IsNullOrEmpty(frontZoneSetting))
                    {
                        // A widened start can reach into dates the previous setting's zones
                        // already cover, so those zones are adjusted against this one.
                        int backIndex = AdjustFrontFileds(frontFileds, child, frontZoneSetting, zoneSetting, timeInfo, isOverOneYear);
                        // When earlier zones were rebuilt, this zone is dropped and the scan
                        // restarts at the returned index, after the dates given to the earlier
                        // zones.
                        if (backIndex > -1)
                        {
                            i = backIndex;
                            refIndex = i;
                            continue;
                        }
                    }
                }

                // The title is built after any widening so it shows the final dates.
                BuildTitle(zoneSetting, child, isOverOneYear);
                result.Add(child);

                count++;
                // With counting on, stops once Number zones exist; refIndex already points at the
                // next zone's start.
                if (isCount ? count >= zoneSetting.Number : false)
                {
                    break;
                }
                if (i >= timeInfo.Count)
                {
                    return;
                }
            }
        }
    }
}
