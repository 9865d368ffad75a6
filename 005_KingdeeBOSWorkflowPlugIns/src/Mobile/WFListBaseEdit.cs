/*
 * Shared base for the mobile workflow approval lists (to-do, done and started-by-me). OnInitialize
 * picks the list kind from the form id and reads the incoming filter. AfterCreateNewData loads the
 * page template, bill types and search history. AfterBindData applies the filter areas and the
 * keyword before the first RefreshList. Keyword edits, keyboard searches and taps on a history row
 * all write ListFilterData.Keyword and call RefreshList, which subclasses override along with
 * BindObjectType and ProcInstStatusSearchSettings. ListKeySuffix ties the list kind to control
 * keys and the history cookie name, and GetSearchFilter turns ListFilterData into an SQL condition
 * string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Mobile.PlugIn.Args;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.Mobile;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    /// <summary>
    /// 工作流-业务审批列表基类（待办、已办、我发起列表共用的过滤、搜索、历史和打开详情）
    /// </summary>
    [Description("工作流-业务审批列表基类")]
    public class WFListBaseEdit : AbstractMobilePlugin
    {
        /// <summary>
        /// 搜索历史cookie前缀
        /// </summary>
        private const string WfHistoryCookieKey = "kingdee_wf_history";
        /// <summary>
        /// 搜索框字段标识
        /// </summary>
        private const string SearchFieldCtrlKey = "FSearchField";
        /// <summary>
        /// 历史关键字字段标识
        /// </summary>
        private const string HistoryKeywordCtrlKey = "FHistoryKeyword";
        /// <summary>
        /// 顶部筛选状态栏
        /// </summary>
        private const string FilterStatusAreaCtrlKey = "FFilterStatusArea";
        /// <summary>
        /// 搜索主区域
        /// </summary>
        protected const string SearchMainAreaCtrlKey = "FSearchMainArea";
        /// <summary>
        /// 搜索/重置条件按钮
        /// </summary>
        protected const string SearchBtnCtrlKey = "FSearchBtn";
        /// <summary>
        /// 单据类型下拉列表
        /// </summary>
        protected const string BillTypeListCtrlKey = "FBillTypeList";
        /// <summary>
        /// 日期过滤区域
        /// </summary>
        protected const string FilterDateAreaCtrlKey = "FFilterDateArea";
        /// <summary>
        /// 归档类型过滤区域
        /// </summary>
        protected const string FilterTypeAreaCtrlKey = "FFilterTypeArea";
        /// <summary>
        /// 搜索历史列表
        /// </summary>
        protected const string HistoryListCtrlKey = "FHistoryList";
        /// <summary>
        /// 页签
        /// </summary>
        protected const string TodoTabCtrlKey = "FTabTodo";
        /// <summary>
        /// 单据数量
        /// </summary>
        protected const string FObjectCountCtrlKey = "FObjectCount";
        /// <summary>
        /// 键盘搜索标识
        /// </summary>
        protected const string KeyboardSearchKey = "KeyboardSearch";
        /// <summary>
        /// 开始日期
        /// </summary>
        protected readonly string BeginDateCtrlKey = "FBeginDate";
        /// <summary>
        /// 结束日期
        /// </summary>
        protected readonly string EndDateCtrlKey = "FEndDate";

        /// <summary>
        /// 当前过滤条件
        /// </summary>
        protected FilterData ListFilterData = new FilterData();

        /// <summary>
        /// 列表大类（待办/已办/我发起）
        /// </summary>
        protected MobileWorkFlowListType WfListType { get; set; }

        /// <summary>
        /// 工作流移动扩展插件
        /// </summary>
        protected AbstractMobileWorkflowExtensionPlugIn ExtensionPlugIn;

        /// <summary>
        /// 是否新客户端
        /// </summary>
        protected bool IsNewClient { get; private set; }

        /// <summary>
        /// 是否显示归档（历史）数据
        /// </summary>
        protected bool IsShowBak { get; private set; }

        /// <summary>
        /// 当前是否归档搜索
        /// </summary>
        protected bool IsBak { get; set; }

        /// <summary>
        /// 是否显示归档类型区域
        /// </summary>
        protected bool IsShowFilterTypeArea { get; set; }

        /// <summary>
        /// 是否显示顶部筛选状态栏
        /// </summary>
        protected bool IsShowFilterStatusArea { get; set; }

        /// <summary>
        /// 是否批量处理
        /// </summary>
        protected bool IsMulSelected { get; set; }

        /// <summary>
        /// 单据类型筛选字典
        /// </summary>
        protected readonly Dictionary<string, JSONObject> BillTypeDict = new Dictionary<string, JSONObject>();

        /// <summary>
        /// 流程表过滤条件
        /// </summary>
        protected readonly IList<MobileSeachSqlParamModel> WfFilterModels = new List<MobileSeachSqlParamModel>();

        /// <summary>
        /// 单据表过滤条件
        /// </summary>
        protected readonly IList<MobileSeachSqlParamModel> BillFilterModels = new List<MobileSeachSqlParamModel>();

        /// <summary>
        /// 流程表排序
        /// </summary>
        protected readonly IList<MobileSeachSqlParamModel> WfOrderByModels = new List<MobileSeachSqlParamModel>();

        /// <summary>
        /// 标题的最大行数
        /// </summary>
        protected Tuple<bool /*是否限制行数*/, int /*最大行数*/> MessageShowParameter { get; set; }

        /// <summary>
        /// 用户头像
        /// </summary>
        protected JSONObject UserPhotos { get; set; } = new JSONObject();

        /// <summary>
        /// Created on first use of WfProvider with this plugin's context and view, then reused for
        /// the plugin's lifetime.
        /// </summary>
        private MobileWFProvider _wfProvider;

        protected MobileWFProvider WfProvider
        {
            get
            {
                return _wfProvider ?? (_wfProvider = new MobileWFProvider(this.Context, this.View));
            }
        }

        /// <summary>
        /// Created on first use of MobileXtProviderHelpr; when View is null it is built with a null
        /// context.
        /// </summary>
        private MobileXTProvider _mobileXtProviderHelpr;

        protected MobileXTProvider MobileXtProviderHelpr
        {
            get
            {
                return _mobileXtProviderHelpr ?? (_mobileXtProviderHelpr = new MobileXTProvider(this.View?.Context));
            }
        }

        /// <summary>
        /// 列表控件和字段标识的后缀（FMobileListTodo、FMsgKeyTodo……）
        /// </summary>
        private string ListKeySuffix
        {
            get
            {
                return WfListType == MobileWorkFlowListType.Todo ? "Todo"
                    : WfListType == MobileWorkFlowListType.Done ? "Done" : "Mine";
            }
        }

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // The list kind follows the form: MOB_WFTodoListEdit, the done list and the mine list.
            var formId = this.View.OpenParameter.FormId ?? string.Empty;
            if (formId.IndexOf("Done", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                WfListType = MobileWorkFlowListType.Done;
            }
            else if (formId.IndexOf("My", StringComparison.OrdinalIgnoreCase) >= 0 || formId.IndexOf("Mine", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                WfListType = MobileWorkFlowListType.Mine;
            }
            else
            {
                WfListType = MobileWorkFlowListType.Todo;
            }
            // Passed by ref, so the helper may replace ListFilterData with a new instance.
            MobileHelper.GetFilterParameter(ref ListFilterData, e);
            IsNewClient = Kingdee.BOS.Mobile.ServiceHelper.MobileServiceHelper.IsNewClient();
            // IsNewClient and IsShowBak are only set here and stay fixed for this form.
            IsShowBak = WfProvider.IsShowBak();
            // A failure to load or set up the extension plugin is only logged, so the form still
            // opens; ExtensionPlugIn can then be null and must be checked before use.
            try
            {
                ExtensionPlugIn = AbstractMobileWorkflowExtensionPlugIn.GetExtensionPlugIn(this.Context);
                if (ExtensionPlugIn != null)
                {
                    ExtensionPlugIn.SetContext(this.Context, this.View);
                }
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(this.Context, "BOS MOBILE", ex.Message, ex);
            }
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            // The template goes first so the page class and HTML fragments are in place; bill
            // types and history then fill their controls.
            LoadHtmlTemplate();
            BindObjectType();
            BindHistory();
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // Uses the flags as they stand at bind time, without forcing a view update or setting
            // the client-side Visible property.
            SetControlVisible(FilterTypeAreaCtrlKey, IsShowFilterTypeArea, false, false);
            SetControlVisible(FilterStatusAreaCtrlKey, IsShowFilterStatusArea, false, false);
            // A keyword passed in through the open filter is shown in the search box before the
            // first load.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(ListFilterData.Keyword))
            {
                Model.SetValue(SearchFieldCtrlKey, ListFilterData.Keyword);
            }
            // First load of list data; the base RefreshList does nothing, so a subclass must
            // override it to show rows.
            RefreshList();
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            if (StringUtils.EqualsIgnoreCase(e.Field.Key, SearchFieldCtrlKey))
            {
                // A cleared field gives an empty keyword, which drops the keyword condition from
                // GetSearchFilter.
                ListFilterData.Keyword = e.NewValue != null ? Convert.ToString(e.NewValue) : string.Empty;
                RefreshList();
            }
        }

        public override void AfterMobileClientRequest(MobileClientRequestEventArgs e)
        {
            base.AfterMobileClientRequest(e);
            // Only the keyboard search path rebinds the history list after refreshing; typing into
            // the search field refreshes the list alone.
            if (e.Key == KeyboardSearchKey)
            {
                ListFilterData.Keyword = e.Value != null ? Convert.ToString(e.Value) : string.Empty;
                RefreshList();
                BindHistory();
            }
        }

        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            base.EntityRowDoubleClick(e);
            // The list reports rows starting at 1, the model is indexed from 0.
            if (StringUtils.EqualsIgnoreCase(e.Key, HistoryListCtrlKey))
            {
                // Choosing a history entry reuses its keyword both as the filter and as the search
                // box text.
                var keyword = Convert.ToString(Model.GetValue(HistoryKeywordCtrlKey, e.Row - 1));
                ListFilterData.Keyword = keyword;
                Model.SetValue(SearchFieldCtrlKey, keyword);
                RefreshList();
            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, "FMobileList" + ListKeySuffix) && !IsMulSelected)
            {
                OpenApprovalDetail(e.Row - 1);
            }
        }

        /// <summary>
        /// 加载页面效果模板
        /// </summary>
        protected virtual void LoadHtmlTemplate()
        {
            View.SetActivePageClassName("kd-mob-wf-list-base");
            View.SetControlCustomProperty("FTABFLOWLAYOUT", "className", "kd-mob-xwf-tab-wrap");
            View.AddHtmlFragments("../mobile/template/wf/mob_wfListBaseEdit.html");
        }

        /// <summary>
        /// 刷新列表（子类按列表大类绑定数据）
        /// </summary>
        protected virtual void RefreshList()
        {
        }

        /// <summary>
        /// 绑定单据类型（子类按列表填充）
        /// </summary>
        protected virtual void BindObjectType()
        {
        }

        /// <summary>
        /// 获取搜索条件
        /// </summary>
        protected virtual string GetSearchFilter()
        {
            // Every condition starts with " and ", so the result is either empty or ready to
            // append after an existing where clause.
            StringBuilder whereStr = new StringBuilder();
            var searchField = "FContent";
            string typeField = "FOBJECTTYPEID";

            if (!string.IsNullOrWhiteSpace(ListFilterData.Keyword))
            {
                // Keywords are split on spaces and slashes; each one adds its own AND condition.
                var keywords = ListFilterData.Keyword.Split(new[] { ' ', '/' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var keyword in keywords)
                {
                    // "PO01 ABC" gives two like-conditions, and a row must match both.
                    KeywordSearchSettings(whereStr, keyword, searchField);
                }
            }

            // The base version adds nothing; subclasses add their condition on FPROCINSTSTATUS.
            ProcInstStatusSearchSettings(whereStr, ListFilterData.BillStatus, "FPROCINSTSTATUS");

            if (ListFilterData.BillTypeList != null && ListFilterData.BillTypeList.Count > 0)
            {
                // Single quotes are doubled inside each value: ["A", "B'C"] gives " and
                // (FOBJECTTYPEID in ('A','B''C'))". A null item stays null and is joined as an
                // empty value.
                var tmpSql = " and (" + typeField + " in ('" + string.Join("','", ListFilterData.BillTypeList.Select(x => x == null ? x : x.Replace("'", "''"))) + "'))";
                whereStr.Append(tmpSql);
                // Bill type conditions are also recorded in WfFilterModels; keyword and status
                // conditions go only into the returned text.
                WfFilterModels.Add(new MobileSeachSqlParamModel { SqlText = tmpSql });
            }

            // When both the list and the single BillType are set, both conditions apply together.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(ListFilterData.BillType))
            {
                var tmpSql = " and (" + typeField + " = '" + ListFilterData.BillType.Replace("'", "''") + "')";
                whereStr.Append(tmpSql);
                WfFilterModels.Add(new MobileSeachSqlParamModel { SqlText = tmpSql });
            }

            return whereStr.ToString();
        }

        /// <summary>
        /// 关键字搜索条件
        /// </summary>
        protected virtual void KeywordSearchSettings(StringBuilder whereStr, string keyword, string searchField)
        {
            if (whereStr == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(keyword))
            {
                return;
            }
            // For keyword "12" this appends " and (FNUMBER like '%12%' OR FContent like '%12%') ";
            // quotes in the keyword are doubled first.
            whereStr.AppendFormat(" and (FNUMBER like '%{0}%' OR {1} like '%{0}%') ", keyword.Replace("'", "''"), searchField);
        }

        /// <summary>
        /// 流程状态搜索条件（子类按列表添加）
        /// </summary>
        protected virtual void ProcInstStatusSearchSettings(StringBuilder whereStr, string status, string searchField)
        {
        }

        /// <summary>
        /// 金额千分位格式：数字关键字返回带千分位的文本，其他原样返回
        /// </summary>
        protected string FormatInThousand(string keyword)
        {
            decimal value;
            // Only an optional leading sign and a decimal point are accepted, so "1,234", "1e3" or
            // " 12" come back unchanged.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(keyword)
                || !decimal.TryParse(keyword, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out value))
            {
                return keyword;
            }
            // The typed decimal places are kept: "1234.50" has 2 and gives "1,234.50", "-1000"
            // gives "-1,000", and "12." has 0 and gives "12".
            var decimals = keyword.Contains(".") ? keyword.Length - keyword.IndexOf('.') - 1 : 0;
            return value.ToString("N" + decimals, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 流程状态名称
        /// </summary>
        protected string GetObjectStatusName(object key)
        {
            // Status names always come from the combo field of the mine list, whatever list this
            // is.
            var comboField = View.BusinessInfo.GetField("FObjectStatusMine") as ComboField;
            if (comboField?.EnumObject == null || key == null)
            {
                return string.Empty;
            }
            EnumObject enumObject = comboField.EnumObject;
            // The key is compared as a string with each item value, so key 1 matches an item whose
            // value is "1"; no match gives an empty string.
            var editItem = enumObject.Items.FirstOrDefault(p => p.Value != null && p.Value.Equals(Convert.ToString(key)));
            return editItem == null ? string.Empty : editItem.Caption.ToString();
        }

        /// <summary>
        /// 设置搜索历史cookie
        /// </summary>
        protected void SetHistoryCookie(string keyword)
        {
            // Outside an HTTP request, or for a blank keyword, nothing is stored.
            if (HttpContext.Current == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(keyword))
            {
                return;
            }
            // Each list kind keeps its own history cookie, named with ListKeySuffix.
            var cookieName = WfHistoryCookieKey + ListKeySuffix;
            var httpCookie = HttpContext.Current.Request.Cookies[cookieName];
            if (httpCookie != null && !string.IsNullOrEmpty(httpCookie.Value))
            {
                // A repeated keyword moves to the end instead of appearing twice.
                var keywordList = httpCookie.Value.Split('$').ToList();
                // Stored "a$b$c" with keyword "a" becomes "b$c$a".
                keywordList.Remove(keyword);
                keywordList.Add(keyword);
                httpCookie.Value = string.Join("$", keywordList);
            }
            else
            {
                httpCookie = new HttpCookie(cookieName) { Value = keyword };
            }
            // The one-year expiry is renewed on every write, and the cookie reaches the client
            // only through the response.
            httpCookie.Expires = DateTime.Now.AddYears(1);
            HttpContext.Current.Response.Cookies.Add(httpCookie);
        }

        /// <summary>
        /// 绑定搜索历史列表（最近的在前）
        /// </summary>
        protected void BindHistory()
        {
            // Does nothing outside an HTTP request or when the form has no history list control.
            if (HttpContext.Current == null || View.GetControl(HistoryListCtrlKey) == null)
            {
                return;
            }
            var httpCookie = HttpContext.Current.Request.Cookies[WfHistoryCookieKey + ListKeySuffix];
            // Existing rows are removed first, so repeated calls do not duplicate entries.
            Model.DeleteEntryData(HistoryListCtrlKey);
            if (httpCookie != null && !string.IsNullOrEmpty(httpCookie.Value))
            {
                // Reversed so the newest keyword is on top: "b$c$a" gives rows a, c, b.
                foreach (var history in httpCookie.Value.Split('$').Reverse())
                {
                    // The row count taken before CreateNewEntryRow is the index of the row about
                    // to be added.
                    var index = Model.GetEntryRowCount(HistoryListCtrlKey);
                    Model.CreateNewEntryRow(HistoryListCtrlKey);
                    Model.SetValue(HistoryKeywordCtrlKey, history, index);
                }
            }
            // Pushes the rebuilt history list to the client.
            SecurityUpdateView(HistoryListCtrlKey);
        }

        /// <summary>
        /// 刷新控件
        /// </summary>
        protected void SecurityUpdateView(string key)
        {
            // Locks the view object so UpdateView calls on this view run one at a time.
            lock (this.View)
            {
                this.View.UpdateView(key);
            }
        }

        /// <summary>
        /// 设置控件的显示隐藏
        /// </summary>
        protected void SetControlVisible(string key, bool visible, bool isUpdateView = false, bool isCustomProperty = false)
        {
            if (this.View == null)
            {
                return;
            }
            // A missing control is ignored, so callers may pass keys that a given form lacks.
            Control control = View.GetControl(key);
            if (control == null)
            {
                return;
            }
            control.Visible = visible;
            if (isCustomProperty)
            {
                // The key is upper-cased for the client custom property.
                this.View.SetControlCustomProperty(key.ToUpper(), "Visible", visible.ToString());
            }
            if (isUpdateView)
            {
                this.SecurityUpdateView(key);
            }
        }

        /// <summary>
        /// 打开审批详情界面：待办/已办按任务打开，我发起按流程实例打开
        /// </summary>
        protected void OpenApprovalDetail(int rowIndex)
        {
            var suffix = ListKeySuffix;
            // The row key field follows the list kind, such as FMsgKeyDone for the done list; a
            // row without a key opens nothing.
            var id = Convert.ToString(Model.GetValue("FMsgKey" + suffix, rowIndex));
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(id))
            {
                return;
            }
            bool isAssignIdOpen = WfListType != MobileWorkFlowListType.Mine;
            // To-do rows pass status "0" and done rows pass "1"; rows of the mine list pass their
            // own FMsgStatusMine value.
            string status = WfListType == MobileWorkFlowListType.Todo ? "0"
                : WfListType == MobileWorkFlowListType.Done ? "1"
                : Convert.ToString(Model.GetValue("FMsgStatusMine", rowIndex));
            // isAssignIdOpen and its negation are both passed, so exactly one open mode is on; the
            // close callback carries the same row index.
            WfProvider.OpenApprovalDetail(id, status, isAssignIdOpen, !isAssignIdOpen, null, res =>
            {
                AfterCloseApprovalDetailAction(res, rowIndex);
            });
        }

        /// <summary>
        /// 从审批详情关闭后重新加载数据
        /// </summary>
        protected virtual void AfterCloseApprovalDetailAction(FormResult formResult, int rowIndex)
        {
            // rowIndex is unused here and is available to overrides; the default reloads the whole
            // list.
            RefreshList();
        }
    }
}
