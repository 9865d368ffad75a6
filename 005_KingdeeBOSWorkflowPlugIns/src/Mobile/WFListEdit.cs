/*
 * Runs a mobile workflow list page with three tabs: to-do assignments, handled assignments, and
 * processes the current user started. For each tab there is a query method and a bind method. The
 * query method builds a filtered query: the current user, object types limited to the mobile scope
 * through a table-valued parameter join, and the keyword, status and type held in _filterData. The
 * bind method clears and rebuilds that tab's entry rows and collects per-row display formats.
 * _wfType decides which tab the shared helpers act on, because control keys and cookie names are
 * built by appending the enum name. UI events update or reset _filterData and then rebind through
 * RefreshList, BindObjectType and BindHistory. Batch mode adds checkboxes and a bottom menu to the
 * to-do list, and search keywords are kept in per-tab cookies.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.Metadata;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity.Menu;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Mobile.PlugIn.Args;
using Kingdee.BOS.Mobile.PlugIn.ControlModel;
using Kingdee.BOS.Mobile.ServiceHelper;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper.Verifiers;
using Kingdee.BOS.Web;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{

    /// <summary>
    /// 工作流-业务审批列表插件
    /// </summary>
    [Description("工作流-业务审批列表插件")]
    public class WFListEdit : AbstractMobilePlugin
    {
        // cookies名称
        const string _wfHistory = "kingdee_wf_history";

        // 列表总行数
        private int _totalRowCount = 0;

        /// <summary>
        /// Current search state: keyword, status and object type list. GetSearchFilter reads it, it
        /// is handed to the detail and batch forms, and TabItemSelectedChange replaces it with a
        /// new instance so filters do not carry over between tabs.
        /// </summary>
        FilterData _filterData = new FilterData();

        // 记录页面数据类型
        private WorkFlowType _wfType;

        // 判断是否为批量选择状态
        private Boolean _isMulSelected;

        /// <summary>
        /// Image lookup keyed by originator id as a string. Each bind method overwrites it, and
        /// rows whose originator has no entry fall back to the default logo.
        /// </summary>
        JSONObject _userPhotos = new JSONObject();

        /// <summary>
        /// Holds the last list read by GetHistoryCookie. When there is no HttpContext,
        /// GetHistoryCookie returns this as it already stands, which starts out empty.
        /// </summary>
        List<string> _wfHistoryList = new List<string> { };

        /// <summary>
        /// Backing field for the lazily created provider below.
        /// </summary>
        private MobileXTProvider _mobileXTProviderHelpr;

        /// <summary>
        /// The getter creates the provider from the view context on first use and reuses it after
        /// that. The setter lets another instance be put in its place.
        /// </summary>
        public MobileXTProvider MobileXTProviderHelpr
        {
            get
            {
                // Created only once, so every later photo lookup on this page shares one provider.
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

        /// <summary>
        /// 界面初始化
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            // When this helper returns true, initialization stops here, and the page class names
            // and HTML template below are not applied.
            if (Kingdee.BOS.Mobile.ServiceHelper.MobileServiceHelper.ShowWfTodoListFormbyVersion(this.Context, this.View))
            {
                return;
            }

            LoadHtmlTemplate();
        }

        /// <summary>
        /// 【前端渲染】。 加载html模板，传入数据
        /// </summary>
        private void LoadHtmlTemplate()
        {
            // These class names and the bottom-menu wrapper class hook the page into the
            // client-side template styling loaded next.
            View.SetActivePageClassName("kd-mob-wflist");
            View.SetActivePageClassName("kd-mob-xwf-listfilter");
            View.SetControlCustomProperty("FTABMENUFIELD", "className", "kd-mob-xwf-bottom-menu-wrap");
            // The second argument carries dynamic content for the JS template. Here it is empty.
            View.AddHtmlFragments("../mobile/template/wf/wfListEditTpl.html",
                // JS模板里面需要用到的动态内容，可以通过下面方法传入
                "");
        }

        /// <summary>
        /// The first binding runs before any tab event, so _wfType still holds the enum's default
        /// value. That default decides which combo, history grid and cookie BindObjectType and
        /// BindHistory use here.
        /// </summary>
        public override void AfterCreateNewData(EventArgs e)
        {
            BindMobileListTodo();
            BindObjectType();
            BindHistory();

            // The batch bottom menu stays hidden until the batch button calls CreateTabMenu(true).
            View.GetControl("FTabMenuField").Visible = false;
        }

        public override void AfterBindData(EventArgs e)
        {
            // Hidden again after every data bind, so a rebind does not show the batch menu outside
            // batch mode.
            View.GetControl("FTabMenuField").Visible = false;

            // The light app verifier runs only when the entry role is XT, compared without regard
            // to case.
            if (StringUtils.EqualsIgnoreCase(View.Context.EntryRole, "XT"))
            {
                LightAppVerifier.Verify(this.View.Context, "10037");  //业务审批列表,10037
            }
        }

        /// <summary>
        ///设置待办列表
        /// </summary>
        private void BindMobileListTodo()
        {
            // Formats from all rows are collected and applied in one setFormat call after the
            // loop. Their Row values are 1-based (index + 1), while SetValue uses the 0-based
            // index.
            List<MobileFormatCondition> formats = new List<MobileFormatCondition>();
            DynamicObjectCollection dataLlist = GetTodoList();
            // All originator ids are gathered first, so the photos come from one provider call and
            // not one call per row.
            List<int> userId = dataLlist.Select(x => Convert.ToInt32(x["FOriginatorId"])).ToList();
            _userPhotos = MobileXTProviderHelpr.GetPersonImgByUserIds(userId);
            // Existing rows are deleted first, so a rebind replaces the list and does not append
            // to it.
            this.Model.DeleteEntryData("FMobileListTodo");
            foreach (DynamicObject dr in dataLlist)
            {
                // The count is read before CreateNewEntryRow, so it is the new row's 0-based
                // index. For example, with 3 rows already present, index is 3 and the new row
                // lands at 3.
                int index = this.Model.GetEntryRowCount("FMobileListTodo");
                this.Model.CreateNewEntryRow("FMobileListTodo");
                string originatorID = dr["FOriginatorId"] != null ? dr["FOriginatorId"].ToString() : string.Empty;
                string key = dr["FASSIGNID"] != null ? dr["FASSIGNID"].ToString() : string.Empty;
                string name = dr["FObjectTypeId_FName"] != null ? dr["FObjectTypeId_FName"].ToString() : string.Empty;
                // FNumber is cut at its last underscore. E.g. "ABC_001_3" shows as "ABC_001". A
                // value with no underscore is shown whole.
                string number = dr["FNumber"] != null ? dr["FNumber"].ToString().Substring(0, dr["FNumber"].ToString().LastIndexOf('_') < 0 ? dr["FNumber"].ToString().Length : dr["FNumber"].ToString().LastIndexOf('_')) : string.Empty;
                // Only the date part is shown, in yyyy-MM-dd form.
                string date = dr["FCreateTime"] != null ? Convert.ToDateTime(dr["FCreateTime"]).ToString("yyyy-MM-dd") : string.Empty;
                string title = dr["FContent"] != null ? dr["FContent"].ToString() : string.Empty;
                // If there is no previous result name, the opinion shows the localized "submitted"
                // text.
                string opinion = dr["FPreResultName"] != null ? dr["FPreResultName"].ToString() : ResManager.LoadKDString("已提交", "002406030037428", SubSystemType.MOB);

                this.Model.SetValue("FKeyTodo", key, index);
                this.Model.SetValue("FNameTodo", name, index);
                this.Model.SetValue("FNumberTodo", number, index);
                this.Model.SetValue("FDateTodo", date, index);
                this.Model.SetValue("FOpinionTodo", opinion, index);

                // 表格的头像图片
                string img = "wf_logo.png";
                // The default logo stays when the lookup came back null or has no entry for this
                // originator.
                if (_userPhotos != null && _userPhotos.Get(originatorID) != null)
                {
                    img = _userPhotos.Get(originatorID).ToString();
                }

                formats.Add(new MobileFormatCondition() { Key = "FHeadImgTodo", Value = img, Row = index + 1 });
                // The assignment id is kept in a hidden column. Double-click and batch approval
                // read it back by row index.
                formats.Add(new MobileFormatCondition() { Key = "FKeyTodo", Visible = false, Row = index + 1 });
                formats.Add(new MobileFormatCondition() { Key = "FTitleTodo", Value = title, Row = index + 1 });

                // Every to-do row gets the same opinion colour. The handled and mine lists switch
                // colours by status.
                string FOpinionTodoForeColor = "85,160,245";
                formats.Add(new MobileFormatCondition() { Key = "FOpinionTodo", ForeColor = FOpinionTodoForeColor, Row = index + 1 });

            }
            View.GetControl<MobileListViewControl>("FMobileListTodo").setFormat(formats);
            View.UpdateView("FMobileListTodo");

            // The tab title appends the row count, e.g. 12 rows gives the localized to-do label
            // followed by "(12)".
            string tabName = $"{ResManager.LoadKDString("待办", "002406030032098", SubSystemType.MOB)}({dataLlist.Count})";
            View.GetControl("FTabTodo").SetCustomPropertyValue("TabPageTitle", tabName);
        }

        /// <summary>
        /// Follows the to-do pattern but reads the handled assignment query, and adds the current
        /// activity, the receivers and the process status.
        /// </summary>
        private void BindMobileListDone()
        {
            List<MobileFormatCondition> formats = new List<MobileFormatCondition>();
            DynamicObjectCollection dataLlist = GetDoneList();
            List<int> userId = dataLlist.Select(x => Convert.ToInt32(x["FOriginatorId"])).ToList();
            _userPhotos = MobileXTProviderHelpr.GetPersonImgByUserIds(userId);
            this.Model.DeleteEntryData("FMobileListDone");
            foreach (DynamicObject dr in dataLlist)
            {
                int index = this.Model.GetEntryRowCount("FMobileListDone");
                this.Model.CreateNewEntryRow("FMobileListDone");
                string originatorID = dr["FOriginatorId"] != null ? dr["FOriginatorId"].ToString() : string.Empty;
                string key = dr["FAssignId"] != null ? dr["FAssignId"].ToString() : string.Empty;
                string name = dr["FObjectTypeId_FName"] != null ? dr["FObjectTypeId_FName"].ToString() : string.Empty;
                string number = dr["FNumber"] != null ? dr["FNumber"].ToString().Substring(0, dr["FNumber"].ToString().LastIndexOf('_') < 0 ? dr["FNumber"].ToString().Length : dr["FNumber"].ToString().LastIndexOf('_')) : string.Empty;
                string date = dr["FCreateTime"] != null ? Convert.ToDateTime(dr["FCreateTime"]).ToString("yyyy-MM-dd") : string.Empty;
                string title = dr["FContent"] != null ? dr["FContent"].ToString() : string.Empty;
                string activity = dr["FCurrentActivityName"] != null ? dr["FCurrentActivityName"].ToString() : string.Empty;
                string users = dr["FCurrentReceiverNames"] != null ? dr["FCurrentReceiverNames"].ToString() : string.Empty;
                // The opinion caption comes from the FObjectStatusMine combo's enum items, while
                // the raw status is kept in a hidden column for layout decisions.
                string opinion = dr["FProcInstStatus"] != null ? GetObjectStatusName(dr["FProcInstStatus"]) : string.Empty;
                // A null status is stored as "0", so the visibility test below treats it as not
                // "2".
                string status = dr["FProcInstStatus"] != null ? dr["FProcInstStatus"].ToString() : "0";

                this.Model.SetValue("FKeyDone", key, index);
                this.Model.SetValue("FNameDone", name, index);
                this.Model.SetValue("FNumberDone", number, index);
                this.Model.SetValue("FDateDone", date, index);
                // A full-width colon is appended to the activity so the receiver names read after
                // it.
                this.Model.SetValue("FActivityDone", activity + "：", index);
                this.Model.SetValue("FUsersDone", users, index);
                this.Model.SetValue("FOpinionDone", opinion, index);
                this.Model.SetValue("FStatusDone", status, index);

                // 表格的头像图片
                string img = "wf_logo.png";
                if (_userPhotos != null && _userPhotos.Get(originatorID) != null)
                {
                    img = _userPhotos.Get(originatorID).ToString();
                }

                formats.Add(new MobileFormatCondition() { Key = "FHeadImgDone", Value = img, Row = index + 1 });
                formats.Add(new MobileFormatCondition() { Key = "FKeyDone", Visible = false, Row = index + 1 });
                formats.Add(new MobileFormatCondition() { Key = "FTitleDone", Value = title, Row = index + 1 });
                formats.Add(new MobileFormatCondition() { Key = "FStatusDone", Visible = false, Row = index + 1 });
                // Status "2" shows the activity cell and hides the bottom cell, and every other
                // status does the reverse. For example, status "3" hides the activity cell, shows
                // the bottom cell, and colours the opinion 243,89,89.
                var isActivity = status == "2";
                formats.Add(new MobileFormatCondition() { Key = "FCellActivityDone", Visible = isActivity, Row = index + 1 });
                formats.Add(new MobileFormatCondition() { Key = "FCellBottomDone", Visible = !isActivity, Row = index + 1 });

                string FOpinionDoneForeColor = "85,160,245";
                // This threshold works on the raw field value: anything above 2 gets the alternate
                // opinion colour.
                if (Convert.ToInt32(dr["FProcInstStatus"]) > 2)
                {
                    FOpinionDoneForeColor = "243,89,89";
                }
                formats.Add(new MobileFormatCondition() { Key = "FOpinionDone", ForeColor = FOpinionDoneForeColor, Row = index + 1 });
            }
            View.GetControl<MobileListViewControl>("FMobileListDone").setFormat(formats);
            View.UpdateView("FMobileListDone");
        }

        /// <summary>
        /// Same pattern for processes the user started. Here the key is the process instance id,
        /// and EntityRowDoubleClick opens the detail by that id.
        /// </summary>
        private void BindMobileListMine()
        {
            List<MobileFormatCondition> formats = new List<MobileFormatCondition>();
            DynamicObjectCollection dataLlist = GetMyList();
            List<int> userId = dataLlist.Select(x => Convert.ToInt32(x["FOriginatorId"])).ToList();
            _userPhotos = MobileXTProviderHelpr.GetPersonImgByUserIds(userId);
            this.Model.DeleteEntryData("FMobileListMine");
            foreach (DynamicObject dr in dataLlist)
            {
                int index = this.Model.GetEntryRowCount("FMobileListMine");
                this.Model.CreateNewEntryRow("FMobileListMine");
                string originatorID = dr["FOriginatorId"] != null ? dr["FOriginatorId"].ToString() : string.Empty;
                string key = dr["FProcInstId"] != null ? dr["FProcInstId"].ToString() : string.Empty;
                string name = dr["FObjectTypeId_FName"] != null ? dr["FObjectTypeId_FName"].ToString() : string.Empty;
                string number = dr["FNumber"] != null ? dr["FNumber"].ToString().Substring(0, dr["FNumber"].ToString().LastIndexOf('_') < 0 ? dr["FNumber"].ToString().Length : dr["FNumber"].ToString().LastIndexOf('_')) : string.Empty;
                // The date comes from the process instance's creation time, not from an assignment
                // time.
                string date = dr["FProcInstCreateTime"] != null ? Convert.ToDateTime(dr["FProcInstCreateTime"]).ToString("yyyy-MM-dd") : string.Empty;
                string title = dr["FSummary"] != null ? dr["FSummary"].ToString() : string.Empty;
                string activity = dr["FActivityName"] != null ? dr["FActivityName"].ToString() : string.Empty;
                string users = dr["FReceiverNames"] != null ? dr["FReceiverNames"].ToString() : string.Empty;
                string opinion = dr["FStatus"] != null ? GetObjectStatusName(dr["FStatus"]) : string.Empty;
                string status = dr["FStatus"] != null ? dr["FStatus"].ToString() : "0";


                this.Model.SetValue("FKeyMine", key, index);
                this.Model.SetValue("FNameMine", name, index);
                this.Model.SetValue("FDateMine", date, index);
                this.Model.SetValue("FNumberMine", number, index);
                this.Model.SetValue("FActivityMine", activity + "：", index);
                this.Model.SetValue("FUsersMine", users, index);
                this.Model.SetValue("FOpinionMine", opinion, index);
                this.Model.SetValue("FStatusMine", status, index);

                // 表格的头像图片
                string img = "wf_logo.png";
                if (_userPhotos != null && _userPhotos.Get(originatorID) != null)
                {
                    img = _userPhotos.Get(originatorID).ToString();
                }

                formats.Add(new MobileFormatCondition() { Key = "FHeadImgMine", Value = img, Row = index + 1 });
                formats.Add(new MobileFormatCondition() { Key = "FKeyMine", Visible = false, Row = index + 1 });
                formats.Add(new MobileFormatCondition() { Key = "FStatusMine", Visible = false, Row = index + 1 });

                // The summary gets the localized "summary:" prefix only when it is non-empty. When
                // it is empty, the title cell below is hidden and no title format is added.
                if (!StringUtils.IsEmpty(title))
                {
                    string content = ResManager.LoadKDString("摘要：", "002406030031733", SubSystemType.MOB);
                    formats.Add(new MobileFormatCondition() { Key = "FTitleMine", Value = content + title, Row = index + 1 });
                }
                formats.Add(new MobileFormatCondition() { Key = "FCellTitleMine", Visible = !StringUtils.IsEmpty(title), Row = index + 1 });
                // The activity cell is hidden when there is no current activity name.
                formats.Add(new MobileFormatCondition() { Key = "FCellActivityMine", Visible = !StringUtils.IsEmpty(activity), Row = index + 1 });
                string FOpinionMineForeColor = "85,160,245";
                // Same threshold as the handled list: raw status above 2 switches the opinion to
                // the alternate colour.
                if (Convert.ToInt32(dr["FStatus"]) > 2)
                {
                    FOpinionMineForeColor = "243,89,89";
                }
                formats.Add(new MobileFormatCondition() { Key = "FOpinionMine", ForeColor = FOpinionMineForeColor, Row = index + 1 });
            }
            View.GetControl<MobileListViewControl>("FMobileListMine").setFormat(formats);
            View.UpdateView("FMobileListMine");
        }

        /// <summary>
        /// 获取待办数据
        /// </summary>
        /// <returns></returns>
        private DynamicObjectCollection GetTodoList()
        {
            // Queries assignments received by the current user. The select list feeds the columns
            // read in BindMobileListTodo.
            var builder = new QueryBuilderParemeter();
            builder.FormId = "WF_AssignmentBill";
            builder.SelectItems.Add(new SelectorItemInfo("FOriginatorId"));
            builder.SelectItems.Add(new SelectorItemInfo("FAssignId"));
            builder.SelectItems.Add(new SelectorItemInfo("FNumber"));
            builder.SelectItems.Add(new SelectorRefItemInfo("FObjectTypeId.FName"));
            builder.SelectItems.Add(new SelectorItemInfo("FNumber"));
            builder.SelectItems.Add(new SelectorItemInfo("FCreateTime"));
            builder.SelectItems.Add(new SelectorItemInfo("FContent"));
            builder.SelectItems.Add(new SelectorItemInfo("FPreResultName"));

            // 加载出我的请求(包含我被委托人托管的流程)
            var filter = string.Format(" FReceiverId = {0}", Context.UserId);

            // 过滤当前移动应用作用域内的流程
            string FObjTypeStr = Kingdee.BOS.Workflow.ServiceHelper.MobileServiceHelper.GetMobileBillTypeList(Context);
            // If the mobile scope has no object types, " and 1=0" is appended and the query
            // returns no rows. The keyword, status and type filters are then skipped.
            if (!StringUtils.IsEmpty(FObjTypeStr))
            {
                // 表单类型去重，防止出现多个相同表单单据类型，导致查询结果不正确
                var FObjTypeIdArr = FObjTypeStr.Replace("'", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Distinct().ToArray();
                // After stripping quotes, splitting on commas and removing duplicates,
                // "'A','B','A'" becomes [A, B]. If nothing is left, the join is skipped but the
                // search filter below still applies.
                if (FObjTypeIdArr.Length > 0)
                {
                    // The table expression reads its rows from @FObjIds, with the array length as
                    // a size hint. The join ties each row's FObjectTypeId to that table's FID.
                    var tableView = StringUtils.GetSqlWithCardinality(FObjTypeIdArr.Length, "@FObjIds", 2);
                    builder.ExtJoinTables.Add(new ExtJoinTableDescription
                    {
                        TableName = tableView,
                        TableNameAs = "B",
                        FieldName = "FID",
                        ScourceKey = "FObjectTypeId"
                    });
                    // This parameter name has to match the name passed to GetSqlWithCardinality
                    // above.
                    builder.SqlParams.Add(new SqlParam("@FObjIds", KDDbType.udt_varchartable, FObjTypeIdArr));
                }

                //设置列表的过滤条件--》通过键盘搜索 --》通过高级筛选
                filter += GetSearchFilter();
            }
            else
            {
                filter += " and 1=0";
            }

            // The filter is the user condition plus either the scope-and-search fragments or the
            // always-false clause.
            builder.FilterClauseWihtKey = filter;
            // The sort direction comes from a system parameter, e.g. "Asc" gives " FCREATETIME Asc
            // ".
            builder.OrderByClauseWihtKey = " FCREATETIME " + GetTodoListSort(Context);
            var objectCollection = QueryServiceHelper.GetDynamicObjectCollection(this.Context, builder, null);

            // A keyword goes into history only when the search returned at least one row.
            if (objectCollection.Count > 0 && !StringUtils.IsEmpty(_filterData.Keyword))
            {
                // 保存搜索历史
                SetHistoryCookie(_filterData.Keyword);
            }

            // 记录总行数
            _totalRowCount = objectCollection.Count;

            // Only this to-do query sets _totalRowCount. SelectAllOrClear uses it to cap how many
            // rows a select-all marks.
            return objectCollection;
        }

        /// <summary>
        /// 获取待办排序方式
        /// </summary>
        /// <param name="ctx"></param>
        /// <returns></returns>
        private string GetTodoListSort(Context ctx)
        {
            // The default is descending. The value keeps a trailing space so the order clause ends
            // cleanly.
            string sortType = "Desc ";
            var systemParams = SystemParameterServiceHelper.Load(ctx, 0, 0, "WF_SystemParameter");
            // The configured direction is used only when FUseMobWfSort is present, non-null and
            // true. FMobWfSortType is then inserted as it stands.
            if (systemParams != null && systemParams.Contains("FUseMobWfSort") && systemParams["FUseMobWfSort"] != null && Convert.ToBoolean(systemParams["FUseMobWfSort"]))
            {
                sortType = $"{systemParams["FMobWfSortType"].ToString()} ";
            }
            return sortType;
        }

        /// <summary>
        /// Queries handled assignments for the current user, with the same scope and search rules
        /// as the to-do query.
        /// </summary>
        private DynamicObjectCollection GetDoneList()
        {
            var builder = new QueryBuilderParemeter();
            builder.FormId = "WF_AssignmentBillEnd";
            builder.SelectItems.Add(new SelectorItemInfo("FOriginatorId"));
            builder.SelectItems.Add(new SelectorItemInfo("FAssignId"));
            builder.SelectItems.Add(new SelectorRefItemInfo("FObjectTypeId.FName"));
            builder.SelectItems.Add(new SelectorItemInfo("FNumber"));
            builder.SelectItems.Add(new SelectorItemInfo("FCreateTime"));
            builder.SelectItems.Add(new SelectorItemInfo("FContent"));
            builder.SelectItems.Add(new SelectorItemInfo("FProcInstStatus"));
            builder.SelectItems.Add(new SelectorItemInfo("FCurrentActivityName"));
            builder.SelectItems.Add(new SelectorItemInfo("FCurrentReceiverNames"));

            // 加载出我的请求(包含我被委托人托管的流程)
            var filter = string.Format(" FReceiverId = {0}", Context.UserId);

            // 过滤当前移动应用作用域内的流程
            string FObjTypeStr = Kingdee.BOS.Workflow.ServiceHelper.MobileServiceHelper.GetMobileBillTypeList(Context);
            // Same mobile scoping as the to-do query: an empty type list appends the always-false
            // clause and skips search filters.
            if (!StringUtils.IsEmpty(FObjTypeStr))
            {
                // 表单类型去重，防止出现多个相同表单单据类型，导致查询结果不正确
                var FObjTypeIdArr = FObjTypeStr.Replace("'", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Distinct().ToArray();
                if (FObjTypeIdArr.Length > 0)
                {
                    var tableView = StringUtils.GetSqlWithCardinality(FObjTypeIdArr.Length, "@FObjIds", 2);
                    builder.ExtJoinTables.Add(new ExtJoinTableDescription
                    {
                        TableName = tableView,
                        TableNameAs = "B",
                        FieldName = "FID",
                        ScourceKey = "FObjectTypeId"
                    });
                    builder.SqlParams.Add(new SqlParam("@FObjIds", KDDbType.udt_varchartable, FObjTypeIdArr));
                }

                //设置列表的过滤条件--》通过键盘搜索 --》通过高级筛选
                filter += GetSearchFilter();
            }
            else
            {
                filter += " and 1=0";
            }

            builder.FilterClauseWihtKey = filter;
            // Newest completions come first. This sort is fixed and does not read the system
            // parameter.
            builder.OrderByClauseWihtKey = " FCOMPLETEDTIME Desc ";
            var objectCollection = QueryServiceHelper.GetDynamicObjectCollection(this.Context, builder, null);

            if (objectCollection.Count > 0 && !StringUtils.IsEmpty(_filterData.Keyword))
            {
                // 保存搜索历史
                SetHistoryCookie(_filterData.Keyword);
            }
            return objectCollection;
        }

        /// <summary>
        /// Queries process instances the current user started. It filters on originator instead of
        /// receiver, and its key is the instance id.
        /// </summary>
        private DynamicObjectCollection GetMyList()
        {
            var builder = new QueryBuilderParemeter();
            builder.FormId = "WF_MyProcInst";
            builder.SelectItems.Add(new SelectorItemInfo("FOriginatorId"));
            builder.SelectItems.Add(new SelectorItemInfo("FProcInstId"));
            builder.SelectItems.Add(new SelectorRefItemInfo("FObjectTypeId.FName"));
            builder.SelectItems.Add(new SelectorItemInfo("FNumber"));
            builder.SelectItems.Add(new SelectorItemInfo("FProcInstCreateTime"));
            builder.SelectItems.Add(new SelectorItemInfo("FSummary"));
            builder.SelectItems.Add(new SelectorItemInfo("FStatus"));
            builder.SelectItems.Add(new SelectorItemInfo("FActivityName"));
            builder.SelectItems.Add(new SelectorItemInfo("FReceiverNames"));

            // Matches rows by originator, unlike the two assignment queries, which match by
            // receiver.
            var filter = string.Format(" FORIGINATORID = {0}", Context.UserId);

            // 过滤当前移动应用作用域内的流程
            string FObjTypeStr = Kingdee.BOS.Workflow.ServiceHelper.MobileServiceHelper.GetMobileBillTypeList(Context);
            if (!StringUtils.IsEmpty(FObjTypeStr))
            {
                // 表单类型去重，防止出现多个相同表单单据类型，导致查询结果不正确
                var FObjTypeIdArr = FObjTypeStr.Replace("'", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Distinct().ToArray();
                if (FObjTypeIdArr.Length > 0)
                {
                    var tableView = StringUtils.GetSqlWithCardinality(FObjTypeIdArr.Length, "@FObjIds", 2);
                    builder.ExtJoinTables.Add(new ExtJoinTableDescription
                    {
                        TableName = tableView,
                        TableNameAs = "B",
                        FieldName = "FID",
                        ScourceKey = "FObjectTypeId"
                    });
                    builder.SqlParams.Add(new SqlParam("@FObjIds", KDDbType.udt_varchartable, FObjTypeIdArr));
                }

                //设置列表的过滤条件--》通过键盘搜索 --》通过高级筛选
                filter += GetSearchFilter();
            }
            else
            {
                filter += " and 1=0";
            }

            builder.FilterClauseWihtKey = filter;
            // Newest process instances come first.
            builder.OrderByClauseWihtKey = " FProcInstCreateTime Desc ";
            var objectCollection = QueryServiceHelper.GetDynamicObjectCollection(this.Context, builder, null);

            if (objectCollection.Count > 0 && !StringUtils.IsEmpty(_filterData.Keyword))
            {
                // 保存搜索历史
                SetHistoryCookie(_filterData.Keyword);
            }

            return objectCollection;
        }

        /// <summary>
        /// Builds extra conditions from _filterData. Each fragment begins with " and ", so the
        /// result is appended to a base filter, and an empty result leaves that filter unchanged.
        /// </summary>
        private string GetSearchFilter()
        {
            var filter = string.Empty;

            string fieldName_FCONTENT = "FContent";
            // The Mine tab searches the summary field. The other tabs search FContent.
            if (_wfType == WorkFlowType.Mine)// 我的请求（可视化流程直接取Summary字段，否则取content字段）  
            {
                fieldName_FCONTENT = "FSummary";
            }

            var objectTypeId = "FOBJECTTYPEID";

            if (!string.IsNullOrWhiteSpace(_filterData.Keyword))
            {
                // The keyword is split on spaces and slashes, and each word adds its own AND
                // clause, with single quotes doubled. For example, "abc def" needs both "abc" and
                // "def" to appear, each in either the number or the content.
                string[] keyWords = _filterData.Keyword.Split(new char[] { ' ', '/' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var keyWord in keyWords)
                {
                    filter += $" and (FNUMBER like '%{keyWord.Replace("'", "''")}%' OR {fieldName_FCONTENT} like '%{keyWord.Replace("'", "''")}%') ";
                }
            }
            if (!StringUtils.IsEmpty(_filterData.BillStatus))
            {
                // Matches the status exactly. Only the Mine tab's status combo sets BillStatus,
                // through DataChanged.
                filter += " and FSTATUS = '" + _filterData.BillStatus.Replace("'", "''") + "'";
            }

            if (_filterData.BillTypeList != null && _filterData.BillTypeList.Count > 0)
            {
                // Selected types become an IN list: ["A","B"] yields " and (FOBJECTTYPEID in
                // ('A','B'))". Null entries become empty strings.
                filter += " and (" + objectTypeId + " in ('" + string.Join("','", _filterData.BillTypeList.Select(x => (x ?? string.Empty).Replace("'", "''"))) + "'))";
            }
            return filter;
        }

        /// <summary>
        /// Pushes the current BillStatus into the Mine status combo. Right after a tab switch this
        /// is the new FilterData's value.
        /// </summary>
        private void BindObjectStatus()
        {
            this.Model.SetValue("FObjectStatusMine", _filterData.BillStatus);
            View.UpdateView("FObjectStatusMine");
        }

        private void BindObjectType()
        {
            var comboFieldEdit = View.GetControl<ComboFieldEditor>("FObjectType" + _wfType);
            var items = new List<EnumItem>();
            JSONArray userObjectTypes = new JSONArray();
            // Each tab asks for the object types open to the user under its own list form id. The
            // three checks are independent ifs, and at most one matches.
            if (_wfType == WorkFlowType.Todo)
            {
                userObjectTypes = Kingdee.BOS.Workflow.ServiceHelper.MobileServiceHelper.GetObjectTypeByUser(Context, Context.UserId, "MOB_WFTodoList");
            }
            if (_wfType == WorkFlowType.Done)
            {
                userObjectTypes = Kingdee.BOS.Workflow.ServiceHelper.MobileServiceHelper.GetObjectTypeByUser(Context, Context.UserId, "MOB_WFDoneList");
            }
            if (_wfType == WorkFlowType.Mine)
            {
                userObjectTypes = Kingdee.BOS.Workflow.ServiceHelper.MobileServiceHelper.GetObjectTypeByUser(Context, Context.UserId, "MOB_WFMyList");
            }
            // Each type's DocTypeID serves as both EnumId and Value, and DocTypeName is its
            // caption.
            foreach (JSONObject objectType in userObjectTypes)
            {
                var item = new EnumItem(new DynamicObject(EnumItem.EnumItemType));
                item.EnumId = objectType["DocTypeID"].ToString();
                item.Value = objectType["DocTypeID"].ToString();
                item.Caption = new LocaleValue(objectType["DocTypeName"].ToString());
                items.Add(item);
            }
            comboFieldEdit.SetComboItems(items);
            // The selection is written back as a comma-joined string, the same format DataChanged
            // splits on commas.
            this.Model.SetValue("FObjectType" + _wfType, string.Join(",", _filterData.BillTypeList));
            View.UpdateView("FObjectType" + _wfType);
        }

        /// <summary>
        /// Fills the current tab's object-type combo with process definition names from two calls,
        /// passing "1" and "2", merged into one list.
        /// </summary>
        private void BindProcdefID()
        {
            var comboFieldEdit = View.GetControl<ComboFieldEditor>("FObjectType" + _wfType);
            var items = new List<EnumItem>();
            var procDef1 = Kingdee.BOS.Workflow.ServiceHelper.MobileServiceHelper.GetProcdefNameByUser(Context, Context.UserId, "1");
            var procDef2 = Kingdee.BOS.Workflow.ServiceHelper.MobileServiceHelper.GetProcdefNameByUser(Context, Context.UserId, "2");
            var procDef = new JSONArray();
            procDef.AddRange(procDef1);
            procDef.AddRange(procDef2);
            foreach (JSONObject procdef in procDef)
            {
                // A definition whose FId is already in the list is skipped, so the first name seen
                // for an id is the one kept.
                var count = items.Count(x => x.EnumId == procdef["FId"].ToString());
                if (count <= 0)
                {
                    var item = new EnumItem(new DynamicObject(EnumItem.EnumItemType));
                    item.EnumId = procdef["FId"].ToString();
                    item.Value = procdef["FId"].ToString();
                    item.Caption = new LocaleValue(procdef["FName"].ToString());
                    if (!items.Contains(item))
                    {
                        items.Add(item);
                    }
                }
            }
            comboFieldEdit.SetComboItems(items);
            this.Model.SetValue("FObjectType" + _wfType, string.Join(",", _filterData.BillTypeList));
            View.UpdateView("FObjectType" + _wfType);
        }

        /// <summary>
        ///设置历史搜索列表
        /// </summary>
        private void BindHistory()
        {
            // 历史搜索
            var _wfHistoryList = GetHistoryCookie();
            // The local list here hides the field of the same name. The grid is cleared and
            // refilled with one row per keyword.
            this.Model.DeleteEntryData("FHistory" + _wfType);
            // The list is newest first and has at most five entries, so grid row 1 is the latest
            // search.
            foreach (var history in _wfHistoryList)
            {
                var index = this.Model.GetEntryRowCount("FHistory" + _wfType);
                this.Model.CreateNewEntryRow("FHistory" + _wfType);
                this.Model.SetValue("FHistoryKeyword" + _wfType, history, index);
            }
            View.UpdateView("FHistory" + _wfType);
        }

        /// <summary>
        /// Maps a raw status value to its caption using the FObjectStatusMine combo's enum items.
        /// No matching item gives an empty string.
        /// </summary>
        private string GetObjectStatusName(object key)
        {
            var field = View.BusinessInfo.GetField("FObjectStatusMine");
            var comboField = field as ComboField;
            var comboFieldEditor = (EnumObject)comboField.EnumObject;
            // Matching uses object Equals against each item's Value, so the key has to be of the
            // same type as that Value.
            var editItem = comboFieldEditor.Items.FirstOrDefault(p => p.Value.Equals(key));
            if (editItem == null)
            {
                return string.Empty;
            }
            return editItem.Caption.ToString();
        }

        /// <summary>
        /// Rebinds only the current tab's list. CreateTabMenu(false) then leaves batch mode and
        /// clears any row selection.
        /// </summary>
        private void RefreshList()
        {
            if (_wfType == WorkFlowType.Todo)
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
            CreateTabMenu(false);
        }

        /// <summary>
        /// Tab页被选中事件
        /// </summary>
        /// <param name="e"></param>
        public override void TabItemSelectedChange(TabItemSelectedChangeEventArgs e)
        {
            // The filter is reset so a keyword, status or type chosen on one tab does not apply to
            // the next.
            base.TabItemSelectedChange(e);
            this._filterData = new FilterData();
            // Tab index 0 is to-do, 1 is handled and 2 is mine. _wfType is set before binding so
            // the shared helpers use the right keys and cookie.
            if (e.TabIndex == 0)
            {
                _wfType = WorkFlowType.Todo;
                BindMobileListTodo();
                BindObjectType();
                BindHistory();
            }
            if (e.TabIndex == 1)
            {
                _wfType = WorkFlowType.Done;
                BindMobileListDone();
                BindObjectType();
                BindHistory();
                // The handled and mine branches leave batch mode. The to-do branch keeps whatever
                // batch state it had.
                CreateTabMenu(false);
            }
            if (e.TabIndex == 2)
            {
                _wfType = WorkFlowType.Mine;
                BindMobileListMine();
                BindObjectStatus();
                BindObjectType();
                BindHistory();
                CreateTabMenu(false);
            }
            // The new tab's keyword box is cleared, and the client template is told to show its
            // empty-data state where needed.
            this.Model.SetValue("FKeyword" + _wfType, string.Empty);
            View.InvokeMobileClientJsMethod("MOB_WfListEditTpl.ShowNoData", "");
        }

        /// <summary>
        /// 列表滚动加载数据
        /// </summary>
        /// <param name="e"></param>
        public override void GetEntryData(GetEntryDataEventArgs e)
        {
            // Each load request rebinds the current tab's full query result, its object types and
            // its history, not just a next page.
            base.GetEntryData(e);
            RefreshList();
            BindObjectType();
            BindHistory();
        }

        //搜索框查询
        public override void AfterMobileClientRequest(MobileClientRequestEventArgs args)
        {
            // Keyboard search copies the tab's keyword into _filterData and the hidden field, then
            // re-queries. History is rebound afterwards because the query may have stored the
            // keyword.
            if (StringUtils.EqualsIgnoreCase(args.Key, "KeyboardSearch"))
            {
                this._filterData.Keyword = this.Model.GetValue("FKeyword" + _wfType) != null ? this.Model.GetValue("FKeyword" + _wfType).ToString() : string.Empty;

                this.Model.SetValue("FKeyHidden" + _wfType, this._filterData.Keyword);
                View.UpdateView("FKeyHidden" + _wfType);
                RefreshList();
                BindHistory();
                View.InvokeMobileClientJsMethod("MOB_WfListEditTpl.ShowNoData", "");
            }
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            // The first batch press enters batch mode. Later presses switch between selecting
            // every shown row and clearing the selection.
            if (StringUtils.EqualsIgnoreCase(e.Key, "FBatch"))//批量
            {
                // 点击批量按钮
                if (_isMulSelected == false)
                {
                    CreateTabMenu(true);
                }
                else
                {
                    SelectAllOrClear();
                }
            }
            if (StringUtils.EqualsIgnoreCase(e.Key, "FCancel"))//批量-取消
            {
                CreateTabMenu(false);

            }
            if (StringUtils.EqualsIgnoreCase(e.Key, "FApproval"))//批量-批量审批
            {
                DoBatchApproval();
            }
            // Shows or hides the extra filter layout and sets the list height from the layout's
            // design height. For example, with a design height of 400, hiding gives 426 and
            // showing gives 395. Starting from the design value each time keeps repeated presses
            // from piling up.
            if (StringUtils.EqualsIgnoreCase(e.Key, "FObjectMore" + _wfType))
            {
                var isVisible = View.GetControl("FPositionLayout").Visible;
                var entityHeight = int.Parse(View.LayoutInfo.GetAppearance("FBEntity").Height.ToString());
                var moreHeight = int.Parse(View.LayoutInfo.GetAppearance("FTopMore").Height.ToString());
                int entityHeightLast = isVisible ? entityHeight + 26 : entityHeight - 5;
                View.GetControl("FBEntity").SetCustomPropertyValue("height", entityHeightLast);
                View.GetControl("FPositionLayout").Visible = !isVisible;
                // Returns here so the search-button check below is not reached for this click.
                return;
            }
            // The search button does the same work as keyboard search, but tells the client to
            // refresh the whole page.
            if (StringUtils.EqualsIgnoreCase(e.Key, "FButton" + _wfType))
            {
                this._filterData.Keyword = this.Model.GetValue("FKeyword" + _wfType) != null ? this.Model.GetValue("FKeyword" + _wfType).ToString() : string.Empty;
                this.Model.SetValue("FKeyHidden" + _wfType, this._filterData.Keyword);
                View.UpdateView("FKeyHidden" + _wfType);
                RefreshList();
                BindHistory();
                View.InvokeMobileClientJsMethod("MOB_WfListEditTpl.RefreshPage", "");

            }
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            // An empty status clears BillStatus, so GetSearchFilter drops the status condition on
            // the next query.
            if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FObjectStatusMine"))
            {
                string status = this.Model.GetValue("FObjectStatusMine").ToString();
                if (!StringUtils.IsEmpty(status))
                {
                    this._filterData.BillStatus = status;
                }
                else
                {
                    this._filterData.BillStatus = string.Empty;
                }

            }
            // The combo value is comma-separated, e.g. "A,B" becomes [A, B]. An empty value clears
            // the current list in place.
            if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FObjectType" + _wfType))
            {
                string objectType = this.Model.GetValue("FObjectType" + _wfType).ToString();
                if (!StringUtils.IsEmpty(objectType))
                {
                    var str = new List<string>(objectType.Split(','));
                    this._filterData.BillTypeList = str;
                }
                else
                {
                    this._filterData.BillTypeList.Clear();
                }


            }
        }

        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            base.EntityRowDoubleClick(e);
            // Only the list belonging to the current tab responds.
            if (StringUtils.EqualsIgnoreCase(e.Key, "FMobileList" + _wfType))
            {
                // In batch mode a double-click opens nothing. It re-renders the batch menu, which
                // refreshes the selected-row count.
                if (_isMulSelected)//多选状态下，点列表卡片无事件 
                {
                    CreateTabMenu(true);
                    return;
                }
                // e.Row is 1-based, so row 1 reads model index 0.
                int rowIndex = e.Row - 1;
                string key = this.Model.GetValue("FKey" + _wfType, rowIndex).ToString();

                var pKey = "";
                var showParams = new MobileShowParameter();
                // To-do and handled rows open by assignment id. Mine rows open by instance id.
                // Both helpers also hand back the key passed as PKey.
                if (_wfType != WorkFlowType.Mine)
                {
                    showParams.FormId = BillDetailUtils.GetNewBillDetailFormId(this.Context, key, out pKey);
                    showParams.CustomParams.Add("AssignId", key);
                }
                else
                {
                    showParams.FormId = BillDetailUtils.GetNewBillDetailFormIdByInstId(this.Context, key, out pKey);
                    showParams.CustomParams.Add("InstId", key);
                }

                showParams.ParentPageId = View.PageId;
                showParams.PKey = pKey;
                showParams.SyncCallBackAction = false;
                showParams.Status = OperationStatus.VIEW;
                // The list form id depends on the tab and, for Mine, on the row's status (see
                // GetFormId).
                var listformId = GetFormId(rowIndex);
                showParams.CustomParams.Add("ListFormId", listformId);
                // The current filters go along to the detail form.
                MobileHelper.SetFilterParameter(this._filterData, showParams);
                // When the detail form returns, the tab is rebound, since the work done there may
                // have changed the list.
                View.ShowForm(showParams, res =>
                {
                    RefreshList();
                    BindObjectType();
                    BindHistory();
                });
            }
            // e.Row - 1 indexes the same newest-first list that BindHistory showed, so tapping the
            // second row re-runs the second-newest keyword.
            if (StringUtils.EqualsIgnoreCase(e.Key, "FHistory" + _wfType))
            {
                var historyList = GetHistoryCookie();
                this._filterData.Keyword = historyList[e.Row - 1];
                this.Model.SetValue("FKeyword" + _wfType, this._filterData.Keyword);
                View.UpdateView("FKeyword" + _wfType);
                this.Model.SetValue("FKeyHidden" + _wfType, this._filterData.Keyword);
                View.UpdateView("FKeyHidden" + _wfType);
                RefreshList();
                BindHistory();
                View.InvokeMobileClientJsMethod("MOB_WfListEditTpl.RefreshPage", "");
            }
        }

        /// <summary>
        /// 创建tab菜单
        /// </summary>
        private void CreateTabMenu(bool isClickBatched)
        {
            // With true, this enters or refreshes batch mode. Checkboxes are switched on only on
            // the first entry, but the menu is rebuilt on every call to show the live selection
            // count. All controls touched here are the to-do ones.
            if (isClickBatched)
            {
                if (_isMulSelected == false)
                {
                    View.GetControl<MobileListViewControl>("FMobileListTodo").SetCustomPropertyValue("MobileListIsShowCheckBox", true);
                    View.UpdateView("FMobileListTodo");
                }
                _isMulSelected = true;
                View.GetControl("FTabMenuField").Visible = true;
                var tabMenuItems = new List<BaseTabMenu>();
                var cancel = new BaseTabMenu();
                cancel.Id = "FCancel";
                cancel.Key = "FCancel";
                cancel.Caption = new LocaleValue(ResManager.LoadKDString("取消", "002406000001926", SubSystemType.MOB));
                cancel.Type = "click";
                tabMenuItems.Add(cancel);
                var select = new BaseTabMenu();
                select.Id = "FSelect";
                select.Key = "FSelect";
                // The count is read at build time. For example, 3 selected rows give the localized
                // "3 selected" caption.
                var count = View.GetControl<MobileListViewControl>("FMobileListTodo").GetSelectedRows().Length;

                select.Caption = new LocaleValue(string.Format(ResManager.LoadKDString("已选中 {0} 张", "002406030031829", SubSystemType.MOB), count));
                select.Type = "click";
                tabMenuItems.Add(select);
                var approval = new BaseTabMenu();
                approval.Id = "FApproval";
                approval.Key = "FApproval";
                approval.Caption = new LocaleValue(ResManager.LoadKDString("批量审批", "002406000001925", SubSystemType.MOB));
                approval.Type = "click";
                tabMenuItems.Add(approval);
                var menu = BaseMenuManager.ParseToString(tabMenuItems);
                View.GetControl("FBodyTodo").SetCustomPropertyValue("bottomMenuValue", menu);
                // Pull-to-refresh is turned off during batch mode and back on when batch mode
                // ends.
                View.GetControl("FMobileListTodo").SetCustomPropertyValue("isPullFresh", false);
            }
            else
            {
                // Leaving batch mode hides the checkboxes, clears the bottom menu and empties the
                // selection.
                View.GetControl<MobileListViewControl>("FMobileListTodo").SetCustomPropertyValue("MobileListIsShowCheckBox", false);
                _isMulSelected = false;
                View.GetControl("FTabMenuField").Visible = false;
                //关闭批量操作
                var items = new List<BaseTabMenu>();
                var item = BaseMenuManager.ParseToString(items);
                View.GetControl("FBodyTodo").SetCustomPropertyValue("bottomMenuValue", item);

                //重置列表check
                var indexlist = new List<int>();
                View.GetControl<MobileListViewControl>("FMobileListTodo").SetSelectRows(indexlist.ToArray());
                View.GetControl("FMobileListTodo").SetCustomPropertyValue("isPullFresh", true);
                View.UpdateView("FMobileListTodo");
            }
        }

        /// <summary>
        /// 移动端-全选
        /// </summary>
        private void SelectAllOrClear()
        {
            // Selects every currently shown row unless they are all selected already, and in that
            // case clears them all.
            var selectedRows = View.GetControl<MobileListViewControl>("FMobileListTodo").GetSelectedRows();
            //判断当前视图是否全选
            var entryState = View.GetEntryState("FMobileListTodo");

            // 计算当前显示的行数:比如现有20行数据，当前第一页，第二页显示了15行，则当前显示行数为30行
            int CurrentShowRows = (entryState.CurrentPageIndex + 1) * entryState.PageRows;
            // Capped by the total row count. For example, with page index 1 and 20 rows per page
            // the figure is 40; with 30 rows in total it becomes 30.
            CurrentShowRows = Math.Min(CurrentShowRows, _totalRowCount);
            //被选中行数 小于 当前显示的行数，则判定为需要全选
            var IsNotAllSelected = (selectedRows != null && selectedRows.Length < CurrentShowRows);

            //判断后再选中 or 清空选中
            if (IsNotAllSelected)
            {
                // Selects indexes 0 to CurrentShowRows - 1. For example, a cap of 30 selects rows
                // 0 to 29.
                List<int> indexlist = new List<int>();
                for (var i = 0; i < CurrentShowRows; i++)
                {
                    indexlist.Add(i);
                }
                View.GetControl<MobileListViewControl>("FMobileListTodo").SetSelectRows(indexlist.ToArray());
            }
            else
            {
                // This branch also runs when GetSelectedRows returned null, so in that case the
                // selection is cleared.
                var indexlist = new List<int>();
                View.GetControl<MobileListViewControl>("FMobileListTodo").SetSelectRows(indexlist.ToArray());
            }
            // Rebuilds the batch menu so the selected count matches the new selection.
            CreateTabMenu(true);
        }

        /// <summary>
        /// 批量审批
        /// </summary>
        private void DoBatchApproval()
        {
            // Collects the hidden assignment ids of the selected to-do rows and asks the service
            // which of them may be handled as a batch.
            var selectedRows = View.GetControl<MobileListViewControl>("FMobileListTodo").GetSelectedRows();
            if (selectedRows != null && selectedRows.Length > 0)
            {
                List<string> opt = new List<string>();
                foreach (var row in selectedRows)
                {
                    opt.Add(this.Model.GetValue("FKeyTodo", row).ToString());
                }
                // Keeps only the ids the service returns. If none are left, an error is shown and
                // no form opens.
                opt = AssignmentServiceHelper.GetBatchDealAssigns(Context, opt);

                if (opt == null || opt.Count <= 0)
                {
                    View.ShowErrMessage(ResManager.LoadKDString("所选待办任务均不允许批量处理，请逐条任务进行详细处理。", "002406000004395", SubSystemType.MOB));
                    return;
                }

                // 获取所有批准前的batch
                GetBatchAssignIdsResult resultData = AssignmentServiceHelper.GetBatchAssignIds(Context, Context.UserId, opt);

                // If there is no batch data, a notice is shown and the view is refreshed.
                if (resultData == null || resultData.BatchAssignList.Count == 0)
                {
                    View.ShowErrMessage(ResManager.LoadKDString("所选待办任务状态已经更新，不允许处理", "002406030017305", SubSystemType.MOB),
                        ResManager.LoadKDString("待办任务批量处理失败", "002406030017308", SubSystemType.MOB), MessageBoxType.Notice);
                    View.Refresh();
                    return;
                }
                // Opens the batch form with the batch data as a complex parameter. On return,
                // batch mode ends and the to-do tab is rebound.
                var showParameter = new MobileShowParameter();
                showParameter.FormId = "MOB_XWFBatchEdit";
                showParameter.CustomParams.Add("ListFormId", "MOB_WFTodoList");
                showParameter.SyncCallBackAction = false;
                showParameter.CustomComplexParams.Add("wfMobBatchAssignList", resultData);
                MobileHelper.SetFilterParameter(this._filterData, showParameter);
                View.ShowForm(showParameter, res =>
                {
                    CreateTabMenu(false);
                    BindMobileListTodo();
                    BindObjectType();
                    BindHistory();
                });
            }
            else
            {
                View.ShowErrMessage(ResManager.LoadKDString("请先选择需要处理的任务。", "002406000002486", SubSystemType.MOB));
            }
        }

        /// <summary>
        /// 移动端列表点击事件调用的单据详情formId
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <returns></returns>
        private string GetFormId(int rowIndex)
        {
            // To-do is the default. Handled maps to its own list form, and Mine picks by row
            // status: "1" or "4" gives the completed list, anything else the running list, so "2"
            // opens MOB_WFRunningList.
            var formId = "MOB_WFTodoList";

            if (_wfType == WorkFlowType.Done)
            {
                formId = "MOB_WFDoneList";
            }
            if (_wfType == WorkFlowType.Mine)
            {
                var status = this.Model.GetValue("FStatusMine", rowIndex).ToString();
                if (status == "1" || status == "4")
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

        /// <summary>
        /// 从cookie获取历史数据
        /// </summary>
        private List<string> GetHistoryCookie()
        {
            // Outside a web request, the previous _wfHistoryList is returned unchanged.
            if (HttpContext.Current != null)
            {
                // The cookie name gets the tab's enum name appended, so each tab keeps its own
                // history.
                var _httpCookie = HttpContext.Current.Request.Cookies[_wfHistory + _wfType];
                if (_httpCookie != null && !string.IsNullOrEmpty(_httpCookie.Value))
                {
                    // The cookie holds keywords joined by '$', oldest first. Reversing and taking
                    // five gives the newest five, e.g. "a$b$c" becomes [c, b, a].
                    _wfHistoryList = _httpCookie.Value.Split('$').Reverse().Take(5).ToList();
                }
                else
                {
                    _wfHistoryList = new List<string>();
                }
            }
            return _wfHistoryList;
        }

        /// <summary>
        /// 设置历史数据cookie
        /// </summary>
        /// <param name="keyword"></param>
        private void SetHistoryCookie(string keyword)
        {
            // Outside a web request nothing is stored.
            if (HttpContext.Current == null)
            {
                return;
            }

            var _httpCookie = HttpContext.Current.Request.Cookies[_wfHistory + _wfType];
            if (_httpCookie != null && !string.IsNullOrEmpty(_httpCookie.Value))
            {
                // An existing keyword moves to the end so it counts as newest. For example,
                // "a$b$c" plus "a" gives "b$c$a". The cookie itself is not cut to five; only
                // reading limits it.
                var keywordList = _httpCookie.Value.Split('$').ToList();
                if (keywordList.Contains(keyword)) keywordList.Remove(keyword);
                keywordList.Add(keyword);
                _httpCookie.Value = string.Join("$", keywordList);
                HttpContext.Current.Response.Cookies.Add(_httpCookie);
            }
            else
            {
                // The first keyword creates the cookie with a one-year expiry.
                _httpCookie = new HttpCookie(_wfHistory + _wfType);
                _httpCookie.Expires = DateTime.Now.AddYears(1);
                _httpCookie.Value = keyword;
                HttpContext.Current.Response.Cookies.Add(_httpCookie);
            }
        }
    }
}
