/*
 * A button editor used for file upload. It only turns off automatic height, so the height set by
 * layout is kept, and it ignores config.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.WinForm.Ctrl
{
    /// <summary>
    /// 当前控件继承自  DevExpress按钮编辑，所包含属性都可用。
    /// </summary>
    public class KDFileUpload : DevExpress.XtraEditors.ButtonEdit, IKDControl
    {
        public KDFileUpload()
        {
            // With AutoHeight off, the editor keeps whatever Height is assigned instead of growing
            // to fit its font.
            this.Properties.AutoHeight = false;
        }

        public void LoadSubConfig(Kingdee.BOS.JSON.JSONObject config)
        {
        }

        public System.Windows.Forms.Control GetControl()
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
