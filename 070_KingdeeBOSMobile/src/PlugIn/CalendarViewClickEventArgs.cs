/*
 * Arguments for a calendar click. They carry the key and the selected date string, plus a start
 * and end date that callers fill in.
 */
using System;

namespace Kingdee.BOS.Mobile.PlugIn
{
    /// <summary>
    /// 点选日历控件被点击后，触发CalendarViewClick事件
    /// </summary>
    public class CalendarViewClickEventArgs : EventArgs
    {
        public string Key { get; private set; }

        public String CalendarDate { get; private set; }

        /// <summary>
        /// Stays at default(DateTime) until CalendarView.SetStartAndEndOfWeek or
        /// SetStartAndEndOfMonth fills it in from CalendarDate.
        /// </summary>
        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="key">控件key</param>
        /// <param name="calendarDate">当前选中的时间串。2018/1/1格式</param>
        public CalendarViewClickEventArgs(String key, String calendarDate)
        {
            this.Key = key;
            this.CalendarDate = calendarDate;
        }
    }
}
