/*
 * Opens the WF_MessageSendBill form as a child of the current page so the user can send a message.
 * It always returns a null result, and the JSONObject it builds is never used.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class SendMessage : AbstractDynamicFormOperation
    {
        protected override IOperationResult ExecuteOperation()
        {
            IOperationResult result = null;
            JSONObject paras = new JSONObject();
            DynamicFormShowParameter para = new DynamicFormShowParameter();
            para.ParentPageId = View.PageId;
            para.FormId = "WF_MessageSendBill";
            this.View.ShowForm(para);
            return result;
        }

        public override IFormOperation GetNewInstance()
        {
            return new SendMessage();
        }
    }
}
