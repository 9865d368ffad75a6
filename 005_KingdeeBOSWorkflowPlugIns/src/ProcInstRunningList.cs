/*
 * Lists the workflow instances started by the current user, excluding status values 1 and 4,
 * newest first. Toolbar items, row double-clicks and the discussion-count cell open the bill, the
 * flow chart, the discussion list or the reminder forms, abort the selected instances, or open the
 * cancel-assignment form. After binding, the print-cover item is shown only when the
 * imaging-system parameter is true, and the opener's left tree is refreshed. Cancel-assignment
 * passes its argument list to the cancel form through the view session and refreshes this list
 * when that form returns data.
 */
using System;
using Kingdee.BOS;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models;
using System.Collections.Generic;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using System.Linq;
using Kingdee.BOS.Workflow.ServiceHelper;

namespace Kingdee.BOS.Workflow.PlugIns
{
    [Kingdee.BOS.Util.HotUpdate]
    public class ProcInstRunningList : AbstractListPlugIn
    {
        public override void PrepareFilterParameter(FilterArgs e)
        {
        	base.PrepareFilterParameter(e);
            //查询当前用户发起，且非删除、撤销的流程
            e.AppendQueryFilter(string.Format(" FOriginatorId ={0} and FStatus<>'{1}' and FStatus<>'{2}'",
                Context.UserId, 1, 4));
            // Sorting by creation time descending puts the newest instances first.
            e.AppendQueryOrderby(" FProcInstCreateTime Desc ");
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // Upper-casing the key makes matching case-insensitive, so "tbViewBill" hits the
            // "TBVIEWBILL" label.
            var barItemKey = e.BarItemKey.ToUpper();
            switch (barItemKey)
            {
                case "TBVIEWBILL":
                    ShowBill();
                    break;
                case "TBVIEWPROCESS":
                    ShowProcess();
                    break;
                case "TBCANCELASSIGN":
                    {
                        // A null result means the cancel form was opened and its callback handles
                        // the outcome. An empty result occurs when nothing was selected, because
                        // zero results equals zero arguments. Only a non-empty result, which holds
                        // the instances that could not be cancelled, is reported here.
                        var result = ShowAbortProcessForm();
                        if (result == null || !result.OperateResult.Any())
                        {
                            return;
                        }

                        var operateResult = result.OperateResult;
                        // A single result is shown in a plain or an error message box according to
                        // its SuccessStatus. Several results go to the batch result dialog
                        // instead.
                        if (operateResult.Count == 1)
                        {
                            if (operateResult[0].SuccessStatus)
                            {
                                View.ShowMessage(operateResult[0].Message);
                            }
                            else
                            {
                                View.ShowErrMessage(operateResult[0].Message);
                            }
                        }
                        else if (operateResult.Count > 1)
                        {
                            // More than 20 results use the totals title key and 20 or fewer use
                            // the tips key, so 25 results give "BOS_ListBatchTotalInfo".
                            var batchTitleFieldKeyName = operateResult.Count > 20
                                ? "BOS_ListBatchTotalInfo"
                                : "BOS_ListBatchTips";
                            View.ShowOperateResult(operateResult, batchTitleFieldKeyName);
                        }
                    }

                    break;
                case "TBREMINDERS":
                    ShowReminders();
                    break;
                case "TBWFSHOWDISCUSS":
                    {
                        // The discussion list is opened only for the focused row, not for every
                        // selected row.
                        ListSelectedRow rowInfo = (this.View as IListView).CurrentSelectedRowInfo;
                        if (rowInfo == null)
                            return;
                        string primaryKeyValue = rowInfo.PrimaryKeyValue;
                        DynamicFormShowParameter parameter =
                            WorkflowPlugInHelper.GetShowParameterDiscussList(this.View, primaryKeyValue);
                        View.ShowForm(parameter);
                    }
                    break;
                case "TBABORT":
                    // 获取流程id
                    {
                        // All selected instance ids are collected so they can be aborted in one
                        // service call. With no selection the method returns before calling the
                        // service.
                        var ids = new List<string>();
                        if (ListView.SelectedRowsInfo != null)
                        {
                            ids.AddRange(ListView.SelectedRowsInfo.Select(row => row.PrimaryKeyValue));
                        }

                        if (ids.Count == 0)
                        {
                            return;
                        }

                        // The boolean returned by the status change is written to e.Cancel, so it
                        // decides whether this click event is cancelled.
                        e.Cancel = ProcManageProcInst.ChangeProcInstStatus(View, ids,
                            ProcInstanceStateType.Abort, true);
                    }
                    break;
            }
        }
        //打印封面
        public override void OnPrepareNotePrintData(PreparePrintDataEventArgs e)
        {
            base.OnPrepareNotePrintData(e);
            // Only the first bill id is resolved to a form id and key for the cover data, even
            // when several bills are printed.
            var billIds = e.BillIds;
            if (billIds != null && billIds.Count > 0)
            {
                ProcManageServiceHelper.GetFormIdAndKeyValue(View.Context, billIds[0], out string formId, out string keyValue);
                ShareCenterServiceHelper.FillPrintCoverData(Context, e, formId, keyValue, "FPrintCoverBarcode");
            }
        }

