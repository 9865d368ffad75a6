/*
 * Property panel for a layout grid that edits only its row and column counts through a
 * RowsColsPane. PrepareSupplyValue stores the page container. PrepareCtrlValue enables the row and
 * column controls only when one grid is selected and shows the first grid in the pane.
 * updateElementValue resizes a single selected grid at its end through the model, rows first and
 * then columns.
 */
using System.Windows.Forms;

using Kingdee.BOS.Resource;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.LayoutGrid;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Grid
{
    public class PanelLayoutGrid : AbstractPropertyPanel
    {
        private RowsColsPane _rowsColsPane;

        #region Component Designer

        private Panel pnlTop;
        private Panel pnlButtom;

        /// <summary>
        /// Set by PrepareCtrlValue; when several grids are selected, the counts are neither
        /// editable nor applied.
        /// </summary>
        private bool _isSingleSelected;
        private PageContainer _core;

        #endregion

        public PanelLayoutGrid()
        {
            InitializeComponent();
        }

        #region Component Initializer

        private void InitializeComponent()
        {
            this.pnlTop = new Panel();

            this.pnlButtom = new Panel();
            this._rowsColsPane = new RowsColsPane();

            //面板布局
            this.pnlTop.SuspendLayout();

            this.pnlButtom.SuspendLayout();

            this.SuspendLayout();
            //
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(490, 46);
            this.pnlTop.TabIndex = 2;
            //
            this.pnlButtom.Controls.Add(this._rowsColsPane);
            this.pnlButtom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlButtom.Location = new System.Drawing.Point(0, 46);
            this.pnlButtom.Name = "pnlButtom";
            this.pnlButtom.Size = new System.Drawing.Size(490, 274);
            this.pnlButtom.TabIndex = 3;
            //
            this._rowsColsPane.Dock = System.Windows.Forms.DockStyle.Top;
            this._rowsColsPane.Location = new System.Drawing.Point(0, 0);
            this._rowsColsPane.Name = "_rowsColsPane";
            this._rowsColsPane.Size = new System.Drawing.Size(490, 100);
            this._rowsColsPane.TabIndex = 0;
            this._rowsColsPane.setPromptText(ResManager.LoadKDString("说明：该设置将在网格末尾增删行列。任意行列的操作，请使用“插入行”、“插入列”或选中目标行列删除。", "002024030006892", SubSystemType.BOS));
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.Controls.Add(this.pnlButtom);
            this.Controls.Add(this.pnlTop);
            this.Name = "PanelDataGrid";
            this.pnlTop.ResumeLayout(false);
            this.pnlTop.PerformLayout();
            this.pnlButtom.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        public override string GetTitle()
        {
            return ResManager.LoadKDString("网格", "002024030006844", SubSystemType.BOS);
        }
        public override void PrepareSupplyValue(PageContainer core, ElementPath[] eps)
        {
            // _core must be set here before updateElementValue can add or remove rows and columns
            // through the model.
            this._core = core;
        }

        public override void PrepareCtrlValue(ElementPath[] eps)
        {
            this._isSingleSelected = (eps.Length == 1);
            this._rowsColsPane.setRowsCtrlEnabled(_isSingleSelected);
            this._rowsColsPane.setColsCtrlEnabled(_isSingleSelected);
            LayoutGrid grid = (LayoutGrid)eps[0].getLastPathComponent();

            this._rowsColsPane.SetGrid(grid);
        }

        protected override void updateElementValue(ElementPath elePath)
        {
            if (this._isSingleSelected)
            {
                LayoutGrid grid = (LayoutGrid)elePath.getLastPathComponent();
                this.adjustRows(grid, this._rowsColsPane.getRows());
                this.adjustCols(grid, this._rowsColsPane.getCols());
            }
        }

        /// <summary>
        /// Shrinking removes rows from the last index downward so the indexes still to be removed
        /// stay valid: 4 rows to 2 removes index 3, then 2. Growing calls addRow(1) once per
        /// missing row, and each new row gets an id through the model.
        /// </summary>
        private void adjustRows(LayoutGrid grid, int newRows)
        {
            int curRows = grid.getRowsCount();
            if (newRows < curRows)
            { //从后往前删除
                for (int i = curRows - 1; i >= newRows; i--)
                {
                    this._core.GetModel().removeElement(grid, grid.getRow(i));
                }
            }
            else if (newRows > curRows)
            {
                for (int i = 0, max = newRows - curRows; i < max; i++)
                {
                    var addRow = grid.addRow(1);
                    _core.GetModel().AllotSubElementIdWidthFire(grid, addRow);
                }
            }
        }
        /// <summary>
        /// Same end-only resizing for columns: removal runs from the last index downward, and each
        /// appended column gets an id through the model.
        /// </summary>
        private void adjustCols(LayoutGrid grid, int newCols)
        {
            int curCols = grid.getColumnsCount();
            if (newCols < curCols)
            {//从后往前删除
                for (int i = curCols - 1; i >= newCols; i--)
                {
                    this._core.GetModel().removeElement(grid, grid.getColumn(i));
                }
            }
            else if (newCols > curCols)
            {
                for (int i = 0, max = newCols - curCols; i < max; i++)
                {
                    AbstractColumn addCol = grid.addColumn();
                    _core.GetModel().AllotSubElementIdWidthFire(grid, addCol);
                }
            }
        }
    }
}
