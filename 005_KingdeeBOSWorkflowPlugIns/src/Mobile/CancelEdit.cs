/*
 * Lets a mobile user cancel a workflow item with a comment. OnInitialize copies the AssignId,
 * InstId, ListFormId and BillName open parameters into fields, and each stays an empty string if
 * it was not passed. The bill name is shown once the data is created. The FAPPROVAL button then
 * calls the mobile workflow service: it aborts the whole process when an instance id is present
 * and otherwise cancels the assignment. A Result of 1 closes the view; any other Result shows the
 * service's Message.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Util;
using System;
using System.ComponentModel;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    [Description("工作流撤销界面插件")]
    public class CancelEdit : AbstractMobilePlugin
    {
        private string _assignId = "";
        private string _instId = "";
        private string _listFormId = "";
        private string _billName = "";
        public override void OnInitialize(InitializeEventArgs e)
        {
            if (e.Paramter.GetCustomParameter("AssignId") != null)
            {
                _assignId = e.Paramter.GetCustomParameter("AssignId").ToString();
            }
            if (e.Paramter.GetCustomParameter("InstId") != null)
            {
                _instId = e.Paramter.GetCustomParameter("InstId").ToString();
            }
            if (e.Paramter.GetCustomParameter("ListFormId") != null)
            {
                _listFormId = e.Paramter.GetCustomParameter("ListFormId").ToString();
            }
            if (e.Paramter.GetCustomParameter("BillName") != null)
            {
                _billName = e.Paramter.GetCustomParameter("BillName").ToString();
            }
        }
        public override void AfterCreateNewData(System.EventArgs e)
        {
            this.Model.SetValue("FBillName", _billName);
        }
        public override void AfterButtonClick(AfterButtonClickEventArgs e)
        {
            if (StringUtils.EqualsIgnoreCase(e.Key, "FAPPROVAL"))
            {
                DoAppproval();
            }

        }

        private void DoAppproval()
        {
            var disposition = "";
            // The comment is optional; an empty FComment is sent as an empty disposition.
            if (this.Model.GetValue("FComment") != null)
            {
                disposition = this.Model.GetValue("FComment").ToString();
            }
            // An instance id takes precedence, so with both ids set only the process is aborted.
            // With neither set, the click does nothing.
            if (!string.IsNullOrWhiteSpace(_instId))
            {
                DoAbortProcess(disposition);
                return;
            }
            if (!string.IsNullOrWhiteSpace(_assignId))
            {
                DoCancelAssign(disposition);
            }
        }

        private void GoToList()
        {
            // Opens the mobile list form named by the ListFormId parameter.
            var lfParameter = new MobileListShowParameter();

            lfParameter.FormId = _listFormId;

            this.View.ShowForm(lfParameter);
        }

        private void DoCancelAssign(string disposition)
        {
            var wfService = new MobileWFProvider(Context);
            var resultObj = wfService.CancelAssign(_assignId, disposition);
            // The service reports success as Result 1; any other value, including 0, is treated as
            // failure.
            if (Convert.ToInt32(resultObj["Result"]) == 1)
            {
               
                this.View.Close();
            }
            else
            {
                // On failure the view stays open, so the user can edit the comment and try again.
                var msg = resultObj["Message"].ToString();
                this.View.ShowErrMessage(msg);
            }
        }

        private void DoAbortProcess(string disposition)
        {
            var wfService = new MobileWFProvider(Context);
            var resultObj = wfService.AbortProcess(_instId, disposition);
            if (Convert.ToInt32(resultObj["Result"]) == 1)
            {
              
                this.View.Close();
            }
            else
            {
                var msg = resultObj["Message"].ToString();
                this.View.ShowErrMessage(msg);
            }
        }

    }
}
