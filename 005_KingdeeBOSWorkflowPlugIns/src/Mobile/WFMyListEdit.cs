/*
 * Shows the current user's own workflow processes on a mobile list, switching between an
 * in-progress list and an archived list. Lifecycle hooks set which filter areas are visible and
 * bind the done-type options. Client requests such as CHANGEDONETYPE and CHANGEDONEDATE then
 * update DoneType or DoneDate, rebind the bill types and date range, and call RefreshList. For the
 * Mine list type, RefreshList clears the list entity and LoadMineList runs GetMyList or
 * GetMyListHis, chosen by DoneType, filling one entry row per record. Per-row format conditions
 * are collected and sent to the list control in one setFormat call. DoneType is the shared state
 * that picks the query form, the column names and which filter controls show.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Kingdee.BOS;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Workflow.Models;
using EnumStatus = Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Mobile.Metadata;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    /// <summary>
    /// 业务审批-切换单据类型之后，其他条件默认回复到默认状态
    /// </summary>
    [Description("工作流-业务审批我发起列表插件")]
    public class WFMyListEdit : WFListBaseEdit
    {
        /// <summary>
        /// 完成状态-布局项Key
        /// </summary>
        private const string FLAYOUTTODOFILTERKEY = "FLAYOUTTODOFILTER";
        /// <summary>
        /// 完成状态-搜索按钮Key
        /// </summary>
        private const string FBUTTONTODOSEARCHKEY = "FBUTTONTODOSEARCH";
        /// <summary>
        /// 完成状态-文本框Key
        /// </summary>
        private const string FDONETYPEFILTERKEY = "FDONETYPEFILTER";
        /// <summary>
        /// 完成日期-文本框Key
        /// </summary>
        private const string FDONEDATEFILTERKEY = "FDONEDATEFILTER";
        /// <summary>
        /// 归档类型-布局项Key
        /// </summary>
        private const string FDONETYPELAYOUTKEY = "FDONETYPELAYOUT";
        /// <summary>
        /// 归档类型-归档列表Key
        /// </summary>
        private const string FDONETYPELISTSKEY = "FDONETYPELIST";
        /// <summary>
        /// 完成日期-布局项Key
        /// </summary>
        private const string FDONEDATELAYOUTKEY = "FDONEDATELAYOUT";
        /// <summary>
        /// 完成日期-归档列表Key
        /// </summary>
        private const string FDONEDATELISTSKEY = "FDONEDATELIST";
        /// <summary>
        /// 移动端我发起列表Key
        /// </summary>
        protected const string MobileListCtrlKey = "FMobileListMine";
        /// <summary>
        /// 归档类型-归档类型
        /// </summary>
        protected string DoneType = EnumStatus.MobileWorkFlowMineListType.Mine.ToString();
        /// <summary>
        /// 完成日期-日期类型
        /// </summary>
        protected string DoneDate = EnumStatus.MobileWorkFlowDoneListDate.ThreeMonth.ToString();
        /// <summary>
        /// 归档类型-归档列表过滤条件数据 key:类型 val:name
        /// </summary>
        protected readonly Dictionary<string, JSONObject> DoneTypeFilterDict = new Dictionary<string, JSONObject>();
        /// <summary>
        /// 完成日期-日期列表过滤条件数据 key:类型 val:name
        /// </summary>
        protected readonly Dictionary<string, JSONObject> DoneDateFilterDict = new Dictionary<string, JSONObject>();
        /// <summary>
        /// 高亮显示格式
        /// </summary>
        private List<MobileFormatCondition> _formatCondition = new List<MobileFormatCondition>();
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            //WFMyList注册扩展插件，入参移动端单据列表的控件标识
            if (this.ExtensionPlugIn != null)
            {
                // The extension plug-in gets the same list key that this class queries, pages and
                // formats, so both address the same mobile list control.
                this.ExtensionPlugIn.MobileListCtrlKey = MobileListCtrlKey;
            }
        }

        /// <summary>
        /// 新增数据后调用
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            // Builds the two done-type options and sends them to the client. Inside it,
            // SetDoneTypeFilterInfo falls back to Mine when DoneType matches neither option.
            BindDoneTypeFilterList();
        }

        /// <summary>
        /// 绑定数据后事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            // Set before the base binding runs, so the flag is already true during the base call.
            this.IsShowFilterStatusArea = true;//显示顶部的筛选状态栏
            base.AfterBindData(e);
            // These two calls are complementary: when IsShowBak and IsNewClient are both true, the
            // done filter layout shows and the main search area hides; in every other case the
            // reverse happens.
            SetControlVisible(FLAYOUTTODOFILTERKEY, this.IsShowBak && this.IsNewClient, false, false);//新客户端在历史记录界面默认隐藏完成搜索
            SetControlVisible(SearchMainAreaCtrlKey, !this.IsShowBak || !this.IsNewClient, false, false);//新客户端在历史记录界面默认隐藏搜索按钮
            // The default empty key matches neither layout key, so both the done-type and
            // done-date dropdown layouts are hidden.
            SetFilterAreaHide();
            // With the initial DoneType of Mine, this hides the date area and clears the begin and
            // end dates in ListFilterData.
            this.BindDateFilterList();
            // The done-date label starts hidden after every bind, whatever the DoneType is.
            SetControlVisible(FDONEDATEFILTERKEY, false, false, false);
        }

        /// <summary>
        /// 单击标签
        /// </summary>
        /// <param name="e"></param>
        public override void LabelClick(Kingdee.BOS.Mobile.PlugIn.Args.LabelClickEventArgs e)
        {
            base.LabelClick(e);
            // Each label first hides the other dropdown layout by passing its own key as the one
            // to keep, then toggles its own. This way at most one dropdown is open at a time.
            switch (e.Key)
            {
                case FDONETYPEFILTERKEY://完成类型
                    this.SetFilterAreaHide(FDONETYPELAYOUTKEY);
                    ShowDoneTypeArea();
                    break;
                case FDONEDATEFILTERKEY://完成日期
                    this.SetFilterAreaHide(FDONEDATELAYOUTKEY);
                    ShowDoneDateArea();
                    break;
            }
        }

        /// <summary>
        /// 按钮单击事件
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            switch (e.Key)
            {
                // Returns early, so opening the search area does not send the resetStyle action
                // below.
                case FBUTTONTODOSEARCHKEY://完成-搜索按钮单击，出现搜索区域
                    this.ShowSearch();
                    return;
                case SearchBtnCtrlKey://重置条件按钮
                    // The reset-conditions button rebinds the filter area and then falls through
                    // to the resetStyle step.
                    this.InitFilterArea();
                    break;
                default:
                    break;
            }
            // On new clients, every button click except the done search button ends with a
            // resetStyle action for the mine list.
            if (IsNewClient) // 处理老客户端有问题是兼容性问题
            {
                JSONObject args1 = new JSONObject();
                args1.Put("key", MobileListCtrlKey);
                View.AddAction("resetStyle", args1);
            }
        }

        /// <summary>
        /// 双击列表行
        /// </summary>
        /// <param name="e"></param>
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            base.EntityRowDoubleClick(e);
            switch (e.Key)
            {
                // Double-clicking a history entry resets the done filters, date range and dropdown
                // layouts through InitFilterArea.
                case HistoryListCtrlKey://双击历史列表时，将单据类型清空
                    this.InitFilterArea();
                    break;
            }
        }

        /// <summary>
        /// 移动端客户端请求处理完成之后的的前端交互
        /// </summary>
        /// <param name="e"></param>
        public override void AfterMobileClientRequest(Kingdee.BOS.Mobile.PlugIn.MobileClientRequestEventArgs e)
        {
            base.AfterMobileClientRequest(e);
            //按钮点击事件，关闭侧边栏
            var key = e.Key.ToUpper();
            // The key is upper-cased so the case labels match whatever casing the client sends.
            // The default branch compares the unmodified e.Key instead.
            switch (key)
            {
                case "CANCLETODOSEARCH"://新增完成状态隐藏操作区
                    // Same visibility pair as in AfterBindData, but with the third argument set to
                    // true, restoring the layout after the search is cancelled.
                    SetControlVisible(FLAYOUTTODOFILTERKEY, this.IsShowBak && this.IsNewClient, true, false);
                    SetControlVisible(SearchMainAreaCtrlKey, !this.IsShowBak || !this.IsNewClient, true, false);
                    break;
                case "CHANGEDONETYPE"://修改归档类型
                    // A null value becomes an empty string. That matches no dictionary key, so
                    // SetDoneTypeFilterInfo below resets DoneType to Mine.
                    this.DoneType = e.Value == null ? String.Empty : e.Value.ToString();
                    // ShowOrHideControl flips the current visibility, so the dropdown opened by
                    // the label click closes after a choice.
                    ShowDoneTypeArea();
                    SetDoneTypeFilterInfo();
                    // The archive list gets a different search button caption from the in-progress
                    // list.
                    if (this.DoneType == EnumStatus.MobileWorkFlowMineListType.MineHis.ToString())
                        this.View.GetControl(SearchBtnCtrlKey).SetValue(ResManager.LoadKDString("归档搜索", "00215573030048272"));
                    else
                        this.View.GetControl(SearchBtnCtrlKey).SetValue(ResManager.LoadKDString("搜索", "002406030037745"));
                    // Runs after DoneType changes because the bill-type source depends on it: the
                    // per-user types for Mine, the mobile bill types for MineHis.
                    this.BindObjectType();
                    // The date range is bound before the refresh. Switching to Mine clears the
                    // dates; switching to the archive fills them with defaults.
                    this.BindDateFilterList();
                    this.RefreshList();
                    this.View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.showNoData", String.Empty);
                    break;
                case "CHANGEDONEDATE"://修改完成时间
                    // A null value becomes an empty string. The value is copied into
                    // ListFilterData before the list is refreshed.
                    this.DoneDate = e.Value == null ? String.Empty : e.Value.ToString();
                    this.ListFilterData.DoneDate = this.DoneDate;
                    ShowDoneDateArea();
                    // Looks up DoneDate in DoneDateFilterDict. This needs BindDoneDateFilterList
                    // to have filled the dictionary earlier, because the fallback indexer throws
                    // on an empty dictionary.
                    SetDoneDateFilterInfo();
                    this.RefreshList();
                    this.View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.showNoData", String.Empty);
                    break;
                default:
                    // This is a case-sensitive comparison on the raw key, unlike the upper-cased
                    // case labels above.
                    if (e.Key == KeyboardSearchKey)//处理键盘回车，接收到这个事件之后调用搜索事件，搜索处理流程交互
                        this.InitFilterArea();
                    break;
            }

        }

        /// <summary>
        /// 行翻转事件
        /// </summary>
        /// <param name="e"></param>
        public override void OnEntityPageChange(Kingdee.BOS.Mobile.PlugIn.Args.PageChangeEventArgs e)
        {
            base.OnEntityPageChange(e);
            // Paging applies only to new clients. LoadMineList(false) appends the next page's rows
            // without deleting the existing entries, and skips resetStyle.
            if (e.Key.EqualsIgnoreCase(MobileListCtrlKey) && IsNewClient)//新客户端我发起
            {
                LoadMineList(false);
            }
        }

        /// <summary>
        /// 加载页面模板
        /// </summary>
        protected override void LoadHtmlTemplate()
        {
            base.LoadHtmlTemplate();
            // Sets the page class name used for the right-side advanced filter page.
            this.View.SetActivePageClassName("kd-mob-advfilter");//右侧高级筛选
        }

        /// <summary>
        /// 刷新列表
        /// </summary>
        protected override void RefreshList()
        {
            base.RefreshList();
            // Only the Mine list type rebinds rows here; other list types do nothing beyond the
            // base refresh.
            switch (WfListType)
            {
                case EnumStatus.MobileWorkFlowListType.Mine:
                    this.BindMobileListMine();
                    break;
            }
        }

        /// <summary>
        /// 绑定单据类型
        /// </summary>
        protected override void BindObjectType()
        {
            ComboFieldEditor control = this.View.GetControl<ComboFieldEditor>(BillTypeListCtrlKey);
            List<EnumItem> billTypeListItems = new List<EnumItem>();
            JSONArray data = new JSONArray();
            // Mine loads bill types for this user on the MOB_WFMyList form, and MineHis loads the
            // mobile bill types. Any other DoneType leaves data as an empty array, so the combo
            // gets no items.
            switch (this.DoneType)
            {
                case "Mine":
                    data = MobileServiceHelper.GetObjectTypeByUser(this.Context, this.Context.UserId, "MOB_WFMyList");
                    break;
                case "MineHis":
                    data = MobileServiceHelper.GetMobileBillType(this.Context);
                    break;
            }
            var enumIdList = new List<string>();
            // DocTypeID becomes both the enum id and the value of each item, and DocTypeName
            // becomes its caption.
            foreach (JSONObject item in data)
            {
                EnumItem enumItem = new EnumItem(new DynamicObject(EnumItem.EnumItemType));
                enumItem.EnumId = Convert.ToString(item["DocTypeID"]);
                enumItem.Value = Convert.ToString(item["DocTypeID"]);
                enumItem.Caption = new LocaleValue(Convert.ToString(item["DocTypeName"]));
                billTypeListItems.Add(enumItem);
                enumIdList.Add(enumItem.EnumId);
            }
            control.SetComboItems(billTypeListItems);
            //设置默认值为当前选择的类型
            this.Model.SetValue(BillTypeListCtrlKey, String.Join(",", this.ListFilterData.BillTypeList));
            base.SecurityUpdateView(BillTypeListCtrlKey);
            // 更改单据类型字段多选显示
            int count = 0;
            // Counts how many selected ids still exist among the new items.
            foreach (var item in this.ListFilterData.BillTypeList)
            {
                if (enumIdList.Contains(item)) count = count + 1;
            }
            // The count label is updated only when some selected ids are missing. For example, 3
            // selected with 2 still available shows the count 2; 0 available clears the label.
            // When all are present the label is left untouched.
            if (this.ListFilterData.BillTypeList.Count != count)
            {
                var control1 = count == 0 ? string.Empty : string.Format(ResManager.LoadKDString("已选{0}个","00215573030048352"), count);
                this.View.GetControl(FObjectCountCtrlKey).SetValue(control1);
            }
        }

        /// <summary>
        /// 显示归档类型区域
        /// </summary>
        private void ShowDoneTypeArea()
        {
            // Called with no explicit visibility, so the layout flips. The resulting state and the
            // current DoneType go to the client script.
            var isShow = ShowOrHideControl(FDONETYPELAYOUTKEY);
            JSONObject param = new JSONObject();
            param["isShow"] = isShow;
            param["doneType"] = this.DoneType;
            this.View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.showDoneTypeSelect", param);
        }

        /// <summary>
        /// 显示完成日期区域
        /// </summary>
        private void ShowDoneDateArea()
        {
            // Same toggle for the done-date layout. The client receives the flipped state under
            // isShow.
            var isShow = ShowOrHideControl(FDONEDATELAYOUTKEY);
            JSONObject param = new JSONObject();
            param["isShow"] = isShow;
            param["doneDate"] = this.DoneType;
            this.View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.showDoneDateSelect", param);
        }

        /// <summary>
        /// 显示隐藏指定的布局项
        /// </summary>
        /// <param name="kdid"></param>
        /// <param name="isShow"></param>
        /// <returns>是否显示</returns>
        private bool ShowOrHideControl(string kdid, bool? isShow = null)
        {
            // A missing control returns false and changes nothing.
            var control = View.GetControl(kdid);
            if (control == null) return false;
            // When isShow is not given, the current visibility is inverted: a visible control is
            // hidden and the method returns false.
            isShow = isShow ?? !control.Visible;
            this.SetControlVisible(kdid, isShow.Value, false, false);
            return isShow.Value;
        }

        /// <summary>
        /// 显示搜索区域
        /// </summary>
        private void ShowSearch()
        {
            // Hides the done filter layout, shows the main search area and closes both dropdowns
            // before the client script opens the search area.
            SetControlVisible(FLAYOUTTODOFILTERKEY, false, false, false);
            SetControlVisible(SearchMainAreaCtrlKey, true, false, false);
            SetFilterAreaHide();
            this.View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.showTodoSearchArea", null);
        }

        /// <summary>
        /// 获取我发起-在途列表数据
        /// </summary>
        protected virtual DynamicObjectCollection GetMyList()
        {
            var queryParams = new QueryBuilderParemeter();
            // Queries in-progress processes from WF_MyProcInst, limited to rows whose originator
            // is the current user.
            queryParams.FormId = "WF_MyProcInst";
            queryParams.SelectItems.Add(new SelectorItemInfo("FOriginatorId"));
            queryParams.SelectItems.Add(new SelectorItemInfo("FProcInstId"));
            queryParams.SelectItems.Add(new SelectorRefItemInfo("FObjectTypeId.FName"));
            queryParams.SelectItems.Add(new SelectorItemInfo("FNumber"));
            queryParams.SelectItems.Add(new SelectorItemInfo("FProcInstCreateTime"));
            queryParams.SelectItems.Add(new SelectorItemInfo("FSummary"));
            queryParams.SelectItems.Add(new SelectorItemInfo("FStatus"));
            queryParams.SelectItems.Add(new SelectorItemInfo("FActivityName"));
            queryParams.SelectItems.Add(new SelectorItemInfo("FReceiverNames"));
            queryParams.SelectItems.Add(new SelectorItemInfo("FDiscussCount"));
            string queryFilter = string.Format(" FORIGINATORID = {0}", Context.UserId);

            // The bill-type list string is stripped of quotes, split on commas and de-duplicated.
            // For example "'100','200','100'" becomes ["100","200"].
            var billTypeList = MobileServiceHelper.GetMobileBillTypeList(this.Context);
            if (!billTypeList.IsEmpty())
            {
                var billTypeArray = billTypeList.Replace("'", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Distinct().ToArray();
                if (billTypeArray.Length > 0)
                {
                    // The join table is built over the integer table parameter @FObjIds and joined
                    // on FID = FObjectTypeId, so only processes of these bill types are returned.
                    string extjoinTable = StringUtils.GetSqlWithCardinality(billTypeArray.Length, "@FObjIds", 2, true);
                    queryParams.ExtJoinTables.Add(new ExtJoinTableDescription()
                    {
                        TableName = extjoinTable,
                        TableNameAs = "B",
                        FieldName = "FID",
                        ScourceKey = "FObjectTypeId"
                    });
                    queryParams.SqlParams.Add(new SqlParam("@FObjIds", KDDbType.udt_inttable, billTypeArray));
                }
                // The search filter is appended only when mobile bill types exist.
                queryFilter += GetSearchFilter();
            }
            else
            {
                // With no mobile bill types, "1=0" makes the query return no rows.
                queryFilter += $" and 1=0";
            }
            queryParams.FilterClauseWihtKey = queryFilter;

            var entryState = this.View.GetEntryState(MobileListCtrlKey);
            // Paging applies only for new clients with an entry state. For example, PageRows 20
            // and CurrentPageIndex 2 give StartRow 40 and Limit 20; otherwise all rows are
            // returned.
            if (this.IsNewClient && entryState != null)
            {
                queryParams.Limit = entryState.PageRows;
                queryParams.StartRow = entryState.CurrentPageIndex * entryState.PageRows;
            }
            // Newest processes come first, which keeps page offsets consistent between requests.
            queryParams.OrderByClauseWihtKey = " FProcInstCreateTime Desc ";
            var result = Kingdee.BOS.ServiceHelper.QueryServiceHelper.GetDynamicObjectCollection(this.Context, queryParams);
            // 历史查询后保存历史查询条件
            if (result.Count > 0 && !StringUtils.IsEmpty(this.ListFilterData.Keyword))
            {
                this.SetHistoryCookie(this.ListFilterData.Keyword);
            }
            return result;
        }

        /// <summary>
        /// 获取我发起-已办列表数据
        /// </summary>
        protected virtual DynamicObjectCollection GetMyListHis()
        {
            var queryParams = new QueryBuilderParemeter();
            // Queries archived processes from WF_ProcInstSearchEndHis. It uses FCreateTime and the
            // FCurrent* columns instead of the in-progress columns, and it selects no
            // FDiscussCount.
            queryParams.FormId = "WF_ProcInstSearchEndHis";
            queryParams.SelectItems.Add(new SelectorItemInfo("FOriginatorId"));
            queryParams.SelectItems.Add(new SelectorItemInfo("FProcInstId"));
            queryParams.SelectItems.Add(new SelectorRefItemInfo("FObjectTypeId.FName"));
            queryParams.SelectItems.Add(new SelectorItemInfo("FNumber"));
            queryParams.SelectItems.Add(new SelectorItemInfo("FCreateTime"));
            queryParams.SelectItems.Add(new SelectorItemInfo("FSummary"));
            queryParams.SelectItems.Add(new SelectorItemInfo("FStatus"));
            queryParams.SelectItems.Add(new SelectorItemInfo("FCurrentActivityName"));
            queryParams.SelectItems.Add(new SelectorItemInfo("FCurrentReceiverNames"));
            // Both the originator and FUserId must equal the current user.
            string queryFilter = string.Format(" FORIGINATORID = {0} and FUserId = {0}", Context.UserId);

            var billTypeList = MobileServiceHelper.GetMobileBillTypeList(this.Context);
            if (!billTypeList.IsEmpty())
            {
                // Same quote stripping, splitting and de-duplication as in GetMyList.
                var billTypeArray = billTypeList.Replace("'", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Distinct().ToArray();
                if (billTypeArray.Length > 0)
                {
                    string extjoinTable = StringUtils.GetSqlWithCardinality(billTypeArray.Length, "@FObjIds", 2, true);
                    queryParams.ExtJoinTables.Add(new ExtJoinTableDescription()
                    {
                        TableName = extjoinTable,
                        TableNameAs = "B",
                        FieldName = "FID",
                        ScourceKey = "FObjectTypeId"
                    });
                    queryParams.SqlParams.Add(new SqlParam("@FObjIds", KDDbType.udt_inttable, billTypeArray));
                }
                // The search filter is appended only when mobile bill types exist, as in
                // GetMyList.
                queryFilter += GetSearchFilter();
            }
            else
            {
                // No mobile bill types yields an always-false filter and an empty result.
                queryFilter += $" and 1=0";
            }
            queryParams.FilterClauseWihtKey = queryFilter;

            var entryState = this.View.GetEntryState(MobileListCtrlKey);
            // The same paging rule as GetMyList: StartRow is CurrentPageIndex times PageRows.
            if (this.IsNewClient && entryState != null)
            {
                queryParams.Limit = entryState.PageRows;
                queryParams.StartRow = entryState.CurrentPageIndex * entryState.PageRows;
            }
            // Newest archived processes come first.
            queryParams.OrderByClauseWihtKey = " FCreateTime Desc ";
            var result = Kingdee.BOS.ServiceHelper.QueryServiceHelper.GetDynamicObjectCollection(this.Context, queryParams);
            // 历史查询后保存历史查询条件
            if (result.Count > 0 && !StringUtils.IsEmpty(this.ListFilterData.Keyword))
            {
                this.SetHistoryCookie(this.ListFilterData.Keyword);
            }
            return result;
        }

        /// <summary>
        /// 初始化筛选区
        /// </summary>
        protected void InitFilterArea(bool isResetFilter = true)
        {
            // Only the Mine list type resets its filter area; isResetFilter is passed on
            // unchanged.
            switch (WfListType)
            {
                case EnumStatus.MobileWorkFlowListType.Mine: // 我发起
                    this.InitDoneFilterArea(isResetFilter);
                    break;
                default:
                    break;
            }
        }
        
        /// <summary>
        /// 初始化筛选区
        /// </summary>
        protected void InitDoneFilterArea(bool isResetFilter = true)
        {
            SetControlVisible(FLAYOUTTODOFILTERKEY, this.IsShowBak && this.IsNewClient, false, false);//新客户端在历史记录界面默认隐藏完成搜索
            SetControlVisible(SearchMainAreaCtrlKey, !this.IsShowBak || !this.IsNewClient, false, false);//新客户端在历史记录界面默认隐藏搜索按钮
            SetFilterAreaHide();
            // Rebinding the done types also resends them to the client and re-checks DoneType
            // against the two options.
            this.BindDoneTypeFilterList();
            this.BindDateFilterList();
            // After the server-side rebinding, the client script resets its own done filter state.
            this.View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.initTodoFilter", null);
            if (this.IsNewClient)
            {
                JSONObject args1 = new JSONObject();
                args1.Put("key", MobileListCtrlKey);
                View.AddAction("resetStyle", args1);
            }
        }

        /// <summary>
        /// 绑定完成类型过滤列表数据
        /// </summary>
        private void BindDoneTypeFilterList()
        {
            // Clearing first means repeated binds never leave stale options. The dictionary ends
            // up holding exactly the Mine and MineHis entries.
            this.DoneTypeFilterDict.Clear();
            this.SetDoneTypeFilterItem(EnumStatus.MobileWorkFlowMineListType.Mine.ToString(), ResManager.LoadKDString("我发起列表","00215573030048261"));
            this.SetDoneTypeFilterItem(EnumStatus.MobileWorkFlowMineListType.MineHis.ToString(), ResManager.LoadKDString("我发起归档","00215573030048262"));
            JSONObject data = new JSONObject();
            data["kdid"] = FDONETYPELISTSKEY;
            data["list"] = this.DoneTypeFilterDict.Values;
            data["donetype"] = this.DoneType;
            // Must run after both entries are added, because its fallback indexes the Mine entry
            // directly.
            this.SetDoneTypeFilterInfo();
            this.View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.bindDoneTypes", data);
        }

        /// <summary>
        /// 绑定完成日期过滤列表数据
        /// </summary>
        private void BindDoneDateFilterList()
        {
            this.DoneDateFilterDict.Clear();
            // For the in-progress list, the date label is hidden and DoneDate is cleared; no date
            // options are built.
            if (this.DoneType == EnumStatus.MobileWorkFlowMineListType.Mine.ToString())
            {
                SetControlVisible(FDONEDATEFILTERKEY, false, false, true);
                this.ListFilterData.DoneDate = string.Empty;
                return;
            }
            else {
                SetControlVisible(FDONEDATEFILTERKEY, true, false, true);
                // An empty DoneDate defaults to ThreeMonth; an existing value is kept.
                this.ListFilterData.DoneDate = ObjectUtils.IsNullOrEmpty(this.ListFilterData.DoneDate) ? EnumStatus.MobileWorkFlowDoneListDate.ThreeMonth.ToString() : this.ListFilterData.DoneDate;
            }
            
            this.SetDoneDateFilterItem(EnumStatus.MobileWorkFlowDoneListDate.ThreeMonth.ToString(), ResManager.LoadKDString("三个月","00215573030048258"));
            this.SetDoneDateFilterItem(EnumStatus.MobileWorkFlowDoneListDate.HalfYear.ToString(), ResManager.LoadKDString("半年","00215573030048259"));
            this.SetDoneDateFilterItem(EnumStatus.MobileWorkFlowDoneListDate.Year.ToString(), ResManager.LoadKDString("一年","00215573030048260"));
            this.SetDoneDateFilterItem(EnumStatus.MobileWorkFlowDoneListDate.All.ToString(), ResManager.LoadKDString("全部","002406030017356"));
            JSONObject data = new JSONObject();
            data["kdid"] = FDONEDATELISTSKEY;
            data["list"] = this.DoneDateFilterDict.Values;
            // The client receives the selected date under the key "donetype".
            data["donetype"] = this.DoneDate;
            // Runs after the four options are added, so the ThreeMonth fallback entry exists.
            this.SetDoneDateFilterInfo();
            this.View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.bindDoneDates", data);
        }

        /// <summary>
        /// 绑定开始结束日期数据
        /// </summary>
        private void BindDateFilterList()
        {
            // The in-progress list has no date range, so the date area is hidden and both dates
            // are cleared.
            if (this.DoneType == EnumStatus.MobileWorkFlowMineListType.Mine.ToString())
            {
                this.SetControlVisible(FilterDateAreaCtrlKey, false, false, false);
                this.ListFilterData.BeginDate = String.Empty;
                this.ListFilterData.EndDate = String.Empty;
                return;
            }
            else
            {
                this.SetControlVisible(FilterDateAreaCtrlKey, true, false, false);
            }
            // The default range runs from three months before server time to server time. For
            // example, a server date of 15 May gives 15 February to 15 May, formatted as culture
            // short dates.
            DateTime threeMonthAgo = Kingdee.BOS.ServiceHelper.TimeServiceHelper.GetSystemDateTime(this.Context).AddMonths(-3);
            string beginDate = threeMonthAgo.ToShortDateString();
            string endDate = Kingdee.BOS.ServiceHelper.TimeServiceHelper.GetSystemDateTime(this.Context).ToShortDateString();
            // Dates already in the model take priority over the defaults. Writing them back keeps
            // them on the next call.
            this.ListFilterData.BeginDate = !ObjectUtils.IsNullOrEmpty(this.View.Model.GetValue(this.BeginDateCtrlKey)) ? this.View.Model.GetValue(this.BeginDateCtrlKey).ToString() : beginDate;
            this.ListFilterData.EndDate = !ObjectUtils.IsNullOrEmpty(this.View.Model.GetValue(this.EndDateCtrlKey)) ? this.View.Model.GetValue(this.EndDateCtrlKey).ToString() : endDate;
            this.View.Model.SetValue(this.BeginDateCtrlKey, this.ListFilterData.BeginDate);
            this.View.Model.SetValue(this.EndDateCtrlKey, this.ListFilterData.EndDate);
        }

        /// <summary>
        /// 设置完成类型过滤名称
        /// </summary>
        private void SetDoneTypeFilterInfo()
        {
            // An unknown or empty DoneType is reset to Mine. This needs the dictionary filled by
            // BindDoneTypeFilterList, since the indexer throws KeyNotFoundException on a missing
            // key.
            if (!this.DoneTypeFilterDict.TryGetValue(this.DoneType, out JSONObject infoData))
            {
                this.DoneType = EnumStatus.MobileWorkFlowMineListType.Mine.ToString();
                infoData = this.DoneTypeFilterDict[EnumStatus.MobileWorkFlowMineListType.Mine.ToString()];
            }
            string infoName = Convert.ToString(infoData["name"]);
            // The label text is set on the server control and also pushed to the client script.
            this.View.GetControl(FDONETYPEFILTERKEY).SetValue(infoName);
            JSONObject infoArgs = new JSONObject();
            infoArgs["kdid"] = FDONETYPEFILTERKEY;
            infoArgs["text"] = infoName;
            this.View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.bindFilterLable", infoArgs);
            
        }
        
        /// <summary>
        /// 设置完成日期过滤名称
        /// </summary>
        private void SetDoneDateFilterInfo()
        {
            // An unknown DoneDate is reset to ThreeMonth. This needs the dictionary filled by
            // BindDoneDateFilterList; otherwise the indexer throws.
            if (!this.DoneDateFilterDict.TryGetValue(this.DoneDate, out JSONObject infoData))
            {
                this.DoneDate = EnumStatus.MobileWorkFlowDoneListDate.ThreeMonth.ToString();
                infoData = this.DoneDateFilterDict[EnumStatus.MobileWorkFlowDoneListDate.ThreeMonth.ToString()];
            }
            string infoName = Convert.ToString(infoData["name"]);
            this.View.GetControl(FDONEDATEFILTERKEY).SetValue(infoName);
            JSONObject infoArgs = new JSONObject();
            infoArgs["kdid"] = FDONEDATEFILTERKEY;
            infoArgs["text"] = infoName;
            this.View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.bindFilterLable", infoArgs);
            
        }

        /// <summary>
        /// 设置完成类型过滤列表数据
        /// </summary>
        /// <param name="key"></param>
        /// <param name="name"></param>
        private void SetDoneTypeFilterItem(string key, string name)
        {
            JSONObject data = new JSONObject();
            data["key"] = key;
            data["name"] = name;
            // The indexer overwrites an existing key instead of throwing on a duplicate.
            this.DoneTypeFilterDict[key] = data;
        }
        /// <summary>
        /// 设置完成日期过滤列表数据
        /// </summary>
        /// <param name="key"></param>
        /// <param name="name"></param>
        private void SetDoneDateFilterItem(string key, string name)
        {
            JSONObject data = new JSONObject();
            data["key"] = key;
            data["name"] = name;
            // A duplicate key replaces the earlier entry.
            this.DoneDateFilterDict[key] = data;
        }

        /// <summary>
        /// 方法隐藏指定的布局项
        /// </summary>
        /// <param name="noHideKey"></param>
        private void SetFilterAreaHide(string noHideKey = "")
        {
            // A null key hides nothing. An empty key hides both layouts, and a matching layout
            // key, compared case-insensitively, keeps that one layout as it is.
            if (noHideKey == null) return;
            if (!noHideKey.EqualsIgnoreCase(FDONETYPELAYOUTKEY))
            {
                this.SetControlVisible(FDONETYPELAYOUTKEY, false, true, true);
            }
            if (!noHideKey.EqualsIgnoreCase(FDONEDATELAYOUTKEY))
            {
                this.SetControlVisible(FDONEDATELAYOUTKEY, false, true, true);
            }
        }

        /// <summary>
        /// 绑定我发起列表数据
        /// </summary>
        protected virtual void BindMobileListMine()
        {
            // Existing rows are deleted first so a refresh replaces the list. The paging path
            // calls LoadMineList directly and appends instead.
            this.Model.DeleteEntryData(MobileListCtrlKey);
            //加载我发起列表
            LoadMineList();
            this.View.UpdateView(MobileListCtrlKey);
        }

        /// <summary>
        /// 加载我发起列表数据
        /// </summary>
        protected virtual void LoadMineList(bool isResetStyle = true)
        {
            // Format conditions are cleared on every load, so setFormat below receives only the
            // conditions for the rows added in this batch.
            lock (this._formatCondition)
            {
                if (this._formatCondition == null) { this._formatCondition = new List<MobileFormatCondition>(); }
                this._formatCondition.Clear();
            }
            DynamicObjectCollection list = null;
            // Mine reads in-progress processes; any other DoneType reads the archive.
            if (this.DoneType == EnumStatus.MobileWorkFlowMineListType.Mine.ToString())
            {
                list = this.GetMyList();
            }
            else
            {
                list = this.GetMyListHis();
            }
            
            if (list != null && list.Count > 0)
            {
                // Originator ids are collected for one batch photo lookup. Both queries filter on
                // the current user, so these ids are all the same user.
                List<int> _originatorIds = list.Select(x => Convert.ToInt32(x["FOriginatorId"])).ToList();
                UserPhotos = this.MobileXtProviderHelpr.GetPersonImgByUserIds(_originatorIds);
                MessageShowParameter = this.WfProvider.GetMessageShowParameter();
                foreach (var item in list)
                {
                    // The row count read before CreateNewEntryRow is the new row's index. For
                    // example, with 20 existing rows the new row is index 20 and its formats use
                    // Row 21.
                    int rowIndex = this.Model.GetEntryRowCount(MobileListCtrlKey);
                    this.Model.CreateNewEntryRow(MobileListCtrlKey);
                    this.BindRowDataInMyList(item, rowIndex);
                    this.RowFormatInMyList(item, this._formatCondition, rowIndex);
                }
                // All collected conditions are applied in one call after every row is filled.
                this.View.GetControl<Kingdee.BOS.Mobile.PlugIn.ControlModel.MobileListViewControl>(MobileListCtrlKey).setFormat(_formatCondition);
                // Item2 of -1 or less leaves the title's maximum display rows unchanged; otherwise
                // it sets maxDisplayRow on FTitleMine.
                if (MessageShowParameter != null && MessageShowParameter.Item2 > -1)
                {
                    this.View.SetControlCustomProperty("FTitleMine", "maxDisplayRow", MessageShowParameter.Item2);
                }
            }
            if (this.IsNewClient)
            {
                // Paging calls pass false here, so resetStyle is sent only on full reloads.
                if (isResetStyle)
                {
                    JSONObject args1 = new JSONObject();
                    args1.Put("key", MobileListCtrlKey);
                    View.AddAction("resetStyle", args1);
                }
            }
        }
        
        /// <summary>
        /// 我发起列表行绑定数据
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="rowIndex"></param>
        protected virtual void BindRowDataInMyList(DynamicObject obj, int rowIndex)
        {
            var activityName = this.GetActivityName(obj);
            var receiverNames = this.GetReceiverNames(obj);
            var procInstId = obj["FProcInstId"] != null ? obj["FProcInstId"].ToString() : String.Empty;
            var objectTypeRefName = obj["FObjectTypeId_FName"] != null ? obj["FObjectTypeId_FName"].ToString() : String.Empty;
            // The in-progress and archive queries name their creation time column differently.
            var createdTimeKey = (this.DoneType == EnumStatus.MobileWorkFlowMineListType.Mine.ToString()) ? "FProcInstCreateTime" : "FCreateTime";
            var procInstCreateTime = obj[createdTimeKey] != null ? Convert.ToDateTime(obj[createdTimeKey]).ToString("yyyy-MM-dd") : String.Empty;
            // The number is cut at its last underscore, for example "ABC_001_2" becomes "ABC_001";
            // a number with no underscore is kept whole.
            var procNo = obj["FNumber"] != null ? obj["FNumber"].ToString().Substring(0, obj["FNumber"].ToString().LastIndexOf('_') < 0 ? obj["FNumber"].ToString().Length : obj["FNumber"].ToString().LastIndexOf('_')) : String.Empty;
            var status = obj["FStatus"] != null ? GetObjectStatusName(obj["FStatus"]) : String.Empty;
            // A null status is stored as "0", while the display name above becomes empty.
            var statusNo = obj["FStatus"] != null ? obj["FStatus"].ToString() : "0";
            this.Model.SetValue("FMsgKeyMine", procInstId, rowIndex);//流程实例内码
            this.Model.SetValue("FMsgStatusMine", statusNo, rowIndex);//单据状态
            this.Model.SetValue("FNameMine", objectTypeRefName, rowIndex);
            this.Model.SetValue("FDateMine", procInstCreateTime, rowIndex);
            this.Model.SetValue("FNumberMine", procNo, rowIndex);

            var strReceiverName = String.Empty;
            if (!StringUtils.IsEmpty(receiverNames))
            {
                // The localized template wraps the receiver names; no receivers leaves the text
                // empty.
                strReceiverName = String.Format(ResManager.LoadKDString("待 {0} 审批","00215573000010522"), receiverNames);
            }
            // The activity name is always followed by a full-width colon, even when there are no
            // receivers.
            this.Model.SetValue("FActivityMine", activityName + "：" + strReceiverName, rowIndex);
            this.Model.SetValue("FUsersMine", receiverNames, rowIndex);
            this.Model.SetValue("FOpinionMine", status, rowIndex);
        }

        /// <summary>
        /// 设置高亮格式
        /// </summary> 
        protected virtual void RowFormatInMyList(DynamicObject obj, List<MobileFormatCondition> _formatCondition, int rowIndex)
        {
            //设置高亮格式[摘要]
            var originatorId = obj["FOriginatorId"] != null ? obj["FOriginatorId"].ToString() : String.Empty;
            var Summary = obj["FSummary"] != null ? obj["FSummary"].ToString() : String.Empty;
            var activityName = this.GetActivityName(obj);
            var receiverNames = this.GetReceiverNames(obj);
            var imgUrl = "wf_logox.png";
            // The default image is used when there is no photo map or no photo for this
            // originator.
            if (UserPhotos != null && UserPhotos.Get(originatorId) != null)
                imgUrl = UserPhotos.Get(originatorId).ToString();
            //图像赋值
            _formatCondition.Add(new MobileFormatCondition() { Key = "FHeadImgMine", Value = imgUrl, Row = rowIndex + 1 });
            if (!StringUtils.IsEmpty(Summary))
            {
                string strSummaryCaption = ResManager.LoadKDString("摘要：", "002406030031733");
                // The title is set only when a summary exists; the cell visibility condition below
                // hides the title cell otherwise.
                this.Model.SetValue("FTitleMine", strSummaryCaption + Summary, rowIndex);
            }
            _formatCondition.Add(new MobileFormatCondition() { Key = "FCellTitleMine", Visible = !StringUtils.IsEmpty(Summary), Row = rowIndex + 1 });
            _formatCondition.Add(new MobileFormatCondition() { Key = "FCellActivityMine", Visible = !StringUtils.IsEmpty(activityName), Row = rowIndex + 1 });

            // 审批状态
            string color = "85,160,245";
            // A status above 2 switches the opinion text to the second color string. A null status
            // converts to 0 and keeps the first.
            if (Convert.ToInt32(obj["FStatus"]) > 2)
            {
                color = "243,89,89";
            }
            _formatCondition.Add(new MobileFormatCondition(){Key = "FOpinionMine", ForeColor = color, Row = rowIndex + 1});

            // 标注是否是协同单据
            var hasColl = obj.Contains("FDiscussCount") && (obj["FDiscussCount"] != null && Convert.ToInt32(obj["FDiscussCount"]) > 0);
            _formatCondition.Add(new MobileFormatCondition() { Key = "FDiscussMine", Visible = hasColl, Row = rowIndex + 1 });
        }

        /// <summary>
        /// 获取下一审批人名称
        /// </summary>
        private string GetReceiverNames(DynamicObject obj)
        {
            // The in-progress query selects FReceiverNames and the archive query
            // FCurrentReceiverNames, chosen by DoneType.
            var data = (this.DoneType == EnumStatus.MobileWorkFlowMineListType.Mine.ToString()) ? "FReceiverNames" : "FCurrentReceiverNames";
            var receiverNames = obj[data] != null ? obj[data].ToString() : String.Empty;
            return receiverNames;
        }

        /// <summary>
        /// 获取当前活动名称
        /// </summary>
        private string GetActivityName(DynamicObject obj)
        {
            // The in-progress query selects FActivityName and the archive query
            // FCurrentActivityName; a null value becomes an empty string.
            var data = (this.DoneType == EnumStatus.MobileWorkFlowMineListType.Mine.ToString()) ? "FActivityName" : "FCurrentActivityName";
            var receiverNames = obj[data] != null ? obj[data].ToString() : String.Empty;
            return receiverNames;
        }
    }
}
