/*
 * Subscribes the current user to the workflow stream of the bill open in the view, through the
 * Weibo service utility. The form id and the bill's Id locate the workflow process instance.
 * Without one, a notice is shown and nothing is sent. Both paths return the same empty
 * OperationResult, so the outcome reaches the user only as a message.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 关注线程流
    /// </summary>
    public class Attention: AbstractDynamicFormOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new Attention();
        }

        protected override IOperationResult ExecuteOperation()
        {
            IOperationResult result = new OperationResult();
            Core.Weibo.KDWeiboServiceUtils kdWeibo = new Core.Weibo.KDWeiboServiceUtils();
            KDOAuthInfo kdInfo = this.View.Context.WeiboAuthInfo;
            string formId = this.View.BusinessInfo.GetForm().Id;
            string primaryKeyValue = this.View.Model.DataObject["Id"].ToString();
            string procInstId = WorkflowChartServiceHelper.GetProcInstIdByBillInst(this.View.Context, formId, primaryKeyValue);
            if (string.IsNullOrEmpty(procInstId))
            {
                this.View.ShowMessage(ResManager.LoadKDString("单据未启动工作流，无法关注", "002012030003229", SubSystemType.BOS),
                    MessageBoxType.Notice);
                return result;
            }
            // Accounts that already contain '@' are used as they are; otherwise the network id is
            // appended, so account a on network n becomes a@n.
            string userKey = kdInfo.Account.IndexOf("@") > -1 ? kdInfo.Account : (kdInfo.Account + "@" + kdInfo.NetWorkID);
            string opResult = kdWeibo.SubscribeStreamFeed(kdInfo, procInstId, userKey);
            // Failure is detected only by an "error:" marker anywhere in the returned text, and
            // that whole text is appended to the failure message.
            if (opResult.IndexOf("error:") > -1)
            {
                // 关注失败：
                this.View.ShowMessage(ResManager.LoadKDString("关注失败：", "002012030003232", SubSystemType.BOS) + opResult,
                   MessageBoxType.Notice);
            }
            else
            {
                // 关注成功
                this.View.ShowMessage(ResManager.LoadKDString("关注成功", "002012030003235", SubSystemType.BOS),
                   MessageBoxType.Notice);
            }
            return result;
        }
    }
}
