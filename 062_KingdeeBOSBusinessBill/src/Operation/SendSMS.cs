/*
 * Opens the BAS_SendSMS form as a child of the current page with a localized "send SMS" title and
 * returns a null result. The SMS itself is handled by that form.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class SendSMS : Core.DynamicForm.AbstractDynamicFormOperation
    {
        protected override IOperationResult ExecuteOperation()
        {
            IOperationResult operateResult = null;
            JSONObject jsonObject = new JSONObject();
            DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
            showParameter.ParentPageId = this.View.PageId;
            showParameter.FormId = "BAS_SendSMS";
            showParameter.CustomParams.Add("title", ResManager.LoadKDString("发送短信", "002012030036084", SubSystemType.FORM));
            this.View.ShowForm(showParameter);
            return operateResult;
        }


        public override IFormOperation GetNewInstance()
        {
            return new SendSMS();
        }


    }
}
