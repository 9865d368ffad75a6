/*
 * A multi-select combo box built on CheckedComboBoxEdit that joins IKDControl. It ignores config
 * and returns itself.
 */
using Kingdee.BOS.Resource;
using DevExpress.XtraEditors;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.WinForm.Ctrl
{
    public class KDMultiComboBox : CheckedComboBoxEdit,IKDControl
    {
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
