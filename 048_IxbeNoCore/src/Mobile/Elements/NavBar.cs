/*
 * Shapes the bottom navigation bar for the client as Newtonsoft.Json data. NavBar holds the
 * control id, the ordered NavItem entries, a focus string, the click event key and the
 * auto-highlight switch, while each NavItem pairs a control key and text with normal and
 * highlighted image addresses.
 */
using Newtonsoft.Json;
using System;

namespace IxbeNo.Core.Mobile.Elements
{
    /// <summary>
    /// 底部导航条
    /// </summary>
    [Serializable]
    public class NavBar
    {
        public const string CST_ClickEventKey = "NavBarClickEventKey";

        /// <summary>
        /// Defaults the click event key to CST_ClickEventKey and AutoHighLight to true, so both are
        /// serialized with these values unless changed.
        /// </summary>
        public NavBar() { ClickEventKey = CST_ClickEventKey; AutoHighLight = true; }

        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("data")]
        public NavItem[] Data { get; set; }

        [JsonProperty("focus")]
        public string Focus { get; set; }

        [JsonProperty("clickEventKey")]
        public string ClickEventKey { get; set; }

        [JsonProperty("autoHighLight")]
        public bool AutoHighLight { get; set; }
    }

    [Serializable]
    public class NavItem
    {
        /// <summary>
        /// 控件Key，用于外部功能处理
        /// </summary>
        [JsonProperty("controlKey")]
        public string ControlKey { get; set; }

        /// <summary>
        /// 图标名称
        /// </summary>
        [JsonProperty("text")]
        public string Text { get; set; }

        /// <summary>
        /// 图标地址
        /// </summary>
        [JsonProperty("image")]
        public string Image { get; set; }

        /// <summary>
        /// 高量图标地址
        /// </summary>
        [JsonProperty("lightImage")]
        public string LightImage { get; set; }

        /// <summary>
        /// 允许点击后更新
        /// </summary>
        [JsonProperty("pack")]
        public bool Pack { get; set; }
    }
}
