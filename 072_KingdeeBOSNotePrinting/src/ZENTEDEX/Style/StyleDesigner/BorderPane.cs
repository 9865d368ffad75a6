/*
 * Implements the border page of a style designer: a panel whose buttons add or remove the top,
 * bottom, left, right and inner horizontal and vertical border lines of a StyleAttributes, and a
 * sample area that previews them. The line, pen and color to apply are read from the
 * LineSupplyCtrl on the left each time a button is pressed. setBorder writes an edge both into the
 * pane's own attributes and into the shared paint attributes from StyleDesignerUtil, while inner
 * lines live in a lazily created InnerBorder. Callers must hand in attributes through setSA, and
 * inner attributes through setInnerSA, before any button is clicked, because every click handler
 * reads them. Each click ends with a refresh of the sample panel, whose Paint handler redraws the
 * whole preview.
 */
using System.ComponentModel;
using System;
using System.Drawing;
using System.Windows.Forms;

using Kingdee.BOS.Resource;
using Kingdee.BOS.NotePrinting.Ctrl.Common;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Render;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleDesigner;
using Kingdee.BOS.NotePrinting.Util;
using Kingdee.BOS.NotePrinting;
namespace Kingdee.BOS.NotePrinting.ZENTEDEX.Style.StyleDesigner
{
    /// <summary>
    /// Hosts the border controls of the style designer and exposes the inner-border state through
    /// IStylePane.
    /// </summary>
    public class BorderPane : KDPanel, IStylePane
    {
        private static readonly long serialVersionUID = 6498920289032246449L;

        private ColorDialog colorDialog;
        /// <summary>
        /// Attributes being edited; set only through setSA and read by every click handler and by
        /// the preview, so it must be non-null before any of them run.
        /// </summary>
        private StyleAttributes sa = null;
        /// <summary>
        /// Raised to true only for the duration of setSA and lowered again at its end.
        /// </summary>
        private Boolean flagIsShowValueFireMe = false;
        private Panel pnlLineCtrl;
        private GroupBox gbPreferences;
        private Label lblInside;
        private Label lblOutside;
        private Label lblNone;
        private Button btnAllInner;
        private Button btnAllOuter;
        private Button btnNoLine;
        private GroupBox gbBorder;
        private Button btnInnerV;
        private Button btnInnerH;
        private Button btnRight;
        private Button btnLeft;
        private Button btnButtom;
        private Button btnTop;
        private Panel pnlSample;
        /// <summary>
        /// Whether the inner horizontal line may be edited and previewed; showInnerValue turns
        /// these flags into button enabled states.
        /// </summary>
        private Boolean isInnerHEnabled = false;
        private Boolean isInnerVEnabled = false;
        /// <summary>
        /// One renderer shared by all preview draws; preView switches some of its modes off and
        /// back on around inner-line drawing, so its state carries over between calls.
        /// </summary>
        private BorderRender br = new BorderRender();
        /// <summary>
        /// Created on first use by getInnerBorder, so read it through that method rather than
        /// directly.
        /// </summary>
        private InnerBorder innerBorder;
        private Panel pnlBorder;
        /// <summary>
        /// Baseline kept by setInnerSA so isInnerBorderChanged can compare the current inner
        /// attributes against what was handed in.
        /// </summary>
        private StyleAttributes oldinnersa;

        /// <summary>
        /// Supplies the color, pen style and line style that SelectedColor, SelectedPenStyle and
        /// SelectedLineStyle return.
        /// </summary>
        private LineSupplyCtrl m_LineCtrl = null;
        /// <summary>
        /// Cached graphics for the sample panel, created on first read of SamplePanelGraphics.
        /// </summary>
        private Graphics m_SamplePanelGraphics = null;
        public BorderPane()
        {
            // Builds the layout: the line control docks left at 150 pixels wide, the presets group
            // docks to the top and the border group fills the rest; because WinForms docks the
            // last added control first, pnlLineCtrl is added after the two groups so it claims the
            // left edge before the others.
            InitializeComponent();
        }

        ///<summary>
        /// 初始化各组件
        ///</summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(BorderPane));
            this.colorDialog = new System.Windows.Forms.ColorDialog();
            this.pnlLineCtrl = new System.Windows.Forms.Panel();
            this.m_LineCtrl = new LineSupplyCtrl();
            this.gbPreferences = new System.Windows.Forms.GroupBox();
            this.lblInside = new System.Windows.Forms.Label();
            this.lblOutside = new System.Windows.Forms.Label();
            this.lblNone = new System.Windows.Forms.Label();
            this.btnAllInner = new System.Windows.Forms.Button();
            this.btnAllOuter = new System.Windows.Forms.Button();
            this.btnNoLine = new System.Windows.Forms.Button();
            this.gbBorder = new System.Windows.Forms.GroupBox();
            this.btnInnerV = new System.Windows.Forms.Button();
            this.btnInnerH = new System.Windows.Forms.Button();
            this.btnRight = new System.Windows.Forms.Button();
            this.btnLeft = new System.Windows.Forms.Button();
            this.btnButtom = new System.Windows.Forms.Button();
            this.btnTop = new System.Windows.Forms.Button();
            this.pnlSample = new System.Windows.Forms.Panel();
            this.pnlBorder = new System.Windows.Forms.Panel();
            this.pnlLineCtrl.SuspendLayout();
            this.gbPreferences.SuspendLayout();
            this.gbBorder.SuspendLayout();
            this.pnlSample.SuspendLayout();
            this.SuspendLayout();


