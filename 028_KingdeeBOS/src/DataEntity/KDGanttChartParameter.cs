/*
 * Holds the settings for a Gantt chart: the visible date range, page size, two levels of time
 * scale, display switches, a checked color for non-working time, the working week and day, and a
 * list of special intervals. Most settings are public fields, so writing them raises no
 * PropertyChanged event, and callers that need a notification call RaisePropertyChanged
 * themselves. GetStrategyKey joins the two scale levels into one key. KDTimeInterval describes one
 * entry of Intervals and starts out as a working interval measured by day.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;

namespace Kingdee.BOS.DataEntity
{
    /// <summary>
    /// 甘特图参数
    /// </summary>
    public class KDGanttChartParameter : INotifyPropertyChanged
    {
        /// <summary>
        /// 属性变更时的Event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #region 配置项

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime StartTime = DateTime.Now.Date.AddDays(-5);

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndTime = DateTime.Now.Date.AddMonths(2);

        /// <summary>
        /// 每页展示的最大数量
        /// </summary>
        public int NumPerPage = 50;

        /// <summary>
        /// 时间刻度：第1级刻度=天。例如：年度、半年度、季度、月度、周、天
        /// </summary>
        public KDScaleType FirstScaleType = KDScaleType.Months;

        /// <summary>
        /// 时间刻度:第2级刻度=时。例如：年度、半年度、季度、月度、周、天、时
        /// </summary>
        public KDScaleType SecondScaleType = KDScaleType.Days;

        /// <summary>
        /// 是否显示当前时间线（当前时间线显示为加黑的红线）
        /// </summary>
        public bool IsCurrentTimeLineVisible = true;

        /// <summary>
        /// 非工作时间的背景显示为灰色。区分工作与非工作时间
        /// </summary>
        public bool IsNonworkingTimeHighlighted = true;

        /// <summary>
        /// Backing field for NonworkingTimeBackground; this initial color is returned until a value
        /// that passes the pattern check is assigned.
        /// </summary>
        private string _NonworkingTimeBackground = "#FFD3D3D3";

        /// <summary>
        /// 非工作时间背景色
        /// </summary>
        public string NonworkingTimeBackground
        {
            get { return _NonworkingTimeBackground; }
            set
            {
                // Accepts '#' followed by exactly 3, 6 or 8 hex digits, e.g. '#FFF', '#D3D3D3' or
                // '#FFD3D3D3'; anything else, such as 'gray', is dropped without error and the
                // previous color kept. A null value makes Regex.Match throw ArgumentNullException.
                var reg = new Regex("^#([0-9a-fA-F]{8}|[0-9a-fA-F]{6}|[0-9a-fA-F]{3})$");
                if (reg.Match(value).Success)
                    _NonworkingTimeBackground = value;
            }
        }

        #endregion

        #region 工作时间区间

        /// <summary>
        /// 一周的工作区间。开始时间
        /// </summary>
        public DayOfWeek WorkingWeekStart = DayOfWeek.Monday;

        /// <summary>
        /// 一周的工作区间，0 - 6 （0=周日，1=周一, 6=周六）
        /// </summary>
        public DayOfWeek WorkingWeekEnd = DayOfWeek.Friday;

        /// <summary>
        /// 每日上班的开始时间
        /// </summary>
        public DateTime WorkingDayStart = DateTime.Now.Date.AddDays(-1).AddHours(8);

        /// <summary>
        /// 每日上班的结束时间 
        /// </summary>
        public DateTime WorkingDayEnd = DateTime.Now.Date.AddDays(-1).AddHours(10);

        /// <summary>
        /// 特殊工作日/非工作时间区
        /// </summary>
        public List<KDTimeInterval> Intervals = new List<KDTimeInterval>();

        /// <summary>
        /// 获取某一天的具体时间点对象
        /// </summary>
        /// <param name="hour"></param>
        /// <param name="minute"></param>
        /// <param name="second"></param>
        /// <returns></returns>
        private static DateTime GetSpecDateTimeInDay(int hour, int minute, int second)
        {
            var date = DateTime.Now;
            try
            {
                date = DateTime.Parse($"{DateTime.Now.Year}-{DateTime.Now.Month}-{DateTime.Now.Day} {hour}:{minute}:{second}");
            }
            catch (Exception ex)
            {
                date = DateTime.Now;
            }
            return date;
        }

        #endregion

        #region 方法
        /// <summary>
        /// 获取当前级别的Key值
        /// </summary>
        /// <returns></returns>
        public string GetStrategyKey()
        {
            var ret = "";
            // Joins the two enum names with a dot, so the default scales give 'Months.Days'.
            ret = $"{FirstScaleType.ToString()}.{SecondScaleType.ToString()}";
            return ret;
        }

        #endregion

        /// <summary>
        /// 属性变更通知
        /// </summary>
        /// <param name="propertyName"></param>
        public void RaisePropertyChanged(string propertyName)
        {
            // Needed because the configuration fields raise nothing on their own; with no
            // subscriber the call does nothing.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// 用于把前台参数转换成KDScaleType。减轻于DynamicObject
        /// </summary>
        /// <param name="scale"></param>
        /// <returns></returns>
        public static KDScaleType GetKDScaleType(int scale)
        {
            KDScaleType retScale = KDScaleType.Weeks;
            try
            {
                retScale = (KDScaleType)scale;
            }
            catch
            {
                retScale = KDScaleType.Weeks;
            }
            return retScale;
        }

    }
    /// <summary>
    /// 时间区域。适用于特定的工作时间和非工作时间。
    /// </summary>
    public class KDTimeInterval
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        public KDTimeInterval()
        {
            // Each new interval counts as a working interval measured by day until its properties
            // are set.
            WorkingType = KDWorkingType.Working;
            IntervalType = KDIntervalType.Day;
        }

        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime Start
        {
            get;
            set;
        }

        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime End
        {
            get;
            set;
        }

        /// <summary>
        /// 工作类型
        /// </summary>
        public KDWorkingType WorkingType
        {
            get;
            set;
        }

        /// <summary>
        /// 区间的类型，该区间段是按照天还是周来划分的
        /// </summary>
        public KDIntervalType IntervalType
        {
            get;
            set;
        }

    }


}
