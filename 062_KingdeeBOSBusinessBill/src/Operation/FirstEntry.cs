/*
 * Moves the focus of the entry grid named by OperationObjectKey to its first row. If the focused
 * index is already 0 or lower, it shows a notice containing the form caption instead: on the bill
 * view when there is one, otherwise on this view. It always reports success.
 */
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class FirstEntry : AbstractEntryOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new FirstEntry();
        }

        protected override bool ExecuteOperation()
        {
            int i = 0;
            int rowIndex = this.View.GetControl<EntryGrid>(OperationObjectKey).GetFocusRowIndex();
            if (rowIndex <= 0)
            {
                string formCaption = ((Kingdee.BOS.Core.Metadata.Appearance)this.View.LayoutInfo.GetFormAppearance()).Caption.ToString();
                string msg = string.Format(ResManager.LoadKDString("当前{0}已经是首条分录！", "002012030003364", SubSystemType.BOS), formCaption);
                if (this.BillView != null)
                {
                    this.BillView.ShowMessage(msg, MessageBoxType.Notice);
                }
                else if (this.View != null)
                {
                    this.View.ShowMessage(msg, MessageBoxType.Notice);
                }
            }
            else
            {
                // i is always 0 here, so the focus moves to the first row.
                this.View.GetControl<EntryGrid>(OperationObjectKey).SetMoveFirstRowIndex(i);
            }
            return true;
        }
    }
}
