/*
 * List plug-in for the current user's consignments. It filters rows to the user's active entrusts
 * and shows them newest first. The backup toolbar button opens a history list. Every other button
 * first turns the selected rows' primary keys into assignment ids and statuses through
 * V_WF_Consign. It then views a task, shows its process chart, deals with a single task, or hands
 * all the ids to batch dealing. Batch dealing checks the ids twice through
 * AssignmentServiceHelper, puts the resulting batch list in View.Session and opens the batch form
 * starting at index 0. A double-click resolves the row's assignment id through the entrust
 * receiver tables and shows the process chart.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.ServiceHelper;

using Kingdee.BOS.Resource;

using Kingdee.BOS.Core;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using Kingdee.BOS.Workflow.PlugIns.Worklist;

namespace Kingdee.BOS.Workflow.PlugIns
{
    [Description("信息中心-我的委托列表插件")]
    [HotUpdate]
    public class MyConsignList : AbstractListPlugIn
    {
        /// <summary>
        /// Session key under which GetAssignBatchParameter stores the batch list;
        /// KEY_SessionBatchIndex names the custom parameter that carries the starting index, always
        /// "0".
        /// </summary>
        private const string KEY_SessionBatchAssign = "BatchAssignList";
        private const string KEY_SessionBatchIndex = "BatchIndex";
        public override void PrepareFilterParameter(FilterArgs e)
        {
            // Only rows where the current user is the consignor, the consign status is 1 and
            // FSTATUS is not '3' are listed, newest created first.
            e.AppendQueryFilter(string.Format(" FENTRUSTCONSIGNOR ={0} and FENTRUSTCONSIGNSTATUS = 1 and FSTATUS <> '3' ", this.Context.UserId));
            e.AppendQueryOrderby(" FCreateTime Desc ");
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            switch (e.BarItemKey.ToUpper())
            {
                // Handled before the selection check, so the backup list opens even when no row is
                // selected.
                case "TBVIEWBACKUP":
                    OpenBackupView();
                    return;
                default:
                    break;
            }
            IListView listView = (IListView)this.View;
            // All remaining buttons need a selected row; with none, the click does nothing.
            if (listView.CurrentSelectedRowInfo == null)
            {
                return;
            }

            // Collects every selected row, not only the current one, because batch dealing needs
            // them all.
            IList<string> pkIds = new List<string>();
            listView.SelectedRowsInfo.ToList().ForEach(t =>
            {
                pkIds.Add(t.PrimaryKeyValue);
            });

            if (pkIds.Count > 0)
            {
                DynamicObjectCollection assignments = GetAssignStatusByPKIds(pkIds);

                Dictionary<string, int> assignIdsKeyValue = new Dictionary<string, int>();
                for (int i = 0; i < assignments.Count; i++)
                {
                    DynamicObject itemAssign = assignments[i];
                    // Keyed by assignment id, so if the same id comes back twice, the status read
                    // last wins.
                    assignIdsKeyValue[itemAssign["FAssignId"].ToString()] = Convert.ToInt32(itemAssign["fstatus"]);
                }

                // Single-row actions use only the dictionary's first entry, even when several rows
                // are selected. If the query returned no rows, this is the default pair, so
                // assignId is null and the status is 0.
                KeyValuePair<string, int> oneAssign = assignIdsKeyValue.FirstOrDefault();
                var assignId = oneAssign.Key;
                var appStatus = (ApprovalItemStatus)oneAssign.Value;

                switch (e.BarItemKey.ToUpper())
                {
                    case "TBVIEW":
                        // Always opens with the HasDone status, whatever status was read for the
                        // row.
                        this.ViewAssignment(assignId, ApprovalItemStatus.HasDone);
                        return;

                    case "TBVIEWPROCESS":
                        this.ShowProcess(assignId);
                        return;

                    case "TBDEAL":
                        this.DealAssignment(assignId, appStatus);
                        return;

                    case "TBDEALBATCH":
                        //批量处理上下文菜单处理时无法顺利关闭表单，因此用原处理批量方法处理
                        this.DealAssignBatch(assignIdsKeyValue.Keys.ToList());
                        break;
                }

            }
        }

        private void OpenBackupView()
        {
            // Opens the WF_MyConsignHis list in a new main tab, with the console page as its
            // parent.
            var listShowParameter = new ListShowParameter
            {
                Context = Context,
                PageId = Guid.NewGuid().ToString(),
                FormId = "WF_MyConsignHis",
                ParentPageId = this.View.Context.ConsolePageId,
                OpenStyle =
                {
                    TagetKey = "FMainTab",
                    ShowType = ShowType.MainNewTabPage
                }
            };
            this.View.ShowForm(listShowParameter);
        }

        /// <summary>
        /// 查看选中的待办任务
        /// </summary>
        /// <param name="assignId">待办任务ID</param>
        /// <param name="approvalItemStatus">待办当前审批状态</param>
        protected virtual void ViewAssignment(string assignId, ApprovalItemStatus approvalItemStatus)
        {
            // The VIEW operation status opens the task form read-only, where DealAssignment uses
            // EDIT.
            var showParam = GetAssignFormParameter(assignId, approvalItemStatus, OperationStatus.VIEW);
            AssignmentListShowForm(showParam);
        }

        /// <summary>
        /// 获取待办处理单据参数对象
        /// </summary>
        /// <param name="assignId"></param>
        /// <param name="approvalItemStatus"></param>
        /// <param name="billEditStatus"></param>
        /// <returns></returns>
        private DynamicFormShowParameter GetAssignFormParameter(string assignId, ApprovalItemStatus approvalItemStatus, OperationStatus billEditStatus)
        {
            var showParam = new DynamicFormShowParameter();
            showParam.OpenStyle.ShowType = ShowType.MainNewTabPage;
            // Html5 clients with the FIsNewApprovalProcess system parameter set get the new
            // approval form without a process-type lookup. Everyone else gets a form picked by
            // client type and process type, for example an approval-flow task on the desktop
            // client gets AP_ApprovalAssignHandle.
            if (Context.ClientType == ClientType.Html5 && ObjectUtils.Object2Bool(SystemParameterServiceHelper.GetParamter(Context, 0, 0, "WF_SystemParameter", "FIsNewApprovalProcess", 0), false))
            {
                showParam.FormId = "WF_AssignApprovalProcessH5";
            }
            else
            {
                var processType = AssignmentServiceHelper.GetProcessTypeByAssginId(Context, assignId);
                if (Context.ClientType == ClientType.Html5)
                {
                    showParam.FormId = processType == ProcessType.Approvalflow ? "AP_ApprovalAssignHandleH5" : "WF_AssignmentApprovalH5";
                }
                else
                {
                    showParam.FormId = processType == ProcessType.Approvalflow ? "AP_ApprovalAssignHandle" : WFDynamicFormConst.AssignmentApprovalForm;
                }
            }

            // The task form receives the operation mode and the assignment id; Status and
            // AssignStatus carry the same value.
            showParam.CustomParams.Add("OperationStatus", billEditStatus.ToString());
            showParam.CustomParams.Add("AssignId", assignId);
            showParam.CustomParams.Add("Status", approvalItemStatus.ToString());
            showParam.CustomParams.Add("AssignStatus", approvalItemStatus.ToString());
            return showParam;
        }

        /// <summary>
        /// 列表显示单据
        /// </summary>
        /// <param name="showParam"></param>
        /// <param name="action"></param>
        protected virtual void AssignmentListShowForm(DynamicFormShowParameter showParam, Action<FormResult> action = null)
        {
            // Unless this list is WF_AssignmentBillEndHis, Floating replaces the caller's
            // MainNewTabPage whenever this view has no grandparent form.
            if (!ViewUtils.GetFormId(this.View).EqualsIgnoreCase("WF_AssignmentBillEndHis"))
            {
                // 只要是非在弹出窗体中打开单据， 就使用页面方式打开
                if (View.ParentFormView == null || View.ParentFormView.ParentFormView == null)
                {
                    showParam.OpenStyle.ShowType = ShowType.Floating;
                }
            }
            // The close callback is attached only when a caller supplies one; batch dealing uses
            // it to refresh the list.
            if (action == null)
            {
                this.View.ShowForm(showParam);
            }
            else
            {
                this.View.ShowForm(showParam, action);
            }
        }

        public override void ListRowDoubleClick(ListRowDoubleClickArgs e)
        {
            if (ListView.CurrentSelectedRowInfo == null)
            {
                return;
            }
            // The double-click resolves the assignment id through the entrust receiver tables, not
            // through V_WF_Consign as the toolbar buttons do.
            var assignId = GetSelectedAssignId();
            this.ShowProcess(assignId);
        }
        protected virtual void ShowProcess(string assignId)
        {
            // Looks up the process instance and version for the assignment, then opens the
            // workflow chart from the version in a new main tab.
            AssignmentServiceHelper.GetProcInstIdAndVersionId(this.View.Context,
                assignId, out var procInstId, out var procVersion);
            // 打开流程图页面
            WorkflowPlugInHelper.ShowWorkflowChartFormByProcInstId(this.View, procVersion, ShowType.MainNewTabPage);
        }

        protected virtual string GetSelectedAssignId(int rowKey = -1)
        {
            var primaryKey = string.Empty;
            // -1 means the currently selected row; any other value is looked up on the current
            // page, and First throws if no row has that key.
            if (rowKey == -1)
            {
                primaryKey = ListView.CurrentSelectedRowInfo.PrimaryKeyValue;
            }
            else
            {
                primaryKey = ListView.CurrentPageRowsInfo.First(t => t.RowKey == rowKey).PrimaryKeyValue;
            }
            var result = string.Empty;
            // A primary key that does not parse as Int64 returns an empty string without querying.
            if (Int64.TryParse(primaryKey, out Int64 pkId))
            {
                // Maps the entrust receiver id to its receiver's assignment id, taking the first
                // match and falling back to an empty string when nothing matches.
                result = DBServiceHelper.ExecuteScalar<string>(Context,
                     "select top 1 T_WF_RECEIVER.FASSIGNID from T_WF_ENTRUSTRECEIVER join T_WF_RECEIVER on T_WF_RECEIVER.FID = T_WF_ENTRUSTRECEIVER.FID where T_WF_ENTRUSTRECEIVER.FENTRUSTRECEIVERID = @FENTRUSTRECEIVERID",
                     string.Empty, new SqlParam("@FENTRUSTRECEIVERID", DbType.Int64, pkId));
            }
            return result;

        }

        public override void AfterBindData(EventArgs e)
        {
            // When hosted inside a parent form, refreshes the parent's FTreeView tree and sends
            // the pending actions to it so the parent's display updates.
            if (this.View.ParentFormView != null)
            {
                var complete = this.View.ParentFormView;
                WorkListInfo.RefreshLeftTree15(complete.Context, complete, "FTreeView");
                this.View.SendDynamicFormAction(complete);
            }
        }

        public string GetProcInstNumberByAssignId(string assignId)
        {
            // Returns the number of the process instance that owns the assignment, or an empty
            // string if none is found.
            return DBServiceHelper.ExecuteScalar<string>(this.Context, @"SELECT TOP 1 A.FNUMBER FROM T_WF_PROCINST A JOIN T_WF_ASSIGN B ON A.FPROCINSTID = B.FPROCINSTID WHERE B.FASSIGNID=@FASSIGNID", string.Empty, new SqlParam("@FASSIGNID", DbType.AnsiString, assignId));
        }

        public override void FormatCellValue(FormatCellValueArgs args)
        {
            // Removes the approval-link placeholders from the title and content cells. For
            // example, "Please approve {WF.ApprovalUrl}" is shown as "Please approve ".
            if (StringUtils.EqualsIgnoreCase(args.Header.Key, "FTitle") || StringUtils.EqualsIgnoreCase(args.Header.Key, "FContent"))
            {
                if (!string.IsNullOrEmpty(args.FormateValue))
                {
                    if (args.FormateValue.Contains("{WF.ApprovalUrl}")
                        || args.FormateValue.Contains("{WF.MulLangApprovalUrl}"))
                    {
                        args.FormateValue = args.FormateValue.Replace("{WF.ApprovalUrl}", "").Replace("{WF.MulLangApprovalUrl}", "");
                    }
                }
            }
        }


        #region 处理单个待办任务

        /// <summary>
        /// 处理单条选中的待办任务
        /// </summary>
        private void DealAssignment(string assignId, ApprovalItemStatus approvalItemStatus)
        {
            // 1.判断处理该待办任务是否允许的
            OperateResult rs = AssignmentServiceHelper.IsAllowProecss(
                Context, Context.UserId, assignId, false);
            // A null result means processing is allowed; a non-null result carries the reason it
            // is refused.
            if (rs == null)
            {
                // 2.允许进行单据处理
                var showParam = GetAssignFormParameter(assignId, approvalItemStatus, OperationStatus.EDIT);
                AssignmentListShowForm(showParam);
            }
            else
            {
                // 3.提示处理失败信息
                var message = ResManager.LoadKDString("待办任务处理失败", "002406030017299", Kingdee.BOS.Resource.SubSystemType.WORKFLOW);
                // The detail text combines the localized failure title with the service's reason.
                message = message + " : " + rs.Message;
                View.ShowErrMessage(rs.Message, message, MessageBoxType.Advise);
                // Refreshing lets the list drop or update a row whose task can no longer be
                // processed.
                this.View.Refresh();
            }
        }
        #endregion

        #region 批量处理待办任务
        /// <summary>
        /// 处理选中的待办任务
        /// </summary>
        /// <param name="assignIds"></param>
        private void DealAssignBatch(IList<string> assignIds)
        {
            // 获取哪些可批量处理
            assignIds = AssignmentServiceHelper.GetBatchDealAssigns(this.Context, assignIds);
            // GetBatchDealAssigns narrows the ids to those allowed in batch, so null or empty
            // means none of the selection qualifies.
            if (assignIds == null || assignIds.Count <= 0)
            {
                // 该任务不允许批量处理
                this.View.ShowErrMessage(ResManager.LoadKDString("所选待办任务均不允许批量处理，请逐条任务进行详细处理。", "002406000004395", Kingdee.BOS.Resource.SubSystemType.WORKFLOW), string.Empty, MessageBoxType.Advise);
            }
            else
            {
                // A second check against the current user; an empty BatchAssignList means the
                // tasks' status changed after they were selected.
                var rs = AssignmentServiceHelper.GetBatchAssignIds(this.Context,
                    this.Context.UserId, assignIds);
                if (rs == null || rs.BatchAssignList.Count == 0)
                {
                    this.View.ShowErrMessage(ResManager.LoadKDString("所选待办任务状态已经更新，不允许处理", "002406030017305", Kingdee.BOS.Resource.SubSystemType.WORKFLOW),
                        ResManager.LoadKDString("待办任务批量处理失败", "002406030017308", Kingdee.BOS.Resource.SubSystemType.WORKFLOW), MessageBoxType.Advise);
                    this.View.Refresh();
                }
                else
                {
                    var showParam = GetAssignBatchParameter(rs.BatchAssignList);
                    // The list refreshes when the batch form closes, so processed tasks drop out.
                    AssignmentListShowForm(showParam, (res) =>
                    {
                        this.View.Refresh();
                    });

                    // Selection is cleared right after the form opens, without waiting for it to
                    // close, and only when the message setting asks for it.
                    bool isClear = MessageServiceHelper.GetIsClearSelectedRow(this.Context);
                    if (isClear)
                    {
                        this.ListView.SelectedRowsInfo.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// 获取批量处理待办的参数
        /// </summary>
        /// <param name="batchAssignList"></param>
        /// <returns></returns>
        private DynamicFormShowParameter GetAssignBatchParameter(List<BatchAssign> batchAssignList)
        {
            var showParam = new DynamicFormShowParameter();
            // The form is picked only from the first assign of the first batch, which relies on
            // the non-empty check made before this call.
            if (batchAssignList[0].Assigns[0].ProcessType == (int)ProcessType.Approvalflow)
            {
                showParam.FormId = "AF_ApprovalAssignBatchDeal";
            }
            else
            {
                showParam.FormId = WFDynamicFormConst.AssignmentApprovalBatchForm;
            }
            showParam.OpenStyle.ShowType = ShowType.MainNewTabPage;
            // Overwrites any batch list stored earlier on this view's session.
            this.View.Session[KEY_SessionBatchAssign] = batchAssignList;
            showParam.CustomParams.Add(KEY_SessionBatchIndex, "0");
            return showParam;
        }



        #endregion

        /// <summary>
        /// 根据主键获取单据 FAssignId,FStatus数据
        /// </summary>
        /// <param name="pkIds">主键</param>
        /// <returns>返回Assigns数据结果集</returns>
        private DynamicObjectCollection GetAssignStatusByPKIds(IList<string> pkIds)
        {
            // The keys go in as one table-valued @FID parameter joined on fpkid, so one query
            // covers any number of rows. Keys with no match return no row.
            var sqlParam = StringUtils.GetSqlWithCardinality(pkIds.Count, "@FID", 2, true);
            string sqlWhere = $@"select  consign.FAssignId,consign.fstatus from V_WF_Consign consign 
                            inner join {sqlParam}  c on consign.fpkid=c.fid ";
            SqlParam[] param = { new SqlParam("@FID", KDDbType.udt_varchartable, pkIds.ToArray()) };
            var assigns = DBServiceHelper.ExecuteDynamicObject(this.Context, sqlWhere, null, null, CommandType.Text, param);
            return assigns;
        }
    }
}
