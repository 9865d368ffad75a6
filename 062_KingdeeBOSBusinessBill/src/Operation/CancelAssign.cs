/*
 * Runs the cancel-assign status operation on bills and splits the selected documents by whether
 * they still have an uncompleted workflow process. DoAuthPermission runs first: FindProcInsts
 * splits the selection, PassIds is narrowed, and _callWFCancelAssign is set for ExecuteOperation
 * to read later. When every selected document has a process, the workflow path runs; otherwise the
 * base status conversion handles the documents without one. The workflow path either removes a
 * pending process-instance mapping after a Yes answer and then converts status, or stores
 * per-document cancel arguments in the view session and opens the WF_CancelAssign form, refreshing
 * the list or bill when that form returns data.
 */
using Kingdee.BOS.Business.Bill.Operation.Workflow;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.StatusElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 撤销分派
    /// </summary>
    public class CancelAssign : AbstractStatusConvert
    {
        /// <summary>
        /// Selected ids with no uncompleted process; FindProcInsts fills it only when something is
        /// selected, so it stays empty otherwise.
        /// </summary>
        private List<object> _idsNoProcInst = new List<object>();
        private List<object> _idsWithProcInst = new List<object>();
        /// <summary>
        /// True only when every selected id has an uncompleted process; ExecuteOperation reads it,
        /// so the permission check must run before execution.
        /// </summary>
        private bool _callWFCancelAssign = false;
        /// <summary>
        /// The returned instance starts with empty id lists and the flag cleared.
        /// </summary>
        public override IFormOperation GetNewInstance()
        {
            return new CancelAssign();
        }
        protected override bool DoAuthPermission(IOperationResult result)
        {
            //对客户端傻瓜了些，需要特殊判断并给出提示信息
            // 服务校验的逻辑把其设为当前数据，并正常鉴权，但没有任何选中数据，感觉并不合理，会带出不必要的提示信息
            if (View is IListView && ListView.CurrentSelectedRowInfo == null)
            {
                // A list with no current row stops here, before any workflow lookup.
                View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BD));
                return false;
            }
            return DoCancelAssignAuth(result);
        }

        protected override IOperationResult ExecuteOperation()
        {
            if (this._callWFCancelAssign)
            {
                return this.ExecuteWorkflowOperation();
            }
            // Documents without a pending process go through the plain status conversion with a
            // null argument.
            return base.ExecuteStatusConvert(null);
        }
        /// <summary>
        /// 执行工作流相关撤销分派操作
        /// </summary>
        /// <returns></returns>
        private IOperationResult ExecuteWorkflowOperation()
        {
            string formId = View.BillBusinessInfo.GetForm().Id;
            // Only the first pass id is used to look up a mapping that has no created process
            // instance yet.
            string instanceMapId = ProcManageServiceHelper.GetNotCreatePrcInstId(View.Context, formId, PassIds[0].ToString());
            if (string.IsNullOrWhiteSpace(instanceMapId))
            {
                // No such mapping, so every pass id goes to the cancel form.
                var ids = PassIds.Select(p => p.ToString()).ToArray();
                return this.ShowCancelAssignForm(ids);
            }
            else
            {
                // The answer arrives in a callback, so the method returns null at once and reports
                // the outcome only through messages; answering No changes nothing.
                this.View.ShowMessage(ResManager.LoadKDString("单据已经发起工作流，是否撤销工作流", "002012030022594", SubSystemType.BD), 
                    MessageBoxOptions.YesNo, (result) =>
                {
                    if (result == Core.DynamicForm.MessageBoxResult.Yes)
                    {
                        // The mapping is removed before the status conversion runs.
                        ProcManageServiceHelper.RemovePrcInstIdMap(this.View.Context, instanceMapId);
                        var operationResult = base.ExecuteStatusConvert(null);
                        if (operationResult.IsSuccess)
                        {
                            this.View.ShowMessage(ResManager.LoadKDString("撤销成功。", "002012030022595", SubSystemType.BD), MessageBoxType.Notice);
                        }
                        else if (operationResult.ValidationErrors.Count == 1)
                        {
                            // A single validation error is shown as a plain notice; several errors
                            // go to the batch tips form.
                            this.View.ShowMessage(operationResult.ValidationErrors[0].Message, MessageBoxType.Notice);
                        }
                        else
                        {
                            this.View.ShowOperateResult(operationResult.OperateResult, "BOS_BatchTips");
                        }
                    }
                });
                return null;
            }
        }
        /// <summary>
        /// 撤销分派工作流权限判断
        /// </summary>
        /// <param name="result"></param>
        private bool DoCancelAssignAuth(IOperationResult result)
        {
            // Cleared on every call so an earlier run cannot force the workflow path.
            this._callWFCancelAssign = false;
            this.FindProcInsts(result);
            if (this._idsNoProcInst.Count == 0)
            {
                // Example: 3 selected and all 3 with processes, so PassIds becomes those 3,
                // earlier messages are cleared and the workflow path is chosen; nothing selected
                // leaves both lists empty and returns false.
                if (this._idsWithProcInst.Any())
                {
                    this.PassIds = this._idsWithProcInst.ToArray();
                    result.OperateResult.Clear();
                    this._callWFCancelAssign = true;
                    return true;
                }
                return false;
            }
            // Example: 5 selected with 2 having processes, so only the other 3 go on. Without a
            // permission item, a list view passes those 3, while a bill view keeps PassIds
            // unchanged.
            if (string.IsNullOrWhiteSpace(this.FormOperation.PermissionItemId))
            {
                if (this.View is IListView)
                {
                    this.PassIds = this._idsNoProcInst.ToArray();
                }
                return true;
            }
            var ids = this._idsNoProcInst.Select(p => p.ToString()).ToArray();
            // Function permission filters the ids; when none pass, the permission messages are
            // copied into the result and the operation stops.
            this.PassIds = FuncPermissionAuth(ids);
            if (this.PassIds.Length == 0)
            {
                foreach (var item in GetPermissionAuthResult())
                {
                    result.OperateResult.Add(item);
                }
                return false;
            }
            return true;
        }

        private void FindProcInsts(IOperationResult result)
        {
            if (this.SelectedIDs != null && this.SelectedIDs.Length > 0)
            {
                string formId = View.BillBusinessInfo.GetForm().Id;
                // Ids are compared as strings, so a numeric key and a string key with the same
                // text match.
                var idsWithUnCompletedProc = WorkflowHelper.GetIdsWithUnCompletedProc(View.Context, formId, this.SelectedIDs)
                    .Where(r => r != null).Select(r => r.ToString()).ToList();
                _idsWithProcInst = this.SelectedIDs.Where(r => r != null &&
                    idsWithUnCompletedProc.Contains(r.ToString())).ToList();
                // The complement of the ids with processes; null ids always land here because the
                // previous step excludes them.
                _idsNoProcInst = this.SelectedIDs.Where(p => !_idsWithProcInst.Select(r => Convert.ToString(r)).Contains(Convert.ToString(p))).ToList();
            }
        }

        /// <summary>
        /// Builds one cancel argument per document, each filled by the workflow service with the
        /// processes and tasks that may be withdrawn.
        /// </summary>
        private IOperationResult ShowCancelAssignForm(string[] pkValues)
        {
            IOperationResult operationResult = new OperationResult();
            List<GetCancelAssignsArgs> args = new List<GetCancelAssignsArgs>();
            //数据校验[允许撤销的流程或任务不能为空]
            for (int i = 0; i < pkValues.Length; i++)
            {
                var pkValue = pkValues[i];
                GetCancelAssignsArgs arg = new GetCancelAssignsArgs();
                arg.GetByBill(this.View.BillBusinessInfo.GetForm().Id, pkValue);
                //获取允许撤销的流程、任务
                WorkflowHelper.GetCancelAssigns(this.View.Context, arg);
                args.Add(arg);
                //单据校验
                string message = arg.Message;
                // Nothing to withdraw, so the document gets a failure strip with the service
                // message or a default text.
                if (arg.ProcInstCanCancelAssigns.Count == 0)
                {
                    if (string.IsNullOrWhiteSpace(message))
                        message = Resource.ResManager.LoadKDString("未找到允许撤销的流程或者已办任务！", "002012030003322", SubSystemType.BD);
                    operationResult.OperateResult.Add(new OperateResult()
                    {
                        Message = message,
                        PKValue = pkValue,
                        SuccessStatus = false,
                        MessageType = MessageType.Strip
                    });
                    // A failure on a single selected document returns at once; in a batch, failures are
                    // collected and the form still opens when at least one document can be
                    // withdrawn.
                    if (pkValues.Length == 1)
                        return operationResult;
                }
            }

            // Example: 3 documents with 3 failures return only the failures, without opening the
            // form.
            if (operationResult.OperateResult.Count() == args.Count())
            {
                return operationResult;
            }
            DynamicFormShowParameter param = new DynamicFormShowParameter();
            param.FormId = "WF_CancelAssign";
            param.ParentPageId = this.View.PageId;
            string docStatusFieldKey = this.View.BillBusinessInfo.GetForm().DocumentStatusFieldKey;
            // The child form receives the bill's document status field key.
            param.CustomParams.Add("WorkflowDocumentStatusKey", docStatusFieldKey);
            var statusConvertItem = this.FormOperation.Parmeter as StatusConvertItem;
            //是否有提交条件
            if (statusConvertItem != null)
            {
                bool hasStatusCondition = !string.IsNullOrWhiteSpace(statusConvertItem.ConvertStatusKey);
                if (hasStatusCondition)
                {
                    // Passed on only when the operation's status item names a target status.
                    param.CustomParams.Add("WorkflowSubmitStatusKey", statusConvertItem.ConvertStatusKey);
                }
            }
            // The operation name is passed on only when it differs from CancelAssign, ignoring
            // case.
            if (!"CancelAssign".EqualsIgnoreCase(this.FormOperation.Operation))
            {
                param.CustomParams.Add("WorkflowCancelOperation", this.FormOperation.Operation);
            }
            // The child form reads its arguments from this session key, so it must be set before
            // ShowForm.
            this.View.Session["ProcInstWaitCancels"] = args;
            this.View.ShowForm(param, res =>
            {
                // No return data means the form closed without a result, so nothing is refreshed.
                if (res.ReturnData == null) return;
                if (this.ListView != null && !ParameterUtils.GetForbidOpRefleshData(this.ListView))
                {
                    // The list refreshes unless refreshing is forbidden for it; otherwise a bill
                    // view switches to edit status with an updated title.
                    this.AddCurOperationId();
                    this.ListView.Refresh();
                }
                else if (this.BillView != null)
                {
                    this.BillView.OpenParameter.Status = OperationStatus.EDIT;
                    this.SetFormTitle();
                    this.BillView.Refresh();
                }
            });
            return null;
        }
        protected void SetFormTitle()
        {
            // The new title merges the layout caption with the localized edit word in the user's
            // locale, passing " - " as the separator for the second merge.
            LocaleValue oriTitle = BillView.LayoutInfo.GetFormAppearance().Caption;
            LocaleValue newTitle = new LocaleValue();
            LocaleValue editTitle = new LocaleValue(ResManager.LoadKDString("修改", "002012030033109", SubSystemType.BD), this.View.Context.UserLocale.LCID);

            newTitle.Merger(oriTitle, "", true);
            newTitle.Merger(editTitle, " - ", true);
            this.View.SetFormTitle(newTitle);
        }
    }
}