        public override void CellFormat(CellEventArgs Args)
        {
            base.CellFormat(Args);
        }
        public override void AfterBindData(EventArgs e)
        {
            WorkflowPlugInHelper.SetMenuDockRight(View, "tbWFShowDiscuss");
            SetToolbarStatus();
            RefreshLeftTree();
        }

        /// <summary>
        /// 双击打开办理界面
        /// </summary>
        /// <param name="e"></param>
        public override void ListRowDoubleClick(ListRowDoubleClickArgs e)
        {
            ShowBill();
            e.Cancel = true;
        }

        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            // e.Row is treated as 1-based. Rows below 1 are ignored and row n reads
            // CurrentPageRowsInfo[n - 1], so Row 3 reads index 2 of the current page.
            if (e.Row < 1)
                return;
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FDiscussCount"))
            {
                string procInstId = base.ListView.CurrentPageRowsInfo[e.Row - 1].PrimaryKeyValue;
                DynamicFormShowParameter parameter = WorkflowPlugInHelper.GetShowParameterDiscussList(this.View, procInstId);
                View.ShowForm(parameter);
            }
        }
        private void SetToolbarStatus()
        {
            //隐藏打印封面菜单
            object value = SystemParameterServiceHelper
                .GetParamter(View.Context, 0L, 0L, "ASC_SysParameter", "FUseImageSystem", 0L);
            // The stored value is compared case-insensitively with "True", so "true" also shows
            // the item. A null value or any other value hides it.
            bool isUseImage = (value != null) && StringUtils.EqualsIgnoreCase(value.ToString(), true.ToString());
            View.GetMainBarItem("tbPrintCover").Visible = isUseImage;
        }

        private void RefreshLeftTree()
        {
            // The tree is refreshed only when this list is opened inside a parent form. The action
            // is then sent to the opener so that the opener's view picks up the refreshed
            // "FTreeView".
            if (View.ParentFormView != null)
            {
                IDynamicFormView viewOpener = View.ParentFormView;
                Worklist.WorkListInfo.RefreshLeftTree35(viewOpener.Context, viewOpener, "FTreeView");
                View.SendDynamicFormAction(viewOpener);
            }
        }
        private void ShowBill()
        {
            ListSelectedRow rowInfo = (this.View as IListView).CurrentSelectedRowInfo;
            if (rowInfo == null)
                return;
            // The list key is a process instance id. The service turns it into the bill's form id
            // and key before the bill window is opened.
            ProcManageServiceHelper.GetFormIdAndKeyValue(View.Context, rowInfo.PrimaryKeyValue, out string formId, out string KeyValue);
            WorkflowPlugInHelper.OpenBillWindow(base.View, formId, KeyValue, false);
        }

        private void ShowProcess()
        {
            ListSelectedRow rowInfo = (this.View as IListView).CurrentSelectedRowInfo;
            if (rowInfo == null)
                return;
            WorkflowPlugInHelper.ShowWorkflowChartFormByProcInstId(base.View, rowInfo.PrimaryKeyValue);
        }

