/*
 * Sets the form to view status on initialization, reads the "Status" custom parameter as an
 * approval item status and opens a list form inside this form's "FFrameList" container. Approved
 * items open the history assignment list, and any other status opens the current assignment list.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using System;

namespace Kingdee.BOS.Workflow.PlugIns
{
    /// <summary>
    /// 干扰人管理
    /// </summary>
    public class AssignmentManager : AbstractDynamicFormPlugIn
    {
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            e.Paramter.Status = OperationStatus.VIEW;
            var status = e.Paramter.GetCustomParameter("Status").ToString();
            // Enum.Parse throws ArgumentException when the text matches no ApprovalItemStatus name
            // or value.
            ShowAssignmentView((ApprovalItemStatus)Enum.Parse(typeof(ApprovalItemStatus), status));
        }

        /// <summary>
        /// 显示干扰人管理界面
        /// </summary>
        private void ShowAssignmentView(ApprovalItemStatus status)
        {
            ListShowParameter listShow = new ListShowParameter();
            listShow.FormId = WFBillConst.AssignmentBill;
            if(status== ApprovalItemStatus.APPROVED)
            {
                listShow.FormId = WFBillConst.AssignmentHisBill;
            }
            // The status is passed on, so the opened list receives it as its own "Status"
            // parameter.
            listShow.CustomParams.Add("Status", status.ToString());
            listShow.OpenStyle.TagetKey = "FFrameList";
            listShow.OpenStyle.ShowType = ShowType.InContainer;
            View.ShowForm(listShow);
        }
    }
}
