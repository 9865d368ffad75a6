/*
 * Edits how a grid detail row prints, in one of two modes: report mode, where rows grow with data
 * and space, or note mode, where a fixed number of rows repeats on each page. PrepareCtrlValue
 * loads the row from the first element path into the controls, and updateElementValue writes the
 * controls back to that row. syncCtrlEnabled runs whenever a mode radio or the height box changes,
 * so only options valid for the current mode stay enabled. The row's repeat count holds the mode:
 * 0 or less means report mode, -1 also means merge, and a positive value is the note repeat count.
 * The blank-row marker controls appear only when the row supports that property, and a single
 * paint pass resizes them to fit their text.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Kingdee.BOS.NotePrinting.Framework.Metadata.Property.DataGrid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.SimpleDataGrid;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using KDMessageBox = Kingdee.BOS.WinForm.KDMessageBox;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Grid.RowCol
{
    /// <summary>
    /// Property panel bound to one AbstractDetailRow at a time; isSimpleDataGrid carries the grid
    /// kind from PrepareCtrlValue to syncCtrlEnabled and updateElementValue.
    /// </summary>
    public class DGridDetailRowPane : AbstractPropertyPanel
    {
        private RadioButton radTypeReport;
        private CheckBox chkHeightAdjust;
        private RadioButton radTypeNote;
        private Label lblRepeatTimes;
        private NumericUpDown nudRepeatTimes;
        private GroupBox gbDataRow;
        private CheckBox chkRowsAdjust;
        private CheckBox chkMerge;
        private CheckBox chkFixedOutputRow;
        private NumericUpDown undFixedOutputRowCount;
        private CheckBox checkBoxWholeRowFormFeedWhilePagination;
        private CheckBox checkBoxPictureNotAdjustHeight;
        private NumericUpDown numericUpDownBlankDisplayIdx;
        private TextBox textBoxBlankDisplay;
        private Label lblNBlankDisplayIdx;
        private Label lblNBlankDisplayText;

        PageContainer _core = null;
        /// <summary>
        /// Set in PrepareCtrlValue before syncCtrlEnabled reads it; true turns off note mode, fixed
        /// output rows and the whole-row page break option.
        /// </summary>
        bool isSimpleDataGrid = false;

        /// <summary>
        /// InitializeComponent must run first, because InitCtrlMultiLang assigns text to the
        /// controls it creates.
        /// </summary>
        public DGridDetailRowPane()
        {
            this.InitializeComponent();
            this.InitCtrlMultiLang();
        }

        /// <summary>
        /// Replaces the designer captions with localized strings taken from ResManager by resource
        /// key.
        /// </summary>
        private void InitCtrlMultiLang()
        {
            this.gbDataRow.Text = ResManager.LoadKDString("数据行", "002024030006655", SubSystemType.NOTEPRINTING);
            this.checkBoxWholeRowFormFeedWhilePagination.Text = ResManager.LoadKDString("数据行跨页时整行换页", "002024000004834", SubSystemType.NOTEPRINTING);
            this.chkFixedOutputRow.Text = ResManager.LoadKDString("每页固定行数", "002024000003951", SubSystemType.NOTEPRINTING);
            this.chkMerge.Text = ResManager.LoadKDString("合并打印数据", "002024030019648", SubSystemType.NOTEPRINTING);
            this.chkRowsAdjust.Text = ResManager.LoadKDString("不打印空行", "002024030006910", SubSystemType.NOTEPRINTING);
            this.lblRepeatTimes.Text = ResManager.LoadKDString("每页重复次数", "002024030006898", SubSystemType.NOTEPRINTING);
            this.radTypeNote.Text = ResManager.LoadKDString("套打型（每页固定行数）", "002024030006901", SubSystemType.NOTEPRINTING);
            this.chkHeightAdjust.Text = ResManager.LoadKDString("行高自适应", "002024030006904", SubSystemType.NOTEPRINTING);
            this.radTypeReport.Text = ResManager.LoadKDString("报表型（按数据和空间扩展）", "002024030006907", SubSystemType.NOTEPRINTING);
            this.checkBoxPictureNotAdjustHeight.Text = ResManager.LoadKDString("图片不参与行高自适应计算", "002024000005357", SubSystemType.NOTEPRINTING);
            this.lblNBlankDisplayText.Text = ResManager.LoadKDString("空行标识", "002024030034015", SubSystemType.NOTEPRINTING);
            this.lblNBlankDisplayIdx.Text = ResManager.LoadKDString("空行标识列", "002024030034016", SubSystemType.NOTEPRINTING);
        }

        /// <summary>
        /// Designer-style setup; the numeric boxes sit inside BeginInit/EndInit so Minimum and
        /// Value are applied together, and the blank-index box starts with Minimum 1.
        /// </summary>
        private void InitializeComponent()
        {
            this.gbDataRow = new System.Windows.Forms.GroupBox();
            this.numericUpDownBlankDisplayIdx = new System.Windows.Forms.NumericUpDown();
            this.textBoxBlankDisplay = new System.Windows.Forms.TextBox();
            this.lblNBlankDisplayIdx = new System.Windows.Forms.Label();
            this.lblNBlankDisplayText = new System.Windows.Forms.Label();
            this.checkBoxWholeRowFormFeedWhilePagination = new System.Windows.Forms.CheckBox();
            this.checkBoxPictureNotAdjustHeight = new System.Windows.Forms.CheckBox();
            this.chkFixedOutputRow = new System.Windows.Forms.CheckBox();
            this.undFixedOutputRowCount = new System.Windows.Forms.NumericUpDown();
            this.chkMerge = new System.Windows.Forms.CheckBox();
            this.chkRowsAdjust = new System.Windows.Forms.CheckBox();
            this.nudRepeatTimes = new System.Windows.Forms.NumericUpDown();
            this.lblRepeatTimes = new System.Windows.Forms.Label();
            this.radTypeNote = new System.Windows.Forms.RadioButton();
            this.chkHeightAdjust = new System.Windows.Forms.CheckBox();
            this.radTypeReport = new System.Windows.Forms.RadioButton();
            this.gbDataRow.SuspendLayout();
            (this.numericUpDownBlankDisplayIdx as ISupportInitialize).BeginInit();
            (this.undFixedOutputRowCount as ISupportInitialize).BeginInit();
            (this.nudRepeatTimes as ISupportInitialize).BeginInit();
            this.SuspendLayout();
            // 
            // gbDataRow
            // 
            this.gbDataRow.Controls.Add(this.numericUpDownBlankDisplayIdx);
            this.gbDataRow.Controls.Add(this.textBoxBlankDisplay);
            this.gbDataRow.Controls.Add(this.lblNBlankDisplayIdx);
            this.gbDataRow.Controls.Add(this.lblNBlankDisplayText);
            this.gbDataRow.Controls.Add(this.checkBoxWholeRowFormFeedWhilePagination);
            this.gbDataRow.Controls.Add(this.checkBoxPictureNotAdjustHeight);
            this.gbDataRow.Controls.Add(this.chkFixedOutputRow);
            this.gbDataRow.Controls.Add(this.undFixedOutputRowCount);
            this.gbDataRow.Controls.Add(this.chkMerge);
            this.gbDataRow.Controls.Add(this.chkRowsAdjust);
            this.gbDataRow.Controls.Add(this.nudRepeatTimes);
            this.gbDataRow.Controls.Add(this.lblRepeatTimes);
            this.gbDataRow.Controls.Add(this.radTypeNote);
            this.gbDataRow.Controls.Add(this.chkHeightAdjust);
            this.gbDataRow.Controls.Add(this.radTypeReport);
            this.gbDataRow.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbDataRow.Location = new System.Drawing.Point(0, 0);
            this.gbDataRow.Name = "gbDataRow";
            this.gbDataRow.Size = new System.Drawing.Size(572, 280);
            this.gbDataRow.TabIndex = 0;
            this.gbDataRow.TabStop = false;
            this.gbDataRow.Text = "数据行";
            this.gbDataRow.Paint += new System.Windows.Forms.PaintEventHandler(this.gbDataRow_Paint);
            // 
            // numericUpDownBlankDisplayIdx
            // 
            this.numericUpDownBlankDisplayIdx.Location = new System.Drawing.Point(415, 231);
            this.numericUpDownBlankDisplayIdx.Minimum = new decimal(new int[] { 1, 0, 0, 0});
            this.numericUpDownBlankDisplayIdx.Name = "numericUpDownBlankDisplayIdx";
            this.numericUpDownBlankDisplayIdx.Size = new System.Drawing.Size(80, 22);
            this.numericUpDownBlankDisplayIdx.TabIndex = 14;
            this.numericUpDownBlankDisplayIdx.Value = new decimal(new int[] { 1, 0, 0, 0});
            // 
            // textBoxBlankDisplay
            // 
            this.textBoxBlankDisplay.Location = new System.Drawing.Point(415, 203);
            this.textBoxBlankDisplay.Name = "textBoxBlankDisplay";
            this.textBoxBlankDisplay.Size = new System.Drawing.Size(80, 22);
            this.textBoxBlankDisplay.TabIndex = 13;
            // 
            // lblNBlankDisplayIdx
            // 
            this.lblNBlankDisplayIdx.AutoSize = true;
            this.lblNBlankDisplayIdx.Location = new System.Drawing.Point(300, 235);
            this.lblNBlankDisplayIdx.Name = "lblNBlankDisplayIdx";
            this.lblNBlankDisplayIdx.Size = new System.Drawing.Size(67, 14);
            this.lblNBlankDisplayIdx.TabIndex = 12;
            this.lblNBlankDisplayIdx.Text = "空行标识列";
            // 
            // lblNBlankDisplayText
            // 
            this.lblNBlankDisplayText.AutoSize = true;
            this.lblNBlankDisplayText.Location = new System.Drawing.Point(300, 207);
            this.lblNBlankDisplayText.Name = "lblNBlankDisplayText";
            this.lblNBlankDisplayText.Size = new System.Drawing.Size(55, 14);
            this.lblNBlankDisplayText.TabIndex = 11;
            this.lblNBlankDisplayText.Text = "空行标识";
            // 
            // checkBoxWholeRowFormFeedWhilePagination
            // 
            this.checkBoxWholeRowFormFeedWhilePagination.Location = new System.Drawing.Point(63, 103);
            this.checkBoxWholeRowFormFeedWhilePagination.Name = "checkBoxWholeRowFormFeedWhilePagination";
            this.checkBoxWholeRowFormFeedWhilePagination.Size = new System.Drawing.Size(400, 36);
            this.checkBoxWholeRowFormFeedWhilePagination.TabIndex = 10;
            this.checkBoxWholeRowFormFeedWhilePagination.Text = "数据行跨页时整行换页";
            this.checkBoxWholeRowFormFeedWhilePagination.UseVisualStyleBackColor = true;
            // 
            // checkBoxPictureNotAdjustHeight
            // 
            this.checkBoxPictureNotAdjustHeight.AutoSize = true;
            this.checkBoxPictureNotAdjustHeight.Location = new System.Drawing.Point(63, 80);
            this.checkBoxPictureNotAdjustHeight.Name = "checkBoxPictureNotAdjustHeight";
            this.checkBoxPictureNotAdjustHeight.Size = new System.Drawing.Size(170, 18);
            this.checkBoxPictureNotAdjustHeight.TabIndex = 10;
            this.checkBoxPictureNotAdjustHeight.Text = "图片不参与行高自适应计算";
            this.checkBoxPictureNotAdjustHeight.UseVisualStyleBackColor = true;
            // 
            // chkFixedOutputRow
            // 
            this.chkFixedOutputRow.AutoSize = true;
            this.chkFixedOutputRow.Location = new System.Drawing.Point(63, 146);
            this.chkFixedOutputRow.Name = "chkFixedOutputRow";
            this.chkFixedOutputRow.Size = new System.Drawing.Size(98, 18);
            this.chkFixedOutputRow.TabIndex = 9;
            this.chkFixedOutputRow.Text = "每页固定行数";
            this.chkFixedOutputRow.UseVisualStyleBackColor = true;
            // 
            // undFixedOutputRowCount
            // 
            this.undFixedOutputRowCount.Location = new System.Drawing.Point(223, 143);
            this.undFixedOutputRowCount.Name = "undFixedOutputRowCount";
            this.undFixedOutputRowCount.Size = new System.Drawing.Size(82, 22);
            this.undFixedOutputRowCount.TabIndex = 8;
            this.undFixedOutputRowCount.Value = new decimal(new int[] { 1, 0, 0, 0});
            // 
            // chkMerge
            // 
            this.chkMerge.AutoSize = true;
            this.chkMerge.Location = new System.Drawing.Point(300, 56);
            this.chkMerge.Name = "chkMerge";
            this.chkMerge.Size = new System.Drawing.Size(98, 18);
            this.chkMerge.TabIndex = 6;
            this.chkMerge.Text = "合并打印数据";
            this.chkMerge.UseVisualStyleBackColor = true;
            // 
            // chkRowsAdjust
            // 
            this.chkRowsAdjust.AutoSize = true;
            this.chkRowsAdjust.Location = new System.Drawing.Point(63, 205);
            this.chkRowsAdjust.Name = "chkRowsAdjust";
            this.chkRowsAdjust.Size = new System.Drawing.Size(86, 18);
            this.chkRowsAdjust.TabIndex = 5;
            this.chkRowsAdjust.Text = "不打印空行";
            this.chkRowsAdjust.UseVisualStyleBackColor = true;
            this.chkRowsAdjust.CheckedChanged += new System.EventHandler(this.chkRowsAdjust_CheckedChanged);
            // 
            // nudRepeatTimes
            // 
            this.nudRepeatTimes.Location = new System.Drawing.Point(159, 231);
            this.nudRepeatTimes.Name = "nudRepeatTimes";
            this.nudRepeatTimes.Size = new System.Drawing.Size(82, 22);
            this.nudRepeatTimes.TabIndex = 4;
            this.nudRepeatTimes.Value = new decimal(new int[] { 1, 0, 0, 0});
            // 
            // lblRepeatTimes
            // 
            this.lblRepeatTimes.AutoSize = true;
            this.lblRepeatTimes.Location = new System.Drawing.Point(61, 235);
            this.lblRepeatTimes.Name = "lblRepeatTimes";
            this.lblRepeatTimes.Size = new System.Drawing.Size(79, 14);
            this.lblRepeatTimes.TabIndex = 3;
            this.lblRepeatTimes.Text = "每页重复次数";
            // 
            // radTypeNote
            // 
            this.radTypeNote.AutoSize = true;
            this.radTypeNote.Location = new System.Drawing.Point(26, 175);
            this.radTypeNote.Name = "radTypeNote";
            this.radTypeNote.Size = new System.Drawing.Size(157, 18);
            this.radTypeNote.TabIndex = 2;
            this.radTypeNote.TabStop = true;
            this.radTypeNote.Text = "套打型（每页固定行数）";
            this.radTypeNote.UseVisualStyleBackColor = true;
            this.radTypeNote.CheckedChanged += new System.EventHandler(this.radTypeNote_CheckedChanged);
            // 
            // chkHeightAdjust
            // 
            this.chkHeightAdjust.AutoSize = true;
            this.chkHeightAdjust.Location = new System.Drawing.Point(63, 56);
            this.chkHeightAdjust.Name = "chkHeightAdjust";
            this.chkHeightAdjust.Size = new System.Drawing.Size(86, 18);
            this.chkHeightAdjust.TabIndex = 1;
            this.chkHeightAdjust.Text = "行高自适应";
            this.chkHeightAdjust.UseVisualStyleBackColor = true;
            this.chkHeightAdjust.CheckedChanged += new System.EventHandler(this.chkHeightAdjust_CheckedChanged);
            // 
            // radTypeReport
            // 
            this.radTypeReport.AutoSize = true;
            this.radTypeReport.Location = new System.Drawing.Point(26, 29);
            this.radTypeReport.Name = "radTypeReport";
            this.radTypeReport.Size = new System.Drawing.Size(181, 18);
            this.radTypeReport.TabIndex = 0;
            this.radTypeReport.TabStop = true;
            this.radTypeReport.Text = "报表型（按数据和空间扩展）";
            this.radTypeReport.UseVisualStyleBackColor = true;
            this.radTypeReport.CheckedChanged += new System.EventHandler(this.radTypeReport_CheckedChanged);
            // 
            // DGridDetailRowPane
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.Controls.Add(this.gbDataRow);
            this.Name = "DGridDetailRowPane";
            this.Size = new System.Drawing.Size(572, 280);
            this.gbDataRow.ResumeLayout(false);
            this.gbDataRow.PerformLayout();
            (this.numericUpDownBlankDisplayIdx as ISupportInitialize).EndInit();
            (this.undFixedOutputRowCount as ISupportInitialize).EndInit();
            (this.nudRepeatTimes as ISupportInitialize).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Derives each control's enabled state from the mode radios, the height box and
        /// isSimpleDataGrid; an option that becomes disabled is also unchecked, so its earlier
        /// choice is dropped.
        /// </summary>
        void syncCtrlEnabled()
        {
            this.chkHeightAdjust.Enabled = this.radTypeReport.Checked;
            this.nudRepeatTimes.Enabled = this.radTypeNote.Checked;
            this.chkRowsAdjust.Enabled = this.radTypeNote.Checked;
            this.undFixedOutputRowCount.Enabled = this.radTypeReport.Checked && !this.isSimpleDataGrid;
            this.chkFixedOutputRow.Enabled = this.radTypeReport.Checked && !this.isSimpleDataGrid;

            // Example: report mode with height adjust checked enables the picture option;
            // switching to note mode disables chkHeightAdjust, so the picture option is cleared
            // and disabled.
            if (this.chkHeightAdjust.Enabled && this.chkHeightAdjust.Checked)
            {
                this.checkBoxPictureNotAdjustHeight.Enabled = true;
            }
            else
            {
                this.checkBoxPictureNotAdjustHeight.Checked = false;
                this.checkBoxPictureNotAdjustHeight.Enabled = false;
            }

            // The whole-row page break needs all three: a non-simple grid, report mode and height
            // adjust.
            if (!this.isSimpleDataGrid && this.radTypeReport.Checked && this.chkHeightAdjust.Checked)
            {
                this.checkBoxWholeRowFormFeedWhilePagination.Enabled = true;
            }
            else
            {
                this.checkBoxWholeRowFormFeedWhilePagination.Checked = false;
                this.checkBoxWholeRowFormFeedWhilePagination.Enabled = false;
            }

            // The blank-marker inputs follow note mode and the "don't print blank rows" box.
            this.NoteRelatedCtrl(this.radTypeNote.Checked, this.chkRowsAdjust.Checked);
        }

        /// <summary>
        /// Returns an empty title.
        /// </summary>
        public override string GetTitle()
        {
            return "";
        }

        /// <summary>
        /// Reads only eps[0]; the cast throws InvalidCastException when the last path component is
        /// not an AbstractDetailRow.
        /// </summary>
        public override void PrepareCtrlValue(ElementPath[] eps)
        {
            AbstractDetailRow detailRow = (AbstractDetailRow)eps[0].getLastPathComponent();

            // A simple data grid row cannot use note mode, but it can use the merge box, which
            // only this branch shows.
            if (detailRow is Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.SimpleDataGrid.SimpleDataGridDetailRow)
            {
                this.radTypeNote.Enabled = false;
                this.nudRepeatTimes.Enabled = false;
                this.lblRepeatTimes.Enabled = false;
                this.chkMerge.Visible = true;
                this.chkFixedOutputRow.Enabled = false;
                this.undFixedOutputRowCount.Enabled = false;

                this.isSimpleDataGrid = true;
            }
            else
            {
                this.radTypeNote.Enabled = true;
                this.nudRepeatTimes.Enabled = true;
                this.lblRepeatTimes.Enabled = true;
                // Hides the merge box and also clears it, so a merge choice cannot carry over to a
                // row that cannot merge.
                this.chkMerge.Visible = false;
                this.chkMerge.Checked = false;
                this.chkFixedOutputRow.Enabled = true;
                this.undFixedOutputRowCount.Enabled = true;

                this.isSimpleDataGrid = false;
            }

            int repeatTime = detailRow.getRepeatTimes();
            // Example: -1 gives report mode with merge, 0 gives report mode, and 3 gives note mode
            // repeated 3 times.
            bool reportFlag = repeatTime <= 0;

            // Setting these radios raises their CheckedChanged handlers, which rerun
            // syncCtrlEnabled and reset nudRepeatTimes.Minimum before the values below are
            // assigned.
            this.radTypeReport.Checked = reportFlag;
            this.radTypeNote.Checked = (!reportFlag);

            if (reportFlag)
            {
                this.chkHeightAdjust.Checked = !detailRow.isFixedHeight();
                // The report handler has already lowered nudRepeatTimes.Minimum to 0, so 0 is
                // accepted here.
                this.nudRepeatTimes.Value = 0;

                // Only -1 turns on merge; a plain 0 clears the merge box.
                this.chkMerge.Checked = (repeatTime == -1);
            }
            else
            {
                this.chkHeightAdjust.Checked = false;
                this.nudRepeatTimes.Value = repeatTime;
                this.chkRowsAdjust.Checked = detailRow.IsAutoAdjustRows;
            }

            this.chkFixedOutputRow.Checked = detailRow.IsFixedOutputRow;
            this.undFixedOutputRowCount.Value = detailRow.FixedOutputRowCount;
            // Runs after the values are loaded so enabling matches the row; it clears the picture
            // and whole-row boxes, so those two are loaded afterwards, and only when they are
            // enabled.
            this.syncCtrlEnabled();

            if(this.chkHeightAdjust.Checked)
                this.checkBoxPictureNotAdjustHeight.Checked = detailRow.PictureNotAdjustHeight;
            
            if (!this.isSimpleDataGrid && this.radTypeReport.Checked && this.chkHeightAdjust.Checked)
                this.checkBoxWholeRowFormFeedWhilePagination.Checked = detailRow.WholeRowFormFeedWhilePagination;

            // Shows or hides the blank-marker controls and loads their values.
            this.InitDGridProperty(detailRow);
        }

        /// <summary>
        /// Writes the controls back to eles[0]'s detail row; the branch that runs depends on which
        /// mode radio is checked.
        /// </summary>
        public override void updateElementValue(ElementPath[] eles)
        {
            AbstractDetailRow detailRow = (AbstractDetailRow)eles[0].getLastPathComponent();

            if (this.radTypeReport.Checked)
            {
                if (this.chkMerge.Checked)
                {
                    // Uses the same encoding PrepareCtrlValue decodes: -1 is merge and 0 is a
                    // plain report row.
                    detailRow.setRepeatTimes(-1);
                }
                else
                {
                    detailRow.setRepeatTimes(0);
                }

                // Fixed height is the inverse of height adjust.
                detailRow.setFixedHeight(!this.chkHeightAdjust.Checked);

                // The picture setting is written only while height adjust is on, so the stored
                // value survives otherwise.
                if (this.chkHeightAdjust.Checked)
                    detailRow.PictureNotAdjustHeight = this.checkBoxPictureNotAdjustHeight.Checked;

                // Report mode always stores IsAutoAdjustRows as false.
                detailRow.IsAutoAdjustRows = false;
                detailRow.IsFixedOutputRow = this.chkFixedOutputRow.Checked;
                detailRow.FixedOutputRowCount = Convert.ToInt32(this.undFixedOutputRowCount.Value);

                if (!this.isSimpleDataGrid && this.radTypeReport.Checked && this.chkHeightAdjust.Checked)
                    detailRow.WholeRowFormFeedWhilePagination = this.checkBoxWholeRowFormFeedWhilePagination.Checked;
            }
            else if (this.radTypeNote.Checked)
            {
                // The path's root is the data grid; the code checks two slots of
                // getBackwardForwardRow, and each slot holding a detail row takes up one repeat on
                // the page.
                AbstractDataGrid adg = (AbstractDataGrid)eles[0].getRootPathComponent();
                AbstractRow[] rows = adg.getBackwardForwardRow();
                int rowCount = 0;

                if (rows != null && rows[0] != null && rows[0] is AbstractDetailRow)
                {
                    rowCount++;
                }

                if (rows != null && rows[1] != null && rows[1] is AbstractDetailRow)
                {
                    rowCount++;
                }

                // Example: both slots hold detail rows, so rowCount is 2; an entry of 2 gives 2 -
                // 2 < 1, so repeat is raised to 3 and the user is told the minimum.
                int repeat = int.Parse(this.nudRepeatTimes.Value.ToString());
                if (repeat - rowCount < 1)
                {
                    repeat = rowCount + 1;
                    StringBuilder sb = new StringBuilder();
                    sb.Append(ResManager.LoadKDString("由于承前过次占据了数据行，数据行每页重复次数至少必须是", "002024030006913", SubSystemType.NOTEPRINTING));
                    sb.Append(repeat);
                    sb.Append(ResManager.LoadKDString("。", "002024030014389", SubSystemType.NOTEPRINTING));
                    KDMessageBox.Show(sb.ToString());
                }
                detailRow.setRepeatTimes(repeat);
                // Note rows are always fixed height, and per-page fixed output rows are switched
                // off and zeroed.
                detailRow.setFixedHeight(true);
                detailRow.IsAutoAdjustRows = this.chkRowsAdjust.Checked;
                detailRow.IsFixedOutputRow = false;
                detailRow.FixedOutputRowCount = 0;
            }

            // The blank-marker values are stored in note mode and set to null in report mode.
            this.UpdateDGridProperty(detailRow, this.radTypeNote.Checked);
        }

        /// <summary>
        /// Also lets nudRepeatTimes accept 0, which PrepareCtrlValue assigns in report mode.
        /// </summary>
        private void radTypeReport_CheckedChanged(object sender, EventArgs e)
        {
            this.syncCtrlEnabled();
            this.nudRepeatTimes.Minimum = 0;
        }

        /// <summary>
        /// Raising Minimum to 1 lifts a current value of 0 up to 1, because NumericUpDown clamps
        /// Value to its range.
        /// </summary>
        private void radTypeNote_CheckedChanged(object sender, EventArgs e)
        {
            this.syncCtrlEnabled();
            this.nudRepeatTimes.Minimum = 1;
            this.undFixedOutputRowCount.Minimum = 0;
        }

        private void chkHeightAdjust_CheckedChanged(object sender, EventArgs e)
        {
            this.syncCtrlEnabled();
        }

        /// <summary>
        /// If BuildProperty on the index property returns false, the four marker controls are
        /// hidden; otherwise they are shown and loaded, with the text through Object2String and the
        /// index through Object2Int, which defaults to 0.
        /// </summary>
        private void InitDGridProperty(ReportOne.Common.Element.Grid.Biz.AbstractDetailRow detailRow)
        {
            if( !DRowBlankIdxProperty.Instance().BuildProperty(detailRow) )
            {
                this.lblNBlankDisplayIdx.Visible = false;
                this.lblNBlankDisplayText.Visible = false;
                this.textBoxBlankDisplay.Visible = false;
                this.numericUpDownBlankDisplayIdx.Visible = false;
            }
            else
            {
                this.lblNBlankDisplayIdx.Visible = true;
                this.lblNBlankDisplayText.Visible = true;
                this.textBoxBlankDisplay.Visible = true;
                this.numericUpDownBlankDisplayIdx.Visible = true;
                this.textBoxBlankDisplay.Text = ObjectUtils.Object2String(DRowBlankTextProperty.Instance().GetValue(detailRow));
                // Uses the widening helper because the loaded index can be 0, below the box's
                // designer Minimum of 1, and a plain assignment would throw.
                NumericUpDownSetValue(this.numericUpDownBlankDisplayIdx, ObjectUtils.Object2Int(DRowBlankIdxProperty.Instance().GetValue(detailRow), 0));
            }
        }

        /// <summary>
        /// Widens Minimum or Maximum to include the value before assigning it; for example, value 0
        /// with Minimum 1 sets Minimum to 0 and then Value to 0. A null control is ignored.
        /// </summary>
        private void NumericUpDownSetValue(NumericUpDown ctrl, decimal value)
        {
            if (ctrl == null)
                return;

            if (value < ctrl.Minimum)
                ctrl.Minimum = value;

            if (value > ctrl.Maximum)
                ctrl.Maximum = value;

            ctrl.Value = value;
        }

        /// <summary>
        /// Uses the same BuildProperty check as InitDGridProperty, so nothing is written for rows
        /// that have no marker controls shown.
        /// </summary>
        private void UpdateDGridProperty(ReportOne.Common.Element.Grid.Biz.AbstractDetailRow detailRow, bool isNote)
        {
            if (!DRowBlankIdxProperty.Instance().BuildProperty(detailRow))
                return;

            if (isNote)
            {
                DRowBlankTextProperty.Instance( ).SetValue(detailRow, this.textBoxBlankDisplay.Text);
                DRowBlankIdxProperty.Instance().SetValue(detailRow, this.numericUpDownBlankDisplayIdx.Value);
            }
            else
            {
                DRowBlankTextProperty.Instance().SetValue(detailRow, null);
                DRowBlankIdxProperty.Instance().SetValue(detailRow, null);
            }
        }
        /// <summary>
        /// The marker inputs are editable only in note mode while blank rows are still printed;
        /// suppressing blank rows resets them to the property's default text and index 1.
        /// </summary>
        private void NoteRelatedCtrl(bool isNote, bool notDisplayNull)
        {
            this.textBoxBlankDisplay.Enabled = isNote && !notDisplayNull;
            this.numericUpDownBlankDisplayIdx.Enabled = isNote && !notDisplayNull;

            if (notDisplayNull)
            {
                this.textBoxBlankDisplay.Text = ObjectUtils.Object2String(DRowBlankTextProperty.Instance().DefaultValue);
                this.numericUpDownBlankDisplayIdx.Value = 1;
            }
        }

        /// <summary>
        /// Enables or disables the marker inputs and resets their values as soon as the box is
        /// toggled, without rerunning the whole syncCtrlEnabled pass.
        /// </summary>
        private void chkRowsAdjust_CheckedChanged(object sender, EventArgs e)
        {
            this.NoteRelatedCtrl(this.radTypeNote.Checked, this.chkRowsAdjust.Checked);
        }

        /// <summary>
        /// Paint can fire many times, but ReLayout acts only on the first call.
        /// </summary>
        private void gbDataRow_Paint(object sender, PaintEventArgs e)
        {
            this.ReLayout(e.Graphics);
        }

        /// <summary>
        /// Set once ReLayout has run, even if it failed.
        /// </summary>
        bool reload = false;
        /// <summary>
        /// Builds two horizontal chains (layout type 0) with a 5-pixel gap, each starting at its
        /// label's current location: the index label followed by its box, then the text label
        /// followed by its box. Exceptions are swallowed and finally sets the flag, so layout is
        /// tried only once.
        /// </summary>
        private void ReLayout(Graphics g)
        {
            if (this.reload)
                return;

            try
            {
                LayoutCalcWinForm lastPath = new LayoutCalcWinForm(g, this.lblNBlankDisplayIdx.Location.X, this.lblNBlankDisplayIdx.Location.Y, 5, 0);
                lastPath.ReLayoutDevCtrl(this.lblNBlankDisplayIdx);
                lastPath.ReLayoutDevCtrl(this.numericUpDownBlankDisplayIdx);

                LayoutCalcWinForm firstPath = new LayoutCalcWinForm(g, this.lblNBlankDisplayText.Location.X, this.lblNBlankDisplayText.Location.Y, 5, 0);
                firstPath.ReLayoutDevCtrl(this.lblNBlankDisplayText);
                firstPath.ReLayoutDevCtrl(this.textBoxBlankDisplay);
            }
            catch (Exception)
            {
                ;
            }
            finally
            {
                this.reload = true;
            }
        }

        /// <summary>
        /// Places controls one after another by advancing a cursor (PosX or PosY) after each one.
        /// </summary>
        class LayoutCalc
        {
            public int PosX { get; private set; }
            public int PosY { get; private set; }
            public int CtrlDis { get; private set; }
            public Graphics MeasureGraphics { get; private set; }
            public int LayoutType { get; private set; }

            public LayoutCalc(Graphics graphics, int posX, int posY, int ctrlDis, int layoutType)
            {
                this.PosX = posX;
                this.PosY = posY;
                this.CtrlDis = ctrlDis;
                this.MeasureGraphics = graphics;
                this.LayoutType = layoutType;
            }
            /// <summary>
            /// Measures the text padded with one space on each side, adds 1 to both sizes, lets
            /// setSizeAct adjust the size, places the control at the cursor, then moves the cursor
            /// by CtrlDis plus the width (type 0) or the height. Example: a label at X 300 that is
            /// 67 wide and measures 60 stays 67 wide, so the next control goes to 300 + 5 + 67 =
            /// 372.
            /// </summary>
            protected void AdjustCtrlLayout(Func<string> getDisplayFunc, Func<Font> getFontFunc, Func<Size, Size> setSizeAct, Action<Point> setPosAct)
            {
                string text = string.Format(" {0} ", getDisplayFunc());
                Font widgetFont = getFontFunc();
                System.Drawing.Size size = this.MeasureGraphics.MeasureString(text, widgetFont).ToSize();
                size.Height += 1;
                size.Width += 1;
                size = setSizeAct(size);
                Point point = new Point(this.PosX, this.PosY);
                setPosAct(point);
                if (this.LayoutType == 0)
                    this.PosX += this.CtrlDis + size.Width;
                else
                    this.PosY += this.CtrlDis + size.Height;
            }
        }

        class LayoutCalcWinForm : LayoutCalc
        {
            public LayoutCalcWinForm(Graphics graphics, int posX, int posY, int ctrlDis, int layoutType)
                : base(graphics, posX, posY, ctrlDis, layoutType)
            {
            }
            /// <summary>
            /// Only ever grows a control: the measured size is raised to the control's current
            /// width and height before it is applied, and the control is moved to the cursor.
            /// </summary>
            public void ReLayoutDevCtrl(Control ctrl)
            {
                AdjustCtrlLayout(
                    () => ctrl.Text,
                    () => ctrl.Font,
                    size =>
                    {
                        if (size.Width < ctrl.Size.Width)
                            size.Width = ctrl.Size.Width;

                        if (size.Height < ctrl.Size.Height)
                            size.Height = ctrl.Size.Height;

                        ctrl.Size = size;
                        return size;
                    },
                    point => ctrl.Location = point
                    );
            }
        }
    }
}
