/*
 * Exposes a DevExpress vertical grid as an IKDControl that ignores its sub-configuration and
 * returns itself as its WinForms control.
 */
using Kingdee.BOS.JSON;
using System.Windows.Forms;
using DevExpress.XtraVerticalGrid;

namespace Kingdee.BOS.WinForm.Ctrl
{ 
    public class KDVTable : VGridControl, IKDControl
    {
        #region IKDControl 成员

        public void LoadSubConfig(JSONObject config)
        {
        }

        public Control GetControl()
        { 
            return this;
        }

        #endregion

        #region IKDControl 成员

        public LocaleValue LocalText { get; set; }

        #endregion
    }
}
