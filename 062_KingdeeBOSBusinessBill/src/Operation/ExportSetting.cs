/*
 * Opens the BOS_ExportSetting form as a non-resizable child of the current page; the operation
 * always returns a null result.
 */
using Kingdee.BOS.Core.DynamicForm;
namespace Kingdee.BOS.Business.Bill.Operation
{
    public class ExportSetting : AbstractDynamicFormOperation
    {
        protected override IOperationResult ExecuteOperation()
        {
            IOperationResult result = null;
            DynamicFormShowParameter para = new DynamicFormShowParameter();
            // The parent page id ties the settings form to the page it was opened from.
            para.ParentPageId = this.View.PageId;
            para.FormId = "BOS_ExportSetting";
            para.Resizable = false;
            this.View.ShowForm(para);
            return result;
        }

        public override IFormOperation GetNewInstance()
        {
            return new ExportSetting();
        }  
    }
}
