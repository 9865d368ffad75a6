/*
 * Fixed-size dialog that shows the active cell's column width and, on OK, applies a new
 * whole-number width to the active sheet. The text field is the inner control of the FColWidth
 * container, and OnLoad fills it from the workbook passed to the constructor.
 */
using Kingdee.BOS.WinForm.GARTEDORCommon.ShowMsg;
using System;
using System.Windows.Forms;
using Kingdee.BOS.WinForm.Ctrl;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.WinForm.SoldeRelCtl
{
	public class frmSetColWidth : KDDynamicForm
	{
		private KDWorkButton btnOK;
		private KDWorkButton btnCancel;
		private KDFloatTextField txtColWidth;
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
		public frmSetColWidth(ReportCtl mCtrl) : base("GARTEDOR_frmSetColWidth")
		{
			this.currWorkBook = mCtrl;
		}
		protected override void InitializeComponent()
		{
			base.InitializeComponent();
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			this.txtColWidth = (KDFloatTextField)base.GetControl<KDItemContainer>("FColWidth").Control;
			this.btnOK = base.GetControl<KDWorkButton>("FBtnOK");
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			this.btnCancel = base.GetControl<KDWorkButton>("FBtnCancel");
			this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
		}
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			this.txtColWidth.Text = this.currWorkBook.ActiveSheet.ActiveCell.ColumnWidth.ToString();
		}
		private void btnOK_Click(object sender, EventArgs e)
		{
			int num = 0;
			// Text that does not parse as an int, such as empty text or 12.5, leaves num at 0 and
			// leads to the error message. Text such as 40 goes on.
			int.TryParse(this.txtColWidth.Text, out num);
			if (num > 0)
			{
				// A valid width is applied only when the workbook has a selection. Without one,
				// the dialog stays open and shows a prompt.
				if (this.currWorkBook.Selection != null)
				{
					this.currWorkBook.ActiveSheet.SetColumnWidth(num);
					base.Close();
					return;
				}
				ShowMsgHelper.ShowMessage(ResManager.LoadKDString("请选择要设置列宽的范围！", "002417030020535", SubSystemType.GARTEDOR, new object[0]));
				return;
			}
			else
			{
				ShowMsgHelper.ShowMessage(ResManager.LoadKDString("列宽必须为整数且大于0，请重新输入！", "002417030020536", SubSystemType.GARTEDOR, new object[0]));
				return;
			}
		}
		private void btnCancel_Click(object sender, EventArgs e)
		{
			base.DialogResult = DialogResult.Cancel;
			base.Close();
		}
	}
}
