/*
 * Drives a workflow-assignment list. It reads whether the list shows completed tasks, widens the
 * query with timing fields and an org filter, turns duration columns into two-decimal values, and
 * routes toolbar clicks to unlock, forward, process chart, bill view, archive and reminder
 * actions. The IsCompleted custom parameter read at initialization is kept in _isCompleted, and
 * AfterBindData uses it to decide whether the forward button's permission is checked. Unlock and
 * forward gather the user's answer through a dialog callback, call AssignmentServiceHelper for the
 * selected assignments, show one batch result and refresh the view only when at least one item
 * succeeded. Selected rows are deduplicated by primary key before any service call.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// 我的已办
    /// </summary>
    [Kingdee.BOS.Util.HotUpdate]
    public class ProcManageAssign : AbstractListPlugIn
    {
        #region 变量定义
        /// <summary>
        /// True when the list was opened with IsCompleted set to true; stays false when the
        /// parameter is absent, since Convert.ToBoolean returns false for null.
        /// </summary>
        private bool _isCompleted = false;
        #endregion

        #region 事件
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // The custom parameter arrives as a string such as "true" or "false", which
            // Convert.ToBoolean parses.
            _isCompleted = Convert.ToBoolean(e.Paramter.GetCustomParameter("IsCompleted"));
        }

        public override void PrepareFilterParameter(FilterArgs e)
        {
            // Each lookup is null when that column is not among the list's column fields, so extra
            // load fields are added only for columns actually present.
            var fIsTimeout = e.ColumnFields.FirstOrDefault(t => StringUtils.EqualsIgnoreCase(t.Key, "FIsTimeout"));
            var fConsuming = e.ColumnFields.FirstOrDefault(t => StringUtils.EqualsIgnoreCase(t.Key, "FConsuming"));
            var fTimeout = e.ColumnFields.FirstOrDefault(t => StringUtils.EqualsIgnoreCase(t.Key, "FTimeout"));

            // The timeout flag needs both timestamps plus the timeout handling mode and hour
            // limit, so these are loaded even when they are not columns themselves; the Contains
            // checks keep a field from being appended twice when several of these columns are
            // present.
            if (fIsTimeout != null)
            {
                if (!e.AppendLoadFieldList.Contains("FCreateTime")) e.AppendLoadFieldList.Add("FCreateTime");
                if (!e.AppendLoadFieldList.Contains("FCompletedTime")) e.AppendLoadFieldList.Add("FCompletedTime");
                if (!e.AppendLoadFieldList.Contains("FTimeOutDeal")) e.AppendLoadFieldList.Add("FTimeOutDeal");
                if (!e.AppendLoadFieldList.Contains("FTimeOutHours")) e.AppendLoadFieldList.Add("FTimeOutHours");
            }
            // The consuming column needs only the creation and completion timestamps.
            if (fConsuming != null)
            {
                if (!e.AppendLoadFieldList.Contains("FCreateTime")) e.AppendLoadFieldList.Add("FCreateTime");
                if (!e.AppendLoadFieldList.Contains("FCompletedTime")) e.AppendLoadFieldList.Add("FCompletedTime");
            }
            if (fTimeout != null)
            {
                if (!e.AppendLoadFieldList.Contains("FCreateTime")) e.AppendLoadFieldList.Add("FCreateTime");
                if (!e.AppendLoadFieldList.Contains("FCompletedTime")) e.AppendLoadFieldList.Add("FCompletedTime");
                if (!e.AppendLoadFieldList.Contains("FTimeOutDeal")) e.AppendLoadFieldList.Add("FTimeOutDeal");
                if (!e.AppendLoadFieldList.Contains("FTimeOutHours")) e.AppendLoadFieldList.Add("FTimeOutHours");
            }

            // Newest assignments come first; t0 is the same alias the org filter uses for FORGID.
            e.AppendQueryOrderby("t0.FCreateTime Desc");

            AddWFManagerOrgFilter(e);
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            var listControl = this.View.GetControl<EntryGrid>("FList");
            // Row-change events are turned on so the grid reports selection changes to the
            // plug-in.
            listControl.SetFireRowChangeEvent(true);

            // The forward permission is checked only on the uncompleted list.
            if (!this._isCompleted)
            {
                WorkflowPermissionHelper.RightCheckForBarItem(this.View, WFDynamicFormConst.ProcManager, WFPermissionItemId.Forward, "tbForward");
            }
            // Bill view and process chart buttons are permission-checked on both lists against the
            // process manager form.
            WorkflowPermissionHelper.RightCheckForBarItem(this.View, WFDynamicFormConst.ProcManager, WFPermissionItemId.WFBillView, "tbBillView");
            WorkflowPermissionHelper.RightCheckForBarItem(this.View, WFDynamicFormConst.ProcManager, WFPermissionItemId.WFChart, "tbViewProcess");
        }

        public override void FormatCellValue(FormatCellValueArgs args)
        {
            base.FormatCellValue(args);

            // The consuming value is divided by 60 and shown with two decimals, e.g. 150 becomes
            // 2.50; zero or negative results show as "0".
            if (StringUtils.EqualsIgnoreCase(args.Header.Key, "FConsuming") && args.Value != null)
            {
                var consuming = Convert.ToDouble(args.Value) / 60;
                args.FormateValue = consuming > 0 ? consuming.ToString("f2") : "0";
            }
            else if (StringUtils.EqualsIgnoreCase(args.Header.Key, "FTimeout") && args.Value != null)
            {
                // The timeout column reads the row's FTIMEOUTDEAL, which PrepareFilterParameter
                // loads as FTimeOutDeal; only mode 1 shows the value divided by 60, e.g. 90 gives
                // 1.50, and every other mode shows "0".
                var timeoutDeal = Convert.ToInt32(args.DataRow["FTIMEOUTDEAL"]);
                if (timeoutDeal == 1)
                {
                    var timeout = Convert.ToDouble(args.Value) / 60;
                    args.FormateValue = timeout > 0 ? timeout.ToString("f2") : "0";
                }
                else
                {
                    args.FormateValue = "0";
                }
            }
        }
        
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // Keys are upper-cased so matching ignores the case of the bar item key.
            switch (e.BarItemKey.ToUpper())
            {
                case "TBUNLOCK":
                    var unlockIds = this.GetSelectedAssignIds();
                    // With nothing selected, no confirmation dialog is shown and the click is not
                    // cancelled.
                    if (unlockIds.Count == 0) return;
                    e.Cancel = this.UnlockAssign(unlockIds);            // 2018090500420  当用户选择取消后，取消解锁操作

                    break;
                case "TBFORWARD": //转发待办任务
                    this.DoForward(this.View);
                    break;
                case "TBVIEWPROCESS":
                    // Chart and bill view act only on the current row, not on the whole selection.
                    if (ListView.CurrentSelectedRowInfo == null) return;
                    var assignId = ListView.CurrentSelectedRowInfo.PrimaryKeyValue;
                    this.ShowProcess(assignId);
                    break;
                case "TBBILLVIEW":
                    if (ListView.CurrentSelectedRowInfo == null) return;
                    // The service resolves the bill's form id and key from the assignment id so
                    // the business document behind the task can be opened.
                    AssignmentServiceHelper.GetFormIdAndKeyValue(this.View.Context, ListView.CurrentSelectedRowInfo.PrimaryKeyValue, out string formId, out string keyValue);
                    WorkflowPlugInHelper.OpenBillWindow(this.View, formId, keyValue);
                    break;
                case "TBVIEWBACKUP":
                    this.OpenBackupView();
                    break;
                case "TBREMINDERS":
                    this.ShowReminders();
                    break;
            }
        }

        #endregion

        #region 方法
        /// <summary>
        /// 批量解锁：2016090500005
        /// </summary>
        /// <returns></returns>
        private List<string> GetSelectedAssignIds()
        {
            // Returns an empty list rather than null when nothing is selected; the same primary
            // key can appear on several selected rows, so each id is kept once in selection order.
            if (ListView.SelectedRowsInfo == null || ListView.SelectedRowsInfo.Count == 0)
            {
                return new List<string>();
            }
            List<string> assignIds = new List<string>();
            foreach (ListSelectedRow assignIdItem in ListView.SelectedRowsInfo)
            {
                if (!assignIds.Contains(assignIdItem.PrimaryKeyValue))
                {
                    assignIds.Add(assignIdItem.PrimaryKeyValue);
                }
            }
            return assignIds;
        }

        /// <summary>
        /// 批量解锁（后台管理解锁用）：2016090500005
        /// </summary>
        /// <param name="assignIds"></param>
        /// <returns></returns>
        private bool UnlockAssign(List<string> assignIds)
        {
            // Messages are loaded through ResManager so they follow the user's language.
            var confirmMsg = ResManager.LoadKDString("解锁操作仅针对运行中被锁定的流程任务有效,请确认是否解锁选中的流程任务？", "002406030017707", SubSystemType.WF);
            var successMsg = ResManager.LoadKDString("待办任务解锁成功", "002406030017710", SubSystemType.WF);
            var unSuccessMsg = ResManager.LoadKDString("待办任务解锁失败,待办任务状态必需为未完成且已锁定", "002406030017713", SubSystemType.WF);

            var isSuccess = false;
            // The unlock runs only inside the Yes branch of the callback; isSuccess is captured by
            // the callback and set once any assignment unlocks.
            this.View.ShowMessage(confirmMsg, MessageBoxOptions.YesNo, result =>
            {
                if (result == MessageBoxResult.Yes)
                {
                    // The service returns one entry per assignment with its id and success flag;
                    // each becomes an OperateResult carrying the success or failure message.
                    var lockedAssigns = AssignmentServiceHelper.UnlockAssignmentsByAdmin(this.View.Context, assignIds);
                    OperateResultCollection results = new OperateResultCollection();
                    OperateResult errorResult;
                    foreach (var item in lockedAssigns)
                    {
                        errorResult = new OperateResult();
                        errorResult.Name = item.AssignId;
                        errorResult.Message = item.IsSuccess ? successMsg : unSuccessMsg;
                        errorResult.SuccessStatus = item.IsSuccess;
                        results.Add(errorResult);

                        if (item.IsSuccess)
                        {
                            isSuccess = true;
                        }
                    }
                    // All results, failures included, are shown in one batch tip, and the list
                    // refreshes only if at least one unlock succeeded.
                    this.GetRootView().ShowOperateResult(results, "BOS_BatchTips");

                    if (isSuccess)
                    {
                        this.View.Refresh();
                    }
                }
            }, string.Empty);

            return isSuccess;
        }
        /// <summary>
        /// Returns the current view, on which the unlock results are shown.
        /// </summary>
        private IDynamicFormView GetRootView()
        {
            return this.View;
        }

        private void DoForward(IDynamicFormView view)
        {
            // Forwarding needs a current row but then works on every selected row.
            if (ListView.CurrentSelectedRowInfo == null) return;
            var listView = (IListView)this.View;
            var dict = new Dictionary<string, string>();
            // 解决多选转发混乱问题,先判断是否满足转发条件
            foreach (ListSelectedRow item in listView.SelectedRowsInfo)
            {
                // Maps each assignment id to the entry key of its first selected row, which is
                // later passed as the receiver item id.
                if (!dict.ContainsKey(item.PrimaryKeyValue))
                {
                    dict[item.PrimaryKeyValue] = item.EntryPrimaryKeyValue;
                }
            }
            var resultCols = new Dictionary<string, OperateResult>();
            var assignRecieverIds = new Dictionary<string, long>();
            var resultMessages = new OperateResultCollection();
            foreach (var item in dict)
            {
                // Each assignment is checked on its own with its receiver; a non-empty result
                // means it cannot be forwarded and only its first message is kept under its
                // primary key, while allowed ones keep their receiver id for the forward call.
                long recieverId = AssignmentServiceHelper.GetReceiverByRecieverItemID(this.View.Context, item.Value, item.Key);
                OperateResultCollection canNotOper = AssignmentServiceHelper.IsAllowForward(Context, recieverId, new List<string>() { item.Key });
                if (canNotOper.Count > 0)
                {
                    resultCols.Add(canNotOper[0].PKValue.ToString(), canNotOper[0]);
                }
                else
                {
                    assignRecieverIds.Add(item.Key, recieverId);
                }
            }

            // When none can be forwarded, the refusals are shown and the forward dialog never
            // opens.
            if (ListUtils.IsEmpty(assignRecieverIds))
            {
                foreach (var item in resultCols)
                {
                    resultMessages.Add(item.Value);
                }

                WorkflowPlugInHelper.ShowOperateResultCollection(view, resultMessages,
                    ResManager.LoadKDString("待办任务转发失败", "002406030017311", SubSystemType.WF));
                return;
            }

            // The forward form collects the user's input; its callback does the actual forwarding.
            DynamicFormShowParameter paramter = new DynamicFormShowParameter();
            paramter.FormId = WFDynamicFormConst.AssignmentForwardForm;
            Action<FormResult> backhandle = (result) =>
            {
                var returnDatas = result.ReturnData as List<object>;
                // The callback needs at least five return items: a target id, the opinion, and
                // three notification flags at indexes 2 to 4; a null or shorter list, a first item
                // that is a List<long>, or a first item converting to 0 ends without forwarding.
                if (returnDatas == null || returnDatas.Count <= 4)
                {
                    return;
                }
                if (returnDatas[0] is List<long>)
                {
                    return;
                }

                var newAssignmenId = ObjectUtils.Object2Int64(returnDatas[0], 0);
                if (newAssignmenId == 0)
                {
                    return;
                }

                var opinions = ObjectUtils.Object2String(returnDatas[1]);
                var isSuccess = false;
                foreach (var item in assignRecieverIds)
                {
                    var option = OperateOption.Create();
                    option.SetVariableValue("sendEmail", returnDatas[2]);
                    option.SetVariableValue("sendSMS", returnDatas[3]);
                    option.SetVariableValue("sendXunTong", returnDatas[4]);
                    // One service call per allowed assignment with the same opinion and
                    // notification options; its results join the earlier refusals in resultCols so
                    // both appear in one list.
                    OperateResultCollection result2 = AssignmentServiceHelper.ForwardAssignment(view.Context, new List<string>() { item.Key }, item.Value, newAssignmenId, opinions, option);
                    foreach (var resultItem in result2)
                    {
                        resultCols.Add(resultItem.PKValue.ToString(), resultItem);
                        if (!isSuccess)
                        {
                            isSuccess = resultItem.SuccessStatus;
                        }
                    }
                }
                foreach (var item in resultCols)
                {
                    resultMessages.Add(item.Value);
                }
                // The list refreshes only when at least one forward reported success.
                WorkflowPlugInHelper.ShowOperateResultCollection(view, resultMessages,
                    ResManager.LoadKDString("待办任务转发失败", "002406030017311", SubSystemType.WF));

                if (isSuccess)
                {
                    view.Refresh();
                }
            };
            this.View.ShowForm(paramter, backhandle);
        }
        private void ShowProcess(string assignId)
        {
            // Only the process instance id is used to show the chart; the type id is not used.
            AssignmentServiceHelper.GetProcInstIdAndVersionId(this.View.Context, assignId, out string typeId, out string procInstId);
            WorkflowPlugInHelper.ShowWorkflowChartFormByProcInstId(this.View, procInstId);
        }

        /// <summary>
        /// 打开归档流程列表：2014051400140
        /// </summary>
        private void OpenBackupView()
        {
            // Opens the archived assignment list as a new main-tab page with a fresh page id,
            // parented to the console page.
            ListShowParameter paramter = new ListShowParameter();
            paramter.Context = this.Context;
            paramter.PageId = Guid.NewGuid().ToString();
            paramter.FormId = WFBillConst.ProcManageAssignEndHis;
            paramter.ParentPageId = this.View.Context.ConsolePageId;
            paramter.OpenStyle.TagetKey = "FMainTab";
            paramter.OpenStyle.ShowType = ShowType.MainNewTabPage;
            // Read back as IsCompleted in OnInitialize when the opened list runs this plug-in.
            paramter.CustomParams.Add("IsCompleted", "true");     // 为了后续屏蔽列表的右键菜单
            this.View.ShowForm(paramter);
        }

        /// <summary>
        /// 显示催办界面：引用未完成待办任务界面的代码：2014111900145
        /// </summary>
        private void ShowReminders()
        {
            var selecteds = (this.View as IListView).SelectedRowsInfo;
            if (selecteds == null || selecteds.Count == 0)
            {
                return;
            }

            var param = new DynamicFormShowParameter()
            {
                ParentPageId = this.View.PageId
            };

            Dictionary<string, List<string>> procInsts = new Dictionary<string, List<string>>();
            // Selected rows are reduced to distinct assignment ids.
            var aIds = selecteds.Select(r => r.PrimaryKeyValue).Distinct().ToList();
            if (ListUtils.IsEmpty(aIds))
            {
                return;
            }
            // GetSqlWithCardinality builds a subquery over the table-valued parameter @ASSIGNIDS
            // whose rows are referenced as b, so any number of ids travels in one parameter rather
            // than an IN list.
            string sqlWh = StringUtils.GetSqlWithCardinality(aIds.Count, "@ASSIGNIDS", 2);
            // Only assignments with FSTATUS 0 are returned, so selected ids in other states drop
            // out before grouping.
            string sql = string.Format(@"select ASSIGN.FASSIGNID, ASSIGN.FPROCINSTID from T_WF_ASSIGN ASSIGN
                            WHERE ASSIGN.FSTATUS = 0 AND EXISTS({0} WHERE b.FID = ASSIGN.FASSIGNID)", sqlWh);
            var param1 = new List<SqlParam>();
            param1.Add(new SqlParam("@ASSIGNIDS", KDDbType.udt_varchartable, aIds.Select(r => r.ToString()).ToArray()));
            var dyos = DBServiceHelper.ExecuteDynamicObject(this.Context, sql.ToString(), null, null, CommandType.Text, param1.ToArray());
            // Groups assignment ids by process instance, each id once, e.g. rows (A1,P1), (A2,P1),
            // (A3,P2) give P1:[A1,A2] and P2:[A3].
            dyos.ToList().ForEach(dyo =>
            {
                var procInstId = dyo["FPROCINSTID"].ToString();
                var assignId = dyo["FASSIGNID"].ToString();

                if (!procInsts.ContainsKey(procInstId))
                {
                    procInsts[procInstId] = new List<string>();
                }

                if (!procInsts[procInstId].Contains(assignId))
                {
                    procInsts[procInstId].Add(assignId);
                }
            });
            param.CustomComplexParams.Add("ProcInstIds", procInsts);

            // The total of grouped assignments picks the form: zero shows nothing, more than one
            // opens the batch reminder form, exactly one the single reminder form; the grouping
            // above counts 3 and goes to the batch form.
            int allAssign = procInsts.SelectMany(r => r.Value).Count();
            if (allAssign == 0)
            {
                return;
            }
            else if (allAssign > 1)
            {
                param.FormId = "WF_MyProcInstBatchReminders";
                param.CustomComplexParams.Add("IsBatchReminder", "true");
            }
            else
            {
                param.FormId = "WF_MyProcInstReminders";
                param.CustomComplexParams.Add("IsBatchReminder", "false");
            }
            this.View.ShowForm(param);
        }

        /// <summary>
        /// 添加流程管理员组织过滤：为了适应多组织使用流程管理：2015020300010
        /// </summary>
        private void AddWFManagerOrgFilter(FilterArgs e)
        {
            // The org filter applies only when the workflow system parameter FWFEnableOrgFilter is
            // on; otherwise no org condition is added.
            object obj = SystemParameterServiceHelper.GetParamter(this.View.Context, 0L, 0L, "WF_SystemParameter", "FWFEnableOrgFilter", 0L);
            if (ObjectUtils.Object2Bool(obj, false))
            {
                // Fetches the orgs in which the user holds the given permission item on
                // WF_ProcManager.
                var ids = PermissionServiceHelper.GetPermissionOrg(Context,
                    new BusinessObject() { Id = "WF_ProcManager" }, "6e44119a58cb4a8e86f6c385e14a17ad");
                if (!ListUtils.IsEmpty(ids))
                {
                    // Ids are joined into the condition, e.g. 100 and 101 give t0.FORGID in
                    // (100,101).
                    var wheres = $" t0.FORGID in ({string.Join(",", ids)})";           // 2016060900271
                    e.AppendQueryFilter(wheres);
                }
                else
                {
                    // With the filter on but no permitted org, an always-false condition makes the
                    // list return no rows.
                    e.AppendQueryFilter("1<>1");
                }
            }  
        }
        #endregion
    }
}