            // 
            // pnlLineCtrl
            // 
            this.pnlLineCtrl.Controls.Add(m_LineCtrl);
            this.pnlLineCtrl.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlLineCtrl.Location = new System.Drawing.Point(0, 0);
            this.pnlLineCtrl.Name = "pnlLineCtrl";
            this.pnlLineCtrl.Size = new System.Drawing.Size(150, 320);
            this.pnlLineCtrl.TabIndex = 6;
            // 
            // m_LineCtrl
            // 
            m_LineCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
            m_LineCtrl.Location = new System.Drawing.Point(0, 0);
            m_LineCtrl.Name = "m_LineCtrl";
            m_LineCtrl.Size = new System.Drawing.Size(150, 320);
            m_LineCtrl.TabIndex = 0;
            // 
            // gbPreferences
            // 
            this.gbPreferences.Controls.Add(this.lblInside);
            this.gbPreferences.Controls.Add(this.lblOutside);
            this.gbPreferences.Controls.Add(this.lblNone);
            this.gbPreferences.Controls.Add(this.btnAllInner);
            this.gbPreferences.Controls.Add(this.btnAllOuter);
            this.gbPreferences.Controls.Add(this.btnNoLine);
            this.gbPreferences.Dock = System.Windows.Forms.DockStyle.Top;
            this.gbPreferences.Location = new System.Drawing.Point(150, 0);
            this.gbPreferences.Name = "gbPreferences";
            this.gbPreferences.Size = new System.Drawing.Size(340, 79);
            this.gbPreferences.TabIndex = 7;
            this.gbPreferences.TabStop = false;
            this.gbPreferences.Text = ResManager.LoadKDString("预置", "002024030006406", SubSystemType.BOS, new object[0]);
            // 
            // lblInside
            // 
            this.lblInside.Location = new System.Drawing.Point(239, 58);
            this.lblInside.Name = "lblInside";
            this.lblInside.Size = new System.Drawing.Size(80, 12);
            this.lblInside.TabIndex = 6;
            this.lblInside.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblInside.Text = ResManager.LoadKDString("内部", "002024030006409", SubSystemType.BOS, new object[0]);
            // 
            // lblOutside
            // 
            this.lblOutside.Location = new System.Drawing.Point(132, 58);
            this.lblOutside.Name = "lblOutside";
            this.lblOutside.Size = new System.Drawing.Size(100, 12);
            this.lblOutside.TabIndex = 5;
            this.lblOutside.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblOutside.Text = ResManager.LoadKDString("外边框", "002024030006412", SubSystemType.BOS, new object[0]);
            // 
            // lblNone
            // 
            this.lblNone.AutoSize = true;
            this.lblNone.Location = new System.Drawing.Point(66, 58);
            this.lblNone.Name = "lblNone";
            this.lblNone.Size = new System.Drawing.Size(17, 12);
            this.lblNone.TabIndex = 2;
            this.lblNone.Text = ResManager.LoadKDString("无", "002024030012208", SubSystemType.BOS, new object[0]);
            // 
            // btnAllInner
            // 
            this.btnAllInner.Image = ((System.Drawing.Image)(resources.GetObject("btnAllInner.Image")));
            this.btnAllInner.Location = new System.Drawing.Point(258, 16);
            this.btnAllInner.Name = "btnAllInner";
            this.btnAllInner.Size = new System.Drawing.Size(40, 40);
            this.btnAllInner.TabIndex = 4;
            this.btnAllInner.UseVisualStyleBackColor = true;
            this.btnAllInner.Click += new System.EventHandler(this.btnAllInner_Click);
            // 
            // btnAllOuter
            // 
            this.btnAllOuter.Image = ((System.Drawing.Image)(resources.GetObject("btnAllOuter.Image")));
            this.btnAllOuter.Location = new System.Drawing.Point(160, 15);
            this.btnAllOuter.Name = "btnAllOuter";
            this.btnAllOuter.Size = new System.Drawing.Size(40, 40);
            this.btnAllOuter.TabIndex = 3;
            this.btnAllOuter.UseVisualStyleBackColor = true;
            this.btnAllOuter.Click += new System.EventHandler(this.btnAllOuter_Click);
            // 
            // btnNoLine
            // 
            this.btnNoLine.Image = ((System.Drawing.Image)(resources.GetObject("btnNoLine.Image")));
            this.btnNoLine.Location = new System.Drawing.Point(54, 16);
            this.btnNoLine.Name = "btnNoLine";
            this.btnNoLine.Size = new System.Drawing.Size(40, 40);
            this.btnNoLine.TabIndex = 2;
            this.btnNoLine.UseVisualStyleBackColor = true;
            this.btnNoLine.Click += new System.EventHandler(this.btnNoLine_Click);
            // 
            // gbBorder
            // 
            this.gbBorder.Controls.Add(this.btnInnerV);
            this.gbBorder.Controls.Add(this.btnInnerH);
            this.gbBorder.Controls.Add(this.btnRight);
            this.gbBorder.Controls.Add(this.btnLeft);
            this.gbBorder.Controls.Add(this.btnButtom);
            this.gbBorder.Controls.Add(this.btnTop);
            this.gbBorder.Controls.Add(this.pnlSample);
            this.gbBorder.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbBorder.Location = new System.Drawing.Point(150, 79);
            this.gbBorder.Name = "gbBorder";
            this.gbBorder.Size = new System.Drawing.Size(340, 241);
            this.gbBorder.TabIndex = 8;
            this.gbBorder.TabStop = false;
            this.gbBorder.Text = ResManager.LoadKDString("边框", "002024030006415", SubSystemType.BOS, new object[0]);
            // 
            // btnInnerV
            // 
            this.btnInnerV.Image = ((System.Drawing.Image)(resources.GetObject("btnInnerV.Image")));
            this.btnInnerV.Location = new System.Drawing.Point(179, 171);
            this.btnInnerV.Name = "btnInnerV";
            this.btnInnerV.Size = new System.Drawing.Size(40, 40);
            this.btnInnerV.TabIndex = 6;
            this.btnInnerV.UseVisualStyleBackColor = true;
            this.btnInnerV.Click += new System.EventHandler(this.btnInnerV_Click);
            // 
            // btnInnerH
            // 
            this.btnInnerH.Image = ((System.Drawing.Image)(resources.GetObject("btnInnerH.Image")));
            this.btnInnerH.Location = new System.Drawing.Point(52, 70);
            this.btnInnerH.Name = "btnInnerH";
            this.btnInnerH.Size = new System.Drawing.Size(40, 40);
            this.btnInnerH.TabIndex = 5;
            this.btnInnerH.UseVisualStyleBackColor = true;
            this.btnInnerH.Click += new System.EventHandler(this.btnInnerH_Click);
            // 
            // btnRight
            // 
            this.btnRight.Image = ((System.Drawing.Image)(resources.GetObject("btnRight.Image")));
            this.btnRight.Location = new System.Drawing.Point(258, 171);
            this.btnRight.Name = "btnRight";
            this.btnRight.Size = new System.Drawing.Size(40, 40);
            this.btnRight.TabIndex = 4;
            this.btnRight.UseVisualStyleBackColor = true;
            this.btnRight.Click += new System.EventHandler(this.btnRight_Click);
            // 
            // btnLeft
            // 
            this.btnLeft.Image = ((System.Drawing.Image)(resources.GetObject("btnLeft.Image")));
            this.btnLeft.Location = new System.Drawing.Point(98, 171);
            this.btnLeft.Name = "btnLeft";
            this.btnLeft.Size = new System.Drawing.Size(40, 40);
            this.btnLeft.TabIndex = 3;
            this.btnLeft.UseVisualStyleBackColor = true;
            this.btnLeft.Click += new System.EventHandler(this.btnLeft_Click);
            // 
            // btnButtom
            // 
            this.btnButtom.Image = ((System.Drawing.Image)(resources.GetObject("btnButtom.Image")));
            this.btnButtom.Location = new System.Drawing.Point(52, 125);
            this.btnButtom.Name = "btnButtom";
            this.btnButtom.Size = new System.Drawing.Size(40, 40);
            this.btnButtom.TabIndex = 2;
            this.btnButtom.UseVisualStyleBackColor = true;
            this.btnButtom.Click += new System.EventHandler(this.btnButtom_Click);
            // 
            // btnTop
            // 
            this.btnTop.Image = ((System.Drawing.Image)(resources.GetObject("btnTop.Image")));
            this.btnTop.Location = new System.Drawing.Point(52, 15);
            this.btnTop.Name = "btnTop";
            this.btnTop.Size = new System.Drawing.Size(40, 40);
            this.btnTop.TabIndex = 1;
            this.btnTop.UseVisualStyleBackColor = true;
            this.btnTop.Click += new System.EventHandler(this.btnTop_Click);
            // 
            // pnlSample
            // 
            this.pnlSample.BackColor = System.Drawing.Color.White;
            this.pnlSample.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.pnlSample.Controls.Add(this.pnlBorder);
            this.pnlSample.Location = new System.Drawing.Point(98, 15);
            this.pnlSample.Name = "pnlSample";
            this.pnlSample.Size = new System.Drawing.Size(200, 150);
            this.pnlSample.TabIndex = 0;
            this.pnlSample.Paint += new System.Windows.Forms.PaintEventHandler(this.pnlSample_Paint);
            // 
            // pnlBorder
            // 
            this.pnlBorder.Location = new System.Drawing.Point(24, 24);
            this.pnlBorder.Name = "pnlBorder";
            this.pnlBorder.Size = new System.Drawing.Size(150, 100);
            this.pnlBorder.TabIndex = 0;
            this.pnlBorder.Visible = false;
            // 
            // BorderPane
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.Controls.Add(this.gbBorder);
            this.Controls.Add(this.gbPreferences);
            this.Controls.Add(this.pnlLineCtrl);
            this.Name = "BorderPane";
            this.pnlLineCtrl.ResumeLayout(false);
            this.gbPreferences.ResumeLayout(false);
            this.gbPreferences.PerformLayout();
            this.gbBorder.ResumeLayout(false);
            this.pnlSample.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        ///<summary>
        /// 将当前面板的边框属性同步到绘制用的StyleAttributes中.
        ///</summary>
        private void syncStyle4Paint()
        {
            // Copies every attribute index from the left line style through the diagonal-right
            // color inclusive into the paint attributes, which relies on those border indices
            // being numbered contiguously.
            for (int i = ShareStyleAttributes.BORDER_LEFT_LINESTYLE;
                i <= ShareStyleAttributes.BORDER_DIAGONALRIGHT_COLOR; i++)
            {
                StyleDesignerUtil.copyAttr(this.sa, StyleDesignerUtil.getSa4Paint(), i);
            }
            // An edge whose line, pen or color is unsure is given NULL_LINE in the paint copy, so
            // the preview draws nothing for it rather than a guessed line; the same test repeats
            // for each of the six positions.
            if (this.sa.isUnsureValue(ShareStyleAttributes.BORDER_LEFT_LINESTYLE) ||
                this.sa.isUnsureValue(ShareStyleAttributes.BORDER_LEFT_PENSTYLE) ||
                this.sa.isUnsureValue(ShareStyleAttributes.BORDER_LEFT_COLOR))

            {
                ensurePreviewLineStyle(Position.LEFT);
            }
            if (this.sa.isUnsureValue(ShareStyleAttributes.BORDER_RIGHT_LINESTYLE) ||
                this.sa.isUnsureValue(ShareStyleAttributes.BORDER_RIGHT_PENSTYLE) ||
                this.sa.isUnsureValue(ShareStyleAttributes.BORDER_RIGHT_COLOR))
            {
                ensurePreviewLineStyle(Position.RIGHT);
            }
            if (this.sa.isUnsureValue(ShareStyleAttributes.BORDER_TOP_LINESTYLE) ||
                this.sa.isUnsureValue(ShareStyleAttributes.BORDER_TOP_PENSTYLE) ||
                this.sa.isUnsureValue(ShareStyleAttributes.BORDER_TOP_COLOR))
            {
                ensurePreviewLineStyle(Position.TOP);
            }
            if (this.sa.isUnsureValue(ShareStyleAttributes.BORDER_BOTTOM_LINESTYLE) ||
                this.sa.isUnsureValue(ShareStyleAttributes.BORDER_BOTTOM_PENSTYLE) ||
                this.sa.isUnsureValue(ShareStyleAttributes.BORDER_BOTTOM_COLOR))
            {
                ensurePreviewLineStyle(Position.BOTTOM);
            }
            if (this.sa.isUnsureValue(ShareStyleAttributes.BORDER_DIAGONALLEFT_LINESTYLE) ||
                this.sa.isUnsureValue(ShareStyleAttributes.BORDER_DIAGONALLEFT_PENSTYLE) ||
                this.sa.isUnsureValue(ShareStyleAttributes.BORDER_DIAGONALLEFT_COLOR))
            {
                ensurePreviewLineStyle(Position.DIAGONALLEFT);
            }
            if (this.sa.isUnsureValue(ShareStyleAttributes.BORDER_DIAGONALRIGHT_LINESTYLE) ||
                this.sa.isUnsureValue(ShareStyleAttributes.BORDER_DIAGONALRIGHT_PENSTYLE) ||
                this.sa.isUnsureValue(ShareStyleAttributes.BORDER_DIAGONALRIGHT_COLOR))
            {
                ensurePreviewLineStyle(Position.DIAGONALRIGHT);
            }
            // Runs only after all six positions are settled, so the paint style is rebuilt once
            // from the final values.
            StyleDesignerUtil.refreshStyle4Paint();
        }

