/*
 * Moves the focus of the entry grid named by OperationObjectKey one row up. If the focus is at row
 * 0 or below, it shows a notice with the form caption instead: on the bill view when there is one,
 * otherwise on this view. Success is always returned.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class PreviousEntry : AbstractEntryOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new PreviousEntry();
        }

        protected override bool ExecuteOperation()
        {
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
                // For example, focus on row 3 moves to row 2.
                this.View.GetControl<EntryGrid>(OperationObjectKey).SetMovePreviousRowIndex(rowIndex - 1);
            }
            return true;
        }
    }
}
