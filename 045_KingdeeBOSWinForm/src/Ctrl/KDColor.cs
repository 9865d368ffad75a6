/*
 * A color editor that adds the IKDControl members to ColorEdit. It ignores config and returns
 * itself. KDPopupColor inherits these members.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.Utils;
using DevExpress.XtraEditors.Popup;
using Kingdee.BOS.Resource;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.WinForm.Ctrl
{
    public class KDColor : DevExpress.XtraEditors.ColorEdit, IKDControl
    {
        #region IKDControl 成员
        public void LoadSubConfig(JSONObject config)
        {
        }

        public Control GetControl()
        {
            return this;
        }

        public LocaleValue LocalText { get; set; }
        #endregion
    }
}
