/*
 * Lets the user change the row height of the active sheet through a modal dynamic form.
 * SetRowHeight reads the active cell's current height and opens the form with it, and the private
 * handler applies what the form returns. The context and report control given to the constructor
 * are the only state, and both steps use them.
 */
using Kingdee.BOS.Client.Core;
using Kingdee.BOS.WinForm;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.SetCellForm
{
    public class GARTEDORSetRowHeight
    {
        #region Properties
        private Context context;

        private ReportCtl currWorkBook;

        #endregion

        #region Construct
        /// <summary>
        /// Initializes a new instance of the <see cref="GARTEDORSetRowHeight"/> class.
        /// </summary>
        /// <param name="ctx">The CTX.</param>
        /// <param name="rptCtl">The RPT CTL.</param>
        public GARTEDORSetRowHeight(Context ctx, ReportCtl rptCtl)
        {
            context = ctx;
            currWorkBook = rptCtl;
        }

        #endregion
        

        #region public Method

        public void SetRowHeight()
        {
            // The current height is passed to the form so that it opens showing the existing
            // value.
            float rowHeight = currWorkBook.ActiveSheet.ActiveCell.RowHeight;
            XPFClientAppProxy clientProxy = new XPFClientAppProxy(context);
            clientProxy.ShowClientDynamicForm("GARTEDOR_frmSetRowHeight", new DialogReturnHandler(DialogReturnHandler), rowHeight, ShowFormType.Modal, "");
        }

        #endregion

        #region Private Method
        /// <summary>
        /// 动态挂入窗口的事件处理.
        /// </summary>
        /// <param name="dialogReturnArgs">The returned args.</param>
        private void DialogReturnHandler(KDDialogReturnArgs dialogReturnArgs)
        {
            // A cancelled dialog or a null return value leaves the sheet unchanged.
            if (dialogReturnArgs.DialogResult == KDMessageBoxResult.OK && dialogReturnArgs.ReturnValue != null)
            {
                float newSize = 0;
                // The returned value is parsed from its string form. Text that cannot be parsed,
                // or having no selection, skips the update.
                if (float.TryParse(dialogReturnArgs.ReturnValue.ToString(), out newSize) && currWorkBook.Selection != null)
                {
                    // The parsed float is truncated to an int, so 18.7 becomes 18.
                    currWorkBook.ActiveSheet.SetRowHeight((int)newSize);
                }
            }
        }
        #endregion
    }
}
