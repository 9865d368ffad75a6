/*
 * Shows a zoomed placeholder picture for a mobile chart or map in a form preview: xtype "kdmap"
 * gets the map image, and any other or missing xtype gets the histogram image.
 */
using System.Windows.Forms;
using Kingdee.BOS.JSON;
using Kingdee.BOS.WinForm.Properties;

namespace Kingdee.BOS.WinForm.Ctrl.MobileCtrl4Preview
{
    /// <summary>
    /// 移动表单预览中的图表/地图：显示示意图，位置和大小由预览构建器设置
    /// </summary>
    public class KDMobileChart4Preview : PictureBox, IKDControl
    {
        public KDMobileChart4Preview()
        {
            this.SizeMode = PictureBoxSizeMode.Zoom;
        }

        public void LoadSubConfig(JSONObject config)
        {
            this.Image = (config.GetValue<string>("xtype", "") == "kdmap") ? Resources.map : Resources.histogram;
        }

        public Control GetControl()
        {
            return this;
        }

        public LocaleValue LocalText { get; set; }
    }
}
