using Kingdee.BOS.JSON;
using Newtonsoft.Json;
using System;

namespace IxbeNo.Core.Mobile.Elements
{
    /// <summary>
    /// 单据分录基础数据结构
    /// 布局借鉴助记符
    /// 交互认识基于iOS的经验
    /// 接口契约设计 -- JDY.EntryView
    /// </summary>
    [Serializable]
    public class EntryView
    {
        /// <summary>
        /// Defaults shared by every EntryView; two entry views on one page report clicks under the
        /// same key unless one is changed.
        /// </summary>
        public const string CST_RowClickEventKey = "EntryView_RowClickEventKey";
        public const string CST_AddEventKey = "EntryView_AddEventKey";

        /// <summary>
        /// Defaults are set before initializers run, so an object initializer can still override
        /// any of them.
        /// </summary>
        public EntryView()
        {
            RowClickEventKey = CST_RowClickEventKey;
            AddEventKey = CST_AddEventKey;
            // Fixed Chinese literals that do not go through ResManager, so they are not
            // translated; set Title and AddText for other languages.
            Title = "单据明细";
            AddText = "新增";
        }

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
        /// 分录标题
        /// </summary>
        [JsonProperty("title")]
        public string Title { get; set; }

        /// <summary>
        /// 新增按钮的文案
        /// </summary>
        [JsonProperty("addText")]
        public string AddText { get; set; }

        /// <summary>
        /// 列表行点击时触发的CustomEvents的Key，用于区分其他列表的点击事件
        /// </summary>
        [JsonProperty("rowClickEventKey")]
        public string RowClickEventKey { get; set; }

        /// <summary>
        /// 添加按钮的EventKey，用于区分其他列表按钮的事件
        /// </summary>
        [JsonProperty("addEventKey")]
        public string AddEventKey { get; set; }

        /// <summary>
        /// List数据
        /// </summary>
        [JsonProperty("list")]
        public EntryViewItem[] Items { get; set; }

        /// <summary>
        /// 行操作定义
        /// </summary>
        [JsonProperty("operates")]
        public EntryOperation[] Operations { get; set; }

        /// <summary>
        /// 强调数据
        /// </summary>
        [JsonProperty("emphasis")]
        public EntryEmphasis Emphasis { get; set; }
    }

    /// <summary>
    /// 条目中的信息为简单的 区分left 和 right
    /// </summary>
    public class EntryViewItem
    {
        /// <summary>
        /// 分录行的唯一标识
        /// SubEntityId + MainEntityPKId
        /// 逻辑ID:EntryView_动态FormID_1,2,3.，简单加上 表头单据类型ID_[1,2,3,...]
        /// </summary>
        [JsonProperty("itemId")]
        public string ItemId { get; set; }

        /// <summary>
        /// 分录行号
        /// </summary>
        [JsonProperty("row")]
        public int Row { get; set; }

        /// <summary>
        /// 行支持的操作列表，对应到操作定义OperationList中的Key
        /// </summary>
        [JsonProperty("operate")]
        public string[] OperationIds { get; set; }

        /// <summary>
        /// 单据分录内容
        /// </summary>
        [JsonProperty("items")]
        public EntryViewSubItem[] SubItems { get; set; }
    }

    /// <summary>
    /// 分录的单条结构
    /// </summary>
    public class EntryViewSubItem
    {
        /// <summary>
        /// 是否为关键字段
        /// </summary>
        [JsonProperty("isKeyField")]
        public bool KeyWord { get; set; }

        /// <summary>
        /// 左侧文字
        /// </summary>
        [JsonProperty("leftText")]
        public string LeftText { get; set; }

        /// <summary>
        /// 右侧文字
        /// </summary>
        [JsonProperty("rightText")]
        public string RightText { get; set; }
    }

    /// <summary>
    /// 分录的行操作定义
    /// </summary>
    public class EntryOperation
    {
        /// <summary>
        /// 行操作的Id,唯一标识
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// 行操作的名称
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// 行操作触发的EventKey，用于区分其他列表上点击行操作的事件
        /// </summary>
        [JsonProperty("eventKey")]
        public string EventKey { get; set; }

    }

    /// <summary>
    /// 单据分录的强调信息
    /// </summary>
    public class EntryEmphasis
    {
        /// <summary>
        /// 左侧文字
        /// </summary>
        [JsonProperty("leftText")]
        public string LeftText { get; set; }

        /// <summary>
        /// 右侧文字
        /// </summary>
        [JsonProperty("rightText")]
        public string RightText { get; set; }

        /// <summary>
        /// 强调内容
        /// </summary>
        [JsonProperty("hightLight")]
        public string HightLight { get; set; }
    }
}
