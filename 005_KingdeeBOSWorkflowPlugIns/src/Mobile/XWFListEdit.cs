using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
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
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper.Verifiers;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    /// <summary>
    /// Mobile list form plugin; nearly every handler sets or reads _wfType before touching
    /// controls, because control keys are built from it.
    /// </summary>
    [Description("工作流-业务审批列表插件")]
    public class XWFListEdit : AbstractMobilePlugin
    {
        /// <summary>
        /// Current search criteria for the active tab; replaced with a fresh instance when the tab
        /// changes, read by GetSearchFilter and handed to child forms through
        /// MobileHelper.SetFilterParameter.
        /// </summary>
        private FilterData _filterData = new FilterData();

        /// <summary>
        /// Cookie name prefix; the tab name is appended, e.g. "kingdee_wf_historyDone", so each tab
        /// keeps its own history.
        /// </summary>
        private const string _wfHistory = "kingdee_wf_history";

        /// <summary>
        /// Originator-id-to-image map for the list being bound; each Bind method overwrites it with
        /// the photos for its own rows.
        /// </summary>
        private JSONObject _userPhotos = new JSONObject();

        /// <summary>
        /// Row count of the last to-do query; set only in GetTodoList and used by SelectAllOrClear
        /// to cap how many rows are selected.
        /// </summary>
        private int _totalRowCount;

        /// <summary>
        /// Active tab; its enum name is concatenated into control keys and picks which list, query
        /// fields and cookie are used.
        /// </summary>
        private WorkFlowType _wfType;

        /// <summary>
        /// Last history list read; returned as-is when there is no HttpContext to read cookies
        /// from.
        /// </summary>
        private List<string> _wfHistoryList = new List<string>();

        /// <summary>
        /// True while the to-do list is in batch-selection mode; set only by CreateTabMenu, read by
        /// ButtonClick and EntityRowDoubleClick.
        /// </summary>
        private bool _isMulSelected;


        private MobileXTProvider _mobileXTProviderHelpr;

        /// <summary>
        /// Lazily creates the provider from the view context on first read, so later reads reuse
        /// one instance; the setter lets a caller supply its own.
        /// </summary>
        public MobileXTProvider MobileXTProviderHelpr
        {
            get
            {
                if (_mobileXTProviderHelpr == null)
                {
                    _mobileXTProviderHelpr = new MobileXTProvider(this.View.Context);
                }
                return _mobileXTProviderHelpr;
            }
            set
            {
                this._mobileXTProviderHelpr = value;
            }
        }


        #region 生命周期事件

        /// <summary>
        /// On initialization the page gets a hiding class name and immediately opens the
        /// MOB_WFTodoListEdit form with the default show type.
        /// </summary>
        public override void OnInitialize(InitializeEventArgs e)
        {
            this.View.SetActivePageClassName("kd-mob-xwf-list-hide");

            var param = new MobileShowParameter();
            param.FormId = "MOB_WFTodoListEdit";
            param.OpenStyle.ShowType = ShowType.Default;

            this.View.ShowForm(param);

        }

        /// <summary>
        /// Applies the list page class names, gives the bottom tab menu its class and loads the
        /// HTML fragment template for the list.
        /// </summary>
        private void LoadHtmlTemplate()
        {
            this.View.SetActivePageClassName("kd-mob-wflist");
            this.View.SetActivePageClassName("kd-mob-xwf-listfilter");

            this.View.SetControlCustomProperty("FTABMENUFIELD", "className", "kd-mob-xwf-bottom-menu-wrap");
            this.View.AddHtmlFragments("../mobile/template/wf/xwfListEditTpl.html", "");
        }
        /// <summary>
        /// First data load fills the to-do list, then the bill-type combo and search history for
        /// the current tab; the batch menu stays hidden until batch mode is entered.
        /// </summary>
        public override void AfterCreateNewData(EventArgs e)
        {
            this.BindMobileListTodo();
            this.BindObjectType();
            this.BindHistory();
            this.View.GetControl("FTabMenuField").Visible = false;
        }

        /// <summary>
        /// Hides the batch menu again after binding; when the entry role is XT (compared
        /// case-insensitively) the light-app verifier is run for this context.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            this.View.GetControl("FTabMenuField").Visible = false;
            if (StringUtils.EqualsIgnoreCase(this.View.Context.EntryRole, "XT"))
            {
                LightAppVerifier.Verify(this.View.Context, "10037");
            }
        }
        #endregion

        #region 0 绑定数据

        #region 绑定待办任务
        /// <summary>
        /// Rebuilds the to-do list: query rows, fetch originator photos in one call, clear the
        /// entry, add one row per record, then push avatar formats, refresh and update the tab
        /// title with the count.
        /// </summary>
        private void BindMobileListTodo()
        {
            List<MobileFormatCondition> format = new List<MobileFormatCondition>();
            var todoList = GetTodoList();

            // Convert.ToInt32 turns a null originator into 0, so a missing id still produces an
            // entry in the lookup list instead of failing.
            List<int> orginatorIds = todoList.Select(x => Convert.ToInt32(x["FOriginatorId"])).ToList();
            this._userPhotos = this.MobileXTProviderHelpr.GetPersonImgByUserIds(orginatorIds);
            // Clearing first makes rebinding replace rows instead of appending duplicates after
            // each search or refresh.
            this.Model.DeleteEntryData("FMobileListTodo");
            foreach (DynamicObject dyob in todoList)
            {
                // The count taken before CreateNewEntryRow is the zero-based index of the new row:
                // with 3 rows present, lastIndex is 3 and the new row is index 3.
                var lastIndex = this.Model.GetEntryRowCount("FMobileListTodo");
                this.Model.CreateNewEntryRow("FMobileListTodo");

                string originatorId = dyob["FOriginatorId"] != null ? dyob["FOriginatorId"].ToString() : string.Empty;
                string fAssignId = dyob["FASSIGNID"] != null ? dyob["FASSIGNID"].ToString() : string.Empty;
                string fObjectTypeIdName = dyob["FObjectTypeId_FName"] != null ? dyob["FObjectTypeId_FName"].ToString() : string.Empty;
                string fCreateTime = dyob["FCreateTime"] == null ? string.Empty : Convert.ToDateTime(dyob["FCreateTime"]).ToString("yyyy-MM-dd");
                // Drops everything from the last underscore: "REQ001_2" becomes "REQ001", "A_B_C"
                // becomes "A_B", and a number without '_' is kept whole.
                string fNumber = dyob["FNumber"] != null ? dyob["FNumber"].ToString().Substring(0, dyob["FNumber"].ToString().LastIndexOf('_') < 0 ? dyob["FNumber"].ToString().Length : dyob["FNumber"].ToString().LastIndexOf('_')) : string.Empty;
                string fContent = dyob["FContent"] != null ? dyob["FContent"].ToString() : string.Empty;
                // When no previous result exists the opinion column shows the localized
                // "submitted" text instead of being blank.
                string prevResult = dyob["FPreResultName"] != null ? dyob["FPreResultName"].ToString() : ResManager.LoadKDString("已提交","002406030037428",SubSystemType.WF);

                // FMsgKeyTodo keeps the assignment id; row double-click and batch approval read it
                // back to open or process the task.
                this.Model.SetValue("FMsgKeyTodo", fAssignId, lastIndex);
                this.Model.SetValue("FNameTodo", fObjectTypeIdName, lastIndex);
                this.Model.SetValue("FDateTodo", fCreateTime, lastIndex);
                this.Model.SetValue("FNumberTodo", fNumber, lastIndex);
                this.Model.SetValue("FTitleTodo", fContent, lastIndex);
                this.Model.SetValue("FOpinionTodo", prevResult, lastIndex);
                // Default avatar used when the originator has no photo in the map or the map is
                // null.
                string img = "wf_logox.png";
                if (_userPhotos != null && (_userPhotos.Get(originatorId) != null))
                {
                    img = _userPhotos.Get(originatorId).ToString();
                }

                // Format conditions use one-based rows, so the entry row at index 0 is addressed
                // as Row 1.
                format.Add(new MobileFormatCondition
                {
                    Key = "FHeadImgTodo",
                    Value = img,
                    Row = lastIndex + 1
                });
            }
            // 设置头像
            this.View.GetControl<MobileListViewControl>("FMobileListTodo").setFormat(format);
            // The list must be refreshed after the rows and formats are set, or the client keeps
            // showing the old data.
            this.View.UpdateView("FMobileListTodo");

            // Tab caption carries the row count, e.g. 12 rows gives "待办(12)"; it is written to
            // both the page title and the tab title properties.
            string title = $"{ResManager.LoadKDString("待办","002406030032098",SubSystemType.WF)}({todoList.Count})";
            this.View.GetControl("FTabTodo").SetCustomPropertyValue("TabPageTitle", title);
            this.View.GetControl("FTabTodo").SetCustomPropertyValue("Title", title);
        }
        #endregion

        #region 绑定已办任务
        /// <summary>
        /// Rebuilds the finished-task list the same way as the to-do list, adding a status name
        /// column and a coloured opinion per status.
        /// </summary>
        private void BindMobileListDone()
        {
            List<MobileFormatCondition> format = new List<MobileFormatCondition>();
            var doneList = GetDoneList();

            List<int> orginatorIds = doneList.Select(x => Convert.ToInt32(x["FOriginatorId"])).ToList();
            this._userPhotos = this.MobileXTProviderHelpr.GetPersonImgByUserIds(orginatorIds);
            this.Model.DeleteEntryData("FMobileListDone");
            foreach (DynamicObject dyob in doneList)
            {
                var lastIndex = this.Model.GetEntryRowCount("FMobileListDone");
                this.Model.CreateNewEntryRow("FMobileListDone");

                string originatorId = dyob["FOriginatorId"] != null ? dyob["FOriginatorId"].ToString() : string.Empty;
                string fAssignId = dyob["FAssignId"] != null ? dyob["FAssignId"].ToString() : string.Empty;
                string fObjectTypeIdName = dyob["FObjectTypeId_FName"] != null ? dyob["FObjectTypeId_FName"].ToString() : string.Empty;
                string fCreateTime = dyob["FCreateTime"] != null ? Convert.ToDateTime(dyob["FCreateTime"]).ToString("yyyy-MM-dd") : string.Empty;
                string fNumber = dyob["FNumber"] != null ? dyob["FNumber"].ToString().Substring(0, dyob["FNumber"].ToString().LastIndexOf('_') < 0 ? dyob["FNumber"].ToString().Length : dyob["FNumber"].ToString().LastIndexOf('_')) : string.Empty;
                string fContent = dyob["FContent"] != null ? dyob["FContent"].ToString() : string.Empty;
                // The display name comes from the FObjectStatusMine combo via GetObjectStatusName;
                // the raw status is kept separately, defaulting to "0" when null.
                string fStatus = dyob["FStatus"] != null ? this.GetObjectStatusName(dyob["FStatus"]) : string.Empty;
                string status = dyob["FStatus"] != null ? dyob["FStatus"].ToString() : "0";

                // FMsgKeyDone holds the assignment id opened on double-click; FStatusDone keeps
                // the raw status code.
                this.Model.SetValue("FMsgKeyDone", fAssignId, lastIndex);
                this.Model.SetValue("FStatusDone", status, lastIndex);
                this.Model.SetValue("FNameDone", fObjectTypeIdName, lastIndex);
                this.Model.SetValue("FDateDone", fCreateTime, lastIndex);
                this.Model.SetValue("FNumberDone", fNumber, lastIndex);
                this.Model.SetValue("FTitleDone", fContent, lastIndex);
                this.Model.SetValue("FOpinionDone", fStatus, lastIndex);

                string img = "wf_logox.png";
                if (_userPhotos != null && (_userPhotos.Get(originatorId) != null))
                {
                    img = _userPhotos.Get(originatorId).ToString();
                }
                format.Add(new MobileFormatCondition
                {
                    Key = "FHeadImgDone",
                    Value = img,
                    Row = lastIndex + 1
                });

                // A colour entry is added only for status 2 and for statuses above 2; a null
                // status converts to 0 and, like 0 and 1, gets no colour condition. For example,
                // status 3 skips the first branch and takes the second.
                string color = "52,192,148";
                if (Convert.ToInt32(dyob["FStatus"]) == 2) // 拒绝
                {
                    color = "245,156,37";
                    format.Add(new MobileFormatCondition
                    {
                        Key = "FOpinionDone",
                        ForeColor = color,
                        Row = lastIndex + 1,
                    });
                }
                if (Convert.ToInt32(dyob["FStatus"]) > 2)
                {
                    color = "234,94,86";
                    format.Add(new MobileFormatCondition
                    {
                        Key = "FOpinionDone",
                        ForeColor = color,
                        Row = lastIndex + 1,
                    });
                }
            }

            // 设置头像
            this.View.GetControl<MobileListViewControl>("FMobileListDone").setFormat(format);
            this.View.UpdateView("FMobileListDone");
        }
        #endregion

        #region 绑定发起任务
        /// <summary>
        /// Rebuilds the list of processes started by the user, with summary and current activity
        /// cells that are hidden per row when empty.
        /// </summary>
        private void BindMobileListMine()
        {
            List<MobileFormatCondition> format = new List<MobileFormatCondition>();
            var myList = GetMyList();

            List<int> orginatorIds = myList.Select(x => Convert.ToInt32(x["FOriginatorId"])).ToList();
            this._userPhotos = this.MobileXTProviderHelpr.GetPersonImgByUserIds(orginatorIds);
            this.Model.DeleteEntryData("FMobileListMine");
            foreach (DynamicObject dyob in myList)
            {
                var lastIndex = this.Model.GetEntryRowCount("FMobileListMine");
                this.Model.CreateNewEntryRow("FMobileListMine");

                string originatorId = dyob["FOriginatorId"] != null ? dyob["FOriginatorId"].ToString() : string.Empty;
                string fProcInstId = dyob["FProcInstId"] != null ? dyob["FProcInstId"].ToString() : string.Empty;
                string fObjectTypeIdName = dyob["FObjectTypeId_FName"] != null ? dyob["FObjectTypeId_FName"].ToString() : string.Empty;
                string fCreateTime = dyob["FProcInstCreateTime"] != null ? Convert.ToDateTime(dyob["FProcInstCreateTime"]).ToString("yyyy-MM-dd") : string.Empty;
                string fNumber = dyob["FNumber"] != null ? dyob["FNumber"].ToString().Substring(0, dyob["FNumber"].ToString().LastIndexOf('_') < 0 ? dyob["FNumber"].ToString().Length : dyob["FNumber"].ToString().LastIndexOf('_')) : string.Empty;
                string fSummary = dyob["FSummary"] != null ? dyob["FSummary"].ToString() : string.Empty;
                string fActivityName = dyob["FActivityName"] != null ? dyob["FActivityName"].ToString() : string.Empty;
                string fReceivers = dyob["FReceiverNames"] != null ? dyob["FReceiverNames"].ToString() : string.Empty;
                string fStatusName = dyob["FStatus"] != null ? this.GetObjectStatusName(dyob["FStatus"]) : string.Empty;
                // Raw status defaults to "0"; it is stored in FMsgStatusMine so GetFormId can
                // decide between the completed and running list forms.
                string status = dyob["FStatus"] != null ? dyob["FStatus"].ToString() : "0";

                // For this tab the message key is the process instance id, not an assignment id;
                // EntityRowDoubleClick opens the detail by instance for that reason.
                this.Model.SetValue("FMsgKeyMine", fProcInstId, lastIndex);
                this.Model.SetValue("FMsgStatusMine", status, lastIndex);
                this.Model.SetValue("FNameMine", fObjectTypeIdName, lastIndex);
                this.Model.SetValue("FDateMine", fCreateTime, lastIndex);
                this.Model.SetValue("FNumberMine", fNumber, lastIndex);
                this.Model.SetValue("FOpinionMine", fStatusName, lastIndex);
                string img = "wf_logox.png";
                if (_userPhotos != null && (_userPhotos.Get(originatorId) != null))
                {
                    img = _userPhotos.Get(originatorId).ToString();
                }

                format.Add(new MobileFormatCondition
                {
                    Key = "FHeadImgMine",
                    Value = img,
                    Row = lastIndex + 1
                });
                // A non-empty summary is shown with a localized "summary:" prefix; otherwise the
                // whole title cell for that row is hidden rather than left blank.
                if (!StringUtils.IsEmpty(fSummary))
                {
                    string textSummary = ResManager.LoadKDString("摘要：", "002406030031733", SubSystemType.WF);
                    this.Model.SetValue("FTitleMine", textSummary + fSummary, lastIndex);
                } else
                {
                    format.Add(new MobileFormatCondition
                    {
                        Key = "FCellTitleMine",
                        Visible = false,
                        Row = lastIndex + 1
                    });
                }
                // The activity name gets a trailing colon and the receivers are shown beside it;
                // without an activity the activity cell for that row is hidden.
                if (!StringUtils.IsEmpty(fActivityName))
                {
                    this.Model.SetValue("FActivityMine", fActivityName + "：", lastIndex);
                    this.Model.SetValue("FUsersMine", fReceivers, lastIndex);
                }
                else
                {
                    format.Add(new MobileFormatCondition
                    {
                        Key = "FCellActivityMine",
                        Visible = false,
                        Row = lastIndex + 1
                    });
                }

                string color = "52,192,148";
                if (Convert.ToInt32(dyob["FStatus"]) == 2) // 拒绝
                {
                    color = "245,156,37";
                    format.Add(new MobileFormatCondition
                    {
                        Key = "FOpinionMine",
                        ForeColor = color,
                        Row = lastIndex + 1,
                    });
                }
                if (Convert.ToInt32(dyob["FStatus"]) > 2)
                {
                    color = "234,94,86";
                    format.Add(new MobileFormatCondition
                    {
                        Key = "FOpinionMine",
                        ForeColor = color,
                        Row = lastIndex + 1,
                    });
                }
            }

            // 设置头像
            this.View.GetControl<MobileListViewControl>("FMobileListMine").setFormat(format);
            this.View.UpdateView("FMobileListMine");
        }
        #endregion

        #region SQLBuilder 查询数据

        /// <summary>
        /// Queries open assignments received by the current user, limited to the bill types
        /// configured for MOB_WFTodoList and to the current search filter.
        /// </summary>
        private DynamicObjectCollection GetTodoList()
        {
            var queryTodoParam = new QueryBuilderParemeter();

            queryTodoParam.FormId = "WF_AssignmentBill";
            queryTodoParam.SelectItems.Add(new SelectorItemInfo("FOriginatorId"));
            queryTodoParam.SelectItems.Add(new SelectorItemInfo("FAssignId"));
            queryTodoParam.SelectItems.Add(new SelectorItemInfo("FNumber"));
            // The reference item FObjectTypeId.FName comes back as the column
            // "FObjectTypeId_FName", which the Bind methods read.
            queryTodoParam.SelectItems.Add(new SelectorRefItemInfo("FObjectTypeId.FName"));
            queryTodoParam.SelectItems.Add(new SelectorItemInfo("FNumber"));
            queryTodoParam.SelectItems.Add(new SelectorItemInfo("FCreateTime"));
            queryTodoParam.SelectItems.Add(new SelectorItemInfo("FContent"));
            queryTodoParam.SelectItems.Add(new SelectorItemInfo("FPreResultName"));

            string fillter = string.Format(" FReceiverId = {0}", this.Context.UserId);

            // The returned id list is spliced into an IN clause; search criteria are appended only
            // when that list is non-empty.
            string objectTypeIds = MobileServiceHelper.GetBillTypeList(this.Context, this.Context.UserId, "MOB_WFTodoList");

            if (!StringUtils.IsEmpty(objectTypeIds))
            {
                fillter += string.Format(" and (FOBJECTTYPEID in ({0}))", objectTypeIds);
                fillter += GetSearchFilter();
            }
            else
            {
                // With no permitted types, "1=0" forces an empty result instead of returning every
                // task of the user.
                fillter += " and 1=0"; // 如果待办类型为空，数据不返回
            }

            queryTodoParam.FilterClauseWihtKey = fillter;
            // Sort direction comes from the system parameter, so ordering is " FCREATETIME Desc "
            // unless the parameter overrides it.
            queryTodoParam.OrderByClauseWihtKey = " FCREATETIME " + GetTodoListSort(Context);
            var dyosTodo = QueryServiceHelper.GetDynamicObjectCollection(this.Context, queryTodoParam);

            // A keyword is recorded in the history cookie only when the search returned at least
            // one row.
            if (dyosTodo.Count > 0 && !StringUtils.IsEmpty(this._filterData.Keyword))
            {
                this.SetHistoryCookie(this._filterData.Keyword);
            }
            // Stored so SelectAllOrClear knows how many to-do rows exist when the list is paged.
            this._totalRowCount = dyosTodo.Count;
            return dyosTodo;
        }

        /// <summary>
        /// 获取任务查询界面中待办任务的排序方式
        /// </summary>
        /// <param name="ctx">登录用户</param>
        /// <returns></returns>
        private string GetTodoListSort(Context ctx)
        {
            // Defaults to "Desc " with a trailing space; if FUseMobWfSort is true and
            // FMobWfSortType is "Asc", the result is "Asc ".
            string sortType = "Desc ";

            // 查询系统参数中移动端待办任务排序字段
            DynamicObject systemParameter = SystemParameterServiceHelper.Load(ctx, 0, 0, "WF_SystemParameter");
            // The Contains and null checks keep a parameter object without this setting on the
            // default order instead of failing on conversion.
            if (systemParameter != null && systemParameter.Contains("FUseMobWfSort") && systemParameter["FUseMobWfSort"] != null)
            {
                if (Convert.ToBoolean(systemParameter["FUseMobWfSort"]))
                {
                    sortType = systemParameter["FMobWfSortType"].ToString() + " ";
                }
            }

            return sortType;
        }
        /// <summary>
        /// Queries finished assignments of the current user from the history bill, newest
        /// completion first; unlike GetTodoList it does not update _totalRowCount.
        /// </summary>
        private DynamicObjectCollection GetDoneList()
        {
            var queryTodoParam = new QueryBuilderParemeter();

            queryTodoParam.FormId = "WF_AssignmentHisBill";
            queryTodoParam.SelectItems.Add(new SelectorItemInfo("FOriginatorId"));
            queryTodoParam.SelectItems.Add(new SelectorItemInfo("FAssignId"));
            queryTodoParam.SelectItems.Add(new SelectorRefItemInfo("FObjectTypeId.FName"));
            queryTodoParam.SelectItems.Add(new SelectorItemInfo("FNumber"));
            queryTodoParam.SelectItems.Add(new SelectorItemInfo("FCreateTime"));
            queryTodoParam.SelectItems.Add(new SelectorItemInfo("FContent"));
            queryTodoParam.SelectItems.Add(new SelectorItemInfo("FStatus"));

            string fillter = string.Format(" FReceiverId = {0}", this.Context.UserId);

            string objectTypeIds = MobileServiceHelper.GetBillTypeList(this.Context, this.Context.UserId, "MOB_WFDoneList");

            if (!StringUtils.IsEmpty(objectTypeIds))
            {
                fillter += string.Format(" and (FOBJECTTYPEID in ({0}))", objectTypeIds);
                fillter += GetSearchFilter();
            }
            else
            {
                fillter += " and 1=0";
            }

            queryTodoParam.FilterClauseWihtKey = fillter;
            queryTodoParam.OrderByClauseWihtKey = " FCOMPLETEDTIME Desc ";
            var dyosTodo = QueryServiceHelper.GetDynamicObjectCollection(this.Context, queryTodoParam);
            if (dyosTodo.Count > 0 && !StringUtils.IsEmpty(this._filterData.Keyword))
            {
                this.SetHistoryCookie(this._filterData.Keyword);
            }
            return dyosTodo;
        }

        /// <summary>
        /// Queries process instances the user originated; the allowed ids from the running and
        /// completed lists are merged and matched against Fprocdefid.
        /// </summary>
        private DynamicObjectCollection GetMyList()
        {
            var queryTodoParam = new QueryBuilderParemeter();

            queryTodoParam.FormId = "WF_MyProcInst";
            queryTodoParam.SelectItems.Add(new SelectorItemInfo("FOriginatorId"));
            queryTodoParam.SelectItems.Add(new SelectorItemInfo("FProcInstId"));
            queryTodoParam.SelectItems.Add(new SelectorRefItemInfo("FObjectTypeId.FName"));
            queryTodoParam.SelectItems.Add(new SelectorItemInfo("FNumber"));
            queryTodoParam.SelectItems.Add(new SelectorItemInfo("FProcInstCreateTime"));
            queryTodoParam.SelectItems.Add(new SelectorItemInfo("FSummary"));
            queryTodoParam.SelectItems.Add(new SelectorItemInfo("FStatus"));
            queryTodoParam.SelectItems.Add(new SelectorItemInfo("FActivityName"));
            queryTodoParam.SelectItems.Add(new SelectorItemInfo("FReceiverNames"));

            string fillter = string.Format(" FORIGINATORID = {0}", this.Context.UserId);

            string isNotEndedBillTypes = MobileServiceHelper.GetBillTypeList(this.Context, this.Context.UserId, "MOB_WFRunningList");
            string isEndBillTypes = MobileServiceHelper.GetBillTypeList(this.Context, this.Context.UserId, "MOB_WFCompletedList");
            // Trim(',') removes the joining comma when one side is empty: "" and "12,15" give
            // "12,15", and two empty lists give "", which leads to the 1=0 branch.
            string objectTypeIds = (isNotEndedBillTypes + "," + isEndBillTypes).Trim(',');

            if (!StringUtils.IsEmpty(objectTypeIds))
            {
                fillter += string.Format(" and (Fprocdefid in ({0}))", objectTypeIds);
                fillter += GetSearchFilter();
            }
            else
            {
                fillter += " and 1=0";
            }

            queryTodoParam.FilterClauseWihtKey = fillter;
            queryTodoParam.OrderByClauseWihtKey = " FProcInstCreateTime Desc ";
            var dyosTodo = QueryServiceHelper.GetDynamicObjectCollection(this.Context, queryTodoParam);

            if (dyosTodo.Count > 0 && !StringUtils.IsEmpty(this._filterData.Keyword))
            {
                this.SetHistoryCookie(this._filterData.Keyword);
            }

            return dyosTodo;
        }
        /// <summary>
        /// Builds extra filter clauses from _filterData; each clause starts with " and " so the
        /// result can be appended directly to a base filter, and an empty filter yields "".
        /// </summary>
        private string GetSearchFilter()
        {
            string filter = string.Empty;

            // The started-by-me tab searches the summary and process creation time; the other tabs
            // use content and task creation time.
            string filterField = _wfType == WorkFlowType.Mine ? "FSummary" : "FContent";
            string dateField = _wfType == WorkFlowType.Mine ? "FProcInstCreateTime" : "FCREATETIME";
            string objectTypeField = "FOBJECTTYPEID";

            if (!string.IsNullOrWhiteSpace(this._filterData.Keyword))
            {
                // Keywords split on spaces and slashes, and every token must match number or text:
                // "abc/12 x" gives three AND-ed LIKE clauses; single quotes are doubled.
                var keywords = this._filterData.Keyword.Split(new char[] { ' ', '/' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var t in keywords)
                {
                    filter += string.Format(" and (FNUMBER like '%{0}%' OR {1} like '%{0}%') ", t.Replace("'", "''"), filterField);
                }
            }

            // Each time range is half-open, start inclusive and end exclusive, so a record exactly
            // at the end boundary belongs to the next period.
            if (!ObjectUtils.IsNullOrEmpty(this._filterData.TimeType))
            {
                var sysTime = TimeServiceHelper.GetSystemDateTime(this.Context);
                switch (this._filterData.TimeType)
                {
                    case enumTimetype.Day:
                        {
                            // Day range runs from the system date to the server's next day, both
                            // written with the current culture's short date pattern.
                            string fStartTime = sysTime.ToShortDateString();
                            string fEndTime = DateTime.Today.AddDays(1).ToShortDateString();
                            filter += " and " + dateField + " >= {TS '" + fStartTime + "' } AND " + dateField + " < {TS '" + fEndTime + "' } ";
                            break;
                        }
                    case enumTimetype.Week:
                        {
                            DateTime dtIn = sysTime;
                            // DayOfWeek counts Sunday as 0, so on a Wednesday (3) the range starts
                            // 3 days back on Sunday and ends 4 days ahead on the next Sunday.
                            int dayOfWeek = Convert.ToInt32(dtIn.DayOfWeek);
                            string fStartTime = dtIn.AddDays(-dayOfWeek).ToShortDateString();
                            string fEndTime = dtIn.AddDays(7 - dayOfWeek).ToShortDateString();
                            filter += " and " + dateField + " >= {TS '" + fStartTime + "' } AND " + dateField + " < {TS '" + fEndTime + "' } ";
                            break;
                        }
                    case enumTimetype.Month:
                        {
                            // Month range starts on day 01 of the system month and ends on day 01
                            // of the following month; AddMonths rolls December into January of the
                            // next year.
                            string fStartTime = sysTime.ToString("yyyy-MM") + "-01";
                            var fEndTime = sysTime;
                            fEndTime = fEndTime.AddMonths(1);
                            string fEndDateStr = fEndTime.ToString("yyyy-MM") + "-01";
                            filter += " and " + dateField + " >= {TS '" + fStartTime + "' } AND " + dateField + " < {TS '" + fEndDateStr + "' } ";
                            break;
                        }
                }
            }

            if (!StringUtils.IsEmpty(this._filterData.BillStatus))
            {
                // Status is compared as a quoted string with single quotes doubled.
                filter += " and FSTATUS = '" + this._filterData.BillStatus.Replace("'", "''") + "'";
            }
            if (this._filterData.BillTypeList != null && this._filterData.BillTypeList.Count > 0)
            {
                // Each selected type is quoted and escaped: ["A","B"] becomes " and (FOBJECTTYPEID
                // in ('A','B'))", and a null entry becomes ''.
                filter += " and (" + objectTypeField + " in ('" + string.Join("','", this._filterData.BillTypeList.Select(x => (x ?? string.Empty).Replace("'", "''"))) + "'))";
            }

            return filter;
        }
        #endregion

        #region 绑定单据状态
        /// <summary>
        /// Writes the current status filter back into the combo so the control matches _filterData
        /// after a filter is cleared.
        /// </summary>
        private void BindObjectStatus()
        {
            this.Model.SetValue("FObjectStatusMine", this._filterData.BillStatus);
            this.View.UpdateView("FObjectStatusMine");
        }
        #endregion

        #region 绑定单据日期
        /// <summary>
        /// Fills the date combo for the current tab with Day, Week and Month options whose values
        /// match enumTimetype names, so DataChanged can parse them back with Enum.Parse.
        /// </summary>
        private void BindObjectDate()
        {
            ComboFieldEditor combo = this.View.GetControl<ComboFieldEditor>("FObjectDate" + this._wfType);

            List<EnumItem> comboItems = new List<EnumItem>();

            EnumItem dayItem = new EnumItem(new DynamicObject(EnumItem.EnumItemType))
            {
                EnumId = "Day",
                Value = "Day",
                Caption = new LocaleValue(ResManager.LoadKDString("今天", "00215573030031987", SubSystemType.WF))
            };
            comboItems.Add(dayItem);

            EnumItem weekItem = new EnumItem(new DynamicObject(EnumItem.EnumItemType))
            {
                EnumId = "Week",
                Value = "Week",
                Caption = new LocaleValue(ResManager.LoadKDString("本周", "00215573030031988", SubSystemType.WF))
            };
            comboItems.Add(weekItem);

            EnumItem monthItem = new EnumItem(new DynamicObject(EnumItem.EnumItemType))
            {
                EnumId = "Month",
                Value = "Month",
                Caption = new LocaleValue(ResManager.LoadKDString("本月", "00215573030031989", SubSystemType.WF))
            };
            comboItems.Add(monthItem);

            combo.SetComboItems(comboItems);
            this.Model.SetValue("FObjectDate" + this._wfType, this._filterData.TimeType);
        }
        #endregion

        #region 绑定单据类型
        /// <summary>
        /// Loads the bill types the user may see for the current tab into that tab's combo and
        /// reselects the filtered types as a comma-joined value, the same format DataChanged
        /// splits.
        /// </summary>
        private void BindObjectType()
        {
            ComboFieldEditor combo = this.View.GetControl<ComboFieldEditor>("FObjectType" + this._wfType);
            List<EnumItem> comboItems = new List<EnumItem>();

            // Starting from an empty array means a tab value matching none of the branches
            // produces an empty combo instead of a null reference.
            JSONArray objectTypes = new JSONArray();
            if (this._wfType == WorkFlowType.Todo)
            {
                objectTypes = MobileServiceHelper.GetObjectTypeByUser(this.Context, this.Context.UserId, "MOB_WFTodoList");
            }
            if (_wfType == WorkFlowType.Done)
            {
                objectTypes = MobileServiceHelper.GetObjectTypeByUser(this.Context, this.Context.UserId, "MOB_WFDoneList");
            }
            if (_wfType == WorkFlowType.Mine)
            {
                objectTypes = MobileServiceHelper.GetObjectTypeByUser(this.Context, this.Context.UserId, "MOB_WFMyList");
            }
            foreach (JSONObject objectType in objectTypes)
            {
                var objectTypeItem = new EnumItem(new DynamicObject(EnumItem.EnumItemType))
                {
                    EnumId = objectType["DocTypeID"].ToString(),
                    Value = objectType["DocTypeID"].ToString(),
                    Caption = new LocaleValue(objectType["DocTypeName"].ToString())
                };
                comboItems.Add(objectTypeItem);
            }

            combo.SetComboItems(comboItems);
            this.Model.SetValue("FObjectType" + this._wfType, string.Join(",", this._filterData.BillTypeList));
            this.View.UpdateView("FObjectType" + this._wfType);
        }

        /// <summary>
        /// Fills the type combo with process definitions from two sources ("1" and "2"), merged,
        /// with duplicates by FId dropped so the first name seen is kept.
        /// </summary>
        private void BindProcdefID()
        {
            ComboFieldEditor combo = this.View.GetControl<ComboFieldEditor>("FObjectType" + this._wfType);
            List<EnumItem> comboItems = new List<EnumItem>();

            JSONArray procdefListTodo = MobileServiceHelper.GetProcdefNameByUser(this.Context, this.Context.UserId, "1");
            JSONArray procdefListMy = MobileServiceHelper.GetProcdefNameByUser(this.Context, this.Context.UserId, "2");
            JSONArray procdefList = new JSONArray();
            procdefList.AddRange(procdefListTodo);
            procdefList.AddRange(procdefListMy);
            foreach (JSONObject procdef in procdefList)
            {
                // Counting existing items with the same FId is what prevents a definition present
                // in both lists from appearing twice.
                var count = comboItems.Count(x => x.EnumId == procdef["FId"].ToString());
                if (count <= 0)
                {
                    var procDefItem = new EnumItem(new DynamicObject(EnumItem.EnumItemType))
                    {
                        EnumId = procdef["FId"].ToString(),
                        Value = procdef["FId"].ToString(),
                        Caption = new LocaleValue(procdef["FName"].ToString())
                    };
                    if (!comboItems.Contains(procDefItem))
                    {
                        comboItems.Add(procDefItem);
                    }
                    
                }
            }

            combo.SetComboItems(comboItems);
            this.Model.SetValue("FObjectType" + this._wfType, string.Join(",", this._filterData.BillTypeList));
            this.View.UpdateView("FObjectType" + this._wfType);
        }
        #endregion

        #region 绑定搜索行列表
        /// <summary>
        /// Rebuilds the history entry of the current tab from the cookie, newest keyword first, one
        /// row per keyword.
        /// </summary>
        private void BindHistory()
        {
            var history = GetHistoryCookie();
            this.Model.DeleteEntryData("FHistory" + this._wfType);
            foreach (var item in history)
            {
                var lastIndex = this.Model.GetEntryRowCount("FHistory" + this._wfType);
                this.Model.CreateNewEntryRow("FHistory" + this._wfType);
                this.Model.SetValue("FHistoryKeyword" + this._wfType, item, lastIndex);
            }
            this.View.UpdateView("FHistory" + this._wfType);
        }
        #endregion

        #endregion

        #region 1 辅助方法

        /// <summary>
        /// 获取业务状态名称
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private string GetObjectStatusName(object key)
        {
            // Every tab resolves status names through the FObjectStatusMine combo; the key is
            // matched with Equals against the item values, so its type must match theirs, and an
            // unknown status returns an empty string.
            var fieldFStatus = this.View.BusinessInfo.GetField("FObjectStatusMine");
            var fieldT = fieldFStatus as ComboField;
            var t = (EnumObject)fieldT.EnumObject;
            EnumItem item = t.Items.FirstOrDefault(p => p.Value.Equals(key));
            if (item == null)
            {
                return string.Empty;
            }
            return item.Caption.ToString();
        }
        /// <summary>
        /// Rebinds only the active tab's list, then leaves batch mode so checkboxes and the batch
        /// menu are reset after every refresh.
        /// </summary>
        private void RefreshList()
        {
            if (this._wfType == WorkFlowType.Todo)
            {
                BindMobileListTodo();
            }
            if (_wfType == WorkFlowType.Done)
            {
                BindMobileListDone();
            }
            if (_wfType == WorkFlowType.Mine)
            {
                BindMobileListMine();
            }

            this.CreateTabMenu(false);
        }
        #endregion

        #region 3 事件监听

        #region 界面事件
        /// <summary>
        /// Switching tabs discards all filters, sets _wfType from the tab index (0 to-do, 1 done, 2
        /// mine) and binds that tab's list, combos and history.
        /// </summary>
        public override void TabItemSelectedChange(TabItemSelectedChangeEventArgs e)
        {
            base.TabItemSelectedChange(e);
            this._filterData = new FilterData();
            if (e.TabIndex == 0)
            {
                this._wfType = WorkFlowType.Todo;
                this.BindMobileListTodo();
                this.BindObjectType();
                this.BindHistory();
            }
            if (e.TabIndex == 1)
            {
                this._wfType = WorkFlowType.Done;
                this.BindMobileListDone();
                this.BindObjectType();
                this.BindHistory();
                this.CreateTabMenu(false);
            }
            if (e.TabIndex == 2)
            {
                this._wfType = WorkFlowType.Mine;
                this.BindMobileListMine();
                this.BindObjectStatus();
                this.BindObjectType();
                this.BindHistory();
                this.CreateTabMenu(false);
            }
            // Runs after _wfType is updated, so it clears the keyword box of the newly selected
            // tab.
            this.Model.SetValue("FKeyword" + this._wfType, string.Empty);
        }


        /// <summary>
        /// Rebinds the current list, the type combo and the history whenever the client asks for
        /// entry data.
        /// </summary>
        public override void GetEntryData(GetEntryDataEventArgs e)
        {
            base.GetEntryData(e);
            this.RefreshList();
            this.BindObjectType();
            this.BindHistory();
        }

        /// <summary>
        /// Handles client requests by key: PreLoad fills the done and mine lists ahead of time;
        /// KeyboardSearch applies the typed keyword; the three Object* keys each clear one filter,
        /// rebind and ask the client page to refresh.
        /// </summary>
        public override void AfterMobileClientRequest(MobileClientRequestEventArgs args)
        {
            if (StringUtils.EqualsIgnoreCase(args.Key, "PreLoad"))
            {
                this.BindMobileListDone();
                this.BindMobileListMine();
            }
            if (StringUtils.EqualsIgnoreCase(args.Key, "KeyboardSearch"))
            {
                // A null keyword field is treated as an empty keyword; the value is mirrored into
                // the hidden field so the client keeps it.
                this._filterData.Keyword = (this.Model.GetValue("FKeyword" + this._wfType)) != null ? this.Model.GetValue("FKeyword" + this._wfType).ToString() : string.Empty;
                this.Model.SetValue("FKeyHidden" + this._wfType, this._filterData.Keyword);
                this.View.UpdateView("FKeyHidden" + this._wfType);
                this.RefreshList();
                this.BindHistory();
            }
            if (StringUtils.EqualsIgnoreCase(args.Key, "ObjectStatus"))
            {
                this._filterData.BillStatus = string.Empty;
                this.RefreshList();
                this.BindObjectStatus();
                this.View.InvokeMobileClientJsMethod("MOB_WfListEditTpl.RefreshPage", string.Empty);
            }
            if (StringUtils.EqualsIgnoreCase(args.Key, "ObjectDate"))
            {
                this._filterData.TimeType = enumTimetype.All;
                this.RefreshList();
                this.BindObjectDate();
                this.View.InvokeMobileClientJsMethod("MOB_WfListEditTpl.RefreshPage", string.Empty);
            }
            if (StringUtils.EqualsIgnoreCase(args.Key, "ObjectType"))
            {
                // Removes only the one type sent by the client, the first matching occurrence; an
                // absent value leaves the list unchanged.
                this._filterData.BillTypeList.Remove(args.Value.ToString());
                this.RefreshList();
                this.BindObjectType();
                this.View.InvokeMobileClientJsMethod("MOB_WfListEditTpl.RefreshPage", string.Empty);
            }
        }

        /// <summary>
        /// FBatch enters batch mode on the first press and toggles select-all/clear on later
        /// presses; FCancel leaves it; FApproval starts batch approval.
        /// </summary>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.Key, "FBatch"))
            {
                if (!this._isMulSelected)
                {
                    this.CreateTabMenu(true);
                }
                else
                {
                    this.SelectAllOrClear();
                }
            }
            if (StringUtils.EqualsIgnoreCase(e.Key, "FCancel"))
            {
                this.CreateTabMenu(false);
            }
            if (StringUtils.EqualsIgnoreCase(e.Key, "FApproval"))
            {
                this.DoBatchApproval();
            }
            // Toggling the extra filter panel also resizes FBEntity from its layout height: with
            // the panel visible a height of 500 becomes 526 as it hides, otherwise 500 becomes
            // 495; the return skips the remaining button checks.
            if (StringUtils.EqualsIgnoreCase(e.Key, "FObjectMore" + this._wfType))
            {
                bool visible = this.View.GetControl("FPositionLayout").Visible;
                int beforeScreenH = int.Parse(this.View.LayoutInfo.GetAppearance("FBEntity").Height.ToString());
                int fTopMoreH = int.Parse(this.View.LayoutInfo.GetAppearance("FTopMore").Height.ToString());
                int afterScreenH = visible ? beforeScreenH + 26 : beforeScreenH - 5;
                this.View.GetControl("FBEntity").SetCustomPropertyValue("height", afterScreenH);
                this.View.GetControl("FPositionLayout").Visible = !visible;
                return;
            }
            // 更新数据
            if (StringUtils.EqualsIgnoreCase(e.Key, "FButton" + this._wfType))
            {
                // The search button reads the keyword, mirrors it to the hidden field, rebinds and
                // records history the same way KeyboardSearch does, then refreshes the client
                // page.
                this._filterData.Keyword = (this.Model.GetValue("FKeyword" + this._wfType)) != null ? this.Model.GetValue("FKeyword" + this._wfType).ToString() : string.Empty;
                this.Model.SetValue("FKeyHidden" + this._wfType, this._filterData.Keyword);
                this.View.UpdateView("FKeyHidden" + this._wfType);
                this.RefreshList();
                this.BindHistory();
                this.View.InvokeMobileClientJsMethod("MOB_WfListEditTpl.RefreshPage", string.Empty);
            }
        }

        #endregion

        #region 数据监听
        /// <summary>
        /// Only copies the changed combo value into _filterData; the list is rebound later by the
        /// search, filter-clear or refresh paths.
        /// </summary>
        public override void DataChanged(DataChangedEventArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FObjectStatusMine"))
            {
                var billStatus = this.Model.GetValue("FObjectStatusMine").ToString();
                if (!StringUtils.IsEmpty(billStatus))
                {
                    this._filterData.BillStatus = billStatus;
                }
                else
                {
                    this._filterData.BillStatus = string.Empty;
                }
            }
            if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FObjectDate" + this._wfType))
            {
                var timeType = this.Model.GetValue("FObjectDate" + this._wfType).ToString();
                if (!StringUtils.IsEmpty(timeType))
                {
                    // Enum.Parse needs an enumTimetype member name, which the Day, Week and Month
                    // values from BindObjectDate provide; an empty selection means All.
                    this._filterData.TimeType = (enumTimetype)Enum.Parse(typeof(enumTimetype), timeType);
                }
                else
                {
                    this._filterData.TimeType = enumTimetype.All;
                }
            }
            if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FObjectType" + this._wfType))
            {
                var filed = this.Model.GetValue("FObjectType" + this._wfType).ToString();
                if (!StringUtils.IsEmpty(filed))
                {
                    // The combo value is comma-separated: "A,B" becomes ["A","B"], replacing the
                    // previous list; an empty value clears it.
                    List<string> labelArr = new List<string>(filed.Split(','));
                    this._filterData.BillTypeList = labelArr;
                    return;
                }
                else
                {
                    this._filterData.BillTypeList.Clear();
                }
            }
        }
        #endregion

        #region 其他事件
        /// <summary>
        /// Double-clicking a list row opens its detail form, while in batch mode it only rebuilds
        /// the batch menu so the selected count stays current; a history row reruns that keyword.
        /// </summary>
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            base.EntityRowDoubleClick(e);
            if (StringUtils.EqualsIgnoreCase(e.Key, "FMobileList" + this._wfType))
            {
                if (this._isMulSelected)
                {
                    CreateTabMenu(true);
                    return;
                }
                // Event rows are one-based while model values are zero-based, so Row 1 reads index
                // 0.
                int index = e.Row - 1;
                var assignId = this.Model.GetValue("FMsgKey" + this._wfType, index).ToString();
                string pKey = "";
                var param = new MobileShowParameter();
                // To-do and done rows open by assignment id; started-by-me rows open by process
                // instance id, and the detail form id and primary key come back through pKey.
                if (this._wfType != WorkFlowType.Mine)// 按任务单打开
                {
                    param.FormId = BillDetailUtils.GetNewBillDetailFormId(this.Context, assignId, out pKey);
                    param.CustomParams.Add("AssignId", assignId);
                }
                else // 按流程单打开
                {
                    param.FormId = BillDetailUtils.GetNewBillDetailFormIdByInstId(this.Context, assignId, out pKey);
                    param.CustomParams.Add("InstId", assignId);
                }
                param.ParentPageId = this.View.PageId;
                param.PKey = pKey;
                param.SyncCallBackAction = false;
                param.Status = OperationStatus.VIEW;
                // The list form id tells the detail page which list the row came from; for the
                // mine tab it depends on the row status.
                var listFormId = this.GetFormId(index);
                param.CustomParams.Add("ListFormId", listFormId);

                MobileHelper.SetFilterParameter(this._filterData, param);
                // After the detail form closes, the list, types and history are rebound so
                // processed tasks disappear or change status.
                this.View.ShowForm(param, res =>
                {
                    this.RefreshList();
                    this.BindObjectType();
                    this.BindHistory();
                });
            }
            if (StringUtils.EqualsIgnoreCase(e.Key, "FHistory" + this._wfType))
            {
                // Rows are indexed into the same cookie-derived list BindHistory used, so row N
                // maps to the Nth newest keyword.
                var history = this.GetHistoryCookie();
                this._filterData.Keyword = history[e.Row - 1];
                this.Model.SetValue("FKeyword" + this._wfType, this._filterData.Keyword);
                this.View.UpdateView("FKeyword" + this._wfType);

                this.Model.SetValue("FKeyHidden" + this._wfType, this._filterData.Keyword);
                this.View.UpdateView("FKeyHidden" + this._wfType);
                this.RefreshList();
                this.BindHistory();
                this.View.InvokeMobileClientJsMethod("MOB_WfListEditTpl.RefreshPage", string.Empty);
            }
        }
        #endregion

        #region 批量
        /// <summary>
        /// 创建标签页菜单按钮
        /// </summary>
        /// <param name="isClickBatched"></param>
        private void CreateTabMenu(bool isClickBatched)
        {
            if (isClickBatched) // 点击批量光标起作用
            {
                // Checkboxes are switched on only when entering batch mode; later calls just
                // rebuild the menu.
                if (!this._isMulSelected)
                {
                    this.View.GetControl<MobileListViewControl>("FMobileListTodo").SetCustomPropertyValue("MobileListIsShowCheckBox", true);
                }
                this._isMulSelected = true;
                this.View.GetControl("FTabMenuField").Visible = true;
                List<BaseTabMenu> tabMenuItems = new List<BaseTabMenu>();
                BaseTabMenu t1 = new BaseTabMenu();
                t1.Id = "FCancel";
                t1.Key = "FCancel";
                t1.Caption = new LocaleValue(ResManager.LoadKDString("取消","002406000001926",SubSystemType.WF));
                t1.Type = "click";
                tabMenuItems.Add(t1);
                BaseTabMenu t2 = new BaseTabMenu();
                t2.Id = "FSelect";
                t2.Key = "FSelect";
                // The caption reflects the selection at the moment of the call, so this method is
                // called again after selection changes to update "selected N".
                var count = this.View.GetControl<MobileListViewControl>("FMobileListTodo").GetSelectedRows().Length;
                t2.Caption = new LocaleValue(string.Format(ResManager.LoadKDString("已选中 {0} 张", "002406030031829", SubSystemType.WF), count));
                t2.Type = "click";
                tabMenuItems.Add(t2);

                BaseTabMenu t3 = new BaseTabMenu();
                t3.Id = "FApproval";
                t3.Key = "FApproval";
                t3.Caption = new LocaleValue(ResManager.LoadKDString("批量审批","002406000001925",SubSystemType.WF));
                t3.Type = "click";
                tabMenuItems.Add(t3);
                // The menu items are serialized to a JSON string because the tab menu control
                // takes its items through a custom property.
                string jsonStr = BaseMenuManager.ParseToString(tabMenuItems);

                this.View.GetControl("FTabMenuField").SetCustomPropertyValue("TabMenuValue", jsonStr);
                this.View.GetControl("FMobileListTodo").SetCustomPropertyValue("isPullFresh", false);
                return;
            }
            this.View.GetControl<MobileListViewControl>("FMobileListTodo").SetCustomPropertyValue("MobileListIsShowCheckBox", false);
            this._isMulSelected = false;
            this.View.GetControl("FTabMenuField").Visible = false;

            List<BaseTabMenu> tabMenuItems1 = new List<BaseTabMenu>();
            // Serializing an empty list clears the menu buttons.
            string jsonStr1 = BaseMenuManager.ParseToString(tabMenuItems1);
            this.View.GetControl("FTabMenuField").SetCustomPropertyValue("TabMenuValue", jsonStr1);


            var selectedRows = new List<int>();
            this.View.GetControl<MobileListViewControl>("FMobileListTodo").SetSelectRows(selectedRows.ToArray());
            this.View.GetControl("FMobileListTodo").SetCustomPropertyValue("isPullFresh", true);

        }

        /// <summary>
        /// Selects every loaded row unless that many are already selected, in which case it clears
        /// the selection; loaded rows are (page index + 1) × page size capped by the total, e.g.
        /// page index 1, 20 rows per page, 30 total gives min(40, 30) = 30.
        /// </summary>
        private void SelectAllOrClear()
        {
            var selectedRows = View.GetControl<MobileListViewControl>("FMobileListTodo").GetSelectedRows();
            var listModel = View.GetEntryState("FMobileListTodo");
            int currentCount = (listModel.CurrentPageIndex + 1) * listModel.PageRows;
            //如果缓存的数据小于总数，则取缓存的数据
            currentCount = Math.Min(currentCount, this._totalRowCount);

            // A null selection falls through to the clear branch; selected indices are zero-based,
            // 0 to currentCount − 1.
            if (selectedRows != null && selectedRows.Length < currentCount)
            {
                var selectedRow = new List<int>();
                for (int i = 0; i < currentCount; i++)
                {
                    selectedRow.Add(i);
                }
                this.View.GetControl<MobileListViewControl>("FMobileListTodo").SetSelectRows(selectedRow.ToArray());
            }
            else
            {
                var selectedRow = new List<int>();
                this.View.GetControl<MobileListViewControl>("FMobileListTodo").SetSelectRows(selectedRow.ToArray());
            }
            // Rebuilds the menu so the selected-count caption matches the new selection.
            this.CreateTabMenu(true);

        }

        /// <summary>
        /// 执行批量审批
        /// </summary>
        private void DoBatchApproval()
        {
            // Selected rows are used directly as zero-based model indices to read each assignment
            // id.
            var selectedRows = this.View.GetControl<MobileListViewControl>("FMobileListTodo").GetSelectedRows();
            if (selectedRows != null && selectedRows.Length > 0)
            {
                List<string> selectedAssignIdsStr = new List<string>();
                foreach (int s in selectedRows)
                {
                    selectedAssignIdsStr.Add(this.Model.GetValue("FMsgKeyTodo", s).ToString());
                }

                // 过滤掉不支持批量处理的数据
                selectedAssignIdsStr = AssignmentServiceHelper.GetBatchDealAssigns(this.Context, selectedAssignIdsStr);
                if (selectedAssignIdsStr == null || selectedAssignIdsStr.Count <= 0)
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("所选待办任务均不允许批量处理，请逐条任务进行详细处理。", "002406000004395", SubSystemType.WF), "");
                    return;
                }

                // Fetches the current batch data for the remaining ids; an empty result means the
                // tasks changed state meanwhile, so an error is shown and the view refreshed.
                GetBatchAssignIdsResult assignIdsResult = AssignmentServiceHelper.GetBatchAssignIds(this.Context, this.Context.UserId, selectedAssignIdsStr);

                if (assignIdsResult == null || assignIdsResult.BatchAssignList.Count == 0)
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("所选待办任务状态已经更新，不允许处理", "002406030017305", SubSystemType.WF), ResManager.LoadKDString("待办任务批量处理失败", "002406030017308", SubSystemType.WF));
                    this.View.Refresh();
                    return;
                }
                // Opens the batch edit form with the batch data as a complex parameter; when it
                // closes, batch mode ends and the to-do list, types and history are rebound.
                var showParam = new MobileShowParameter();
                showParam.FormId = "MOB_XWFBatchEdit";
                showParam.CustomParams.Add("ListFormId", "MOB_WFTodoList");
                showParam.SyncCallBackAction = false;
                showParam.CustomComplexParams.Add("wfMobBatchAssignList", assignIdsResult);
                MobileHelper.SetFilterParameter(_filterData, showParam);
                this.View.ShowForm(showParam, res =>
                {
                    this.CreateTabMenu(false);
                    this.BindMobileListTodo();
                    this.BindObjectType();
                    this.BindHistory();
                });
            }
            else
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请先选择需要处理的任务。","002406000002486",SubSystemType.WF), "");
            }
        }
        #endregion

        #region 模式
        /// <summary>
        /// Maps the active tab, and for the mine tab the row's raw status, to the list form id
        /// passed to the detail page; to-do is the default.
        /// </summary>
        private string GetFormId(int rowIndex)
        {
            string formId = "MOB_WFTodoList";
            if (this._wfType == WorkFlowType.Done)
            {
                formId = "MOB_WFDoneList";
            }
            if (this._wfType == WorkFlowType.Mine)
            {
                var status = this.Model.GetValue("FMsgStatusMine", rowIndex).ToString();
                if (status == "1" || status == "4") // 已结束和已撤销
                {
                    formId = "MOB_WFCompletedList";
                }
                else
                {
                    formId = "MOB_WFRunningList";
                }
            }
            return formId;
        }
        #endregion


        #region 搜索历史
        /// <summary>
        /// The cookie stores keywords oldest first, separated by '$'; reversing and taking five
        /// gives the newest five newest first, e.g. "a$b$c$d$e$f" yields f, e, d, c, b.
        /// </summary>
        private List<string> GetHistoryCookie()
        {
            if (HttpContext.Current != null)
            {
                // 读取cookie
                var cookie = HttpContext.Current.Request.Cookies[_wfHistory + this._wfType];
                if (cookie != null && !StringUtils.IsEmpty(cookie.Value))
                {
                    // 获取最近5次的cookie
                    this._wfHistoryList = cookie.Value.Split('$').Reverse().Take(5).ToList();
                }
                else
                {
                    this._wfHistoryList = new List<string>();
                }
            }

            return this._wfHistoryList;
        }

        /// <summary>
        /// Records a keyword in the current tab's cookie; the stored list is not trimmed here,
        /// GetHistoryCookie shows only the last five.
        /// </summary>
        private void SetHistoryCookie(string keyword)
        {
            if (HttpContext.Current == null)
            {
                return;
            }

            var cookie = HttpContext.Current.Request.Cookies[_wfHistory + this._wfType];

            if (cookie != null && !StringUtils.IsEmpty(cookie.Value))
            {
                var cookieList = cookie.Value.Split('$').ToList();

                // Removing an existing copy before adding moves a repeated keyword to the end:
                // "a$b$c" with "a" becomes "b$c$a", so each keyword appears once.
                if (cookieList.Contains(keyword))
                {
                    cookieList.Remove(keyword);
                }

                // 将keyword放到末尾
                cookieList.Add(keyword);
                cookie.Value = string.Join("$", cookieList);
                HttpContext.Current.Response.Cookies.Add(cookie);
            }
            else
            {
                // First keyword for this tab: a new cookie holding just that keyword, kept for one
                // year.
                cookie = new HttpCookie(_wfHistory + this._wfType);
                cookie.Expires = DateTime.Now.AddYears(1); // 过期时间 一年
                cookie.Value = keyword;
                HttpContext.Current.Response.Cookies.Add(cookie);
            }
        }
        #endregion

        #endregion
    }

}
