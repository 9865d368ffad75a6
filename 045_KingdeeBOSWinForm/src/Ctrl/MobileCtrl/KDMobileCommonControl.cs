/*
 * A designer placeholder for mobile controls that shows a picture, scaled to fit on white, in
 * place of the real control. LoadSubConfig picks the picture from the config's xtype.
 */
using System.Drawing;
using System.Windows.Forms;
using Kingdee.BOS.JSON;
using Kingdee.BOS.WinForm.Properties;

namespace Kingdee.BOS.WinForm.Ctrl.MobileCtrl
{
    /// <summary>
    /// 移动端图表、地图、日历等控件在设计器中的占位显示：按 xtype 显示示意图
    /// </summary>
    public class KDMobileCommonControl : UserControl, IKDControl
    {
        private PictureBox pictureBox;

        private string _xtype = string.Empty;

        public KDMobileCommonControl()
        {
            this.pictureBox = new PictureBox();
            this.pictureBox.Dock = DockStyle.Fill;
            this.pictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox.BackColor = Color.White;
            this.Controls.Add(this.pictureBox);
        }

        public void LoadSubConfig(JSONObject config)
        {
            // A missing xtype reads as empty and gets the histogram picture; only the exact,
            // case-sensitive "kdmap" gets the map picture.
            this._xtype = config.GetValue<string>("xtype", "");
            // 地图显示地图示意图，其余（各类图表、日历）显示图表示意图
            this.pictureBox.Image = (this._xtype == "kdmap") ? Resources.map : Resources.histogram;
        }

        public Control GetControl()
        {
            return this;
        }

        public LocaleValue LocalText { get; set; }
    }
}
