/*
 * Opens a new data template entry form when run from a bill view. On any other view it does
 * nothing, and it returns null in both cases.
 */
using Kingdee.BOS.BusinessEntity.BusinessFlow;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.Operation;

namespace Kingdee.BOS.Business.Bill.Operation.DataTemplate
{
    /// <summary>
    /// 保存到数据模板
    /// </summary>
    public class SaveToDataTemplate : AbstractDynamicFormOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new SaveToDataTemplate();
        }

        protected override IOperationResult ExecuteOperation()
        {
            if (View is IBillView)
            {
                BillShowParameter param = new BillShowParameter();
                param.FormId = "BOS_BillDataTemplate";
                // Add mode makes the form create a new template instead of editing an existing
                // one.
                param.Status = OperationStatus.ADDNEW;
                this.View.ShowForm(param);
            }
            return null;
        }
    }
}
