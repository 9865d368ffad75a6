/*
 * Builds a panel with a title tab on top and a content area below it. The constructor creates an
 * internal header panel (a KDContainerTitle) docked to the top at 20 pixels high, and a public
 * ContentPanel that fills the rest, so child controls belong in ContentPanel rather than directly
 * in the container. Setting Text passes the caption to the header, which paints it as a slanted
 * tab. LoadSubConfig reads the title and margin from a JSON config.
 */
using DevExpress.XtraEditors;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;
using System.Drawing;
using System.Windows.Forms;

namespace Kingdee.BOS.WinForm.Ctrl
{
    /// <summary>
    /// 带标题表头的容器
    /// </summary>
    public class KDContainer : PanelControl, IKDControl, IKDContainer
    {
        /// <summary>
        /// 内容面版
        /// </summary>
        public PanelControl ContentPanel;

        /// <summary>
        /// 标题面版
        /// </summary>
        private PanelControl HeadPanel;

        /// <summary>
        /// 构建KDContainer
        /// </summary>
        public KDContainer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="config"></param>
        public void LoadSubConfig(JSONObject config)
        {
            if (config.ContainsKey("title"))
            {
                this.Text = config["title"].ToString();
            }
            // A margin equal to Padding.Empty counts as not configured, so the current Margin is
            // kept.
            System.Windows.Forms.Padding p = Utils.GetMargin(config);
            if (p != System.Windows.Forms.Padding.Empty)
            {
                this.Margin = p;
            }
        }

        /// <summary>
        /// 获取控件自身
        /// </summary>
        /// <returns></returns>
        public Control GetControl()
        {
            return this;
        }

        /// <summary>
        /// 获取或设置多语言文本
        /// </summary>
        public LocaleValue LocalText { get; set; }

        /// <summary>
        /// ContentPanel is added before HeadPanel because WinForms docks the later-added control
        /// first; this way the Top header claims its 20-pixel strip and the Fill panel gets only
        /// the area below it.
        /// </summary>
        private void InitializeComponent()
        {
            this.HeadPanel = new KDContainerTitle();
            this.ContentPanel = new PanelControl();
            ((System.ComponentModel.ISupportInitialize)(this.HeadPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ContentPanel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // HeadPanel
            // 
            this.HeadPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.HeadPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.HeadPanel.Location = new System.Drawing.Point(0, 0);
            this.HeadPanel.Name = "HeadPanel";
            this.HeadPanel.Size = new System.Drawing.Size(196, 20);
            this.HeadPanel.TabIndex = 0;
            // 
            // ContentPanel
            // 
            this.ContentPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.ContentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ContentPanel.Location = new System.Drawing.Point(20, 30);
            this.ContentPanel.Name = "ContentPanel";
            this.ContentPanel.Size = new System.Drawing.Size(100, 30);
            this.ContentPanel.TabIndex = 1;
            // 
            // KDContainer
            // 
            this.Controls.Add(this.ContentPanel);
            this.Controls.Add(this.HeadPanel);
            ((System.ComponentModel.ISupportInitialize)(this.HeadPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ContentPanel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }

        public override string Text
        {
            get
            {
                return base.Text;
            }
            // The header panel gets the same text so that its own OnPaint draws the new caption on
            // the tab.
            set
            {
                this.HeadPanel.Text = value;
                base.Text = value;
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }
        /// <summary>
        /// The group view info takes its caption from Text before base processing, so DevExpress
        /// drawing uses the same caption as the header.
        /// </summary>
        protected override void UpdateViewInfoProperties(DevExpress.Utils.Drawing.GroupObjectInfoArgs info)
        {
            info.Caption = this.Text;
            base.UpdateViewInfoProperties(info);
        }
    }

    /// <summary>
    /// Header strip that paints its Text on a light steel-blue tab with a slanted right edge
    /// instead of the default panel look.
    /// </summary>
    internal class KDContainerTitle : PanelControl
    {
        protected override void OnPaint(PaintEventArgs e)
        {
            // Example: text measured at 60.4 pixels gives nWidth 80, nRight 79 and nBottom 19, and
            // a bottom-right corner at x 60, so the right edge slopes from (79,0) to (60,19); the
            // fill is inset one or two pixels inside the top and side lines.
            SizeF sizeF = e.Graphics.MeasureString(this.Text, this.Font);
            int nWidth = (int)sizeF.Width + 20;
            int nHeight = 20;
            int nLeft = 0;
            int nTop = 0;

            int nRight = nLeft + nWidth - 1;
            int nBottom = nTop + nHeight - 1;

            int[] xArrPos = { nLeft, nRight, nRight - nHeight + 1, nLeft };
            int[] yArrPos = { nTop, nTop, nBottom, nBottom };

            SolidBrush backgroundBrush = new SolidBrush(Color.LightSteelBlue);

            e.Graphics.FillPolygon(backgroundBrush, new Point[]{ 
              new Point(xArrPos[0] + 1, yArrPos[0] + 2), 
              new Point(xArrPos[1] - 2, yArrPos[0] + 2), 
              new Point(xArrPos[2], yArrPos[2]), 
              new Point(xArrPos[0] + 1, yArrPos[2]) });

            SolidBrush borderBrush = new SolidBrush(Color.Gray);
            Pen borderPen = new Pen(borderBrush);

            e.Graphics.DrawLine(borderPen, xArrPos[0], yArrPos[0], xArrPos[1], yArrPos[1]);
            e.Graphics.DrawLine(borderPen, xArrPos[3], yArrPos[3], xArrPos[2], yArrPos[2]);
            e.Graphics.DrawLine(borderPen, xArrPos[2], yArrPos[2], xArrPos[1], yArrPos[1]);

            // The text box is the tab width clipped to the control width, so a caption wider than
            // the header is cut off at the control edge; text is centred vertically over the full
            // height.
            Rectangle rectangle = new Rectangle(new Point(0, 0),
                  new Size(nWidth > this.Width ? this.Width : nWidth, this.Height));
            Rectangle rectangle1 = new Rectangle(rectangle.X, rectangle.Y, rectangle.Width - 1, rectangle.Height - 1);
            TextRenderer.DrawText(e.Graphics, this.Text, this.Font, rectangle1, this.ForeColor, TextFormatFlags.VerticalCenter);
        }
    }
}
