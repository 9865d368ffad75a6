/*
 * Describes an interactive mobile card view that Newtonsoft.Json writes out under camel-case keys:
 * a header with title, tips, level, layout and operation buttons, and tabs of entry rows whose
 * content and detail lines are label/value pairs. Constructors give strings empty or fixed
 * defaults and lists empty instances, so a freshly built object yields empty strings and arrays
 * instead of nulls for those members. Approval settings live on the .NET object but are kept out
 * of the JSON.
 */
using Kingdee.BOS.Resource;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.Objects.Mobile
{
    [Serializable]
    public class MobileInteractionView
    {
        /// <summary>
        /// 固定事件key，点击【交互小卡片】打开表单界面
        /// </summary>
        public const string CST_ClickEventKey = "InterationView_ClickEventKey";

        /// <summary>
        /// 固定事件key，点击【交互小卡片】【分录】区域打开单据界面
        /// </summary>
        public const string CST_EntryClickEventKey = "EntryView_AddEventKey";
        /// <summary>
        /// 固定事件key，点击【交互小卡片】详情打开分录行详情界面
        /// </summary>
        public const string CST_EntryDetailClickEventKey = "InterationView_EntryDetailClickEventKey";
        /// <summary>
        /// 客户端交互界面的html路径
        /// </summary>
        public const string CST_InteractionViewHtmlPath = "../mobile/template/JdyComponent/kdvue/jdy.interationView.html";

        /// <summary>
        /// 固定jsaction 客户端初始化交互界面图片完成后调用
        /// </summary>
        public const string CST_JsAction_Init = "jdy.interationView.init";
        /// <summary>
        /// 固定jsaction 客户端初始化交互界面图片失败时调用
        /// </summary>
        public const string CST_JsAction_Error = "jdy.interationView.error";

        /// <summary>
        /// Every instance starts with the fixed event keys, a fixed Id, an empty PageId, a
        /// localized empty text and three localized navigation tips; the setters let a caller
        /// override them per view.
        /// </summary>
        public MobileInteractionView()
        {
            // Copying the constants into instance properties puts the keys into each serialized
            // view.
            ClickEventKey = CST_ClickEventKey;
            EntryClickEventKey = CST_EntryClickEventKey;
            EntryDetailClickEventKey = CST_EntryDetailClickEventKey;
            Id = "MobileInteractionView";
            // Empty rather than null, so the JSON carries a string until a caller sets a page.
            PageId = string.Empty;
            // Text is taken from ResManager when the object is constructed.
            EmptyText = ResManager.LoadKDString("暂无相关数据", "00215199000007338", SubSystemType.BOS);

            // Each tip is keyed by the same resource id passed to LoadKDString, so a reader of the
            // JSON can find each text by its id. The private setter means only this constructor
            // builds the dictionary, though its entries can still be changed.
            MutileLangTips = new Dictionary<string, string>();
            MutileLangTips.Add("00215199000007481", ResManager.LoadKDString("上一项", "00215199000007481", SubSystemType.BOS));
            MutileLangTips.Add("00215199000006731", ResManager.LoadKDString("下一项", "00215199000006731", SubSystemType.BOS));
            MutileLangTips.Add("00215199000007480", ResManager.LoadKDString("返回", "00215199000007480", SubSystemType.BOS));

            // Created here so its flags can be set without a null check; [JsonIgnore] keeps it out
            // of the JSON.
            Approve = new MobileInteractionViewApprove();
            // Empty lists serialize as [] rather than null.
            Operations = new List<MobileInteractionViewOperation>();
            EntryTabs = new List<MobileInteractionViewTab>();
        }

        /// <summary>
        /// 固定ID
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        /// <summary>
        /// 固定PageId
        /// </summary>
        [JsonProperty("pageId")]
        public string PageId { get; set; }
        /// <summary>
        /// 固定事件key，点击【交互小卡片】打开表单界面
        /// </summary>
        [JsonProperty("clickEventKey")]
        public string ClickEventKey { get; set; }

        /// <summary>
        /// 固定事件key，点击【交互小卡片】【分录】区域打开单据界面
        /// </summary>
        [JsonProperty("entryClickEventKey")]
        public string EntryClickEventKey { get; set; }
        /// <summary>
        /// 固定事件key，点击【交互小卡片】详情打开分录行详情界面
        /// </summary>
        [JsonProperty("entryDetailClickEventKey")]
        public string EntryDetailClickEventKey { get; set; }
        /// <summary>
        /// 标题
        /// </summary>
        [JsonProperty("title")]
        public string Title { get; set; }
        /// <summary>
        /// 顶部提示文字
        /// </summary>
        [JsonProperty("tips")]
        public string Tips { get; set; }
        /// <summary>
        /// 小卡片body没有数据时显示的文字
        /// </summary>
        [JsonProperty("emptyText")]
        public string EmptyText { get; set; }
        /// <summary>
        /// 基础资料处理链接多语言文本
        /// </summary>
        [JsonProperty("mutileLangTips")]
        public Dictionary<string, string> MutileLangTips { get; private set; }
        /// <summary>
        /// 级别
        /// </summary>
        [JsonProperty("level")]
        public MobileInteractionViewLevel Level { get; set; }
        /// <summary>
        /// 布局
        /// </summary>
        [JsonProperty("layout")]
        public MobileInteractionViewLayout Layout { get; set; }
        /// <summary>
        /// 审批信息
        /// </summary>
        [JsonIgnore]
        public MobileInteractionViewApprove Approve { get; set; }
        /// <summary>
        /// 操作
        /// </summary>
        [JsonProperty("operations")]
        public List<MobileInteractionViewOperation> Operations { get; set; }
        /// <summary>
        /// 分录被选中tab
        /// </summary>
        [JsonProperty("entryTabs")]
        public List<MobileInteractionViewTab> EntryTabs { get; set; }
    }
    /// <summary>
    /// Layout sections of the view, each a plain string in JSON under top, bottom and content;
    /// nothing initializes them, so unset ones serialize as null.
    /// </summary>
    [Serializable]
    public class MobileInteractionViewLayout
    {
        [JsonProperty("top")]
        public string Top { get; set; }
        [JsonProperty("bottom")]
        public string Bottom { get; set; }
        [JsonProperty("content")]
        public string Content { get; set; }
    }
    /// <summary>
    /// Approval flags with an approver id and filter; it has no JsonProperty names, and the view's
    /// Approve property is excluded from JSON.
    /// </summary>
    [Serializable]
    public class MobileInteractionViewApprove
    {
        public MobileInteractionViewApprove()
        {
            // Only the filter is initialized; the flags start false and ApproveUserId 0.
            ApproveUserFilter = string.Empty;
        }
        public bool Show { get; set; }
        public bool ShowUser { get; set; }
        public bool LockUser { get; set; }
        public bool ShowWord { get; set; }
        public long ApproveUserId { get; set; }

        public string ApproveUserFilter { get; set; }
    }


    /// <summary>
    /// A button given as key and text; both start empty so a default-built instance never
    /// serializes null for them.
    /// </summary>
    [Serializable]
    public class MobileInteractionViewOperation
    {
        public MobileInteractionViewOperation()
        {
            Key = string.Empty;
            Text = string.Empty;
        }
        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("text")]
        public string Text { get; set; }
    }
    /// <summary>
    /// Text with an optional level; constructors without a level leave Level at the enum's default
    /// value.
    /// </summary>
    [Serializable]
    public class MobileInteractionViewTextValue
    {
        public MobileInteractionViewTextValue()
        {
            Text = string.Empty;
        }

        /// <summary>
        /// Text is stored as given, null included.
        /// </summary>
        public MobileInteractionViewTextValue(string text)
        {
            Text = text;
        }

        public MobileInteractionViewTextValue(string text, MobileInteractionViewLevel level)
        {
            Text = text;
            Level = level;
        }

        [JsonProperty("text")]
        public string Text { get; set; }
        [JsonProperty("level")]
        public MobileInteractionViewLevel Level { get; set; }
    }
    /// <summary>
    /// One line with a left label and a right-hand value; fieldKey identifies the line.
    /// </summary>
    [Serializable]
    public class MobileInteractionViewTextContent
    {
        public MobileInteractionViewTextContent()
        {
            fieldKey = string.Empty;
            LeftText = string.Empty;
            // RightValue starts as an empty value, so a default-built line serializes its text and
            // level unless RightValue is replaced.
            RightValue = new MobileInteractionViewTextValue();
        }


        /// <summary>
        /// The property keeps its lower-case spelling; the JSON name is fieldKey either way.
        /// </summary>
        [JsonProperty("fieldKey")]
        public string fieldKey { get; set; }
        [JsonProperty("leftText")]
        public string LeftText { get; set; }
        [JsonProperty("rightValue")]
        public MobileInteractionViewTextValue RightValue { get; set; }
    }
    [Serializable]
    public class MobileInteractionViewTextContentEntry
    {
        /// <summary>
        /// Id and all lists start empty; Row starts at 0, so callers set it for each row.
        /// </summary>
        public MobileInteractionViewTextContentEntry()
        {
            Id = string.Empty;
            TopKeys = new List<string>();
            TargetKeys = new List<string>();
            Content = new List<MobileInteractionViewTextContent>();
            Detail = new List<MobileInteractionViewTextContent>();
            EntryOperations = new List<MobileInteractionViewOperation>();
            DetailOperations = new List<MobileInteractionViewOperation>();
        }

        [JsonProperty("id")]
        public string Id { get; set; }
        /// <summary>
        /// 行号
        /// </summary>
        [JsonProperty("row")]
        public int Row { get; set; }
        /// <summary>
        /// 列表分录key.e.g. FEntityF7,FF1010,FF1210
        /// </summary>
        [JsonProperty("topKeys")]
        public List<string> TopKeys { get; set; }
        /// <summary>
        /// 目标分录key
        /// </summary>
        [JsonProperty("targetKeys")]
        public List<string> TargetKeys { get; set; }
        /// <summary>
        /// 展示内容【橙色区域】第一行
        /// </summary>
        [JsonProperty("content")]
        public List<MobileInteractionViewTextContent> Content { get; set; }
        /// <summary>
        /// 详情列表（点击展开行出现的内容）
        /// </summary>
        [JsonProperty("detail")]
        public List<MobileInteractionViewTextContent> Detail { get; set; }
        /// <summary>
        /// 操作按钮
        /// </summary>
        [JsonProperty("entryOperations")]
        public List<MobileInteractionViewOperation> EntryOperations { get; set; }
        /// <summary>
        /// 详情操作按钮
        /// </summary>
        [JsonProperty("detailOperations")]
        public List<MobileInteractionViewOperation> DetailOperations { get; set; }
    }
    /// <summary>
    /// A titled group of entry rows; Title and Entry start empty, so the tab serializes as an empty
    /// string and an empty array until filled.
    /// </summary>
    [Serializable]
    public class MobileInteractionViewTab
    {
        public MobileInteractionViewTab()
        {
            Title = String.Empty;
            Entry = new List<MobileInteractionViewTextContentEntry>();
        }
        [JsonProperty("title")]
        public string Title { get; set; }
        [JsonProperty("entry")]
        public List<MobileInteractionViewTextContentEntry> Entry { get; set; }
    }
}
