/*
 * A panel that meets IKDControl without any settings of its own: LoadSubConfig ignores its config
 * and GetControl returns the panel itself.
 */
using Kingdee.BOS.JSON;
using System.Windows.Forms;

namespace Kingdee.BOS.WinForm.Ctrl
{
    /// <summary>
    /// 附件列表控件【单据详情界面使用】
    /// </summary>
    public class KDAttachmentList : DevExpress.XtraEditors.PanelControl, IKDControl
    {
        public void LoadSubConfig(JSONObject config)
        {
        }

        public System.Windows.Forms.Control GetControl()
        {
            return this;
        }

        public LocaleValue LocalText { get ; set ; }
    }
}