        private void ensurePreviewLineStyle(Position pos)
        {
            // Writes only to the paint copy; the pane's own attributes keep their unsure values.
            StyleDesignerUtil.getSa4Paint().setBorderLineStyle(pos,
                LineStyle.NULL_LINE);
        }

        ///<summary>
        /// 将当前StyleAttributes中的左边框数据显示到线条控制面板中
        ///</summary>
        private void showValue(Boolean isSyncSupply)
        {
            // With false, the line control keeps its current selection; with true it is loaded
            // from the left edge of sa, whichever edge the user later edits.
            if (isSyncSupply)//将所选颜色更新到颜色控制面板
            {
                m_LineCtrl.showValue(sa, Position.LEFT);
            }
        }

        ///<summary>
        /// 检查上下左右边框的属性
        ///</summary>
        private void showOutterValue()
        {
            // Each test treats an edge as absent when any of its color, pen or line attributes is
            // unsure or its line style is NULL_LINE.
            if (sa.isUnsureValue(ShareStyleAttributes.BORDER_TOP_COLOR) ||
                sa.isUnsureValue(ShareStyleAttributes.BORDER_TOP_PENSTYLE) ||
                sa.isUnsureValue(ShareStyleAttributes.BORDER_TOP_LINESTYLE) ||
                (sa.getBorderLineStyle(Position.TOP) == LineStyle.NULL_LINE))
            {
            }
            else
            {
            }
            if (sa.isUnsureValue(ShareStyleAttributes.BORDER_BOTTOM_COLOR) ||
                sa.isUnsureValue(ShareStyleAttributes.BORDER_BOTTOM_PENSTYLE) ||
                sa.isUnsureValue(ShareStyleAttributes.BORDER_BOTTOM_LINESTYLE) ||
                (sa.getBorderLineStyle(Position.BOTTOM) == LineStyle.NULL_LINE))
            {
            }
            else
            {
            }
            if (sa.isUnsureValue(ShareStyleAttributes.BORDER_LEFT_COLOR) ||
                sa.isUnsureValue(ShareStyleAttributes.BORDER_LEFT_PENSTYLE) ||
                sa.isUnsureValue(ShareStyleAttributes.BORDER_LEFT_LINESTYLE) ||
                (sa.getBorderLineStyle(Position.LEFT) == LineStyle.NULL_LINE))
            {
            }
            else
            {
            }
            if (sa.isUnsureValue(ShareStyleAttributes.BORDER_RIGHT_COLOR) ||
                sa.isUnsureValue(ShareStyleAttributes.BORDER_RIGHT_PENSTYLE) ||
                sa.isUnsureValue(ShareStyleAttributes.BORDER_RIGHT_LINESTYLE) ||
                (sa.getBorderLineStyle(Position.RIGHT) == LineStyle.NULL_LINE))
            {
            }
            else
            {
            }
        }

