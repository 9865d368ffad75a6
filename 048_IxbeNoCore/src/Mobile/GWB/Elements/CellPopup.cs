using Newtonsoft.Json;
using System;

namespace IxbeNo.Core.Mobile.GWB.Elements
{
    /// <summary>
    /// 列表行操作区域
    /// </summary>
    [Serializable]
    public class CellPopup
    {
        /// <summary>
        /// 列表行单击事件key
        /// </summary>
        public const string CST_RowClickEventKey = "CellPopup_RowClickEventKey";

        /// <summary>
        /// 列表头部新增按钮点击事件key
        /// </summary>
        public const string CST_AddClickEventKey = "CellPopup_AddClickEventKey";

        /// <summary>
        /// 构造函数
        /// </summary>
        public CellPopup()
        {
            // Both event keys default to their constants; a non-empty key registers the row click
            // or add button event on the client.
            RowClickEventKey = CST_RowClickEventKey;
            AddClickEventKey = CST_AddClickEventKey;
        }

        /// <summary>
        /// 所在表单PageId
        /// </summary>
        [JsonProperty("pageId")]
        public string PageId { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// 列表行单击事件key，若此属性不为空，则将注册列表行单击事件
        /// </summary>
        [JsonProperty("rowClickEventKey")]
        public string RowClickEventKey { get; set; }

        /// <summary>
        /// 列表头部新增按钮点击事件key，若此属性不为空，则将注册列表头部新增按钮点击事件
        /// </summary>
        [JsonProperty("addClickEventKey")]
        public string AddClickEventKey { get; set; }

        /// <summary>
        /// 列表行项
        /// </summary>
        [JsonProperty("list")]
        public CellPopupItem[] Items { get; set; }
    }

    /// <summary>
    /// 列表行操作区域
    /// </summary>
    public class CellPopupItem
    {
        /// <summary>
        /// 列表行项唯一标识
        /// </summary>
        [JsonProperty("itemId")]
        public string ItemId { get; set; }

        /// <summary>
        /// 列表行项文本
        /// </summary>
        [JsonProperty("text")]
        public string Text { get; set; }
    }
}
