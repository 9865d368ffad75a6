/*
 * Property panel for selected layout grid rows. It combines a HeightWidthPane, where only the
 * height is editable, with check boxes for height auto-fit, every-page display, nested text
 * auto-fit and leaving pictures out of auto-fit. PrepareCtrlValue loads the controls using the
 * first selected row as the reference, and updateElementValue writes the control states back to
 * one row path. The CheckedChanged handlers keep the boxes consistent: height auto-fit and
 * every-page display cannot both be on, and text auto-fit and the picture option depend on height
 * auto-fit. These handlers also fire on programmatic changes, so the order of assignments in
 * PrepareCtrlValue matters.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;
using Kingdee.BOS.Resource;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.LayoutGrid;
using KDMessageBox = Kingdee.BOS.WinForm.KDMessageBox;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Grid.RowCol
{
    public class PanelLGridRow : AbstractPropertyPanel
    {
        private HeightWidthPane _heightWidthPane;
        /// <summary>
        /// Checked means the row is not fixed height; updateElementValue stores the inverse through
        /// setFixedHeight.
        /// </summary>
        private CheckBox _chkHeightAdjust;
        private CheckBox _chkEveryPageShow;
        private CheckBox _chkTextAdjust;
        /// <summary>
        /// This box is meaningful only while height auto-fit is checked; the height auto-fit
        /// handler disables and clears it otherwise.
        /// </summary>
        private CheckBox chkPictureNotAdjustHeight;

        public PanelLGridRow()
        {
            init();
        }

        private void init()
        {           
            _heightWidthPane = new HeightWidthPane();
            this.SuspendLayout();
            // 
            // _heightWidthPane
            // 
            this._heightWidthPane.Dock = DockStyle.Top;
            this._heightWidthPane.Location = new Point(0, 0);
            this._heightWidthPane.Name = "_heightWidthPane";
            this._heightWidthPane.Size = new Size(490, 75);
            this._heightWidthPane.TabIndex = 0;
            this._heightWidthPane.setPromptText(ResManager.LoadKDString("说明：此处只供设置行的高度，宽度由各列宽度决定。", "002024030006928", SubSystemType.RPT));
            // 
            // _chkHeightAdjust
            // 
            this._chkHeightAdjust = new CheckBox();
            this._chkEveryPageShow = new CheckBox();
            this._chkTextAdjust = new CheckBox();
            this.chkPictureNotAdjustHeight = new CheckBox();
            this._chkHeightAdjust.AutoSize = true;
            this._chkHeightAdjust.Location = new Point(17, 85);
            this._chkHeightAdjust.Name = "chkHeightAdjust";
            this._chkHeightAdjust.Size = new Size(84, 16);
            this._chkHeightAdjust.TabIndex = 1;
            this._chkHeightAdjust.Text = ResManager.LoadKDString("行高自适应", "002024030006904", SubSystemType.RPT);
            this._chkHeightAdjust.UseVisualStyleBackColor = true;
            this._chkHeightAdjust.Visible = true;
            // Each of the first three boxes gets a handler that enforces the rules between them.
            // The picture box has none, and its enabled state is set from the height auto-fit
            // handler and PrepareCtrlValue.
            this._chkHeightAdjust.CheckedChanged += new EventHandler(this._chkHeightAdjust_CheckedChanged);
            // 
            // _chkEveryPageShow
            // 
            this._chkEveryPageShow.AutoSize = true;
            this._chkEveryPageShow.Location = new Point(17, 110);
            this._chkEveryPageShow.Name = "chkEveryPageShow";
            this._chkEveryPageShow.Size = new Size(84, 16);
            this._chkEveryPageShow.TabIndex = 1;
            this._chkEveryPageShow.Text = ResManager.LoadKDString("每页出现", "002024030006916", SubSystemType.RPT);
            this._chkEveryPageShow.UseVisualStyleBackColor = true;
            this._chkEveryPageShow.Visible = true;
            this._chkEveryPageShow.CheckedChanged += new EventHandler(this._chkEveryPageShow_CheckedChanged);
            // 
            // chkTextAdjust
            // 
            this._chkTextAdjust.AutoSize = true;
            this._chkTextAdjust.Location = new Point(180, 85);
            this._chkTextAdjust.Name = "chkTextAdjust";
            this._chkTextAdjust.Size = new Size(84, 16);
            this._chkTextAdjust.TabIndex = 1;
            this._chkTextAdjust.Text = ResManager.LoadKDString("嵌套文本自适应", "002024000004717", SubSystemType.RPT);
            this._chkTextAdjust.UseVisualStyleBackColor = true;
            this._chkTextAdjust.Visible = true;
            this._chkTextAdjust.CheckedChanged += new EventHandler(this._chkTextAdjust_CheckedChanged);
            // chkPictureNotAdjustHeight
            this.chkPictureNotAdjustHeight.AutoSize = true;
            this.chkPictureNotAdjustHeight.Location = new Point(17, 135);
            this.chkPictureNotAdjustHeight.Name = "chkTextAdjust";
            this.chkPictureNotAdjustHeight.Size = new Size(84, 16);
            this.chkPictureNotAdjustHeight.TabIndex = 1;
            this.chkPictureNotAdjustHeight.Text = ResManager.LoadKDString("图片不参与行高自适应计算", "002024000005357", SubSystemType.RPT);
            this.chkPictureNotAdjustHeight.UseVisualStyleBackColor = true;
            this.chkPictureNotAdjustHeight.Visible = true;
            // 
            // PanelLGridRow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.Controls.Add(this._heightWidthPane);
            this.Controls.Add(this._chkHeightAdjust);
            this.Controls.Add(this._chkEveryPageShow);
            this.Controls.Add(this._chkTextAdjust);
            this.Controls.Add(this.chkPictureNotAdjustHeight);
            this.Name = "PanelLGridRow";
            this.ResumeLayout(false);            
        }

        public override string GetTitle()
        {
            return ResManager.LoadKDString("行", "002024030012220", SubSystemType.RPT);
        }

        /// <summary>
        /// The width box shows the grid's total width and is disabled. The first path gives the
        /// grid and the reference row, so eps needs at least one entry.
        /// </summary>
        public override void PrepareCtrlValue(ElementPath[] eps)
        {
            LayoutGrid g = (LayoutGrid)eps[0].getRootPathComponent();
            LayoutGridRow r = (LayoutGridRow)eps[0].getLastPathComponent();

            _heightWidthPane.clearState();
            _heightWidthPane.setWidthCtrlEnabled(false);
            _heightWidthPane.setHeightCtrlEnabled(true);
            _heightWidthPane.setWidthValue(g.getWidthLom());
            int intHeight = r.getHeightLom();
            bool isHeightDiff = false;
            bool isTextAdjustDiff = false;

            bool isHeightAdjustChecked = !r.isFixedHeight();
            bool isEveryPageShowChecked = r.isEveryPageShow();
            bool isTextAdjust = r.IsTextAdjustHeight;

            // Every-page is cleared before height auto-fit is set. If it were still checked from
            // an earlier selection, setting auto-fit to true would raise the conflict message and
            // uncheck auto-fit.
            _chkEveryPageShow.Checked = false;
            // Changing this value fires _chkHeightAdjust_CheckedChanged, which enables the text
            // and picture boxes, or disables and clears them.
            _chkHeightAdjust.Checked = isHeightAdjustChecked;
            // If the row has auto-fit on, this assignment triggers the every-page handler, which
            // shows the message and unchecks every-page again.
            _chkEveryPageShow.Checked = isEveryPageShowChecked;
            // If height auto-fit is off, setting this to true triggers the text handler, which
            // shows a message and clears the box.
            _chkTextAdjust.Checked = r.IsTextAdjustHeight;

            //是否有行是行高自适应
            bool isHasHeightAdjust = false;
            
            // The loop starts at 1 because eps[0] is the reference, and each flag is set at most
            // once. For example, heights 20, 20 and 25 set isHeightDiff at i = 2, so the height
            // box shows -1.
            for (int i = 1; i < eps.Length; i++)
            {
                r = (LayoutGridRow)eps[i].getLastPathComponent();

                if (!isHeightDiff && intHeight != r.getHeightLom())
                {
                    isHeightDiff = true;
                }

                // This flags a row whose auto-fit setting differs from the first row's.
                if (!isHasHeightAdjust && isHeightAdjustChecked != !r.isFixedHeight())
                {
                    isHasHeightAdjust = true;
                }

                if (!isTextAdjustDiff && isTextAdjust != r.IsTextAdjustHeight)
                {
                    isTextAdjustDiff = true;
                }
            }

            if (isHeightDiff)
            {
                _heightWidthPane.setHeightValue(-1);
            }
            else
            {
                _heightWidthPane.setHeightValue(intHeight);
            }

            // A mixed text auto-fit setting is shown as unchecked, whereas a mixed height is shown
            // as -1.
            if (isTextAdjustDiff)
            {
                _chkTextAdjust.Checked = false;
            }
            // After the loop, r refers to the last selected row. So the picture value comes from
            // that row, while the enabled state follows the first row's auto-fit.
            if (isHeightAdjustChecked)
            {
                this.chkPictureNotAdjustHeight.Enabled = true;
                this.chkPictureNotAdjustHeight.Checked = r.PictureNotAdjustHeight;
            }
            else
            {
                this.chkPictureNotAdjustHeight.Enabled = false;
                this.chkPictureNotAdjustHeight.Checked = false;
            }
        }

        /// <summary>
        /// Every check box state is written to the row whether or not it was touched, so with
        /// several rows selected each row receives the displayed states. Only the height is guarded
        /// by the edited flag.
        /// </summary>
        protected override void updateElementValue(ElementPath elePath)
        {
            // The path's last component must be a LayoutGridRow, or the cast throws.
            AbstractRow r = (LayoutGridRow)elePath.getLastPathComponent();

            if (_heightWidthPane.isHeightCtrlEdited())
            {
                r.setHeightLom(_heightWidthPane.getHeightValue());
            }

            r.setFixedHeight(!_chkHeightAdjust.Checked);
            r.setEveryPageShow(_chkEveryPageShow.Checked);
            r.IsTextAdjustHeight = _chkTextAdjust.Checked;
            // The picture option is saved only while auto-fit is checked; otherwise the row keeps
            // its earlier value.
            if (_chkHeightAdjust.Checked)
            {
                r.PictureNotAdjustHeight = this.chkPictureNotAdjustHeight.Checked;
            }
        }

        /// <summary>
        /// When auto-fit and every-page are both checked, auto-fit is unchecked. That re-enters
        /// this handler, which takes the else branch and disables and clears the dependent boxes,
        /// and the else branch then runs again in the outer call.
        /// </summary>
        private void _chkHeightAdjust_CheckedChanged(object sender, EventArgs e)
        {
            if (_chkHeightAdjust.Checked && _chkEveryPageShow.Checked)
            {
                KDMessageBox.Show(ResManager.LoadKDString("布局表格的行不支持行高自适应与每页出现同时设置", "002024000003145", SubSystemType.RPT));
                _chkHeightAdjust.Checked = false;
            }
            if (_chkHeightAdjust.Checked)
            {
                _chkTextAdjust.Enabled = true;
                this.chkPictureNotAdjustHeight.Enabled = true;
            }
            else
            {
                _chkTextAdjust.Enabled = false;
                _chkTextAdjust.Checked = false;
                this.chkPictureNotAdjustHeight.Enabled = false;
                this.chkPictureNotAdjustHeight.Checked = false;
            }
        }

        /// <summary>
        /// This is the same conflict check from the every-page side. Whichever box was just checked
        /// is the one cleared.
        /// </summary>
        private void _chkEveryPageShow_CheckedChanged(object sender, EventArgs e)
        {
            if (_chkHeightAdjust.Checked && _chkEveryPageShow.Checked)
            {
                KDMessageBox.Show(ResManager.LoadKDString("布局表格的行不支持行高自适应与每页出现同时设置", "002024000003145", SubSystemType.RPT));
                _chkEveryPageShow.Checked = false;
            }
        }

        /// <summary>
        /// This mainly guards programmatic changes, since the box is disabled while height auto-fit
        /// is off.
        /// </summary>
        private void _chkTextAdjust_CheckedChanged(object sender, EventArgs e)
        {
            if (!_chkHeightAdjust.Checked && _chkTextAdjust.Checked)
            {
                KDMessageBox.Show(ResManager.LoadKDString("嵌套文本自适应需和行高自适应一起使用", "002024000008042", SubSystemType.RPT));
                _chkTextAdjust.Checked = false;
            }
        }
    }
}