        ///<summary>
        /// 内部边框属性的显示
        ///</summary>
        private void showInnerValue()
        {
            // These flags come from setInnerHEnabled and setInnerVEnabled; setting a flag alone
            // does not update the buttons, so this method must run afterwards.
            if (isInnerHEnabled)
            {
                btnInnerH.Enabled = true;
            }
            else
            {
                btnInnerH.Enabled = false;
            }
            if (isInnerVEnabled)
            {
                btnInnerV.Enabled = true;
            }
            else
            {
                btnInnerV.Enabled = false;
            }

            // The all-inner preset is usable whenever at least one inner direction is.
            if (isInnerHEnabled || isInnerVEnabled)
            {
                btnAllInner.Enabled = true;
            }
            else
            {
                btnAllInner.Enabled = false;
            }
            if (isInnerHEnabled == false || getInnerBorder().getSA().isUnsureValue(InnerBorder.BORDER_H_COLOR) ||
                getInnerBorder().getSA().isUnsureValue(InnerBorder.BORDER_H_PENSTYLE) ||
                getInnerBorder().getSA().isUnsureValue(InnerBorder.BORDER_H_LINESTYLE) ||
                (getInnerBorder().getSA().getBorderLineStyle(InnerBorder.HORIZONTAL) == LineStyle.NULL_LINE))
            {
            }
            else
            {
            }
            if (isInnerVEnabled == false || getInnerBorder().getSA().isUnsureValue(InnerBorder.BORDER_V_COLOR) ||
                getInnerBorder().getSA().isUnsureValue(InnerBorder.BORDER_V_PENSTYLE) ||
                getInnerBorder().getSA().isUnsureValue(InnerBorder.BORDER_V_LINESTYLE) ||
                (getInnerBorder().getSA().getBorderLineStyle(InnerBorder.VERTICAL) == LineStyle.NULL_LINE))
            {
            }
            else
            {
            }
        }
        /// <summary>
        /// Redraws the preview on a fresh Graphics of the sample panel, disposed at the end.
        /// </summary>
        private void preView()
        {
            // Bit mask of outer edges to draw: left 0x1, top 0x2, right 0x4, bottom 0x8; for
            // example, with only top and left fully known the mask is 0x2 + 0x1 = 3.
            int drawFlag = 0;
            Graphics g = pnlSample.CreateGraphics();
            // The hidden pnlBorder only supplies geometry; at its designed place this rectangle is
            // 24, 24, 150 wide, 100 high inside the sample.
            Rectangle rect = new Rectangle(pnlBorder.Location.X,
                pnlBorder.Location.Y, pnlBorder.Width, pnlBorder.Height);
            // An edge enters the mask only when its color, pen and line are all known;
            // syncStyle4Paint has already set unsure edges to NULL_LINE in the paint style.
            if (sa.isUnsureValue(ShareStyleAttributes.BORDER_TOP_COLOR) ||
                sa.isUnsureValue(ShareStyleAttributes.BORDER_TOP_PENSTYLE) ||
                sa.isUnsureValue(ShareStyleAttributes.BORDER_TOP_LINESTYLE))
            {
            }
            else
            {
                drawFlag = drawFlag + 0x2;
            }
            if (sa.isUnsureValue(ShareStyleAttributes.BORDER_BOTTOM_COLOR) ||
                sa.isUnsureValue(ShareStyleAttributes.BORDER_BOTTOM_PENSTYLE) ||
                sa.isUnsureValue(ShareStyleAttributes.BORDER_BOTTOM_LINESTYLE))
            {
            }
            else
            {
                drawFlag = drawFlag + 0x8;
            }
            if (sa.isUnsureValue(ShareStyleAttributes.BORDER_LEFT_COLOR) ||
                sa.isUnsureValue(ShareStyleAttributes.BORDER_LEFT_PENSTYLE) ||
                sa.isUnsureValue(ShareStyleAttributes.BORDER_LEFT_LINESTYLE))
            {
            }
            else
            {
                drawFlag = drawFlag + 0x1;
            }
            if (sa.isUnsureValue(ShareStyleAttributes.BORDER_RIGHT_COLOR) ||
                sa.isUnsureValue(ShareStyleAttributes.BORDER_RIGHT_PENSTYLE) ||
                sa.isUnsureValue(ShareStyleAttributes.BORDER_RIGHT_LINESTYLE))
            {
            }
            else
            {
                drawFlag = drawFlag + 0x4;
            }
            // Inner lines are drawn only when the direction is enabled, all three inner attributes
            // are known and the line style is not NULL_LINE.
            if (isInnerHEnabled)
            {
                if (getInnerBorder().getSA().isUnsureValue(InnerBorder.BORDER_H_COLOR) ||
                    getInnerBorder().getSA().isUnsureValue(InnerBorder.BORDER_H_PENSTYLE) ||
                    getInnerBorder().getSA().isUnsureValue(InnerBorder.BORDER_H_LINESTYLE))
                {
                }
                else
                {
                    if (getInnerBorder().getSA().getBorderLineStyle(InnerBorder.HORIZONTAL) != LineStyle.NULL_LINE)
                    {
                        // These two renderer modes are off only for the inner-line draw and set
                        // back to true afterwards, so the outer-border draw below runs with them
                        // on.
                        br.setAutoSetMode(false);
                        br.setCalcFactor(false);
                        // Draws a zero-height line through the vertical middle; with the designed
                        // rectangle that is y = 24 + 100 / 2 = 74, spanning x 24 to 174.
                        br.draw(g, new Rectangle(rect.X, (rect.Height / 2) + rect.Y, rect.Width, 0),
                            new BorderRender.BorderInfo(InnerBorder.DRAW_H), getInnerBorder().getStyle());
                        br.setCalcFactor(true);
                        br.setAutoSetMode(true);
                    }
                }
            }
            if (getIsInnerVEnabled())
            {
                if (getInnerBorder().getSA().isUnsureValue(InnerBorder.BORDER_V_COLOR) ||
                    getInnerBorder().getSA().isUnsureValue(InnerBorder.BORDER_V_PENSTYLE) ||
                    getInnerBorder().getSA().isUnsureValue(InnerBorder.BORDER_V_LINESTYLE))
                {
                }
                else
                {
                    if (getInnerBorder().getSA().getBorderLineStyle(InnerBorder.VERTICAL) != LineStyle.NULL_LINE)
                    {
                        br.setCalcFactor(false);
                        br.setAutoSetMode(false);
                        // Zero-width line through the horizontal middle; with the designed
                        // rectangle that is x = 24 + 150 / 2 = 99, spanning y 24 to 124.
                        br.draw(g,
                            new Rectangle((rect.X + (rect.Width / 2)), rect.Y, 0, rect.Height),
                            new BorderRender.BorderInfo(InnerBorder.DRAW_V),
                            getInnerBorder().getStyle());
                        br.setCalcFactor(true);
                        br.setAutoSetMode(true);
                    }
                }
            }
            // The outer border is drawn last, so where it meets an inner line its pixels are the
            // ones left on top.
            br.draw(g, rect, new BorderRender.BorderInfo((int)drawFlag),
                StyleDesignerUtil.getStyle4Paint());
            g.Dispose();
        }
        private void initUnsurePen(Graphics g)
        {
        }

