/*
 * Composite list control: a 22-pixel top strip holding a ButtonEdit search box sits above a
 * KDFlowLayoutPanel that fills the remaining area and is exposed through ListView. The quick
 * filter strip is shown by default. It can be hidden through IsShowQuickFilter or the
 * isShowQKFilter config key.
 */
using Kingdee.BOS.JSON;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Kingdee.BOS.WinForm.Ctrl
{
    /// <summary>
    /// 综合和我的CS端 列表页面控件
    /// </summary>
    public class KDMobileListview : XtraUserControl, IKDControl
    {
        Panel pnlTop;
        KDFlowLayoutPanel listView;
        DevExpress.XtraEditors.ButtonEdit search;

        /// <summary>
        /// 默认是true
        /// </summary>
        public bool IsShowQuickFilter
        {
            get { return isshowquickfilter; }
            set { isshowquickfilter = value;
                // Docking skips a hidden control, so hiding the strip lets the list fill its
                // space.
                pnlTop.Visible = isshowquickfilter;
            }
        }
        private bool isshowquickfilter = true;
        public KDMobileListview()
        {
            InitPnl();
            BorderStyle = BorderStyle.FixedSingle;
        }

        public KDFlowLayoutPanel ListView
        {
            get { return listView; }
        }

        private void InitPnl()
        {
            pnlTop = new Panel();
            pnlTop.Dock = DockStyle.Top;
            pnlTop.Height = 22;

            search = new ButtonEdit();
            search.Dock = DockStyle.Fill;
            pnlTop.Controls.Add(search);

            listView = new KDFlowLayoutPanel();
            listView.Dock = DockStyle.Fill;

            // The list is added before the top strip so that docking places the strip first and
            // the list fills only what is left below it.
            this.Controls.Add(listView);
            this.Controls.Add(pnlTop);
        }
        public void LoadSubConfig(JSONObject config)
        {
            // Without the key the current setting is kept, which is shown unless it was changed
            // earlier.
            if (config.ContainsKey("isShowQKFilter"))
            {
                IsShowQuickFilter = config.GetBool("isShowQKFilter");
            }
        }

        public Control GetControl()
        {
            return this;
        }

        public LocaleValue LocalText { get; set; }
    }
}
