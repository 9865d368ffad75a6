using Newtonsoft.Json;
using System;

namespace IxbeNo.Core.Mobile.Elements
{
    /// <summary>
    /// 滚动视图
    /// </summary>
    [Serializable]
    public class ScrollView
    {
        /// <summary>
        /// 列表行单击事件key
        /// </summary>
        public const string CST_RowClickEventKey = "ScrollView_RowClickEventKey";

        /// <summary>
        /// 滚动到列表末尾加载更多事件key
        /// </summary>
        public const string CST_ScrollToEndEventKey = "ScrollView_ScrollToEndEventKey";

        /// <summary>
        /// 列表下拉刷新事件key
        /// </summary>
        public const string CST_PulldownEventKey = "ScrollView_PulldownEventKey";

        /// <summary>
        /// 构造滚动视图，初始化默认信息
        /// </summary>
        public ScrollView()
        {
            // Each event key defaults to its constant, and a non-empty key is what registers that
            // event, so clearing one here turns off row click, load-more or pull-to-refresh for
            // the view.
            RowClickEventKey = CST_RowClickEventKey;
            ScrollToEndEventKey = CST_ScrollToEndEventKey;
            PulldownEventKey = CST_PulldownEventKey;

            // Pull-to-refresh is on by default; per the load-more rule, with it off and no
            // load-more key the list never loads more.
            SupportPulldown = true;

            // These prompt texts are fixed Chinese defaults and are not loaded as localised
            // resources; callers override them for other languages.
            PullingText = "下拉即可刷新";
            PulledText = "释放即可刷新";
            LoadingText = "加载中";
            FinishedText = "没有更多了";
            BeforeLoadText = "上拉即可加载";
            // Timeout defaults to 10 and is sent as-is in the "timeout" field; no unit or range is
            // checked here.
            Timeout = 10;
        }

        /// <summary>
        /// ScrollViewId
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// 所在表单PageId
        /// </summary>
        [JsonProperty("pageId")]
        public string PageId { get; set; }

        /// <summary>
        /// 页面中所在容器Id
        /// </summary>
        [JsonProperty("containerId")]
        public string ContainerId { get; set; }

        /// <summary>
        /// 下拉刷新，拉取中文字
        /// </summary>
        [JsonProperty("pullingText")]
        public string PullingText { get; set; }

        /// <summary>
        /// 下拉刷新，拉取完成文字
        /// </summary>
        [JsonProperty("pulledText")]
        public string PulledText { get; set; }

        /// <summary>
        /// 下拉刷新完成加载中
        /// </summary>
        [JsonProperty("loadingText")]
        public string LoadingText { get; set; }

        /// <summary>
        /// 下拉刷新完成无更多文字
        /// </summary>
        [JsonProperty("finishedText")]
        public string FinishedText { get; set; }

        /// <summary>
        /// 上拉滚动加载更多前的文字
        /// </summary>
        [JsonProperty("beforeLoadText")]
        public string BeforeLoadText { get; set; }

        /// <summary>
        /// 请求超时时间
        /// </summary>
        [JsonProperty("timeout")]
        public int Timeout { get; set; }

        /// <summary>
        /// 列表行单击事件key，若此属性不为空，则将注册列表行单击事件
        /// </summary>
        [JsonProperty("rowClickEventKey")]
        public string RowClickEventKey { get; set; }

        /// <summary>
        /// 滚动到列表末尾加载更多事件key，若此属性不为空，则将注册滚动到列表末尾加载更多事件
        /// 若未启用下拉刷新也未传加载更多事件key，则不加载更多
        /// </summary>
        [JsonProperty("scrollToEndEventKey")]
        public string ScrollToEndEventKey { get; set; }

        /// <summary>
        /// 列表下拉刷新事件key，若此属性不为空，则将注册列表下拉刷新事件
        /// </summary>
        [JsonProperty("pulldownEventKey")]
        public string PulldownEventKey { get; set; }

        /// <summary>
        /// 是否开启下拉刷新功能，默认开启
        /// </summary>
        [JsonProperty("supportPulldown")]
        public bool SupportPulldown { get; set; }

        /// <summary>
        /// 卡片类型列表
        /// </summary>
        [JsonProperty("list")]
        public ScrollViewItem[] Items { get; set; }
    }

    /// <summary>
    /// ScrollView Item（可由多个Item构成卡片）
    /// </summary>
    public class ScrollViewItem
    {
        /// <summary>
        /// ScrollViewItem唯一标识
        /// </summary>
        [JsonProperty("itemId")]
        public string ItemId { get; set; }

        /// <summary>
        /// ScrollViewItem下属ScrollViewSubItem列表
        /// </summary>
        [JsonProperty("items")]
        public ScrollViewSubItem[] SubItems { get; set; }

    }

    /// <summary>
    /// ScrollView SubItem
    /// </summary>
    public class ScrollViewSubItem
    {
        /// <summary>
        /// 高亮方向枚举
        /// </summary>
        public enum HightLightType
        {
            // 两端都高亮
            all = 0,
            // 右侧文本高亮
            right = 1,
            // 左侧文本高亮
            left = 2,
            // 都不高亮
            none = 3
        }

        /// <summary>
        /// 构造ScrollView
        /// </summary>
        public ScrollViewSubItem()
        {
            // With no highlight set, the enum is sent as the string "none" through
            // StringEnumConverter, not as the number 3, so the client must accept the names.
            HighlightType = HightLightType.none;
        }

        /// <summary>
        /// 关键字 bool
        /// </summary>
        [JsonProperty("isKeyField")]
        public bool KeyWord { get; set; }

        /// <summary>
        /// 左侧文本
        /// </summary>
        [JsonProperty("leftText")]
        public string LeftText { get; set; }

        /// <summary>
        /// 右侧文本
        /// </summary>
        [JsonProperty("rightText")]
        public string RightText { get; set; }

        /// <summary>
        /// 高亮类型，为空时都不高亮
        /// </summary>
        [JsonProperty("highlightType")]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]

        public HightLightType HighlightType { get; set; }
    }

    /// <summary>
    /// ScrollView 上方提示信息
    /// </summary>
    public class ScrollViewTips
    {
        /// <summary>
        /// 构造ScrollView 提示
        /// </summary>
        /// <param name="id"></param>
        /// <param name="tips"></param>
        public ScrollViewTips(string id, string tips)
        {
            // Id must match the Id of the ScrollView the tip is shown above; both values are
            // stored unchecked and may be null.
            this.Id = id;
            this.Text = tips;
        }

        /// <summary>
        /// ScrollViewId
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// 提示信息
        /// </summary>
        [JsonProperty("text")]
        public string Text { get; set; }
    }
}
