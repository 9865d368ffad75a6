/*
 * Separator, 2 pixels high by default, painted as a dotted gray outline around its whole area.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

using Kingdee.BOS.JSON;

namespace Kingdee.BOS.WinForm.Ctrl
{    
    public class KDSeparator : Control, IKDControl
    {
        public void LoadSubConfig(JSONObject config)
        {
        }

        public KDSeparator()
        {
            this.Height = 2;
        }

        /// <summary>
        /// Only forwards to the base handler; resizing adds no behaviour.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Rectangle rrrr = new Rectangle(new Point(0, 0), new Size(this.Width, this.Height));
            Pen pen = new Pen(Color.FromArgb(153, 156, 151), 1.0f);
            pen.DashStyle = DashStyle.Dot;

            // Width and height shrink by 1 because DrawRectangle paints one pixel past the given
            // size; at the default height of 2 both lines fill the two rows.
            Rectangle rectangle = new Rectangle(rrrr.X, rrrr.Y, rrrr.Width - 1, rrrr.Height - 1);
            e.Graphics.DrawRectangle(pen, rectangle);
        }

        public Control GetControl() { return this; }
        public LocaleValue LocalText { get; set; }
    }
}
