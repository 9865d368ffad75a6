/*
 * Containers for the form designer. KDPanel applies a config's text and margin, always drops its
 * border, and draws a dotted one-pixel outline only while IsDesign is true. KDOffice turns
 * IsDesign on in its constructor, so it shows the outline from creation. KDOtherCtl ignores its
 * config and draws the same outline unconditionally.
 */
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using DevExpress.XtraEditors;
using System.Drawing.Drawing2D;
using System.Drawing;
using Kingdee.BOS.JSON;


namespace Kingdee.BOS.WinForm.Ctrl
{
    /// <summary>
    /// 容器类的基类,会扩展成诸如Panel,工具栏等
    /// </summary>
    public class KDPanel : PanelControl, IKDControl, IKDContainer
    {
        public void LoadSubConfig(Kingdee.BOS.JSON.JSONObject config)
        {
            if (config.ContainsKey("text"))
            {
                this.Text = config.GetString("text");
            }
            // A margin equal to Padding.Empty counts as not configured, so the control keeps its
            // existing Margin.
            var margin = Utils.GetMargin(config);
            if (margin != Padding.Empty)
            {
                this.Margin = margin;
            }

            this.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
        }
        public Control GetControl()
        {
            return this;
        }

        public bool IsDesign { get; set; }

        /// <summary>
        /// 只有在设计模式时才画出虚线框
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (IsDesign)
            {
                Rectangle rectStartEdit = new Rectangle(new Point(0, 0), new Size(this.Width, this.Height));
                Pen dashPen = new Pen(Color.Black, 1);
                dashPen.DashStyle = DashStyle.Dot;
                // Width and height shrink by one because DrawRectangle with a one-pixel pen
                // reaches one pixel past the right and bottom edges, which would be clipped. For
                // example, a 100×40 panel gets a 99×39 rectangle at (0,0).
                Rectangle rect = new Rectangle(rectStartEdit.X, rectStartEdit.Y, rectStartEdit.Width - 1, rectStartEdit.Height - 1);
                e.Graphics.DrawRectangle(dashPen, rect);
            }
        }

        public LocaleValue LocalText { get; set; }
    }


    /// <summary>
    /// 占位类,仅仅在设计模式下才需要用,运行时不出现
    /// </summary>
    public class KDOffice : KDPanel
    {
        public KDOffice()
        {
            IsDesign = true;
        }
    }

    public class KDOtherCtl : XtraUserControl, IKDControl, IKDContainer
    {
        public void LoadSubConfig(Kingdee.BOS.JSON.JSONObject config)
        {

        }

        public Control GetControl()
        {
            return this;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            //画出一个控件的虚线框
            Rectangle rectStartEdit = new Rectangle(new Point(0, 0), new Size(this.Width, this.Height));
            Pen dashPen = new Pen(Color.Black, 1);
            dashPen.DashStyle = DashStyle.Dot;
            Rectangle rect = new Rectangle(rectStartEdit.X, rectStartEdit.Y, rectStartEdit.Width - 1, rectStartEdit.Height - 1);
            e.Graphics.DrawRectangle(dashPen, rect);
        }
        public LocaleValue LocalText { get; set; }
    }
}
