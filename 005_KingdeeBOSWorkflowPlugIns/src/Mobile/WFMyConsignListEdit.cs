/*
 * Drives a mobile workflow list of consign records. It loads rows into the FMobileListConsign
 * entry through MobileWFProvider.GetConsignList and formats each row. The user can narrow the list
 * by keyword, bill type, task status, sort order and per-field filters that the chosen bill type
 * defines. UI events (label clicks, client requests, buttons, row taps) change the filter state
 * held in this plugin's fields and then call BindMobileList. BindMobileList empties the entry,
 * rebuilds SQL text and parameter models from that state, reloads rows, refreshes the bill type
 * list and leaves batch mode. Drop-downs, labels and menus reach the client as JSON through
 * mob_wfMyConsignListEdit JS calls, and CreateTabMenu switches batch selection on and off through
 * _isMulSelected.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using DescriptionAttribute = System.ComponentModel.DescriptionAttribute;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Web;
using Kingdee.BOS.App;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.FormElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.Metadata;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity.Menu;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Mobile.PlugIn.Args;
using Kingdee.BOS.Mobile.PlugIn.ControlModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.Mobile;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using Kingdee.BOS.Workflow.ServiceHelper;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    /// <summary>
    /// 工作流-业务审批我的委托列表插件
    /// </summary>
    [Description("工作流-业务审批我的委托列表插件"), HotUpdate]
    public class WFMyConsignListEdit : AbstractMobilePlugin
    {
        /// <summary>
        /// 当前过滤条件
        /// </summary>
        private FilterData _listFilterData = new FilterData();

        /// <summary>
        /// 条件布局设置控件标识
        /// </summary>
        private const string FLAYOUTTODOFILTERKEY = "FLAYOUTTODOFILTER";

        /// <summary>
        /// 单据类型筛选控件标识
        /// </summary>
        private const string FTYPEFILTERKEY = "FTYPEFILTER";

        /// <summary>
        /// 单据类型过滤区域
        /// </summary>
        private const string FLAYOUTTODOTYPESKEY = "FLAYOUTTODOTYPES";

        /// <summary>
        /// 单据类型列表区域
        /// </summary>
        private const string FLAYOUTBILLTYPESKEY = "FLAYOUTBILLTYPES";

        /// <summary>
        /// 排序筛选控件标识
        /// </summary>
        private const string FSORTFILTERKEY = "FSORTFILTER";

        /// <summary>
        /// 排序过滤区域
        /// </summary>
        private const string FLAYOUTTODOSORTFILTERKEY = "FLAYOUTTODOSORTFILTER";

        /// <summary>
        /// 排序方式列表区域
        /// </summary>
        private const string FLAYOUTTODOSORTSKEY = "FLAYOUTTODOSORTS";

        /// <summary>
        /// 状态筛选控件标识
        /// </summary>
        private const string FSTATUSFILTERKEY = "FSTATUSFILTER";

        /// <summary>
        /// 状态过滤区域
        /// </summary>
        private const string FLAYOUTTODOSTATUSFILTERKEY = "FLAYOUTTODOSTATUSFILTER";

        /// <summary>
        /// 状态列表区域
        /// </summary>
        private const string FLAYOUTTODOSTATUSKEY = "FLAYOUTTODOSTATUS";

        /// <summary>
        /// 高级筛选控件标识
        /// </summary>
        private const string FTODOFILTERKEY = "FTODOFILTER";

        /// <summary>
        /// 自定义字段过滤区域
        /// </summary>
        private const string FLAYOUTFILEDFILTERKEY = "FLAYOUTFILEDFILTER";

        /// <summary>
        /// 自定义字段筛选选项列表区域
        /// </summary>
        private const string FLAYOUTTODOFILTERSKEY = "FLAYOUTTODOFILTERS";

        /// <summary>
        /// 自定义字段筛选确定按钮
        /// </summary>
        private const string BTNFLTOKKEY = "btnFltOK";

        /// <summary>
        /// 自定义字段筛选取消按钮
        /// </summary>
        private const string BTNFLTCANCELKEY = "btnFltCancel";

        /// <summary>
        /// 自定义字段筛选重置按钮
        /// </summary>
        private const string BTNFLTRESETKEY = "btnFltReset";

        /// <summary>
        /// 列表控件标识
        /// </summary>
        private const string MOBILELISTCTRLKEY = "FMobileListConsign";

        /// <summary>
        /// 批量处理控件标识
        /// </summary>
        private const string TABMENUCTRLKEY = "FTABMENUFIELD";

        /// <summary>
        /// 键盘搜索标识
        /// </summary>
        private const string KEYBOARDSEARCHKEY = "KeyboardSearch";

        /// <summary>
        /// 我的委托相关的sql
        /// </summary>
        private readonly IList<string> _consignWhereSqls = new List<string>();

        /// <summary>
        /// 我的委托相关的参数
        /// </summary>
        private readonly IList<SqlParam> _consignWhereParams = new List<SqlParam>();

        /// <summary>
        /// 是否批量处理
        /// </summary>
        private bool _isMulSelected;

        /// <summary>
        /// 列表总行数
        /// </summary>
        private int _totalRowCount;

        /// <summary>
        /// 列表格式化条件
        /// </summary>
        private List<MobileFormatCondition> _formatCondition = new List<MobileFormatCondition>();

        /// <summary>
        /// 用户头像
        /// </summary>
        private JSONObject _userPhotos = new JSONObject();

        /// <summary>
        /// 委托列表排序
        /// </summary>
        private string _consignListSort = string.Empty;

        /// <summary>
        /// 委托列表状态
        /// </summary>
        private string _consignListStatus = string.Empty;

        /// <summary>
        /// 我的待办过滤条件
        /// </summary>
        private readonly IList<MobileSeachSqlParamModel> _wfFilterModels = new List<MobileSeachSqlParamModel>();

        /// <summary>
        /// 我的待办过滤条件
        /// </summary>
        private readonly IList<MobileSeachSqlParamModel> _billFilterModels = new List<MobileSeachSqlParamModel>();

        /// <summary>
        /// 我的待办排序
        /// </summary>
        private readonly IList<MobileSeachSqlParamModel> _wfOrderByModels = new List<MobileSeachSqlParamModel>();

        /// <summary>
        /// 字段过滤条件
        /// </summary>
        private readonly Dictionary<string, MobileFieldFilterModel> _fieldFilterDict = new Dictionary<string, MobileFieldFilterModel>();

        /// <summary>
        /// 排序筛选字典
        /// </summary>
        private readonly Dictionary<string, JSONObject> _sortFilterDict = new Dictionary<string, JSONObject>();

        /// <summary>
        /// 状态筛选字典
        /// </summary>
        private readonly Dictionary<string, JSONObject> _statusFilterDict = new Dictionary<string, JSONObject>();

        /// <summary>
        /// 单据类型筛选字典
        /// </summary>
        private readonly Dictionary<string, JSONObject> _billTypeDict = new Dictionary<string, JSONObject>();

        /// <summary>
        /// 标题的最大行数
        /// </summary>
        private System.Tuple<bool /*是否限制行数*/, int /*最大行数*/> _messageShowParameter;

        /// <summary>
        /// 条件域数据
        /// </summary>
        private JSONObject _consignFilterData;

        /// <summary>
        /// 单据元数据
        /// </summary>
        private FormMetadata _billFormMetadata;

        /// <summary>
        /// 我的待办列表大类
        /// </summary>
        private MobileWorkFlowListType WfListType { get; set; }

        private MobileWFProvider _wfProvider;

        /// <summary>
        /// Built once from this.Context on first read and reused for list loads, the sort setting
        /// and message parameters; OpenApprovalDetail builds its own provider bound to the view
        /// instead.
        /// </summary>
        private MobileWFProvider WfProvider
        {
            get
            {
                return _wfProvider ?? (_wfProvider = new MobileWFProvider(this.Context));
            }
        }

        private MobileXTProvider _mobileXtProviderHelpr;
        private MobileXTProvider MobileXtProviderHelpr
        {
            get
            {
                // The context comes from the view, so if View is null on the first read the
                // provider is built with a null context, and that instance is kept for later
                // reads.
                Context ctx = this.View?.Context;
                return _mobileXtProviderHelpr ?? (_mobileXtProviderHelpr = new MobileXTProvider(ctx));
            }
        }

        /// <summary>
        /// 处理关键字查询非索引项条件
        /// </summary>
        private int _keywordIndex;
        public override void AfterCreateNewData(EventArgs e)
        {
            LoadHtmlTemplate();
            BindMobileList();
            BindSortFilterList();
            BindStatusFilterList();
            Control control = View.GetControl(TABMENUCTRLKEY);
            control.Visible = false;
        }

        /// <summary>
        /// After the framework binds data, all four drop-down areas are closed, because the default
        /// empty key matches none of them. The field filter label gets its caption, field filters
        /// are rebuilt and cleared, and batch mode is switched off.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            SetFilterAreaHide();
            SetCustomFieldFilterInfo();
            BindCustomFilterData();
            CreateTabMenu(false);
        }

        /// <summary>
        /// Each filter label first closes the other three drop-down areas by passing its own area
        /// as the one to keep, then toggles its own area. After any click at most one of the four
        /// areas is open.
        /// </summary>
        public override void LabelClick(LabelClickEventArgs e)
        {
            base.LabelClick(e);
            switch (e.Key)
            {
                case FTYPEFILTERKEY:
                    SetFilterAreaHide(FLAYOUTTODOTYPESKEY);
                    ShowBillTypeArea();
                    break;

                case FSTATUSFILTERKEY:
                    SetFilterAreaHide(FLAYOUTTODOSTATUSFILTERKEY);
                    ShowStatusArea();
                    break;

                case FSORTFILTERKEY:
                    SetFilterAreaHide(FLAYOUTTODOSORTFILTERKEY);
                    ShowSortArea();
                    break;

                case FTODOFILTERKEY:
                    SetFilterAreaHide(FLAYOUTFILEDFILTERKEY);
                    this.ShowCustomFieldFilterArea();
                    break;
            }
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            if (e.Field.Key.EqualsIgnoreCase("FSearchField"))
            {
                // A null value becomes an empty keyword. Splitting into several keywords happens
                // later in GetSearchFilter, and the rebind below rebuilds every condition from
                // this text.
                this._listFilterData.Keyword = e.NewValue != null ? Convert.ToString(e.NewValue) : string.Empty;
                this.BindMobileList();
                this.View.InvokeMobileClientJsMethod("mob_wfMyConsignListEdit.refreshPage", string.Empty);
            }
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            switch (e.Key)
            {
                case BTNFLTOKKEY:
                    this.ShowCustomFieldFilterArea(false);
                    // Called without JSON, DoFiledFilter only clears the stored field filters and
                    // rebinds. Filter values chosen on the client arrive with the same key through
                    // AfterMobileClientRequest.
                    this.DoFiledFilter();
                    break;
                case BTNFLTCANCELKEY:
                    this.ShowCustomFieldFilterArea(false);
                    break;
            }
            // These checks are separate from the switch above, so every key is tested against each
            // of them in turn.
            if (e.Key.EqualsIgnoreCase("FSelectOrCancel"))
            {
                SelectAllOrClear();
            }
            if (e.Key.EqualsIgnoreCase("FBatch"))
            {
                // FBatch enters batch mode when it is off; when it is already on, the same button
                // acts as select-all or clear.
                if (!_isMulSelected)
                {
                    CreateTabMenu(true);
                }
                else
                {
                    SelectAllOrClear();
                }
            }
            if (e.Key.EqualsIgnoreCase("FCancel"))
            {
                CreateTabMenu(false);
            }
            if (e.Key.EqualsIgnoreCase("FApproval"))
            {
                DoBatchApproval();
            }
        }

        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            if (e.Key.EqualsIgnoreCase(MOBILELISTCTRLKEY))
            {
                // In batch mode a tap only refreshes the menu. endIndex is the number of rows
                // loaded so far: (page index + 1) × rows per page, capped by the total. With page
                // index 1, 20 rows per page and 35 rows in all, endIndex is min(40, 35) = 35, and
                // the select-all icon shows as checked only when all 35 are selected.
                if (_isMulSelected)
                {
                    int[] rows = ((EntryGrid)this.View.GetControl<MobileListViewControl>(MOBILELISTCTRLKEY)).GetSelectedRows();
                    IEntryState entryState = this.View.GetEntryState(MOBILELISTCTRLKEY);
                    int endIndex = (entryState.CurrentPageIndex + 1) * entryState.PageRows;
                    endIndex = Math.Min(endIndex, _totalRowCount);
                    bool isSelectAll = rows != null && rows.Length == endIndex;
                    bool isClicked = rows != null && rows.Length > 0;
                    CreateTabMenu(isClicked, isSelectAll);
                    return;
                }
                else
                {
                    // The event row is offset by one from the model row index, matching the Row =
                    // nRow + 1 values used in the format conditions.
                    var index = e.Row - 1;
                    OpenApprovalDetail(index);
                }
            }

            // Reached only outside batch mode or for other controls; the early return above skips
            // the base handler.
            base.EntityRowDoubleClick(e);
        }

        public override void AfterMobileClientRequest(MobileClientRequestEventArgs e)
        {
            base.AfterMobileClientRequest(e);
            // Keys are matched twice. First they are upper-cased against the all-caps action
            // names, each of which returns. Then the raw key is matched against the mixed-case
            // button and search constants, which must match as sent.
            string key = e.Key.ToUpper();
            switch (key)
            {
                case "CANCLETODOSEARCH":
                    SetControlVisible(FLAYOUTTODOFILTERKEY, true, true); // 显示搜索条件区域
                    return;
                case "CHANGETODOBILLTYPE":
                    ShowBillTypeArea(); //显示单据类型区域
                    string billType = e.Value != null ? e.Value.ToString() : string.Empty; ; // 当前选择的单据类型
                    // Only a real change of bill type clears the stored field filters, because
                    // BindCustomFilterData resets them only when passed true; choosing the same
                    // type again keeps them.
                    bool changed = _listFilterData.BillType != billType; // 是否更改过当前单据类型
                    _listFilterData.BillType = billType;
                    // Sets the label before the reload; BindMobileList calls it again through
                    // BindBillTypeList once the counts are known.
                    SetBillTypeFilterInfo();
                    BindCustomFilterData(changed);
                    BindMobileList();
                    this.View.InvokeMobileClientJsMethod("mob_wfMyConsignListEdit.showNoData", string.Empty);
                    return;
                case "CHANGETODOSORT":  // 排序方式下拉框选择时
                    _consignListSort = e.Value != null ? e.Value.ToString() : string.Empty;
                    ShowSortArea();  // 显示排序区域
                    // An unknown sort value is replaced by dateDesc here before the list loads, so
                    // GetConsignSortFilter always finds a known key in its switch.
                    SetFilterInfo(FSORTFILTERKEY, _sortFilterDict, "dateDesc", ref _consignListSort);
                    this.BindMobileList(true);
                    this.View.InvokeMobileClientJsMethod("mob_wfMyConsignListEdit.showNoData", string.Empty);
                    return;
                case "CHANGETODOSTATUS":  // 状态下拉框选择时
                    _consignListStatus = e.Value != null ? e.Value.ToString() : string.Empty;
                    this.ShowStatusArea();  // 显示状态区域
                    // -1 is the header entry of the status list; GetConsignList sends it as an
                    // empty status.
                    SetFilterInfo(FSTATUSFILTERKEY, _statusFilterDict, "-1", ref _consignListStatus);
                    BindMobileList();
                    this.View.InvokeMobileClientJsMethod("mob_wfMyConsignListEdit.showNoData", string.Empty);
                    return;
            }
            switch (e.Key)
            {
                case BTNFLTOKKEY:
                    this.ShowCustomFieldFilterArea(false);
                    // The client's filter values arrive in e.Value. A value that is not a
                    // JSONObject becomes null, and DoFiledFilter then only clears and rebinds.
                    this.DoFiledFilter(e.Value as JSONObject);
                    break;
                case BTNFLTRESETKEY:
                    // Reset clears every field filter and rebinds, then forces the field filter
                    // area to stay open so the user can enter new values.
                    this.DoFiledFilter();
                    this.ShowCustomFieldFilterArea(true);
                    break;
                case KEYBOARDSEARCHKEY:
                    // Reopens the filter bar and rebuilds the sort and status lists without
                    // changing their current choices. It also clears the field filters, while the
                    // keyword and bill type stay as they are.
                    InitFilterArea();
                    break;
            }
        }

        public override void OnEntityPageChange(PageChangeEventArgs e)
        {
            base.OnEntityPageChange(e);

            if (e.Key.EqualsIgnoreCase(MOBILELISTCTRLKEY))
            {
                // Paging does not delete existing rows, so the next page is appended.
                // LoadConsignList passes the current page state from GetEntryState to the
                // provider.
                LoadConsignList(false);
            }
        }
        #region 私有方法

        /// <summary>
        /// 加载页面效果模板
        /// </summary>
        private void LoadHtmlTemplate()
        {
            // Sets the page classes and loads the client template; the JS methods called later all
            // use the mob_wfMyConsignListEdit prefix.
            View.SetActivePageClassName("kd-mob-wf-list-base");
            View.SetControlCustomProperty("FTABFLOWLAYOUT", "className", "kd-mob-xwf-tab-wrap");
            View.AddHtmlFragments("../mobile/template/wf/mob_wfMyConsignListEdit.html");

            //自定义属性
            View.SetActivePageClassName("kd-mob-advfilter");
            this.View.SetControlCustomProperty(TABMENUCTRLKEY, "className", "kd-mob-xwf-bottom-menu-wrap");
        }

        /// <summary>
        /// 绑定移动列表
        /// </summary>
        private void BindMobileList(bool isSetHistory = true)
        {
            // Each full rebind starts from an empty entry and a zero total so rows and count match
            // the current filters. BindBillTypeList runs after the load because it reads
            // _totalRowCount for the selected type's count.
            Model.DeleteEntryData(MOBILELISTCTRLKEY);
            _totalRowCount = 0;
            //加载数据
            LoadConsignList(isSetHistory);
            //设置主面板显示状态
            SecurityUpdateView(MOBILELISTCTRLKEY);
            //绑定单据类型筛选数据
            BindBillTypeList();
            //添加底部菜单
            CreateTabMenu(false);
        }

        /// <summary>
        /// 加载我的委托列表
        /// </summary>
        private DynamicObjectCollection LoadConsignList(bool isSetHistory)
        {
            Stopwatch stopwatch = new Stopwatch();
            var searchFilter = string.Empty;
            string sortFilter = string.Empty;
            IList<string> keyValues = null;
            // Field filters need the bill's own table. When a bill type is chosen and
            // DoFiledFilter produced conditions, the matching bill keys are fetched first and
            // passed on to limit the workflow query. Otherwise keyValues stays null and
            // GetConsignList builds the search and sort text itself.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this._listFilterData.BillType) &&
                this._billFilterModels.Count > 0)
            {
                // These two calls also refill _wfFilterModels and _wfOrderByModels, so they must
                // run before the id lookup that reads those lists.
                searchFilter = this.GetSearchFilter();
                sortFilter = this.GetConsignSortFilter();
                keyValues = MobileServiceHelper.GetConsignBillIdListByFilter(
                    this.Context,
                    this._listFilterData.BillType,
                    this._billFilterModels,
                    this._wfFilterModels,
                    this._wfOrderByModels,
                    null,
                    null);
            }
            // The format list is emptied on every load. After a page change it holds only the rows
            // added by this call, each tagged with its absolute row number.
            lock (_formatCondition)
            {
                if (_formatCondition == null)
                {
                    _formatCondition = new List<MobileFormatCondition>();
                }
                _formatCondition.Clear();
            }

            #region 加载数据

            DynamicObjectCollection consignList =
                GetConsignList(searchFilter, sortFilter, keyValues, isSetHistory);
            if (consignList != null && consignList.Count > 0)
            {
                //根据创建人，获取创建人的头像信息
                List<int> createdIdList = consignList.Select(x => Convert.ToInt32(x["FOriginatorId"])).ToList();
                // Photos are looked up once for all originators of this load; a row whose
                // originator has no entry falls back to wf_logox.png below.
                _userPhotos = this.MobileXtProviderHelpr.GetPersonImgByUserIds(createdIdList);
                // Item1 decides whether FTitle goes before the content. Item2 is a line limit
                // applied to FTitleConsign only when it is above -1.
                _messageShowParameter = this.WfProvider.GetMessageShowParameter();
                stopwatch.Reset();
                foreach (DynamicObject consign in consignList)
                {
                    // The row count read before CreateNewEntryRow is the index of the new row, so
                    // after earlier pages nRow continues past the rows already there.
                    int nRow = this.Model.GetEntryRowCount(MOBILELISTCTRLKEY);
                    this.Model.CreateNewEntryRow(MOBILELISTCTRLKEY);
                    //通知消息发送方，有的情况下没有发送人，不需要拼接头像和姓名
                    var initiatorId = consign["FOriginatorId"] != null ? consign["FOriginatorId"].ToString() : string.Empty;
                    var msgKeyConsign = consign["FASSIGNID"] != null ? consign["FASSIGNID"].ToString() : string.Empty;
                    var objName = consign["FObjectTypeId_FName"] != null ? consign["FObjectTypeId_FName"].ToString() : string.Empty;
                    // The number is cut at its last underscore: ABC_01 shows as ABC, and a number
                    // without an underscore is shown whole.
                    var number = consign["FNumber"] != null ? consign["FNumber"].ToString().Substring(0, consign["FNumber"].ToString().LastIndexOf('_') < 0 ? consign["FNumber"].ToString().Length : consign["FNumber"].ToString().LastIndexOf('_')) : string.Empty;
                    var dateConsign = consign["FCreateTime"] != null ? Convert.ToDateTime(consign["FCreateTime"]).ToString("yyyy-MM-dd") : string.Empty;
                    string title = string.Empty;
                    if (_messageShowParameter != null && _messageShowParameter.Item1)
                    {
                        title += consign["FTitle"] != null ? consign["FTitle"].ToString() : string.Empty;
                        // The line break is added only after a non-empty title, so an empty title
                        // leaves no blank first line.
                        title += !StringUtils.IsEmpty(title) ? "\r\n" : string.Empty;
                    }
                    title += consign["FContent"] != null ? consign["FContent"].ToString() : string.Empty;

                    this.Model.SetValue("FMsgKeyConsign", msgKeyConsign, nRow);
                    this.Model.SetValue("FNameConsign", objName, nRow);
                    this.Model.SetValue("FNumberConsign", number, nRow);
                    this.Model.SetValue("FDateConsign", dateConsign, nRow);
                    // The raw status code is stored in FStatus, where OpenApprovalDetail reads it;
                    // FOpinionConsign shows the text that GetStatus maps it to.
                    var status = Convert.ToString(consign["FStatus"]);
                    var statusText = GetStatus(status);
                    this.Model.SetValue("FOpinionConsign", statusText, nRow);
                    this.Model.SetValue("FStatus", status, nRow);
                    var objectTypeId = consign["FObjectTypeId_FID"] != null ? Convert.ToString(consign["FObjectTypeId_FID"]) : string.Empty;
                    var keyValue = consign["FKEYVALUE"] != null ? Convert.ToString(consign["FKEYVALUE"]) : string.Empty;
                    this.Model.SetValue("FObjectTypeId", objectTypeId, nRow);
                    this.Model.SetValue("FKEYVALUE", keyValue, nRow);
                    var pictureRelativeUrl = "wf_logox.png";
                    if (_userPhotos != null && _userPhotos.Get(initiatorId) != null)
                    {
                        pictureRelativeUrl = _userPhotos.Get(initiatorId).ToString();
                    }
                    // Each row adds four format conditions: the avatar image, a hidden FKeyTodo,
                    // the composed title and the colour of the status text. Row is the model index
                    // plus one.
                    Dictionary<string, MobileFormatCondition> dictionary = new Dictionary<string, MobileFormatCondition>();
                    dictionary["FHeadImgConsign"] = new MobileFormatCondition()
                    {
                        Key = "FHeadImgConsign",
                        Value = pictureRelativeUrl,
                        Row = nRow + 1
                    };
                    dictionary["FKeyTodo"] = new MobileFormatCondition()
                    {
                        Key = "FKeyTodo",
                        Visible = false,
                        Row = nRow + 1
                    };
                    dictionary["FTitleConsign"] = new MobileFormatCondition()
                    {
                        Key = "FTitleConsign",
                        Value = title,
                        Row = nRow + 1
                    };
                    var foreColor = "85,160,245";
                    dictionary["FOpinionConsign"] = new MobileFormatCondition()
                    {
                        Key = "FOpinionConsign",
                        ForeColor = foreColor,
                        Row = nRow + 1
                    };
                    _formatCondition.AddRange(dictionary.Values);
                }

                // setFormat is called once with the whole list, after all rows for this load
                // exist.
                View.GetControl<MobileListViewControl>(MOBILELISTCTRLKEY).setFormat(_formatCondition);

                // A limit of -1 or less leaves the title's line count as the control has it.
                if (_messageShowParameter != null && _messageShowParameter.Item2 > -1)
                {
                    View.SetControlCustomProperty("FTitleConsign", "maxDisplayRow", _messageShowParameter.Item2);
                }
            }

            #endregion 加载数据

            return consignList;
        }

        /// <summary>
        /// 加载我的委托列表
        /// </summary>
        private DynamicObjectCollection GetConsignList(
            string searchFilter,
            string sortFilter,
            IList<string> keyValues,
            bool isSetHistory)
        {
            IEntryState entryState = null;
            // The -1 header choice is sent as an empty status; any other value, including the
            // initial empty string, is passed unchanged.
            var consignListStatus = _consignListStatus == "-1" ? "" : _consignListStatus;
            // Empty filter text means LoadConsignList skipped the bill-key path, so the filters
            // are built here. Doing so also refills the filter models and keyword parameters used
            // by BindBillTypeList.
            searchFilter = ObjectUtils.IsNullOrEmptyOrWhiteSpace(searchFilter) ? this.GetSearchFilter() : searchFilter;
            sortFilter = ObjectUtils.IsNullOrEmptyOrWhiteSpace(sortFilter) ? this.GetConsignSortFilter() : sortFilter;
            entryState = this.View.GetEntryState(MOBILELISTCTRLKEY);
            // The page state, key list and both filter texts are written to the view's
            // ConcurrentSession under _KD_List keys, so the query behind this list stays in the
            // session after the call.
            this.View.ConcurrentSession["_KD_ListPageState"] = entryState;
            this.View.ConcurrentSession["_KD_ListKeyValues"] = keyValues;
            this.View.ConcurrentSession["_KD_ListSearchFilter"] = searchFilter;
            this.View.ConcurrentSession["_KD_ListSortFilter"] = sortFilter;
            // The provider fills _totalRowCount through the ref argument. When there is no entry
            // state, the count falls back to the number of rows returned.
            var consignList = this.WfProvider.GetConsignList(searchFilter, consignListStatus, sortFilter, keyValues, entryState, ref _totalRowCount, 0, false);
            if (consignList != null && entryState == null)
            {
                _totalRowCount = consignList.Count;
            }
            return consignList;
        }

        /// <summary>
        /// Toggles between selecting every loaded row and clearing the selection, using the same
        /// loaded-row count as EntityRowDoubleClick. With page index 0, 20 rows per page and 12
        /// rows in all, endIndex is 12; if 5 are selected, rows 0 to 11 are selected and the
        /// checked icon is shown. A null selection clears instead.
        /// </summary>
        private void SelectAllOrClear()
        {
            int[] rows = ((EntryGrid)this.View.GetControl<MobileListViewControl>(MOBILELISTCTRLKEY)).GetSelectedRows();
            IEntryState entryState = this.View.GetEntryState(MOBILELISTCTRLKEY);
            int endIndex = (entryState.CurrentPageIndex + 1) * entryState.PageRows;
            endIndex = Math.Min(endIndex, _totalRowCount);
            bool isNeedSelectAll = rows != null ? rows.Length < endIndex : false;
            if (isNeedSelectAll)
            {
                List<int> selectRows = new List<int>();
                for (int i = 0; i < endIndex; i++)
                {
                    selectRows.Add(i);
                }
                this.View.GetControl<MobileListViewControl>(MOBILELISTCTRLKEY).SetSelectRows(selectRows.ToArray());
                CreateTabMenu(true, true);
            }
            else
            {
                List<int> selectRows = new List<int>();
                this.View.GetControl<MobileListViewControl>(MOBILELISTCTRLKEY).SetSelectRows(selectRows.ToArray());
                CreateTabMenu(false);
            }
        }

        /// <summary>
        /// Collects the assignment ids of the selected rows from FMsgKeyConsign. The service keeps
        /// only those that allow batch handling, then builds the batch set for the current user. An
        /// empty result at either step shows an error, and the second case also refreshes the view.
        /// </summary>
        private void DoBatchApproval()
        {
            int[] rows = ((EntryGrid)this.View.GetControl<MobileListViewControl>(MOBILELISTCTRLKEY)).GetSelectedRows();
            if (rows != null && rows.Length > 0)
            {
                //检查单据状态
                var assignIdList = new List<string>();
                foreach (var index in rows)
                {
                    assignIdList.Add(this.Model.GetValue("FMsgKeyConsign", index).ToString());
                }
                // The list returned here replaces the collected one, so rows that cannot be batch
                // handled are dropped rather than reported one by one.
                assignIdList = AssignmentServiceHelper.GetBatchDealAssigns(this.Context, assignIdList);
                if (assignIdList == null || assignIdList.Count <= 0)
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("所选待办任务均不允许批量处理，请逐条任务进行详细处理。", "002406000004395", SubSystemType.TeamWork));
                    return;
                }
                var batchAssignIds = AssignmentServiceHelper.GetBatchAssignIds(this.Context, this.Context.UserId, assignIdList);
                if (batchAssignIds == null || batchAssignIds.BatchAssignList.Count == 0)
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("所选待办任务状态已经更新，不允许处理",
                        "002406030017305", SubSystemType.TeamWork),
                        ResManager.LoadKDString("待办任务批量处理失败", "002406030017308", SubSystemType.TeamWork));
                    this.View.Refresh();
                    return;
                }
                // The batch form gets the assignment set as a complex parameter and the current
                // filters through SetFilterParameter; ListFormId names the list form to return to.
                var param = new MobileShowParameter();
                param.FormId = "MOB_XWFBatchEdit";
                // 设置返回至待办列表时的参数
                param.CustomParams.Add("ListFormId", "MOB_WFTodoList");
                param.SyncCallBackAction = false;
                param.CustomComplexParams.Add("wfMobBatchAssignList", batchAssignIds);

                MobileHelper.SetFilterParameter(_listFilterData, param);

                // When the batch form closes, batch mode ends, the list is rebuilt and the filter
                // area is reset, which also clears the field filters.
                this.View.ShowForm(param, (FormResult res) =>
                {
                    CreateTabMenu(false);
                    this.BindMobileList(false);
                    this.InitFilterArea();
                });
            }
            else
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请先选择需要处理的任务。",
                        "002406000002486", SubSystemType.TeamWork));
                return;
            }
        }

        /// <summary>
        /// 初始化过滤面板
        /// </summary>
        /// <param name="isResetFilter">是否重置单据类型等过滤项</param>
        private void InitFilterArea(bool isResetFilter = true)
        {
            // The empty key passed to SetFilterAreaHide closes all four drop-down areas, because
            // no area key equals the empty string.
            SetControlVisible(FLAYOUTTODOFILTERKEY, true);
            this.SetFilterAreaHide("");
            BindSortFilterList();
            BindStatusFilterList();
            BindCustomFilterData(isResetFilter);
            //重置过滤区域
            this.View.InvokeMobileClientJsMethod("mob_wfMyConsignListEdit.initTodoFilter", null);
            // The resetStyle action carries only the list control key.
            JSONObject resetStyleObj = new JSONObject();
            resetStyleObj.Put("key", MOBILELISTCTRLKEY);
            this.View.AddAction("resetStyle", resetStyleObj);
        }

        /// <summary>
        /// The dictionary is rebuilt before SetFilterInfo runs. SetFilterInfo indexes it by
        /// dateDesc whenever the current sort is unknown, so that key must be present.
        /// </summary>
        private void BindSortFilterList()
        {
            this._sortFilterDict.Clear();
            this.SetFilterItem("dateDesc", ResManager.LoadKDString("日期降序", "002406030033299", SubSystemType.TeamWork), this._sortFilterDict);
            this.SetFilterItem("dateAsc", ResManager.LoadKDString("日期升序", "002406030033300", SubSystemType.TeamWork), this._sortFilterDict);
            this.SetFilterItem("numberDesc", ResManager.LoadKDString("编号降序", "002406030033302", SubSystemType.TeamWork), this._sortFilterDict);
            this.SetFilterItem("numberAsc", ResManager.LoadKDString("编号升序", "002406030033301", SubSystemType.TeamWork), this._sortFilterDict);
            JSONObject jsonData = new JSONObject();
            jsonData["kdid"] = FLAYOUTTODOSORTSKEY;
            jsonData["list"] = this._sortFilterDict.Values;
            jsonData["sort"] = this._consignListSort;
            this.SetFilterInfo(FSORTFILTERKEY, this._sortFilterDict, "dateDesc", ref this._consignListSort);
            this.View.InvokeMobileClientJsMethod("mob_wfMyConsignListEdit.bindSortFilter", jsonData);
        }

        /// <summary>
        /// 绑定状态筛选下拉框数据
        /// </summary>
        private void BindStatusFilterList()
        {
            // -1 is the header entry and the default, so an empty or unknown _consignListStatus
            // becomes -1 here. Unlike the sort captions, these three captions are fixed strings.
            this._statusFilterDict.Clear();
            this.SetFilterItem("-1", "任务状态", this._statusFilterDict);
            this.SetFilterItem("0", "未处理", this._statusFilterDict);
            this.SetFilterItem("1", "已处理", this._statusFilterDict);
            JSONObject jsonData = new JSONObject();
            jsonData["kdid"] = FLAYOUTTODOSTATUSFILTERKEY;
            jsonData["list"] = this._statusFilterDict.Values;
            jsonData["status"] = this._consignListStatus;
            this.SetFilterInfo(FSTATUSFILTERKEY, this._statusFilterDict, "-1", ref this._consignListStatus);
            this.View.InvokeMobileClientJsMethod("mob_wfMyConsignListEdit.bindStatusFilter", jsonData);
        }

        /// <summary>
        /// 绑定单据类型筛选数据
        /// </summary>
        private void BindBillTypeList()
        {
            // Bill types and their counts for the current user come from the service, narrowed by
            // the keyword SQL and parameters that the last GetSearchFilter call collected.
            JSONArray objectTypes = MobileServiceHelper.GetObjectTypeByUser(this.Context, this.Context.UserId, "MOB_MyConsignList", this._consignWhereSqls, this._consignWhereParams);
            var jsonData = new JSONObject();
            string allName = ResManager.LoadKDString("全部", "002406030017356", Kingdee.BOS.Resource.SubSystemType.TeamWork);
            jsonData["docTypeID"] = string.Empty;
            jsonData["docTypeName"] = allName;
            jsonData["docCount"] = string.Empty;
            // The All entry uses the empty key, matching an empty BillType, and is rewritten on
            // every call.
            this._billTypeDict[""] = jsonData;
            // A copy of the keys taken before the update; each type returned below is removed from
            // it, so what remains are types the service did not return this time.
            var dict = this._billTypeDict.ToDictionary((item) => { return item.Key; }, (item) => { return item.Value; });
            if (objectTypes != null && objectTypes.Count > 0)
            {
                foreach (JSONObject objType in objectTypes)
                {
                    if (objType != null && objType.ContainsKey("DocTypeID") && objType["DocTypeID"] != null)
                    {
                        var docTypeID = objType["DocTypeID"].ToString();
                        var docTypeName = objType["DocTypeName"].ToString();
                        // The selected type shows _totalRowCount from the list just loaded; every
                        // other type shows the service's DocCount.
                        var docCount = this._listFilterData != null && this._listFilterData.BillType != null && this._listFilterData.BillType.EqualsIgnoreCase(docTypeID) ? this._totalRowCount : objType["DocCount"];
                        // Existing entries are updated in place and new ones added, so the
                        // dictionary keeps types from earlier calls.
                        if (!this._billTypeDict.TryGetValue(docTypeID, out var templateItem))
                        {
                            templateItem = new JSONObject();
                            this._billTypeDict[docTypeID] = templateItem;
                        }
                        templateItem["docTypeID"] = docTypeID;
                        templateItem["docTypeName"] = docTypeName;
                        templateItem["docCount"] = docCount;
                        if (dict.ContainsKey(docTypeID))
                        {
                            dict.Remove(docTypeID);
                        }
                    }
                }
            }
            // Every key left in the copy gets a count of 0, including the All entry's empty key
            // unless a returned type has that id. Types that dropped out therefore stay listed
            // with zero.
            if (dict.Count > 0)
            {
                foreach (var key in dict.Keys)
                {
                    var templateItem = dict[key];
                    templateItem["docCount"] = 0;
                }
            }

            JSONObject msgData = new JSONObject();
            msgData["kdid"] = FLAYOUTBILLTYPESKEY;
            msgData["list"] = this._billTypeDict.Values.ToList();
            // The client receives every entry plus the current bill type so it can mark the
            // selected item.
            msgData["billType"] = this._listFilterData != null ? this._listFilterData.BillType : string.Empty;
            this.View.InvokeMobileClientJsMethod("mob_wfMyConsignListEdit.bindBillTypes", msgData);
            SetBillTypeFilterInfo();
        }

        /// <summary>
        /// 显示排序区域
        /// </summary>
        private void ShowSortArea()
        {
            // Toggles the sort area and sends the client the resulting visibility with the current
            // sort key; the status and bill type versions below work the same way.
            var isShow = ShowOrHideControl(FLAYOUTTODOSORTFILTERKEY);
            JSONObject msgData = new JSONObject();
            msgData["isShow"] = isShow;
            msgData["sort"] = this._consignListSort;
            this.View.InvokeMobileClientJsMethod("mob_wfMyConsignListEdit.showSortSelect", msgData);
        }

        /// <summary>
        /// 显示状态区域
        /// </summary>
        private void ShowStatusArea()
        {
            var isShow = ShowOrHideControl(FLAYOUTTODOSTATUSFILTERKEY);
            JSONObject msgData = new JSONObject();
            msgData["isShow"] = isShow;
            msgData["status"] = this._consignListStatus;
            this.View.InvokeMobileClientJsMethod("mob_wfMyConsignListEdit.showStatusSelect", msgData);
        }

        /// <summary>
        /// 显示单据类型区域
        /// </summary>
        private void ShowBillTypeArea()
        {
            var isShow = ShowOrHideControl(FLAYOUTTODOTYPESKEY);
            JSONObject msgData = new JSONObject();
            msgData["isShow"] = isShow;
            msgData["billType"] = this._listFilterData.BillType;
            this.View.InvokeMobileClientJsMethod("mob_wfMyConsignListEdit.showTypeSelect", msgData);
        }

        private bool ShowOrHideControl(string kdid, bool? isShow = null)
        {
            // With no isShow given, the control's visibility is flipped; a missing control returns
            // false and nothing changes. The return value is the visibility set, which callers
            // forward to the client.
            Control control = this.View.GetControl(kdid);
            if (control == null)
            {
                return false;
            }
            isShow = isShow ?? !control.Visible;
            this.SetControlVisible(kdid, isShow.Value);
            return isShow.Value;
        }

        /// <summary>
        /// 获取搜索条件
        /// </summary>
        private string GetSearchFilter()
        {
            // The counter and lists are reset on every call, so parameter names start again at
            // @KEYWORD0 and conditions from an earlier call do not pile up. Each condition is
            // appended to the returned text and also stored as a model in _wfFilterModels for the
            // bill-key lookup.
            this._keywordIndex = 0;
            this._wfFilterModels.Clear();
            this._consignWhereSqls.Clear();
            this._consignWhereParams.Clear();
            StringBuilder whereStr = new StringBuilder();
            var searchField = "FContent";
            string btypeField = "FOBJECTTYPEID";
            string stypeField = "FOBJECTTYPEID";

            #region 和单据表相关的只能组装一个对象的条件

            if (!string.IsNullOrWhiteSpace(_listFilterData.Keyword))
            {
                // Keywords are split on spaces and slashes, with empty pieces dropped. Each piece
                // adds its own AND clause, so the keyword abc/def needs both abc and def to match.
                var keywords = _listFilterData.Keyword.Split(new[] { ' ', '/' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var keyword in keywords)
                {
                    KeywordSearchSettings(whereStr, keyword, searchField);
                }
            }

            if (!StringUtils.IsEmpty(this._listFilterData.BillStatus))
            {
                // Single quotes are doubled before the value is placed inside quotes in the SQL
                // text.
                var tmpSql = " and FSTATUS = '" + this._listFilterData.BillStatus.Replace("'", "''") + "'";
                whereStr.Append(tmpSql);
                var mobileSeachSqlParamModel = new MobileSeachSqlParamModel
                {
                    SqlText = tmpSql
                };
                this._wfFilterModels.Add(mobileSeachSqlParamModel);
            }

            if (this._listFilterData.BillTypeList != null && _listFilterData.BillTypeList.Count > 0)
            {
                // A null entry stays null in the Select, and string.Join writes it as an empty
                // string between the quotes.
                var tmpSql = " and (" + stypeField + " in ('" + string.Join("','", _listFilterData.BillTypeList.Select(x => x == null ? x : x.Replace("'", "''"))) + "'))";
                whereStr.Append(tmpSql);
                var mobileSeachSqlParamModel = new MobileSeachSqlParamModel
                {
                    SqlText = tmpSql
                };
                this._wfFilterModels.Add(mobileSeachSqlParamModel);
            }

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this._listFilterData.BillType))
            {
                // The chosen bill type adds a plain equality on the object type column.
                var tmpSql = " and (" + btypeField + " = '" + this._listFilterData.BillType.Replace("'", "''") + "')";
                whereStr.Append(tmpSql);
                var mobileSeachSqlParamModel = new MobileSeachSqlParamModel
                {
                    SqlText = tmpSql
                };
                this._wfFilterModels.Add(mobileSeachSqlParamModel);
            }

            return whereStr.ToString();

            #endregion 和单据表相关的只能组装一个对象的条件
        }

        /// <summary>
        /// 关键字搜索条件，只有单个wfsearchfield支持索引，多了都走表
        /// </summary>
        /// <param name="keyword">关键字</param>
        /// <param name="searchField">搜索字段</param>
        private void KeywordSearchSettings(StringBuilder whereStr, string keyword, string searchField)
        {
            // The inline text condition is appended whenever a builder is given. The parameterised
            // version below is built only for a non-blank keyword when WfListType is
            // MyWaitAssignList.
            if (whereStr != null)
            {
                whereStr.AppendFormat(
                    " and (FNUMBER like '%{0}%' OR {1} like '%{0}%') ",
                    keyword.Replace("'", "''"),
                    searchField);
            }
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(keyword) || WfListType != MobileWorkFlowListType.MyWaitAssignList)
            {
                return;
            }
            // Each keyword takes two parameter names from _keywordIndex: the first keyword gets
            // @KEYWORD0 for FNUMBER and @KEYWORD1 for the content column, the second gets
            // @KEYWORD2 and @KEYWORD3. Both hold the same %keyword% value.
            var word = string.Format("%{0}%", keyword);
            var field = "@KEYWORD" + _keywordIndex;
            _keywordIndex++;
            var keywordParamName = "@KEYWORD" + _keywordIndex;
            _keywordIndex++;
            var likeFilterFormat = " AND ({0} like {1} OR {2} like {3}) ";
            var wfSearchField = "FCONTENT";
            var tempWhereSql = string.Format(likeFilterFormat, "FNUMBER", field, wfSearchField, keywordParamName);
            var templete = string.Format(likeFilterFormat, "FNUMBER", field, searchField, keywordParamName);
            SqlParam item = new SqlParam(field, KDDbType.String, word);
            this._consignWhereParams.Add(item);
            SqlParam param = new SqlParam(keywordParamName, KDDbType.String, word);
            this._consignWhereParams.Add(param);
            // The FCONTENT form goes to _consignWhereSqls for the bill type counts, while the
            // model uses the caller's search field; both share the same two parameters.
            this._consignWhereSqls.Add(tempWhereSql);
            var seachSqlParamModel = new MobileSeachSqlParamModel() { SqlText = templete };
            seachSqlParamModel.SqlParams.Add(item);
            seachSqlParamModel.SqlParams.Add(param);
            this._wfFilterModels.Add(seachSqlParamModel);
        }

        /// <summary>
        /// 获取排序条件
        /// </summary>
        private string GetConsignSortFilter()
        {
            // The order-by model list holds one entry after each call.
            this._wfOrderByModels.Clear();
            string str;
            var defaultFieldName = "FCREATETIME";
            var defaultOrderBy = new MobileSeachSqlParamModel();
            //没有指定排序方式使用列表统一排序方式
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this._consignListSort))
            {
                var sort = GetConsignListSort();
                this._consignListSort = sort.IndexOf("desc", StringComparison.OrdinalIgnoreCase) >= 0 ? "dateDesc" : "dateAsc";
                var sqlFormat = " {0} " + sort;
                str = string.Format(sqlFormat, defaultFieldName);
                defaultOrderBy.SqlStrFormatArgs = new object[] { defaultFieldName };
                defaultOrderBy.SqlText = sqlFormat;
                this._wfOrderByModels.Add(defaultOrderBy);
                return str;
            }
            string createDateSql;
            // Number sorts use " FNumber " with spaces, which the template turns into text with
            // doubled spaces around the field. An unknown key falls back to creation time
            // descending.
            switch (this._consignListSort)
            {
                case "dateDesc":
                    defaultFieldName = "FCREATETIME";
                    createDateSql = " {0} DESC ";
                    break;
                case "dateAsc":
                    defaultFieldName = "FCREATETIME";
                    createDateSql = " {0} ASC ";
                    break;
                case "numberDesc":
                    defaultFieldName = " FNumber ";
                    createDateSql = " {0} DESC ";
                    break;
                case "numberAsc":
                    defaultFieldName = " FNumber ";
                    createDateSql = " {0} ASC ";
                    break;
                default:
                    defaultFieldName = "FCREATETIME";
                    createDateSql = " {0} DESC ";
                    break;
            }
            str = string.Format(createDateSql, defaultFieldName);
            // The model keeps the template and its field apart, while the returned string is the
            // already formatted text.
            defaultOrderBy.SqlStrFormatArgs = new object[] { defaultFieldName };
            defaultOrderBy.SqlText = createDateSql;
            this._wfOrderByModels.Add(defaultOrderBy);
            return str;
        }

        /// <summary>
        /// 获取代办列表排序方式
        /// </summary>
        private string GetConsignListSort()
        {
            return this.WfProvider.GetTodoListSort();
        }

        /// <summary>
        /// 设置单据类型选项对应的单据数量
        /// </summary>
        private void SetBillTypeFilterInfo()
        {
            // Nothing is shown when the current bill type is not in _billTypeDict. Otherwise the
            // label text goes both to the server control and to the client through
            // bindFilterLable.
            if (!_billTypeDict.TryGetValue(_listFilterData.BillType, out var billType))
            {
                return;
            }

            string docTypeName;
            billType.TryGetValue("docTypeName", string.Empty, out docTypeName);
            this.View.GetControl(FTYPEFILTERKEY).SetValue(docTypeName);
            JSONObject tempObj = new JSONObject();
            tempObj["kdid"] = FTYPEFILTERKEY;
            tempObj["text"] = docTypeName;
            this.View.InvokeMobileClientJsMethod("mob_wfMyConsignListEdit.bindFilterLable", tempObj);
        }

        private void SetCustomFieldFilterInfo()
        {
            // The field filter label always shows the same fixed caption, whatever filters are
            // active.
            JSONObject tempObj = new JSONObject();
            tempObj["kdid"] = FTODOFILTERKEY;
            tempObj["text"] = ResManager.LoadKDString("过滤", "002406000001927", SubSystemType.TeamWork);
            this.View.InvokeMobileClientJsMethod("mob_wfMyConsignListEdit.bindFilterLable", tempObj);
        }

        /// <summary>
        /// 设置筛选条件披露的区域
        /// </summary>
        /// <param name="filterLableKey">筛选条件披露的区域标识</param>
        /// <param name="fiterDict">所有筛选项对应的字典</param>
        /// <param name="defaultFilterItem">筛选默认项</param>
        /// <param name="currFilterItem">当前筛选</param>
        private void SetFilterInfo(string filterLableKey, Dictionary<string, JSONObject> fiterDict, string defaultFilterItem, ref string currFilterItem)
        {
            // An unknown current value is replaced through the ref parameter by the default, which
            // must already be a dictionary key or the indexer throws. A status of "" is not a key,
            // so it becomes -1 and the label shows that entry's name.
            string name;
            if (fiterDict.TryGetValue(currFilterItem, out var jo))
            {
                name = Convert.ToString(jo["name"]);

            }
            else
            {
                currFilterItem = defaultFilterItem;
                name = Convert.ToString(fiterDict[defaultFilterItem]["name"]);
            }
            this.View.GetControl(filterLableKey).SetValue(name);
            JSONObject tempObj = new JSONObject();
            tempObj["kdid"] = filterLableKey;
            tempObj["text"] = name;
            this.View.InvokeMobileClientJsMethod("mob_wfMyConsignListEdit.bindFilterLable", tempObj);
        }

        /// <summary>
        /// 设置过滤选项模型
        /// </summary>
        /// <param name="key">过滤选项标识</param>
        /// <param name="name">过滤选项名称</param>
        private void SetFilterItem(string key, string name, Dictionary<string, JSONObject> fiterDict)
        {
            // A repeated key replaces the earlier item.
            JSONObject item = new JSONObject();
            item["key"] = key;
            item["name"] = name;
            fiterDict[key] = item;
        }

        /// <summary>
        /// 设置筛选区域是否隐藏
        /// </summary>
        /// <param name="noHideKey">不需隐藏的区域相关化控件标识，添加更多控件隐藏判断时使用||</param>
        private void SetFilterAreaHide(string noHideKey = "")
        {
            // null hides nothing, an empty string hides all four areas, and a known area key
            // leaves that one area untouched. Each hidden area is updated at once and gets its
            // client Visible property set.
            if (noHideKey == null)
                return;
            if (!noHideKey.EqualsIgnoreCase(FLAYOUTTODOSTATUSFILTERKEY))
            {
                SetControlVisible(FLAYOUTTODOSTATUSFILTERKEY, false, true, true);
            }
            if (!noHideKey.EqualsIgnoreCase(FLAYOUTTODOSORTFILTERKEY))
            {
                SetControlVisible(FLAYOUTTODOSORTFILTERKEY, false, true, true);
            }
            if (!noHideKey.EqualsIgnoreCase(FLAYOUTTODOTYPESKEY))
            {
                SetControlVisible(FLAYOUTTODOTYPESKEY, false, true, true);
            }
            if (!noHideKey.EqualsIgnoreCase(FLAYOUTFILEDFILTERKEY))
            {
                SetControlVisible(FLAYOUTFILEDFILTERKEY, false, true, true);
            }
        }

        /// <summary>
        /// 创建菜单栏
        /// </summary>
        private void CreateTabMenu(bool isClickBatched, bool isSelectAll = false)
        {
            // Checkboxes are switched on only on the first entry into batch mode. The menu is
            // rebuilt every time with select-all, selected count, cancel and batch approve; the
            // select-all icon follows isSelectAll. Pull-to-refresh is turned off while selecting.
            if (isClickBatched)
            {
                if (!_isMulSelected)
                {
                    this.View.GetControl<MobileListViewControl>(MOBILELISTCTRLKEY).SetCustomPropertyValue("MobileListIsShowCheckBox", true);
                }

                this._isMulSelected = true;
                Control control = this.View.GetControl(TABMENUCTRLKEY);
                control.Visible = true;
                List<BaseTabMenu> tabMenus = new List<BaseTabMenu>();
                var menuItem = new BaseTabMenu();
                menuItem.Id = "FSelectOrCancel";
                menuItem.Key = "FSelectOrCancel";
                string icon = isSelectAll ? "../mobile/images/batch_check.png" : "../mobile/images/batch_uncheck.png";
                menuItem.Icon = icon;
                menuItem.Caption = new Kingdee.BOS.LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("全选", "00215573030031990", Kingdee.BOS.Resource.SubSystemType.TeamWork));
                menuItem.Type = "click";
                tabMenus.Add(menuItem);

                var menuItem2 = new BaseTabMenu();
                menuItem2.Id = "FSelect";
                menuItem2.Key = "FSelect";
                // The count is read from the list control now, so callers must change the
                // selection before calling, as SelectAllOrClear does.
                var count = ((EntryGrid)this.View.GetControl<MobileListViewControl>(MOBILELISTCTRLKEY)).GetSelectedRows().Length;
                menuItem2.Caption = new Kingdee.BOS.LocaleValue(string.Format(Kingdee.BOS.Resource.ResManager.LoadKDString("已选中 {0} 张", "002406030031829", Kingdee.BOS.Resource.SubSystemType.TeamWork), count));
                menuItem2.Type = "click";
                tabMenus.Add(menuItem2);

                var menuItem3 = new BaseTabMenu();
                menuItem3.Id = "FCancel";
                menuItem3.Key = "FCancel";
                menuItem3.Caption = new Kingdee.BOS.LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("取消", "002406000001926", Kingdee.BOS.Resource.SubSystemType.TeamWork));
                menuItem3.Type = "click";
                tabMenus.Add(menuItem3);

                var menuItem4 = new BaseTabMenu();
                menuItem4.Id = "FApproval";
                menuItem4.Key = "FApproval";
                menuItem4.Caption = new Kingdee.BOS.LocaleValue(Kingdee.BOS.Resource.ResManager.LoadKDString("批量审批", "002406000001925", Kingdee.BOS.Resource.SubSystemType.TeamWork));
                menuItem4.Type = "click";
                tabMenus.Add(menuItem4);

                string menuTxt = BaseMenuManager.ParseToString(tabMenus);
                control.SetCustomPropertyValue("TabMenuValue", menuTxt);

                this.View.GetControl(MOBILELISTCTRLKEY).SetCustomPropertyValue("isPullFresh", false);

                JSONObject msgData = new JSONObject();
                JSONObject dataObj = new JSONObject();
                msgData["kdid"] = "FSelect";
                // The client gets a template in which the count sits in an <i> tag, plus a data
                // object whose value fills it.
                msgData["source"] = string.Format(Kingdee.BOS.Resource.ResManager.LoadKDString("已选中 {0} 张", "002406030031829", Kingdee.BOS.Resource.SubSystemType.TeamWork), "<i><%=value%></i>");
                msgData["data"] = dataObj;
                dataObj["value"] = count;
                this.View.InvokeMobileClientJsMethod("mob_wfMyConsignListEdit.bindTabMenuSelectInfo", msgData);
            }
            else
            {
                // Leaving batch mode hides the checkboxes, empties and hides the menu, updates the
                // menu control, clears the selection and turns pull-to-refresh back on.
                this.View.GetControl<MobileListViewControl>(MOBILELISTCTRLKEY).SetCustomPropertyValue("MobileListIsShowCheckBox", false);
                this._isMulSelected = false;
                List<BaseTabMenu> tabMenus = new List<BaseTabMenu>();
                string menuTxt = BaseMenuManager.ParseToString(tabMenus);
                this.View.GetControl(TABMENUCTRLKEY).SetCustomPropertyValue("TabMenuValue", menuTxt);
                this.SetControlVisible(TABMENUCTRLKEY, false, true);
                this.SecurityUpdateView(TABMENUCTRLKEY);

                List<int> selectRows = new List<int>();
                this.View.GetControl<MobileListViewControl>(MOBILELISTCTRLKEY).SetSelectRows(selectRows.ToArray());
                this.View.GetControl(MOBILELISTCTRLKEY).SetCustomPropertyValue("isPullFresh", true);
            }
        }

        /// <summary>
        /// 清除过滤条件
        /// </summary>
        private void ClearFilter()
        {
            // Clears both the stored field values used to refill the filter form and their SQL
            // models. With no models left, LoadConsignList skips the bill-key lookup.
            this._fieldFilterDict.Clear();
            this._billFilterModels.Clear();
        }

        private void SecurityUpdateView(string key)
        {
            // View updates are serialised by locking on the view object.
            lock (this.View)
            {
                this.View.UpdateView(key);
            }
        }

        /// <summary>
        /// 设置列表页面视图的显示隐藏
        /// <param name="key">平台及云之家服务端约束的控件标识（一般以FBtn开头）</param>
        /// <param name="visible">是否显示按钮 </param>
        /// </summary>
        private void SetControlVisible(string key, bool visible, bool isUpdateView = false, bool isCustomProperty = false)
        {
            // A missing view or control is ignored. The custom property uses the upper-cased key
            // and the bool's text form, and the view is updated only when asked.
            if (this.View == null)
            {
                return;
            }
            Control control = View.GetControl(key);
            if (control == null)
            {
                return;
            }
            control.Visible = visible;
            if (isCustomProperty)
            {
                this.View.SetControlCustomProperty(key.ToUpper(), "Visible", visible.ToString());
            }
            if (!isUpdateView)
            {
                return;
            }
            this.SecurityUpdateView(key);
        }

        /// <summary>
        /// 获取状态
        /// </summary>
        private string GetStatus(string type)
        {
            // Unknown codes, including an empty one, show the same text as 0.
            switch (type)
            {
                case "0":
                    return "未处理";
                case "1":
                    return "已处理";
                case "3":
                    return "已转发";
                default:
                    return "未处理";
            }
        }

        /// <summary>
        /// 打开审批详情界面
        /// </summary>
        private void OpenApprovalDetail(int rowIndex)
        {
            // A row without an assignment id or status opens nothing. Otherwise the detail page
            // opens with cancel disabled and no close message, and its result is handled with this
            // row index.
            var assignId = Convert.ToString((this.Model.GetValue("FMsgKeyConsign", rowIndex)));
            if (ObjectUtils.IsNullOrEmpty(assignId))
            {
                return;
            }
            var entity = this.View.BillBusinessInfo.GetEntity(MOBILELISTCTRLKEY);
            var entryRowData = this.View.Model.GetEntityDataObject(entity, rowIndex);
            if (entryRowData == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(entryRowData["FSTATUS"]))
            {
                return;
            }
            const bool isDisableCancel = true;
            const bool isShowCloseMessage = false;
            var status = entryRowData["FSTATUS"].ToString();
            // A new provider bound to the view is made here; WfProvider holds only the context.
            var wfProvider = new MobileWFProvider(this.View.Context, this.View);
            wfProvider.OpenApprovalDetail(assignId, status, isDisableCancel, isShowCloseMessage, null, res =>
            {
                AfterCloseApprovalDetailAction(res, rowIndex);
            });
        }

        /// <summary>
        /// 从审批详情关闭后重新加载数据
        /// </summary>
        private void AfterCloseApprovalDetailAction(FormResult formResult, int rowIndex)
        {
            // 刷新当前界面上的内容
            this.BindMobileList();
            // The list is always rebuilt first; only a DO_NEXT result goes on to open another row.
            if (formResult == null || !MobileApprovalJumpType.DO_NEXT.Equals(formResult.ReturnData))
            {
                return;
            }
            IEntryState entryState = this.View.GetEntryState(MOBILELISTCTRLKEY);
            // The next row opens while it lies within the loaded rows; past the end, the first row
            // opens. With 20 rows per page on page index 0 and 35 in all, the limit is 20: closing
            // row 19 opens row 0, and closing row 5 opens row 6.
            var totalRows = (entryState.CurrentPageIndex + 1) * entryState.PageRows;
            totalRows = Math.Min(totalRows, _totalRowCount);
            int currentIndex = rowIndex + 1;
            if (currentIndex < totalRows)
            {
                this.OpenApprovalDetail(currentIndex);
            }
            else if (totalRows > 0)
            {
                this.OpenApprovalDetail(0);
            }
        }

        /// <summary>
        /// 绑定委托条件状态过滤框
        /// </summary>
        private void BindCustomFilterData(bool isResetFilter = true)
        {
            // Stored field filters are cleared only when resetting. Without a bill type, the
            // filter label is hidden and no field list is sent.
            if (isResetFilter)
            {
                this.ClearFilter();
            }

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(_listFilterData.BillType))
            {
                this.SetControlVisible(FTODOFILTERKEY, false, false, true);
                return;
            }

            List<JSONObject> fieldList = new List<JSONObject>();
            // The bill type's search configuration lists field keys. The filter label is shown
            // whenever that list is non-empty, even if none of its fields has a layout appearance.
            var list = XBillDetailService.GetMobileFormSearchFilterConfig(base.Context, this._listFilterData.BillType);
            var hasFilterFields = list != null && list.Count > 0;
            #region 前端管控我的委托筛选字段为空的处理
            if (hasFilterFields)
            {
                // Metadata is reloaded only when the cached form id differs from the selected bill
                // type; DoFiledFilter works only once this cache is filled.
                if (this._billFormMetadata == null || !this._billFormMetadata.Id.Equals(this._listFilterData.BillType))
                {
                    this._billFormMetadata = MetaDataServiceHelper.Load(this.Context, this._listFilterData.BillType, true) as FormMetadata;
                }
                if (this._billFormMetadata != null && this._billFormMetadata.BusinessInfo != null)
                {

                    foreach (var fieldKey in list)
                    {
                        LayoutInfo info = this._billFormMetadata.GetLayoutInfo();
                        Field field = this._billFormMetadata.BusinessInfo.GetField(fieldKey);
                        Appearance apperance = info.GetAppearance(fieldKey);
                        // Fields without a layout appearance are skipped. Text and base data
                        // fields get a text box, decimal fields a min/max pair whose hints depend
                        // on amount or price, and date fields a begin/end pair; other types get no
                        // type key.
                        if (apperance != null)
                        {
                            JSONObject templateItem = new JSONObject();
                            templateItem["key"] = fieldKey;
                            templateItem["caption"] = apperance.Caption.ToString();
                            if (field is TextField || field is BaseDataField)
                            {
                                templateItem["type"] = "txt";
                                templateItem["placeholder"] = ResManager.LoadKDString("请输入", "002406030033513", SubSystemType.TeamWork);
                            }
                            else if (field is DecimalField)
                            {
                                templateItem["type"] = "number";
                                if (field is AmountField || field is PriceField)
                                {
                                    templateItem["minPlaceholder"] = ResManager.LoadKDString("最低金额", "002406030033507", SubSystemType.TeamWork);
                                    templateItem["maxPlaceholder"] = ResManager.LoadKDString("最高金额", "002406030033508", SubSystemType.TeamWork);
                                }
                                else
                                {
                                    templateItem["minPlaceholder"] = ResManager.LoadKDString("最小值", "002406030033510", SubSystemType.TeamWork);
                                    templateItem["maxPlaceholder"] = ResManager.LoadKDString("最大值", "002406030033509", SubSystemType.TeamWork);
                                }
                            }
                            else if (field is DateField)
                            {
                                templateItem["type"] = "date";
                                templateItem["beginPlaceholder"] = ResManager.LoadKDString("开始日期", "002406030033511", SubSystemType.TeamWork);
                                templateItem["endPlaceholder"] = ResManager.LoadKDString("结束日期", "002406030033512", SubSystemType.TeamWork);
                            }

                            // Values from the last applied filter are sent back so the form shows
                            // them again.
                            if (_fieldFilterDict.TryGetValue(fieldKey, out var filter))
                            {
                                templateItem["value"] = filter.Text;
                                templateItem["minValue"] = filter.MinValue;
                                templateItem["maxValue"] = filter.MaxValue;
                            }
                            fieldList.Add(templateItem);
                        }
                    }
                }
            }
            #endregion 前端管控我的委托筛选字段为空的处理
            this.SetControlVisible(FTODOFILTERKEY, hasFilterFields, false, true);
            _consignFilterData = new JSONObject();
            _consignFilterData["kdid"] = FLAYOUTTODOFILTERSKEY;
            _consignFilterData["list"] = fieldList;
            this.View.InvokeMobileClientJsMethod("mob_wfMyConsignListEdit.bindFilters", _consignFilterData);
        }

        /// <summary>
        /// 执行字段筛选
        /// </summary>
        private void DoFiledFilter(JSONObject jsonData = null)
        {
            // Every call first clears the previous field filters, so a call without data acts as a
            // reset. Without cached metadata the method ends before rebinding.
            this.ClearFilter();
            if (_billFormMetadata == null)
            {
                return;
            }
            lock (this._billFormMetadata)
            {
                if (_billFormMetadata == null || _billFormMetadata.BusinessInfo == null)
                {
                    return;
                }

                // index stays 0 throughout, so parameter names differ only by field key, as in
                // @FAmount_Min0.
                var index = 0;
                if (jsonData != null)
                {
                    // Each entry holds fieldkey, value, minValue and maxValue; the entry's own key
                    // is not read.
                    foreach (string key in jsonData.Keys)
                    {
                        var fieldJsonObj = jsonData[key] as JSONObject;
                        if (fieldJsonObj == null)
                        {
                            continue;
                        }
                        fieldJsonObj.TryGetValue<string>("fieldkey", string.Empty, out var fieldKey);
                        var hasText = fieldJsonObj.TryGetValue<string>("value", string.Empty, out var value);
                        var hasMinValue = fieldJsonObj.TryGetValue<string>("minValue", string.Empty, out var minValue);
                        var hasMaxValue = fieldJsonObj.TryGetValue<string>("maxValue", string.Empty, out var maxValue);
                        // A blank field key ends the whole method, skipping later entries and the
                        // list rebind.
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldKey))
                        {
                            return;
                        }

                        var fieldModel = new MobileFieldFilterModel
                        {
                            Key = fieldKey
                        };
                        if (hasText)
                        {
                            fieldModel.Text = value;
                        }
                        if (hasMinValue)
                        {
                            fieldModel.MinValue = minValue;
                        }
                        if (hasMaxValue)
                        {
                            fieldModel.MaxValue = maxValue;
                        }

                        Field field;
                        field = _billFormMetadata.BusinessInfo.GetField(fieldModel.Key);
                        // A key the metadata does not know ends the method the same way.
                        if (field == null)
                        {
                            return;
                        }
                        // FieldName starts as the metadata key; SetBaseDataFieldSqlParam replaces
                        // it with key.column.
                        fieldModel.FieldName = field.Key;

                        MobileSeachSqlParamModel filter = new MobileSeachSqlParamModel();
                        var result = false;
                        // The type checks run in this order and the first match builds the
                        // condition; a field of none of these types adds nothing.
                        if (field is TextField)
                        {
                            result = SetTextFieldSqlParam(fieldModel, index, filter);
                        }
                        else if (field is BaseDataField)
                        {
                            result = SetBaseDataFieldSqlParam(fieldModel, index, filter, field as BaseDataField);
                        }
                        else if (field is DateTimeField)
                        {
                            result = SetDateTimeFieldSqlParam(fieldModel, index, filter);
                        }
                        else if (field is IntegerField)
                        {
                            result = SetIntegerFieldSqlParam(fieldModel, index, filter);
                        }
                        else if (field is DecimalField)
                        {
                            result = SetDecimalFieldSqlParam(fieldModel, index, filter);
                        }

                        // Only fields that produced a condition are stored, for both the SQL and
                        // the form refill.
                        if (result)
                        {
                            _fieldFilterDict[fieldKey] = fieldModel;
                            _billFilterModels.Add(filter);
                        }
                    }
                }
            }

            BindMobileList();
            this.View.InvokeMobileClientJsMethod("mob_wfMyConsignListEdit.showNoData", string.Empty);
        }
        /// <summary>
        /// A bound counts only if it is non-blank and parses as a decimal. Both bounds go in as
        /// Decimal parameters with &gt;= and &lt;=, so the range is inclusive.
        /// </summary>
        private static bool SetDecimalFieldSqlParam(MobileFieldFilterModel fieldModel, int index, MobileSeachSqlParamModel filter)
        {
            if (fieldModel == null || filter == null)
            {
                return false;
            }
            var hasMin = !ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldModel.MinValue) &&
                         decimal.TryParse(fieldModel.MinValue, out var min);
            var hasMax = !ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldModel.MaxValue) &&
                         decimal.TryParse(fieldModel.MaxValue, out var max);
            return SetRangeSqlParam(fieldModel, index, filter, KDDbType.Decimal, hasMin, hasMax, true, ">=", "<=");
        }

        /// <summary>
        /// Bounds count only if they parse as long. They are written into the SQL text itself
        /// rather than as parameters, with inclusive &gt;= and &lt;=, so the db type passed is not
        /// used.
        /// </summary>
        private static bool SetIntegerFieldSqlParam(MobileFieldFilterModel fieldModel, int index, MobileSeachSqlParamModel filter)
        {
            if (fieldModel == null || filter == null)
            {
                return false;
            }
            var hasMin = !ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldModel.MinValue) &&
                         long.TryParse(fieldModel.MinValue, out var min);
            var hasMax = !ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldModel.MaxValue) &&
                         long.TryParse(fieldModel.MaxValue, out var max);
            return SetRangeSqlParam(fieldModel, index, filter, KDDbType.String, hasMin, hasMax, false, ">=", "<=");
        }

        private static bool SetRangeSqlParam(
            MobileFieldFilterModel fieldModel,
            int index,
            MobileSeachSqlParamModel filter,
            KDDbType kdDbType,
            bool hasMin,
            bool hasMax,
            bool useSqlParam = true,
            string minCompare = ">=",
            string maxCompare = "<")
        {
            var result = false;
            StringBuilder sqlBuilder = new StringBuilder();
            if (hasMin)
            {
                var templete = " {0} " + minCompare + " {1} ";
                if (useSqlParam)
                {
                    var param = "@" + fieldModel.Key + "_Min" + index;
                    sqlBuilder.AppendFormat(templete, fieldModel.FieldName, param);
                    var sqlParam = new SqlParam(param, kdDbType, fieldModel.MinValue);
                    filter.SqlParams.Add(sqlParam);
                }
                else
                {
                    sqlBuilder.AppendFormat(templete, fieldModel.FieldName, fieldModel.MinValue);
                }
                result = true;
            }
            if (hasMax)
            {
                var templete = " {0}{1} " + maxCompare + " {2} ";
                var connector = string.Empty;
                if (hasMin)
                {
                    connector = " AND ";
                }

                if (useSqlParam)
                {
                    var param = "@" + fieldModel.Key + "_Max" + index;

                    sqlBuilder.AppendFormat(templete, connector, fieldModel.FieldName, param);
                    object value = fieldModel.MaxValue;
                    // For dates the upper bound moves one day on and is compared with <, so the
                    // whole end day is included: an end of the 5th becomes "before the 6th",
                    // written as yyyy-MM-dd. The parse already succeeded when hasMax was set.
                    if (kdDbType == KDDbType.DateTime)
                    {
                        DateTime.TryParse(fieldModel.MaxValue, out DateTime maxDate);
                        value = maxDate.AddDays(1).ToString("yyyy-MM-dd");
                    }
                    var sqlParam = new SqlParam(param, kdDbType, value);
                    filter.SqlParams.Add(sqlParam);
                }
                else
                {
                    sqlBuilder.AppendFormat(templete, connector, fieldModel.FieldName, fieldModel.MaxValue);
                }
                result = true;
            }
            filter.SqlText = sqlBuilder.ToString();
            return result;
        }
        /// <summary>
        /// Bounds count only if they parse as DateTime. The min uses &gt;=, and the max uses &lt;
        /// together with the one-day shift in SetRangeSqlParam.
        /// </summary>
        private static bool SetDateTimeFieldSqlParam(MobileFieldFilterModel fieldModel, int index, MobileSeachSqlParamModel filter)
        {
            if (fieldModel == null || filter == null)
            {
                return false;
            }
            var hasMin = !ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldModel.MinValue) &&
                         DateTime.TryParse(fieldModel.MinValue, out var min);
            var hasMax = !ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldModel.MaxValue) &&
                         DateTime.TryParse(fieldModel.MaxValue, out var max);
            return SetRangeSqlParam(fieldModel, index, filter, KDDbType.DateTime, hasMin, hasMax, true, ">=", "<");
        }

        /// <summary>
        /// 设置
        /// </summary>
        private static bool SetTextFieldSqlParam(MobileFieldFilterModel fieldModel, int index, MobileSeachSqlParamModel filter)
        {
            // Blank text adds no condition. The trimmed text is wrapped in % for a contains match,
            // so " abc " becomes %abc%, under the parameter @ + key + index.
            if (fieldModel == null || filter == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldModel.Text))
            {
                return false;
            }
            var param = "@" + fieldModel.Key + index;
            var value = string.Format("%{0}%", fieldModel.Text.Trim());
            filter.SqlText = string.Format(" {0} like {1} ", fieldModel.FieldName, param);
            var sqlParam = new SqlParam(param, KDDbType.String, value);
            filter.SqlParams.Add(sqlParam);
            return true;
        }

        private static bool SetBaseDataFieldSqlParam(MobileFieldFilterModel fieldModel, int index, MobileSeachSqlParamModel filter, BaseDataField field)
        {
            // Matches the text against the base data's display column and find column, joined by
            // OR when both exist. For key F with columns A and B, the text is " F.A like @F_A0 OR
            // F.B like @F_B0 ", and both parameters hold %text%. With neither column, no condition
            // is made.
            if (fieldModel == null || filter == null || field == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(fieldModel.Text))
            {
                return false;
            }
            StringBuilder whereBuilder = new StringBuilder();
            var tempValue = string.Format("%{0}%", fieldModel.Text.Trim());

            //编码
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(field.SrcDisplayFieldName))
            {
                // FieldName is set from the metadata key, while the SQL column here is built from
                // the key sent by the client.
                fieldModel.FieldName = field.Key + "." + field.SrcDisplayFieldName;
                var sqlColumn = fieldModel.Key + "." + field.SrcDisplayFieldName;
                var param = "@" + fieldModel.Key + "_" + field.SrcDisplayFieldName + index;
                whereBuilder.AppendFormat(" {0} like {1} ", sqlColumn, param);
                var sqlParam = new SqlParam(param, KDDbType.String, tempValue);
                filter.SqlParams.Add(sqlParam);
            }

            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(field.SrcFindFieldName))
            {
                //名称
                var connector = string.Empty;
                if (whereBuilder.Length > 0)
                {
                    connector = " OR ";
                }
                var sqlColumn = fieldModel.Key + "." + field.SrcFindFieldName;
                var param = "@" + fieldModel.Key + "_" + field.SrcFindFieldName + index;
                whereBuilder.AppendFormat(" {0}{1} like {2} ", connector, sqlColumn, param);

                var nameParam = new SqlParam(param, KDDbType.String, tempValue);
                filter.SqlParams.Add(nameParam);
            }

            if (whereBuilder.Length < 1)
            {
                return false;
            }
            filter.SqlText = whereBuilder.ToString();
            return true;
        }

        /// <summary>
        /// 显示自定义字段过滤区域
        /// </summary>
        private void ShowCustomFieldFilterArea(bool? isShow = null)
        {
            // null toggles the area, while true or false forces it; the resulting visibility is
            // sent to the client.
            isShow = this.ShowOrHideControl(FLAYOUTFILEDFILTERKEY, isShow);
            JSONObject msgData = new JSONObject();
            msgData["isShow"] = isShow;
            this.View.InvokeMobileClientJsMethod("mob_wfMyConsignListEdit.showFieldFilter", msgData);
        }
        #endregion 私有方法
    }
}
