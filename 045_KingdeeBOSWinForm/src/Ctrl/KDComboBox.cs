/*
 * A combo box that adds the IKDControl members to ComboBoxEdit. Its config is ignored, so items
 * must be filled in by code elsewhere.
 */
using DevExpress.Data;
using DevExpress.XtraEditors;
using System.Windows.Forms;
using Kingdee.BOS.Resource;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.WinForm.Ctrl
{
    public class KDComboBox : DevExpress.XtraEditors.ComboBoxEdit, IKDControl
    {


        #region IKDControl 成员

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
        #endregion


    }
}
