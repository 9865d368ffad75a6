/*
 * Title whose height follows its text, painted as a dark gray band as wide as the text, with a
 * gray line under it across the control's full width.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Kingdee.BOS.JSON;

namespace Kingdee.BOS.WinForm.Ctrl{
	public class KDTitle : Control,IKDControl{
		public KDTitle(){
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.BackColor = Color.Transparent;
		}

        /// <summary>
        /// After every resize the height is reset to the measured text height plus 4 pixels,
        /// overriding any height set by the caller.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            using(Graphics g = this.CreateGraphics())
            this.Height =(int ) g.MeasureString(this.Text, this.Font).Height + 4;
        }

        public void LoadSubConfig(JSONObject config)
        {
            this.Text = config["text"].ToString();
        }

		public Control GetControl(){return this;}
		
		public LocaleValue LocalText { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Graphics g = e.Graphics;
            SizeF size = g.MeasureString(this.Text, this.Font);

            // The band is as wide as the text and 3 pixels taller; text measuring 60x14 gives a
            // 60x17 band and a line at y 16.
            int width = (int)size.Width; int height = (int)size.Height+3;
            Rectangle rr = new Rectangle(new Point(0, 0), new Size(width, height));
            SolidBrush brush = new SolidBrush(Color.DarkGray);
            g.FillRectangle(brush, rr);
            brush = new SolidBrush(this.ForeColor);
            TextRenderer.DrawText(e.Graphics, this.Text, this.Font, rr, this.ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            Pen pen = new Pen(Color.FromArgb(153, 156, 151));
            g.DrawLine(pen, 0, height - 1, this.Width, height - 1);
            brush.Dispose();
        }
	}
}
