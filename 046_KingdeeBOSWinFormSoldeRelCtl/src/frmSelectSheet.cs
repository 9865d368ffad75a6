/*
 * Dialog that lists the sheets of a ReportCtl workbook and makes the chosen one the active sheet.
 * The constructor takes the workbook, and InitializeComponent finds the buttons and the list by
 * their keys. OnLoad fills the list by name. Both OK and a double-click look up the selected name
 * in the workbook's Sheets.
 */
using Kingdee.BOS.WinForm.GARTEDOR20Lib;
using System;
using System.Windows.Forms;
using Kingdee.BOS.WinForm.Ctrl;
using Kingdee.BOS.WinForm.GARTEDORCommon.ShowMsg;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.WinForm.SoldeRelCtl
{
	public class frmSelectSheet : KDDynamicForm
	{
		private KDWorkButton btnOK;
		private KDWorkButton btnCancel;
		private KDListView lstSheets;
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
		public frmSelectSheet(ReportCtl mCtrl) : base("GARTEDOR_frmSelectSheet")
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
			this.lstSheets = base.GetControl<KDListView>("FListSheets");
			this.lstSheets.DoubleClick += new EventHandler(this.lstSheets_DoubleClick);
		}
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			this.InitListSheet();
		}
		private void lstSheets_DoubleClick(object sender, EventArgs e)
		{
			this.btnOK_Click(sender, e);
		}
		private void btnOK_Click(object sender, EventArgs e)
		{
			if (this.lstSheets.SelectedItem == null)
			{
				return;
			}
			string text = this.lstSheets.SelectedItem.ToString();
			// OK closes without setting DialogResult, while Cancel sets it to Cancel.
			this.currWorkBook.ActiveSheet = this.currWorkBook.Sheets[text];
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
				string name = this.currWorkBook.Sheets[i].Name;
				// A sheet named LastEmptySheet, in any letter case, is left out of the list.
				if (!StringUtils.EqualsIgnoreCase(name, "LastEmptySheet"))
				{
					this.lstSheets.Items.Add(name);
				}
			}
		}
	}
}
