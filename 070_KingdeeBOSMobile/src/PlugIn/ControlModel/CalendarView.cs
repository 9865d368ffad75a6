/*
 * Model of the calendar control. AddMarkers sends a date list to the client control through
 * FormState.InvokeControlMethod. The two SetStartAndEnd helpers work only on the server: they
 * parse the clicked date in the event arguments and write a month or week range back into its
 * StartDate and EndDate.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Globalization;


namespace Kingdee.BOS.Mobile.PlugIn.ControlModel
{
    /// <summary>
    /// 点选日历控件模型类
    /// </summary>
    public class CalendarView : Control
    {
        /// <summary>
        /// 给日历单元增加视觉标记
        /// </summary>
        /// <param name="dateList">由日期组成的集合。格式如下：{"20180101 ","20180102 "}</param>
        public void AddMarkers(List<String> dateList)
        {
            // The list is passed as one argument, so the client gets the whole collection in a
            // single call.
            FormState.InvokeControlMethod(this.ControlAppearance, "AddMarkers", new object[]
            {
                dateList
            });
        }

        /// <summary>
        /// 根据当前选中的时间计算该周在当月日期范围内的起始和终止日期（仅限自然月）
        /// </summary>
        /// <param name="e">日历被点击后的事件对象</param>
        public void SetStartAndEndOfMonth(CalendarViewClickEventArgs e)
        {
            // A blank date leaves StartDate and EndDate unchanged. Worked example: "2018/2/14"
            // gives 28 days, so the range is 2018-02-01 to 2018-02-28.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.CalendarDate))
            {
                //当前选中的日期
                DateTime currentDate = DateTime.Parse(e.CalendarDate);
                // Uses the invariant culture's calendar, so the month length does not depend on
                // the server's culture.
                System.Globalization.Calendar calendar = CultureInfo.InvariantCulture.Calendar;
                //一个月有多少天
                int daysInMonth = calendar.GetDaysInMonth(currentDate.Year, currentDate.Month);
                //某月一号
                e.StartDate = new DateTime(currentDate.Year, currentDate.Month, 1);
                //某月最后一天
                e.EndDate = calendar.AddDays(e.StartDate, daysInMonth - 1);
            }
        }

        /// <summary>
        /// 根据当前选中的时间计算该周的起始和终止日期
        /// </summary>
        /// <param name="e">日历被点击后的事件对象</param>
        public void SetStartAndEndOfWeek(CalendarViewClickEventArgs e)
        {
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.CalendarDate))
            {
                // A date string with no time part parses to midnight, so both range ends are also
                // at midnight.
                DateTime currentDate = DateTime.Parse(e.CalendarDate);
                System.Globalization.Calendar calendar = CultureInfo.InvariantCulture.Calendar;
                // Formatting with "d" gives the numeric DayOfWeek, with Sunday as 0, so weeks run
                // Sunday to Saturday. Example: 2018/1/3, a Wednesday, gives 3, so the range is
                // 2017-12-31 to 2018-01-06 and can cross a month.
                int dayOfWeek = Convert.ToInt32(calendar.GetDayOfWeek(currentDate).ToString("d"));
                e.StartDate = calendar.AddDays(currentDate, -dayOfWeek);
                e.EndDate = calendar.AddDays(e.StartDate, 6);
            }
        }
    }
}
