/*
 * A keyword box made of a borderless TextBox inside a UserControl that paints its own solid
 * border. PlaceTextBox keeps the text box inset inside the border and centred vertically. It runs
 * on every layout and whenever BorderSize changes, while changing BorderColor only repaints.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Kingdee.BOS.WinForm.Ctrl.HelpCtrl
{
    /// <summary>
    /// 帮助中心的关键字输入框：无边框文本框外画一圈指定颜色、宽度的边框
    /// </summary>
    public class HelpSearchTextCtrl : UserControl
    {
        public TextBox txtKeyword;

        private Color _borderColor = Color.Silver;

        private int _borderSize = 1;

        public HelpSearchTextCtrl()
        {
            this.txtKeyword = new TextBox();
            this.txtKeyword.BorderStyle = BorderStyle.None;
            this.txtKeyword.Name = "txtKeyword";
            this.Controls.Add(this.txtKeyword);
            this.Layout += (s, e) => this.PlaceTextBox();
        }

        public Color BorderColor
        {
            get { return this._borderColor; }
            set { this._borderColor = value; this.Invalidate(); }
        }

        public int BorderSize
        {
            get { return this._borderSize; }
            set { this._borderSize = value; this.PlaceTextBox(); this.Invalidate(); }
        }

        private void PlaceTextBox()
        {
            // The inset is the border width plus 4 pixels per side. With BorderSize 1 and width
            // 200, the box starts at 5 and is 190 wide. Max stops the width and top from going
            // negative in a small control.
            int inner = this._borderSize + 4;
            this.txtKeyword.Left = inner;
            this.txtKeyword.Width = System.Math.Max(0, this.Width - inner * 2);
            this.txtKeyword.Top = System.Math.Max(0, (this.Height - this.txtKeyword.Height) / 2);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // A BorderSize of zero or less draws no border.
            if (this._borderSize > 0)
            {
                ControlPaint.DrawBorder(e.Graphics, this.ClientRectangle,
                    this._borderColor, this._borderSize, ButtonBorderStyle.Solid,
                    this._borderColor, this._borderSize, ButtonBorderStyle.Solid,
                    this._borderColor, this._borderSize, ButtonBorderStyle.Solid,
                    this._borderColor, this._borderSize, ButtonBorderStyle.Solid);
            }
        }
    }
}
