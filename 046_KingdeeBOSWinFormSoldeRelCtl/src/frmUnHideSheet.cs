/*
 * Dialog that lists the workbook's hidden sheets and makes the chosen one visible again. OnLoad
 * fills the list from the workbook passed to the constructor. OK looks up the selected name in
 * Sheets and passes that sheet with true to PerformSheetVisibleUndoAction.
 */
using Kingdee.BOS.WinForm.GARTEDOR20Lib;
using System;
using System.Windows.Forms;
using Kingdee.BOS.WinForm.Ctrl;

namespace Kingdee.BOS.WinForm.SoldeRelCtl
{
	internal class frmUnHideSheet : KDDynamicForm
	{
		private KDWorkButton btnOK;
		private KDWorkButton btnCancel;
		private KDListView lstHideSheets;
		private ReportCtl currWorkBook;
		public ReportCtl CurrWorkBook
		{
			get
			{
				return this.currWorkBook;
			}
			set
			{
				this.currWorkBook = value;
			}
		}
		public frmUnHideSheet(ReportCtl mCtrl) : base("GARTEDOR_frmUnHideSheet")
		{
			this.currWorkBook = mCtrl;
		}
		protected override void InitializeComponent()
		{
			base.InitializeComponent();
			this.btnOK = base.GetControl<KDWorkButton>("FBtnOK");
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			this.btnCancel = base.GetControl<KDWorkButton>("FBtnCancel");
			this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
			this.lstHideSheets = base.GetControl<KDListView>("FListHideSheets");
		}
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			this.InitListSheet();
		}
		private void btnOK_Click(object sender, EventArgs e)
		{
			// If nothing is selected, OK does nothing and the dialog stays open.
			if (this.lstHideSheets.SelectedItem == null)
			{
				return;
			}
			string name = this.lstHideSheets.SelectedItem.ToString();
			GARTEDORWorkSheet worksheet = this.currWorkBook.Sheets[name];
			this.currWorkBook.PerformSheetVisibleUndoAction(worksheet, true);
			base.Close();
		}
		private void btnCancel_Click(object sender, EventArgs e)
		{
			base.DialogResult = DialogResult.Cancel;
			base.Close();
		}
		private void InitListSheet()
		{
			for (int i = 0; i != this.currWorkBook.Sheets.Count; i++)
			{
				// Only sheets whose Visible is false are listed. LastEmptySheet is left out by an
				// exact, case-sensitive compare, unlike the case-insensitive check in
				// frmSelectSheet.
				if (!this.currWorkBook.Sheets[i].Visible && this.currWorkBook.Sheets[i].Name != "LastEmptySheet")
				{
					this.lstHideSheets.Items.Add(this.currWorkBook.Sheets[i].Name);
				}
			}
		}
	}
}
