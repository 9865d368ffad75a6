using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace IxbeNo.Core.Mobile.GWB.Elements
{
    /// <summary>
    /// 工作台
    /// </summary>
    public class WorkBench
    {
        /// <summary>
        /// 工作台单击事件key
        /// </summary>
        public const string WorkBench_ClickEventKey = "WorkBench_ClickEventKey";

        /// <summary>
        /// 构造函数
        /// </summary>
        public WorkBench()
        {
            // The click event key defaults to the constant; set it to another key to route clicks
            // to a different handler.
            EventKey = WorkBench_ClickEventKey;
        }

        /// <summary>
        /// 工作台ID
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// 页面Id
        /// </summary>
        [JsonProperty("pageId")]
        public string PageId { get; set; }

        /// <summary>
        /// 所在容器Id
        /// </summary>
        [JsonProperty("containerId")]
        public string ContainerId { get; set; }

        /// <summary>
        /// 事件Key
        /// </summary>
        [JsonProperty("eventKey")]
        public string EventKey { get; set; }

        /// <summary>
        /// 待办事项列表
        /// </summary>
        [JsonProperty("items")]
        public List<WorkBenchItem> Items { get; set; }

        /// <summary>
        /// 应用列表
        /// </summary>
        [JsonProperty("appList")]
        public List<WorkBenchApp> Apps { get; set; }

        /// <summary>
        /// 错误信息，当此属性不为空时，将显示错误信息
        /// 此时错误信息以文本方式输出，若要展示其它形式，可以在错误文本内拼接html、url等形式落地
        /// </summary>
        [JsonProperty("error")]
        public string Error { get; set; }
    }

    /// <summary>
    /// 待办项
    /// </summary>
    public class WorkBenchItem
    {
        /// <summary>
        /// 待办项ID
        /// </summary>
        [JsonProperty("itemId")]
        public string ItemId { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        [JsonProperty("title")]
        public string Title { get; set; }
    }

    /// <summary>
    /// 应用项
    /// </summary>
    public class WorkBenchApp
    {
        /// <summary>
        /// AppId
        /// </summary>
        [JsonProperty("appId")]
        public string AppId { get; set; }

        /// <summary>
        /// 应用名称
        /// </summary>
        [JsonProperty("appName")]
        public string AppName { get; set; }

        /// <summary>
        /// 应用类型
        /// </summary>
        [JsonProperty("appType")]
        public MobileEnums.AppType AppType { get; set; }

        /// <summary>
        /// 图标Url
        /// </summary>
        [JsonProperty("logo")]
        public string Logo { get; set; }

        /// <summary>
        /// 参数
        /// </summary>
        [JsonProperty("option")]
        public JObject Option { get; set; }
    }
}