        /// <summary>
        /// 设置边框
        /// </summary>
        /// <param name="position">位置</param>
        /// <param name="isDraw">是否绘制</param>
        private void setBorder(Position position, Boolean isDraw)
        {
            // Drawing copies the current line control selection into both the edited attributes
            // and the shared paint attributes, keeping the two in step for the preview.
            if (isDraw)
            {
                this.sa.setBorderColor(position, this.SelectedColor);
                this.sa.setBorderPenStyle(position, this.SelectedPenStyle);
                this.sa.setBorderLineStyle(position, this.SelectedLineStyle);

                StyleDesignerUtil.getSa4Paint().setBorderColor(position, this.SelectedColor);
                StyleDesignerUtil.getSa4Paint().setBorderPenStyle(position, this.SelectedPenStyle);
                StyleDesignerUtil.getSa4Paint().setBorderLineStyle(position, this.SelectedLineStyle);
            }
            else
            {
                // Removal only sets the line style to NULL_LINE; the edge's color and pen style
                // stay as they were.
                this.sa.setBorderLineStyle(position, LineStyle.NULL_LINE);

                StyleDesignerUtil.getSa4Paint().setBorderLineStyle(position,
                    LineStyle.NULL_LINE);
            }
            // Rebuilds the paint style so the next preview sees the change.
            StyleDesignerUtil.refreshStyle4Paint();
        }
        private void setInnerBorder(Position position, Boolean isDraw)
        {
            // Inner lines are written only to the InnerBorder attributes; syncSA4Paint then pushes
            // them to its own paint style, which preView reads through getStyle.
            if (isDraw)
            {
                getInnerBorder().getSA().setBorderColor(
                    position, this.SelectedColor);
                getInnerBorder().getSA().setBorderPenStyle(
                    position, this.SelectedPenStyle);
                getInnerBorder().getSA().setBorderLineStyle(
                    position, this.SelectedLineStyle);
            }
            else
            {
                getInnerBorder().getSA().setBorderLineStyle(
                    position, LineStyle.NULL_LINE);
            }

            getInnerBorder().syncSA4Paint();
        }
        #region 属性方法

