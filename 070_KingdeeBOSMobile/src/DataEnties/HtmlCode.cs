using System.Collections.Generic;

namespace Kingdee.BOS.Mobile.DataEnties
{
    /// <summary>
    /// Holds the HTML, its initial data, and CSS and JS fragments, each in a dictionary keyed by
    /// string.
    /// </summary>
    public class HtmlCode
    {
        /// <summary>
        /// Html代码
        /// </summary>
        public string Html { get; set; }

        /// <summary>
        /// 初始化数据
        /// </summary>
        public string Data { get; set; }

        /// <summary>
        /// Css代码
        /// </summary>
        public Dictionary<string, string> CssDict { get; set; }

        /// <summary>
        /// Js代码
        /// </summary>
        public Dictionary<string, string> JsDict { get; set; }
    }
}
