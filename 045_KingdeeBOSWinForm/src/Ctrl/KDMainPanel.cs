/*
 * Plain borderless panel that takes its text from a JSON config and, when IsDesign is set, draws a
 * dotted black outline so its bounds stay visible without a border.
 */
using DevExpress.XtraEditors;
using Kingdee.BOS.JSON;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

namespace Kingdee.BOS.WinForm.Ctrl
{
    /// <summary>
    /// 普通面板
    /// </summary>
    public class KDMainPanel : PanelControl, IKDControl
    {

        public void LoadSubConfig(JSONObject config)
        {
            if (config.ContainsKey("text"))
            {
                this.Text = config.GetString("text");
            }
            // The border is removed on every config load, whether or not text is present.
            this.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
        }

        public Control GetControl()
        {
            return this;
        }


        public bool IsDesign { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (IsDesign)
            {
                Rectangle rectangle = new Rectangle(new Point(0, 0),
                      new Size(this.Width, this.Height));
                Pen pen = new Pen(Color.Black, 1);
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                // Width and height are reduced by one because DrawRectangle covers one extra
                // pixel; a 200 by 100 panel gets an outline from 0,0 to 199,99, which keeps the
                // right and bottom edges inside the control.
                Rectangle rectangle1 = new Rectangle(rectangle.X, rectangle.Y, rectangle.Width - 1, rectangle.Height - 1);
                e.Graphics.DrawRectangle(pen, rectangle1);
            }
        }

        public LocaleValue LocalText { get; set; }
    }

}
