/*
 * Describes the screening (filter) panel as Newtonsoft.Json data. Screening holds the filter
 * groups, button texts, behavior flags, theme, stacking level and an optional nested Calendar;
 * each FilterData is one titled group of options, and each DetailData is one selectable option
 * with its checked state.
 */
using Newtonsoft.Json;
using System;

namespace IxbeNo.Core.Mobile.Elements
{
    /// <summary>
    /// 筛选器
    /// </summary>
    [Serializable]
    public class Screening
    {
        public const string CST_ClickEventKey = "FilterButtonClickEventKey";

        /// <summary>
        /// Only the click event key gets a default; the bool flags start false, ZIndex starts at 0,
        /// and the texts and Filters start null.
        /// </summary>
        public Screening() { ClickEventKey = CST_ClickEventKey; }

        /// <summary>
        /// This property has no JsonProperty attribute, so under default serializer settings its
        /// JSON name is the property name itself rather than a camelCase key.
        /// </summary>
        public string ClickEventKey { get; set; }

        [JsonProperty("filters")]
        public FilterData[] Filters { get; set; }

        /// <summary>
        /// 显示详情按钮文本
        /// </summary>
        [JsonProperty("showAllText")]
        public string ShowAllText { get; set; }

        /// <summary>
        /// 隐藏详情按钮文本
        /// </summary>
        [JsonProperty("hideAllText")]
        public string HideAllText { get; set; }

        /// <summary>
        /// 取消按钮
        /// </summary>
        [JsonProperty("cancelText")]
        public string CancelText { get; set; }

        /// <summary>
        /// 确认按钮
        /// </summary>
        [JsonProperty("confirmText")]
        public string ConfirmText { get; set; }

        /// <summary>
        /// 是否允许历史返回
        /// </summary>
        [JsonProperty("historyBack")]
        public bool HistoryBack { get; set; }

        /// <summary>
        /// 是否允许回调
        /// </summary>
        [JsonProperty("callbackClose")]
        public bool CallbackClose { get; set; }

        /// <summary>
        /// 主题
        /// </summary>
        [JsonProperty("theme")]
        public string Theme { get; set; }

        /// <summary>
        /// 日历对象
        /// </summary>
        [JsonProperty("calendarOption")]
        public Calendar CalendarOption { get; set; }

        /// <summary>
        /// 层次
        /// </summary>
        [JsonProperty("zIndex")]
        public int ZIndex { get; set; }
    }

    /// <summary>
    /// Type is free text; the class does not limit it to particular single- or multi-select values.
    /// </summary>
    [Serializable]
    public class FilterData
    {
        /// <summary>
        /// 标题
        /// </summary>
        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// 多选还是单选
        /// </summary>
        [JsonProperty("type")]
        public string Type { get; set; }

        /// <summary>
        /// 是否显示所有
        /// </summary>
        [JsonProperty("showAll")]
        public bool ShowAll { get; set; }

        /// <summary>
        /// 选项
        /// </summary>
        [JsonProperty("detail")]
        public DetailData[] Detail { get; set; }
    }

    [Serializable]
    public class DetailData
    {
        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

        /// <summary>
        /// IsChecked is false unless set, so options serialize as unchecked by default.
        /// </summary>
        [JsonProperty("isChecked")]
        public bool IsChecked { get; set; }
    }

}
