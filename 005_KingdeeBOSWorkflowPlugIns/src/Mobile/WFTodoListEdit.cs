using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Text;

using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Msg;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.Metadata;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity.Menu;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Mobile.PlugIn.Args;
using Kingdee.BOS.Mobile.PlugIn.ControlModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models;
using EnumStatus = Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.Mobile;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using Kingdee.BOS.Workflow.ServiceHelper;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    /// <summary>
    /// 待办单据列表插件
    /// </summary>
    [Description("工作流-业务审批待办列表插件")]
    public class WFTodoListEdit : WFListBaseEdit
    {
        /// <summary>
        /// 手机高级筛选标签
        /// </summary>
        private const string FLAYOUTTODOFILTERKEY = "FLAYOUTTODOFILTER";

        /// <summary>
        /// 手机高级搜索按钮
        /// </summary>
        private const string FBUTTONTODOSEARCHKEY = "FBUTTONTODOSEARCH";

        /// <summary>
        /// 手机单据列表筛选标签
        /// </summary>
        private const string FLAYOUTTODOTYPESKEY = "FLAYOUTTODOTYPES";

        /// <summary>
        /// 手机单据类型标签
        /// </summary>
        private const string FLAYOUTBILLTYPESKEY = "FLAYOUTBILLTYPES";

        ///<summary>
        ///筛选类型标签
        ///</summary>
        private const string FTYPEFILTERKEY = "FTYPEFILTER";

        /// <summary>
        /// 已读筛选
        /// </summary>
        private const string FREADFILTERKEY = "FREADFILTER";

        /// <summary>
        /// 排序筛选
        /// </summary>
        private const string FSORTFILTERKEY = "FSORTFILTER";

        /// <summary>
        /// 过滤
        /// </summary>
        private const string FTODOFILTERKEY = "FTODOFILTER";

        /// <summary>
        /// 手机单据列表已读筛选标签
        /// </summary>
        private const string FLAYOUTTODOREADFILTERKEY = "FLAYOUTTODOREADFILTER";

        /// <summary>
        /// 手机待办已读筛选
        /// </summary>
        private const string FLAYOUTTODOREADSKEY = "FLAYOUTTODOREADS";

        /// <summary>
        /// 手机单据列表排序筛选标签
        /// </summary>
        private const string FLAYOUTTODOSORTFILTERKEY = "FLAYOUTTODOSORTFILTER";

        /// <summary>
        /// 手机待办排序
        /// </summary>
        private const string FLAYOUTTODOSORTSKEY = "FLAYOUTTODOSORTS";

        /// <summary>
        /// 字段过滤标签
        /// </summary>
        private const string FLAYOUTFILEDFILTERKEY = "FLAYOUTFILEDFILTER";

        /// <summary>
        /// 字段过滤
        /// </summary>
        private const string FLAYOUTTODOFILTERSKEY = "FLAYOUTTODOFILTERS";

        /// <summary>
        /// 确定按钮
        /// </summary>
        private const string BTNFLTOKKEY = "btnFltOK";

        /// <summary>
        /// 取消按钮
        /// </summary>
        private const string BTNFLTCANCELKEY = "btnFltCancel";

        /// <summary>
        /// 重置按钮
        /// </summary>
        private const string BTNFLTRESETKEY = "btnFltReset";

        /// <summary>
        /// 列表标识
        /// </summary>
        protected const string MobileListCtrlKey = "FMobileListTodo";

        /// <summary>
        /// 底部菜单
        /// </summary>
        protected const string TabMenuCtrlKey = "FTABMENUFIELD";

        /// <summary>
        /// 待办表单元数据
        /// </summary>
        protected FormMetadata BillFormMetadata;
        /// <summary>
        /// Keyword clauses written with table-alias-qualified columns (PRCINST, RECEIVER).
        /// KeywordSearchSettings fills them, GetSearchFilter empties them, and BindTodoBillTypeList
        /// passes them to GetObjectTypeByUser so the per-bill-type counts follow the same keyword.
        /// </summary>
        private readonly IList<string> _todoWhereSqls = new List<string>();
        /// <summary>
        /// Parameters for the clauses above. The same SqlParam objects are also added to the
        /// WfFilterModels entries, so both query paths bind identical values.
        /// </summary>
        private readonly IList<SqlParam> _todoWhereParams = new List<SqlParam>();

        /// <summary>
        /// 待办排序
        /// </summary>
        protected string TodoSort = string.Empty;

        /// <summary>
        /// Last applied field filters, keyed by field key. BindFilterData reads them back to
        /// prefill value, minValue and maxValue in the panel, and ClearFilter empties this
        /// dictionary together with BillFilterModels.
        /// </summary>
        private readonly Dictionary<string, MobileFieldFilterModel> _fieldFilterDict = new Dictionary<string, MobileFieldFilterModel>();
        /// <summary>
        /// Read-status options keyed "" (全部), "0" (未读) and "1" (已读). BindReadFilterList rebuilds
        /// them, and SetReadFilterInfo looks them up with ListFilterData.ReadStatus.
        /// </summary>
        protected readonly Dictionary<string, JSONObject> ReadFilterDict = new Dictionary<string, JSONObject>();
        protected readonly Dictionary<string, JSONObject> SortFilterDict = new Dictionary<string, JSONObject>();

        /// <summary>
        /// Payload last sent to the client's bindFilters; every BindFilterData call replaces it.
        /// </summary>
        private JSONObject _todoFilterData;

        /// <summary>
        /// 待办列表总行数
        /// </summary>
        protected int TotalRowCount;

        private int _keywordIndex;

        /// <summary>
        /// Read once at construction. Only CreateTabMenu's icon path uses it; the other
        /// client-dependent branches test the IsNewClient member.
        /// </summary>
        private readonly bool _isNewClient;

        /// <summary>
        /// 格式化条件
        /// </summary>
        private List<MobileFormatCondition> _formatCondition = new List<MobileFormatCondition>();

        /// <summary>
        /// 无参构造函数
        /// </summary>
        public WFTodoListEdit()
        {
            // Hides the inherited filter-type area; this list picks the bill type through its own
            // FLAYOUTTODOTYPES panel.
            IsShowFilterTypeArea = false;
            _isNewClient = Kingdee.BOS.Mobile.ServiceHelper.MobileServiceHelper.IsNewClient();
        }

        /// <summary>
        /// 插件初始化
        /// 构造LoadData参数
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // Hands the extension plug-in the list control key before any list is loaded.
            if (ExtensionPlugIn != null)
            {
                ExtensionPlugIn.MobileListCtrlKey = MobileListCtrlKey;
            }
            LoadUserSettings();
        }

        /// <summary>
        /// 加载界面模型
        /// </summary>
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);

            // Read and sort options go to the client before data binding. The label setters called
            // inside both methods read from the dictionaries these calls fill.
            BindReadFilterList();
            BindSortFilterList();

            // The batch tab menu starts hidden; CreateTabMenu(true) shows it later.
            View.GetControl(TabMenuCtrlKey).Visible = false;
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // Starts with the search area hidden and every filter panel collapsed. It then binds
            // the field-filter label and field list, and CreateTabMenu(false) leaves batch mode
            // with an empty selection.
            SetControlVisible(SearchMainAreaCtrlKey, false, false, false);
            SetFilterAreaHide();

            SetFieldFilterInfo();
            // true clears any field filters, so a freshly bound form starts without them.
            BindFilterData(true);

            CreateTabMenu(false);
        }

        /// <summary>
        /// 标签点击
        /// </summary>
        public override void LabelClick(LabelClickEventArgs e)
        {
            base.LabelClick(e);
            // Each filter label first collapses the other panels and then toggles its own, so at
            // most one panel is open. For example, tapping FREADFILTER twice opens the read panel
            // and then closes it.
            switch (e.Key)
            {
                case FTYPEFILTERKEY:
                    SetFilterAreaHide(FLAYOUTTODOTYPESKEY);
                    ShowBillTypeArea();
                    break;
                case FREADFILTERKEY:
                    SetFilterAreaHide(FLAYOUTTODOREADFILTERKEY);
                    ShowReadArea();
                    break;
                case FSORTFILTERKEY:
                    SetFilterAreaHide(FLAYOUTTODOSORTFILTERKEY);
                    ShowSortArea();
                    break;
                case FTODOFILTERKEY:
                    SetFilterAreaHide(FLAYOUTFILEDFILTERKEY);
                    ShowFieldFilterArea();
                    break;
            }
        }

        /// <summary>
        /// 点击按钮
        /// </summary>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            JSONObject data;
            switch (e.Key)
            {
                case FBUTTONTODOSEARCHKEY:
                    {
                        SetControlVisible(FLAYOUTTODOFILTERKEY, false, false, false);
                        SetControlVisible(SearchMainAreaCtrlKey, true, false, false);
                        SetFilterAreaHide();
                        // Swaps the filter bar for the search area. The client request
                        // CANCLETODOSEARCH in AfterMobileClientRequest swaps them back.
                        View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.showTodoSearchArea", null);
                        return;
                    }
                case BTNFLTOKKEY:
                    {
                        // A server-side OK carries no JSON, so DoFiledFilter only clears the field
                        // filters and refreshes. The client request keyed BTNFLTOKKEY is the path
                        // that supplies values.
                        ShowFieldFilterArea(false);
                        DoFiledFilter();
                        return;
                    }
                case BTNFLTCANCELKEY:
                    {
                        ShowFieldFilterArea(false);
                        return;
                    }
                case SearchBtnCtrlKey:
                    {
                        // A search rebuilds the to-do filter bar. The default argument also clears
                        // the field filters.
                        InitFilterArea();
                        break;
                    }
            }
            // Keys whose switch case breaks instead of returning also reach these case-insensitive
            // checks.
            if (StringUtils.EqualsIgnoreCase(e.Key, "FSelectOrCancel"))
            {
                SelectAllOrClear();
            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, "FBatch"))
            {
                // The first FBatch press enters batch mode. Further presses while in batch mode
                // toggle between selecting every row and clearing the selection.
                if (!IsMulSelected)
                {
                    CreateTabMenu(true);
                }
                else
                {
                    SelectAllOrClear();
                }
            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, "FCancel"))
            {
                CreateTabMenu(false);
            }
            else if (StringUtils.EqualsIgnoreCase(e.Key, "FApproval"))
            {
                DoBatchApproval();
            }

            // New clients get a resetStyle action for the list after every button except
            // FMySettings and FMyConsign. Keys that returned inside the switch never get here.
            if (IsNewClient && !StringUtils.EqualsIgnoreCase(e.Key, "FMySettings") && !StringUtils.EqualsIgnoreCase(e.Key, "FMyConsign"))
            {
                data = new JSONObject();
                data.Put("key", MobileListCtrlKey);
                View.AddAction("resetStyle", data);
            }
        }

        /// <summary>
        /// 列表行双击
        /// </summary>
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            // In batch mode a row tap only changes the selection, so the menu is rebuilt. With 5
            // rows, selecting 3 gives CreateTabMenu(true, false), selecting all 5 gives (true,
            // true), and selecting none gives a false first argument, which leaves batch mode.
            if (StringUtils.EqualsIgnoreCase(e.Key, MobileListCtrlKey) && IsMulSelected)
            {
                var indexes = View.GetControl<MobileListViewControl>(MobileListCtrlKey).GetSelectedRows();
                var rows = Model.GetEntryRowCount(MobileListCtrlKey);
                var isSelectAll = (indexes != null && indexes.Length == rows);
                var existSelect = (indexes != null && indexes.Length > 0);
                CreateTabMenu(existSelect, isSelectAll);
            }
            else
            {
                // e.Row is treated as one-based, like the rows + 1 used in the format conditions,
                // so the model index is e.Row - 1. The item is marked read for the current user
                // before the base handler opens it.
                var msgKey = Model.GetValue("FMsgKeyTodo", e.Row - 1).ToString();
                AssignmentServiceHelper.SetApprovalItemReadStatus(Context, ReadStatus.Readed, Context.UserId, new[] { msgKey });
                base.EntityRowDoubleClick(e);
                switch (e.Key)
                {
                    case HistoryListCtrlKey:
                        InitFilterArea();
                        break;
                }

            }
        }

        /// <summary>
        /// 关闭审批详情会话的回调
        /// </summary>
        /// <param name="formResult"></param>
        /// <param name="rowIndex"></param>
        protected override void AfterCloseApprovalDetailAction(FormResult formResult, int rowIndex)
        {
            base.AfterCloseApprovalDetailAction(formResult, rowIndex);
            // Only a Next result from the detail form moves on. A null result or any other value
            // leaves the list as it is.
            if (formResult == null || !EnumStatus.MobileApprovalJumpType.Next.Equals(formResult.ReturnData))
            {
                return;
            }

            var rows = Model.GetEntryRowCount(MobileListCtrlKey);
            // Opens the following row and wraps to the first. With 5 rows, closing row 2 opens row
            // 3 and closing row 4 opens row 0; an empty list opens nothing.
            var nextRow = rowIndex + 1;
            if (nextRow < rows)
            {
                OpenApprovalDetail(nextRow);
            }
            else if (rows > 0)
            {
                OpenApprovalDetail(0);
            }
        }

        /// <summary>
        /// 接受页面传回的参数
        /// </summary>
        public override void AfterMobileClientRequest(MobileClientRequestEventArgs e)
        {
            base.AfterMobileClientRequest(e);
            // This first switch matches upper-cased keys, and each of its cases returns. The
            // second switch compares the exact key text for the filter buttons and the keyboard
            // search.
            switch (e.Key.ToUpper())
            {
                case "CANCLETODOSEARCH":
                {
                    SetControlVisible(FLAYOUTTODOFILTERKEY, true, true, false);
                    SetControlVisible(SearchMainAreaCtrlKey, false, true, false);
                    return;
                }
                case "CHANGETODOBILLTYPE":
                {
                    // Toggling here closes the type panel the choice was made from.
                    ShowBillTypeArea();
                    var billType = e.Value?.ToString() ?? string.Empty;
                    // Field filters come from the selected bill type's metadata, so they are reset
                    // only when the type actually changes. Picking the current type again keeps
                    // them.
                    var isChanged = ListFilterData.BillType != billType;
                    ListFilterData.BillType = billType;
                    SetBillTypeFilterInfo();
                    BindFilterData(isChanged);
                    RefreshList();
                    View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.showNoData", string.Empty);
                    return;
                }
                case "CHANGETODOREAD":
                {
                    ShowReadArea();
                    var read = e.Value?.ToString() ?? string.Empty;
                    // Read status is stored as "", "0" or "1", the ReadFilterDict keys. For any
                    // other value SetReadFilterInfo leaves the label unchanged.
                    ListFilterData.ReadStatus = read;
                    SetReadFilterInfo();
                    RefreshList();
                    View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.showNoData", string.Empty);
                    return;
                }
                case "CHANGETODOSORT":
                {
                    // The client sends a SortFilterDict key. SetSortFilterInfo turns an unknown
                    // value into dateDesc before RefreshList builds the ORDER BY text.
                    TodoSort = e.Value?.ToString() ?? string.Empty;
                    ShowSortArea();
                    SetSortFilterInfo();
                    RefreshList();
                    View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.showNoData", string.Empty);
                    return;
                }
            }
            switch (e.Key)
            {
                case BTNFLTOKKEY:
                {
                    ShowFieldFilterArea(false);
                    // The client OK passes the panel values as a JSONObject of per-field objects.
                    // DoFiledFilter parses them, applies them and refreshes the list.
                    DoFiledFilter(e.Value as JSONObject);
                    break;
                }
                case BTNFLTRESETKEY:
                {
                    // Reset clears the filters and refreshes with no JSON, then forces the panel
                    // open again so it stays on screen.
                    DoFiledFilter();
                    ShowFieldFilterArea(true);
                    break;
                }
                case KeyboardSearchKey:
                {
                    InitFilterArea();
                    break;
                }
            }
        }

        /// <summary>
        /// 列表下拉加载
        /// </summary>
        public override void OnEntityPageChange(PageChangeEventArgs e)
        {
            base.OnEntityPageChange(e);

            // On new clients, pulling loads the next page. LoadTodoList(false) adds rows after the
            // existing ones without deleting them and does not record the keyword in search
            // history.
            if (StringUtils.EqualsIgnoreCase(e.Key, MobileListCtrlKey) && IsNewClient)
            {
                LoadTodoList(false);
            }
        }

        #region 待办用户设置

        private void LoadUserSettings()
        {
            var userSettings = MobileServiceHelper.LoadWorkflowUserSettings(Context, Context.UserId) ?? new MobileWfUserSettingModel();
            switch (userSettings.TodoSortType)
            {
                case MobileTodoSortType.DateDesc:
                    TodoSort = "dateDesc";
                    break;
                case MobileTodoSortType.DateAsc:
                    TodoSort = "dateAsc";
                    break;
                case MobileTodoSortType.NumberDesc:
                    TodoSort = "numberDesc";
                    break;
                case MobileTodoSortType.NumberAsc:
                    TodoSort = "numberAsc";
                    break;
                case MobileTodoSortType.Default:
                    TodoSort = string.Empty;
                    break;
                default:
                    TodoSort = string.Empty; //字典默认无值的情况
                    break;
            }
        }

        #endregion

        #region UI配置

        protected override void LoadHtmlTemplate()
        {
            base.LoadHtmlTemplate();
            View.SetActivePageClassName("kd-mob-advfilter");
            // Gives the bottom tab menu its own CSS class on the client.
            View.SetControlCustomProperty(TabMenuCtrlKey, "className", "kd-mob-xwf-bottom-menu-wrap");
        }
        #endregion

        /// <summary>
        /// 刷新列表数据
        /// </summary>
        protected override void RefreshList()
        {
            base.RefreshList();
            if (WfListType != MobileWorkFlowListType.Todo) return;
            BindMobileListTodo();
        }

        /// <summary>
        /// 获取待办搜索条件
        /// </summary>
        /// <returns></returns>
        protected override string GetSearchFilter()
        {
            // Resets the parameter counter and every collected keyword clause before the base
            // builds the filter, so a new search keeps no clauses or @KEYWORD names from the
            // previous one.
            _keywordIndex = 0;
            WfFilterModels.Clear();
            _todoWhereSqls.Clear();
            _todoWhereParams.Clear();
            return base.GetSearchFilter();
        }

        /// <summary>
        /// 关键字搜索设置
        /// </summary>
        /// <param name="whereStr"></param>
        /// <param name="keyword"></param>
        /// <param name="searchField"></param>
        protected override void KeywordSearchSettings(StringBuilder whereStr, string keyword, string searchField)
        {
            base.KeywordSearchSettings(whereStr, keyword, searchField);
            // Nothing is added for a blank keyword or when another list type is shown, though the
            // base handling above has still run.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(keyword) || WfListType != MobileWorkFlowListType.Todo) return;

            // 检查是否为千位计算表达式
            var formatValue = FormatInThousand(keyword);
            // If FormatInThousand returns the keyword unchanged, the plain two-way match is used.
            // Any other result adds a third LIKE for the formatted text.
            if (formatValue == keyword)
            {
                // 当关键字不符合千位计算表达式时，原有的处理逻辑
                keyword = $"%{keyword}%";
                // Each keyword takes two parameters: one for the number, the next for the content
                // or summary column. A first keyword gets @KEYWORD0 and @KEYWORD1, and a second in
                // the same search gets @KEYWORD2 and @KEYWORD3.
                var param = "@KEYWORD" + _keywordIndex++;
                var paramContent = "@KEYWORD" + _keywordIndex++;
                const string sqlTemplate = " AND ({0} like {1} OR {2} like {3}) ";
                // FContent searches the receiver's content column; any other search field searches
                // the process instance summary.
                var contentFilter = StringUtils.EqualsIgnoreCase(searchField, "FContent") ?
                    "RECEIVER.FCONTENT" : "PRCINST.FSUMMARY";
                // Builds two forms of the same clause. The alias-qualified form goes to
                // _todoWhereSqls for the bill-type counts, and the bare-column form goes to
                // WfFilterModels for the id lookup by filter. Both use the same parameters.
                var filterSql = string.Format(sqlTemplate, "PRCINST.FNUMBER", param,
                    contentFilter, paramContent);
                var mobileSqlSql = string.Format(sqlTemplate, "FNUMBER", param,
                    searchField, paramContent);
                var sqlParam = new SqlParam(param, KDDbType.String, keyword);
                _todoWhereParams.Add(sqlParam);
                var sqlParamContent = new SqlParam(paramContent, KDDbType.String, keyword);
                _todoWhereParams.Add(sqlParamContent);
                _todoWhereSqls.Add(filterSql);
                var searchSqlParamModel = new MobileSeachSqlParamModel
                {
                    SqlText = mobileSqlSql
                };
                searchSqlParamModel.SqlParams.Add(sqlParam);
                searchSqlParamModel.SqlParams.Add(sqlParamContent);
                WfFilterModels.Add(searchSqlParamModel);
            }
            else
            {
                // 当关键字符合千位计算表达式时，执行正常的千位计算表达式处理逻辑
                var formatKeyword = $"%{formatValue}%";
                var originalKeyword = $"%{keyword}%";
                // With keyword K and formatted text F, the clause reads: number like %K% OR column
                // like %K% OR column like %F%. Only the content or summary column is matched
                // against the formatted text.
                var paramFormat = "@KEYWORD" + _keywordIndex++;
                var paramOriginal = "@KEYWORD" + _keywordIndex++;
                var paramOriginal2 = "@KEYWORD" + _keywordIndex++;

                const string sqlTemplate = " AND ({0} like {1} OR {2} like {3} OR {2} like {4}) ";
                var contentFilter = StringUtils.EqualsIgnoreCase(searchField, "FContent") ?
                    "RECEIVER.FCONTENT" : "PRCINST.FSUMMARY";

                var filterSql = string.Format(sqlTemplate, "PRCINST.FNUMBER", paramFormat,
                    contentFilter, paramOriginal, paramOriginal2);
                var mobileSqlSql = string.Format(sqlTemplate, "FNUMBER", paramFormat,
                    searchField, paramOriginal, paramOriginal2);

                // This parameter carries the raw keyword even though it fills the first slot. Only
                // paramOriginal2 receives the formatted text.
                var sqlParamFormat = new SqlParam(paramFormat, KDDbType.String, originalKeyword);
                _todoWhereParams.Add(sqlParamFormat);

                var sqlParamOriginal = new SqlParam(paramOriginal, KDDbType.String, originalKeyword);
                _todoWhereParams.Add(sqlParamOriginal);

                var sqlParamOriginal2 = new SqlParam(paramOriginal2, KDDbType.String, formatKeyword);
                _todoWhereParams.Add(sqlParamOriginal2);

                _todoWhereSqls.Add(filterSql);

                var searchSqlParamModel = new MobileSeachSqlParamModel
                {
                    SqlText = mobileSqlSql
                };
                searchSqlParamModel.SqlParams.Add(sqlParamFormat);
                searchSqlParamModel.SqlParams.Add(sqlParamOriginal);
                searchSqlParamModel.SqlParams.Add(sqlParamOriginal2);

                WfFilterModels.Add(searchSqlParamModel);
            }
        }

        #region 业务单据类型过滤
        private void ShowBillTypeArea()
        {
            // Toggles the type panel and sends the client the new visibility together with the
            // current bill type.
            var isShow = ShowOrHideControl(FLAYOUTTODOTYPESKEY);
            var data = new JSONObject
            {
                { "isShow", isShow },
                { "billType", ListFilterData.BillType }
            };
            View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.showTypeSelect", data);
        }
        #endregion

        #region 已读未读过滤
        private void ShowReadArea()
        {
            // Same toggle pattern as the type panel, sending the current read status.
            var isShow = ShowOrHideControl(FLAYOUTTODOREADFILTERKEY);
            var data = new JSONObject
            {
                { "isShow", isShow },
                { "read", ListFilterData.ReadStatus }
            };
            View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.showReadSelect", data);
        }
        #endregion

        #region 排序过滤
        private void ShowSortArea()
        {
            var isShow = ShowOrHideControl(FLAYOUTTODOSORTFILTERKEY);
            var data = new JSONObject
            {
                {"isShow", isShow},
                {"sort", TodoSort}
            };
            View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.showSortSelect", data);
        }
        #endregion

        #region 全选
        private void SelectAllOrClear()
        {
            var indexes = View.GetControl<MobileListViewControl>(MobileListCtrlKey).GetSelectedRows();
            var rows = Model.GetEntryRowCount(MobileListCtrlKey);
            // Selects every row when fewer than all are selected, and otherwise clears. With 6
            // rows, 2 selected becomes all 6, and 6 selected becomes none. A null selection also
            // clears.
            var selectAll = indexes != null && indexes.Length < rows;
            if (selectAll)
            {
                var rowList = new List<int>();
                for (var i = 0; i < rows; i++)
                {
                    rowList.Add(i);
                }
                View.GetControl<MobileListViewControl>(MobileListCtrlKey).SetSelectRows(rowList.ToArray());
                // The menu follows the selection: filling shows the all-selected icon and count,
                // while clearing leaves batch mode.
                CreateTabMenu(true, true);
            }
            else
            {
                var rowList = new List<int>();
                View.GetControl<MobileListViewControl>(MobileListCtrlKey).SetSelectRows(rowList.ToArray());
                CreateTabMenu(false, false);
            }
        }
        #endregion

        #region 批量处理
        private void DoBatchApproval()
        {
            // Selected indexes are used directly as model row indexes to read each FMsgKeyTodo
            // value.
            var indexes = View.GetControl<MobileListViewControl>(MobileListCtrlKey).GetSelectedRows();
            if (indexes != null && indexes.Length > 0)
            {
                var msgKeys = new List<string>();
                foreach (var index in indexes)
                {
                    msgKeys.Add(Model.GetValue("FMsgKeyTodo", index).ToString());
                }
                // 是否批量处理待办任务
                msgKeys = AssignmentServiceHelper.GetBatchDealAssigns(Context, msgKeys);
                // The service narrows the keys to tasks allowed in batch processing. If none
                // remain, an error tells the user to handle tasks one by one.
                if (msgKeys == null || msgKeys.Count <= 0)
                {
                    View.ShowErrMessage(ResManager.LoadKDString("所选待办任务均不允许批量处理，请逐条任务进行详细处理。", "002406000004395", SubSystemType.WF));
                    return;
                }
                // Assignment ids are resolved again for the current user. An empty list means the
                // tasks' status has changed, so an error is shown and the view refreshes.
                var assignResult = AssignmentServiceHelper.GetBatchAssignIds(Context, Context.UserId, msgKeys);
                if (assignResult == null || assignResult.BatchAssignList.Count == 0)
                {
                    View.ShowErrMessage(ResManager.LoadKDString("所选待办任务状态已经更新，不允许处理", "002406030017305", SubSystemType.WF), ResManager.LoadKDString("待办任务批量处理失败", "002406030017308", SubSystemType.WF));
                    View.Refresh();
                    return;
                }
                // Opens the batch form with the assignment result and the current list filter. The
                // callback runs when that form returns.
                var mobFormPara = new MobileShowParameter
                {
                    FormId = "MOB_XWFBatchEdit",
                    SyncCallBackAction = false
                };
                mobFormPara.CustomParams.Add("ListFormId", "MOB_WFTodoList");
                mobFormPara.CustomComplexParams.Add("wfMobBatchAssignList", assignResult);

                // Filter
                MobileHelper.SetFilterParameter(ListFilterData, mobFormPara);
                View.ShowForm(mobFormPara, (result) =>
                {
                    CreateTabMenu(false);
                    BindMobileListTodo(false);
                    BindObjectType();
                    BindHistory();
                    InitFilterArea(WfListType != MobileWorkFlowListType.Todo);
                });
            }
            else
            {
                View.ShowErrMessage(ResManager.LoadKDString("请先选择需要处理的任务。", "002406000002486", SubSystemType.WF));
            }
        }
        #endregion

        #region 过滤
        /// <summary>
        /// 执行过滤
        /// </summary>
        protected void DoFiledFilter(JSONObject jsonData = null)
        {
            // Filters are cleared first, so a call with null JSON simply removes all field filters
            // and refreshes.
            ClearFilter();
            // Without loaded bill metadata, nothing is applied and the list is not refreshed.
            if (BillFormMetadata == null) return;
            lock (BillFormMetadata)
            {
                if (BillFormMetadata == null || BillFormMetadata.BusinessInfo == null)
                {
                    return;
                }
                // index stays 0 for every entry. Parameter names remain distinct because each one
                // includes the field key.
                var index = 0;
                if (jsonData != null)
                {
                    foreach (var key in jsonData.Keys)
                    {
                        // Only object-valued entries are read as filters. Each carries fieldkey
                        // plus value for text fields, or minValue and maxValue for ranges.
                        if (!(jsonData[key] is JSONObject data)) continue;
                        data.TryGetValue("fieldkey", string.Empty, out var fieldkey);
                        var hasText = data.TryGetValue("value", string.Empty, out var text);
                        var hasMinValue = data.TryGetValue("minValue", string.Empty, out var minValue);
                        var hasMaxValue = data.TryGetValue("maxValue", string.Empty, out var maxValue);
                        // A blank field key returns from the whole method at once, as does a key
                        // the bill metadata does not know. Later entries are then not read, the
                        // list is not refreshed, and the filters cleared above stay cleared.
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldkey)) return;
                        var filterModel = new MobileFieldFilterModel
                        {
                            Key = fieldkey
                        };
                        if (hasText)
                        {
                            filterModel.Text = text;
                        }
                        if (hasMinValue)
                        {
                            filterModel.MinValue = minValue;
                        }
                        if (hasMaxValue)
                        {
                            filterModel.MaxValue = maxValue;
                        }
                        var field = BillFormMetadata.BusinessInfo.GetField(filterModel.Key);
                        if (field == null) return;
                        filterModel.FieldName = field.Key;
                        var filter = new MobileSeachSqlParamModel();
                        var canFilter = false;
                        // 文本类型
                        if (field is TextField)
                        {
                            canFilter = SetTextFieldSqlParam(filterModel, index, filter);
                        }
                        // 基础资料
                        else if (field is BaseDataField)
                        {
                            canFilter = SetBaseDataFieldSqlParam(filterModel, index, filter, field as BaseDataField);
                        }
                        // 日期
                        else if (field is DateTimeField)
                        {
                            canFilter = SetDateTimeFieldSqlParam(filterModel, index, filter);
                        }
                        // 整数
                        else if (field is IntegerField)
                        {
                            // Integer fields are tested before DecimalField, so they take the
                            // integer builder. That builder writes its bounds into the SQL text
                            // instead of binding them as parameters.
                            canFilter = SetIntegerFieldSqlParam(filterModel, index, filter);
                        }
                        // 小数
                        else if (field is DecimalField)
                        {
                            canFilter = SetDecimalFieldSqlParam(filterModel, index, filter);
                        }
                        // A filter is kept only when its builder produced SQL. For example, a
                        // decimal entry whose min and max both fail to parse is dropped. The UI
                        // model and the query model are then added together.
                        if (canFilter)
                        {
                            // 界面筛选
                            _fieldFilterDict[fieldkey] = filterModel;
                            // 数据筛选
                            BillFilterModels.Add(filter);
                        }
                    }
                }
            }
            // Runs the refresh, then calls the client's showNoData.
            RefreshList();
            View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.showNoData", string.Empty);
        }

        /// <summary>
        /// A bound counts only if it is non-blank and parses as decimal. Both bounds become Decimal
        /// parameters compared with &gt;= and &lt;=, so both ends are inclusive.
        /// </summary>
        private static bool SetDecimalFieldSqlParam(MobileFieldFilterModel fieldModel, int index, MobileSeachSqlParamModel filter)
        {
            if (fieldModel == null || filter == null) return false;
            var hasMin = !ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldModel.MinValue) && decimal.TryParse(fieldModel.MinValue, out _);
            var hasMax = !ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldModel.MaxValue) && decimal.TryParse(fieldModel.MaxValue, out _);
            return SetRangeSqlParam(fieldModel, index, filter, KDDbType.Decimal, hasMin, hasMax, true, ">=", "<=");
        }

        /// <summary>
        /// Bounds must parse as long and are inlined into the SQL text because useSqlParam is
        /// false. For example, min 5 and max 9 on field F give F &gt;= 5 AND F &lt;= 9 with no
        /// parameters.
        /// </summary>
        private static bool SetIntegerFieldSqlParam(MobileFieldFilterModel fieldModel, int index, MobileSeachSqlParamModel filter)
        {
            if (fieldModel == null || filter == null) return false;
            var hasMin = !ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldModel.MinValue) && long.TryParse(fieldModel.MinValue, out _);
            var hasMax = !ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldModel.MaxValue) && long.TryParse(fieldModel.MaxValue, out _);
            return SetRangeSqlParam(fieldModel, index, filter, KDDbType.String, hasMin, hasMax, false, ">=", "<=");
        }

        /// <summary>
        /// Writes an optional lower and an optional upper bound on fieldModel.FieldName and reports
        /// whether either was written; with neither, SqlText becomes empty and false is returned.
        /// Parameters are named @{Key}_Min{index} and @{Key}_Max{index}, and the upper comparison
        /// defaults to "&lt;".
        /// </summary>
        private static bool SetRangeSqlParam(MobileFieldFilterModel fieldModel, int index, MobileSeachSqlParamModel filter, KDDbType kdDbType, bool hasMin, bool hasMax, bool useSqlParam = true, string minCompare = ">=", string maxCompare = "<")
        {
            var hasWhere = false;
            var sqlText = new StringBuilder();
            if (hasMin)
            {
                var minSqlText = " {0} " + minCompare + " {1} ";
                if (useSqlParam)
                {
                    var minKey = $"@{fieldModel.Key}_Min{index}";
                    sqlText.AppendFormat(minSqlText, fieldModel.FieldName, minKey);
                    var minSqlParam = new SqlParam(minKey, kdDbType, fieldModel.MinValue);
                    filter.SqlParams.Add(minSqlParam);
                }
                else
                {
                    sqlText.AppendFormat(minSqlText, fieldModel.FieldName, fieldModel.MinValue);
                }
                hasWhere = true;
            }

            if (hasMax)
            {
                // The AND joiner appears only when a lower bound was already written.
                var maxSqlText = " {0}{1} " + maxCompare + " {2} ";
                var and = string.Empty;
                if (hasMin)
                {
                    and = " AND ";
                }
                if (useSqlParam)
                {
                    var maxKey = $"@{fieldModel.Key}_Max{index}";
                    sqlText.AppendFormat(maxSqlText, and, fieldModel.FieldName, maxKey);
                    var value = fieldModel.MaxValue;
                    // For dates, the upper bound is moved to the following day and compared with
                    // the default "<". Every time on the chosen end day therefore still matches.
                    // SetDateTimeFieldSqlParam has already checked that the value parses.
                    if (kdDbType == KDDbType.DateTime)
                    {
                        DateTime.TryParse(fieldModel.MaxValue, out var max);
                        value = max.AddDays(1).ToString("yyyy-MM-dd");
                    }
                    var maxSqlParam = new SqlParam(maxKey, kdDbType, value);
                    filter.SqlParams.Add(maxSqlParam);
                }
                else
                {
                    sqlText.AppendFormat(maxSqlText, and, fieldModel.FieldName, fieldModel.MaxValue);
                }
                hasWhere = true;
            }

            filter.SqlText = sqlText.ToString();
            return hasWhere;
        }

        private static bool SetDateTimeFieldSqlParam(MobileFieldFilterModel fieldModel, int index, MobileSeachSqlParamModel filter)
        {
            if (fieldModel == null || filter == null) return false;
            // Dates use DateTime parameters: the start is matched with >=, and the end with < the
            // day after the chosen end date.
            var hasMin = !ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldModel.MinValue) && DateTime.TryParse(fieldModel.MinValue, out _);
            var hasMax = !ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldModel.MaxValue) && DateTime.TryParse(fieldModel.MaxValue, out _);
            return SetRangeSqlParam(fieldModel, index, filter, KDDbType.DateTime, hasMin, hasMax);
        }

        private static bool SetTextFieldSqlParam(MobileFieldFilterModel fieldModel, int index, MobileSeachSqlParamModel filter)
        {
            // Text filters need non-blank text. The trimmed text is wrapped in % for a contains
            // match, so " abc " is bound as %abc% to @{Key}{index}.
            if (fieldModel == null || filter == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldModel.Text)) return false;
            var key = "@" + fieldModel.Key + index;
            var value = $"%{fieldModel.Text.Trim()}%";
            filter.SqlText = $" {fieldModel.FieldName} like {key} ";
            var sqlParam = new SqlParam(key, KDDbType.String, value);
            filter.SqlParams.Add(sqlParam);
            return true;
        }

        /// <summary>
        /// Base data is matched on its display-name column and its lookup-number column, joined by
        /// OR, both against the same %text%. If neither column is configured, no filter is produced
        /// and false is returned.
        /// </summary>
        private static bool SetBaseDataFieldSqlParam(MobileFieldFilterModel fieldModel, int index,
            MobileSeachSqlParamModel filter, BaseDataField field)
        {
            if (fieldModel == null || filter == null || field == null ||
                ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldModel.Text)) return false;
            var sqlText = new StringBuilder();
            var value = $"%{fieldModel.Text.Trim()}%";

            // 名称
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(field.SrcDisplayFieldName))
            {
                // FieldName becomes Key.DisplayName, and the filter model stored in
                // _fieldFilterDict keeps that value.
                fieldModel.FieldName = field.Key + "." + field.SrcDisplayFieldName;
                var filterFieldKey = fieldModel.Key + "." + field.SrcDisplayFieldName;
                var key = "@" + fieldModel.Key + "_" + field.SrcDisplayFieldName + index;
                sqlText.AppendFormat(" {0} like {1} ", filterFieldKey, key);
                var sqlValue = new SqlParam(key, KDDbType.String, value);
                filter.SqlParams.Add(sqlValue);
            }

            // 编号
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(field.SrcFindFieldName))
            {
                var and = string.Empty;
                if (sqlText.Length > 0)
                {
                    // OR is added only when the name clause came first.
                    and = " OR ";
                }
                var filterFieldKey = fieldModel.Key + "." + field.SrcFindFieldName;
                var key = "@" + fieldModel.Key + "_" + field.SrcFindFieldName + index;
                sqlText.AppendFormat(" {0}{1} like {2} ", and, filterFieldKey, key);
                var sqlValue = new SqlParam(key, KDDbType.String, value);
                filter.SqlParams.Add(sqlValue);
            }
            if (sqlText.Length < 1) return false;
            filter.SqlText = sqlText.ToString();
            return true;
        }

        /// <summary>
        /// 显示或隐藏字段过滤
        /// </summary>
        /// <param name="isShow"></param>
        private void ShowFieldFilterArea(bool? isShow = null)
        {
            // null toggles the field panel, and true or false forces it. The resolved state is
            // then sent to the client; a missing control resolves to false.
            isShow = ShowOrHideControl(FLAYOUTFILEDFILTERKEY, isShow);
            var data = new JSONObject
            {
                {"isShow", isShow.Value}
            };
            View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.showFieldFilter", data);
        }

        /// <summary>
        /// 显示或隐藏界面UI
        /// 没有明确直接显示还是隐藏，则调转其状态
        /// </summary>
        /// <param name="kdid"></param>
        /// <param name="isShow"></param>
        /// <returns></returns>
        private bool ShowOrHideControl(string kdid, bool? isShow = null)
        {
            // A missing control reports false and changes nothing. Otherwise a null isShow flips
            // the current Visible, so a hidden panel becomes shown.
            var control = View.GetControl(kdid);
            if (control == null) return false;
            isShow = isShow ?? !control.Visible;
            SetControlVisible(kdid, isShow.Value, false, false);
            return isShow.Value;
        }
        #endregion

        #region 数据绑定函数

        /// <summary>
        /// 待办排序过滤
        /// </summary>
        /// <returns></returns>
        protected virtual string GetTodoSortFilter()
        {
            // WfOrderByModels is rebuilt on each call with one entry holding the format text and
            // its field. The id lookup by filter then sorts the same way as the returned string.
            WfOrderByModels.Clear();
            string result, sort;
            var field = "FCREATETIME";
            var sortModel = new MobileSeachSqlParamModel();
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(TodoSort))
            {
                var defaultSort = GetTodoListSort();
                if (defaultSort.IndexOf("desc", StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    TodoSort = "dateDesc";
                }
                else
                {
                    TodoSort = "dateAsc";
                }
                // The default text is appended right after the creation-time column, so it has to
                // be a direction or ORDER BY continuation that follows a field.
                sort = " {0} " + defaultSort;
                result = string.Format(sort, field);
                sortModel.SqlStrFormatArgs = new object[] { field };
                sortModel.SqlText = sort;
                WfOrderByModels.Add(sortModel);
                return result;
            }
            // For example, numberAsc gives the field " FNumber " and the returned text FNumber
            // ASC. Any unknown value sorts by creation time, descending.
            switch (TodoSort)
            {
                case "dateDesc":
                    field = "FCREATETIME";
                    sort = " {0} DESC ";
                    break;
                case "dateAsc":
                    field = "FCREATETIME";
                    sort = " {0} ASC ";
                    break;
                case "numberDesc":
                    field = " FNumber ";
                    sort = " {0} DESC ";
                    break;
                case "numberAsc":
                    field = " FNumber ";
                    sort = " {0} ASC ";
                    break;
                default:
                    field = "FCREATETIME";
                    sort = " {0} DESC ";
                    break;
            }
            result = string.Format(sort, field);
            sortModel.SqlStrFormatArgs = new object[] { field };
            sortModel.SqlText = sort;
            WfOrderByModels.Add(sortModel);
            return result;
        }

        /// <summary>
        /// 远程登录时，会改变默认排序参数
        /// </summary>
        /// <returns></returns>
        protected virtual string GetTodoListSort()
        {
            return WfProvider.GetTodoListSort();
        }

        /// <summary>
        /// Fetches the to-do rows. Blank filter or sort strings are built here, the query inputs
        /// are stored in the concurrent session under the _KD_List keys, and the provider receives
        /// TotalRowCount by reference.
        /// </summary>
        protected virtual DynamicObjectCollection GetTodoList(string searchFilter, string sortFilter, IList<string> keyValues, bool isSetHistory)
        {
            IEntryState entryState = null;

            searchFilter = ObjectUtils.IsNullOrEmptyOrWhiteSpace(searchFilter) ? GetSearchFilter() : searchFilter;
            sortFilter = ObjectUtils.IsNullOrEmptyOrWhiteSpace(sortFilter) ? GetTodoSortFilter() : sortFilter;
            // Only new clients pass the list's entry state, which is stored as the page state.
            // Other clients pass null, and the count of the returned rows becomes TotalRowCount.
            if (IsNewClient)
            {
                entryState = View.GetEntryState(MobileListCtrlKey);
            }
            View.ConcurrentSession["_KD_ListPageState"] = entryState;
            View.ConcurrentSession["_KD_ListKeyValues"] = keyValues;
            View.ConcurrentSession["_KD_ListSearchFilter"] = searchFilter;
            View.ConcurrentSession["_KD_ListSortFilter"] = sortFilter;
            var reply = WfProvider.GetTodoList(searchFilter, sortFilter, keyValues, entryState, ref TotalRowCount);
            if (reply != null)
            {
                // The keyword enters search history only when it found rows and the caller asked
                // for it. Page loads pass false.
                if (reply.Count > 0 && !StringUtils.IsEmpty(ListFilterData.Keyword))
                {
                    if (isSetHistory)
                    {
                        this.SetHistoryCookie(ListFilterData.Keyword);
                    }
                }
                if (entryState == null)
                {
                    TotalRowCount = reply.Count;
                }
            }

            return reply;
        }
        #endregion
        #region 界面交互

        /// <summary>
        /// 加载手机请求待办工作流任务
        /// </summary>
        protected void InitFilterArea(bool isResetFilter = true)
        {
            if (WfListType != MobileWorkFlowListType.Todo) return;
            InitTodoFilterArea(isResetFilter);
        }

        protected void InitTodoFilterArea(bool isResetFilter = true)
        {
            // Shows the to-do filter bar, hides search and collapses every panel. It then rebinds
            // the read, sort and field lists; field filters are cleared unless isResetFilter is
            // false.
            SetControlVisible(FLAYOUTTODOFILTERKEY, true, false, false);
            SetControlVisible(SearchMainAreaCtrlKey, false, false, false);
            SetFilterAreaHide();

            BindReadFilterList();
            BindSortFilterList();
            BindFilterData(isResetFilter);
            View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.initTodoFilter", null);
            if (IsNewClient)
            {
                var data = new JSONObject();
                data.Put("key", MobileListCtrlKey);
                View.AddAction("resetStyle", data);
            }
        }

        #region 排序
        /// <summary>
        /// 绑定排序
        /// </summary>
        private void BindSortFilterList()
        {
            // Options are rebuilt from scratch with localized names on every call.
            SortFilterDict.Clear();
            SetSortFilterItem("dateDesc", ResManager.LoadKDString("日期降序", "002406030033299", SubSystemType.WF));
            SetSortFilterItem("dateAsc", ResManager.LoadKDString("日期升序", "002406030033300", SubSystemType.WF));
            SetSortFilterItem("numberDesc", ResManager.LoadKDString("编号降序", "002406030033302", SubSystemType.WF));
            SetSortFilterItem("numberAsc", ResManager.LoadKDString("编号升序", "002406030033301", SubSystemType.WF));
            var sortData = new JSONObject
            {
                {"kdid", FLAYOUTTODOSORTSKEY},
                {"list", SortFilterDict.Values},
                {"sort", TodoSort}
            };
            // Sets the label text before the option list is sent.
            SetSortFilterInfo();
            View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.bindSortFilter", sortData);
        }
        /// <summary>
        /// 设置手机待办排序选择值
        /// 手机端显示在待办列表标签处
        /// </summary>
        private void SetSortFilterInfo()
        {
            string text;
            JSONObject json;
            if (SortFilterDict.TryGetValue(TodoSort, out json))
            {
                text = Convert.ToString(json["name"]);
            }
            else
            {
                TodoSort = "dateDesc";
                text = Convert.ToString(SortFilterDict["dateDesc"]["name"]);
            }
            View.GetControl(FSORTFILTERKEY).SetValue(text);
            var readData = new JSONObject
            {
                {"kdid", FSORTFILTERKEY},
                {"text", text}
            };
            View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.bindFilterLable", readData);
        }

        private void SetReadFilterItem(string key, string name)
        {
            var data = new JSONObject
            {
                { "key", key },
                { "name", name }
            };
            // Assigning by key means rebinding replaces existing options rather than duplicating
            // them.
            ReadFilterDict[key] = data;
        }

        private void SetSortFilterItem(string key, string name)
        {
            var data = new JSONObject
            {
                {"key", key},
                {"name", name}
            };
            // Keyed assignment, as for read options.
            SortFilterDict[key] = data;
        }
        #endregion

        /// <summary>
        /// 设置筛选隐藏
        /// 控制筛选一次只能展开一个
        /// </summary>
        private void SetFilterAreaHide(string noHideKey = "")
        {
            // null skips hiding altogether, and the default empty key hides all four panels. Any
            // panel key keeps that panel and hides the other three.
            if (noHideKey == null) return;
            if (!StringUtils.EqualsIgnoreCase(noHideKey, FLAYOUTTODOREADFILTERKEY))
            {
                SetControlVisible(FLAYOUTTODOREADFILTERKEY, false, true, true);
            }
            if (!StringUtils.EqualsIgnoreCase(noHideKey, FLAYOUTTODOSORTFILTERKEY))
            {
                SetControlVisible(FLAYOUTTODOSORTFILTERKEY, false, true, true);
            }
            if (!StringUtils.EqualsIgnoreCase(noHideKey, FLAYOUTTODOTYPESKEY))
            {
                SetControlVisible(FLAYOUTTODOTYPESKEY, false, true, true);
            }
            if (!StringUtils.EqualsIgnoreCase(noHideKey, FLAYOUTFILEDFILTERKEY))
            {
                SetControlVisible(FLAYOUTFILEDFILTERKEY, false, true, true);
            }
        }

        /// <summary>
        /// 设置附加筛选信息
        /// </summary>
        private void SetFieldFilterInfo()
        {
            // Sets the fixed 过滤 caption on the field-filter label.
            var data = new JSONObject
            {
                { "kdid", FTODOFILTERKEY },
                { "text", ResManager.LoadKDString("过滤", "002406000001927", SubSystemType.WF) }
            };
            View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.bindFilterLable", data);
        }

        private void ClearFilter()
        {
            // UI filter state and query filter models are always cleared together, so they cannot
            // disagree.
            _fieldFilterDict.Clear();
            BillFilterModels.Clear();
        }

        /// <summary>
        /// 绑定待办高级过滤字段
        /// </summary>
        /// <param name="isResetFilter"></param>
        protected void BindFilterData(bool isResetFilter = true)
        {
            if (isResetFilter)
            {
                ClearFilter();
            }
            // With no bill type selected, the field-filter label is hidden and nothing else is
            // bound, because the filterable fields come from that bill type's metadata.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(ListFilterData.BillType) == false)
            {
                SetControlVisible(FTODOFILTERKEY, false, false, true);
                return;
            }
            var filters = new List<JSONObject>();
            // 获取配置
            var keys = XBillDetailService.GetMobileFormSearchFilterConfig(Context, ListFilterData.BillType);
            var hasFilter = keys != null && keys.Count > 0;
            if (hasFilter)
            {
                // Metadata is reloaded only when the bill type differs from the cached form's Id.
                // DoFiledFilter resolves fields against this same cached metadata.
                if (BillFormMetadata == null ||
                    !BillFormMetadata.Id.Equals(ListFilterData.BillType))
                {
                    BillFormMetadata = MetaDataServiceHelper.Load(Context, ListFilterData.BillType) as FormMetadata;
                }
                if (BillFormMetadata != null && BillFormMetadata.BusinessInfo != null)
                {
                    foreach (var key in keys)
                    {
                        var layout = BillFormMetadata.GetLayoutInfo();    // 界面方案
                        var field = BillFormMetadata.BusinessInfo.GetField(key);
                        var appearance = layout.GetAppearance(key);
                        // Fields with no appearance in the layout are left out of the panel.
                        if (appearance != null)
                        {
                            var mapping = new JSONObject
                            {
                                {"key", key},
                                {"caption", appearance.Caption.ToString()}
                            };
                            // 文本类型
                            if (field is TextField || field is BaseDataField)
                            {
                                mapping.Add("type", "txt");
                                mapping.Add("placeholder", ResManager.LoadKDString("请输入", "002406030033513", SubSystemType.WF));
                            }
                            // 整数/小数
                            else if (field is DecimalField /*Integer属于Decimal*/)
                            {
                                mapping.Add("type", "number");
                                if (field is AmountField || field is PriceField)
                                {
                                    mapping.Add("minPlaceholder", ResManager.LoadKDString("最低金额", "002406030033507", SubSystemType.WF));
                                    mapping.Add("maxPlaceholder", ResManager.LoadKDString("最高金额", "002406030033508", SubSystemType.WF));
                                }
                                else
                                {
                                    mapping.Add("minPlaceholder", ResManager.LoadKDString("最小值", "002406030033510", SubSystemType.WF));
                                    mapping.Add("maxPlaceholder", ResManager.LoadKDString("最大值", "002406030033509", SubSystemType.WF));
                                }
                            }
                            // 日期
                            else if (field is DateField)
                            {
                                mapping.Add("type", "date");
                                mapping.Add("beginPlaceholder", ResManager.LoadKDString("开始日期", "002406030033511", SubSystemType.WF));
                                mapping.Add("endPlaceholder", ResManager.LoadKDString("结束日期", "002406030033512", SubSystemType.WF));
                            }
                            // Previously applied values are sent back so the reopened panel shows
                            // them again.
                            if (_fieldFilterDict.TryGetValue(key, out var model))
                            {
                                mapping.Add("value", model.Text);
                                mapping.Add("minValue", model.MinValue);
                                mapping.Add("maxValue", model.MaxValue);
                            }
                            filters.Add(mapping);
                        }
                    }
                }
            }
            SetControlVisible(FTODOFILTERKEY, hasFilter, false, true);
            _todoFilterData = new JSONObject
            {
                { "kdid", FLAYOUTTODOFILTERSKEY },
                { "list", filters }
            };
            View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.bindFilters", _todoFilterData);
        }

        /// <summary>
        /// 绑定手机列表待办
        /// </summary>
        protected virtual void BindMobileListTodo(bool isSetHistory = true)
        {
            // Clears every row before loading. Paging calls LoadTodoList directly, so it adds rows
            // instead.
            Model.DeleteEntryData(MobileListCtrlKey);

            if (IsNewClient)
            {
                View.GetControl("FCUSTOMITEMFL").Visible = false;
            }

            // Reset to 0 here so a load that returns nothing shows 0.
            TotalRowCount = 0;
            //LoadData
            LoadTodoList(isSetHistory);
            SecurityUpdateView(MobileListCtrlKey);

            // Counts of 100 or more show as 99+: 42 gives 待办(42), and 150 gives 待办(99+).
            var rows = TotalRowCount < 100 ? Convert.ToString(TotalRowCount) : "99+";
            var text = ResManager.LoadKDString("待办", "002406030032098", SubSystemType.WF) + "(" + rows + ")";
            View.GetControl(TodoTabCtrlKey).SetValue(text);

            // Bill type and read options are rebound after the load because the selected type's
            // count comes from TotalRowCount.
            BindTodoBillTypeList();
            BindReadFilterList();
            CreateTabMenu(false);
        }

        protected virtual DynamicObjectCollection LoadTodoList(bool isSetHistory)
        {
            Stopwatch watch = new Stopwatch();

            var searchFilter = string.Empty;
            var sortFilter = string.Empty;
            IList<string> keyValues = null;
            // Field filters work by first fetching matching bill key values, which needs a
            // selected bill type and at least one filter. The search and sort filters are built
            // beforehand so WfFilterModels and WfOrderByModels hold the current clauses for that
            // call. Otherwise both strings stay empty and GetTodoList builds them.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(ListFilterData.BillType) && BillFilterModels.Count > 0)
            {
                searchFilter = GetSearchFilter();
                sortFilter = GetTodoSortFilter();
                keyValues = MobileServiceHelper.GetTodoBillIdListByFilter(Context, ListFilterData.BillType, BillFilterModels, WfFilterModels, WfOrderByModels, null, null);
            }

            // Format conditions are collected afresh for each load.
            lock (_formatCondition)
            {
                if (_formatCondition == null)
                    _formatCondition = new List<MobileFormatCondition>();
                _formatCondition.Clear();
            }

            var result = GetTodoList(searchFilter, sortFilter, keyValues, isSetHistory);

            //行数据绑定到界面前处理
            try
            {
                if (ExtensionPlugIn != null)
                {
                    watch.Start();
                    // The extension may adjust the rows and conditions before binding. Its
                    // failures are logged and the load continues.
                    ExtensionPlugIn.AfterLoadedList(result, _formatCondition);
                    ExtensionPlugIn.PerformanceInfoLog(watch, "ExtensionPlugIn.AfterLoadedList");
                }
            }
            catch (Exception ex)
            {
                LoggerWithContext.Error(Context, "BOS MOBILE", ex.Message, ex);
            }
            #region 构造界面数据
            if (result != null && result.Count > 0)
            {
                // Photos for all originators of the loaded rows are fetched in one call.
                var userIds = result.Select(x => Convert.ToInt32(x["FOriginatorId"])).ToList();
                UserPhotos = MobileXtProviderHelpr.GetPersonImgByUserIds(userIds);
                MessageShowParameter = WfProvider.GetMessageShowParameter();
                // The watch is reset here, then started and stopped around each row's extension
                // calls. The time logged after the loop is therefore the total across all rows.
                watch.Reset();
                // 3.0：采用通过动态对象集合来构使用列表数据模型
                foreach (var entity in result)
                {
                    // The row count taken before CreateNewEntryRow is the new row's 0-based index,
                    // while format conditions address it as rows + 1.
                    var rows = Model.GetEntryRowCount(MobileListCtrlKey);
                    Model.CreateNewEntryRow(MobileListCtrlKey);
                    //行数据绑定到界面前处理前的数据处理
                    try
                    {
                        if (ExtensionPlugIn != null)
                        {
                            watch.Start();
                            ExtensionPlugIn.ListRowDataProcess(entity);
                            watch.Stop();
                        }
                    }
                    catch (Exception ex)
                    {
                        LoggerWithContext.Error(Context, "BOS MOBILE", ex.Message, ex);
                    }
                    var userId = entity["FOriginatorId"] != null ? entity["FOriginatorId"].ToString() : string.Empty;                    
                    var msgKey = entity["FASSIGNID"] != null ? entity["FASSIGNID"].ToString() : string.Empty;
                    
                    var name = entity["FObjectTypeId_FName"] != null ? entity["FObjectTypeId_FName"].ToString() : string.Empty;
                    // The number is cut at its last underscore: ABC_2 shows ABC, and A_B_3 shows
                    // A_B. A number without an underscore is shown whole.
                    var num = entity["FNumber"] != null ? entity["FNumber"].ToString().Substring(0, entity["FNumber"].ToString().LastIndexOf('_') < 0 ? entity["FNumber"].ToString().Length : entity["FNumber"].ToString().LastIndexOf('_')) : string.Empty;
                    var date = entity["FCreateTime"] != null ? Convert.ToDateTime(entity["FCreateTime"]).ToString("yyyy-MM-dd") : string.Empty;
                    var title = string.Empty;
                    // When the first show parameter is set, the title comes before the content. A
                    // line break separates them only if the title is non-empty.
                    if (MessageShowParameter != null && MessageShowParameter.Item1)
                    {
                        title += entity["FTitle"] != null ? entity["FTitle"].ToString() : string.Empty;
                        title += !StringUtils.IsEmpty(title) ? "\r\n" : string.Empty;
                    }
                    
                    title += entity["FContent"] != null ? entity["FContent"].ToString() : string.Empty;
                    // Rows without a previous result name show 已提交.
                    var opinion = entity["FPreResultName"] != null ? entity["FPreResultName"].ToString() : ResManager.LoadKDString("已提交", "002406030037428", SubSystemType.WF);
                    var objectTypeId = entity["FObjectTypeId_FID"] != null ? Convert.ToString(entity["FObjectTypeId_FID"]) : string.Empty;
                    var keyValue = entity["FKEYVALUE"] != null ? Convert.ToString(entity["FKEYVALUE"]) : string.Empty;

                    Model.SetValue("FMsgKeyTodo", msgKey, rows);
                    Model.SetValue("FNameTodo", name, rows);
                    Model.SetValue("FNumberTodo", num, rows);
                    Model.SetValue("FDateTodo", date, rows);
                    Model.SetValue("FOpinionTodo", opinion, rows);
                    Model.SetValue("FObjectTypeId", objectTypeId, rows);
                    Model.SetValue("FKEYVALUE", keyValue, rows);

                    // Default head image used when the originator has no photo.
                    var headImg = "wf_logox.png";
                    if (UserPhotos != null && UserPhotos.Get(userId) != null)
                    {
                        headImg = UserPhotos.Get(userId).ToString();
                    }
                    // Per-row display overrides keyed by control: head image, hidden key, title
                    // text and opinion color.
                    var addFormatCondition = new Dictionary<string, MobileFormatCondition>
                    {
                        {"FHeadImgTodo", new MobileFormatCondition{ Key = "FHeadImgTodo", Value = headImg, Row = rows + 1} },
                        {"FKeyTodo", new MobileFormatCondition{ Key = "FKeyTodo", Visible = false, Row = rows + 1} },
                        {"FTitleTodo", new MobileFormatCondition{ Key = "FTitleTodo", Value = title, Row = rows + 1} },
                        {"FOpinionTodo", new MobileFormatCondition{ Key = "FOpinionTodo", ForeColor = "85,160,245", Row = rows + 1} }
                    };

                    // The discuss marker shows only when the row has FDiscussCount above 0.
                    var hasDiscuss = DynamicObjectUtils.Contains(entity, "FDiscussCount") && entity["FDiscussCount"] != null && Convert.ToInt32(entity["FDiscussCount"]) > 0;
                    addFormatCondition.Add("FDiscussTodo", new MobileFormatCondition
                    {
                        Key = "FDiscussTodo",
                        Visible = hasDiscuss,
                        Row = rows + 1
                    });

                    // True when FReadStatus is 0, which shows the [未读] marker. Rows without that
                    // property get no marker.
                    var isRead = DynamicObjectUtils.Contains(entity, "FReadStatus") && entity["FReadStatus"] != null && Convert.ToInt32(entity["FReadStatus"]) == 0;
                    var readText = "[" + ResManager.LoadKDString("未读", "00215573030035215", SubSystemType.WF) + "]";
                    var readColor = "253,163,43";
                    addFormatCondition.Add("FReadStatusTodo", new MobileFormatCondition
                    {
                        Key = "FReadStatusTodo",
                        Value = readText,
                        Visible = isRead,
                        ForeColor = readColor,
                        Row = rows + 1
                    });

                    //行数据格式化
                    try
                    {
                        if (ExtensionPlugIn != null)
                        {
                            watch.Start();
                            // The extension can edit or add entries in addFormatCondition for this
                            // row before they are collected.
                            ExtensionPlugIn.ListRowFormat(rows, entity, addFormatCondition);
                            watch.Stop();
                        }
                    }
                    catch (Exception ex)
                    {
                        LoggerWithContext.Error(Context, "BOS MOBILE", ex.Message, ex);
                    }
                    _formatCondition.AddRange(addFormatCondition.Values);
                }
                if (ExtensionPlugIn != null)
                {
                    ExtensionPlugIn.PerformanceInfoLog(watch, "ExtensionPlugIn.ListRowDataProcess And ListRowFormat");
                }
                // All collected conditions are sent to the list in one call.
                View.GetControl<MobileListViewControl>(MobileListCtrlKey).setFormat(_formatCondition);

                // A second show parameter above -1 caps how many lines the title displays.
                if (MessageShowParameter != null && MessageShowParameter.Item2 > -1)
                {
                    View.SetControlCustomProperty("FTitleTodo", "maxDisplayRow", MessageShowParameter.Item2);
                }
            }
            #endregion
            return result;
        }

        /// <summary>
        /// 绑定待办业务类型
        /// </summary>
        private void BindTodoBillTypeList()
        {
            // Per-type counts use the keyword clauses in _todoWhereSqls, so they follow the
            // current search.
            var billTypes = MobileServiceHelper.GetObjectTypeByUser(Context, Context.UserId, "MOB_WFTodoList", _todoWhereSqls, _todoWhereParams);
            var allBillType = new JSONObject();
            var allName = ResManager.LoadKDString("全部", "002406030017356", SubSystemType.WF);
            allBillType["docTypeID"] = string.Empty;
            allBillType["docTypeName"] = allName;
            allBillType["docCount"] = string.Empty;
            // The 全部 entry has the empty key, matching an empty ListFilterData.BillType.
            BillTypeDict[string.Empty] = allBillType;

            // Copy of the keys known before this call. Types the service returns now are removed
            // from it, leaving those it no longer reports.
            var notExistDict = BillTypeDict.ToDictionary(item => item.Key, item => item.Value);

            if (billTypes != null && billTypes.Count > 0)
            {
                //单据类型列表
                foreach (JSONObject item in billTypes)
                {
                    if (item != null && item.ContainsKey("DocTypeID") && item["DocTypeID"] != null)
                    {
                        var billType = item["DocTypeID"].ToString();
                        var name = item["DocTypeName"].ToString();
                        // The selected type shows TotalRowCount, so its count matches the filtered
                        // list. Other types show the service's count.
                        var count = ListFilterData != null && ListFilterData.BillType != null && StringUtils.EqualsIgnoreCase(ListFilterData.BillType, billType) ? TotalRowCount : item["DocCount"];
                        if (!BillTypeDict.TryGetValue(billType, out var typeItem))
                        {
                            typeItem = new JSONObject();
                            BillTypeDict[billType] = typeItem;
                        }
                        typeItem["docTypeID"] = billType;
                        typeItem["docTypeName"] = name;
                        typeItem["docCount"] = count;
                        // 过滤已存在业务类型
                        if (notExistDict.ContainsKey(billType))
                        {
                            notExistDict.Remove(billType);
                        }
                    }
                }
            }
            // Each entry still in notExistDict gets docCount 0. That includes the 全部 entry unless
            // the service returned an empty type id.
            if (notExistDict.Count > 0)
            {
                foreach (var type in notExistDict.Keys)
                {
                    var name = notExistDict[type];
                    name["docCount"] = 0;
                }
            }
            var data = new JSONObject
            {
                { "kdid", FLAYOUTBILLTYPESKEY },
                { "list", BillTypeDict.Values.ToList() },
                { "billType", ListFilterData != null ? ListFilterData.BillType : string.Empty }
            };
            View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.bindBillTypes", data);

            SetBillTypeFilterInfo();
        }

        /// <summary>
        /// 绑定已读未读列表
        /// </summary>
        private void BindReadFilterList()
        {
            // Keys are "", "0" and "1", the values ListFilterData.ReadStatus receives from
            // CHANGETODOREAD.
            ReadFilterDict.Clear();
            var allName = ResManager.LoadKDString("全部", "002406030017356", SubSystemType.WF);
            SetReadFilterItem(string.Empty, allName);
            SetReadFilterItem("0", ResManager.LoadKDString("未读", "00215573030035215", SubSystemType.WF));
            SetReadFilterItem("1", ResManager.LoadKDString("已读", "00215573030035216", SubSystemType.WF));
            var data = new JSONObject
            {
                { "kdid", FLAYOUTTODOREADSKEY },
                { "list", ReadFilterDict.Values.ToList() },
                { "read", ListFilterData != null ? ListFilterData.ReadStatus : string.Empty }
            };
            SetReadFilterInfo();
            View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.bindReadFilter", data);
        }

        /// <summary>
        /// 设置手机待办单据选择值
        /// 手机端显示在待办列表标签处
        /// </summary>
        protected void SetBillTypeFilterInfo()
        {
            string text;
            // An unknown bill type leaves the label as it was.
            if (!BillTypeDict.TryGetValue(ListFilterData.BillType, out var json))
            {
                return;
            }
            json.TryGetValue("docTypeName", string.Empty, out text);
            View.GetControl(FTYPEFILTERKEY).SetValue(text);
            var readData = new JSONObject
            {
                { "kdid", FTYPEFILTERKEY },
                { "text", text }
            };
            View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.bindFilterLable", readData);
        }

        /// <summary>
        /// 设置手机是否已读选择值
        /// 手机端显示在待办列表标签处
        /// </summary>
        private void SetReadFilterInfo()
        {
            string text;
            // An unknown read status leaves the label as it was.
            if (!ReadFilterDict.TryGetValue(ListFilterData.ReadStatus, out var json))
            {
                return;
            }
            json.TryGetValue("name", string.Empty, out text);
            View.GetControl(FREADFILTERKEY).SetValue(text);
            var readData = new JSONObject
            {
                { "kdid", FREADFILTERKEY },
                { "text", text }
            };
            View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.bindFilterLable", readData);
        }

        /// <summary>
        /// 创建待办底部菜单
        /// </summary>
        /// <param name="isClickBatched">是否点击的批量按钮</param>
        /// <param name="isSelectAll">是否选中全部</param>
        protected virtual void CreateTabMenu(bool isClickBatched, bool isSelectAll = false)
        {
            // true enters or stays in batch mode. false leaves it, empties and hides the menu, and
            // clears the selection.
            if (isClickBatched)
            {
                // The checkbox property is set only on the switch into batch mode. Older clients
                // also get the list view updated.
                if (!IsMulSelected)
                {
                    View.GetControl<MobileListViewControl>(MobileListCtrlKey).SetCustomPropertyValue("MobileListIsShowCheckBox", true);
                    if (!IsNewClient)
                    {
                        SecurityUpdateView(MobileListCtrlKey);
                    }
                }

                IsMulSelected = true;
                View.GetControl(TabMenuCtrlKey).Visible = true;
                var menuList = new List<BaseTabMenu>();
                var selectOrCancelMenu = new BaseTabMenu
                {
                    Id = "FSelectOrCancel",
                    Key = "FSelectOrCancel",
                    Icon = (isSelectAll ? "../mobile/images/batch_check.png" : "../mobile/images/batch_uncheck.png"),
                    Caption = new LocaleValue(ResManager.LoadKDString("全选", "00215573030031990", SubSystemType.WF)),
                    Type = "click"
                };
                // Older clients get an extra ../ prefix on the icon path.
                if (!_isNewClient)
                {
                    selectOrCancelMenu.Icon = "../" + selectOrCancelMenu.Icon;
                }
                menuList.Add(selectOrCancelMenu);
                var selectMenu = new BaseTabMenu
                {
                    Id = "FSelect",
                    Key = "FSelect"
                };
                // The current selection count fills the 已选中 caption. The same number is sent to
                // the client below as template data.
                var selectedRows = View.GetControl<MobileListViewControl>(MobileListCtrlKey).GetSelectedRows().Length;
                selectMenu.Caption = new LocaleValue(
                    string.Format(ResManager.LoadKDString("已选中 {0} 张", "002406030031829", SubSystemType.WF), selectedRows));
                selectMenu.Type = "click";
                menuList.Add(selectMenu);
                var cancelMenu = new BaseTabMenu
                {
                    Id = "FCancel",
                    Key = "FCancel",
                    Caption = new LocaleValue(ResManager.LoadKDString("取消", "002406000001926", SubSystemType.WF)),
                    Type = "click"
                };
                menuList.Add(cancelMenu);
                var approvalMenu = new BaseTabMenu
                {
                    Id = "FApproval",
                    Key = "FApproval",
                    Caption = new LocaleValue(ResManager.LoadKDString("批量审批", "002406000001925", SubSystemType.WF)),
                    Type = "click"
                };
                menuList.Add(approvalMenu);
                var menuValue = BaseMenuManager.ParseToString(menuList);
                View.GetControl(TabMenuCtrlKey).SetCustomPropertyValue("TabMenuValue", menuValue);
                // Pull-to-refresh is off in batch mode and turned back on when batch mode ends.
                View.GetControl(MobileListCtrlKey).SetCustomPropertyValue("isPullFresh", false);
                // 增加统计信息的数据同步
                var data = new JSONObject();
                var innerData = new JSONObject();
                data["kdid"] = "FSelect";
                // The source template embeds <%=value%>, and innerData carries the count, for
                // example 3.
                data["source"] = string.Format(ResManager.LoadKDString("已选中 {0} 张", "002406030031829", SubSystemType.WF), "<i><%=value%></i>");
                data["data"] = innerData;
                innerData["value"] = selectedRows;
                View.InvokeMobileClientJsMethod("mob_wfListBaseEdit.bindTabMenuSelectInfo", data);
            }
            else
            {
                View.GetControl<MobileListViewControl>(MobileListCtrlKey).SetCustomPropertyValue("MobileListIsShowCheckBox", false);
                IsMulSelected = false;
                var menuList = new List<BaseTabMenu>();

                // An empty menu list clears the tab menu value before the menu is hidden.
                var menuValue = BaseMenuManager.ParseToString(menuList);
                View.GetControl(TabMenuCtrlKey).SetCustomPropertyValue("TabMenuValue", menuValue);
                SetControlVisible(TabMenuCtrlKey, false, true, false);
                SecurityUpdateView(TabMenuCtrlKey);

                var indexes = new List<int>();
                // An empty array clears every checked row.
                View.GetControl<MobileListViewControl>(MobileListCtrlKey).SetSelectRows(indexes.ToArray());
                View.GetControl(MobileListCtrlKey).SetCustomPropertyValue("isPullFresh", true);

                if (!IsNewClient)
                {
                    SecurityUpdateView(MobileListCtrlKey);
                }
            }
        }
        #endregion
    }
}
