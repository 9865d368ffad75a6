/*
 * Edits a grid's row and column counts through two numeric spinners in a group box, beside a
 * read-only prompt box. SetGrid caps each spinner at the grid's limit, raises the cap to the
 * current count if that is larger, then loads both counts. The getters turn spinner values back
 * into integers.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Grid
{
    using Kingdee.BOS.NotePrinting.Ctrl.Common;
    using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
    using Kingdee.BOS.Resource;
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    public class RowsColsPane : KDPanel
    {
        private GroupBox gbRowColNumber;
        private TextBox txtPrompt;
        private Label lblCol;
        private Label lblRow;
        private NumericUpDown nudCol;
        private System.Windows.Forms.NumericUpDown nudRow;

        public RowsColsPane()
        {
            this.InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.gbRowColNumber = new GroupBox();
            this.txtPrompt = new TextBox();
            this.lblCol = new Label();
            this.lblRow = new Label();
            this.nudCol = new NumericUpDown();
            this.nudRow = new System.Windows.Forms.NumericUpDown();
            this.gbRowColNumber.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudCol)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRow)).BeginInit();
            base.SuspendLayout();
            this.gbRowColNumber.Controls.Add(this.txtPrompt);
            this.gbRowColNumber.Controls.Add(this.lblCol);
            this.gbRowColNumber.Controls.Add(this.lblRow);
            this.gbRowColNumber.Controls.Add(this.nudCol);
            this.gbRowColNumber.Controls.Add(this.nudRow);
            this.gbRowColNumber.Dock = DockStyle.Fill;
            this.gbRowColNumber.Location = new System.Drawing.Point(0, 0);
            this.gbRowColNumber.Name = "gbRowColNumber";
            this.gbRowColNumber.Size = new System.Drawing.Size(490, 100);
            this.gbRowColNumber.TabIndex = 0;
            this.gbRowColNumber.TabStop = false;
            this.gbRowColNumber.Text = ResManager.LoadKDString("行列数", "002024030006934", Kingdee.BOS.Resource.SubSystemType.MOVP, new object[0]);
            this.txtPrompt.BorderStyle = BorderStyle.None;
            this.txtPrompt.Location = new System.Drawing.Point(0x8b, 0x15);
            this.txtPrompt.Multiline = true;
            this.txtPrompt.Name = "txtPrompt";
            this.txtPrompt.ReadOnly = true;
            this.txtPrompt.ScrollBars = ScrollBars.Both;
            this.txtPrompt.Size = new System.Drawing.Size(0x150, 0x30);
            this.txtPrompt.TabIndex = 4;
            this.lblCol.AutoSize = true;
            this.lblCol.Location = new System.Drawing.Point(13, 0x35);
            this.lblCol.Name = "lblCol";
            this.lblCol.Size = new System.Drawing.Size(0x1d, 12);
            this.lblCol.TabIndex = 3;
            this.lblCol.Text = ResManager.LoadKDString("列数", "002024030006937", Kingdee.BOS.Resource.SubSystemType.MOVP, new object[0]);
            this.lblRow.AutoSize = true;
            this.lblRow.Location = new System.Drawing.Point(13, 0x18);
            this.lblRow.Name = "lblRow";
            this.lblRow.Size = new System.Drawing.Size(0x1d, 12);
            this.lblRow.TabIndex = 2;
            this.lblRow.Text = ResManager.LoadKDString("行数", "002024030006940", Kingdee.BOS.Resource.SubSystemType.MOVP, new object[0]);
            this.nudCol.Location = new System.Drawing.Point(0x3a, 0x30);
            this.nudCol.Name = "nudCol";
            this.nudCol.Size = new System.Drawing.Size(0x4b, 0x15);
            this.nudCol.TabIndex = 1;
            this.nudRow.Location = new System.Drawing.Point(0x3a, 20);
            this.nudRow.Name = "nudRow";
            this.nudRow.Size = new System.Drawing.Size(0x4b, 0x15);
            this.nudRow.TabIndex = 0;
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
            base.Controls.Add(this.gbRowColNumber);
            base.Name = "RowsColsPane";
            base.Size = new System.Drawing.Size(490, 100);
            this.gbRowColNumber.ResumeLayout(false);
            this.gbRowColNumber.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudCol)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudRow)).EndInit();
            base.ResumeLayout(false);
        }

        internal void SetGrid(AbstractGrid grid)
        {
            if (grid == null)
            {
                return;
            }
            this.nudRow.Maximum = grid.MaxRowCount;
            this.nudCol.Maximum = grid.MaxColCount;
            // Raising the cap first keeps the Value assignment below from throwing when the grid
            // already exceeds its limit: for example, 60 rows against a limit of 50 gives a
            // maximum of 60.
            if (grid.getRowsCount() > this.nudRow.Maximum)
            {
                this.nudRow.Maximum = grid.getRowsCount();
            }
            if (grid.getColumnsCount() > this.nudCol.Maximum)
            {
                this.nudCol.Maximum = grid.getColumnsCount();
            }
            this.setRows(grid.getRowsCount());
            this.setCols(grid.getColumnsCount());
        }

        public void setPromptText(string text)
        {
            this.txtPrompt.Text = text;
        }

        /// <summary>
        /// NumericUpDown throws ArgumentOutOfRangeException for values outside Minimum..Maximum, so
        /// rows must fit the range SetGrid set.
        /// </summary>
        public void setRows(int rows)
        {
            this.nudRow.Value = rows;
        }

        public int getRows()
        {
            return Convert.ToInt32(this.nudRow.Value);
        }

        public void setCols(int cols)
        {
            this.nudCol.Value = cols;
        }

        public int getCols()
        {
            return Convert.ToInt32(this.nudCol.Value);
        }

        public void setRowsCtrlEnabled(bool enabled)
        {
            this.nudRow.Enabled = enabled;
        }

        public void setColsCtrlEnabled(bool enabled)
        {
            this.nudCol.Enabled = enabled;
        }
    }
}
