/*
 * Wraps a DevExpress SimpleButton as an IKDControl whose caption comes from the configuration's
 * text entry.
 */
using System.Collections.Generic;
using Kingdee.BOS.JSON;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Kingdee.BOS.WinForm.Ctrl
{
    public class KDWorkButton : SimpleButton, IKDControl
    {
        #region IKDControl 成员

        public void LoadSubConfig(JSONObject config)
        {
            // Throws if config has no text entry or its value is null; otherwise the value's
            // ToString becomes the caption.
            base.Text = ((Dictionary<string, object>)config)["text"].ToString();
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
