/*
 * Defines the calendar options that Newtonsoft.Json serializes for the mobile calendar component,
 * including the range prompts in RangeIndicator. Display texts are not stored. The today label,
 * weekday headers and range prompts are loaded from localized resources on every get, and the year
 * and month formats take a localized pattern whenever they are assigned, so the JSON carries
 * resource texts rather than caller input.
 */
using Kingdee.BOS.Resource;
using Newtonsoft.Json;
using System;

namespace IxbeNo.Core.Mobile.Elements
{
    /// <summary>
    /// 日历
    /// </summary>
    [Serializable]
    public class Calendar
    {
        /// <summary>
        /// 日期类型
        /// 年月日
        /// 年月 不支持
        /// 年 不支持
        /// 年月周 不支持
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// 今天的提示文本
        /// </summary>
        [JsonProperty("todayFormat")]
        public string TodayFormat
        {
            get
            {
                // The interpolation wraps a single lookup, so a null lookup result reaches the
                // client as an empty string.
                return $"{ResManager.LoadKDString("今天","130002000021934",(SubSystemType)18)}";
            }
        }

        /// <summary>
        /// 年份文案格式
        /// </summary>
        [JsonProperty("yearFormat")]
        public string YearFormat { get => _yearFormat;
            set
            {
                _yearFormat = value;
                // Overwrites the assigned value, so after any assignment the getter returns the
                // localized year pattern; before any assignment it returns null and serializes as
                // null.
                _yearFormat = ResManager.LoadKDString("YYYY年","130002000021496",(SubSystemType)18);
            } }
        private string _yearFormat;

        /// <summary>
        /// 月份文案格式
        /// </summary>
        [JsonProperty("monthFormat")]
        public string MonthFormat { get => _monthFormat;
            set
            {
                _monthFormat = value;
                // As with YearFormat, the assigned value is replaced by the localized month
                // pattern, and the field stays null until the setter runs once.
                _monthFormat = ResManager.LoadKDString("YYYY年M月", "130002000021497", (SubSystemType)18);
            } }
        private string _monthFormat;

        /// <summary>
        /// 区间指示
        /// </summary>
        [JsonProperty("rangeIndicator")]
        public RangeIndicator RangeIndicator { get; set; }

        /// <summary>
        /// 是否支持年月切换
        /// </summary>
        [JsonProperty("theme")]
        public bool Theme { get; set; }

        /// <summary>
        /// 星期标题
        /// </summary>
        [JsonProperty("week")]
        public string[] Week
        {
            get
            {
                // Builds a new seven-element array on each read, starting with Sunday, so changes
                // made to a returned array do not persist.
                return new string[] { $"{ResManager.LoadKDString("日", "130002000021489", (SubSystemType)18)}",
                $"{ResManager.LoadKDString("一", "130002000021490", (SubSystemType)18)}",
                $"{ResManager.LoadKDString("二", "130002000021491", (SubSystemType)18)}",
                $"{ResManager.LoadKDString("三", "130002000021492", (SubSystemType)18)}",
                $"{ResManager.LoadKDString("四", "130002000021493", (SubSystemType)18)}",
                $"{ResManager.LoadKDString("五", "130002000021494", (SubSystemType)18)}",
                $"{ResManager.LoadKDString("六", "130002000021495", (SubSystemType)18)}"};
            }
        }
    }

    /// <summary>
    /// Holds the range-selection prompts. Every property is get-only with no backing field, so each
    /// read returns freshly loaded resource text and nothing can be assigned.
    /// </summary>
    [Serializable]
    public class RangeIndicator
    {
        /// <summary>
        /// 开始日期提示
        /// </summary>
        [JsonProperty("start")]
        public string Start
        {
            get
            {
                return $"{ResManager.LoadKDString("开始日期", "130002000021498", (SubSystemType)18)}";
            }
        }

        /// <summary>
        /// 选中开始时间提示
        /// </summary>
        [JsonProperty("started")]
        public string Started
        {
            get
            {
                return $"{ResManager.LoadKDString("选择开始日期", "130002000021499", (SubSystemType)18)}";
            }
        }

        /// <summary>
        /// 结束日期提示
        /// </summary>
        [JsonProperty("end")]
        public string End
        {
            get
            {
                return $"{ResManager.LoadKDString("结束日期", "130002000021500", (SubSystemType)18)}";
            }
        }

        /// <summary>
        /// 选中结束时间提示
        /// </summary>
        [JsonProperty("ended")]
        public string Ended
        {
            get
            {
                return $"{ResManager.LoadKDString("选择结束日期", "130002000021501", (SubSystemType)18)}";
            }
        }

    }
}
