/*
 * Opens the list print page settings form as a floating window for list and system report views,
 * passing the id of the form being printed as "TargetFormID". Other view types do nothing.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 批量打印页面设置
    /// </summary>
    public class ListPrintPageSettings : AbstractDynamicFormOperation
    {
        protected override IOperationResult ExecuteOperation()
        {
            IOperationResult ret = null;
            var requestData = new JSONObject();
            if ((this.View is IListView) || (this.View is ISysReportView))
            {
                // Prefers the bill business info's form id and falls back to the view's own
                // BusinessInfo only when the bill info is null.
                string targetFormId = (this.View.BillBusinessInfo == null) ? this.View.BusinessInfo.GetForm().Id : this.View.BillBusinessInfo.GetForm().Id;
                DynamicFormShowParameter param = new DynamicFormShowParameter();
                param.FormId = "BOS_LISTPRINTPAGESETTINGS";
                param.OpenStyle.ShowType = ShowType.Floating;
                param.OpenStyle.OpenType = OpenType.DefaultOpen;
                param.CustomParams.Add("TargetFormID", targetFormId);//自定义参数：目标表单标识
                this.View.ShowForm(param);
            }
            // Null is returned whether or not a form was opened.
            return ret;
        }

        public override IFormOperation GetNewInstance()
        {
            return new ListPrintPageSettings();
        }
    }
}
