/*
 * Resizes the workbook's active sheet. OnLoad shows the sheet's current row and column counts. OK
 * parses both; only when both are positive does it pass them to PerformSheetResizeUndoAction,
 * reset the row header column width and close. Otherwise it shows a message and stays open. Cancel
 * closes with DialogResult.Cancel.
 */
using System;
using System.Windows.Forms;
using Kingdee.BOS.WinForm.GARTEDORCommon.ShowMsg;

namespace Kingdee.BOS.WinForm.SoldeRelCtl
{
    public class frmReSizeSheet : Kingdee.BOS.WinForm.Ctrl.KDDynamicForm
    {
        private Kingdee.BOS.WinForm.Ctrl.KDWorkButton btnOK;
        private Kingdee.BOS.WinForm.Ctrl.KDWorkButton btnCancel;
        private Kingdee.BOS.WinForm.Ctrl.KDFloatTextField txtRowCount;
        private Kingdee.BOS.WinForm.Ctrl.KDFloatTextField txtColumnCount;
        private ReportCtl currWorkBook;

        public ReportCtl CurrWorkBook
	    {
		    get { return currWorkBook;}
		    set { currWorkBook = value;}
	    }
        //构造函数
        public frmReSizeSheet(ReportCtl mCtrl):base("GARTEDOR_frmReSizeSheet")
        {
            currWorkBook = mCtrl;
        }


        protected override void InitializeComponent()
        {
            base.InitializeComponent();
            this.txtRowCount = (Kingdee.BOS.WinForm.Ctrl.KDFloatTextField)this.GetControl<Ctrl.KDItemContainer>("FRowCount").Control;
            this.txtColumnCount = (Kingdee.BOS.WinForm.Ctrl.KDFloatTextField)this.GetControl<Ctrl.KDItemContainer>("FColumnCount").Control;
            this.btnOK = this.GetControl<Ctrl.KDWorkButton>("FBtnOK");
            this.btnOK.Click += new EventHandler(btnOK_Click);
            this.btnCancel = this.GetControl<Ctrl.KDWorkButton>("FBtnCancel");
            this.btnCancel.Click += new EventHandler(btnCancel_Click);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // ActiveSheet is read at show time, so the workbook must be set and have an active
            // sheet before the dialog opens.
            this.txtRowCount.Text = this.currWorkBook.ActiveSheet.RowCount.ToString();
            this.txtColumnCount.Text = this.currWorkBook.ActiveSheet.ColumnCount.ToString();
        }

        #region 事件定义
        private void btnOK_Click(object sender, EventArgs e)
        {
            int rowCount = 0;
            // TryParse leaves 0 for text such as "" or "12.5", so that input falls into the
            // message branch just like "0" or "-3".
            int.TryParse(this.txtRowCount.Text, out rowCount);
            int colCount = 0;
            int.TryParse(this.txtColumnCount.Text, out colCount);
            // Both counts must be positive; for example, 100 rows with 0 columns is rejected.
            if (rowCount > 0 && colCount > 0)
            {
                currWorkBook.PerformSheetResizeUndoAction(rowCount, colCount);
                this.currWorkBook.ActiveSheet.ResetRowHeaderColWidth();
                this.Close();
            }
            else
                ShowMsgHelper.ShowMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("请输入有效的行数和列数！", "002417030020563", Kingdee.BOS.Resource.SubSystemType.BOS));
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        #endregion 事件定义
    }
}
