/*
 * Transparent control that paints only a rectangular outline, inset by its padding, in a border
 * colour that defaults to gray.
 */
using System.Drawing;
using System.Windows.Forms;

using Kingdee.BOS.JSON;

namespace Kingdee.BOS.WinForm.Ctrl
{
    public class KDRect : Control, IKDControl
    {
        public void LoadSubConfig(JSONObject config)
        {
        }

        public KDRect()
        {
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.BackColor = Color.Transparent;
        }

        private Color _penColor = Color.Gray;
        public Color BorderColor
        {
            get { return _penColor; }
            set { _penColor = value; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Graphics g = e.Graphics;
            Rectangle rrr = this.Bounds;

            // Edges are inset by Padding, and 1 is subtracted from width and height so the right
            // and bottom lines land on the last visible pixel; a 100x50 control with padding 2 on
            // every side gets lines from x 2 to 97 and y 2 to 47.
            Padding p = this.Padding;
            int left = p.Left;
            int right = rrr.Width - 1 - p.Right;
            int bottom = rrr.Height - 1 - p.Bottom;
            int top = p.Top;

            Pen pen = new Pen(_penColor);
            g.DrawLine(pen, left, bottom, right, bottom);
            g.DrawLine(pen, left, top, left, bottom);
            g.DrawLine(pen, left, top, right, top);
            g.DrawLine(pen, right, top, right, bottom);
        }

        public Control GetControl() { return this; }
        public LocaleValue LocalText { get; set; }
    }
}
