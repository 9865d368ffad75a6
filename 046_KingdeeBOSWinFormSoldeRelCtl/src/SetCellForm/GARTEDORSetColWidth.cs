using Kingdee.BOS.Client.Core;
using Kingdee.BOS.WinForm;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.SetCellForm
{
    /// <summary>
    /// 设置列宽
    /// </summary>
    public class GARTEDORSetColWidth
    {
        #region Properties
		private Context context;

        private ReportCtl currWorkBook;

		#endregion

        #region Construct
        /// <summary>
        /// Initializes a new instance of the <see cref="GARTEDORSetColWidth"/> class.
        /// </summary>
        /// <param name="ctx">The CTX.</param>
        /// <param name="rptCtl">The RPT CTL.</param>
		public GARTEDORSetColWidth(Context ctx, ReportCtl rptCtl)
		{
			context = ctx;
			currWorkBook = rptCtl;
		}

        #endregion
       

        #region public Method
		/// <summary>
		/// 设置列宽
		/// </summary>
		public void SetColWidth()
		{
            // The current width is passed as the dialog's initial value; the result arrives
            // asynchronously in DialogReturnHandler.
            float colWidth = currWorkBook.ActiveSheet.ActiveCell.ColumnWidth;
			XPFClientAppProxy clientProxy = new XPFClientAppProxy(context);
			clientProxy.ShowClientDynamicForm("GARTEDOR_frmSetColWidth", new DialogReturnHandler(DialogReturnHandler), colWidth, ShowFormType.Modal, "");
		}
		#endregion
        #region Private Method
		/// <summary>
		/// 动态挂入窗口的事件处理.
		/// </summary>
		/// <param name="dialogReturnArgs">The returned args.</param>
		private void DialogReturnHandler(KDDialogReturnArgs dialogReturnArgs)
		{
			// Cancel, a null result or text that does not parse as a float leaves the width
			// unchanged; nothing is set when there is no selection.
			if (dialogReturnArgs.DialogResult == KDMessageBoxResult.OK && dialogReturnArgs.ReturnValue != null)
			{
				float newSize = 0;
				if (float.TryParse(dialogReturnArgs.ReturnValue.ToString(), out newSize) && currWorkBook.Selection != null)
				{
					// The cast truncates toward zero, so 12.9 becomes 12.
					currWorkBook.ActiveSheet.SetColumnWidth((int)newSize);
				}
			}
		}
        #endregion
    }
}