        /// <summary>
        /// 获得被选中的颜色
        /// </summary>
        private System.Drawing.Color SelectedColor
        {
            // Read live from the line control, so a border applied on click uses whatever color is
            // selected at that moment; the two properties below work the same way.
            get
            {
                return this.m_LineCtrl.getLineColor();
            }
        }

        /// <summary>
        /// 线型
        /// </summary>
        private PenStyle SelectedPenStyle
        {
            get
            {
                return this.m_LineCtrl.getPenStyle();
            }
        }


        /// <summary>
        /// 线条
        /// </summary>
        private LineStyle SelectedLineStyle
        {
            get
            {
                return this.m_LineCtrl.getLineStyle();
            }
        }


        /// <summary>
        /// 样品绘制的图面
        /// </summary>
        private Graphics SamplePanelGraphics
        {
            get
            {
                // Created once on first access and then reused from the cached field.
                if (this.m_SamplePanelGraphics == null)
                {
                    this.m_SamplePanelGraphics = this.pnlSample.CreateGraphics();
                }
                return this.m_SamplePanelGraphics;
            }
        }


        /// <summary>
        /// 获得线样式。如果是未决值，那么返回LineStyle.NULL_LINE。
        /// </summary>
        /// <param name="sa"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        private LineStyle GetLineStyle(StyleAttributes sa, Position pos)
        {
            // Defaults to NULL_LINE, which is also the result for a null attributes object.
            LineStyle lineStyle = LineStyle.NULL_LINE;
            if (sa == null) return lineStyle;

            int lineStyleIndex = ShareStyleAttributes.getBorderLineStyleIndex(pos);

            // An unsure line style is reported as NULL_LINE, so the toggle buttons treat an
            // undetermined edge as absent and a click adds the selected line rather than removing
            // it.
            bool isUnsure = sa.isUnsureValue(lineStyleIndex);
            if (!isUnsure)
            {
                lineStyle = sa.getBorderLineStyle(pos);
            }
            return lineStyle;
        }


