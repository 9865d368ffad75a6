/*
 * Moves the focus of the entry grid named by OperationObjectKey to its last row, at index row
 * count minus one. If the focus is already there, it shows a notice with the form caption instead:
 * on the bill view when there is one, otherwise on this view. Success is always returned.
 */
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class LastEntry : AbstractEntryOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new LastEntry();
        }

        protected override bool ExecuteOperation()
        {
            int rowIndex = this.View.GetControl<EntryGrid>(OperationObjectKey).GetFocusRowIndex();
            int maxRow = this.View.Model.GetEntryRowCount(OperationObjectKey) - 1;
            // Only an exact match counts as being on the last row. For example, with 4 rows and
            // focus on row 1, maxRow is 3 and the focus moves to row 3.
            if (rowIndex == maxRow)
            {
                string formCaption = ((Kingdee.BOS.Core.Metadata.Appearance)this.View.LayoutInfo.GetFormAppearance()).Caption.ToString();
                string msg = string.Format(ResManager.LoadKDString("当前{0}已经是末条分录！", "002012030003367", SubSystemType.BOS), formCaption);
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
                this.View.GetControl<EntryGrid>(OperationObjectKey).SetMoveNextRowIndex(maxRow);
            }
            return true;
        }
    }
}
