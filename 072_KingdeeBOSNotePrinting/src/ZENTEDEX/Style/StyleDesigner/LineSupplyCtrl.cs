/*
 * This WinForms panel lets the user pick one border's colour, pen (dash) style and line style. The
 * constructor builds the controls and fills a five-entry pen list and a ten-entry line-style list.
 * It also prepares a scratch StyleAttributes and a BorderRender, which are used only to draw
 * preview lines. showValue loads one border position from a StyleAttributes into the three
 * controls, with black, the first pen style and a single line as fallbacks. The getters turn the
 * selected names back into objects. The line-style list is drawn with the currently selected pen
 * style, so changing the pen selection repaints it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Kingdee.BOS.Resource;
using Kingdee.BOS.NotePrinting.Ctrl.Common;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Render;
using Kingdee.BOS.NotePrinting.Ctrl;

namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleDesigner
{
    public class LineSupplyCtrl : KDPanel
    {
        private GroupBox gbLine;
        private ListBox lbLineStyle;
        private Label lblLineStyle;
        private ComboBox cbPenStyle;
        private Label lblPenStyle;
        private Button btnSelectColor;
        private TextBox txbSelectedColor;
        private ColorDialog colorDialog;
        private Label lblColor;
        /// <summary>
        /// This scratch attribute set is reused by every lbLineStyle_DrawItem call, which
        /// overwrites only its TOP border each time.
        /// </summary>
        private StyleAttributes m_StyleAttributesTemp = null;
        private BorderRender m_BorderRender = null;
        /// <summary>
        /// It is passed to m_BorderRender.draw for every line-style preview.
        /// </summary>
        private BorderRender.BorderInfo m_BorderInfo = null;

        public LineSupplyCtrl()
        {
            // The controls must exist before BindControls fills and selects them.
            InitializeComponent();
            BindControls();
            m_StyleAttributesTemp = Styles.getDefaultSA();
            m_BorderRender = new BorderRender();
            m_BorderInfo = new BorderRender.BorderInfo(2);
        }

        private void InitializeComponent()
        {
            this.gbLine = new System.Windows.Forms.GroupBox();
            this.lbLineStyle = new System.Windows.Forms.ListBox();
            this.lblLineStyle = new System.Windows.Forms.Label();
            this.cbPenStyle = new System.Windows.Forms.ComboBox();
            this.lblPenStyle = new System.Windows.Forms.Label();
            this.btnSelectColor = new System.Windows.Forms.Button();
            this.txbSelectedColor = new System.Windows.Forms.TextBox();
            this.lblColor = new System.Windows.Forms.Label();
            this.colorDialog = new System.Windows.Forms.ColorDialog();
            this.gbLine.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbLine
            // 
            this.gbLine.Controls.Add(this.lbLineStyle);
            this.gbLine.Controls.Add(this.lblLineStyle);
            this.gbLine.Controls.Add(this.cbPenStyle);
            this.gbLine.Controls.Add(this.lblPenStyle);
            this.gbLine.Controls.Add(this.btnSelectColor);
            this.gbLine.Controls.Add(this.txbSelectedColor);
            this.gbLine.Controls.Add(this.lblColor);
            this.gbLine.Dock = System.Windows.Forms.DockStyle.Left;
            this.gbLine.Location = new System.Drawing.Point(0, 0);
            this.gbLine.Name = "gbLine";
            this.gbLine.Size = new System.Drawing.Size(150, 320);
            this.gbLine.TabIndex = 4;
            this.gbLine.TabStop = false;
            this.gbLine.Text = ResManager.LoadKDString("线条", "002024030006589", SubSystemType.NOTEPPRINTING);
            // 
            // lbLineStyle
            // 
            this.lbLineStyle.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.lbLineStyle.FormattingEnabled = true;
            this.lbLineStyle.ItemHeight = 12;
            this.lbLineStyle.Location = new System.Drawing.Point(12, 130);
            this.lbLineStyle.Name = "lbLineStyle";
            this.lbLineStyle.Size = new System.Drawing.Size(130, 160);
            this.lbLineStyle.TabIndex = 1;
            this.lbLineStyle.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.lbLineStyle_DrawItem);
            this.lbLineStyle.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.lbLineStyle_MeasureItem);
            // 
            // lblLineStyle
            // 
            this.lblLineStyle.AutoSize = true;
            this.lblLineStyle.Location = new System.Drawing.Point(10, 115);
            this.lblLineStyle.Name = "lblLineStyle";
            this.lblLineStyle.Size = new System.Drawing.Size(29, 12);
            this.lblLineStyle.TabIndex = 1;
            this.lblLineStyle.Text = ResManager.LoadKDString("线型", "002024030006592", SubSystemType.NOTEPPRINTING);
            // 
            // cbPenStyle
            // 
            this.cbPenStyle.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.cbPenStyle.DropDownHeight = 120;
            this.cbPenStyle.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPenStyle.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cbPenStyle.FormattingEnabled = true;
            this.cbPenStyle.IntegralHeight = false;
            this.cbPenStyle.Location = new System.Drawing.Point(12, 82);
            this.cbPenStyle.Name = "cbPenStyle";
            this.cbPenStyle.Size = new System.Drawing.Size(130, 22);
            this.cbPenStyle.TabIndex = 1;
            this.cbPenStyle.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.cbPenStyle_DrawItem);
            this.cbPenStyle.DropDown += new System.EventHandler(this.cbPenStyle_DropDown);
            this.cbPenStyle.MeasureItem += new System.Windows.Forms.MeasureItemEventHandler(this.cbPenStyle_MeasureItem);
            this.cbPenStyle.SelectedIndexChanged += new EventHandler(cbPenStyle_SelectedIndexChanged);
            // 
            // lblPenStyle
            // 
            this.lblPenStyle.AutoSize = true;
            this.lblPenStyle.Location = new System.Drawing.Point(10, 67);
            this.lblPenStyle.Name = "lblPenStyle";
            this.lblPenStyle.Size = new System.Drawing.Size(29, 12);
            this.lblPenStyle.TabIndex = 1;
            this.lblPenStyle.Text = ResManager.LoadKDString("笔型", "002024030006595", SubSystemType.NOTEPPRINTING);
            // 
            // btnSelectColor
            // 
            this.btnSelectColor.Location = new System.Drawing.Point(114, 34);
            this.btnSelectColor.Name = "btnSelectColor";
            this.btnSelectColor.Size = new System.Drawing.Size(32, 23);
            this.btnSelectColor.TabIndex = 1;
            this.btnSelectColor.Text = "...";
            this.btnSelectColor.UseVisualStyleBackColor = true;
            this.btnSelectColor.Click += new System.EventHandler(this.btnSelectColor_Click);
            // 
            // txbSelectedColor
            // 
            this.txbSelectedColor.Location = new System.Drawing.Point(12, 35);
            this.txbSelectedColor.Name = "txbSelectedColor";
            this.txbSelectedColor.ReadOnly = true;
            this.txbSelectedColor.Size = new System.Drawing.Size(100, 21);
            this.txbSelectedColor.TabIndex = 1;
            // 
            // lblColor
            // 
            this.lblColor.AutoSize = true;
            this.lblColor.Location = new System.Drawing.Point(10, 20);
            this.lblColor.Name = "lblColor";
            this.lblColor.Size = new System.Drawing.Size(29, 12);
            this.lblColor.TabIndex = 1;
            this.lblColor.Text = ResManager.LoadKDString("颜色", "002024030006598", SubSystemType.NOTEPPRINTING);
            // 
            // LineSupplyCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.Controls.Add(this.gbLine);
            this.Name = "LineSupplyCtrl";
            this.Size = new System.Drawing.Size(150, 320);
            this.gbLine.ResumeLayout(false);
            this.gbLine.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Items are stored as plain name strings, and the getters convert SelectedItem text back
        /// through PenStyle.getPenStyle and LineStyle.getLineStyle, so every name must be one those
        /// lookups accept.
        /// </summary>
        private void BindControls()
        {
            // The colour is kept as the text box's back colour, and getLineColor reads it from
            // there, so black is the default choice.
            txbSelectedColor.BackColor = Color.Black;
            List<string> array = new List<string>();
            array.Add("Solid");
            array.Add("DashDotDot");
            array.Add("DashDot");
            array.Add("Dash");
            array.Add("Dot");
            cbPenStyle.DataSource = array;

            // Index 0 in both lists (Solid, Single) matches the fallbacks showValue uses for
            // unsure values.
            cbPenStyle.SelectedIndex = 0;
            lbLineStyle.Items.Add("Single");
            lbLineStyle.Items.Add("DoubleA");
            lbLineStyle.Items.Add("TrigramSolid");
            lbLineStyle.Items.Add("Width4");
            lbLineStyle.Items.Add("Width5");
            lbLineStyle.Items.Add("Width6");
            lbLineStyle.Items.Add("Width7");
            lbLineStyle.Items.Add("Width8");
            lbLineStyle.Items.Add("Width9");
            lbLineStyle.Items.Add("Width10");
            lbLineStyle.SelectedIndex = 0;
        }

        private string getWidthString(LineStyle ls)
        {
            // For example, a line style of width 3 gives "(3)".
            return string.Format("({0})", ls.getWidth().ToString());
        }

        /// <summary>
        /// The three unsure flags are read from the slots that match the position; any position
        /// other than the five named ones takes the DIAGONALRIGHT branch.
        /// </summary>
        public void showValue(StyleAttributes sa, Position position)
        {
            bool isLineColorUnsure, isPenStyleUnsure, isLineStyleUnsure;
            if (Position.LEFT == position)
            {
                isLineColorUnsure = sa.isUnsureValue(ShareStyleAttributes.BORDER_LEFT_COLOR);
                isPenStyleUnsure = sa.isUnsureValue(ShareStyleAttributes.BORDER_LEFT_PENSTYLE);
                // A NULL_LINE border counts as unsure, so a border with no line shows the
                // single-line default.
                isLineStyleUnsure = sa.isUnsureValue(ShareStyleAttributes.BORDER_LEFT_LINESTYLE) || sa.getBorderLineStyle(position) == LineStyle.NULL_LINE;
            }
            else if (Position.RIGHT == position)
            {
                isLineColorUnsure = sa.isUnsureValue(ShareStyleAttributes.BORDER_RIGHT_COLOR);
                isPenStyleUnsure = sa.isUnsureValue(ShareStyleAttributes.BORDER_RIGHT_PENSTYLE);
                isLineStyleUnsure = sa.isUnsureValue(ShareStyleAttributes.BORDER_RIGHT_LINESTYLE) || sa.getBorderLineStyle(position) == LineStyle.NULL_LINE;
            }
            else if (Position.TOP == position)
            {
                isLineColorUnsure = sa.isUnsureValue(ShareStyleAttributes.BORDER_TOP_COLOR);
                isPenStyleUnsure = sa.isUnsureValue(ShareStyleAttributes.BORDER_TOP_PENSTYLE);
                isLineStyleUnsure = sa.isUnsureValue(ShareStyleAttributes.BORDER_TOP_LINESTYLE) || sa.getBorderLineStyle(position) == LineStyle.NULL_LINE;
            }
            else if (Position.BOTTOM == position)
            {
                isLineColorUnsure = sa.isUnsureValue(ShareStyleAttributes.BORDER_BOTTOM_COLOR);
                isPenStyleUnsure = sa.isUnsureValue(ShareStyleAttributes.BORDER_BOTTOM_PENSTYLE);
                isLineStyleUnsure = sa.isUnsureValue(ShareStyleAttributes.BORDER_BOTTOM_LINESTYLE) || sa.getBorderLineStyle(position) == LineStyle.NULL_LINE;
            }
            else if (Position.DIAGONALLEFT == position)
            {
                isLineColorUnsure = sa.isUnsureValue(ShareStyleAttributes.BORDER_DIAGONALLEFT_COLOR);
                isPenStyleUnsure = sa.isUnsureValue(ShareStyleAttributes.BORDER_DIAGONALLEFT_PENSTYLE);
                isLineStyleUnsure = sa.isUnsureValue(ShareStyleAttributes.BORDER_DIAGONALLEFT_LINESTYLE) || sa.getBorderLineStyle(position) == LineStyle.NULL_LINE;
            }
            else
            {
                isLineColorUnsure = sa.isUnsureValue(ShareStyleAttributes.BORDER_DIAGONALRIGHT_COLOR);
                isPenStyleUnsure = sa.isUnsureValue(ShareStyleAttributes.BORDER_DIAGONALRIGHT_PENSTYLE);
                isLineStyleUnsure = sa.isUnsureValue(ShareStyleAttributes.BORDER_DIAGONALRIGHT_LINESTYLE) || sa.getBorderLineStyle(position) == LineStyle.NULL_LINE;
            }

            if (isLineColorUnsure)
            {
                txbSelectedColor.BackColor = Color.Black;
            }
            else
            {
                txbSelectedColor.BackColor = sa.getBorderColor(position);
            }
            // When a value is unsure, the controls show their defaults rather than keeping the
            // previous border's choice.
            if (isPenStyleUnsure)
            {
                cbPenStyle.SelectedIndex = 0;
            }
            else
            {
                cbPenStyle.SelectedItem = sa.getBorderPenStyle(position).getName();
            }
            if (isLineStyleUnsure)
            {
                lbLineStyle.SelectedItem = LineStyle.SINGLE_LINE.getName();
            }
            else
            {
                lbLineStyle.SelectedItem = sa.getBorderLineStyle(position).getName();
            }
        }

        public Color getLineColor()
        {
            return txbSelectedColor.BackColor;
        }

        /// <summary>
        /// This requires a selected item; the selected name is looked up again on every call.
        /// </summary>
        public PenStyle getPenStyle()
        {
            return PenStyle.getPenStyle(cbPenStyle.SelectedItem.ToString());
        }

        public LineStyle getLineStyle()
        {
            return LineStyle.getLineStyle(lbLineStyle.SelectedItem.ToString());
        }

        private void cbPenStyle_DrawItem(object sender, DrawItemEventArgs e)
        {
            // An index of -1 means there is no item to draw, so nothing is painted.
            if (e.Index == -1)
                return;
            // 描绘背景
            e.DrawBackground();

            string penStyleName = cbPenStyle.Items[e.Index].ToString();
            PenStyle penStyle = PenStyle.getPenStyle(penStyleName);
            Pen pen = penStyle.GetPen(1);
            // The sample line runs from 10 px inside the left edge to 20 px before the right edge,
            // at mid-height; for bounds (0,16,130,16) that is (10,24) to (110,24).
            float tempX = e.Bounds.X + 10;
            float tempY = e.Bounds.Y + e.Bounds.Height / 2;
            float tempX1 = e.Bounds.X + e.Bounds.Width - 20;
            float tempY1 = tempY;
            e.Graphics.DrawLine(pen, tempX, tempY, tempX1, tempY1);
            e.DrawFocusRectangle();
            // The pen returned by GetPen(1) is disposed here after drawing.
            if (pen != null)
                pen.Dispose();
        }

        private void cbPenStyle_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            e.ItemHeight = 16;
        }

        private void lbLineStyle_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Every preview uses the pen currently selected in cbPenStyle, which is why
            // cbPenStyle_SelectedIndexChanged refreshes this list.
            if (cbPenStyle.SelectedIndex == -1)
                return;
            // 描绘背景
            e.DrawBackground();
            string penStyleName = cbPenStyle.SelectedItem.ToString();
            PenStyle penStyle = PenStyle.getPenStyle(penStyleName);
            string lineStyleName = lbLineStyle.Items[e.Index].ToString();
            LineStyle lineStyle = LineStyle.getLineStyle(lineStyleName);
            // Only the TOP border of the scratch attributes is set, and a new Style is built from
            // them on each draw.
            m_StyleAttributesTemp.setBorderColor(Position.TOP, Color.Black);
            m_StyleAttributesTemp.setBorderPenStyle(Position.TOP, penStyle);
            m_StyleAttributesTemp.setBorderLineStyle(Position.TOP, lineStyle);

            Graphics g = e.Graphics;
            // The item is inset for the preview; for bounds (0,20,130,20) the rectangle is x 10, y
            // 30, width 90, height 10.
            RectangleF rt = new RectangleF(
                e.Bounds.X + 10,
                e.Bounds.Y + 10,
                e.Bounds.Width - 40,
                e.Bounds.Height - 10
                );
            m_BorderRender.draw(g, rt, m_BorderInfo, Styles.getStyle(m_StyleAttributesTemp));

            // 显示宽度
            string width = getWidthString(lineStyle);
            using (SolidBrush sb = new SolidBrush(e.ForeColor))
            {
                // The x position rt.Width + 10 is measured from the control's left edge; for a
                // 130-px-wide item the width text starts at 100, 3 px below the item top.
                PointF p = new PointF(rt.Width + 10, e.Bounds.Y + 3);
                e.Graphics.DrawString(width, e.Font, sb, p);
            }
            e.DrawFocusRectangle();
        }

        private void lbLineStyle_MeasureItem(object sender, MeasureItemEventArgs e)
        {
            // With 20 px per item, the preview rectangle's 10 px inset leaves a 10-px-high drawing
            // area.
            e.ItemHeight = 20;
        }

        private void cbPenStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            lbLineStyle.Refresh();
        }

        private void btnSelectColor_Click(object sender, EventArgs e)
        {
            // The dialog opens on the current colour, and cancelling leaves the choice unchanged.
            colorDialog.Color = txbSelectedColor.BackColor;
            if (colorDialog.ShowDialog() == DialogResult.OK)
            {
                txbSelectedColor.BackColor = colorDialog.Color;
            }
        }

        private void cbPenStyle_DropDown(object sender, EventArgs e)
        {
        }


    }
}
