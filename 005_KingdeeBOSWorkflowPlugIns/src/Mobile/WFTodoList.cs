/*
 * Drives a mobile list of the current user's pending workflow tasks. OnInitialize resolves which
 * form to use: when the resolved id is not MOB_WFTodoList, it hides this page and opens that form
 * as a floating window; otherwise it reads the incoming filter state and styles the list.
 * PrepareFilterParameter builds the query from the current receiver, the allowed object types and
 * the shared _filterData, which DoFilter replaces with whatever the filter form returns.
 * Bottom-menu keys are routed through ButtonClick. CreateTabMenu switches between normal mode and
 * a checkbox mode tracked by _isMulSelected, which blocks row opening and leads to
 * DoBatchApproval. The detail, filter and batch forms all receive the filter state and list form
 * id, and the list refreshes when they close.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Mobile.Metadata.ControlDataEntity.Menu;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.Mobile.PlugIn.ControlModel;
using System.ComponentModel;
using Kingdee.BOS.Mobile.ServiceHelper;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Mobile.Metadata;

#region 工作流 -  待办列表插件

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    /// <summary>
    /// 工作流 -  待办列表插件
    /// </summary>
    [Description("工作流-待办列表插件")]
	public class WFTodoList : AbstractMobileListPlugin
    {
        /// <summary>
        /// Filter state shared by the query builder and every child form; filled from the open
        /// parameters in OnInitialize and replaced as a whole by DoFilter's result.
        /// </summary>
        protected FilterData _filterData = new FilterData();
        /// <summary>
        /// Only CreateTabMenu sets this; while it is true, ListRowDoubleClick ignores taps so that
        /// selecting rows does not open a task.
        /// </summary>
        protected bool _isMulSelected = false;
        /// <summary>
        /// Set only on the standard path of OnInitialize; it picks the sort column in
        /// PrepareFilterParameter and is forwarded to child forms as "ListFormId".
        /// </summary>
        private string _listFormID = string.Empty;

        /// <summary>
        /// Overwritten in OnInitialize; selects the XWF or WF variants of the filter and batch
        /// forms, and whether the type filter reads BillType or BillTypeList.
        /// </summary>
        private bool _isNewMobWfVersion = true;

        /// <summary>
        /// Resolved in OnInitialize; any value other than MOB_WFTodoList is opened by ShowForm in
        /// place of this list.
        /// </summary>
        private string _formId = string.Empty;

        public override void OnInitialize(InitializeEventArgs e)
        {
            // Must be known before _formId, because the old version always stays on MOB_WFTodoList
            // without asking the service.
            _isNewMobWfVersion = Kingdee.BOS.Mobile.ServiceHelper.MobileServiceHelper.IsNewMobWfVersion(this.Context);
            _formId = _isNewMobWfVersion ? Kingdee.BOS.Mobile.ServiceHelper.MobileServiceHelper.GetMobWfTodoListFormId(this.Context, this.View.OpenParameter.FormId) : "MOB_WFTodoList";
            // 基础版，跳转至标准列表
            if (!StringUtils.EqualsIgnoreCase("MOB_WFTodoList", _formId))
            {
                // 隐藏列表
                ClientHelper.SetPageClass(View, "kd-mob-xwf-list-hide");
                // Returning here skips reading filter parameters and setting _listFormID, so those
                // stay at their defaults on this hidden page.
                ShowForm();
                return;
            }
            ClientHelper.SetPageClass(View, "kd-mob-xwf-list-show");
            // Passed by ref so the helper can fill or replace the field from the initialize
            // arguments before the first query runs.
            MobileHelper.GetFilterParameter(ref _filterData, e);
            // Read from the bound business info rather than the open parameter; this is the id
            // later compared against MOB_WFTodoList for ordering.
            _listFormID = this.View.MobileBillBusinessInfo.GetForm().Id.ToString();
            //列表原生框架style修改，添加工作流列表标识
            ClientHelper.SetCustomProperty(View, "FLIST_ulparent", "className", "kd-mob-xwf-list-wrap");
            ClientHelper.SetCustomProperty(View, "FLIST", "className", "kd-mob-xwf-list-wrap");
            ClientHelper.SetCustomProperty(View, "FLIST_bottommenu", "className", "kd-mob-xwf-bottom-menu-wrap todo");
        }

        /// <summary>
        /// Opens the resolved form as a floating window. When it closes and the user entered with
        /// role "XT", it asks the client to run closeWebViewWithXT for this page's id, since this
        /// page is hidden.
        /// </summary>
        void ShowForm()
        {
            MobileShowParameter showParam = new MobileShowParameter();
            showParam.FormId = _formId;
            showParam.OpenStyle.ShowType = ShowType.Floating;
            this.View.ShowForm(showParam, (result) =>
            {
                if (StringUtils.EqualsIgnoreCase(Context.EntryRole, "XT"))
                {
                    JSONObject jsonData = new JSONObject();
                    jsonData.Put("pageId", this.View.PageId);
                    this.View.AddAction("closeWebViewWithXT", jsonData);
                }
            });
        }

        #region 动态条件和静态条件
        /// <summary>
        /// Always restricts rows to tasks received by the current user. If the service returns
        /// allowed object types, it adds them plus optional keyword, time and type filters;
        /// otherwise it adds "1=0" so nothing is returned. Parameters go into a local list that is
        /// added to e.SqlParams once, at the end.
        /// </summary>
        public override void PrepareFilterParameter(FilterArgs e)
        {
            List<SqlParam> sqlParams = new List<SqlParam>();
            // 取当前人的单据
            e.AppendQueryFilter("FReceiverId = @FReceiverId");
            sqlParams.Add(new SqlParam("@FReceiverId", DbType.Int64, this.Context.UserId));
            string filterBillTypeList = string.Empty;
            // The returned string is placed directly inside an IN clause below; an empty or
            // whitespace result means the user may see no task types.
            filterBillTypeList = Kingdee.BOS.Workflow.ServiceHelper.MobileServiceHelper.GetBillTypeList(this.Context, this.Context.UserId, _listFormID);

            //移动端列表，很多用获取服务器时间，直接获取服务器时间
            DateTime today = TimeServiceHelper.GetSystemDateTime(this.Context);
            if (!string.IsNullOrWhiteSpace(filterBillTypeList))
            {
                e.AppendQueryFilter(string.Format(" (FOBJECTTYPEID in ({0}))", filterBillTypeList));
                // A null _filterData, for example after a filter form returns a non-FilterData
                // result, leaves only the receiver and allowed-type conditions.
                if (_filterData != null)
                {
                    // The keyword is wrapped for a contains match on number or title; for example
                    // "PO" becomes "%PO%".
                    if (!string.IsNullOrWhiteSpace(_filterData.Keyword))
                    {
                        e.AppendQueryFilter(" (FNUMBER like @Keyword OR FTITLE like @Keyword) ");
                        sqlParams.Add(new SqlParam("@Keyword", DbType.String, string.Format("%{0}%", _filterData.Keyword)));
                    }
                    // All adds no condition; Day, Week and Month each build a half-open range on
                    // FCREATETIME from server time.
                    if (!ObjectUtils.IsNullOrEmpty(_filterData.TimeType))
                    {
                        switch (_filterData.TimeType)
                        {
                            case enumTimetype.All:
                                break;
                            case enumTimetype.Day:
                                // Both bounds are turned into date strings, so the range runs from
                                // midnight of the start day up to, but excluding, midnight of the
                                // next day.
                                string currentDay = today.ToShortDateString();
                                string tomorrow = DateTime.Today.AddDays(1).ToShortDateString();
                                e.AppendQueryFilter($" FCREATETIME >= {{TS '{currentDay}' }} AND FCREATETIME < {{TS '{tomorrow}' }} ");
                                break;
                            case enumTimetype.Week:
                                // 计算本周起止时间
                                var weekDay = today;
                                // DayOfWeek numbers Sunday as 0, so the week runs from Sunday up
                                // to the next Sunday. On a Wednesday (3), begin is today minus 3
                                // and end is today plus 4.
                                int currentWeekDays = Convert.ToInt32(weekDay.DayOfWeek);
                                string beginDay = weekDay.AddDays(-currentWeekDays).ToShortDateString();
                                string endDay = weekDay.AddDays(7 - currentWeekDays).ToShortDateString();
                                e.AppendQueryFilter($" FCREATETIME >= {{TS '{beginDay}' }} AND FCREATETIME < {{TS '{endDay}' }} ");
                                break;
                            case enumTimetype.Month:
                                // The start is day 01 of the current month and the end is day 01
                                // of the next month; AddMonths carries December over to January of
                                // the next year.
                                string currentMonthText = today.ToString("yyyy-MM") + "-01";
                                string nextMonthText = today.AddMonths(1).ToString("yyyy-MM") + "-01";
                                e.AppendQueryFilter($" FCREATETIME >= {{TS '{currentMonthText}' }} AND FCREATETIME < {{TS '{nextMonthText}' }} ");
                                break;
                        }
                    }
                    // The old version filters on one chosen type; the new version accepts several
                    // types.
                    if (!_isNewMobWfVersion)
                    {
                        //处理类型
                        if (!string.IsNullOrWhiteSpace(_filterData.BillType))
                        {
                            e.AppendQueryFilter($" FOBJECTTYPEID = @FOBJECTTYPEID ");
                            sqlParams.Add(new SqlParam("@FOBJECTTYPEID", DbType.String, _filterData.BillType));
                        }
                    }
                    else
                    {
                        if (_filterData.BillTypeList != null && _filterData.BillTypeList.Count > 0)
                        {
                            List<string> billTypeParamNames = new List<string>();
                            int billTypeIndex = 0;
                            foreach (string billType in _filterData.BillTypeList)
                            {
                                // Each type gets its own numbered parameter; two types give
                                // "FOBJECTTYPEID IN (@BillType0,@BillType1)", added alongside the
                                // allowed-type condition.
                                string paramName = "@BillType" + billTypeIndex;
                                billTypeParamNames.Add(paramName);
                                sqlParams.Add(new SqlParam(paramName, DbType.String, billType));
                                billTypeIndex++;
                            }
                            string condition = "FOBJECTTYPEID IN (" + string.Join(",", billTypeParamNames) + ")";
                            e.AppendQueryFilter(condition);
                        }
                    }
                }
            }
            else
            {
                //无任何权限时，不允许查询出数据
                e.AppendQueryFilter("1=0");
            }
            // This to-do list sorts newest-created first; any other list form id sorts by
            // completion time.
            if (StringUtils.EqualsIgnoreCase(_listFormID, "MOB_WFTodoList"))
            {
                e.AppendQueryOrderby(" FCREATETIME Desc ");
            }
            else
            {
                e.AppendQueryOrderby(" FCOMPLETEDTIME Desc ");
            }
            // Added only after every condition is appended, so each placeholder used above has a
            // matching value.
            e.SqlParams.AddRange(sqlParams);
            base.PrepareFilterParameter(e);
        }
        #endregion

        #region 微轻审批校验版本
        /// <summary>
        /// Runs after data binding. Users who entered with role "XT" go through the light-app
        /// verifier first, and then the list background is set.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(this.View.Context.EntryRole, "XT"))
            {
                VerificationHelper.Verifiers.LightAppVerifier.Verify(this.View.Context, "10037");
            }

            // The value is an RGB triple; 255,255,255 gives a white background.
            this.View.GetControl("FList").SetCustomPropertyValue("BackColor", "255,255,255");
        }
        #endregion

        #region 列表操作事件
        /// <summary>
        /// Opens the detail form for the first selected row. It does nothing in checkbox mode or
        /// when no row is selected.
        /// </summary>
        public override void ListRowDoubleClick(ListRowDoubleClickArgs e)
        {
            if (_isMulSelected)
            {
                return;
            }
            if (this.View.SelectedRowsInfo == null || this.View.SelectedRowsInfo.Count <= 0)
                return;

            string primaryKeyValue = this.View.SelectedRowsInfo[0].PrimaryKeyValue.ToString();
            string pKey = string.Empty;
            MobileShowParameter showParameter = new MobileShowParameter();
            // The helper derives both the detail form id and its PKey from the assignment's
            // primary key.
            showParameter.FormId = BillDetailUtils.GetBillDetailFormId(this.Context, primaryKeyValue, out pKey);
            showParameter.ParentPageId = this.View.PageId;
            showParameter.PKey = pKey;
            showParameter.SyncCallBackAction = false;
            showParameter.Status = OperationStatus.EDIT;
            //为列表里面的业务单据业务模块设置动态参数，用于baseol。
            showParameter.CustomParams.Add("AssignId", primaryKeyValue);
            showParameter.CustomParams.Add("ListFormId", _listFormID);
            MobileHelper.SetFilterParameter(_filterData, showParameter);
            // The list reloads on close whatever the detail form did, so tasks that were handled
            // drop out of the list.
            this.View.ShowForm(showParameter, delegate (FormResult result)
            {
                this.View.Refresh();
            });
        }

        /// <summary>
        /// Adds two display values per row: the task number cut at its first underscore and the
        /// creation time in short form.
        /// </summary>
        public override void OnFormatRowConditions(ListFormatConditionArgs args)
        {
            base.OnFormatRowConditions(args);
            DynamicObject data = ((DynamicObjectDataRow)args.DataRow).DynamicObject;
            string fNUMBER = Convert.ToString(data["FNUMBER"]);
            // Keeps the text before the first '_'; "ABC_2" becomes "ABC", and a number without '_'
            // is kept whole.
            fNUMBER = fNUMBER.Split('_')[0];
            DateTime dateTime = Convert.ToDateTime(data["FCREATETIME"]);
            // 'g' is the culture's short date plus short time pattern; only the first formatted
            // variant is used.
            string year_Moth_Day_Time = dateTime.GetDateTimeFormats('g')[0].ToString();
            args.FormatConditions.Add(new MobileFormatCondition()
            {
                Key = "FMobileListFieldCode",
                Value = fNUMBER
            });
            args.FormatConditions.Add(new MobileFormatCondition()
            {
                Key = "FMobileListFieldTime",
                Value = year_Moth_Day_Time
            });
        }
        #endregion

        #region 自定义按钮事件
        /// <summary>
        /// Keys are upper-cased before matching, so menu keys such as "FSelectAllOrClear" match
        /// regardless of case; unknown keys are ignored.
        /// </summary>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            switch (e.Key.ToUpper())
            {
                case "FSELECTALLORCLEAR":
                    SelectAllOrClear();
                    break;
                case "FFILTER":
                    DoFilter();
                    break;
                case "FREFRESH":
                    this.View.Refresh();
                    break;
                case "FBATCH":
                    // 显示多选框
                    CreateTabMenu(true);
                    break;
                case "FAPPROVAL":
                    DoBatchApproval();
                    break;
                case "FCANCEL":
                    // 取消多选
                    CreateTabMenu();
                    break;
                case "FDONE":
                    // The done, running and to-do entries each open their list as a new form with
                    // no callback, so this list is not refreshed afterwards.
                    MobileListShowParameter shareHomeParamDone = new MobileListShowParameter();
                    shareHomeParamDone.FormId = "MOB_WFDoneList";
                    this.View.ShowForm(shareHomeParamDone);
                    break;
                case "FRUNNING":
                    MobileListShowParameter shareHomeParamRunning = new MobileListShowParameter();
                    shareHomeParamRunning.FormId = "MOB_WFRunningList";
                    this.View.ShowForm(shareHomeParamRunning);
                    break;
                case "FTODO":
                    MobileListShowParameter shareHomeParamTodo = new MobileListShowParameter();
                    shareHomeParamTodo.FormId = "MOB_WFTodoList";
                    this.View.ShowForm(shareHomeParamTodo);
                    break;
            }
        }

        /// <summary>
        /// Toggles selection of the current page. With 3 of 10 rows selected, all 10 become
        /// checked; with 10 of 10, all are cleared. The checked row keys are stored comma-joined in
        /// "_selectedRows", or null after a clear.
        /// </summary>
        private void SelectAllOrClear()
        {
            bool isAllChecked = this.View.SelectedRowsInfo.Count < this.View.CurrentPageRowsInfo.Count;
            this.View.GetControl<MobileListViewControl>("FList").setAllChecked(isAllChecked);
            this.View.UpdateView("FList");
            if (isAllChecked)
            {
                string keyValues = string.Join(",", this.View.CurrentPageRowsInfo.Select(row => row.RowKey).ToArray());
                this.View.OpenParameter.SetCustomParameter("_selectedRows", keyValues);
            }
            else
            {
                this.View.OpenParameter.SetCustomParameter("_selectedRows", null);
            }
        }

        /// <summary>
        /// 批量审批
        /// </summary>
        private void DoBatchApproval()
        {
            // At least one selected task is needed before the service calls below are made.
            if (this.View.SelectedRowsInfo == null || this.View.SelectedRowsInfo.Count <= 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请先选择需要处理的任务。", "002406000002486", SubSystemType.WF));
                return;
            }
            // Primary key values here are assignment ids; they are filtered twice by the service
            // before the batch form opens.
            List<string> assignIds = this.View.SelectedRowsInfo.Select(t => t.PrimaryKeyValue).ToList();
            // 存在不允许批量处理的待办项时，只保留可批量处理的任务
            assignIds = AssignmentServiceHelper.GetBatchDealAssigns(this.Context, assignIds);
            if (assignIds == null || assignIds.Count <= 0)
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("所选待办任务均不允许批量处理，请逐条任务进行详细处理。", "002406000004395", SubSystemType.WF));
                return;
            }
            // Returns the batch work for the current user; an empty list means the tasks have
            // changed since loading, so an error is shown and the list is reloaded.
            GetBatchAssignIdsResult batchResult = AssignmentServiceHelper.GetBatchAssignIds(this.Context, this.Context.UserId, assignIds);
            if (batchResult == null || batchResult.BatchAssignList.Count == 0)
            {
                this.View.ShowErrMessage(
                   ResManager.LoadKDString("所选待办任务状态已经更新，不允许处理", "002406030017305", SubSystemType.WF),
                   ResManager.LoadKDString("待办任务批量处理失败", "002406030017308", SubSystemType.WF));
                this.View.Refresh();
                return;
            }
            MobileShowParameter showParameter = new MobileShowParameter();
            // The batch form variant follows the version detected in OnInitialize.
            showParameter.FormId = _isNewMobWfVersion ? "MOB_XWFBatchApproval" : "MOB_WFBatchApproval";
            showParameter.CustomParams.Add("ListFormId", _listFormID);
            showParameter.SyncCallBackAction = false;
            // The whole batch result goes to the batch form as a complex parameter; the form does
            // not query it again from this list.
            showParameter.CustomComplexParams.Add("wfMobBatchAssignList", batchResult);
            MobileHelper.SetFilterParameter(_filterData, showParameter);
            // On close, checkbox mode and the normal bottom menu are restored before the reload,
            // so the refreshed list is not left in multi-select.
            this.View.ShowForm(showParameter, delegate (FormResult result)
            {
                // 回调，取消多选
                CreateTabMenu();
                this.View.Refresh();
            });
        }

        /// <summary>
        /// Opens the filter form with the current filter. On close, returned data replaces
        /// _filterData and the refresh reruns PrepareFilterParameter; a null result keeps the old
        /// filter and skips the refresh.
        /// </summary>
        private void DoFilter()
        {
            MobileShowParameter showParameter = new MobileShowParameter();
            showParameter.FormId = _isNewMobWfVersion ? "MOB_XWFListFilter" : "MOB_WFListFilter";
            showParameter.CustomParams.Add("ListFormId", _listFormID);
            showParameter.SyncCallBackAction = false;
            MobileHelper.SetFilterParameter(_filterData, showParameter);
            this.View.ShowForm(showParameter, delegate (FormResult result)
            {
                if (result.ReturnData == null)
                {
                    return;
                }
                _filterData = result.ReturnData as FilterData;
                this.View.Refresh();
            });
        }

        /// <summary>
        /// 动态修改底部菜单
        /// </summary>
        /// <param name="isClickBatched">是否点击了批量审批选项</param>
        private void CreateTabMenu(bool isClickBatched = false)
        {
            // Batch mode shows checkboxes and replaces the bottom menu with select-all/clear,
            // cancel and batch approve.
            if (isClickBatched)
            {
                this.View.GetControl<MobileListViewControl>("FList").SetCustomPropertyValue("MobileListIsShowCheckBox", true);
                this.View.UpdateView("FList");
                // Set after the list update, so row taps are ignored from now on until
                // CreateTabMenu runs again without batch mode.
                _isMulSelected = true;
                List<BaseTabMenu> menus = new List<BaseTabMenu>();
                BaseTabMenu menuSelectAllOrClear = new BaseTabMenu();
                menuSelectAllOrClear.Id = "FSelectAllOrClear";
                menuSelectAllOrClear.Key = "FSelectAllOrClear";
                menuSelectAllOrClear.Caption = new LocaleValue(ResManager.LoadKDString("全选/全清", "002406000006314", SubSystemType.WF));
                menuSelectAllOrClear.Type = "click";
                menus.Add(menuSelectAllOrClear);
                BaseTabMenu menuCancel = new BaseTabMenu();
                menuCancel.Id = "FCancel";
                menuCancel.Key = "FCancel";
                menuCancel.Caption = new LocaleValue(ResManager.LoadKDString("取消", "002406000001926", SubSystemType.WF));
                menuCancel.Type = "click";
                menus.Add(menuCancel);
                BaseTabMenu menuApproval = new BaseTabMenu();
                menuApproval.Id = "FApproval";
                menuApproval.Key = "FApproval";
                menuApproval.Caption = new LocaleValue(ResManager.LoadKDString("批量审批", "002406000001925", SubSystemType.WF));
                menuApproval.Type = "click";
                menus.Add(menuApproval);
                // The menus are serialized into FList's bottomMenuValue, which replaces the whole
                // bottom menu at once.
                string customPropertyValue = BaseMenuManager.ParseToString(menus);
                this.View.GetControl("FList").SetCustomPropertyValue("bottomMenuValue", customPropertyValue);
            }
            else
            {
                // Normal mode hides checkboxes, clears the multi-select flag and rebuilds the
                // standard menu.
                this.View.GetControl<MobileListViewControl>("FList").SetCustomPropertyValue("MobileListIsShowCheckBox", false);
                this.View.UpdateView("FList");
                _isMulSelected = false;
                List<BaseTabMenu> menus = new List<BaseTabMenu>();
                BaseTabMenu menuTodo = new BaseTabMenu();
                menuTodo.Id = "FTodo";
                menuTodo.Key = "FTodo";
                menuTodo.Caption = new LocaleValue(ResManager.LoadKDString("待办列表", "002406030037742", SubSystemType.WF));
                // A "view" entry whose sub_button holds the done and running items; their keys are
                // handled by the FDONE and FRUNNING cases in ButtonClick.
                menuTodo.Type = "view";
                menuTodo.sub_button = new List<BaseTabMenu>();
                BaseTabMenu menuTodoDone = new BaseTabMenu();
                menuTodoDone.Id = "FDone";
                menuTodoDone.Key = "FDone";
                menuTodoDone.Caption = new LocaleValue(ResManager.LoadKDString("已办列表", "002406030037743", SubSystemType.WF));
                menuTodoDone.Type = "click";
                menuTodo.sub_button.Add(menuTodoDone);
                BaseTabMenu menuTodoRunning = new BaseTabMenu();
                menuTodoRunning.Id = "FRunning";
                menuTodoRunning.Key = "FRunning";
                menuTodoRunning.Caption = new LocaleValue(ResManager.LoadKDString("我发起的", "002406030037744", SubSystemType.WF));
                menuTodoRunning.Type = "click";
                menuTodo.sub_button.Add(menuTodoRunning);
                menus.Add(menuTodo);

                // Its key leads back to CreateTabMenu(true) through the FBATCH case.
                BaseTabMenu menuBatch = new BaseTabMenu();
                menuBatch.Id = "FBatch";
                menuBatch.Key = "FBatch";
                menuBatch.Caption = new LocaleValue(ResManager.LoadKDString("批量审批", "002406000001925", SubSystemType.WF));
                menuBatch.Type = "click";
                menus.Add(menuBatch);
                // The "搜索" entry uses key FFilter, which opens the filter form through DoFilter.
                BaseTabMenu menuFilter = new BaseTabMenu();
                menuFilter.Id = "FFilter";
                menuFilter.Key = "FFilter";
                menuFilter.Caption = new LocaleValue(ResManager.LoadKDString("搜索", "002406030037745", SubSystemType.WF));
                menuFilter.Type = "click";
                menus.Add(menuFilter);

                string customPropertyValue = BaseMenuManager.ParseToString(menus);
                this.View.GetControl("FList").SetCustomPropertyValue("bottomMenuValue", customPropertyValue);
            }
        }
        #endregion
    }
}
#endregion