        #endregion




        #region IStylePane 成员
        public Boolean getIsInnerHEnabled()
        {
            return this.isInnerHEnabled;
        }

        /// <summary>
        /// Changes only the flag; call showInnerValue, as setInnerSA does, to update the buttons.
        /// </summary>
        public void setInnerHEnabled(Boolean b)
        {
            this.isInnerHEnabled = b;
        }

        public Boolean getIsInnerVEnabled()
        {
            return this.isInnerVEnabled;
        }

        public void setInnerVEnabled(Boolean b)
        {
            this.isInnerVEnabled = b;
        }

        public InnerBorder getInnerBorder()
        {
            // Lazily creates the inner border so the getters and setters below never see null.
            if (innerBorder == null)
            {
                innerBorder = new InnerBorder();
            }
            return innerBorder;
        }

        public Boolean isInnerBorderChanged()
        {
            StyleAttributes newInnerSA = getInnerSA();
            // A null current inner attributes object counts as unchanged; otherwise the result is
            // whatever StyleAttributes.Equals reports against the baseline from setInnerSA.
            return newInnerSA != null ? !newInnerSA.Equals(this.oldinnersa) : false;
        }

        public void setInnerSA(StyleAttributes sa)
        {
            // The argument becomes the baseline, while the inner border receives what Styles.getSA
            // returns for it.
            this.oldinnersa = sa;
            getInnerBorder().setSA(Styles.getSA(sa));
            // 设置哪条边为可用
            this.showInnerValue();
        }

        public StyleAttributes getInnerSA()
        {
            return getInnerBorder().getSA();
        }

        /// <summary>
        /// Passes the two positions straight to the inner border.
        /// </summary>
        public void setInnerBorderConstant(Position h, Position v)
        {
            getInnerBorder().setConstant(h, v);
        }


