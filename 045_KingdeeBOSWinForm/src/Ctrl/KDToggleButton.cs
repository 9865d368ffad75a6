/*
 * DevExpress check button, which stays pressed or released after a click, behind IKDControl; its
 * caption comes from the "text" key of the JSON configuration.
 */
using System.Windows.Forms;

using DevExpress.XtraEditors;

using Kingdee.BOS.JSON;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.WinForm.Ctrl
{
    public class KDToggleButton : CheckButton, IKDControl
    {
        public void LoadSubConfig(JSONObject config)
        {
            this.Text = config["text"].ToString();
        }

        public Control GetControl() { return this; }
        
        public LocaleValue LocalText { get; set; }
    }
}
