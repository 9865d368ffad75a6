/*
 * A plain panel that joins the IKDControl contract: it ignores its config, returns itself as the
 * control, and keeps a localized text value.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Kingdee.BOS.Resource;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.WinForm.Ctrl
{
    public class KDAccessoryPanel : PanelControl, IKDControl
    {
        public void LoadSubConfig(JSONObject config)
        {
        }

        public Control GetControl()
        {
            return this;
        }

        public LocaleValue LocalText
        {
            get;
            set;
        }
    }
}