        /// <summary>
        /// 设置当前面板的样式属性
        /// </summary>
        /// <param name="sa"></param>
        public void setSA(StyleAttributes sa)
        {
            // Stores the attributes, syncs the paint copy, then loads the line control from the
            // left edge, all with the flag raised.
            this.flagIsShowValueFireMe = true;
            this.sa = sa;
            this.syncStyle4Paint();
            this.showValue(true);
            this.flagIsShowValueFireMe = false;
        }

        #region 添加删除边框方法

        private void btnButtom_Click(object sender, EventArgs e)
        {
            // Toggles the bottom edge: an edge with a definite line is removed, while an absent or
            // unsure one gets the currently selected line.
            LineStyle lineStyle = GetLineStyle(sa, Position.BOTTOM);
            if (lineStyle != LineStyle.NULL_LINE)
            {
                setBorder(Position.BOTTOM, false);
            }
            else
            {
                setBorder(Position.BOTTOM, true);
            }
            // Refresh raises the sample panel's Paint event, which redraws the preview; every
            // handler below ends this way.
            this.pnlSample.Refresh();
        }

        private void btnTop_Click(object sender, EventArgs e)
        {
            LineStyle lineStyle = GetLineStyle(sa, Position.TOP);
            if (lineStyle != LineStyle.NULL_LINE)
            {
                setBorder(Position.TOP, false);
            }
            else
            {
                setBorder(Position.TOP, true);
            }
            this.pnlSample.Refresh();
        }

        /// <summary>
        /// Applies the selected line to both inner directions regardless of the enabled flags;
        /// preView still draws only the enabled ones.
        /// </summary>
        private void btnAllInner_Click(object sender, EventArgs e)
        {
            setInnerBorder(InnerBorder.HORIZONTAL, true);

            setInnerBorder(InnerBorder.VERTICAL, true);

            showInnerValue();
            this.pnlSample.Refresh();
        }

        /// <summary>
        /// Applies the selected line to all four outer edges and leaves the inner lines as they
        /// are.
        /// </summary>
        private void btnAllOuter_Click(object sender, EventArgs e)
        {
            setBorder(Position.TOP, true);
            setBorder(Position.BOTTOM, true);
            setBorder(Position.LEFT, true);
            setBorder(Position.RIGHT, true);

            showOutterValue();
            this.pnlSample.Refresh();
        }

        /// <summary>
        /// Clears all four outer edges and both inner lines; passing false leaves the line
        /// control's selection unchanged.
        /// </summary>
        private void btnNoLine_Click(object sender, EventArgs e)
        {
            setBorder(Position.TOP, false);
            setBorder(Position.BOTTOM, false);
            setBorder(Position.LEFT, false);
            setBorder(Position.RIGHT, false);
            setInnerBorder(InnerBorder.HORIZONTAL, false);
            setInnerBorder(InnerBorder.VERTICAL, false);

            showValue(false);
            this.pnlSample.Refresh();
        }

        private void btnLeft_Click(object sender, EventArgs e)
        {
            LineStyle lineStyle = GetLineStyle(sa, Position.LEFT);
            if (lineStyle != LineStyle.NULL_LINE)
            {
                setBorder(Position.LEFT, false);
            }
            else
            {
                setBorder(Position.LEFT, true);
            }
            this.pnlSample.Refresh();
        }

        private void btnRight_Click(object sender, EventArgs e)
        {
            LineStyle lineStyle = GetLineStyle(sa, Position.RIGHT);
            if (lineStyle != LineStyle.NULL_LINE)
            {
                setBorder(Position.RIGHT, false);
            }
            else
            {
                setBorder(Position.RIGHT, true);
            }
            this.pnlSample.Refresh();
        }

        private void btnInnerH_Click(object sender, EventArgs e)
        {
            StyleAttributes innerSA = getInnerBorder().getSA();
            // Inner toggles follow the same rule as the outer ones, read from the inner border's
            // attributes.
            LineStyle lineStyle = GetLineStyle(innerSA, InnerBorder.HORIZONTAL);
            if (lineStyle != LineStyle.NULL_LINE)
            {
                setInnerBorder(InnerBorder.HORIZONTAL, false);
            }
            else
            {
                setInnerBorder(InnerBorder.HORIZONTAL, true);
            }
            this.pnlSample.Refresh();
        }

        private void btnInnerV_Click(object sender, EventArgs e)
        {
            StyleAttributes innerSA = getInnerBorder().getSA();

            LineStyle lineStyle = GetLineStyle(innerSA, InnerBorder.VERTICAL);
            // Compares with Equals rather than != but keeps the same toggle rule as the horizontal
            // button.
            if (!(lineStyle.Equals(LineStyle.NULL_LINE)))
            {
                setInnerBorder(InnerBorder.VERTICAL, false);
            }
            else
            {
                setInnerBorder(InnerBorder.VERTICAL, true);
            }
            this.pnlSample.Refresh();
        }
        private void pnlSample_Paint(object sender, PaintEventArgs e)
        {
            // Ignores the event's own Graphics; preView makes and disposes its own for the sample
            // panel.
            this.preView();
        }
        #endregion







        #endregion
    }
}
