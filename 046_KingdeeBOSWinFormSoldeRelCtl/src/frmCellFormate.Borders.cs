using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.WinForm.Ctrl;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Kingdee.BOS.WinForm.SoldeRelCtl
{

    /// <summary>
    ///  Cell格式化窗口
    /// </summary>
	public partial class frmCellFormate: KDDynamicForm
	{
        #region 无框线
        //无框线
        private void btnNoBorder_Click(object sender, EventArgs e)
        {
            //加框线的时候标签可用
            btnHorizontalUp.Enabled = true;
            btnHorizontalDown.Enabled = true;
            btnVerticalLeft.Enabled = true;
            btnVerticalRight.Enabled = true;
            //初始化标签可用性
            btnHorizontalMid.Enabled = currWorkBook.Selection.RowCount > 1 ? true : false;
            // The middle buttons only make sense when the selection spans more than one row or
            // column, so they are re-enabled only then. A single-row selection keeps
            // btnHorizontalMid disabled.
            btnVerticalMid.Enabled = currWorkBook.Selection.ColumnCount > 1 ? true : false;

            // Every edge is switched off, whatever was set before, so that
            // ResetBorderColorByBorderLine repaints none of them when the style or colour changes
            // later.
            blnHBorderTop = false;
            blnHBorderMid = false;
            blnHBorderBottom = false;
            blnVBorderLeft = false;
            blnVBorderMid = false;
            blnVBorderRight = false;

            // An edge that is off is drawn in its label's own BackColor, so it blends into the
            // preview. ShowBorder still takes the width and dash style from the current list
            // selection, and it stores that colour in the edge's fields.
            ShowBorder("HorizontalTop", this.lblHBorderTop.BackColor);
            ShowBorder("HorizontalMid", this.lblHBorderMid.BackColor);
            ShowBorder("HorizontalBottom", this.lblHBorderBottom.BackColor);
            ShowBorder("VerticalLeft", this.lblVBorderLeft.BackColor);
            ShowBorder("VerticalMid", this.lblVBorderMid.BackColor);
            ShowBorder("VerticalRight", this.lblVBorderRight.BackColor);

            // Focus moves along the button row: None, Outer, Inner, Top, Middle row, Bottom, Left,
            // Middle column, Right, then back to None. Each handler passes focus to the next one.
            this.btnOutBorder.Focus();
            IsBorderTabChanged = true;
        }

        //外边框
        private void btnOutBorder_Click(object sender, EventArgs e)
        {
            // Index 0 is the "None" entry added by InitLineType. Any other style turns the four
            // outer edges on, and "None" turns them off. This keeps the flags in step with what
            // the preview shows.
            if (lstBorderLine.SelectedIndex != 0)
            {
                //加框线的时候内部框线不可用
                btnHorizontalUp.Enabled = false;
                btnHorizontalDown.Enabled = false;
                btnVerticalLeft.Enabled = false;
                btnVerticalRight.Enabled = false;
                // The cast requires borderLineColor.EditValue to hold a Color. If that colour is
                // Color.Empty, for example just after InitLineColor, ShowBorder draws the line in
                // black.
                ShowBorder("HorizontalTop", (Color)this.borderLineColor.EditValue);
                ShowBorder("HorizontalBottom", (Color)this.borderLineColor.EditValue);
                ShowBorder("VerticalLeft", (Color)this.borderLineColor.EditValue);
                ShowBorder("VerticalRight", (Color)this.borderLineColor.EditValue);

                // The flags are set after drawing. ResetBorderColorByBorderLine later repaints
                // only the edges whose flag is true.
                blnHBorderTop = true;
                blnHBorderBottom = true;
                blnVBorderLeft = true;
                blnVBorderRight = true;
            }
            else
            {
                //加框线的时候标签可用
                btnHorizontalUp.Enabled = true;
                btnHorizontalDown.Enabled = true;
                btnVerticalLeft.Enabled = true;
                btnVerticalRight.Enabled = true;
                // Turning the edges off repaints them in each label's background colour instead of
                // removing the line controls.
                ShowBorder("HorizontalTop", this.lblHBorderTop.BackColor);
                ShowBorder("HorizontalBottom", this.lblHBorderBottom.BackColor);
                ShowBorder("VerticalLeft", this.lblVBorderLeft.BackColor);
                ShowBorder("VerticalRight", this.lblVBorderRight.BackColor);

                blnHBorderTop = false;
                blnHBorderBottom = false;
                blnVBorderLeft = false;
                blnVBorderRight = false;
            }
            this.btnInBorder.Focus();
            IsBorderTabChanged = true;
        }

        //内边框
        private void btnInBorder_Click(object sender, EventArgs e)
        {
            //当选定区域的行数大于1时，可设置行中部框线，否则无用
            if (currWorkBook.Selection.RowCount > 1)
            {
                // The middle-row edge is handled only inside the multi-row branch. For a 1×3
                // selection, just the middle-column branch below runs, and blnHBorderMid keeps its
                // earlier value.
                if (lstBorderLine.SelectedIndex != 0)
                {
                    //加框线的时候行中间框线不可用
                    btnHorizontalMid.Enabled = false;
                    ShowBorder("HorizontalMid", (Color)this.borderLineColor.EditValue);
                    blnHBorderMid = true;
                }
                else
                {
                    //加框线的时候标签可用
                    btnHorizontalMid.Enabled = true;
                    ShowBorder("HorizontalMid", this.lblHBorderMid.BackColor);
                    blnHBorderMid = false;
                }
            }

            //当选定区域的列数大于1时，可设置列中部框线，否则无用
            if (currWorkBook.Selection.ColumnCount > 1)
            {
                // A multi-column selection (ColumnCount > 1) enables the vertical middle edge on
                // its own. A 3×1 selection changes only the horizontal middle.
                if (lstBorderLine.SelectedIndex != 0)
                {
                    //加框线的时候列中间框线不可用
                    btnVerticalMid.Enabled = false;
                    ShowBorder("VerticalMid", (Color)this.borderLineColor.EditValue);
                    blnVBorderMid = true;
                }
                else
                {
                    //加框线的时候标签可用
                    btnVerticalMid.Enabled = true;
                    ShowBorder("VerticalMid", this.lblVBorderMid.BackColor);
                    blnVBorderMid = false;
                }
            }
            // If neither count is above 1, the click changes nothing except focus and the change
            // flag. InitBorderBtn disables this button for that case anyway.
            this.btnHorizontalUp.Focus();
            IsBorderTabChanged = true;
        }

        //上边框
        private void btnHorizontalUp_Click(object sender, EventArgs e)
        {
            // Each single-edge button follows the same rule. With a real style it turns its edge
            // on and disables itself, because the edge is already set. With "None" it turns its
            // edge off and stays enabled. Only the matching preview label click can re-enable a
            // disabled button.
            if (lstBorderLine.SelectedIndex != 0)
            {
                //加框线的时候上边框线不可用
                btnHorizontalUp.Enabled = false;
                ShowBorder("HorizontalTop", (Color)this.borderLineColor.EditValue);
                blnHBorderTop = true;
            }
            else
            {
                //加框线的时候标签可用
                btnHorizontalUp.Enabled = true;
                ShowBorder("HorizontalTop", this.lblHBorderTop.BackColor);
                blnHBorderTop = false;
            }
            // Focus moves on to the next edge button so the row can be walked with the keyboard.
            this.btnHorizontalMid.Focus();
            IsBorderTabChanged = true;
        }

        //行中部
        private void btnHorizontalMid_Click(object sender, EventArgs e)
        {
            // The middle-row edge uses the same on/off rule. InitBorderBtn enables this button
            // only for multi-row selections.
            if (lstBorderLine.SelectedIndex != 0)
            {
                //加框线的时候行中间框线不可用
                btnHorizontalMid.Enabled = false;
                ShowBorder("HorizontalMid", (Color)this.borderLineColor.EditValue);
                blnHBorderMid = true;
            }
            else
            {
                //加框线的时候标签可用
                btnHorizontalMid.Enabled = true;
                ShowBorder("HorizontalMid", this.lblHBorderMid.BackColor);
                blnHBorderMid = false;
            }
            this.btnHorizontalDown.Focus();
            IsBorderTabChanged = true;
        }

        //下边框
        private void btnHorizontalDown_Click(object sender, EventArgs e)
        {
            // The bottom edge uses the same on/off rule as the top edge.
            if (lstBorderLine.SelectedIndex != 0)
            {
                //加框线的时候下边框线不可用
                btnHorizontalDown.Enabled = false;
                ShowBorder("HorizontalBottom", (Color)this.borderLineColor.EditValue);
                blnHBorderBottom = true;
            }
            else
            {
                //加框线的时候标签可用
                btnHorizontalDown.Enabled = true;
                ShowBorder("HorizontalBottom", this.lblHBorderBottom.BackColor);
                blnHBorderBottom = false;
            }
            this.btnVerticalLeft.Focus();
            IsBorderTabChanged = true;
        }

        //左边框
        private void btnVerticalLeft_Click(object sender, EventArgs e)
        {
            // The left edge uses the same on/off rule as the top edge.
            if (lstBorderLine.SelectedIndex != 0)
            {
                //加框线的时候左边框线不可用
                btnVerticalLeft.Enabled = false;
                ShowBorder("VerticalLeft", (Color)this.borderLineColor.EditValue);
                blnVBorderLeft = true;
            }
            else
            {
                //加框线的时候标签可用
                btnVerticalLeft.Enabled = true;
                ShowBorder("VerticalLeft", this.lblVBorderLeft.BackColor);
                blnVBorderLeft = false;
            }
            this.btnVerticalMid.Focus();
            IsBorderTabChanged = true;
        }

        //列中部
        private void btnVerticalMid_Click(object sender, EventArgs e)
        {
            // The middle-column edge uses the same on/off rule. InitBorderBtn enables this button
            // only for multi-column selections.
            if (lstBorderLine.SelectedIndex != 0)
            {
                //加框线的时候列中间框线不可用
                btnVerticalMid.Enabled = false;
                ShowBorder("VerticalMid", (Color)this.borderLineColor.EditValue);
                blnVBorderMid = true;
            }
            else
            {
                //加框线的时候标签可用
                btnVerticalMid.Enabled = true;
                ShowBorder("VerticalMid", this.lblVBorderMid.BackColor);
                blnVBorderMid = false;
            }
            this.btnVerticalRight.Focus();
            IsBorderTabChanged = true;
        }

        //右边框
        private void btnVerticalRight_Click(object sender, EventArgs e)
        {
            // The right edge uses the same on/off rule as the top edge.
            if (lstBorderLine.SelectedIndex != 0)
            {
                //加框线的时候右边框线不可用
                btnVerticalRight.Enabled = false;
                ShowBorder("VerticalRight", (Color)this.borderLineColor.EditValue);
                blnVBorderRight = true;
            }
            else
            {
                //加框线的时候标签可用
                btnVerticalRight.Enabled = true;
                ShowBorder("VerticalRight", this.lblVBorderRight.BackColor);
                blnVBorderRight = false;
            }
            // This closes the focus cycle back at the first button.
            this.btnNoBorder.Focus();
            IsBorderTabChanged = true;
        }

        //改变当前框线颜色
        private void borderLineColor_ColorChanged(object sender, EventArgs e)
        {
            //更改预览窗口中框线颜色
            this.lstBorderLine.ForeColor = (Color)this.borderLineColor.EditValue;
            // Only edges already switched on take the new colour. Edges that are off keep their
            // background-coloured drawing.
            ResetBorderColorByBorderLine();
            IsBorderTabChanged = true;
        }

        /// <summary>
        /// This handler repaints the edges that are on in the newly chosen style and width.
        /// </summary>
        private void lstBorderLine_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Choosing a style alone does not mark the tab changed, nor clear a change already made by
            // toggling an edge or changing the colour. When nothing is selected (-1) it is set to true.
            if (lstBorderLine.SelectedIndex == -1)
            {
                IsBorderTabChanged = true;
            }

            // When the new index is 0 ("None"), edges that are on keep their flags true. They are
            // redrawn with DashStyle.Custom and width 0 from GetLineWidth.
            ResetBorderColorByBorderLine();
        }

        /// <summary>
        /// 根据当前框线线型来重设框线颜色
        /// </summary>
        private void ResetBorderColorByBorderLine()
        {
            // The six flags are copied into a dictionary keyed by the same direction strings that
            // ShowBorder switches on. A key that differed would fall to ShowBorder's default case
            // and draw nothing.
            Dictionary<string, bool> borderFlagList = new Dictionary<string, bool>();
            borderFlagList.Add("HorizontalTop", this.blnHBorderTop);
            borderFlagList.Add("HorizontalBottom", this.blnHBorderBottom);
            borderFlagList.Add("VerticalLeft", this.blnVBorderLeft);
            borderFlagList.Add("VerticalRight", this.blnVBorderRight);
            borderFlagList.Add("HorizontalMid", this.blnHBorderMid);
            borderFlagList.Add("VerticalMid", this.blnVBorderMid);

            bool isVisible;
            // Iterating Keys and then calling TryGetValue always finds the key, so isVisible is
            // always the copied flag. Edges are visited in insertion order: top, bottom, left,
            // right, then the two middles.
            foreach (string dirction in borderFlagList.Keys)
            {
                isVisible = false;
                if (borderFlagList.TryGetValue(dirction, out isVisible))
                {
                    // Edges that are off are skipped, so their background-coloured drawing is
                    // kept. Each ShowBorder call refreshes the panel once, so all six being on
                    // gives six refreshes.
                    if (isVisible)
                    {
                        // The current list style and editor colour are applied to the edge, and
                        // the edge's stored colour, width and dash fields are overwritten.
                        ShowBorder(dirction, (Color)this.borderLineColor.EditValue);
                    }
                }
            }
        }

        //点击上边框显示的框线
        private void lblHBorderTop_Click(object sender, EventArgs e)
        {
            // Clicking a preview line toggles its edge. The button's Enabled value is always set
            // to the opposite of the flag. Unlike the buttons, this handler does not check
            // lstBorderLine. With "None" selected, it turns the edge on and draws it with width 0.
            if (blnHBorderTop)
            {
                btnHorizontalUp.Enabled = true;
                blnHBorderTop = false;
                ShowBorder("HorizontalTop", this.lblHBorderTop.BackColor);
            }
            else
            {
                btnHorizontalUp.Enabled = false;
                blnHBorderTop = true;
                ShowBorder("HorizontalTop", (Color)this.borderLineColor.EditValue);
            }
            IsBorderTabChanged = true;
        }

        //点击行中位置显示的框线
        private void lblHBorderMid_Click(object sender, EventArgs e)
        {
            // This works like the top label. The label itself is disabled by InitBorderBtn for
            // single-row selections, so this toggle is reachable only when the range has several
            // rows.
            if (blnHBorderMid)
            {
                btnHorizontalMid.Enabled = true;
                blnHBorderMid = false;
                ShowBorder("HorizontalMid", this.lblHBorderMid.BackColor);
            }
            else
            {
                btnHorizontalMid.Enabled = false;
                blnHBorderMid = true;
                ShowBorder("HorizontalMid", (Color)this.borderLineColor.EditValue);
            }
            IsBorderTabChanged = true;
        }

        //点击下边框显示的框线
        private void lblHBorderBottom_Click(object sender, EventArgs e)
        {
            // The bottom edge is toggled the same way as the top edge.
            if (blnHBorderBottom)
            {
                btnHorizontalDown.Enabled = true;
                blnHBorderBottom = false;
                ShowBorder("HorizontalBottom", this.lblHBorderBottom.BackColor);
            }
            else
            {
                btnHorizontalDown.Enabled = false;
                blnHBorderBottom = true;
                ShowBorder("HorizontalBottom", (Color)this.borderLineColor.EditValue);
            }
            IsBorderTabChanged = true;
        }

        //点击左边框显示的框线
        private void lblVBorderLeft_Click(object sender, EventArgs e)
        {
            // The left edge is toggled the same way as the top edge.
            if (blnVBorderLeft)
            {
                btnVerticalLeft.Enabled = true;
                blnVBorderLeft = false;
                ShowBorder("VerticalLeft", this.lblVBorderLeft.BackColor);
            }
            else
            {
                btnVerticalLeft.Enabled = false;
                blnVBorderLeft = true;
                ShowBorder("VerticalLeft", (Color)this.borderLineColor.EditValue);
            }
            IsBorderTabChanged = true;
        }

        //点击列中位置显示的框线
        private void lblVBorderMid_Click(object sender, EventArgs e)
        {
            // This works like the top label. InitBorderBtn disables the label for single-column
            // selections.
            if (blnVBorderMid)
            {
                btnVerticalMid.Enabled = true;
                blnVBorderMid = false;
                ShowBorder("VerticalMid", this.lblVBorderMid.BackColor);
            }
            else
            {
                btnVerticalMid.Enabled = false;
                blnVBorderMid = true;
                ShowBorder("VerticalMid", (Color)this.borderLineColor.EditValue);
            }
            IsBorderTabChanged = true;
        }

        //点击右边框显示的框线
        private void lblVBorderRight_Click(object sender, EventArgs e)
        {
            // The right edge is toggled the same way as the top edge.
            if (blnVBorderRight)
            {
                btnVerticalRight.Enabled = true;
                blnVBorderRight = false;
                ShowBorder("VerticalRight", this.lblVBorderRight.BackColor);
            }
            else
            {
                btnVerticalRight.Enabled = false;
                blnVBorderRight = true;
                ShowBorder("VerticalRight", (Color)this.borderLineColor.EditValue);
            }
            IsBorderTabChanged = true;
        }

        //显示指定区域（上下左右中）的框线
        private void ShowBorder(string dirction, Color lineColor)
        {
            // Width and dash style always come from the current list selection, never from the
            // caller. The colour is the only per-call input.
            DashStyle dashStyle = GetLineDashStyle();
            int width = GetLineWidth();
            // Color.Empty, which InitLineColor puts into the editor and InitBackGroundColor uses
            // for mixed colours, is replaced by black so the line is not drawn with an empty
            // colour.
            if (lineColor == Color.Empty)
            {
                lineColor = Color.Black;
            }

            // The direction must be one of the six exact names used throughout this file. The
            // "HTop"-style keys passed to the workbook selection methods are a separate set.
            switch (dirction)
            {
                case "HorizontalTop":
                    this.lineHTop.BorderColor = lineColor;
                    this.lineHTop.BorderWidth = width;
                    this.lineHTop.BorderStyle = dashStyle;

                    // The chosen pen is kept in fields as well as on the line control. Turning an
                    // edge off stores the label's background colour here too.
                    hTopColor = lineColor;
                    // The width is already an int, so Convert.ToInt32 returns it unchanged.
                    hTopWidth = Convert.ToInt32(width);
                    hTopDashStyle = dashStyle;
                    break;
                case "HorizontalMid":
                    this.lineHMid.BorderColor = lineColor;
                    this.lineHMid.BorderWidth = width;
                    this.lineHMid.BorderStyle = dashStyle;

                    hMidColor = lineColor;
                    hMidWidth = Convert.ToInt32(width);
                    hMidDashStyle = dashStyle;
                    break;
                case "HorizontalBottom":
                    this.lineHBottom.BorderColor = lineColor;
                    this.lineHBottom.BorderWidth = width;
                    this.lineHBottom.BorderStyle = dashStyle;

                    hBottomColor = lineColor;
                    hBottomWidth = Convert.ToInt32(width);
                    hBottomDashStyle = dashStyle;
                    break;
                case "VerticalLeft":
                    this.lineVLeft.BorderColor = lineColor;
                    this.lineVLeft.BorderWidth = width;
                    this.lineVLeft.BorderStyle = dashStyle;

                    vLeftColor = lineColor;
                    vLeftWidth = Convert.ToInt32(width);
                    vLeftDashStyle = dashStyle;
                    break;
                case "VerticalMid":
                    this.lineVMid.BorderColor = lineColor;
                    this.lineVMid.BorderWidth = width;
                    this.lineVMid.BorderStyle = dashStyle;

                    vMidColor = lineColor;
                    vMidWidth = Convert.ToInt32(width);
                    vMidDashStyle = dashStyle;
                    break;
                case "VerticalRight":
                    this.lineVRight.BorderColor = lineColor;
                    this.lineVRight.BorderWidth = width;
                    this.lineVRight.BorderStyle = dashStyle;

                    vRightColor = lineColor;
                    vRightWidth = Convert.ToInt32(width);
                    vRightDashStyle = dashStyle;
                    break;
                // An unknown direction changes no line and no field. The panel below is still
                // refreshed.
                default:
                    break;
            }

            // Refresh repaints the preview panel that holds the line controls so the change shows
            // at once.
            this.panelInBorders.Refresh();
        }

        /// <summary>
        /// 获取当前框线的线型Dash类型
        /// </summary>
        private DashStyle GetLineDashStyle()
        {
            // The cases follow the entry order in InitLineType, so reordering that list changes
            // every style. For example, index 7 ("MediumDashDot") gives DashDot here and width 2
            // from GetLineWidth.
            int index = lstBorderLine.SelectedIndex;
            switch (index)
            {
                // "None" gives Custom here and width 0 in GetLineWidth.
                case 0:
                    return DashStyle.Custom;
                case 1:
                    return DashStyle.Dot;
                case 2:
                case 6:
                    return DashStyle.DashDotDot;
                case 3:
                case 7:
                    return DashStyle.DashDot;
                case 4:
                case 8:
                    return DashStyle.Dash;
                // Thin, medium and thick lines are all Solid and differ only in width: 5 gives 1,
                // 9 gives 2 and 10 gives 3.
                case 5:
                case 9:
                case 10:
                    return DashStyle.Solid;
                // No selection (-1) or an index past 10 falls back to Solid. With GetLineWidth's
                // default of 1, this draws a thin solid line.
                default:
                    return DashStyle.Solid;
            }
        }

        /// <summary>
        /// 获取当前框线的线宽
        /// </summary>
        private int GetLineWidth()
        {
            // Entries 1–5 are thin (width 1), 6–9 are medium (width 2) and 10 is thick (width 3).
            // This matches the names in InitLineType.
            int index = lstBorderLine.SelectedIndex;
            switch (index)
            {
                // "None" has width 0. The flag-setting handlers draw this only by repainting an
                // edge in the label background colour or through a label toggle.
                case 0:
                    return 0;
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                    return 1;
                case 6:
                case 7:
                case 8:
                case 9:
                    return 2;
                case 10:
                    return 3;
                // An out-of-range index, including -1, gives width 1 together with the Solid style
                // from GetLineDashStyle.
                default:
                    return 1;
            }
        }

        //初始化框线样式
        private void InitLineType()
        {
            // The position of each entry is the index that GetLineDashStyle and GetLineWidth
            // switch on. Entry 0 must stay "None", because every handler tests SelectedIndex != 0.
            this.lstBorderLine.Items.Add("None");
            this.lstBorderLine.Items.Add("Dotted:...................................................");
            this.lstBorderLine.Items.Add("DashDotDot:━‥━‥━‥━‥━‥━‥━‥━‥━‥━‥━‥━‥━");
            this.lstBorderLine.Items.Add("DashDot:━.━.━━.━.━━.━.━━.━.━.━.━.━.━.━.━.");
            this.lstBorderLine.Items.Add("Dashed:━━━━━━━━━━━━━━━━━━━━━━━━━━━━━");
            this.lstBorderLine.Items.Add("ThinLine:─────────────────────────");
            this.lstBorderLine.Items.Add("MediumDashDotDot:━‥━‥━‥━‥━‥━‥━‥━‥━‥━‥━‥━‥━");
            this.lstBorderLine.Items.Add("MediumDashDot:━.━.━━.━.━━.━.━━.━.━.━.━.━.━.━.━.");
            this.lstBorderLine.Items.Add("MediumDashed:━━━━━━━━━━━━━━━━━━━━━━━━━");
            this.lstBorderLine.Items.Add("MediumLine:━━━━━━━━━━━━━━━━━━━━━━━━━");
            this.lstBorderLine.Items.Add("ThickLine:▂▂▂▂▂▂▂▂▂▂▂▂▂▂▂▂▂▂▂▂▂▂▂▂▂");
            // ThinLine (index 5, Solid, width 1) is the starting style.
            this.lstBorderLine.SelectedIndex = 5;
        }

        //初始化框线颜色
        private void InitLineColor()
        {
            // Color.Empty means no colour is chosen. ShowBorder draws it as black.
            borderLineColor.EditValue = Color.Empty;
        }


        /// <summary>
        /// 初始化选定区域的框线控制按钮的状态
        /// </summary>
        private void InitBorderBtn()
        {
            this.btnNoBorder.Enabled = true;
            this.btnOutBorder.Enabled = true;
            // The non-short-circuit | evaluates both counts, but the result is the same as ||. The
            // inner button is enabled if the range spans several rows or several columns.
            this.btnInBorder.Enabled = currWorkBook.Selection.RowCount > 1 | currWorkBook.Selection.ColumnCount > 1;
            this.btnHorizontalUp.Enabled = true;
            // Each middle button and its preview label are enabled only when that middle edge
            // exists, which is when there is more than one row or more than one column.
            this.btnHorizontalMid.Enabled = currWorkBook.Selection.RowCount > 1;
            this.lblHBorderMid.Enabled = currWorkBook.Selection.RowCount > 1;
            this.btnHorizontalDown.Enabled = true;
            this.btnVerticalLeft.Enabled = true;
            this.btnVerticalMid.Enabled = currWorkBook.Selection.ColumnCount > 1;
            this.lblVBorderMid.Enabled = currWorkBook.Selection.ColumnCount > 1;
            this.btnVerticalRight.Enabled = true;
        }

        /// <summary>
        /// 初始化选定区域的框线的可见性
        /// </summary>
        private void InitBorderVisible()
        {
            // Flags are only ever set to true here. An edge that does not match keeps whatever
            // flag value it had before this call.
            if (currWorkBook.Selection != null)
            {
                // An edge counts as present only when the border side exists and the selection
                // reports that edge as uniform across the range.
                if (currWorkBook.Selection.Border.KDHorizontalTopBorderSide != null
                    && currWorkBook.Selection.IsSameTopOrBottomBorder("HTop"))
                {
                    blnHBorderTop = true;
                    // The cell's colour is used, but ShowBorder takes width and dash style from
                    // the list, so the stored fields take the list's style rather than the cell's.
                    ShowBorder("HorizontalTop", currWorkBook.Selection.Border.KDHorizontalTopBorderSide.Color);
                }

                // RowIndex differing from RowIndex2 means the range spans several rows. The middle
                // row is read from the top border side.
                if (currWorkBook.Selection.RowIndex != currWorkBook.Selection.RowIndex2
                    && currWorkBook.Selection.Border.KDHorizontalTopBorderSide != null
                    && currWorkBook.Selection.IsSameMidBorder("HMid"))
                {
                    blnHBorderMid = true;
                    ShowBorder("HorizontalMid", currWorkBook.Selection.Border.KDHorizontalTopBorderSide.Color);
                }

                // The bottom edge is detected in the same way as the top edge.
                if (currWorkBook.Selection.Border.KDHorizontalBottomBorderSide != null
                     && currWorkBook.Selection.IsSameTopOrBottomBorder("HBottom"))
                {
                    blnHBorderBottom = true;
                    ShowBorder("HorizontalBottom", currWorkBook.Selection.Border.KDHorizontalBottomBorderSide.Color);
                }

                // The left edge is detected in the same way as the top edge.
                if (currWorkBook.Selection.Border.KDVerticalLeftBorderSide != null
                     && currWorkBook.Selection.IsSameLeftOrRigthBorder("VLeft"))
                {
                    blnVBorderLeft = true;
                    ShowBorder("VerticalLeft", currWorkBook.Selection.Border.KDVerticalLeftBorderSide.Color);
                }

                // A range spanning several columns is required. The middle column is read from the
                // right border side.
                if (currWorkBook.Selection.ColumnIndex != currWorkBook.Selection.ColumnIndex2
                     && currWorkBook.Selection.Border.KDVerticalRightBorderSide != null
                     && currWorkBook.Selection.IsSameMidBorder("VMid"))
                {
                    blnVBorderMid = true;
                    ShowBorder("VerticalMid", currWorkBook.Selection.Border.KDVerticalRightBorderSide.Color);
                }

                // The right edge is detected in the same way as the left edge.
                if (currWorkBook.Selection.Border.KDVerticalRightBorderSide != null
                   && currWorkBook.Selection.IsSameLeftOrRigthBorder("VRight"))
                {
                    blnVBorderRight = true;
                    ShowBorder("VerticalRight", currWorkBook.Selection.Border.KDVerticalRightBorderSide.Color);
                }
            }

        }

        /// <summary>
        /// 初始化选定区域的框线预览显示
        /// </summary>
        private void InitBorderPreview()
        {
            // This sets the line controls directly from the selection's border, including the
            // cell's own width and dash style. It changes no flag and no stored per-edge field. If
            // it runs after InitBorderVisible, it replaces the list-based style that ShowBorder
            // drew with the cell's.
            if (currWorkBook.Selection != null)
            {
                // The same existence and uniformity tests as InitBorderVisible decide which lines
                // are copied. Lines that fail them are left as they are.
                if (currWorkBook.Selection.Border.KDHorizontalTopBorderSide != null
                    && currWorkBook.Selection.IsSameTopOrBottomBorder("HTop"))
                {
                    this.lineHTop.BorderColor = currWorkBook.Selection.Border.KDHorizontalTopBorderSide.Color;
                    this.lineHTop.BorderWidth = currWorkBook.Selection.Border.KDHorizontalTopBorderSide.BorderWidth;
                    this.lineHTop.BorderStyle = currWorkBook.Selection.Border.KDHorizontalTopBorderSide.DashStyle;
                }

                // As in InitBorderVisible, the middle row copies the top side and is considered
                // only for multi-row ranges.
                if (currWorkBook.Selection.RowIndex != currWorkBook.Selection.RowIndex2
                    && currWorkBook.Selection.Border.KDHorizontalTopBorderSide != null
                    && currWorkBook.Selection.IsSameMidBorder("HMid"))
                {
                    this.lineHMid.BorderColor = currWorkBook.Selection.Border.KDHorizontalTopBorderSide.Color;
                    this.lineHMid.BorderWidth = currWorkBook.Selection.Border.KDHorizontalTopBorderSide.BorderWidth;
                    this.lineHMid.BorderStyle = currWorkBook.Selection.Border.KDHorizontalTopBorderSide.DashStyle;
                }

                // The bottom line is copied from the bottom border side.
                if (currWorkBook.Selection.Border.KDHorizontalBottomBorderSide != null
                     && currWorkBook.Selection.IsSameTopOrBottomBorder("HBottom"))
                {
                    this.lineHBottom.BorderColor = currWorkBook.Selection.Border.KDHorizontalBottomBorderSide.Color;
                    this.lineHBottom.BorderWidth = currWorkBook.Selection.Border.KDHorizontalBottomBorderSide.BorderWidth;
                    this.lineHBottom.BorderStyle = currWorkBook.Selection.Border.KDHorizontalBottomBorderSide.DashStyle;
                }

                // The left line is copied from the left border side.
                if (currWorkBook.Selection.Border.KDVerticalLeftBorderSide != null
                     && currWorkBook.Selection.IsSameLeftOrRigthBorder("VLeft"))
                {
                    this.lineVLeft.BorderColor = currWorkBook.Selection.Border.KDVerticalLeftBorderSide.Color;
                    this.lineVLeft.BorderWidth = currWorkBook.Selection.Border.KDVerticalLeftBorderSide.BorderWidth;
                    this.lineVLeft.BorderStyle = currWorkBook.Selection.Border.KDVerticalLeftBorderSide.DashStyle;
                }

                // As in InitBorderVisible, the middle column copies the right side and is
                // considered only for multi-column ranges.
                if (currWorkBook.Selection.ColumnIndex != currWorkBook.Selection.ColumnIndex2
                     && currWorkBook.Selection.Border.KDVerticalRightBorderSide != null
                     && currWorkBook.Selection.IsSameMidBorder("VMid"))
                {
                    this.lineVMid.BorderColor = currWorkBook.Selection.Border.KDVerticalRightBorderSide.Color;
                    this.lineVMid.BorderWidth = currWorkBook.Selection.Border.KDVerticalRightBorderSide.BorderWidth;
                    this.lineVMid.BorderStyle = currWorkBook.Selection.Border.KDVerticalRightBorderSide.DashStyle;
                }

                // The right line is copied from the right border side.
                if (currWorkBook.Selection.Border.KDVerticalRightBorderSide != null
                  && currWorkBook.Selection.IsSameLeftOrRigthBorder("VRight"))
                {
                    this.lineVRight.BorderColor = currWorkBook.Selection.Border.KDVerticalRightBorderSide.Color;
                    this.lineVRight.BorderWidth = currWorkBook.Selection.Border.KDVerticalRightBorderSide.BorderWidth;
                    this.lineVRight.BorderStyle = currWorkBook.Selection.Border.KDVerticalRightBorderSide.DashStyle;
                }
            }

        }
        #endregion

        #region 背景
        //改变背景色
        private void backColor_ColorChanged(object sender, EventArgs e)
        {
            // The cast requires EditValue to hold a Color. Only the preview label changes here;
            // the tab flag records the edit.
            this.lblBackGroudPreview.BackColor = (Color)this.backColor.EditValue;
            IsBackGroundTabChanged = true;
        }

        //初始化背景色
        private void InitBackGroundColor()
        {
            // When IsSameBackColor returns true, the active cell's colour stands for the whole
            // selection. Otherwise Color.Empty is shown, so the editor holds no single colour.
            if (currWorkBook.Selection.IsSameBackColor())
                this.backColor.EditValue = currWorkBook.ActiveCell.BackColor;
            else
                this.backColor.EditValue = Color.Empty;
        }
        #endregion
	
    }

}
