/*
 * Drives a mobile workflow approval page with three tabs: to-do assignments, handled assignments
 * and processes the current user started. Each tab queries one workflow form through the query
 * service, narrowed by the bill types the user may see and by the search state in _filterData. It
 * then rebuilds an entry grid and a list of per-row display formats. Control keys are built as a
 * prefix plus _wfType, so the current tab chooses which set of fields each call touches. Batch
 * approval works on the to-do list only, and recent keywords persist per tab in an HTTP cookie.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.JSON;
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
using Kingdee.BOS.VerificationHelper.Verifiers;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using Kingdee.BOS.Workflow.ServiceHelper;
using System.Web;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    /// <summary>
    /// Mobile list plugin behind the workflow approval page. The tab index, client requests and
    /// button clicks set _wfType and _filterData, then call RefreshList, which rebinds the grid for
    /// the current tab.
    /// </summary>
    [Description("工作流-业务审批列表插件")]
    public class XWFListEditOld : AbstractMobilePlugin
    {
        /// <summary>
        /// Current search criteria: keyword, time range, status and bill types. GetSearchFilter
        /// reads it and the event handlers write it; a tab switch replaces it with a fresh instance
        /// so filters never carry over between tabs.
        /// </summary>
        private FilterData _filterData = new FilterData();
        /// <summary>
        /// Map from originator user ID to a head image path, reloaded by each list bind before its
        /// rows are built; a missing entry falls back to the default logo image.
        /// </summary>
        private JSONObject _userPhotos = new JSONObject();
        /// <summary>
        /// Cached keyword history, most recent first. GetHistoryCookie returns it unchanged when
        /// there is no HTTP context.
        /// </summary>
        private List<string> _wfHistoryList = new List<string>();
        /// <summary>
        /// Cookie name prefix; the tab name is appended, so each tab keeps its own keyword history.
        /// </summary>
        private const string _wfHistory = "kingdee_wf_history";
        /// <summary>
        /// Row count of the last to-do query. Only GetTodoList sets it, and the select-all logic
        /// uses it to cap the number of rendered rows.
        /// </summary>
        private int _totalRowCount;
        private MobileXTProvider _mobileXTProviderHelpr;
        private WorkFlowType _wfType;
        /// <summary>
        /// True while the to-do list is in batch-selection mode; CreateTabMenu sets and clears it,
        /// and a row tap is treated as a selection change instead of opening the bill.
        /// </summary>
        private bool _isMulSelected;
            /// <summary>
            /// Lazily created helper for user photos. It is built from View.Context on first read,
            /// and the setter lets a caller supply another instance.
            /// </summary>
            public MobileXTProvider MobileXTProviderHelpr
        {
            get
            {
                if (this._mobileXTProviderHelpr == null)
                    this._mobileXTProviderHelpr = new MobileXTProvider(this.View.Context);
                return this._mobileXTProviderHelpr;
            }
            set
            {
                this._mobileXTProviderHelpr = value;
            }
        }
        #region 初始化

        public override void OnInitialize(InitializeEventArgs e)
        {
            // Page styling and the HTML template are set up once at initialization, before any
            // data is bound.
            LoadHtmlTemplate();
        }

        private void LoadHtmlTemplate()
        {
            // Both class names are set on the active page, one for the list and one for the filter
            // panel, and the bottom menu wrapper gets its own class.
            View.SetActivePageClassName("kd-mob-xwflist");
            View.SetActivePageClassName("kd-mob-xwf-listfilter");
            View.SetControlCustomProperty("FTABMENUFIELD", "className", "kd-mob-xwf-bottom-menu-wrap");
            View.AddHtmlFragments("../mobile/template/wf/xwfListEditOldTpl.html", "");
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            // The to-do list, the date and type combos and the keyword history are bound for
            // whatever _wfType holds when the page is first created. The batch menu bar stays
            // hidden until FBatch is clicked.
            this.BindMobileListTodo();
            this.BindObjectDate();
            this.BindObjectType();
            BindHistory();
            this.View.GetControl("FTabMenuField").Visible = false;
        }

        #endregion 初始化

        public override void AfterBindData(EventArgs e)
        {
            // The batch menu is hidden again after every data bind, and the light-app verification
            // runs only when the entry role is XT, compared without regard to case.
            View.GetControl("FTabMenuField").Visible = false;
            if(StringUtils.EqualsIgnoreCase(View.Context.EntryRole, "XT"))
            {
                LightAppVerifier.Verify(View.Context, "10037");
            }
           
        }

        #region 绑定列表数据

        /// <summary>
        /// Rebuilds the to-do grid from GetTodoList. Plain values go into entry fields, while the
        /// head image and title go into format conditions that setFormat applies after the loop.
        /// Finally the tab caption is updated with the row count.
        /// </summary>
        private void BindMobileListTodo()
        {
            List<MobileFormatCondition> list = new List<MobileFormatCondition>();
            DynamicObjectCollection todoList = this.GetTodoList();
            // Photos are fetched in one call for all originators rather than per row;
            // Convert.ToInt32 turns a null originator into 0.
            var userIdList = todoList.Select(x => Convert.ToInt32(x["FOriginatorId"])).ToList();
            _userPhotos = this.MobileXTProviderHelpr.GetPersonImgByUserIds(userIdList);

            // The entry is cleared first so a refresh replaces rows instead of appending to the
            // previous result.
            Model.DeleteEntryData("FMobileListTodo");
            foreach (DynamicObject dynamicObject in todoList)
            {
                // Reading the count before creating the row gives the zero-based index of the new
                // row; format conditions below use that index plus one.
                int entryRowCount = Model.GetEntryRowCount("FMobileListTodo");
                Model.CreateNewEntryRow("FMobileListTodo");

                string user = dynamicObject["FOriginatorId"] != null ? dynamicObject["FOriginatorId"].ToString() : string.Empty;
                string key = dynamicObject["FASSIGNID"] != null ? dynamicObject["FASSIGNID"].ToString() : string.Empty;
                string name = dynamicObject["FObjectTypeId_FName"] != null ? dynamicObject["FObjectTypeId_FName"].ToString() : string.Empty;
                // Drops the suffix after the last underscore from the bill number: "PO0001_3" has
                // its last '_' at index 6 and becomes "PO0001", while a number with no underscore
                // is kept whole.
                string number = dynamicObject["FNumber"] != null ?(dynamicObject["FNumber"].ToString().Substring(0, dynamicObject["FNumber"].ToString().LastIndexOf('_') < 0 ? dynamicObject["FNumber"].ToString().Length : dynamicObject["FNumber"].ToString().LastIndexOf('_'))) : string.Empty;
                string time = dynamicObject["FCreateTime"] != null ? Convert.ToDateTime(dynamicObject["FCreateTime"]).ToString("yyyy-MM-dd") : string.Empty;
                string title = dynamicObject["FTitle"] != null ? dynamicObject["FTitle"].ToString() : string.Empty;
                // When the assignment has no previous result name, a localized "submitted" text is
                // shown instead.
                string opinion = dynamicObject["FPreResultName"] != null ? dynamicObject["FPreResultName"].ToString() : ResManager.LoadKDString("已提交", "002406030037428", SubSystemType.BOS);

                this.Model.SetValue("FKeyTodo", key, entryRowCount);
                this.Model.SetValue("FNameTodo", name, entryRowCount);
                this.Model.SetValue("FDateTodo", time, entryRowCount);
                this.Model.SetValue("FNumberTodo", number, entryRowCount);
                this.Model.SetValue("FOpinionTodo", opinion, entryRowCount);

                string imgPath = "wf_logox.png";
                if(_userPhotos != null && _userPhotos.Get(user) != null)
                {
                    imgPath = _userPhotos.Get(user).ToString();
                }

                // Format condition rows are one-based, unlike the zero-based model row index used
                // by SetValue above.
                list.Add(new MobileFormatCondition()
                {
                    Key = "FHeadImgTodo",
                    Value = imgPath,
                    Row = entryRowCount + 1
                });
                list.Add(new MobileFormatCondition()
                {
                    Key = "FTitleTodo",
                    Value = title,
                    Row = entryRowCount + 1
                });
            }
            // The format list is applied only after all rows exist, and UpdateView pushes both
            // values and formats to the client.
            this.View.GetControl<MobileListViewControl>("FMobileListTodo").setFormat(list);
            this.View.UpdateView("FMobileListTodo");
            // Caption example: five to-do rows give the localized to-do text followed by "(5)".
            string text = ResManager.LoadKDString("待办", "002406030032098", SubSystemType.BOS) + "(" + todoList.Count + ")";
            this.View.GetControl("FTabTodo").SetCustomPropertyValue("TabPageTitle", text);
        }

        /// <summary>
        /// Rebuilds the handled-assignments grid in the same way as the to-do list, but shows the
        /// status name instead of the previous result and colors the status text by status code.
        /// </summary>
        private void BindMobileListDone()
        {
            List<MobileFormatCondition> list = new List<MobileFormatCondition>();
            DynamicObjectCollection doneList = this.GetDoneList();
            var userIdList = doneList.Select(x => Convert.ToInt32(x["FOriginatorId"])).ToList();
            _userPhotos = this.MobileXTProviderHelpr.GetPersonImgByUserIds(userIdList);

            Model.DeleteEntryData("FMobileListDone");
            foreach (DynamicObject dynamicObject in doneList)
            {
                int entryRowCount = Model.GetEntryRowCount("FMobileListDone");
                Model.CreateNewEntryRow("FMobileListDone");

                string user = dynamicObject["FOriginatorId"] != null ? dynamicObject["FOriginatorId"].ToString() : string.Empty;
                string key = dynamicObject["FAssignId"] != null ? dynamicObject["FAssignId"].ToString() : string.Empty;
                string name = dynamicObject["FObjectTypeId_FName"] != null ? dynamicObject["FObjectTypeId_FName"].ToString() : string.Empty;
                string number = dynamicObject["FNumber"] != null ? (dynamicObject["FNumber"].ToString().Substring(0, dynamicObject["FNumber"].ToString().LastIndexOf('_') < 0 ? dynamicObject["FNumber"].ToString().Length : dynamicObject["FNumber"].ToString().LastIndexOf('_'))) : string.Empty;
                string time = dynamicObject["FCreateTime"] != null ? Convert.ToDateTime(dynamicObject["FCreateTime"]).ToString("yyyy-MM-dd") : string.Empty;
                string title = dynamicObject["FTitle"] != null ? dynamicObject["FTitle"].ToString() : string.Empty;
                // The status code is turned into display text through the status combo's enum
                // items; an unknown code gives an empty string.
                string status = dynamicObject["FStatus"] != null ? GetObjectStatusName(dynamicObject["FStatus"]) : string.Empty;

                this.Model.SetValue("FKeyDone", key, entryRowCount);
                this.Model.SetValue("FNameDone", name, entryRowCount);
                this.Model.SetValue("FDateDone", time, entryRowCount);
                this.Model.SetValue("FNumberDone", number, entryRowCount);
                this.Model.SetValue("FOpinionDone", status, entryRowCount);

                string imgPath = "wf_logox.png";
                if (_userPhotos != null && _userPhotos.Get(user) != null)
                {
                    imgPath = _userPhotos.Get(user).ToString();
                }

                list.Add(new MobileFormatCondition()
                {
                    Key = "FHeadImgDone",
                    Value = imgPath,
                    Row = entryRowCount + 1
                });
                list.Add(new MobileFormatCondition()
                {
                    Key = "FTitleDone",
                    Value = title,
                    Row = entryRowCount + 1
                });

                // Status codes below 2 get one color, codes above 2 another, and exactly 2 keeps
                // the default. A null status converts to 0 and so takes the first branch.
                string color = "245,156,37";
                if (Convert.ToInt32(dynamicObject["FStatus"]) < 2)
                {
                    color = "52,192,148";
                }
                if (Convert.ToInt32(dynamicObject["FStatus"]) > 2)
                {
                    color = "234,94,86";
                }
                list.Add(new MobileFormatCondition()
                {
                    Key = "FOpinionDone",
                    ForeColor = color,
                    Row = entryRowCount + 1
                });
            }
            this.View.GetControl<MobileListViewControl>("FMobileListDone").setFormat(list);
            this.View.UpdateView("FMobileListDone");
        }

        /// <summary>
        /// Rebuilds the grid of processes the current user started. The row key is the process
        /// instance ID rather than an assignment ID, the title is prefixed with a localized summary
        /// label, and the raw status code is stored for GetFormId.
        /// </summary>
        private void BindMobileListMine()
        {
            List<MobileFormatCondition> list = new List<MobileFormatCondition>();
            DynamicObjectCollection myList = this.GetMyList();
            var userIdList = myList.Select(x => Convert.ToInt32(x["FOriginatorId"])).ToList();
            _userPhotos = this.MobileXTProviderHelpr.GetPersonImgByUserIds(userIdList);

            Model.DeleteEntryData("FMobileListMine");
            foreach (DynamicObject dynamicObject in myList)
            {
                int entryRowCount = Model.GetEntryRowCount("FMobileListMine");
                Model.CreateNewEntryRow("FMobileListMine");

                string user = dynamicObject["FOriginatorId"] != null ? dynamicObject["FOriginatorId"].ToString() : string.Empty;
                string key = dynamicObject["FProcInstId"] != null ? dynamicObject["FProcInstId"].ToString() : string.Empty;
                string name = dynamicObject["FObjectTypeId_FName"] != null ? dynamicObject["FObjectTypeId_FName"].ToString() : string.Empty;
                string number = dynamicObject["FNumber"] != null ? (dynamicObject["FNumber"].ToString().Substring(0, dynamicObject["FNumber"].ToString().LastIndexOf('_') < 0 ? dynamicObject["FNumber"].ToString().Length : dynamicObject["FNumber"].ToString().LastIndexOf('_'))) : string.Empty;
                string time = dynamicObject["FProcInstCreateTime"] != null ? Convert.ToDateTime(dynamicObject["FProcInstCreateTime"]).ToString("yyyy-MM-dd") : string.Empty;
                string title = dynamicObject["FSummary"] != null ? dynamicObject["FSummary"].ToString() : string.Empty;
                string status = dynamicObject["FStatus"] != null ? GetObjectStatusName(dynamicObject["FStatus"]) : string.Empty;
                // The raw status code is kept in a separate field because GetFormId later picks
                // the detail list form from it.
                string statusId = dynamicObject["FStatus"] != null ? dynamicObject["FStatus"].ToString() : "0";

                this.Model.SetValue("FKeyMine", key, entryRowCount);
                this.Model.SetValue("FNameMine", name, entryRowCount);
                this.Model.SetValue("FDateMine", time, entryRowCount);
                this.Model.SetValue("FNumberMine", number, entryRowCount);
                this.Model.SetValue("FOpinionMine", status, entryRowCount);
                this.Model.SetValue("FStatusMine", statusId, entryRowCount);
                
                string imgPath = "wf_logox.png";
                if (_userPhotos != null && _userPhotos.Get(user) != null)
                {
                    imgPath = _userPhotos.Get(user).ToString();
                }
                list.Add(new MobileFormatCondition()
                {
                    Key = "FHeadImgMine",
                    Value = imgPath,
                    Row = entryRowCount + 1
                });

                // The summary label is loaded once per row and prepended, so a summary "Trip"
                // shows as the label followed by "Trip".
                string content = ResManager.LoadKDString("摘要：", "002406030031733", SubSystemType.BOS);
                list.Add(new MobileFormatCondition()
                {
                    Key = "FTitleMine",
                    Value = content + title,
                    Row = entryRowCount + 1
                });

                // Same status coloring as the handled list: below 2, above 2, and exactly 2 each
                // get a distinct color.
                string color = "245,156,37";
                if (Convert.ToInt32(dynamicObject["FStatus"]) < 2)
                {
                    color = "52,192,148";
                }
                if (Convert.ToInt32(dynamicObject["FStatus"]) > 2)
                {
                    color = "234,94,86";
                }
                list.Add(new MobileFormatCondition()
                {
                    Key = "FOpinionMine",
                    ForeColor = color,
                    Row = entryRowCount + 1
                });
            }
            this.View.GetControl<MobileListViewControl>("FMobileListMine").setFormat(list);
            this.View.UpdateView("FMobileListMine");
        }

        #endregion 绑定列表数据

        #region 获取工作流数据

        /// <summary>
        /// Queries open assignments received by the current user, newest first. The returned
        /// collection feeds BindMobileListTodo, and its size is stored for the batch-selection
        /// logic.
        /// </summary>
        private DynamicObjectCollection GetTodoList()
        {
            QueryBuilderParemeter parameter = new QueryBuilderParemeter();
            parameter.FormId = "WF_AssignmentBill";
            parameter.SelectItems.Add(new SelectorItemInfo("FOriginatorId"));
            parameter.SelectItems.Add(new SelectorItemInfo("FAssignId"));
            parameter.SelectItems.Add(new SelectorItemInfo("FNumber"));
            parameter.SelectItems.Add(new SelectorRefItemInfo("FObjectTypeId.FName"));
            parameter.SelectItems.Add(new SelectorItemInfo("FNumber"));
            parameter.SelectItems.Add(new SelectorItemInfo("FCreateTime"));
            parameter.SelectItems.Add(new SelectorItemInfo("FTitle"));
            parameter.SelectItems.Add(new SelectorItemInfo("FPreResultName"));
            // The user ID is formatted straight into the filter, and every later clause is
            // appended with a leading "and".
            string filter = string.Format(" FReceiverId = {0}", Context.UserId);
            string billTypeList = MobileServiceHelper.GetBillTypeList(Context, Context.UserId, "MOB_WFTodoList");
            // Without any permitted bill types, "1=0" makes the query return no rows, and the
            // search criteria are not applied at all.
            if (!StringUtils.IsEmpty(billTypeList))
            {
                filter += string.Format(" and (FOBJECTTYPEID in ({0}))", billTypeList);
                filter += GetSearchFilter();
            }
            else
            {
                filter += " and 1=0";
            }
            parameter.FilterClauseWihtKey = filter;
            parameter.OrderByClauseWihtKey = " FCREATETIME Desc ";
            DynamicObjectCollection objList = QueryServiceHelper.GetDynamicObjectCollection(Context, parameter);
            // A keyword is saved to the history cookie only when it found something, so searches
            // with no hits are not remembered.
            if (objList.Count > 0 && !StringUtils.IsEmpty(_filterData.Keyword))
            {
                this.SetHistoryCookie(_filterData.Keyword);
            }
            _totalRowCount = objList.Count;
            return objList;
        }

        /// <summary>
        /// Queries assignments the user has already handled from the history assignment form,
        /// newest completion first. It reuses the to-do filter shape with the done-list bill types;
        /// it does not update _totalRowCount.
        /// </summary>
        private DynamicObjectCollection GetDoneList()
        {
            QueryBuilderParemeter parameter = new QueryBuilderParemeter();
            parameter.FormId = "WF_AssignmentHisBill";
            parameter.SelectItems.Add(new SelectorItemInfo("FOriginatorId"));
            parameter.SelectItems.Add(new SelectorItemInfo("FAssignId"));
            parameter.SelectItems.Add(new SelectorRefItemInfo("FObjectTypeId.FName"));
            parameter.SelectItems.Add(new SelectorItemInfo("FNumber"));
            parameter.SelectItems.Add(new SelectorItemInfo("FCreateTime"));
            parameter.SelectItems.Add(new SelectorItemInfo("FTitle"));
            parameter.SelectItems.Add(new SelectorItemInfo("FStatus"));
            string filter = string.Format(" FReceiverId = {0}", Context.UserId);
            string billTypeList = MobileServiceHelper.GetBillTypeList(Context, Context.UserId, "MOB_WFDoneList");
            if (!StringUtils.IsEmpty(billTypeList))
            {
                filter += string.Format(" and (FOBJECTTYPEID in ({0}))", billTypeList);
                filter += GetSearchFilter();
            }
            else
            {
                filter += " and 1=0";
            }
            parameter.FilterClauseWihtKey = filter;
            parameter.OrderByClauseWihtKey = " FCOMPLETEDTIME Desc ";
            DynamicObjectCollection objList = QueryServiceHelper.GetDynamicObjectCollection(Context, parameter);
            if (objList.Count > 0 && !StringUtils.IsEmpty(_filterData.Keyword))
            {
                this.SetHistoryCookie(_filterData.Keyword);
            }
            return objList;
        }

        /// <summary>
        /// Queries process instances the current user started. The filter is on originator instead
        /// of receiver, and on process definition IDs drawn from both the running and completed
        /// lists.
        /// </summary>
        private DynamicObjectCollection GetMyList()
        {
            QueryBuilderParemeter parameter = new QueryBuilderParemeter();
            parameter.FormId = "WF_MyProcInst";
            parameter.SelectItems.Add(new SelectorItemInfo("FOriginatorId"));
            parameter.SelectItems.Add(new SelectorItemInfo("FProcInstId"));
            parameter.SelectItems.Add(new SelectorRefItemInfo("FObjectTypeId.FName"));
            parameter.SelectItems.Add(new SelectorItemInfo("FNumber"));
            parameter.SelectItems.Add(new SelectorItemInfo("FProcInstCreateTime"));
            parameter.SelectItems.Add(new SelectorItemInfo("FSummary"));
            parameter.SelectItems.Add(new SelectorItemInfo("FStatus"));
            string filter = string.Format(" FORIGINATORID = {0}", Context.UserId);
            string runningList = MobileServiceHelper.GetBillTypeList(Context, Context.UserId, "MOB_WFRunningList");
            string completedList = MobileServiceHelper.GetBillTypeList(Context, Context.UserId, "MOB_WFCompletedList");
            // Trim removes separators left by an empty side: "" and "12" give ",12", which becomes
            // "12". Two empty lists give "," and then "", which leads to the 1=0 branch.
            string billTypeList = (runningList + "," + completedList).Trim(',');
            if (!StringUtils.IsEmpty(billTypeList))
            {
                filter += string.Format(" and (Fprocdefid in ({0}))", billTypeList);
                filter += GetSearchFilter();
            }
            else
            {
                filter += " and 1=0";
            }
            parameter.FilterClauseWihtKey = filter;
            parameter.OrderByClauseWihtKey = " FProcInstCreateTime Desc ";
            DynamicObjectCollection objList = QueryServiceHelper.GetDynamicObjectCollection(Context, parameter);
            if (objList.Count > 0 && !StringUtils.IsEmpty(_filterData.Keyword))
            {
                this.SetHistoryCookie(_filterData.Keyword);
            }
            return objList;
        }
        #endregion 获取工作流数据

        #region 过滤器

        /// <summary>
        /// Builds the extra WHERE fragment from _filterData; each part starts with " and " so it
        /// can be appended after the base filter. The Mine tab uses its own summary and
        /// creation-time columns.
        /// </summary>
        private string GetSearchFilter()
        {
            string filter = string.Empty;
            string fieldTitle = _wfType == WorkFlowType.Mine ? "FSummary" : "FTITLE";
            string fieldTime = _wfType == WorkFlowType.Mine ? "FProcInstCreateTime" : "FCREATETIME";
            string fieldType = "FOBJECTTYPEID";
            if (!string.IsNullOrWhiteSpace(_filterData.Keyword))
            {
                // Single quotes in the keyword are doubled before it is placed in the LIKE
                // patterns, which match either the bill number or the title column.
                filter += string.Format(" and (FNUMBER like '%{0}%' OR {1} like '%{0}%') ", _filterData.Keyword.Replace("'", "''"), fieldTitle);
            }
            if (!ObjectUtils.IsNullOrEmpty(_filterData.TimeType))
            {
                // Ranges are half-open, start inclusive and end exclusive, and use the server's
                // system time rather than the device clock.
                DateTime dateTime = TimeServiceHelper.GetSystemDateTime(Context);
                switch (_filterData.TimeType)
                {
                    case enumTimetype.Day:
                        string formatBeginDate4 = dateTime.ToShortDateString();
                        string formatEndDate4 = DateTime.Today.AddDays(1).ToShortDateString();
                        filter += " and " + fieldTime + " >= {TS '" + formatBeginDate4 + "' } AND " + fieldTime + " < {TS '" + formatEndDate4 + "' } ";
                        break;

                    case enumTimetype.Week:
                        // DayOfWeek counts Sunday as 0, so on a Wednesday (3) the range runs from
                        // three days back to four days ahead, Sunday to the next Sunday.
                        int currentDay = Convert.ToInt32(dateTime.DayOfWeek);
                        string formatBeginDate5 = dateTime.AddDays(-currentDay).ToShortDateString();
                        string formatEndDate5 = dateTime.AddDays(7 - currentDay).ToShortDateString();
                        filter += " and " + fieldTime + " >= {TS '" + formatBeginDate5 + "' } AND " + fieldTime + " < {TS '" + formatEndDate5 + "' } ";
                        break;

                    case enumTimetype.Month:
                        DateTime endMonth = dateTime;
                        // The month range runs from the first of this month to the first of the
                        // next; AddMonths rolls December into January of the next year.
                        string formatBeginDate6 = dateTime.ToString("yyyy-MM") + "-01";
                        endMonth = endMonth.AddMonths(1);
                        string formatEndDate6 = endMonth.ToString("yyyy-MM") + "-01";
                        filter += " and " + fieldTime + " >= {TS '" + formatBeginDate6 + "' } AND " + fieldTime + " < {TS '" + formatEndDate6 + "' } ";
                        break;
                }
            }
            if (!StringUtils.IsEmpty(_filterData.BillStatus))
            {
                // Status is compared as a quoted string, with single quotes doubled.
                filter += " and FSTATUS = '" + _filterData.BillStatus.Replace("'", "''") + "'";
            }
            if (_filterData.BillTypeList != null && _filterData.BillTypeList.Count > 0)
            {
                // Each selected bill type ID is quoted and escaped, so ["A","B"] becomes " and
                // (FOBJECTTYPEID in ('A','B'))".
                filter += " and (" + fieldType + " in ('" + string.Join("','", _filterData.BillTypeList.Select(x => x == null ? x : x.Replace("'", "''"))) + "'))";
            }
            return filter;
        }

        /// <summary>
        /// Pushes the current status filter back into the Mine tab's status combo so the UI matches
        /// _filterData.
        /// </summary>
        private void BindObjectStatus()
        {
            this.Model.SetValue("FObjectStatusMine", _filterData.BillStatus);
            this.View.UpdateView("FObjectStatusMine");
        }

        /// <summary>
        /// Fills the date combo for the current tab with Day, Week and Month. Their values match
        /// the enumTimetype member names, so DataChanged can map a selection back with Enum.Parse.
        /// </summary>
        private void BindObjectDate()
        {
            ComboFieldEditor comboFieldEditor =
                this.View.GetControl<ComboFieldEditor>("FObjectDate" + _wfType);
            List<EnumItem> enumItemList = new List<EnumItem>();
            EnumItem enumItem1 = new EnumItem(new DynamicObject(EnumItem.EnumItemType));
            enumItem1.EnumId = "Day";
            enumItem1.Value = "Day";
            enumItem1.Caption = new LocaleValue(ResManager.LoadKDString("今天", "00215573030031987", SubSystemType.BOS));
            enumItemList.Add(enumItem1);
            EnumItem enumItem2 = new EnumItem(new DynamicObject(EnumItem.EnumItemType));
            enumItem2.EnumId = "Week";
            enumItem2.Value = "Week";
            enumItem2.Caption = new LocaleValue(ResManager.LoadKDString("本周", "00215573030031988", SubSystemType.BOS));
            enumItemList.Add(enumItem2);
            EnumItem enumItem3 = new EnumItem(new DynamicObject(EnumItem.EnumItemType));
            enumItem3.EnumId = "Month";
            enumItem3.Value = "Month";
            enumItem3.Caption = new LocaleValue(ResManager.LoadKDString("本月", "00215573030031989", SubSystemType.BOS));
            enumItemList.Add(enumItem3);
            comboFieldEditor.SetComboItems(enumItemList);
            // Restores the current time filter into the combo after its items are replaced.
            this.Model.SetValue("FObjectDate" + _wfType, _filterData.TimeType);
        }

        /// <summary>
        /// Fills the bill-type combo for the current tab with the types the user may see, then
        /// restores the selected types as a comma-joined string, the same format DataChanged
        /// splits.
        /// </summary>
        private void BindObjectType()
        {
            ComboFieldEditor comboFieldEditor = this.View.GetControl<ComboFieldEditor>("FObjectType" + _wfType);
            List<EnumItem> enumItemList = new List<EnumItem>();
            JSONArray objectTypeArray = new JSONArray();
            if (_wfType == WorkFlowType.Todo)
            {
                objectTypeArray = MobileServiceHelper.GetObjectTypeByUser(Context, Context.UserId, "MOB_WFTodoList");
            }
            if (_wfType == WorkFlowType.Done)
            {
                objectTypeArray = MobileServiceHelper.GetObjectTypeByUser(Context, Context.UserId, "MOB_WFDoneList");
            }
            if (_wfType == WorkFlowType.Mine)
            {
                objectTypeArray = MobileServiceHelper.GetObjectTypeByUser(Context, Context.UserId, "MOB_WFMyList");
            }
            // Each JSON entry must carry DocTypeID and DocTypeName; the ID is used as both the
            // enum ID and the value.
            foreach (JSONObject objectType in objectTypeArray)
            {
                EnumItem enumItem = new EnumItem(new DynamicObject(EnumItem.EnumItemType));
                enumItem.EnumId = objectType["DocTypeID"].ToString();
                enumItem.Value = objectType["DocTypeID"].ToString();
                enumItem.Caption = new LocaleValue(objectType["DocTypeName"].ToString());
                enumItemList.Add(enumItem);
            }
            comboFieldEditor.SetComboItems(enumItemList);
            this.Model.SetValue("FObjectType" + _wfType, string.Join(",",_filterData.BillTypeList));
            this.View.UpdateView("FObjectType" + _wfType);
        }

        /// <summary>
        /// Fills the type combo with process definitions from two lookups, passing "1" and "2", and
        /// keeps the first entry for each FId so an ID present in both lookups appears once.
        /// </summary>
        private void BindProcdefID()
        {
            ComboFieldEditor comboFieldEditor = this.View.GetControl<ComboFieldEditor>("FObjectType" + _wfType);
            List<EnumItem> enumItemList = new List<EnumItem>();
            JSONArray todoProcdefArray = MobileServiceHelper.GetProcdefNameByUser(Context, Context.UserId, "1");
            JSONArray myProcdefArray = MobileServiceHelper.GetProcdefNameByUser(Context, Context.UserId, "2");
            JSONArray mergeArray = new JSONArray();
            mergeArray.AddRange(todoProcdefArray);
            mergeArray.AddRange(myProcdefArray);
            foreach (JSONObject procdef in mergeArray)
            {
                // The duplicate check is by FId through the Count lookup.
                int count = enumItemList.Count(x => x.EnumId == procdef["FId"].ToString());
                if (count <= 0)
                {
                    EnumItem enumItem = new EnumItem(new DynamicObject(EnumItem.EnumItemType));
                    enumItem.EnumId = procdef["FId"].ToString();
                    enumItem.Value = procdef["FId"].ToString();
                    enumItem.Caption = new LocaleValue(procdef["FName"].ToString());
                    if (!enumItemList.Contains(enumItem))
                    {
                        enumItemList.Add(enumItem);
                    }
                }
            }
            comboFieldEditor.SetComboItems(enumItemList);
            this.Model.SetValue("FObjectType" + _wfType, string.Join(",", _filterData.BillTypeList));
            this.View.UpdateView("FObjectType" + _wfType);
        }

        /// <summary>
        /// Rebuilds the keyword-history grid of the current tab from the cookie, most recent
        /// keyword first and at most five rows.
        /// </summary>
        private void BindHistory()
        {
            var kwList = GetHistoryCookie();
            this.Model.DeleteEntryData("FHistoryList" + _wfType);
            foreach (var keyword in kwList)
            {
                int entryRowCount = Model.GetEntryRowCount("FHistoryList" + _wfType);
                Model.CreateNewEntryRow("FHistoryList" + _wfType);
                this.Model.SetValue("FHistoryKeyword" + _wfType, keyword, entryRowCount);
            }
            this.View.UpdateView("FHistoryList" + _wfType);
        }

        /// <summary>
        /// Looks up the display caption of a status code in the FObjectStatusMine combo's enum
        /// items, comparing each item's Value with the key through Equals; no match returns an
        /// empty string.
        /// </summary>
        private string GetObjectStatusName(object key)
        {
            Field field = this.View.BusinessInfo.GetField("FObjectStatusMine");
            ComboField comboField = field as ComboField;
            EnumObject enumObject = comboField.EnumObject;
            EnumItem enumItem = enumObject.Items.FirstOrDefault(p => (p.Value.Equals(key)));
            if (enumItem == null)
            {
                return string.Empty;
            }
            return enumItem.Caption.ToString();
        }
        #endregion 过滤器

        /// <summary>
        /// Rebinds the grid of the current tab and leaves batch-selection mode, so every refresh
        /// ends with checkboxes hidden and the selection cleared.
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
            this.CreateTabMenu(false);
        }

        public override void TabItemSelectedChange(TabItemSelectedChangeEventArgs e)
        {
            base.TabItemSelectedChange(e);
            _filterData = new FilterData();
            if (e.TabIndex == 0)
            {
                _wfType = WorkFlowType.Todo;
                BindMobileListTodo();
                BindObjectDate();
                BindObjectType();
                BindHistory();
            }
            if (e.TabIndex == 1)
            {
                _wfType = WorkFlowType.Done;
                BindMobileListDone();
                BindObjectDate();
                BindObjectType();
                BindHistory();
                this.CreateTabMenu(false);
            }
            if (e.TabIndex == 2)
            {
                _wfType = WorkFlowType.Mine;
                BindMobileListMine();
                BindObjectStatus();
                BindObjectDate();
                BindObjectType();
                BindHistory();
                this.CreateTabMenu(false);
            }
            // Runs after _wfType has changed, so it clears the keyword box of the newly selected
            // tab.
            this.Model.SetValue("FKeyword" + _wfType, string.Empty);
        }

        /// <summary>
        /// Rebinds the current grid together with the type combo and history whenever the framework
        /// requests entry data.
        /// </summary>
        public override void GetEntryData(GetEntryDataEventArgs e)
        {
            base.GetEntryData(e);
            this.RefreshList();
            BindObjectType();
            BindHistory();
        }

        /// <summary>
        /// Handles named requests from the mobile client. PreLoad binds the Done and Mine grids
        /// ahead of time; the Object* keys remove a single filter and refresh.
        /// </summary>
        public override void AfterMobileClientRequest(MobileClientRequestEventArgs args)
        {
            if (StringUtils.EqualsIgnoreCase(args.Key, "PreLoad"))
            {
                BindMobileListDone();
                BindMobileListMine();
            }
           
            if (StringUtils.EqualsIgnoreCase(args.Key, "KeyboardSearch"))
            {
                // The keyword is copied into a hidden field as well as _filterData. RefreshList
                // then runs the query, which may record the keyword in the cookie before
                // BindHistory reads it back.
                _filterData.Keyword = this.Model.GetValue("FKeyword" + _wfType) != null
                    ? this.Model.GetValue("FKeyword" + _wfType).ToString()
                    : string.Empty;
                this.Model.SetValue("FKeyHidden"+_wfType, _filterData.Keyword);
                this.View.UpdateView("FKeyHidden" + _wfType);

                RefreshList();
                BindHistory();
            }

            if (StringUtils.EqualsIgnoreCase(args.Key, "ObjectStatus"))
            {
                // Clearing the status filter, resetting the time filter to All and removing one
                // bill type (by the value sent with the request) each refresh the list, rebind the
                // affected control and ask the client page to refresh.
                _filterData.BillStatus = string.Empty;
                this.RefreshList();
                BindObjectStatus();
                this.View.InvokeMobileClientJsMethod("MOB_WfListEditTpl.RefreshPage", string.Empty);
            }
            if (StringUtils.EqualsIgnoreCase(args.Key, "ObjectDate"))
            {
                _filterData.TimeType = enumTimetype.All;
                this.RefreshList();
                BindObjectDate();
                this.View.InvokeMobileClientJsMethod("MOB_WfListEditTpl.RefreshPage", string.Empty);
            }
            if (StringUtils.EqualsIgnoreCase(args.Key, "ObjectType"))
            {
                _filterData.BillTypeList.Remove(args.Value.ToString());
                this.RefreshList();
                BindObjectType();
                this.View.InvokeMobileClientJsMethod("MOB_WfListEditTpl.RefreshPage", string.Empty);
            }
        }

        /// <summary>
        /// FBatch enters batch mode, FSelectOrCancel toggles select all, FApproval starts batch
        /// approval, and the tab's own search button runs a keyword search.
        /// </summary>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.Key, "FBatch"))
            {
                // The client loader is shown before the menu is built and the list switches to
                // checkbox mode.
                this.View.InvokeMobileClientJsMethod("showLoader", string.Empty);
                this.CreateTabMenu(true);
            }
            if (StringUtils.EqualsIgnoreCase(e.Key, "FSelectOrCancel"))
            {
                this.SelectAllOrClear();
            }
            if (StringUtils.EqualsIgnoreCase(e.Key, "FApproval"))
            {
                this.DoBatchApproval();
            }

            // The search button key depends on the tab, so only the current tab's button matches.
            if (StringUtils.EqualsIgnoreCase(e.Key, "FButton" + _wfType))
            {
                _filterData.Keyword = this.Model.GetValue("FKeyword" + _wfType) != null
                    ? this.Model.GetValue("FKeyword" + _wfType).ToString()
                    : string.Empty;
                this.Model.SetValue("FKeyHidden"+_wfType, _filterData.Keyword);
                this.View.UpdateView("FKeyHidden" + _wfType);
                this.RefreshList();
                BindHistory();
                this.View.InvokeMobileClientJsMethod("MOB_WfListEditTpl.RefreshPage", string.Empty);
            }
        }

        /// <summary>
        /// Syncs _filterData with the combo the user changed; the list is not requeried here, only
        /// when a search or refresh follows.
        /// </summary>
        public override void DataChanged(DataChangedEventArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FObjectStatusMine"))
            {
                string status = this.Model.GetValue("FObjectStatusMine").ToString();
                if (!StringUtils.IsEmpty(status))
                {
                    _filterData.BillStatus = status;
                }
                else
                {
                    _filterData.BillStatus = string.Empty;
                }
            }
            if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FObjectDate" + _wfType))
            {
                string dateType = this.Model.GetValue("FObjectDate" + _wfType).ToString();
                if (!StringUtils.IsEmpty(dateType))
                {
                    // Works because the combo values written by BindObjectDate are exactly the
                    // enum member names.
                    _filterData.TimeType = (enumTimetype)Enum.Parse(typeof(enumTimetype), dateType);
                }
                else
                {
                    _filterData.TimeType = enumTimetype.All;
                }
            }
            if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FObjectType" + _wfType))
            {
                string objectType = this.Model.GetValue("FObjectType" + _wfType).ToString();
                if (!StringUtils.IsEmpty(objectType))
                {
                    // The bill-type combo holds a comma-joined string; splitting "A,B" gives the
                    // list ["A","B"] used by GetSearchFilter.
                    List<string> listType = new List<string>(objectType.Split(','));
                    _filterData.BillTypeList = listType;
                }
                else
                {
                    _filterData.BillTypeList.Clear();
                }
            }
        }

        /// <summary>
        /// A tap on a list row either updates the batch selection or opens the bill detail; a tap
        /// on a history row reruns that keyword search.
        /// </summary>
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            base.EntityRowDoubleClick(e);
            if (StringUtils.EqualsIgnoreCase(e.Key, "FMobileList" + _wfType))
            {
                if (_isMulSelected)
                {
                    // In batch mode the menu is rebuilt from the current selection: all selected
                    // means the count equals the rendered rows, capped by _totalRowCount.
                    int[] selectedRowIds = this.View.GetControl<MobileListViewControl>("FMobileListTodo").GetSelectedRows();
                    IEntryState entryState = this.View.GetEntryState("FMobileListTodo");
                    int renderedRowCount = (entryState.CurrentPageIndex + 1) * entryState.PageRows;
                    renderedRowCount = Math.Min(renderedRowCount, _totalRowCount);
                    bool isAllSelected = selectedRowIds != null && selectedRowIds.Length == renderedRowCount;
                    bool isPartialSelected = selectedRowIds != null && selectedRowIds.Length > 0;
                    this.CreateTabMenu(isPartialSelected, isAllSelected);
                }
                else
                {
                    // The event row is one-based, while the model index is zero-based.
                    int rowIndex = e.Row - 1;
                    string key = this.Model.GetValue("FKey" + _wfType, rowIndex).ToString();
                    string pkey = "";
                    MobileShowParameter parameter = new MobileShowParameter();
                    // To-do and done rows hold an assignment ID and resolve the detail form from
                    // it, while Mine rows hold a process instance ID and use the instance-based
                    // lookup; both return the primary key through the out parameter.
                    if (_wfType != WorkFlowType.Mine)
                    {
                        parameter.FormId = BillDetailUtils.GetNewBillDetailFormId(Context, key, out pkey);
                        parameter.CustomParams.Add("AssignId", key);
                    }
                    else
                    {
                        parameter.FormId = BillDetailUtils.GetNewBillDetailFormIdByInstId(Context, key, out pkey);
                        parameter.CustomParams.Add("InstId", key);
                    }
                    parameter.ParentPageId = this.View.PageId;
                    parameter.PKey = pkey;
                    parameter.SyncCallBackAction = false;
                    parameter.Status = OperationStatus.VIEW;
                    string listFormId = this.GetFormId(rowIndex);
                    parameter.CustomParams.Add("ListFormId", listFormId);
                    // The current filters and list form ID go to the detail form, and the callback
                    // refreshes this list when the form closes.
                    MobileHelper.SetFilterParameter(_filterData, parameter);

                    this.View.ShowForm(parameter, res =>
                    {
                        this.RefreshList();
                        BindObjectType();
                        BindHistory();
                    });
                }
            }
            if (StringUtils.EqualsIgnoreCase(e.Key, "FHistoryList" + _wfType))
            {
                List<string> kwList = this.GetHistoryCookie();
                // History rows are in the same order as GetHistoryCookie returns, most recent
                // first, so row n maps to index n-1.
                _filterData.Keyword = kwList[e.Row - 1];
                this.Model.SetValue("FKeyword" + _wfType, _filterData.Keyword);
                this.View.UpdateView("FKeyword" + _wfType);
                this.Model.SetValue("FKeyHidden"+_wfType, _filterData.Keyword);
                this.View.UpdateView("FKeyHidden" + _wfType);

                this.RefreshList();
                BindHistory();
                this.View.InvokeMobileClientJsMethod("MOB_WfListEditTpl.RefreshPage", string.Empty);
            }
        }
        #region 批量操作
        /// <summary>
        /// With isBatch true, turns on list checkboxes (only on entering batch mode) and shows a
        /// three-item bottom menu: select-all toggle, selected count and batch approve. With false,
        /// hides the menu and clears the selection. Pull-to-refresh is off during batch mode.
        /// </summary>
        private void CreateTabMenu(bool isBatch, bool isSelectAll = false)
        {
            if (isBatch)
            {
                if (!_isMulSelected)
                {
                    this.View.GetControl<MobileListViewControl>("FMobileListTodo").SetCustomPropertyValue("MobileListIsShowCheckBox", true);
                    this.View.UpdateView("FMobileListTodo");
                }
                _isMulSelected = true;
                this.View.GetControl("FTabMenuField").Visible = true;
                List<BaseTabMenu> list = new List<BaseTabMenu>();
                BaseTabMenu selectAll = new BaseTabMenu();
                selectAll.Id = "FSelectOrCancel";
                selectAll.Key = "FSelectOrCancel";
                // isSelectAll only chooses the checked or unchecked icon; selection itself is done
                // by SelectAllOrClear.
                selectAll.Icon = isSelectAll ? "batch_checkx.png" : "batch_uncheckx.png";
                selectAll.Caption = new LocaleValue(ResManager.LoadKDString("全选", "00215573030031990", SubSystemType.BOS));
                selectAll.Type = "click";
                list.Add(selectAll);
                BaseTabMenu have = new BaseTabMenu();
                have.Id = "FSelect";
                have.Key = "FSelect";
                // The count caption reads the live selection each time the menu is rebuilt, so
                // three selected rows show the localized text with 3.
                int selectNum = this.View.GetControl<MobileListViewControl>("FMobileListTodo").GetSelectedRows().Length;
                have.Caption = new LocaleValue(String.Format(ResManager.LoadKDString("已选中 {0} 张", "002406030031829", SubSystemType.BOS), selectNum));
                have.Type = "click";
                list.Add(have);
                BaseTabMenu batchApprove = new BaseTabMenu();
                batchApprove.Id = "FApproval";
                batchApprove.Key = "FApproval";
                batchApprove.Caption = new LocaleValue(ResManager.LoadKDString("批量审批", "002406000001925", SubSystemType.BOS));
                batchApprove.Type = "click";
                list.Add(batchApprove);
                string json = BaseMenuManager.ParseToString(list);
                this.View.GetControl("FTabMenuField").SetCustomPropertyValue("TabMenuValue", json);
                this.View.GetControl("FMobileListTodo").SetCustomPropertyValue("isPullFresh", false);
            }
            else
            {
                // Leaving batch mode hides the checkboxes, sends an empty menu and an empty
                // selection, and turns pull-to-refresh back on.
                this.View.GetControl<MobileListViewControl>("FMobileListTodo").SetCustomPropertyValue("MobileListIsShowCheckBox", false);
                _isMulSelected = false;
                this.View.GetControl("FTabMenuField").Visible = false;
                List<BaseTabMenu> list = new List<BaseTabMenu>();
                string json = BaseMenuManager.ParseToString(list);
                this.View.GetControl("FTabMenuField").SetCustomPropertyValue("TabMenuValue", json);
                List<int> selectedRowIds = new List<int>();
                this.View.GetControl<MobileListViewControl>("FMobileListTodo").SetSelectRows(selectedRowIds.ToArray());
                this.View.GetControl("FMobileListTodo").SetCustomPropertyValue("isPullFresh", true);
            }
        }

        /// <summary>
        /// Toggles the selection of the rows loaded so far. Rendered rows are (page index + 1) ×
        /// page size, capped by _totalRowCount: page index 1 with 20 rows per page gives 40, which
        /// a total of 33 caps to 33.
        /// </summary>
        private void SelectAllOrClear()
        {
            int[] selectedRowIds = this.View.GetControl<MobileListViewControl>("FMobileListTodo").GetSelectedRows();
            IEntryState entryState = this.View.GetEntryState("FMobileListTodo");
            int renderedRowCount = (entryState.CurrentPageIndex + 1) * entryState.PageRows;
            renderedRowCount = Math.Min(renderedRowCount, _totalRowCount);
            // Any count below the rendered rows selects indices 0 to rendered-1; a full selection
            // clears instead and leaves batch mode.
            bool isSelectAll = selectedRowIds != null && selectedRowIds.Length < renderedRowCount;
            if (isSelectAll)
            {
                List<int> listSelectedIndex = new List<int>();
                for (int i = 0; i < renderedRowCount; i++)
                {
                    listSelectedIndex.Add(i);
                }
                this.View.GetControl<MobileListViewControl>("FMobileListTodo").SetSelectRows(listSelectedIndex.ToArray());
                this.CreateTabMenu(true, true);
            }
            else
            {
                List<int> listSelectedIndex = new List<int>();
                this.View.GetControl<MobileListViewControl>("FMobileListTodo").SetSelectRows(listSelectedIndex.ToArray());
                this.CreateTabMenu(false);
            }
        }

        /// <summary>
        /// Sends the selected to-do rows to batch approval. The keys are narrowed first to
        /// assignments that allow batch handling, then to those still valid for this user, and the
        /// result is passed as a complex parameter to the batch form.
        /// </summary>
        private void DoBatchApproval()
        {
            int[] selectedRows = this.View.GetControl<MobileListViewControl>("FMobileListTodo").GetSelectedRows();
            if (selectedRows != null && selectedRows.Length > 0)
            {
                List<string> assignments = new List<string>();
                foreach (int i in selectedRows)
                {
                    // Selected row numbers are used directly as model row indices into FKeyTodo.
                    assignments.Add(this.Model.GetValue("FKeyTodo", i).ToString());
                }
                assignments = AssignmentServiceHelper.GetBatchDealAssigns(Context, assignments);
                if (assignments == null || assignments.Count <= 0)
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("所选待办任务均不允许批量处理，请逐条任务进行详细处理。", "002406000004395", SubSystemType.BOS), "");
                    return;
                }
                GetBatchAssignIdsResult result = AssignmentServiceHelper.GetBatchAssignIds(Context, Context.UserId,
                    assignments);
                // If nothing survives the second check, the user sees that the tasks changed state
                // and the view is refreshed to reload them.
                if (result == null || result.BatchAssignList.Count == 0)
                {
                    this.View.ShowErrMessage(
                        ResManager.LoadKDString("所选待办任务状态已经更新，不允许处理", "002406030017305", SubSystemType.BOS),
                        ResManager.LoadKDString("待办任务批量处理失败", "002406030017308", SubSystemType.BOS));
                    this.View.Refresh();
                    return;
                }
                MobileShowParameter param = new MobileShowParameter();
                param.FormId = "MOB_XWFBatchApproval";
                param.CustomParams.Add("ListFormId", "MOB_WFTodoList");
                param.SyncCallBackAction = false;
                param.CustomComplexParams.Add("wfMobBatchAssignList", result);
                MobileHelper.SetFilterParameter(_filterData, param);

                // When the batch form closes, batch mode ends and the to-do grid, type combo and
                // history are rebound.
                this.View.ShowForm(param, res =>
                {
                    this.CreateTabMenu(false);
                    BindMobileListTodo();
                    BindObjectType();
                    BindHistory();
                });
            }
            else
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请先选择需要处理的任务。", "002406000002486", SubSystemType.BOS), "");
            }
        }
        #endregion 批量操作

        #region 工具类

        /// <summary>
        /// Chooses the list form ID passed to the detail form: the to-do list by default, the done
        /// list for Done, and for Mine the completed list when the row's status code is 1 or 4,
        /// otherwise the running list.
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
                string statusId = this.Model.GetValue("FStatusMine",rowIndex).ToString();
                if (statusId == "1" || statusId == "4")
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
        /// Reads the tab's cookie, split on '$', reversed and cut to five entries: "a$b$c" gives
        /// [c, b, a]. Without an HTTP context the cached list is returned unchanged.
        /// </summary>
        private List<string> GetHistoryCookie()
        {
            if (HttpContext.Current != null)
            {
                HttpCookie kwCookie = HttpContext.Current.Request.Cookies[_wfHistory + _wfType];
                if (kwCookie != null && !StringUtils.IsEmpty(kwCookie.Value))
                {
                    _wfHistoryList = kwCookie.Value.Split('$').Reverse().Take(5).ToList();
                }
                else
                {
                    _wfHistoryList = new List<string>();
                }
            }
            return _wfHistoryList;
        }

        /// <summary>
        /// Adds a keyword as the newest entry of the tab's '$'-separated cookie, first removing an
        /// equal earlier entry so it moves to the end. A new cookie expires one year after
        /// creation; an existing one is rewritten to the response as it came in the request.
        /// </summary>
        private void SetHistoryCookie(string keyword)
        {
            if (HttpContext.Current == null)
            {
                return;
            }
            HttpCookie kwCookie = HttpContext.Current.Request.Cookies[_wfHistory + _wfType];
            if (kwCookie != null && !StringUtils.IsEmpty(kwCookie.Value))
            {
                List<string> kwList = kwCookie.Value.Split('$').ToList();
                if (kwList.Contains(keyword))
                {
                    kwList.Remove(keyword);
                }
                kwList.Add(keyword);
                kwCookie.Value = string.Join("$", kwList);
                HttpContext.Current.Response.Cookies.Add(kwCookie);
            }
            else
            {
                kwCookie = new HttpCookie(_wfHistory + _wfType);
                kwCookie.Expires = DateTime.Now.AddYears(1);
                kwCookie.Value = keyword;
                HttpContext.Current.Response.Cookies.Add(kwCookie);
            }
        }
        #endregion 工具类
    }
}
