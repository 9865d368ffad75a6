/*
 * Describes the filter label component as Newtonsoft.Json data. FilterLabel carries the control
 * id, its label items, the click event key and layout options, and each FilterLabelItem holds one
 * label's text, control key, value and type.
 */
using Kingdee.BOS.JSON;
using Newtonsoft.Json;
using System;

namespace IxbeNo.Core.Mobile.Elements
{
    /// <summary>
    /// 组件FilterLabel
    /// </summary>
    [Serializable]
    public class FilterLabel
    {
        public const string CST_ClickEventKey = "FilterLabelClickEventKey";

        /// <summary>
        /// New instances use CST_ClickEventKey as the click event key and start with Wrap set to
        /// true; callers may overwrite either.
        /// </summary>
        public FilterLabel() { ClickEventKey = CST_ClickEventKey; Wrap = true; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("data")]
        public FilterLabelItem[] Data { get; set; }

        /// <summary>
        /// 点击事件的Key
        /// </summary>
        [JsonProperty("clickEventKey")]
        public string ClickEventKey { get; set; }

        [JsonProperty("wrap")]
        public bool Wrap { get; set; }

        [JsonProperty("style")]
        public JSONObject Style { get; set; }
    }

    /// <summary>
    /// One label entry. Type defaults to 0 when unset, which the Type comment lists as the
    /// input-box type.
    /// </summary>
    [Serializable]
    public class FilterLabelItem
    {
        [JsonProperty("text")]
        public string Text { get; set; }

        /// <summary>
        /// 标签中控件ID
        /// </summary>
        [JsonProperty("controlKey")]
        public string ControlKey { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }

        /// <summary>
        /// 类型
        /// 0：输入框类型【暂不支持】
        /// 1：时间类型【未验证】
        /// 2：快选类型【默认】
        /// </summary>
        [JsonProperty("type")]
        public int Type { get; set; }

        /// <summary>
        /// 不可点击
        /// </summary>
        [JsonProperty("unclickable")]
        public bool UnclickAble;
    }
}
