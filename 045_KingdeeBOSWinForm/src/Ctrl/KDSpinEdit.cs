/*
 * A user control holding a "-" button docked left and a "+" button docked right, each 30 pixels
 * wide. No click handlers or value are attached, and the IKDControl members return the control
 * itself and keep the size unchanged.
 */
using Kingdee.BOS.JSON;
using System.Windows.Forms;

namespace Kingdee.BOS.WinForm.Ctrl
{
    /// <summary>
    /// 微调控件
    /// </summary>
    public class KDSpinEdit : UserControl, IKDControl
    {
        public KDSpinEdit()
        {
            Button btnLeft = new Button();
            btnLeft.Text = "-";
            btnLeft.Width = 30;
            Button btnRight = new Button();
            btnRight.Text = "+";
            btnRight.Width = 30;
            this.Controls.Add(btnLeft);
            this.Controls.Add(btnRight);
            btnLeft.Dock = DockStyle.Left;
            btnRight.Dock = DockStyle.Right;
            // Assigns the control its own current width and height, so the size does not change.
            this.Size = new System.Drawing.Size(this.Width, this.Height);
        }

        public virtual void LoadSubConfig(JSONObject config)
        {
            this.Size = new System.Drawing.Size(this.Width, this.Height);
        }

        public virtual Control GetControl()
        {
            return this;
        }

        public virtual LocaleValue LocalText { get; set; }

    }
}
