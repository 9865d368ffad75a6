/*
 * Dialog that deletes or inserts cells around the current selection of a ReportCtl workbook,
 * either by shifting neighbouring cells or by acting on whole rows or whole columns. The
 * constructor stores the workbook and the operation name. OnLoad turns that name into captions and
 * preselects the vertical option. The OK handler reads the active cell and selection, works out
 * the source position and calls the matching undo-aware action on the workbook. It tells delete
 * from insert by comparing the form's Text with the captions OnLoad set.
 */
using System;
using System.Windows.Forms;
using Kingdee.BOS.SyveDor.BusinessClass;
using Kingdee.BOS.Resource;
using Kingdee.BOS.WinForm.Ctrl;
using Kingdee.BOS.WinForm.GARTEDOR20Lib;

namespace Kingdee.BOS.WinForm.SoldeRelCtl
{
	public class frmMoveCell : KDDynamicForm
	{
		private KDWorkButton btnOK;

		private KDWorkButton btnCancel;

		private KDRadioButton radioBtnMoveLeft;

		private KDRadioButton radioBtnMoveUp;

		private KDRadioButton radioBtnFullRow;

		private KDRadioButton radioBtnFullColumn;

		private KDTitle groupTitle;

		/// <summary>
		/// "Delete" or "Insert" picks the captions in OnLoad; any other value leaves the default
		/// title, and OK then calls no workbook action.
		/// </summary>
		private string operationName;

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

		/// <summary>
		/// The workbook passed here is dereferenced by the OK handler, so it has to be set before
		/// that button is clicked.
		/// </summary>
		public frmMoveCell(ReportCtl mCtrl, string operName) : base("GARTEDOR_frmMoveCell")
		{
			this.currWorkBook = mCtrl;
			this.operationName = operName;
		}

