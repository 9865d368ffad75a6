/*
 * Drives a mobile workflow list of items the current user has already handled: plain done items,
 * items they forwarded, items they add-signed and, on new clients, archived versions of all three.
 * Lifecycle hooks and client requests change DoneType, DoneDate, the selected bill type or the
 * field filters, then call RefreshList. RefreshList rebuilds the list entity through
 * BindMobileListDone, LoadDoneList and GetDoneList. Search input becomes SQL fragments and
 * parameters kept in shared collections (WfFilterModels, BillFilterModels, _doneWhereSqls,
 * _doneWhereParams), which GetSearchFilter and DoFiledFilter rebuild before each query. Filter
 * panels are shown or hidden on the server and mirrored on the client through mob_wfListBaseEdit
 * JavaScript calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Mobile.Metadata;
using Kingdee.BOS.Mobile.PlugIn.ControlModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using EnumStatus = Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.Mobile;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Mobile.PlugIn.Args;
using DynamicObject = Kingdee.BOS.Orm.DataEntity.DynamicObject;
using ListSelectedRow = Kingdee.BOS.Core.List.ListSelectedRow;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Mobile.ServiceHelper;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    /// <summary>
    /// Specializes WFListBaseEdit for the done view. DoneType and DoneDate are kept as strings
    /// equal to EnumStatus member names, and almost every branch in the class compares them against
    /// those names. The three archive (His) done types take their own path for bill types, dates
    /// and the search button.
    /// </summary>
    [Description("工作流-业务审批已办列表插件"), HotUpdate]
    public class WFDoneListEdit : WFListBaseEdit
    {
        /// <summary>
        /// 搜索区域
        /// </summary>
        private const string FLAYOUTTODOFILTERKEY = "FLAYOUTTODOFILTER";
        /// <summary>
        /// 切换搜索按钮
        /// </summary>
        private const string FBUTTONTODOSEARCHKEY = "FBUTTONTODOSEARCH";
        /// <summary>
        /// 类型搜索区域
        /// </summary>
        private const string FBILLTYPELAYOUTKEY = "FBILLTYPELAYOUT";
        /// <summary>
        /// 类型搜索列表
        /// </summary>
        private const string FBILLTYPELISTSKEY = "FLAYOUTBILLTYPES";
        /// <summary>
        /// 类型搜索控件
        /// </summary>
        private const string FTYPEFILTERKEY = "FTYPEFILTER";
        /// <summary>
        /// 已办类型搜索控件
        /// </summary>
        private const string FDONETYPEFILTERKEY = "FDONETYPEFILTER";
        /// <summary>
        /// 已办日期搜索控件
        /// </summary>
        private const string FDONEDATEFILTERKEY = "FDONEDATEFILTER";
        /// <summary>
        /// 过滤搜索控件
        /// </summary>
        private const string FTODOFILTERKEY = "FTODOFILTER";
        /// <summary>
        /// 已办类型搜索区域
        /// </summary>
        private const string FDONETYPELAYOUTKEY = "FDONETYPELAYOUT";
        /// <summary>
        /// 已办类型搜索列表
        /// </summary>
        private const string FDONETYPELISTSKEY = "FDONETYPELIST";
        /// <summary>
        /// 已办日期搜索区域
        /// </summary>
        private const string FDONEDATELAYOUTKEY = "FDONEDATELAYOUT";
        /// <summary>
        /// 已办日期搜索列表
        /// </summary>
        private const string FDONEDATELISTSKEY = "FDONEDATELIST";
        /// <summary>
        /// 过滤搜索区域
        /// </summary>
        private const string FLAYOUTFILEDFILTERKEY = "FLAYOUTFILEDFILTER";
        /// <summary>
        /// 过滤搜索字段列表
        /// </summary>
        private const string FLAYOUTTODOFILTERSKEY = "FLAYOUTTODOFILTERS";
        /// <summary>
        /// 过滤搜索确认按钮
        /// </summary>
        private const string BTNFLTOKKEY = "btnFltOK";
        /// <summary>
        /// 过滤搜索取消按钮
        /// </summary>
        private const string BTNFLTCANCELKEY = "btnFltCancel";
        /// <summary>
        /// 过滤搜索重置按钮
        /// </summary>
        private const string BTNFLTRESETKEY = "btnFltReset";
        /// <summary>
        /// 已办列表
        /// </summary>
        protected const string MobileListCtrlKey = "FMobileListDone";
        /// <summary>
        /// 已办类型
        /// </summary>
        protected string DoneType = EnumStatus.MobileWorkFlowDoneListType.Todo.ToString();
        /// <summary>
        /// 已办日期
        /// </summary>
        protected string DoneDate = EnumStatus.MobileWorkFlowDoneListDate.ThreeMonth.ToString();
        /// <summary>
        /// 用于搜索的单据Sql文本集合
        /// </summary>
        private readonly IList<string> _doneWhereSqls = new List<string>();
        /// <summary>
        /// 用于搜索的单据SqlParam集合
        /// </summary>
        private readonly IList<SqlParam> _doneWhereParams = new List<SqlParam>();
        /// <summary>
        /// 过滤字段集合
        /// </summary>
        private readonly Dictionary<string, MobileFieldFilterModel> _fieldFilterDict =
            new Dictionary<string, MobileFieldFilterModel>();
        /// <summary>
        /// 已办类型筛选JSON集合
        /// </summary>
        protected readonly Dictionary<string, JSONObject> DoneTypeFilterDict = new Dictionary<string, JSONObject>();
        /// <summary>
        /// 已办时间筛选JSON集合
        /// </summary>
        protected readonly Dictionary<string, JSONObject> DoneDateFilterDict = new Dictionary<string, JSONObject>();
        /// <summary>
        /// 已办单据元数据
        /// </summary>
        protected FormMetadata BillFormMetadata;

        /// <summary>
        /// 已办过滤字段集合
        /// </summary>
        private JSONObject _doneFilterData;

        /// <summary>
        /// 已办总行数
        /// </summary>
        protected int TotalRowCount;
        /// <summary>
        /// 用于设置参数时候使用不同的key
        /// </summary>
        private int _keywordIndex;

        /// <summary>
        /// Per-row format conditions such as head image, visibility and colour are collected here
        /// while rows are bound. LoadDoneList clears this list under a lock before each load and
        /// hands it to the list control in a single setFormat call after the row loop.
        /// </summary>
        private List<MobileFormatCondition> _formatCondition = new List<MobileFormatCondition>();
        /// <summary>
        /// Read once in the constructor. Only BindDoneTypeFilterList uses it, to decide whether
        /// archive done types are offered; the rest of the class tests the inherited IsNewClient
        /// instead.
        /// </summary>
        private readonly bool _isNewClient;
        /// <summary>
        /// 构造函数
        /// </summary>
        public WFDoneListEdit()
        {
            // The done view uses its own labelled filter panels, so the base filter type area
            // starts hidden. The CHANGEDONETYPE handler shows it again only when an archive type
            // is chosen.
            IsShowFilterTypeArea = false;
            _isNewClient = Kingdee.BOS.Mobile.ServiceHelper.MobileServiceHelper.IsNewClient();
        }

        /// <summary>
        /// 页面初始化
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
        }

        /// <summary>
        /// 创建完页面数据包之后后触发
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            BindDoneTypeFilterList();
        }

        /// <summary>
        /// 填充完页面数据包之后后触发
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            SetControlVisible(SearchMainAreaCtrlKey, false, false, false);
            SetFilterAreaHide();
            BindDateFilterList();
            SetControlVisible(FDONEDATEFILTERKEY, false, false, false);

            //初始化字段过滤
            SetFieldFilterInfo();
            //过滤数据
            BindFilterData(true);
        }

        /// <summary>
        /// 标题Label点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void LabelClick(LabelClickEventArgs e)
        {
            // Each filter label first collapses the other filter panels through SetFilterAreaHide,
            // sparing its own layout, and then toggles its own panel. After a click, at most one
            // of the four panels is open.
            base.LabelClick(e);
            switch (e.Key)
            {
                #region 过滤类型
                case FTYPEFILTERKEY:
                    SetFilterAreaHide(FBILLTYPELAYOUTKEY);
                    ShowBillTypeArea();
                    break;
                case FDONETYPEFILTERKEY:
                    SetFilterAreaHide(FDONETYPELAYOUTKEY);
                    ShowDoneTypeArea();
                    break;
                case FDONEDATEFILTERKEY:
                    SetFilterAreaHide(FDONEDATELAYOUTKEY);
                    ShowDoneDateArea();
                    break;
                case FTODOFILTERKEY:
                    SetFilterAreaHide(FLAYOUTFILEDFILTERKEY);
                    ShowFieldFilterArea();
                    break;
                    #endregion
            }
        }

        /// <summary>
        /// 按钮点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            switch (e.Key)
            {
                #region 筛选类
                //切换搜索
                case FBUTTONTODOSEARCHKEY:
                    // Switching to search hides the filter bar and every panel. The early returns
                    // in this block skip the resetStyle action sent at the end of the method.
                    ShowSearch();
                    return;
                case BTNFLTOKKEY:
                    // OK closes the field filter panel before applying it. Called without JSON,
                    // DoFiledFilter only clears the current field filters and reloads the list;
                    // the client-request path below passes the entered values instead.
                    ShowFieldFilterArea(false);
                    DoFiledFilter();
                    return;
                case BTNFLTCANCELKEY:
                    ShowFieldFilterArea(false);
                    return;
                #endregion
                // The search button resets the filter area and then, like any key not caught
                // above, falls through to the resetStyle action for new clients.
                case SearchBtnCtrlKey:
                    InitFilterArea();
                    break;
            }
            // New clients are told to reset the style of the done list control after the filter
            // area may have changed.
            if (IsNewClient)
            {
                var data = new JSONObject();
                data.Put("key", MobileListCtrlKey);
                View.AddAction("resetStyle", data);
            }
        }

        /// <summary>
        /// 实体行双击事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            base.EntityRowDoubleClick(e);
            switch (e.Key)
            {
                // Double-clicking a row of the history list rebuilds the filter area the same way
                // a search does.
                case HistoryListCtrlKey:
                    InitFilterArea();
                    break;
            }
        }

        /// <summary>
        /// 移动端请求事件
        /// </summary>
        /// <param name="e"></param>
        public override void AfterMobileClientRequest(MobileClientRequestEventArgs e)
        {
            base.AfterMobileClientRequest(e);
            // Keys are upper-cased only for this first switch. The second switch below compares
            // e.Key exactly as sent, so btnFltOK, btnFltReset and KeyboardSearchKey must match in
            // case there. Every case in this first switch returns, so a key handled here never
            // reaches the second switch.
            var key = e.Key.ToUpper();  //关键字符转大写后再比较
            switch (key)
            {
                case "CANCLETODOSEARCH":
                    SetControlVisible(FLAYOUTTODOFILTERKEY, true, true, false);
                    SetControlVisible(SearchMainAreaCtrlKey, false, true, false);
                    return;
                #region 类型过滤
                case "CHANGETODOBILLTYPE":
                    // The bill type panel is toggled first so it closes after a choice, and its
                    // client call still carries the previous ListFilterData.BillType. A null value
                    // from the client becomes an empty string, meaning no bill type is selected.
                    ShowBillTypeArea();
                    // 已办单据类型，移动端不筛选单据类型可传null
                    var billType = e.Value != null ? e.Value.ToString() : string.Empty;
                    // Field filters are reset only when the bill type actually changes. Choosing
                    // the same type again keeps the entered field values, and BindFilterData
                    // writes them back into the panel JSON.
                    var isCahgeType = ListFilterData.BillType != billType ? true : false;
                    ListFilterData.BillType = billType;
                    SetBillTypeFilterInfo();
                    BindFilterData(isCahgeType);

                    // The list is reloaded only after all filter state is updated. The showNoData
                    // call lets the client show its empty-result state if nothing came back.
                    RefreshList();
                    View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.showNoData", string.Empty);
                    return;
                case "CHANGEDONETYPE":
                    DoneType = e.Value != null ? e.Value.ToString() : string.Empty;
                    ShowDoneTypeArea();
                    SetDoneTypeFilterInfo();

                    // The three archive types set IsBak, hide the bill type label, show the base
                    // filter type area and relabel the search button as an archive search. Every
                    // other type reverses each of these four changes.
                    if (DoneType == EnumStatus.MobileWorkFlowDoneListType.DoneHis.ToString() ||
                        DoneType == EnumStatus.MobileWorkFlowDoneListType.ForwardHis.ToString() ||
                        DoneType == EnumStatus.MobileWorkFlowDoneListType.AddSignHis.ToString())
                    {
                        IsBak = true;
                        SetControlVisible(FTYPEFILTERKEY, false, false, false);
                        SetControlVisible(FilterTypeAreaCtrlKey, true, false, false);
                        View.GetControl(SearchBtnCtrlKey).SetValue(ResManager.LoadKDString("归档搜索", "00215573030048272", SubSystemType.WF));
                    }
                    else
                    {
                        IsBak = false;
                        SetControlVisible(FTYPEFILTERKEY, true, false, false);
                        SetControlVisible(FilterTypeAreaCtrlKey, false, false, false);
                        View.GetControl(SearchBtnCtrlKey).SetValue(ResManager.LoadKDString("搜索", "002406030037745", SubSystemType.WF));
                    }

                    BindObjectType();
                    BindDateFilterList();
                    BindDoneDateFilterList();
                    BindFilterData(true);

                    RefreshList();
                    View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.showNoData", string.Empty);
                    return;
                case "CHANGEDONEDATE":
                    // The choice is stored both in DoneDate and in ListFilterData.DoneDate. The
                    // panel toggle and label update then read DoneDate, and an unknown value falls
                    // back to ThreeMonth in SetDoneDateFilterInfo.
                    DoneDate = e.Value != null ? e.Value.ToString() : string.Empty;
                    ListFilterData.DoneDate = DoneDate;
                    ShowDoneDateArea();
                    SetDoneDateFilterInfo();

                    RefreshList();
                    View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.showNoData", string.Empty);
                    return;
                #endregion
            }
            switch (e.Key)
            {
                #region 筛选确认取消
                // OK from the client carries the panel values as a JSON object, which
                // DoFiledFilter turns into bill filters. Reset clears every field filter, reloads
                // the list and then reopens the panel.
                case BTNFLTOKKEY:
                    ShowFieldFilterArea(false);
                    DoFiledFilter(e.Value as JSONObject);
                    break;
                case BTNFLTRESETKEY:
                    DoFiledFilter();
                    ShowFieldFilterArea(true);
                    break;
                #endregion
                // A keyboard search resets the filter area with a full filter reset, as the search
                // button does.
                case KeyboardSearchKey:
                    InitFilterArea();
                    break;
            }
        }
        /// <summary>
        /// 已办追加切换页
        /// </summary>
        /// <param name="e"></param>
        public override void OnEntityPageChange(PageChangeEventArgs e)
        {
            base.OnEntityPageChange(e);
            // On new clients a page change of the done list appends the next page. It calls
            // LoadDoneList directly, skipping the row deletion done in BindMobileListDone, and
            // passes isSetHistory false so paging never records search history.
            if (StringUtils.EqualsIgnoreCase(e.Key, MobileListCtrlKey) && IsNewClient)
            {
                LoadDoneList(false);
            }
        }
        /// <summary>
        /// 加载移动端页面模板
        /// </summary>
        protected override void LoadHtmlTemplate()
        {
            base.LoadHtmlTemplate();
            View.SetActivePageClassName("kd-mob-advfilter");
        }
        /// <summary>
        /// 刷新列表
        /// </summary>
        protected override void RefreshList()
        {
            base.RefreshList();
            // Only the Done list type is rebound here; for any other list type this override adds
            // nothing to base.RefreshList.
            switch (WfListType)
            {
                case EnumStatus.MobileWorkFlowListType.Done:
                    BindMobileListDone();
                    break;
            }
        }

        /// <summary>
        /// 获取搜索条件
        /// </summary>
        /// <returns></returns>
        protected override string GetSearchFilter()
        {
            // The keyword counter and the done-list collections are reset before delegating.
            // Entries appended by KeywordSearchSettings and ProcInstStatusSearchSettings therefore
            // start from empty for each filter build, and parameter names restart at @KEYWORD0.
            _keywordIndex = 0;

            WfFilterModels.Clear();
            _doneWhereSqls.Clear();
            _doneWhereParams.Clear();

            return base.GetSearchFilter();
        }

        /// <summary>
        /// 关键字搜索
        /// </summary>
        /// <param name="whereStr"></param>
        /// <param name="keyword"></param>
        /// <param name="searchField"></param>
        protected override void KeywordSearchSettings(StringBuilder whereStr, string keyword, string searchField)
        {
            base.KeywordSearchSettings(whereStr, keyword, searchField);

            // The base settings always run first. The extra done-list fragments are added only for
            // a non-blank keyword while the list type is Done.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(keyword) || WfListType != EnumStatus.MobileWorkFlowListType.Done)
            {
                return;
            }

            #region 为了兼容带千分位格式的金额搜索
            // The branch depends on FormatInThousand. When it returns the keyword unchanged, two
            // parameters are made. Otherwise a third parameter holds the formatted text, so
            // content containing either the plain or the formatted form matches.
            var keywordFmt = FormatInThousand(keyword);
            //千分位格式化后的值一致，则两个搜索参数
            if (keywordFmt == keyword)
            {
                // Example with keyword "abc" and _keywordIndex 0: @KEYWORD0 and @KEYWORD1 both
                // hold "%abc%", the counter ends at 2, and the fragment stored for bill type
                // counts is " AND (ASSIGN.FNUMBER like @KEYWORD0 OR ASSIGN.FCONTENT like
                // @KEYWORD1) ".
                var keywordSqlFmt = string.Format("%{0}%", keyword);    //sqlparam文本
                var Keyword = "@KEYWORD" + _keywordIndex;                       //搜索参数的键值
                _keywordIndex++;
                var KeywordFmt = "@KEYWORD" + _keywordIndex;                    //内容搜索的键值
                _keywordIndex++;
                var searchFmttmpl = " AND ({0} like {1} OR {2} like {3}) ";     //搜索模板

                var contentKey = StringUtils.EqualsIgnoreCase(searchField, "FContent") ? "ASSIGN.FCONTENT" : "ASSIGN.FCONTENT";
                // Two texts share the same parameter objects. searchFmtText tests ASSIGN columns
                // and goes to _doneWhereSqls, which BindDoneBillTypeList passes to
                // GetObjectTypeByUser. searchText tests searchField instead and goes into
                // WfFilterModels.
                var searchFmtText = string.Format(searchFmttmpl, "ASSIGN.FNUMBER", Keyword, contentKey, KeywordFmt);
                var searchText = string.Format(searchFmttmpl, "ASSIGN.FNUMBER", Keyword, searchField, KeywordFmt);

                // Parameters are appended in the same order their names appear in the fragments,
                // and the counter keeps names unique when several keyword settings run in one
                // build.
                var paramKeyword = new SqlParam(Keyword, KDDbType.String, keywordSqlFmt);
                _doneWhereParams.Add(paramKeyword);
                var paramKeywordFmt = new SqlParam(KeywordFmt, KDDbType.String, keywordSqlFmt);
                _doneWhereParams.Add(paramKeywordFmt);

                _doneWhereSqls.Add(searchFmtText);

                var filter = new MobileSeachSqlParamModel
                {
                    SqlText = searchText,
                };
                filter.SqlParams.Add(paramKeyword);
                filter.SqlParams.Add(paramKeywordFmt);
                WfFilterModels.Add(filter);
            }
            else
            {
                // From this line on, keyword holds its LIKE pattern rather than the raw text, and
                // keywordsql holds the pattern of the formatted text.
                keyword = string.Format("%{0}%", keyword);                          //sqlparam文本
                var keywordsql = string.Format("%{0}%", keywordFmt);                //千分位格式转换为sqlparam文本
                var Keyword = "@KEYWORD" + _keywordIndex;                           //赛选参数
                _keywordIndex++;
                var KeywordFmt = "@KEYWORD" + _keywordIndex;                        //内容搜索参数
                _keywordIndex++;
                var KeyWordSql = "@KEYWORD" + _keywordIndex;                        //千分位格式化后的搜索参数
                _keywordIndex++;

                //千分位格式化后搜索两范围
                var searchFmttmpl = " AND ({0} like {1} OR {2} like {3} OR {2} like {4}) ";

                var contentKey = StringUtils.EqualsIgnoreCase(searchField, "FContent") ? "ASSIGN.FCONTENT" : "ASSIGN.FCONTENT";
                // The template reuses {2}, so the content column is tested against both the raw
                // pattern and the formatted pattern. With _keywordIndex 0, the names are
                // @KEYWORD0, @KEYWORD1 and @KEYWORD2, and the counter ends at 3.
                var searchFmtText = string.Format(searchFmttmpl, "ASSIGN.FNUMBER", Keyword, contentKey, KeywordFmt, KeyWordSql);
                var searchText = string.Format(searchFmttmpl, "ASSIGN.FNUMBER", Keyword, searchField, KeywordFmt, KeyWordSql);

                var paramKeyword = new SqlParam(Keyword, KDDbType.String, keyword);
                _doneWhereParams.Add(paramKeyword);
                var paramKeywordFmt = new SqlParam(KeywordFmt, KDDbType.String, keyword);
                _doneWhereParams.Add(paramKeywordFmt);
                // @KEYWORD0 and @KEYWORD1 carry the raw pattern and only this third parameter
                // carries the formatted one; all three go into both _doneWhereParams and the
                // WfFilterModels entry.
                var parmkeywordsql = new SqlParam(KeyWordSql, KDDbType.String, keywordsql);
                _doneWhereParams.Add(parmkeywordsql);

                _doneWhereSqls.Add(searchFmtText);

                var filter = new MobileSeachSqlParamModel
                {
                    SqlText = searchText,
                };
                filter.SqlParams.Add(paramKeyword);
                filter.SqlParams.Add(paramKeywordFmt);
                filter.SqlParams.Add(parmkeywordsql);
                WfFilterModels.Add(filter);
            }
            #endregion
        }
        /// <summary>
        /// 流程状态搜索
        /// </summary>
        /// <param name="whereStr"></param>
        /// <param name="status"></param>
        /// <param name="searchField"></param>
        protected override void ProcInstStatusSearchSettings(StringBuilder whereStr, string status, string searchField)
        {
            base.ProcInstStatusSearchSettings(whereStr, status, searchField);

            // A blank status adds nothing beyond what the base method did.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(status))
            {
                return;
            }
            //已办历史单据才需要
            if (WfListType == EnumStatus.MobileWorkFlowListType.Done)
            {
                // The status filter is added only to _doneWhereSqls and _doneWhereParams, which
                // feed the per-type counts in BindDoneBillTypeList. Nothing is added to
                // WfFilterModels here. The value is bound as a string parameter named
                // @procinststatus.
                var paramName = "@" + "procinststatus";                             //sqlparam名称
                var paramValue = string.Format("{0}", status);                      //搜索值
                var filterTempl = " and (fprocinststatus = {0}) ";                  //搜索模板
                var filterText = string.Format(filterTempl, paramName);             //搜索文本
                var param = new SqlParam(paramName, KDDbType.String, paramValue);   //sqlparam
                _doneWhereParams.Add(param);
                _doneWhereSqls.Add(filterText);
            }
        }
        #region 类型过滤
        /// <summary>
        /// 显示单据类型选择区域
        /// </summary>
        private void ShowBillTypeArea()
        {
            // ShowOrHideControl flips the panel and returns its new state. That state is sent with
            // the selected bill type so the client can open or close the chooser and mark the
            // current entry.
            var isShow = ShowOrHideControl(FBILLTYPELAYOUTKEY);
            var data = new JSONObject();
            data["isShow"] = isShow;
            data["billType"] = ListFilterData.BillType;
            View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.showTypeSelect", data);
        }
        /// <summary>
        /// 绑定单据类型，下拉框显示用，frame显示实际数据
        /// </summary>
        protected override void BindObjectType()
        {
            var control = View.GetControl<ComboFieldEditor>(BillTypeListCtrlKey);
            var enums = new List<EnumItem>();
            var billTypes = new JSONArray();

            // 已办只有三种类型才有单据类型筛选
            if (DoneType == EnumStatus.MobileWorkFlowDoneListType.DoneHis.ToString()
                || DoneType == EnumStatus.MobileWorkFlowDoneListType.ForwardHis.ToString()
                || DoneType == EnumStatus.MobileWorkFlowDoneListType.AddSignHis.ToString())
            {
                billTypes = Kingdee.BOS.Workflow.ServiceHelper.MobileServiceHelper.GetMobileBillType(Context);
            }

            // Each entry uses DocTypeID as both enum id and value and DocTypeName as the caption.
            foreach (JSONObject item in billTypes)
            {
                var enumItem = new EnumItem(new DynamicObject(EnumItem.EnumItemType));
                enumItem.EnumId = Convert.ToString(item["DocTypeID"]);
                enumItem.Value = Convert.ToString(item["DocTypeID"]);
                enumItem.Caption = new LocaleValue(Convert.ToString(item["DocTypeName"]));
                enums.Add(enumItem);
            }
            control.SetComboItems(enums);
            // The model value is ListFilterData.BillTypeList joined by commas; for example, two
            // selected ids "A" and "B" become "A,B".
            Model.SetValue(BillTypeListCtrlKey, string.Join(",", ListFilterData.BillTypeList));
            SecurityUpdateView(BillTypeListCtrlKey);
        }
        #endregion

        #region 已办类型筛选
        /// <summary>
        /// 显示已办类型区域
        /// </summary>
        private void ShowDoneTypeArea()
        {
            // Same pattern as the bill type panel: the new visibility and the current DoneType go
            // to the client so it can highlight the active choice.
            var isShow = ShowOrHideControl(FDONETYPELAYOUTKEY);
            var data = new JSONObject();
            data["isShow"] = isShow;
            data["doneType"] = DoneType;
            View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.showDoneTypeSelect", data);
        }
        #endregion

        #region 已办日期筛选
        /// <summary>
        /// 显示已办日期区域
        /// </summary>
        private void ShowDoneDateArea()
        {
            // The new visibility and the current DoneDate are sent so the client can open or close
            // the date chooser and mark the active range.
            var isShow = ShowOrHideControl(FDONEDATELAYOUTKEY);
            var data = new JSONObject();
            data["isShow"] = isShow;
            data["doneDate"] = DoneDate;
            View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.showDoneDateSelect", data);
        }
        #endregion
        #region 字段过滤
        /// <summary>
        /// 字段过滤
        /// </summary>
        /// <param name="jsonData"></param>
        protected void DoFiledFilter(JSONObject jsonData = null)
        {
            // ClearFilter runs before any check, so every call, including one with null JSON,
            // drops earlier field filters from _fieldFilterDict and BillFilterModels. If the
            // metadata checks pass, RefreshList then reloads the list with only the filters
            // rebuilt here.
            ClearFilter();
            //绑定过滤控件时会赋值
            if (BillFormMetadata == null)
            {
                // BillFormMetadata is set by BindFilterData once a bill type with configured
                // search fields is chosen. Without it no field key can be resolved.
                return;
            }
            // The metadata object itself serves as the lock, and both it and its BusinessInfo are
            // checked again inside before any field lookup.
            lock (BillFormMetadata)
            {
                if (BillFormMetadata == null || BillFormMetadata.BusinessInfo == null)
                {
                    return;
                }
                #region 每次点击过滤时，重新设置,可以减少重新设置值带来的性能影响
                // The same index is passed to every setter. Parameter names still differ between
                // fields because each setter also puts the field key into the name.
                var i = 0;

                if (jsonData != null && jsonData.Keys != null)
                {
                    // Each value of jsonData is expected to be an object with a fieldkey and
                    // optional value, minValue and maxValue strings. Values that are not JSON
                    // objects are skipped.
                    foreach (var id in jsonData.Keys)
                    {
                        var info = jsonData[id] as JSONObject;
                        if (info != null)
                        {
                            // The bool from TryGetValue tells whether the key was present. Only
                            // present entries overwrite the model's Text, MinValue and MaxValue.
                            info.TryGetValue("fieldkey", string.Empty, out string fieldKey);
                            var hasText = info.TryGetValue("value", string.Empty, out string text);
                            var hasMin = info.TryGetValue("minValue", string.Empty, out string minValue);
                            var hasMax = info.TryGetValue("maxValue", string.Empty, out string maxValue);
                            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldKey))
                            {
                                return;
                            }

                            var fieldModel = new MobileFieldFilterModel
                            {
                                Key = fieldKey,
                            };
                            if (hasText)
                            {
                                fieldModel.Text = text;
                            }
                            if (hasMin)
                            {
                                fieldModel.MinValue = minValue;
                            }
                            if (hasMax)
                            {
                                fieldModel.MaxValue = maxValue;
                            }
                            var field = BillFormMetadata.BusinessInfo.GetField(fieldModel.Key);
                            if (field == null)
                            {
                                return;
                            }

                            // FieldName starts as the metadata field key. SetBaseDataFieldSqlParam
                            // replaces it with the key plus the display field name when one is
                            // configured.
                            fieldModel.FieldName = field.Key;
                            var filter = new MobileSeachSqlParamModel();
                            var result = false;
                            // Dispatch is by field class. Text and base data fields use a LIKE on
                            // Text. Date, integer and decimal fields use MinValue and MaxValue
                            // ranges. Any other field kind leaves result false and adds no filter.
                            if (field is TextField)
                            {
                                result = SetTextFieldSqlParam(fieldModel, i, filter);
                            }
                            else if (field is BaseDataField)
                            {
                                result = SetBaseDataFieldSqlParam(fieldModel, i, filter, field as BaseDataField);
                            }
                            else if (field is DateTimeField)
                            {
                                result = SetDateTimeFieldSqlParam(fieldModel, i, filter);
                            }
                            else if (field is IntegerField)
                            {
                                result = SetIntegerFieldSqlParam(fieldModel, i, filter);
                            }
                            else if (field is DecimalField)
                            {
                                result = SetDecimalFieldSqlParam(fieldModel, i, filter);
                            }
                            // Only fields that produced SQL are kept. _fieldFilterDict lets
                            // BindFilterData put the entered values back into the panel, and
                            // BillFilterModels is what LoadDoneList sends to
                            // GetDoneBillIdListByFilter.
                            if (result)
                            {
                                _fieldFilterDict[fieldKey] = fieldModel;
                                BillFilterModels.Add(filter);
                            }
                        }
                    }
                }
                #endregion
            }
            // The reload uses whatever filters were rebuilt above; with null JSON that means none.
            RefreshList();
            View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.showNoData", string.Empty);
        }

        /// <summary>
        /// 设置Decimal类型字段筛选的SqlText和Sqlparam
        /// </summary>
        /// <param name="fieldModel"></param>
        /// <param name="index"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        private static bool SetDecimalFieldSqlParam(MobileFieldFilterModel fieldModel, int index, MobileSeachSqlParamModel filter)
        {
            // A bound counts only if it is non-blank and parses as a decimal. The original string,
            // not the parsed number, is bound as a Decimal parameter, and both comparisons are
            // inclusive. For a field keyed FAmount with min "100", max "500" and index 0, the text
            // is FAmount >= @FAmount_Min0 AND FAmount <= @FAmount_Max0.
            if (fieldModel == null || filter == null)
            {
                return false;
            }
            var hasMin = !ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldModel.MinValue) && decimal.TryParse(fieldModel.MinValue, out decimal min);
            var hasMax = !ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldModel.MaxValue) && decimal.TryParse(fieldModel.MaxValue, out decimal max);
            return SetRangeSqlParam(fieldModel, index, filter, KDDbType.Decimal, hasMin, hasMax, true, ">=", "<=");
        }

        /// <summary>
        /// 设置Integer类型字段筛选的SqlText和Sqlparam
        /// </summary>
        /// <param name="fieldModel"></param>
        /// <param name="index"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        private static bool SetIntegerFieldSqlParam(MobileFieldFilterModel fieldModel, int index, MobileSeachSqlParamModel filter)
        {
            // Bounds count only if they parse as a long. With useSqlParam false, the checked
            // strings are written directly into the SQL text and no parameter is created; for
            // example, min "5" alone on FQty gives " FQty >= 5 ".
            if (fieldModel == null || filter == null)
            {
                return false;
            }
            var hasMin = !ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldModel.MinValue) && long.TryParse(fieldModel.MinValue, out long min);
            var hasMax = !ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldModel.MaxValue) && long.TryParse(fieldModel.MaxValue, out long max);
            return SetRangeSqlParam(fieldModel, index, filter, KDDbType.String, hasMin, hasMax, false, ">=", "<=");
        }

        /// <summary>
        /// 范围类的字段SqlText和Sqlparam
        /// </summary>
        /// <param name="fieldModel"></param>
        /// <param name="index"></param>
        /// <param name="filter"></param>
        /// <param name="kdDbType"></param>
        /// <param name="hasMin"></param>
        /// <param name="hasMax"></param>
        /// <param name="useSqlParam"></param>
        /// <param name="minCompare"></param>
        /// <param name="maxCompare"></param>
        /// <returns></returns>
        private static bool SetRangeSqlParam(MobileFieldFilterModel fieldModel, int index, MobileSeachSqlParamModel filter, KDDbType kdDbType, bool hasMin, bool hasMax,
            bool useSqlParam = true, string minCompare = ">=", string maxCompare = "<")
        {
            // result becomes true if at least one bound is present. With neither bound, SqlText is
            // set to an empty string and false is returned, so the caller discards the filter.
            var result = false;
            var sqlBuilder = new StringBuilder();
            if (hasMin)
            {
                var minFilterTempl = " {0} " + minCompare + " {1} ";
                if (useSqlParam)
                {
                    // Parameter names follow "@" + key + "_Min" + index, and "_Max" for the upper
                    // bound.
                    var minParamName = "@" + fieldModel.Key + "_Min" + index;
                    sqlBuilder.AppendFormat(minFilterTempl, fieldModel.FieldName, minParamName);
                    var minParam = new SqlParam(minParamName, kdDbType, fieldModel.MinValue);
                    filter.SqlParams.Add(minParam);
                }
                else
                {
                    sqlBuilder.AppendFormat(minFilterTempl, fieldModel.FieldName, fieldModel.MinValue);
                }
                result = true;
            }
            if (hasMax)
            {
                // Placeholder {0} is the joiner. It is " AND " only when a lower bound was
                // written, so a max-only filter starts directly with the field name.
                var maxFilterTempl = " {0}{1} " + maxCompare + " {2} ";
                var and = string.Empty;
                if (hasMin)
                {
                    and = " AND ";
                }
                if (useSqlParam)
                {
                    var maxParamName = "@" + fieldModel.Key + "_Max" + index;
                    sqlBuilder.AppendFormat(maxFilterTempl, and, fieldModel.FieldName, maxParamName);
                    var maxValue = (object)fieldModel.MaxValue;
                    // For DateTime the upper bound moves one day later and is formatted
                    // yyyy-MM-dd. With the default "<" comparison, every time on the chosen end
                    // day still matches: an end day D becomes field < D plus one day. hasMax
                    // already required the parse to succeed, so maxDate here is the parsed date.
                    if (kdDbType == KDDbType.DateTime)
                    {
                        DateTime.TryParse(fieldModel.MaxValue, out var maxDate);
                        maxValue = maxDate.AddDays(1d).ToString("yyyy-MM-dd");
                    }
                    var maxParam = new SqlParam(maxParamName, kdDbType, maxValue);
                    filter.SqlParams.Add(maxParam);
                }
                else
                {
                    sqlBuilder.AppendFormat(maxFilterTempl, and, fieldModel.FieldName, fieldModel.MaxValue);
                }
                result = true;
            }
            // SqlText is assigned even when it stays empty; the return value, not the text, tells
            // the caller whether to keep the filter.
            filter.SqlText = sqlBuilder.ToString();
            return result;
        }

        /// <summary>
        /// 设置日期类字段筛选的SqlText和Sqlparam
        /// </summary>
        /// <param name="fieldModel"></param>
        /// <param name="index"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        private static bool SetDateTimeFieldSqlParam(MobileFieldFilterModel fieldModel, int index, MobileSeachSqlParamModel filter)
        {
            if (fieldModel == null || filter == null)
            {
                return false;
            }
            // Dates use the range defaults: an inclusive ">=" lower bound and an exclusive "<"
            // upper bound, which SetRangeSqlParam moves one day later. Both bounds are bound as
            // DateTime parameters.
            var hasMin = !ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldModel.MinValue) && DateTime.TryParse(fieldModel.MinValue, out DateTime min);
            var hasMax = !ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldModel.MaxValue) && DateTime.TryParse(fieldModel.MaxValue, out DateTime max);
            return SetRangeSqlParam(fieldModel, index, filter, KDDbType.DateTime, hasMin, hasMax);
        }

        /// <summary>
        /// 设置文本类字段筛选的SqlText和Sqlparam
        /// </summary>
        /// <param name="fieldModel"></param>
        /// <param name="index"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        private static bool SetTextFieldSqlParam(MobileFieldFilterModel fieldModel, int index, MobileSeachSqlParamModel filter)
        {
            // Text must be non-blank. For key FNote, text " abc " and index 0, the result is "
            // FNote like @FNote0 " with the parameter "%abc%", since the text is trimmed before
            // wrapping.
            if (fieldModel == null || filter == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldModel.Text))
            {
                return false;
            }
            var paramName = "@" + fieldModel.Key + index;
            var paramValue = string.Format("%{0}%", fieldModel.Text.Trim());
            filter.SqlText = string.Format(" {0} like {1} ", fieldModel.FieldName, paramName);
            var param = new SqlParam(paramName, KDDbType.String, paramValue);
            filter.SqlParams.Add(param);
            return true;
        }

        /// <summary>
        /// 设置基础资料类字段筛选的SqlText和Sqlparam
        /// </summary>
        /// <param name="fieldModel"></param>
        /// <param name="index"></param>
        /// <param name="filter"></param>
        /// <param name="field"></param>
        /// <returns></returns>
        private static bool SetBaseDataFieldSqlParam(MobileFieldFilterModel fieldModel, int index, MobileSeachSqlParamModel filter, BaseDataField field)
        {
            // A base data field is matched on its display column, its find column, or both joined
            // with OR. For key FSupplier with display FName, find FNumber, text "x" and index 0,
            // the result is FSupplier.FName like @FSupplier_FName0 OR FSupplier.FNumber like
            // @FSupplier_FNumber0, both bound to "%x%". If neither column is configured, false is
            // returned.
            if (fieldModel == null || filter == null || field == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldModel.Text))
            {
                return false;
            }
            var sqlBuilder = new StringBuilder();
            var paramValue = string.Format("%{0}%", fieldModel.Text.Trim());

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(field.SrcDisplayFieldName))
            {
                // FieldName is changed only when a display column exists; the SQL text itself is
                // built from the filter key instead.
                fieldModel.FieldName = field.Key + "." + field.SrcDisplayFieldName;

                var paramKey = fieldModel.Key + "." + field.SrcDisplayFieldName;
                var paramName = "@" + fieldModel.Key + "_" + field.SrcDisplayFieldName + index;
                sqlBuilder.AppendFormat(" {0} like {1} ", paramKey, paramName);

                var param = new SqlParam(paramName, KDDbType.String, paramValue);
                filter.SqlParams.Add(param);
            }
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(field.SrcFindFieldName))
            {
                var or = string.Empty;
                if (sqlBuilder.Length > 0)
                {
                    or = " OR ";
                }
                var paramKey = fieldModel.Key + "." + field.SrcFindFieldName;
                var paramName = "@" + fieldModel.Key + "_" + field.SrcFindFieldName + index;
                sqlBuilder.AppendFormat(" {0}{1} like {2} ", or, paramKey, paramName);

                var param = new SqlParam(paramName, KDDbType.String, paramValue);
                filter.SqlParams.Add(param);
            }
            if (sqlBuilder.Length < 1)
            {
                return false;
            }
            filter.SqlText = sqlBuilder.ToString();
            return true;
        }

        /// <summary>
        /// 显示已办过滤区域
        /// </summary>
        private void ShowFieldFilterArea(bool? isShow = null)
        {
            // A null argument toggles the panel, and an explicit value forces it. The resolved
            // state is always non-null after this call, so .Value is used for the client message.
            isShow = ShowOrHideControl(FLAYOUTFILEDFILTERKEY, isShow);
            var data = new JSONObject();
            data["isShow"] = isShow.Value;
            View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.showFieldFilter", data);
        }
        #endregion
        /// <summary>
        /// 控件显示隐藏
        /// </summary>
        /// <param name="kdid"></param>
        /// <param name="isShow"></param>
        private bool ShowOrHideControl(string kdid, bool? isShow = null)
        {
            // A control that does not exist makes this return false without changing anything.
            var control = View.GetControl(kdid);
            if (control == null)
            {
                return false;
            }
            // With no explicit state, the current Visible flag is flipped; for example, a hidden
            // panel becomes visible and true is returned.
            isShow = isShow ?? !control.Visible;
            SetControlVisible(kdid, isShow.Value, false, false);
            return isShow.Value;
        }

        /// <summary>
        /// 显示搜索区域
        /// </summary>
        private void ShowSearch()
        {
            // The filter bar and search area swap visibility, every filter panel closes, and the
            // client is told to show its search area.
            SetControlVisible(FLAYOUTTODOFILTERKEY, false, false, false);
            SetControlVisible(SearchMainAreaCtrlKey, true, false, false);
            SetFilterAreaHide();
            View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.showTodoSearchArea", null);
        }

        /// <summary>
        /// 获取已办列表
        /// </summary>
        /// <param name="searchFilter">搜索字段值</param>
        /// <param name="sortFilter">排序值</param>
        /// <param name="keyValues">锁定值</param>
        /// <param name="isSetHistory"></param>
        /// <returns></returns>
        protected virtual DynamicObjectCollection GetDoneList(string searchFilter, string sortFilter, IList<string> keyValues,bool isSetHistory)
        {
            IEntryState pageState = null;

            // An empty filter makes GetSearchFilter run here. That also rebuilds _doneWhereSqls,
            // _doneWhereParams and WfFilterModels, which BindDoneBillTypeList reads afterwards.
            searchFilter = ObjectUtils.IsNullOrEmptyOrWhiteSpace(searchFilter) ? GetSearchFilter() : searchFilter;
            if (IsNewClient)
            {
                // Only new clients page the list, so only they pass a page state. For old clients
                // pageState stays null.
                pageState = View.GetEntryState(MobileListCtrlKey);
            }
            //设置查询分页参数
            View.ConcurrentSession["_KD_ListPageState"] = pageState;
            // The page state set just above, the key values, the search filter and the sort filter
            // are all stored in View.ConcurrentSession under _KD_List keys before the provider is
            // queried.
            View.ConcurrentSession["_KD_ListKeyValues"] = keyValues;
            View.ConcurrentSession["_KD_ListSearchFilter"] = searchFilter;
            View.ConcurrentSession["_KD_ListSortFilter"] = sortFilter;

            DynamicObjectCollection data = null;

            //进行搜索
            if (DoneType == EnumStatus.MobileWorkFlowDoneListType.Todo.ToString())
            {
                // Each DoneType string maps to exactly one provider call. A DoneType matching none
                // of the six leaves data null and TotalRowCount unchanged.
                data = WfProvider.GetDoneList(searchFilter, sortFilter, keyValues, pageState, ref TotalRowCount);
            }
            if (DoneType == EnumStatus.MobileWorkFlowDoneListType.DoneHis.ToString())
            {
                data = WfProvider.GetDoneListHis(searchFilter, sortFilter, keyValues, pageState, ref TotalRowCount);
            }
            if (DoneType == EnumStatus.MobileWorkFlowDoneListType.Forward.ToString())
            {
                data = WfProvider.GetForwardList(searchFilter, sortFilter, keyValues, pageState, ref TotalRowCount);
            }
            if (DoneType == EnumStatus.MobileWorkFlowDoneListType.ForwardHis.ToString())
            {
                data = WfProvider.GetForwardListHis(searchFilter, sortFilter, keyValues, pageState, ref TotalRowCount);
            }
            if (DoneType == EnumStatus.MobileWorkFlowDoneListType.AddSign.ToString())
            {
                data = WfProvider.GetAddSignList(searchFilter, sortFilter, keyValues, pageState, ref TotalRowCount);
            }
            if (DoneType == EnumStatus.MobileWorkFlowDoneListType.AddSignHis.ToString())
            {
                data = WfProvider.GetAddSignListHis(searchFilter, sortFilter, keyValues, pageState, ref TotalRowCount);
            }
            //有搜索到且有搜索不为空时记录下搜索历史
            if (data != null)
            {
                // Search history is recorded only when rows came back, a keyword was entered, and
                // the caller asked for history.
                if (data.Count > 0 && !StringUtils.IsEmpty(ListFilterData.Keyword))
                {
                    //是否需要缓存历史记录，做区分是因为已办加载历史数据的时候处理数据
                    if (isSetHistory)
                    {
                        SetHistoryCookie(ListFilterData.Keyword);
                    }
                }
                // Without a page state, the total is simply the number of rows returned. With
                // paging, the provider sets TotalRowCount through the ref argument.
                if (pageState == null)
                {
                    TotalRowCount = data.Count;
                }
            }
            return data;
        }

        /// <summary>
        /// 初始化过滤区域
        /// </summary>
        protected void InitFilterArea(bool isResetFilter = true)
        {
            // Only the Done list type has a filter area to rebuild here.
            switch (WfListType)
            {
                case EnumStatus.MobileWorkFlowListType.Done:
                    InitDoneFilterArea(isResetFilter);
                    break;
            }
        }

        /// <summary>
        /// 初始化已办过滤区域
        /// </summary>
        protected void InitDoneFilterArea(bool isResetFilter = true)
        {
            // The filter bar is shown and the search area hidden. Then all panels close, the done
            // type list and date range are rebound, and field filters are rebuilt before the
            // client initializes its filter bar.
            SetControlVisible(FLAYOUTTODOFILTERKEY, true, false, false);
            SetControlVisible(SearchMainAreaCtrlKey, false, false, false);
            SetFilterAreaHide();
            BindDoneTypeFilterList();
            BindDateFilterList();
            BindFilterData(isResetFilter);
            View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.initTodoFilter", null);
            if (IsNewClient)
            {
                var data = new JSONObject();
                data.Put("key", MobileListCtrlKey);
                View.AddAction("resetStyle", data);
            }
        }

        #region 已办类型
        /// <summary>
        /// 绑定已办类型搜索列表
        /// </summary>
        private void BindDoneTypeFilterList()
        {
            // The dictionary is rebuilt on every call, so archive entries disappear if the
            // conditions below stop holding. Adding an existing key overwrites it rather than
            // duplicating it.
            DoneTypeFilterDict.Clear();
            SetDoneTypeFilterItem(EnumStatus.MobileWorkFlowDoneListType.Todo.ToString(), ResManager.LoadKDString("已办列表", "002406030037743", SubSystemType.WF));
            SetDoneTypeFilterItem(EnumStatus.MobileWorkFlowDoneListType.Forward.ToString(), ResManager.LoadKDString("我转发", "00215573030035950", SubSystemType.WF));
            SetDoneTypeFilterItem(EnumStatus.MobileWorkFlowDoneListType.AddSign.ToString(), ResManager.LoadKDString("我加签", "00215573030035951", SubSystemType.WF));
            //新端加载归档
            if (IsShowBak && _isNewClient)
            {
                // Archive types are offered only when the base allows archives and the client was
                // detected as new in the constructor.
                SetDoneTypeFilterItem(EnumStatus.MobileWorkFlowDoneListType.DoneHis.ToString(), ResManager.LoadKDString("已办归档", "00215573030048255", SubSystemType.WF));
                SetDoneTypeFilterItem(EnumStatus.MobileWorkFlowDoneListType.ForwardHis.ToString(), ResManager.LoadKDString("我转发归档", "00215573030048256", SubSystemType.WF));
                SetDoneTypeFilterItem(EnumStatus.MobileWorkFlowDoneListType.AddSignHis.ToString(), ResManager.LoadKDString("我加签归档", "00215573030048257", SubSystemType.WF));
            }
            var data = new JSONObject();
            data["kdid"] = FDONETYPELISTSKEY;
            data["list"] = DoneTypeFilterDict.Values;
            data["donetype"] = DoneType;
            SetDoneTypeFilterInfo();
            View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.bindDoneTypes", data);
        }
        #endregion

        #region 已办日期
        /// <summary>
        /// 绑定已办日期搜索列表
        /// </summary>
        private void BindDoneDateFilterList()
        {
            // Only archive types have a done date range. The other three types hide the label and
            // clear ListFilterData.DoneDate, leaving DoneDateFilterDict empty.
            DoneDateFilterDict.Clear();
            if (DoneType == EnumStatus.MobileWorkFlowDoneListType.Todo.ToString()
              || DoneType == EnumStatus.MobileWorkFlowDoneListType.Forward.ToString()
              || DoneType == EnumStatus.MobileWorkFlowDoneListType.AddSign.ToString())
            {
                SetControlVisible(FDONEDATEFILTERKEY, false,false,true);
                ListFilterData.DoneDate = string.Empty;
                return;
            }
            SetControlVisible(FDONEDATEFILTERKEY, true, false, true);
            // An empty stored choice defaults to ThreeMonth, and the four ranges are then offered
            // under their enum names.
            ListFilterData.DoneDate = ObjectUtils.IsNullOrEmpty(ListFilterData.DoneDate)
                ? EnumStatus.MobileWorkFlowDoneListDate.ThreeMonth.ToString()
                : ListFilterData.DoneDate;

            SetDoneDateFilterItem(EnumStatus.MobileWorkFlowDoneListDate.ThreeMonth.ToString(), ResManager.LoadKDString("三个月", "00215573030048258", SubSystemType.WF));
            SetDoneDateFilterItem(EnumStatus.MobileWorkFlowDoneListDate.HalfYear.ToString(), ResManager.LoadKDString("半年", "00215573030048259", SubSystemType.WF));
            SetDoneDateFilterItem(EnumStatus.MobileWorkFlowDoneListDate.Year.ToString(), ResManager.LoadKDString("一年", "00215573030048260", SubSystemType.WF));
            SetDoneDateFilterItem(EnumStatus.MobileWorkFlowDoneListDate.All.ToString(), ResManager.LoadKDString("全部", "002406030017356", SubSystemType.WF));
            var data = new JSONObject();
            data["kdid"] = FDONEDATELISTSKEY;
            data["list"] = DoneDateFilterDict.Values;
            // The current DoneDate travels under the key "donetype", the same key used by the done
            // type binding.
            data["donetype"] = DoneDate;
            SetDoneDateFilterInfo();
            View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.bindDoneDates", data);
        }
        #endregion

        #region 日期选择
        /// <summary>
        /// 设置日期搜索默认日期
        /// </summary>
        private void BindDateFilterList()
        {
            // The begin and end date range applies only to archive types. For the other types it
            // is hidden and both dates are cleared.
            if (DoneType == EnumStatus.MobileWorkFlowDoneListType.Todo.ToString()
                || DoneType == EnumStatus.MobileWorkFlowDoneListType.Forward.ToString()
                || DoneType == EnumStatus.MobileWorkFlowDoneListType.AddSign.ToString())
            {
                SetControlVisible(FilterDateAreaCtrlKey, false, false, false);
                ListFilterData.BeginDate = string.Empty;
                ListFilterData.EndDate = string.Empty;
                return;
            }
            SetControlVisible(FilterDateAreaCtrlKey, true, false, false);
            string dateEndStr;

            // Values already in the model take priority and are written back. Otherwise the range
            // is seeded from the system date: begin is three months earlier and end is the system
            // date itself, both as short date strings.
            var systemDate = TimeServiceHelper.GetSystemDateTime(Context);
            var dateBegin = systemDate.AddMonths(-3);
            var dateBeginStr = dateBegin.ToShortDateString();
            dateEndStr = TimeServiceHelper.GetSystemDateTime(Context).ToShortDateString();

            ListFilterData.BeginDate = !ObjectUtils.IsNullOrEmpty(Model.GetValue(BeginDateCtrlKey)) ? Model.GetValue(BeginDateCtrlKey).ToString() : dateBeginStr;
            ListFilterData.EndDate = !ObjectUtils.IsNullOrEmpty(Model.GetValue(EndDateCtrlKey)) ? Model.GetValue(EndDateCtrlKey).ToString() : dateEndStr;

            Model.SetValue(BeginDateCtrlKey, ListFilterData.BeginDate);
            Model.SetValue(EndDateCtrlKey, ListFilterData.EndDate);
        }
        #endregion

        #region 选择类型赋值
        /// <summary>
        /// 设置已办类型筛选名称 
        /// </summary>
        private void SetDoneTypeFilterInfo()
        {
            string name;
            // 默认显示已办列表
            if (!DoneTypeFilterDict.TryGetValue(DoneType, out var value))
            {
                DoneType = EnumStatus.MobileWorkFlowDoneListType.Todo.ToString();
                name = Convert.ToString(DoneTypeFilterDict[EnumStatus.MobileWorkFlowDoneListType.Todo.ToString()]["name"]);
            }
            else
            {
                name = Convert.ToString(value["name"]);
            }

            // The caption is set on the server control and also pushed to the client label.
            View.GetControl(FDONETYPEFILTERKEY).SetValue(name);
            var data = new JSONObject();
            data["kdid"] = FDONETYPEFILTERKEY;
            data["text"] = name;
            View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.bindFilterLable", data);
        }

        /// <summary>
        /// 设置已办时间筛选名称 
        /// </summary>
        private void SetDoneDateFilterInfo()
        {
            string name;
            // Same fallback as the done type label, with ThreeMonth as the default range.
            if (!DoneDateFilterDict.TryGetValue(DoneDate, out var value))
            {
                DoneDate = EnumStatus.MobileWorkFlowDoneListDate.ThreeMonth.ToString();
                name = Convert.ToString(DoneDateFilterDict[EnumStatus.MobileWorkFlowDoneListDate.ThreeMonth.ToString()]["name"]);
            }
            else
            {
                name = Convert.ToString(value["name"]);
            }
            View.GetControl(FDONEDATEFILTERKEY).SetValue(name);
            var data = new JSONObject();
            data["kdid"] = FDONEDATEFILTERKEY;
            data["text"] = name;
            View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.bindFilterLable", data);
        }

        /// <summary>
        /// 设置已办类型搜索项目
        /// </summary>
        /// <param name="key"></param>
        /// <param name="name"></param>
        private void SetDoneTypeFilterItem(string key, string name)
        {
            // Each item carries its key and caption. Reusing a key replaces the earlier item.
            var item = new JSONObject();
            item["key"] = key;
            item["name"] = name;
            DoneTypeFilterDict[key] = item;
        }

        /// <summary>
        /// 设置已办日期搜索项目
        /// </summary>
        /// <param name="key"></param>
        /// <param name="name"></param>
        private void SetDoneDateFilterItem(string key, string name)
        {
            var item = new JSONObject();
            item["key"] = key;
            item["name"] = name;
            DoneDateFilterDict[key] = item;
        }
        #endregion



        #region 过滤框显示隐藏
        /// <summary>
        /// 隐藏所有区域
        /// </summary>
        private void SetFilterAreaHide(string noHideKey = "")
        {
            // A null argument does nothing. The default empty string matches no layout key, so all
            // four panels are hidden; any other key keeps that one panel as it is.
            if (noHideKey == null)
            {
                return;
            }
            if (!StringUtils.EqualsIgnoreCase(noHideKey, FDONETYPELAYOUTKEY))
            {
                SetControlVisible(FDONETYPELAYOUTKEY, false, true, true);
            }
            if (!StringUtils.EqualsIgnoreCase(noHideKey, FDONEDATELAYOUTKEY))
            {
                SetControlVisible(FDONEDATELAYOUTKEY, false, true, true);
            }
            if (!StringUtils.EqualsIgnoreCase(noHideKey, FBILLTYPELAYOUTKEY))
            {
                SetControlVisible(FBILLTYPELAYOUTKEY, false, true, true);
            }
            if (!StringUtils.EqualsIgnoreCase(noHideKey, FLAYOUTFILEDFILTERKEY))
            {
                SetControlVisible(FLAYOUTFILEDFILTERKEY, false, true, true);
            }
        }
        /// <summary>
        /// 设置过滤文本
        /// </summary>
        private void SetFieldFilterInfo()
        {
            var fieldInfo = new JSONObject();
            fieldInfo["kdid"] = FTODOFILTERKEY;
            // The field filter label gets its localized caption on the client.
            fieldInfo["text"] = ResManager.LoadKDString("过滤", "002406000001927", SubSystemType.WF);
            View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.bindFilterLable", fieldInfo);
        }
        #endregion
        #region Frame绑定数据
        /// <summary>
        /// 清除过滤
        /// </summary>
        private void ClearFilter()
        {
            // Only field filter state is cleared; keyword and status filters in WfFilterModels are
            // rebuilt separately by GetSearchFilter.
            _fieldFilterDict.Clear();
            BillFilterModels.Clear();
        }
        /// <summary>
        /// 处理已办过滤数据，该接口会因为修改过滤条件被调用
        /// </summary>
        protected void BindFilterData(bool isResetFilter = true)
        {
            #region 清空过滤
            // A reset drops entered field values. Without a reset, the values kept in
            // _fieldFilterDict are written back into the panel below.
            if (isResetFilter)
            {
                ClearFilter();
            }
            #endregion

            #region 绑定过滤控件及条件
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(ListFilterData.BillType) ||
                //只有已办列表才能搜索单据字段
                DoneType != EnumStatus.MobileWorkFlowDoneListType.Todo.ToString())
            {
                SetControlVisible(FTODOFILTERKEY, false, false, true);
                return;
            }

            var fields = new List<JSONObject>();
            // The configuration lists the field keys that may be searched for this bill type; none
            // means the filter label is hidden.
            var searchFilterFields = XBillDetailService.GetMobileFormSearchFilterConfig(Context, ListFilterData.BillType);
            var isShow = searchFilterFields != null && searchFilterFields.Count > 0;
            if (isShow)
            {
                // Form metadata is loaded only when no form is cached or the cached form's Id
                // differs from the selected bill type.
                if (BillFormMetadata == null || !BillFormMetadata.Id.Equals(ListFilterData.BillType))
                {
                    BillFormMetadata =
                        MetaDataServiceHelper.Load(Context, ListFilterData.BillType) as FormMetadata;
                }

                if (BillFormMetadata != null && BillFormMetadata.BusinessInfo != null)
                {
                    foreach (var fieldKey in searchFilterFields)
                    {
                        var layoutInfo = BillFormMetadata.GetLayoutInfo();
                        var field = BillFormMetadata.BusinessInfo.GetField(fieldKey);

                        // Fields without an appearance in the form layout are left out of the
                        // panel.
                        var appearance = layoutInfo.GetAppearance(fieldKey);
                        if (appearance != null)
                        {
                            var fieldJson = new JSONObject();
                            fieldJson["key"] = fieldKey;
                            fieldJson["caption"] = appearance.Caption.ToString();
                            #region 根据字段类型设置控件类型，与新端控件类型枚举一致
                            // The type strings must match the client's control types. Text and
                            // base data fields become text boxes. Decimal fields become number
                            // ranges, with amount wording for amount and price fields. Date fields
                            // become date ranges, and any other field gets no type.
                            switch (field)
                            {
                                case TextField _:
                                case BaseDataField _:
                                    fieldJson["type"] = "txt";
                                    fieldJson["placeholder"] = ResManager.LoadKDString("请输入", "002406030033513", SubSystemType.WF);
                                    break;
                                case DecimalField _:
                                    fieldJson["type"] = "number";
                                    if (field is AmountField || field is PriceField)
                                    {
                                        fieldJson["minPlaceholder"] = ResManager.LoadKDString("最低金额", "002406030033507", SubSystemType.WF);
                                        fieldJson["maxPlaceholder"] = ResManager.LoadKDString("最高金额", "002406030033508", SubSystemType.WF);
                                    }
                                    else
                                    {
                                        fieldJson["minPlaceholder"] = ResManager.LoadKDString("最小值", "002406030033510", SubSystemType.WF);
                                        fieldJson["maxPlaceholder"] = ResManager.LoadKDString("最大值", "002406030033509", SubSystemType.WF);
                                    }
                                    break;
                                case DateField _:
                                    fieldJson["type"] = "date";
                                    fieldJson["beginPlaceholder"] = ResManager.LoadKDString("开始日期", "002406030033511", SubSystemType.WF);
                                    fieldJson["endPlaceholder"] = ResManager.LoadKDString("结束日期", "002406030033512", SubSystemType.WF);
                                    break;
                            }
                            #endregion

                            // Previously entered text and bounds are copied back so the panel
                            // shows the active filter.
                            if (_fieldFilterDict.TryGetValue(fieldKey, out var filterObj))
                            {
                                fieldJson["value"] = filterObj.Text;
                                fieldJson["minValue"] = filterObj.MinValue;
                                fieldJson["maxValue"] = filterObj.MaxValue;
                            }
                            fields.Add(fieldJson);
                        }
                    }
                }
            }
            // The label is shown only when search fields are configured. The list is sent even
            // when empty, so the client drops fields from an earlier bill type.
            SetControlVisible(FTODOFILTERKEY, isShow, false, true);

            _doneFilterData = new JSONObject();
            _doneFilterData["kdid"] = FLAYOUTTODOFILTERSKEY;
            _doneFilterData["list"] = fields;
            View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.bindFilters", _doneFilterData);
            #endregion
        }

        /// <summary>
        /// 把数据绑定到控件
        /// </summary>
        /// <param name="isSetHistory"></param>
        protected virtual void BindMobileListDone(bool isSetHistory = true)
        {
            // The list is rebuilt from scratch: existing rows are removed and the total reset
            // before loading, unlike the page append in OnEntityPageChange.
            Model.DeleteEntryData(MobileListCtrlKey);
            TotalRowCount = 0;
            LoadDoneList(isSetHistory);
            SecurityUpdateView(MobileListCtrlKey);

            #region 绑定单据类型
            // 已办列表、我转发、我加签才需要单据类型筛选
            if (DoneType == EnumStatus.MobileWorkFlowDoneListType.Todo.ToString()
                || DoneType == EnumStatus.MobileWorkFlowDoneListType.Forward.ToString() 
                || DoneType == EnumStatus.MobileWorkFlowDoneListType.AddSign.ToString())
            {
                // Non-archive types refresh the bill type chooser with per-type counts after the
                // rows load, so the selected type's count can come from TotalRowCount.
                BindDoneBillTypeList();
            }
            #endregion
        }

        /// <summary>
        /// 加载已办列表数据
        /// </summary>
        /// <returns>已办列表</returns>
        protected virtual DynamicObjectCollection LoadDoneList(bool isSetHistory)
        {
            var stopwatch = new Stopwatch();

            // Both filters stay empty unless field filters apply. GetDoneList then builds the
            // search filter itself.
            var searchFilter = string.Empty;
            var sortFilter = string.Empty;
            IList<string> billIdList = null;

            // 通过过滤选项获取SQL脚本和参数
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(ListFilterData.BillType) && BillFilterModels.Count > 0)
            {
                // The search filter is built first so WfFilterModels is current when the service
                // selects matching bill ids. Those ids become the key values that restrict the
                // done list query.
                searchFilter = GetSearchFilter();
                //查询符合条件单据的ID
                billIdList = Kingdee.BOS.Workflow.ServiceHelper.MobileServiceHelper.GetDoneBillIdListByFilter(Context, ListFilterData.BillType, BillFilterModels, WfFilterModels, WfOrderByModels);
            }
            // The shared format list is cleared under a lock before rows are bound, so colours
            // from an earlier load are not reapplied.
            lock (_formatCondition)
            {
                if (_formatCondition == null)
                {
                    _formatCondition = new List<MobileFormatCondition>();
                }
                _formatCondition.Clear();//重置颜色搜索条件
            }
            
            // The show type from the provider is passed to both row methods as their type
            // argument.
            var showType = WfProvider.GetDoneListShowType();

            var data = GetDoneList(searchFilter, sortFilter, billIdList, isSetHistory);
            if (data != null && data.Count > 0)
            {
                //获取发起人Ids
                var originatorIds = data.Select(x => Convert.ToInt32(x["FOriginatorId"])).ToList();
                // Photos for all originators are fetched in one call before the row loop;
                // RowFormatInDoneList looks each row's originator up in this map.
                UserPhotos = MobileXtProviderHelpr.GetPersonImgByUserIds(originatorIds);
                // 获取消息显示参数
                MessageShowParameter = WfProvider.GetMessageShowParameter();
                stopwatch.Reset();
                foreach (var rowData in data)
                {
                    // The row count taken before creating the row is the new row's zero-based
                    // index. When a page is appended, it continues after the rows already present.
                    var rowIndex = Model.GetEntryRowCount(MobileListCtrlKey);
                    Model.CreateNewEntryRow(MobileListCtrlKey);
                    BindRowDataInDoneList(rowData, rowIndex,showType);
                    RowFormatInDoneList(_formatCondition, rowIndex, rowData,showType);
                }
                // All collected format conditions are applied in one call after every row is
                // bound.
                View.GetControl<MobileListViewControl>(MobileListCtrlKey).setFormat(_formatCondition);
                // A second value above -1 is sent as the title's maximum display row count.
                if (MessageShowParameter != null && MessageShowParameter.Item2 > -1)
                {
                    View.SetControlCustomProperty("FTitleDone", "maxDisplayRow", MessageShowParameter.Item2);
                }
            }
            return data;
        }

        /// <summary>
        /// 绑定已办列表过滤类型
        /// </summary>
        private void BindDoneBillTypeList()
        {
            // The service receives the done type and the ASSIGN-based fragments and parameters
            // built during GetSearchFilter, so the counts follow the current keyword and status
            // filters.
            var typeListStatics = Kingdee.BOS.Workflow.ServiceHelper.MobileServiceHelper.GetObjectTypeByUser(base.Context, base.Context.UserId, DoneType, _doneWhereSqls, _doneWhereParams);
            var allData = new JSONObject();
            var allText = ResManager.LoadKDString("全部", "002406030017356", SubSystemType.WF);
            allData["docTypeID"] = string.Empty;
            allData["docTypeName"] = allText;
            allData["docCount"] = string.Empty;
            // The "All" entry is keyed by an empty string, matching the empty BillType that means
            // no selection.
            BillTypeDict[string.Empty] = allData;

            // The copy holds the same JSONObject references as BillTypeDict. Changing a value
            // through it also changes the dictionary entry.
            var defaultBillType = BillTypeDict.ToDictionary(item => item.Key, item => item.Value);

            // 处理消息中心已办过滤类型
            if (typeListStatics != null
                && typeListStatics.Count > 0)
            {
                foreach (JSONObject item in typeListStatics)
                {
                    if (item != null &&
                        item.ContainsKey("DocTypeID") &&
                        item["DocTypeID"] != null)
                    {
                        var typeId = item["DocTypeID"].ToString();
                        var typeName = item["DocTypeName"].ToString();
                        // The selected type shows TotalRowCount from the query just run, while
                        // every other type shows the service's count.
                        var typeCount = ListFilterData != null &&
                                        ListFilterData.BillType != null &&
                                        StringUtils.EqualsIgnoreCase(ListFilterData.BillType, typeId)
                            ? TotalRowCount
                            : item["DocCount"];

                        // Existing entries are reused, so a type seen before keeps its place in
                        // BillTypeDict and only its fields change.
                        if (!BillTypeDict.TryGetValue(typeId, out var math))
                        {
                            math = new JSONObject();
                            BillTypeDict[typeId] = math;
                        }
                        math["docTypeID"] = typeId;
                        math["docTypeName"] = typeName;
                        math["docCount"] = typeCount;

                        if (defaultBillType.ContainsKey(typeId))
                        {
                            defaultBillType.Remove(typeId);
                        }
                    }
                }
            }

            // Entries the service did not return, including "All" unless the service returns an
            // empty id, get a count of 0 through the shared references.
            if (defaultBillType.Count > 0)
            {
                foreach (var key in defaultBillType.Keys)
                {
                    var val = defaultBillType[key];
                    val["docCount"] = 0;
                }
            }
            var billTypes = new JSONObject();
            billTypes["kdid"] = FBILLTYPELISTSKEY;
            billTypes["list"] = BillTypeDict.Values.ToList();
            billTypes["billType"] = ListFilterData != null ? ListFilterData.BillType : string.Empty;
            View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.bindBillTypes", billTypes);

            // The label is refreshed after the list so it shows the caption of the current
            // selection.
            SetBillTypeFilterInfo();
        }

        /// <summary>
        /// 设置单据类型筛选赋值
        /// </summary>
        protected void SetBillTypeFilterInfo()
        {
            // If the selected bill type is not in BillTypeDict, the label keeps its previous text.
            if (!BillTypeDict.TryGetValue(ListFilterData.BillType, out var value))
            {
                return;
            }

            value.TryGetValue("docTypeName", string.Empty, out string name);
            View.GetControl(FTYPEFILTERKEY).SetValue(name);

            var data = new JSONObject();
            data["kdid"] = FTYPEFILTERKEY;
            data["text"] = name;
            View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.bindFilterLable", data);
        }

        /// <summary>
        /// 绑定已办列表数据
        /// </summary>
        /// <param name="rowData">行数据</param>
        /// <param name="rowIndex">行号</param>
        /// <param name="type">绑定的行数据字段是否带有前节点</param>
        protected virtual void BindRowDataInDoneList(DynamicObject rowData, int rowIndex,int type = -1)
        {
            //新端审批使用
            var assignId = rowData["FAssignId"] != null ? rowData["FAssignId"].ToString() : string.Empty;
            // Missing columns become empty strings, and the date is shown as yyyy-MM-dd.
            var name = rowData["FObjectTypeId_FName"] != null ? rowData["FObjectTypeId_FName"].ToString() : string.Empty;
            var date = rowData["FCreateTime"] != null ? Convert.ToDateTime(rowData["FCreateTime"]).ToString("yyyy-MM-dd") : string.Empty;
            // The bill number is cut at its last underscore; for example, "ABC001_12" becomes
            // "ABC001", while a number without an underscore is kept whole.
            var billNo = rowData["FNumber"] != null ? rowData["FNumber"].ToString().Substring(0, rowData["FNumber"].ToString().LastIndexOf('_') < 0 ? rowData["FNumber"].ToString().Length : rowData["FNumber"].ToString().LastIndexOf('_')) : string.Empty;//编号带有_Id后缀，所以对应截取掉
            var title = string.Empty;
            // When the message parameter asks for titles, FTitle is shown first, followed by a
            // line break only if it was non-empty, and then the content.
            if (MessageShowParameter != null && MessageShowParameter.Item1)
            {
                title += rowData["FTitle"] != null ? rowData["FTitle"].ToString() : string.Empty;
                title += !StringUtils.IsEmpty(title) ? "\r\n" : string.Empty;
            }
            title += rowData["FContent"] != null ? rowData["FContent"].ToString() : string.Empty;
            var activityName = GetRowDataInfo(rowData, "FCurrentActivityName") + "";
            var userNames = GetRowDataInfo(rowData, "FCurrentReceiverNames") + "";
            // status is the display name of the process state, while approveStatus is the raw
            // value, which defaults to "0", stored in FStatusDone.
            var status = rowData.Contains("FProcInstStatus") && rowData["FProcInstStatus"] != null ? GetObjectStatusName(rowData["FProcInstStatus"]) : string.Empty;
            var approveStatus = GetRowDataInfo(rowData, "FProcInstStatus") + "";
            var opinion = rowData["FPreResultName"] != null ? rowData["FPreResultName"].ToString() : string.Empty;
            Model.SetValue("FMsgKeyDone", assignId, rowIndex);  //消息ID
            Model.SetValue("FStatusDone", approveStatus, rowIndex);
            Model.SetValue("FNameDone", name, rowIndex);
            Model.SetValue("FDateDone", date, rowIndex);
            var flowActivity = string.Empty;
            if (!StringUtils.IsEmpty(userNames))
            {
                // Without receivers the activity text ends with just the full-width colon after
                // the activity name. Otherwise the localized waiting-for-approval text with the
                // receiver names follows it.
                flowActivity = string.Format(ResManager.LoadKDString("待 {0} 审批", "00215573000010522", SubSystemType.WF), userNames);
            }
            Model.SetValue("FActivityDone", activityName + "：" + flowActivity, rowIndex);
            Model.SetValue("FUsersDone", userNames, rowIndex);
            Model.SetValue("FNumberDone", billNo, rowIndex);
            Model.SetValue("FTitleDone", title, rowIndex);
            // Show type 1 puts the previous result in the opinion cell. Every other type shows the
            // status name there and the previous result in the approval cell.
            if (type == 1)
            {
                Model.SetValue("FOpinionDone", opinion, rowIndex);
            }
            else
            {
                Model.SetValue("FOpinionDone", status, rowIndex);
                Model.SetValue("FApprovalDone", opinion, rowIndex);
            }
        }

        /// <summary>
        /// 获取绑定的数据
        /// </summary>
        /// <param name="rowData"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        private string GetRowDataInfo(DynamicObject rowData, string name)
        {
            // Forward and AddSign rows use other column names: the activity comes from
            // FActivityName, and receivers come from the forward or add-sign receiver name column.
            if (DoneType == EnumStatus.MobileWorkFlowDoneListType.Forward.ToString()||
                DoneType == EnumStatus.MobileWorkFlowDoneListType.AddSign.ToString())
            {
                name = name == "FCurrentActivityName" ? "FActivityName" : name;
                if (DoneType == EnumStatus.MobileWorkFlowDoneListType.Forward.ToString())
                {
                    name = name == "FCurrentReceiverNames" ? "FForwardReceiverId_FName" : name;
                }
                if (DoneType == EnumStatus.MobileWorkFlowDoneListType.AddSign.ToString())
                {
                    name = name == "FCurrentReceiverNames" ? "FAddSignReceiverId_FName" : name;
                }
            }
            //添加判断总数时为null的情况
            var value = rowData.Contains(name) && rowData[name] != null ? rowData[name].ToString() : string.Empty;
            // A missing process status reads as "0", so status comparisons always get a number.
            if (StringUtils.IsEmpty(value) && name == "FProcInstStatus")
            {
                value = "0";
            }
            return value;
        }

        /// <summary>
        /// 已办列表添加单元格格式,设置颜色图片
        /// </summary>
        /// <param name="formatCondition"></param>
        /// <param name="rowIndex"></param>
        /// <param name="rowData"></param>
        /// <param name="type">列表类型</param>
        protected virtual void RowFormatInDoneList(List<MobileFormatCondition> formatCondition, int rowIndex, DynamicObject rowData, int type = -1)
        {
            #region 头像
            //头像变灰，放到了样式里
            var headImg = "wf_logox.png";
            //加载审批意见的头像
            if (rowData.Contains("FOriginatorId"))
            {
                // The default head image is replaced by the originator's photo when one was
                // fetched in LoadDoneList.
                var originatorId = Convert.ToString(rowData["FOriginatorId"]);
                if (UserPhotos != null && UserPhotos.ContainsKey(originatorId))
                {
                    headImg = UserPhotos.Get(originatorId).ToString();
                }
            }
            // Format rows are one-based, so the row at index 0 is addressed as Row 1.
            formatCondition.Add(new MobileFormatCondition
            {
                Key = "FHeadImgDone",
                Value = headImg,
                Row = rowIndex + 1,
            });
            #endregion
            //只控制处理中才可以搜索和审批
            var status = GetRowDataInfo(rowData, "FProcInstStatus");
            // A status that fails to parse counts as 0. Per the existing comment, 2 means in
            // progress, and only then is the activity cell shown.
            int.TryParse(status, out int statusInt);
            var progressStatus = statusInt == 2;
            formatCondition.Add(new MobileFormatCondition
            {
                Key = "FCellActivityDone",
                Visible = progressStatus,
                Row = rowIndex + 1,
            });
            var isOpinionShow = true;
            var isApprovalShow = true;
            // By default the bottom cell is shown for finished items only. Show types 0 to 3
            // override that and the opinion and approval cells.
            var isBottomShow = !progressStatus;
            switch (type)
            {
                case 0:
                    isBottomShow = true;
                    isOpinionShow = true;
                    isApprovalShow = false;
                    break;
                case 1:
                    isBottomShow = true;
                    isOpinionShow = true;
                    isApprovalShow = false;
                    break;
                case 2:
                    isBottomShow = true;
                    isOpinionShow = true;
                    isApprovalShow = true;
                    break;
                case 3:
                    isBottomShow = false;
                    isOpinionShow = false;
                    isApprovalShow = false;
                    break;
                default:
                    break;
            }
            formatCondition.Add(new MobileFormatCondition
            {
                Key = "FCellBottomDone",
                Visible = isBottomShow,
                Row = rowIndex + 1,
            });
            // Status values above 2 colour the opinion text red. Status 2 and lower keep the blue
            // colour.
            var fCOlor = "85,160,245";
            if (statusInt > 2)//2是处理中的状态,其他为已处理,上色为红色
            {
                fCOlor = "243,89,89";
            }
            formatCondition.Add(new MobileFormatCondition
            {
                Key = "FOpinionDone",
                ForeColor = fCOlor,
                Visible = isOpinionShow,
                Row = rowIndex + 1,
            });
            formatCondition.Add(new MobileFormatCondition
            {
                Key = "FApprovalDone",
                Visible = isApprovalShow,
                Row = rowIndex + 1,
            });
            //展示讨论数量
            var isShow = rowData.Contains("FDiscussCount") && rowData["FDiscussCount"] != null && Convert.ToInt32(rowData["FDiscussCount"]) > 0;
            // The discussion marker is added to the shared _formatCondition field rather than the
            // parameter. LoadDoneList passes that same list, and the marker shows only for a
            // positive FDiscussCount.
            _formatCondition.Add(new MobileFormatCondition
            {
                Key = "FDiscussDone",
                Visible = isShow,
                Row = rowIndex + 1,
            });
        }
        #endregion
    }
}
