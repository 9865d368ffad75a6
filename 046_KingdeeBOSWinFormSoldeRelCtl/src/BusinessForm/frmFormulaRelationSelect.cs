/*
 * Shows a modal, numbered list of formula expressions and returns the one the user picks.
 * SelectionFormula stores the caller's list and calls ShowDialog, which runs OnLoad to turn each
 * expression into a grid row. The OK button and a double-click both close with OK; Cancel closes
 * with Cancel. After OK, the chosen row's FSeq number is turned back into an index into the same
 * list, so the caller gets one of its own objects, or null.
 */
using Kingdee.BOS.MeldaRo;
using Kingdee.BOS.SyveDor;
using Kingdee.BOS.SyveDor.Expressions;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using Kingdee.BOS.WinForm.Ctrl;
using Kingdee.BOS.WinForm.GARTEDORCommon;
using Kingdee.BOS.WinForm.GARTEDORCommon.Helper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.BusinessForm
{
    public class frmFormulaRelationSelect : KDDynamicForm
    {

        #region 控件

        private KDWorkButton btnOK;
        private KDWorkButton btnCancel;
        private DataTable dtFormulaEntry;

        private DevExpress.XtraGrid.GridControl gridSheet;
        private DevExpress.XtraGrid.Views.Grid.GridView gridSheetView;
        private DevExpress.XtraGrid.Columns.GridColumn colSheetSeq;
        private DevExpress.XtraGrid.Columns.GridColumn colSheetName;
        /// <summary>
        /// Set by SelectionFormula before ShowDialog and read by OnLoad, so it must be assigned
        /// before the form loads; when null the grid stays empty.
        /// </summary>
        private List<FunctionExpression> express = null;
        #endregion
        private ReportCtl currWorkBook;

        public ReportCtl CurrWorkBook
        {
            get { return currWorkBook; }
            set { currWorkBook = value; }
        }

        public frmFormulaRelationSelect(ReportCtl mCtrl)
            : base("GARTEDOR_FORMULALIST")
        {
            this.currWorkBook = mCtrl;
        }
        #region InitUI

        protected override void InitializeComponent()
        {
            base.InitializeComponent();
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            btnOK = this.GetControl<KDWorkButton>("FBtnOK");
            btnCancel = this.GetControl<KDWorkButton>("FBtnCancel");
            gridSheet = this.GetControl<DevExpress.XtraGrid.GridControl>("FFormulaEntity");
            this.gridSheetView = (DevExpress.XtraGrid.Views.Grid.GridView)this.gridSheet.MainView;
            this.gridSheetView.OptionsView.NewItemRowPosition = DevExpress.XtraGrid.Views.Grid.NewItemRowPosition.None;
            this.gridSheetView.OptionsSelection.MultiSelect = false;
            this.gridSheetView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridSheetView.OptionsSelection.MultiSelectMode = DevExpress.XtraGrid.Views.Grid.GridMultiSelectMode.RowSelect;
            this.gridSheetView.Columns.Clear();
            this.colSheetSeq = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colSheetSeq.Name = "FSeq";
            this.colSheetSeq.Caption = ResManager.LoadKDString("序号", "002417030020200", SubSystemType.GARTEDOR);
            this.colSheetSeq.FieldName = "FSeq";
            this.colSheetSeq.OptionsColumn.AllowEdit = false;
            this.colSheetSeq.OptionsColumn.ReadOnly = true;
            this.colSheetSeq.VisibleIndex = 0;
            this.colSheetSeq.Width = 50;
            this.gridSheetView.Columns.Add(colSheetSeq);
            this.colSheetName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colSheetName.Name = "FFormulaText";
            this.colSheetName.Caption = ResManager.LoadKDString("公式", "002417030020303", SubSystemType.GARTEDOR);
            this.colSheetName.Visible = false;
            this.colSheetName.FieldName = "FFormulaText";
            this.colSheetName.OptionsColumn.AllowEdit = false;
            this.colSheetName.OptionsColumn.ReadOnly = true;
            this.colSheetName.VisibleIndex = 2;
            this.colSheetName.Width = 300;
            this.gridSheetView.Columns.Add(colSheetName);
            this.gridSheetView.DoubleClick += new System.EventHandler(gridSheetView_DoubleClick);
            this.btnOK.Click += new System.EventHandler(btnOK_Click);
            this.btnCancel.Click += new System.EventHandler(btnCancel_Click);
        }


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.dtFormulaEntry = new DataTable();
            this.dtFormulaEntry.Columns.Add("FSeq", typeof(string));
            this.dtFormulaEntry.Columns.Add("FFormulaText", typeof(string));
            if (express != null)
            {
                foreach (FunctionExpression itme in express)
                {
                    // FSeq is taken from the row count before the add, so rows are numbered 1, 2,
                    // 3… in list order; the third expression gets "3", which SelectionFormula
                    // relies on to map back to index 2.
                    this.dtFormulaEntry.Rows.Add(dtFormulaEntry.Rows.Count + 1, Kingdee.BOS.WinForm.GARTEDORCommon.Helper.CommonHelper.GetFormulaString(itme));
                }
            }
            this.dtFormulaEntry.AcceptChanges();
            this.gridSheet.DataSource = dtFormulaEntry;
        }

        #endregion


        public FunctionExpression SelectionFormula(List<FunctionExpression> exprs)
        {
            express = exprs;
            FunctionExpression rstexpss = null;
            if (this.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // With no selected row this falls back to index 0, the first expression; otherwise
                // FSeq "3" is parsed to 3 and becomes index 2.
                int selrow = this.gridSheetView.SelectedRowsCount > 0 ? Convert.ToInt32(this.gridSheetView.GetRowCellValue(this.gridSheetView.GetSelectedRows()[0], "FSeq")) - 1 : 0;
                // Keeps the index inside the list, so an empty list or an out-of-range FSeq
                // returns null instead of indexing.
                if (selrow >= 0 && selrow < exprs.Count)
                {
                    rstexpss = exprs[selrow];
                }
            }
            return rstexpss;
        }


        /// <summary>
        /// A double-click does the same as OK, so SelectionFormula reads whichever row is selected
        /// at that moment.
        /// </summary>
        private void gridSheetView_DoubleClick(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }


        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.Close();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }
    }
}