		/// <summary>
		/// Each radio button sits inside an item container, so its inner Control is fetched and
		/// cast to KDRadioButton.
		/// </summary>
		protected override void InitializeComponent()
		{
			base.InitializeComponent();
			base.FormBorderStyle = FormBorderStyle.FixedDialog;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			this.groupTitle = base.GetControl<KDTitle>("FGropTitle");
			this.btnOK = base.GetControl<KDWorkButton>("FBtnOK");
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			this.btnCancel = base.GetControl<KDWorkButton>("FBtnCancel");
			this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
			this.radioBtnMoveLeft = (KDRadioButton)base.GetControl<KDItemContainer>("FRadioMoveLeft").Control;
			this.radioBtnMoveLeft.CheckedChanged += new EventHandler(this.radioBtnMoveLeft_CheckedChanged);
			this.radioBtnMoveUp = (KDRadioButton)base.GetControl<KDItemContainer>("FRadioMoveUp").Control;
			this.radioBtnMoveUp.CheckedChanged += new EventHandler(this.radioBtnMoveUp_CheckedChanged);
			this.radioBtnFullRow = (KDRadioButton)base.GetControl<KDItemContainer>("FRadioFullRow").Control;
			this.radioBtnFullRow.CheckedChanged += new EventHandler(this.radioBtnFullRow_CheckedChanged);
			this.radioBtnFullColumn = (KDRadioButton)base.GetControl<KDItemContainer>("FRadioFullColumn").Control;
			this.radioBtnFullColumn.CheckedChanged += new EventHandler(this.radioBtnFullColumn_CheckedChanged);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			string operation;
			// Only "Delete" and "Insert" are matched; a null or other name skips to the default
			// selection below.
			if ((operation = this.operationName) != null)
			{
				if (!(operation == "Delete"))
				{
					if (operation == "Insert")
					{
						base.Text = ResManager.LoadKDString("插入", "002417030020532", SubSystemType.WinForm, new object[0]);
						this.groupTitle.Text = ResManager.LoadKDString("插入", "002417030020532", SubSystemType.WinForm, new object[0]);
						this.radioBtnMoveLeft.Text = ResManager.LoadKDString("活动单元格右移", "002417030020533", SubSystemType.WinForm, new object[0]);
						this.radioBtnMoveUp.Text = ResManager.LoadKDString("活动单元格下移", "002417030020534", SubSystemType.WinForm, new object[0]);
					}
				}
				else
				{
					base.Text = ResManager.LoadKDString("删除", "002417030020315", SubSystemType.WinForm, new object[0]);
					this.groupTitle.Text = ResManager.LoadKDString("删除", "002417030020315", SubSystemType.WinForm, new object[0]);
					this.radioBtnMoveLeft.Text = ResManager.LoadKDString("右侧单元格左移", "002417030020530", SubSystemType.WinForm, new object[0]);
					this.radioBtnMoveUp.Text = ResManager.LoadKDString("下方单元格上移", "002417030020531", SubSystemType.WinForm, new object[0]);
				}
			}
			// Makes the vertical shift the default choice; its CheckedChanged handler clears the
			// other three options.
			this.radioBtnMoveUp.Checked = true;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			// The active cell and the selection bounds are read once, before the branch on the
			// chosen option.
			int row = this.currWorkBook.ActiveCell.RowIndex;
			int column = this.currWorkBook.ActiveCell.ColumnIndex;
			int rowIndex = this.currWorkBook.Selection.RowIndex;
			int rowCount = this.currWorkBook.Selection.RowCount;
			int columnIndex = this.currWorkBook.Selection.ColumnIndex;
			int columnCount = this.currWorkBook.Selection.ColumnCount;
			int sourceRow = 0;
			int sourceColumn = 0;
			if (this.radioBtnMoveLeft.Checked)
			{
				sourceRow = rowIndex;
				// The source is the first column right of the selection; for example, columnIndex
				// 2 with columnCount 3 gives sourceColumn 5.
				sourceColumn = columnIndex + columnCount;
				// This compares against the same localized caption OnLoad assigned, so the caption
				// strings here and there must stay identical.
				if (this.Text == ResManager.LoadKDString("删除", "002417030020315", SubSystemType.WinForm, new object[0]))
				{
					this.currWorkBook.PerformCellRangeDeleteUndoAction(row, column, sourceRow, sourceColumn, rowIndex, columnIndex, rowCount, columnCount, GARTEDORUndoAction.CellRangeMoveType.Left, false);
				}
				else if (this.Text == ResManager.LoadKDString("插入", "002417030020532", SubSystemType.WinForm, new object[0]))
				{
					// Insert takes the selection origin before the source position, while delete
					// takes the source position first.
					this.currWorkBook.PerformCellRangeInsertUndoAction(row, column, rowIndex, columnIndex, sourceRow, sourceColumn, rowCount, columnCount, GARTEDORUndoAction.CellRangeMoveType.Right);
				}
			}
			else if (this.radioBtnMoveUp.Checked)
			{
				// The source is the first row below the selection; for example, rowIndex 4 with
				// rowCount 2 gives sourceRow 6.
				sourceRow = rowIndex + rowCount;
				sourceColumn = columnIndex;
				if (this.Text == ResManager.LoadKDString("删除", "002417030020315", SubSystemType.WinForm, new object[0]))
				{
					this.currWorkBook.PerformCellRangeDeleteUndoAction(row, column, sourceRow, sourceColumn, rowIndex, columnIndex, rowCount, columnCount, GARTEDORUndoAction.CellRangeMoveType.Up, false);
				}
				else if (this.Text == ResManager.LoadKDString("插入", "002417030020532", SubSystemType.WinForm, new object[0]))
				{
					this.currWorkBook.PerformCellRangeInsertUndoAction(row, column, rowIndex, columnIndex, sourceRow, sourceColumn, rowCount, columnCount, GARTEDORUndoAction.CellRangeMoveType.Down);
				}
			}
			else if (this.radioBtnFullRow.Checked)
			{
				bool hasSampleFillInfo = false;
				object tagValue = null;
				WokingPaperSampleFillInfo wokingPaperSampleFillInfo = null;
				// Sample fill info is read only for sample workbooks whose active sheet tag holds
				// that key.
				if (this.currWorkBook.FIsSample && this.currWorkBook.ActiveSheet.GARTEDORSheetTag.TryGetValue("WokingPaperSampleFillInfo", out tagValue))
				{
					wokingPaperSampleFillInfo = (tagValue as WokingPaperSampleFillInfo);
					hasSampleFillInfo = true;
				}
				if (this.Text == ResManager.LoadKDString("删除", "002417030020315", SubSystemType.WinForm, new object[0]))
				{
					this.currWorkBook.PerformRowsDeleteUndoAction();
					if (hasSampleFillInfo)
					{
						// EndRow moves by one for each row delete carried out through this dialog.
						wokingPaperSampleFillInfo.EndRow--;
					}
				}
				else if (this.Text == ResManager.LoadKDString("插入", "002417030020532", SubSystemType.WinForm, new object[0]))
				{
					this.currWorkBook.PerformRowsInsertUndoAction();
					if (hasSampleFillInfo)
					{
						wokingPaperSampleFillInfo.EndRow++;
					}
				}
			}
			else if (this.radioBtnFullColumn.Checked)
			{
				// Column operations leave the sample fill info unchanged.
				if (this.Text == ResManager.LoadKDString("删除", "002417030020315", SubSystemType.WinForm, new object[0]))
				{
					this.currWorkBook.PerformColumnsDeleteUndoAction();
				}
				else if (this.Text == ResManager.LoadKDString("插入", "002417030020532", SubSystemType.WinForm, new object[0]))
				{
					this.currWorkBook.PerformColumnsInsertUndoAction();
				}
			}
			// The dialog closes here even when no branch performed an action.
			base.Close();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			// Cancel sets DialogResult before closing so the caller can tell that no action was
			// chosen.
			base.DialogResult = DialogResult.Cancel;
			base.Close();
		}

		/// <summary>
		/// When a button becomes checked, its handler clears the other three, so only one option
		/// stays selected. Clearing them fires their handlers, which do nothing because Checked is
		/// then false.
		/// </summary>
		private void radioBtnMoveLeft_CheckedChanged(object sender, EventArgs e)
		{
			if (this.radioBtnMoveLeft.Checked)
			{
				this.radioBtnMoveUp.Checked = false;
				this.radioBtnFullRow.Checked = false;
				this.radioBtnFullColumn.Checked = false;
			}
		}

		private void radioBtnMoveUp_CheckedChanged(object sender, EventArgs e)
		{
			if (this.radioBtnMoveUp.Checked)
			{
				this.radioBtnMoveLeft.Checked = false;
				this.radioBtnFullRow.Checked = false;
				this.radioBtnFullColumn.Checked = false;
			}
		}

		private void radioBtnFullRow_CheckedChanged(object sender, EventArgs e)
		{
			if (this.radioBtnFullRow.Checked)
			{
				this.radioBtnMoveLeft.Checked = false;
				this.radioBtnMoveUp.Checked = false;
				this.radioBtnFullColumn.Checked = false;
			}
		}

		private void radioBtnFullColumn_CheckedChanged(object sender, EventArgs e)
		{
			if (this.radioBtnFullColumn.Checked)
			{
				this.radioBtnMoveLeft.Checked = false;
				this.radioBtnMoveUp.Checked = false;
				this.radioBtnFullRow.Checked = false;
			}
		}
	}
}
