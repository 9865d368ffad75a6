/*
 * Opens the approval page for the pending workflow assignment of one record. ExecuteOperation
 * sends bill views to ShowBillAssign, and list views with a current row to ShowListAssign. Each
 * helper looks up the assignment id for the record's key through AssignmentServiceHelper and opens
 * an approval form in edit status with that id. Bills get a modal WF_BillAssignApproval page and
 * lists get a floating WF_AssignmentApproval page. Only a list without a current row returns null;
 * every other path returns a new empty result, including a missing assignment or another view
 * type.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models;
using EnumStatus = Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.ServiceHelper;
using System.Collections.Generic;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 审批流操作：指派处理
    /// </summary>
    public class WorkflowAssign : AbstractDynamicFormOperation
    {
        /// <summary>
        /// Approval page opened from a bill view.
        /// </summary>
        private const string BillApprovalFormID = "WF_BillAssignApproval";
        /// <summary>
        /// Approval page opened from a list view.
        /// </summary>
        private const string ApprovalFromID = "WF_AssignmentApproval";

        public override IFormOperation GetNewInstance()
        {
            return new WorkflowAssign();
        }

        protected override IOperationResult ExecuteOperation()
        {
            if (this.View is IBillView)
            {
                this.ShowBillAssign();
            }
            else if (this.View is IListView)
            {
                if (base.ListView.CurrentSelectedRowInfo == null)
                {
                    this.View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BOS));
                    return null;
                }

                this.ShowListAssign();
            }

            // Reached even when a helper stopped on a warning, so the result does not signal
            // whether a page was shown.
            return new OperationResult();
        }

        private void ShowBillAssign()
        {
            // The key is read by the "Id" property name and must be non-blank.
            object keyValue = this.View.Model.DataObject["Id"];
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(keyValue))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("单据内码不能为空！", "002012030003574", SubSystemType.BOS));
                return;
            }

            string formId = this.View.BusinessInfo.GetForm().Id;
            // The returned dictionary is keyed by the string form of the record key, so the
            // lookups below convert the key the same way; no entry means there is no pending task.
            Dictionary<string, string> assignDic = AssignmentServiceHelper.GetApprovalAssignIDByKeyValues(this.View.Context, formId, new object[] { keyValue });
            if (!assignDic.ContainsKey(keyValue.ToString()))
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("该单据没有关联需要处理的待办任务！", "002012030003577", SubSystemType.BOS));
                return;
            }

            string assignID = assignDic[keyValue.ToString()];
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.OpenStyle.ShowType = ShowType.Modal;
            showParameter.FormId = BillApprovalFormID;
            // Both pages receive the same three parameters: edit status, the assignment id and the
            // Create approval-item status.
            showParameter.CustomParams.Add("OperationStatus", OperationStatus.EDIT.ToString());
            showParameter.CustomParams.Add("AssignId", assignID);
            showParameter.CustomParams.Add("Status", EnumStatus.ApprovalItemStatus.Create.ToString());
            this.View.ShowForm(showParameter);
        }

        private void ShowListAssign()
        {
            var listView = this.View as IListView;
            // Only the current row is used, even if more rows are selected.
            string primaryKey = listView.CurrentSelectedRowInfo.PrimaryKeyValue;
            string formId = listView.BillBusinessInfo.GetForm().Id;
            Dictionary<string, string> assignDic = AssignmentServiceHelper.GetApprovalAssignIDByKeyValues(this.View.Context, formId, new object[] { primaryKey });
            if (!assignDic.ContainsKey(primaryKey.ToString()))
            {
                this.View.ShowWarnningMessage(ResManager.LoadKDString("该单据没有关联需要处理的待办任务！", "002012030003577", SubSystemType.BOS));
                return;
            }

            string assignID = assignDic[primaryKey.ToString()];
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            // Floating here, unlike the modal page used for bills.
            showParameter.OpenStyle.ShowType = ShowType.Floating;
            showParameter.FormId = ApprovalFromID;
            showParameter.CustomParams.Add("OperationStatus", OperationStatus.EDIT.ToString());
            showParameter.CustomParams.Add("AssignId", assignID);
            showParameter.CustomParams.Add("Status", EnumStatus.ApprovalItemStatus.Create.ToString());
            ((IDynamicFormView)listView).ShowForm(showParameter);
        }
    }
}