        /// <summary>
        /// Queries the cancellable assignments of each selected instance and records an error
        /// result for every instance that has none. If the first instance has none, the method
        /// returns at once with only that error. If every instance failed, it returns the errors.
        /// Otherwise it opens "WF_CancelAssign" with all arguments and returns null. For example,
        /// with 3 selected instances and only the second one empty, the counts are 1 and 3, so the
        /// form opens and null is returned.
        /// </summary>
        private IOperationResult ShowAbortProcessForm()
        {
            var operationResult = new OperationResult();
            var showParaLst = new List<GetCancelAssignsArgs>();

            var ids = ((IListView)this.View).SelectedRowsInfo.Select(ri => ri.PrimaryKeyValue).ToArray();

            for (var i = 0; i < ids.Length; i++)
            {
                #region 流程

                // 获取流程
                var id = ids[i];
                var para = new GetCancelAssignsArgs();
                para.GetByProcessInstance(id);
                AssignmentServiceHelper.GetCancelAssigns(View.Context, para);
                showParaLst.Add(para);
                var msg = para.Message;
                // An empty ProcInstCanCancelAssigns means there is nothing to cancel. The
                // service's own message is used when it has text; otherwise the localized default
                // message is used.
                if (para.ProcInstCanCancelAssigns.Count == 0)
                {
                    if (string.IsNullOrWhiteSpace(msg))
                    {
                        msg = ResManager.LoadKDString("未找到允许撤销的流程或者已办任务！",
                            "002012030003322");
                    }

                    operationResult.OperateResult.Add(new OperateResult()
                    {
                        Message = msg,
                        PKValue = para.PKValue,
                        SuccessStatus = false,
                        MessageType = MessageType.Error
                    });
                    // A failure on the first selected instance ends the loop immediately, so later
                    // instances are not queried.
                    if (i == 0)
                    {
                        return operationResult;
                    }
                }

                #endregion
            }

            // Each loop pass adds at most one result and always adds one argument. Equal counts
            // therefore mean every instance failed, and with no selection both counts are 0.
            if (operationResult.OperateResult.Count() == showParaLst.Count())
            {
                return operationResult;
            }
            var parameter = new DynamicFormShowParameter();
            parameter.FormId = "WF_CancelAssign";
            parameter.ParentPageId = this.View.PageId;
            // The argument list, including the entries for instances that found nothing, is handed
            // over through the session rather than through the show parameter.
            this.View.Session["ProcInstWaitCancels"] = showParaLst;
            // The list is refreshed only when the cancel form returns data. Closing that form
            // without data leaves the list unchanged.
            this.View.ShowForm(parameter, res =>
            {
                if (res.ReturnData == null)
                {
                    return;
                }
                ListView.Refresh();
            });
            return null;
        }

        private void ShowReminders()
        {
            var selectedRows = (this.View as IListView).SelectedRowsInfo;
            if (selectedRows == null || selectedRows.Count == 0)
                return;
            // 显示催办界面
            var parameter = new DynamicFormShowParameter();
            // Several selected rows open the batch reminder form and a single row opens the
            // single-instance form. The "IsBatchReminder" flag is set to match.
            if (selectedRows.Count > 1)
            {
                parameter.FormId = "WF_MyProcInstBatchReminders";
                parameter.CustomComplexParams.Add("IsBatchReminder", "true");
            }
            else
            {
                parameter.FormId = "WF_MyProcInstReminders";
                parameter.CustomComplexParams.Add("IsBatchReminder", "false");
            }
            parameter.ParentPageId = this.View.PageId;
            // Groups entry keys by instance id, so the rows (P1,E1), (P1,E2) and (P2,E3) give
            // P1→[E1,E2] and P2→[E3].
            var dicProcInstId = new Dictionary<string, List<string>>();
            foreach (var row in selectedRows)
            {
                var procInstId = row.PrimaryKeyValue;
                var entryPKValue = row.EntryPrimaryKeyValue;
                if (!dicProcInstId.TryGetValue(procInstId, out var dicEntryPKValue))
                {
                    dicEntryPKValue = new List<string>();
                    dicProcInstId.Add(procInstId, dicEntryPKValue);
                }
                dicEntryPKValue.Add(entryPKValue);
            }
            parameter.CustomComplexParams.Add("ProcInstIds", dicProcInstId);
            View.ShowForm(parameter);
        }

    }
}
