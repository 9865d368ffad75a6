/*
 * Moves the focus of the entry grid named by OperationObjectKey one row down. If the focus is
 * already at or past the last row, it shows a notice with the form caption instead: on the bill
 * view when there is one, otherwise on this view. Success is always returned.
 */
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class NextEntry : AbstractEntryOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new NextEntry();
        }

        protected override bool ExecuteOperation()
        {
            int rowIndex = this.View.GetControl<EntryGrid>(OperationObjectKey).GetFocusRowIndex();
            int maxRow = this.View.Model.GetEntryRowCount(OperationObjectKey) - 1;
            // With an empty grid maxRow is -1, so any focus index of -1 or more shows the notice
            // instead of moving. For example, with 3 rows and focus on row 2, the notice is shown.
            if (rowIndex >= maxRow)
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
                this.View.GetControl<EntryGrid>(OperationObjectKey).SetMoveNextRowIndex(rowIndex + 1);
            }
            return true;
        }
    }
}
