/*
 * Shows a label beside a hosted control in a mobile preview layout. LoadSubConfig builds that
 * control from the config's "item" object through the preview factory when its xtype is a preview
 * type, and otherwise falls back to the base loader. OnPaint draws the label in the band spanned
 * by the first child control, and mouse-move handling is turned off.
 */
using System.Text;
using System.Drawing;
using Kingdee.BOS.JSON;
using Kingdee.BOS.WinForm.Ctrl.MobilePreviewCtrl;
using System.Windows.Forms;

namespace Kingdee.BOS.WinForm.Ctrl.MobileCtrl4Preview
{
    public class KDMobileItemContainer4Preview : KDItemContainer
    {

        protected override void OnPaint(PaintEventArgs e)
        {
            // Check boxes and radio buttons get no label painted here.
            if (this.Control is KDCheckBox || this.Control is KDRadioButton)
            {
                return;
            }
            Graphics g = e.Graphics;
            int Width = this.LabelWidth;
            // A LabelWidth of zero means the width is measured from the text: a 40 px string gives
            // 41, then 35 after the trim below.
            if (this.LabelWidth == 0)
            {
                Size s = g.MeasureString(this.LabelText, this.Font).ToSize();
                Width = s.Width + 1;
            }
            Rectangle TextRect = new Rectangle(new Point(0, 0), new Size(Width, this.Height));
            SolidBrush sb = new SolidBrush(this.ForeColor);

            //修复列线不显示底边
            int borderDot = 0;
            // The band ends at the first child's bottom, one pixel higher without a frame; child
            // bottom 30 and height 24 give Y 6 and height 24 with a frame, or Y 5 and height 24
            // without.
            if (!this.DrawControlFrame)
            {
                borderDot = this.Controls[0].Bounds.Bottom - 1;
            }
            else
            {
                borderDot = this.Controls[0].Bounds.Bottom;
            }
            TextRect.Y = borderDot - this.Controls[0].Height;
            TextRect.Height = borderDot - TextRect.Y;

            //宽度修正
            TextRect.Width = TextRect.Width - 6;
            // The underline format takes one pixel off the bottom of the text band.
            if ((int)(this.TextFormat & TextFormatValue.Underline) != 0)
            {
                TextRect.Height -= 1;
            }

            TextRenderer.DrawText(e.Graphics, this.LabelText, this.Font, TextRect, this.ForeColor, TextFormatFlags.Bottom | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);

            sb.Dispose();
        }
        /// <summary>
        /// An empty override, so the base mouse-move handling never runs.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
        }
        public override void LoadSubConfig(JSONObject config)
        {
            JSONObject item = (JSONObject)config["item"];
            string xtype = item.GetString("xtype");
            if (KDMobileCtl4PreviewSpeical.IsKDMobileCtl4PreviewXtype(xtype))
            {
                this.BeginInit();
                this.LabelText = config["labelText"].ToString();
                if (config.ContainsKey("width"))
                {
                    this.Width = config.GetInt("width");
                }
                this.LabelWidth = config.GetInt("labelWidth");
                this.Control = KDMobileControlFatory4Preview.GetInstance().CreateControl(item);
                // An explicit height is applied only when autoheight is present and false, and the
                // control is then given that same height.
                if (config.ContainsKey("autoheight"))
                {
                    this.AutoHeight = config.GetBool("autoheight");
                    if (config.ContainsKey("height") && !this.AutoHeight)
                    {
                        this.Height = config.GetInt("height");
                        ((KDMobileTextField4Preview)Control).AutoSize = this.AutoHeight;
                        this.Control.Height = this.Height;
                    }
                }
                ((KDMobileTextField4Preview)Control).TextAlign = ContentAlignment.MiddleLeft;
                this.EndInit();
            }
            else
            {
                // Other xtypes keep the base loading path.
                base.LoadSubConfig(config);
            }
        }
    }
}
