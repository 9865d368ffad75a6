using Newtonsoft.Json;

namespace IxbeNo.Core.Mobile.Elements
{
    /// <summary>
    /// cellList
    /// </summary>
    public class CellList
    {
        /// <summary>
        /// Default row click key; pages that show several lists must give each its own key to tell
        /// their clicks apart.
        /// </summary>
        public const string CST_RowClickEventKey = "CellList_RowClickEventKey";

        /// <summary>
        /// Sets the default key so the client always gets a non-null event key even when the caller
        /// sets none.
        /// </summary>
        public CellList() { RowClickEventKey = CST_RowClickEventKey; }

        /// <summary>
        /// 控件ID
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// 当前分录所在的ID
        /// </summary>
        [JsonProperty("pageId")]
        public string PageId { get; set; }

        /// <summary>
        /// Div容器的ID
        /// </summary>
        [JsonProperty("containerId")]
        public string ContainerId { get; set; }

        /// <summary>
        /// 列表行点击时触发的CustomEvents的Key，用于区分其他列表的点击事件
        /// </summary>
        [JsonProperty("rowClickEventKey")]
        public string RowClickEventKey { get; set; }

        /// <summary>
        /// List数据
        /// </summary>
        [JsonProperty("list")]
        public CellListItem[] Items { get; set; }
    }

    /// <summary>
    /// CellList列表每一行的数据
    /// </summary>
    public class CellListItem
    {
        /// <summary>
        /// ItemId
        /// </summary>
        [JsonProperty("itemId")]
        public string ItemId { get; set; }

        /// <summary>
        /// 文本内容
        /// </summary>
        [JsonProperty("text")]
        public string Text{ get; set; }
    }
}
