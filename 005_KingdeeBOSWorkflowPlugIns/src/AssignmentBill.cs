/*
 * Bill plug-in that reads the AssignId open parameter into a field when the form initializes.
 * After data binding, it removes workflow approval-link placeholders from the FContent text and
 * writes the result back, so the displayed content carries no approval links.
 */
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using System;

namespace Kingdee.BOS.Workflow.PlugIns
{
    public class AssignmentBill : AbstractBillPlugIn
    {
        private string _assignId = null;
        /// <summary>
        /// 单据界面预置参数
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            this.AfterOpenBill(e);
        }
        /// <summary>
        /// 打开之后
        /// </summary>
        /// <param name="e"></param>
        private void AfterOpenBill(InitializeEventArgs e)
        {
            _assignId = Convert.ToString(e.Paramter.GetCustomParameter("AssignId"));
        }

        /// <summary>
        /// 内容：审批链接脱敏
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // A null field value becomes an empty string, so the Replace calls below never run on
            // null.
            string content = (Model.GetValue("FContent") ?? "").ToString();
            content = content.Replace("{WF.ApprovalUrl}", "");
            // The regex removes each numbered variant of the placeholder; for example, "see
            // {WF.MulLangApprovalUrl(3)} now" becomes "see  now".
            content = System.Text.RegularExpressions.Regex.Replace(content, "{WF.MulLangApprovalUrl\\(\\d+\\)}", "");
            Model.SetValue("FContent", content);

        }
    }
}
