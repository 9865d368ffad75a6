/*
 * Shows a report cell's formula expressions for the user to choose one, along with read-only
 * fields for the formula filter text and the search type. SelectionFormula stores the list, the
 * search type and the filter, then calls ShowDialog, which runs OnLoad to fill the grid with
 * GetFormulaString text. For SL only, OnLoad may add an extra row that merges all second
 * parameters into one formula. After OK, the chosen row's display text is parsed again, so the
 * returned function is a new parse of the grid text, not an element of the input list.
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
using System.Text;
using System.Windows.Forms;

namespace Kingdee.BOS.WinForm.SoldeRelCtl.BusinessForm
{
    using Expression = Kingdee.BOS.SyveDor.Expressions.Expression; // the namespace Kingdee.BOS.Expression would hide the imported class
    public class frmFormulaRelationSerach : KDDynamicForm
    {

        #region 控件

        private KDWorkButton btnOK;
        private KDWorkButton btnCancel;
        private KDTextField txtFormulaType;
        private KDTextField txtSearchType;
        private DataTable dtFormulaEntry;

        private DevExpress.XtraGrid.GridControl gridSheet;
        private DevExpress.XtraGrid.Views.Grid.GridView gridSheetView;
        private DevExpress.XtraGrid.Columns.GridColumn colSheetSeq;
        private DevExpress.XtraGrid.Columns.GridColumn colSheetName;
        #endregion
        private ReportCtl currWorkBook;

        public ReportCtl CurrWorkBook
        {
            get { return currWorkBook; }
            set { currWorkBook = value; }
        }
        /// <summary>
        /// Chosen by the caller. OnLoad uses it to pick the localized caption for the search-type
        /// field, and only SL leads to the merged row.
        /// </summary>
        public enum ENUM_SERACHTYPE
        {
            GL,
            SL,
            VCH
        }

        /// <summary>
        /// SelectionFormula always overwrites this with its formula argument, which is empty when
        /// omitted; OnLoad shows it in the formula-type field.
        /// </summary>
        private string _formulaFilter = "ACCT";//列表过滤公式
        private List<FunctionExpression> _express = null;
        private ENUM_SERACHTYPE _serachType = ENUM_SERACHTYPE.GL;
        public frmFormulaRelationSerach(ReportCtl mCtrl)
            : base("GARTEDOR_FormulaRelationSearch")
        {
            this.currWorkBook = mCtrl;
        }

        #region InitUI

        protected override void InitializeComponent()
        {
            base.InitializeComponent();
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
            MaximizeBox = false;
            MinimizeBox = false;
            btnOK = this.GetControl<KDWorkButton>("FBtnOK");
            btnCancel = this.GetControl<KDWorkButton>("FBtnCancel");
            txtFormulaType = this.GetControl<KDItemContainer>("FFormulaType").Control as KDTextField;
            txtSearchType = this.GetControl<KDItemContainer>("FSerachType").Control as KDTextField;
            gridSheet = this.GetControl<DevExpress.XtraGrid.GridControl>("FFormulaEntity");
            this.gridSheetView = (DevExpress.XtraGrid.Views.Grid.GridView)this.gridSheet.MainView;
            this.gridSheetView.OptionsView.NewItemRowPosition = DevExpress.XtraGrid.Views.Grid.NewItemRowPosition.Top;
            this.gridSheetView.OptionsSelection.MultiSelect = false;
            this.gridSheetView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridSheetView.OptionsSelection.MultiSelectMode = DevExpress.XtraGrid.Views.Grid.GridMultiSelectMode.RowSelect;
            this.gridSheetView.Columns.Clear();
            this.colSheetSeq = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colSheetSeq.Name = "FSeq";
            this.colSheetSeq.Caption = ResManager.LoadKDString("顺序号", "002417030025463", SubSystemType.GARTEDOR);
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
            this.colSheetName.OptionsColumn.AllowEdit = true;
            this.colSheetName.VisibleIndex = 2;
            this.colSheetName.Width = 300;
            this.gridSheetView.Columns.Add(colSheetName);
            this.txtFormulaType.Enabled = false;
            this.txtSearchType.Enabled = false;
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
            if (_express != null)
            {
                System.Text.StringBuilder sbAcct = new System.Text.StringBuilder();
                foreach (FunctionExpression itme in _express)
                {
                    // Gathers each non-blank second parameter followed by a comma, so two
                    // expressions give text like "1001,1002,".
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(itme.ParamerValue[1]))
                    {
                        sbAcct.Append(itme.ParamerValue[1] + ",");
                    }
                    this.dtFormulaEntry.Rows.Add(dtFormulaEntry.Rows.Count + 1, GetFormulaString(itme));
                }

                if (this._serachType == ENUM_SERACHTYPE.SL)
                {
                    if (sbAcct.Length > 0)
                    {
                        // After the trailing comma is trimmed, a comma at a position above 0 means
                        // at least two values were gathered. For example, "1001,1002" has a comma
                        // at 4 and gets the merged row, while "1001" has none and is skipped.
                        if (sbAcct.ToString().TrimEnd(',').IndexOf(',') > 0)
                        {
                            //多科目时 重组公式 用于穿透查询
                            FunctionExpression formulaMuti = _express[0];
                            (formulaMuti.Expressions[1] as ValueExpression).Text = string.Format("\"{0}\"", sbAcct.ToString().TrimEnd(','));
                            // The merged row is built by writing the quoted list, for example
                            // "\"1001,1002\"", into the second argument of the first expression's
                            // ValueExpression object. Row 1 was rendered earlier, so it keeps its
                            // old text, but that object now holds the new text.
                            this.dtFormulaEntry.Rows.Add(dtFormulaEntry.Rows.Count + 1, GetFormulaString(formulaMuti));
                        }
                    }
                }
            }

            this.dtFormulaEntry.AcceptChanges();
            this.gridSheet.DataSource = dtFormulaEntry;
            this.txtFormulaType.Text = _formulaFilter;
            switch (this._serachType)
            {
                case ENUM_SERACHTYPE.GL:
                    this.txtSearchType.Text = ResManager.LoadKDString("总账", "002417030025464", SubSystemType.GARTEDOR);
                    break;
                case ENUM_SERACHTYPE.SL:
                    this.txtSearchType.Text = ResManager.LoadKDString("明细账", "002417030025465", SubSystemType.GARTEDOR);
                    break;
                case ENUM_SERACHTYPE.VCH:
                    this.txtSearchType.Text = ResManager.LoadKDString("凭证", "002417030025466", SubSystemType.GARTEDOR);
                    break;
            }
        }

        #endregion


        public FunctionExpression SelectionFormula(List<FunctionExpression> exprs,ENUM_SERACHTYPE st,string formula="")
        {
            this._express = exprs;
            this._serachType = st;
            this._formulaFilter = formula;
            if (this.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Uses the grid row handle itself, not FSeq, and falls back to row 0 when nothing
                // is selected.
                int selrow = this.gridSheetView.SelectedRowsCount > 0 ? this.gridSheetView.GetSelectedRows()[0] : 0;

                // The text is parsed again as an expression; if the parse finds no function, the
                // caller gets null.
                Expression exp = new Expression(this.gridSheetView.GetRowCellDisplayText(selrow, "FFormulaText"));
                return exp.ListFunctions.Count > 0 ? exp.ListFunctions[0] : null;
            }
            return null;
        }

        /// <summary>
        /// Writes the name, then each argument's ValueExpression Text followed by a comma, then
        /// replaces the last comma with ")". A function F with arguments "1" and "2" becomes
        /// "F(1,2)". Every argument is cast to ValueExpression.
        /// </summary>
        public static string GetFormulaString(FunctionExpression func)
        {
            StringBuilder result = new StringBuilder();
            result.Append(func.Name);
            result.Append("(");
            foreach (BaseExpression item in func.Expressions)
            {
                ValueExpression v = (ValueExpression)item;
                result.Append(v.Text);
                result.Append(",");
            }
            result.Remove(result.Length - 1, 1);
            result.Append(")");
            return result.ToString();
        }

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
