/*
 * Drives a work-list view of assignment rows whose FReceiverId is the current user and whose
 * FFORWARDRECEIVERID is positive, listed newest first. Toolbar clicks branch on the button key:
 * the backup button opens a separate history list, and the other buttons act on the selected rows.
 * For those, the view opens the assignment form, the process chart is shown, or a forward is
 * cancelled. Cancelling first checks every selected assignment against its JSON action-event log.
 * Only if all pass does it ask for confirmation and call ForwardAssignment for each with the user
 * ids stored in that log. Double-clicking a row opens the process chart, binding refreshes the
 * parent's tree, and cell formatting strips approval-link tokens from titles and contents.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.PlugIns.Worklist;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web.Script.Serialization;

namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// 信息中心-我的转发列表插件
    /// </summary>
    [HotUpdate]
    [Description("信息中心-我的转发列表插件")]
    public class MyForwardList : AbstractListPlugIn
    {
        /// <summary>
        /// 过滤条件
        /// </summary>
        /// <param name="e"></param>
        public override void PrepareFilterParameter(FilterArgs e)
        {
            // The user id is formatted straight into the filter text as a number, and the positive
            // FFORWARDRECEIVERID keeps only rows that have a forward receiver.
            e.AppendQueryFilter(string.Format(" FReceiverId ={0} and FFORWARDRECEIVERID > 0 ", base.Context.UserId));
            e.AppendQueryOrderby(" FCreateTime Desc ");
        }
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            // The backup key is checked before any selection check, so the history list opens even
            // when no row is selected; every other key needs a current row.
            string upper = e.BarItemKey.ToUpper();
            IListView listView;
            string selectedAssignId;
            string strUpper = upper;
            if (strUpper != null && strUpper == "TBVIEWBACKUP")
            {
                this.OpenBackupView();
                return;
            }
            listView = (IListView)this.View;
            if (listView.CurrentSelectedRowInfo == null)
            {
                return;
            }
            // All selected primary keys are collected, but only cancel uses the full set; view and
            // process act on the current row alone, taken from GetSelectedAssignId(-1).
            IList<string> assignIds = new List<string>();
            listView.SelectedRowsInfo.ToList().ForEach(delegate (ListSelectedRow t)
            {
                assignIds.Add(t.PrimaryKeyValue);
            });
            selectedAssignId = this.GetSelectedAssignId(-1);
            if (assignIds.Count > 0)
            {
                // Keys are compared in upper case, so "tbCancel" and "TBCANCEL" both match; any
                // other key does nothing.
                switch (e.BarItemKey.ToUpper())
                {
                    case "TBVIEW":
                        this.ViewAssignment(selectedAssignId, ApprovalItemStatus.Forwarded);
                        break;
                    case "TBCANCEL":
                        this.CancelForward(assignIds.ToArray());
                        break;
                    case "TBVIEWPROCESS":
                        this.ShowProcess(selectedAssignId);
                        break;
                }
            }
        }
        private void OpenBackupView()
        {
            // A fresh Guid page id means each click opens a new page rather than reusing one, with
            // the console page as parent.
            ListShowParameter listShowParameter = new ListShowParameter
            {
                Context = this.Context,
                PageId = System.Guid.NewGuid().ToString(),
                FormId = "WF_MyForwardHis",
                ParentPageId = this.View.Context.ConsolePageId
            };
            listShowParameter.OpenStyle.TagetKey = "FMainTab";
            listShowParameter.OpenStyle.ShowType = ShowType.Floating;
            this.View.ShowForm(listShowParameter);
        }
        protected virtual void ViewAssignment(string assignId, ApprovalItemStatus approvalItemStatus)
        {
            // Always passing EDIT sends GetAssignFormParameter down its handling-form branch,
            // never the process-view branch.
            DynamicFormShowParameter assignFormParameter = this.GetAssignFormParameter(assignId, approvalItemStatus, OperationStatus.EDIT);
            this.AssignmentListShowForm(assignFormParameter, null);
        }
        private DynamicFormShowParameter GetAssignFormParameter(string assignId, ApprovalItemStatus approvalItemStatus, OperationStatus billEditStatus)
        {
            DynamicFormShowParameter dynamicFormShowParameter = new DynamicFormShowParameter();
            dynamicFormShowParameter.OpenStyle.ShowType = ShowType.Floating;
            // The process type chooses the form: an approval-flow assignment opens
            // AP_ApprovalAssignHandle, and any other type opens
            // WFDynamicFormConst.AssignmentApprovalForm. In the non-EDIT branch the form depends
            // on the client instead, with mobile clients getting the H5 variant.
            ProcessType processTypeByAssginId = AssignmentServiceHelper.GetProcessTypeByAssginId(this.Context, assignId);
            if (billEditStatus == OperationStatus.EDIT)
            {
                dynamicFormShowParameter.FormId = ((processTypeByAssginId == ProcessType.Approvalflow) ? "AP_ApprovalAssignHandle" : WFDynamicFormConst.AssignmentApprovalForm);
            }
            else
            {
                dynamicFormShowParameter.FormId = ((this.Context.ClientType == ClientType.Mobile) ? "WF_ApprovalProcessH5" : "WF_ApprovalProcess");
            }
            // The receiving form gets its parameters as strings, so the enums travel as their
            // names, for example "EDIT" and "Forwarded".
            dynamicFormShowParameter.CustomParams.Add("OperationStatus", billEditStatus.ToString());
            dynamicFormShowParameter.CustomParams.Add("AssignId", assignId);
            dynamicFormShowParameter.CustomParams.Add("Status", approvalItemStatus.ToString());
            return dynamicFormShowParameter;
        }
        protected virtual void AssignmentListShowForm(DynamicFormShowParameter showParam, Action<FormResult> action = null)
        {
            // The floating show type set earlier becomes a new main tab unless the list is
            // WF_AssignmentBillEndHis or the view has both a parent and a grandparent view.
            if (!ViewUtils.GetFormId(this.View).EqualsIgnoreCase("WF_AssignmentBillEndHis") && (this.View.ParentFormView == null || this.View.ParentFormView.ParentFormView == null))
            {
                showParam.OpenStyle.ShowType = ShowType.MainNewTabPage;
            }
            // Without a callback the single-argument ShowForm is used; with one, the overload that
            // passes the callback.
            if (action == null)
            {
                this.View.ShowForm(showParam);
                return;
            }
            this.View.ShowForm(showParam, action);
        }
        public override void ListRowDoubleClick(ListRowDoubleClickArgs e)
        {
            // A double-click opens the process chart for the current row, not the assignment form
            // used by the view button.
            if (((IListView)this.View).CurrentSelectedRowInfo == null)
            {
                return;
            }
            string selectedAssignId = this.GetSelectedAssignId(-1);
            this.ShowProcess(selectedAssignId);
        }
        private CancelForwardResult ValidateCancelForward(string assignId)
        {
            // Reads the action-event logs of the assignment's activity instance, newest first,
            // limited to an assignment with FSTATUS 0 in a process instance with FSTATUS 2. Each
            // FEXECUTELOG is parsed as a JSON object, and entries that fail to parse become null
            // and are dropped. The kept entry must hold ForwardFromUserId and an IsCancel of
            // false, name this assignment and come from the current user. FirstOrDefault therefore
            // yields the newest such entry, or null.
            var serializer = new JavaScriptSerializer();

            var forwardLog = DBServiceHelper.ExecuteDynamicObject(
                    Context,
                    @"SELECT FEXECUTELOG FROM T_WF_ACTIONEVENTLOG A
                    JOIN T_WF_ASSIGN B ON A.FACTINSTID = B.FACTINSTID
                    JOIN T_WF_PROCINST C ON C.FPROCINSTID = B.FPROCINSTID
                    WHERE B.FASSIGNID = @FASSIGNID AND B.FSTATUS = 0 AND C.FSTATUS = 2
                    ORDER BY FEXECUTEDTIME DESC",
                    null, null, System.Data.CommandType.Text,
                    new SqlParam("@FASSIGNID", System.Data.DbType.AnsiString, assignId)
                )
                .Select(dyo =>
                {
                    try
                    {
                        return serializer.Deserialize<Dictionary<string, object>>(dyo["FEXECUTELOG"].ToString());
                    }
                    catch
                    {
                        // 解析失败，返回 null，New#30006
                        return null;
                    }
                })
                .Where(dict => 
                    dict != null 
                    && dict.ContainsKey("ForwardFromUserId") 
                    && dict.ContainsKey("IsCancel") 
                    && !bool.Parse(dict["IsCancel"].ToString()))
                .Where(dict => dict["AssignId"].ToString() == assignId && 
                               dict["ForwardFromUserId"].ToString() == Context.UserId.ToString())
                .FirstOrDefault();
            // No matching log entry means there is nothing this user can cancel, so a failure
            // carrying the localized message is returned with no log attached.
            if (forwardLog == null)
            {
                return new CancelForwardResult
                {
                    IsSuccess = false,
                    AssignId = assignId,
                    Message = ResManager.LoadKDString("未找到可撤销的转发", "00215573030035233", SubSystemType.WorkFlow),
                };
            }

            return new CancelForwardResult
            {
                IsSuccess = true,
                AssignId = assignId,
                ForwardLog = forwardLog,
            };
        }
        private void CancelForward(string[] assignIds)
        {
            // Duplicates are removed so each assignment is checked and cancelled once.
            assignIds = assignIds.Distinct().ToArray();

            var results = new OperateResultCollection();

            // Every assignment is checked before anything changes. If any check fails, only the
            // failures are shown in the batch tips form and nothing is cancelled. For example,
            // with three rows selected and one lacking a log, one failure row appears and all
            // three stay forwarded.
            var validateResults = assignIds.Select(assignId => ValidateCancelForward(assignId)).ToArray();

            if (validateResults.Any(r => !r.IsSuccess))
            {
                var failResults = validateResults.Where(r => !r.IsSuccess).ToList();
                failResults.ForEach(r =>
                {
                    var operationResult = new OperateResult
                    {
                        SuccessStatus = r.IsSuccess,
                        Message = r.Message,
                        Name = this.GetProcInstNumberByAssignId(r.AssignId),
                    };
                    results.Add(operationResult);
                });
                base.View.ShowOperateResult(results, "BOS_BatchTips");
                return;
            }

            // The same localized text serves as both message and title, and the cancel work runs
            // only inside the callback after the user answers Yes.
            this.View.ShowWarnningMessage(ResManager.LoadKDString("是否撤销转发？", "00215573030035232", SubSystemType.WorkFlow),
                                              ResManager.LoadKDString("是否撤销转发？", "00215573030035232", SubSystemType.WorkFlow),
                                              MessageBoxOptions.YesNo,
                                              new Action<MessageBoxResult>(messageBoxResult =>
                                              {
                                                  if (messageBoxResult != MessageBoxResult.Yes)
                                                  {
                                                      return;
                                                  }
                                                  // The log's ForwardToUserId and ForwardFromUserId
                                                  // are parsed as long and passed to ForwardAssignment
                                                  // in that order. The IsCancelForward option is set
                                                  // to true and an empty string is passed, one
                                                  // assignment per call.
                                                  foreach (var validateResult in validateResults)
                                                  {
                                                      // 获取转发日志
                                                      long forwardToUserId = long.Parse(validateResult.ForwardLog["ForwardToUserId"].ToString());
                                                      long forwardFromUserId = long.Parse(validateResult.ForwardLog["ForwardFromUserId"].ToString());
                                                      var options = OperateOption.Create();
                                                      options.SetVariableValue("IsCancelForward", true);
                                                      OperateResultCollection opResult = AssignmentServiceHelper.ForwardAssignment(Context, new List<string>() { validateResult.AssignId }, forwardToUserId, forwardFromUserId, "", options);
                                                      // A call counts as cancelled if any returned result
                                                      // succeeded; otherwise every returned message is
                                                      // joined with CRLF into one failure row.
                                                      if (opResult.Any(r => r.SuccessStatus))
                                                      {
                                                          var operationResult = new OperateResult
                                                          {
                                                              SuccessStatus = true,
                                                              Message = ResManager.LoadKDString("转发撤销成功", "00215573030035235", SubSystemType.WorkFlow),
                                                              Name = this.GetProcInstNumberByAssignId(validateResult.AssignId),
                                                          };
                                                          results.Add(operationResult);
                                                      }
                                                      else
                                                      {
                                                          var operationResult = new OperateResult
                                                          {
                                                              SuccessStatus = false,
                                                              Message = string.Join("\r\n", opResult.Select(r => r.Message)),
                                                              Name = this.GetProcInstNumberByAssignId(validateResult.AssignId),
                                                          };
                                                          results.Add(operationResult);
                                                      }
                                                  }
                                                  // The list is refreshed before the results are
                                                  // shown, so cancelled rows no longer meet the filter
                                                  // once it reloads.
                                                  this.View.Refresh();
                                                  WorkflowPlugInHelper.ShowOperateResultCollection(this.View, results, null);
                                              }));
        }
        protected virtual void ShowProcess(string assignId)
        {
            string text;
            string procInstId;
            // The assignment id is resolved to its process instance id, and the workflow chart for
            // that instance is shown floating.
            AssignmentServiceHelper.GetProcInstIdAndVersionId(this.View.Context, assignId, out text, out procInstId);
            WorkflowPlugInHelper.ShowWorkflowChartFormByProcInstId(this.View, procInstId, ShowType.Floating);
        }
        protected virtual string GetSelectedAssignId(int rowKey = -1)
        {
            string text = string.Empty;
            // Here -1 means the list's current selected row. Any other value looks up that RowKey
            // on the current page only, where First throws if no row carries it.
            if (rowKey == -1)
            {
                text = ListView.CurrentSelectedRowInfo.PrimaryKeyValue;
            }
            else
            {
                text = this.ListView.CurrentPageRowsInfo.First((ListSelectedRow t) => t.RowKey == rowKey).PrimaryKeyValue;
            }
            return text;
        }
        public override void AfterBindData(EventArgs e)
        {
            // Only a list hosted in a parent view refreshes that parent's FTreeView left tree and
            // then calls SendDynamicFormAction with the parent view.
            if (base.View.ParentFormView != null)
            {
                IDynamicFormView view = base.View.ParentFormView;
                WorkListInfo.RefreshLeftTree13(view.Context, view, "FTreeView");
                base.View.SendDynamicFormAction(view);
            }
        }
        public string GetProcInstNumberByAssignId(string assignId)
        {
            // Returns the number of the process instance that owns the assignment; it names each
            // row in the cancel result lists.
            return DBServiceHelper.ExecuteScalar<string>(this.Context, "SELECT TOP 1 A.FNUMBER FROM T_WF_PROCINST A JOIN T_WF_ASSIGN B ON A.FPROCINSTID = B.FPROCINSTID WHERE B.FASSIGNID=@FASSIGNID",
                string.Empty, new SqlParam("@FASSIGNID", System.Data.DbType.AnsiString, assignId));
        }
        public override void FormatCellValue(FormatCellValueArgs args)
        {
            // Only the FTitle and FContent columns are touched, and empty values are left as they
            // are.
            if (StringUtils.EqualsIgnoreCase(args.Header.Key, "FTitle") || StringUtils.EqualsIgnoreCase(args.Header.Key, "FContent"))
            {
                if (!string.IsNullOrEmpty(args.FormateValue))
                {
                    // Both approval-link tokens are removed from the displayed text, so a title
                    // like "Approve {WF.ApprovalUrl}" shows as "Approve ".
                    if (args.FormateValue.Contains("{WF.ApprovalUrl}") || args.FormateValue.Contains("{WF.MulLangApprovalUrl}"))
                    {
                        args.FormateValue = args.FormateValue.Replace("{WF.ApprovalUrl}", "")
                            .Replace("{WF.MulLangApprovalUrl}", "");
                    }
                }
            }
        }
    }

    /// <summary>
    /// 撤销转发结果
    /// </summary>
    public class CancelForwardResult
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsSuccess { get; set; }
        /// <summary>
        /// 待办ID
        /// </summary>
        public string AssignId { get; set; }
        /// <summary>
        /// 撤销不成功的原因
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// Holds the parsed log entry only when IsSuccess is true; the cancel step reads
        /// ForwardToUserId and ForwardFromUserId from it.
        /// </summary>
        public Dictionary<string, object> ForwardLog { get; set; }
    }
}
