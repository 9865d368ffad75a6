/*
 * Opens the attachment download form for the bills selected in the current view, passing their
 * primary keys and a download type of 0. When nothing is selected, it shows an advisory message
 * instead.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Resource;
using System.Linq;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class DownloadAttachments : AbstractDynamicFormOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new DownloadAttachments();
        }

        protected override IOperationResult ExecuteOperation()
        {
            // SelectedRows must be non-null and contain at least one row; otherwise no form opens.
            if (SelectedRows != null && SelectedRows.Any())
            {
                var parameter = new DynamicFormShowParameter
                {
                    Context = View.Context,
                    FormId = "BOS_AttachmentDownload"
                };
                parameter.CustomComplexParams.Add("DownloadType", 0);
                parameter.CustomComplexParams.Add("PrimaryKeyValues", SelectedRows.GetPrimaryKeyValues());
                parameter.ParentPageId = View.PageId;
                View.ShowForm(parameter);
            }
            else
            {
                View.ShowMessage(ResManager.LoadKDString("请至少选择一条数据！", "002012030028756", SubSystemType.BD), MessageBoxType.Advise);
            }
            // Runs after either branch, whether a form was opened or a message shown.
            View.SendDynamicFormAction(View);
            return null;
        }
    }
}
