/*
 * Plain radio button behind the IKDControl contract; LoadSubConfig is empty, so JSON configuration
 * sets nothing.
 */
using System.Windows.Forms;

using Kingdee.BOS.JSON;

namespace Kingdee.BOS.WinForm.Ctrl
{
    public class KDRadioButton : RadioButton, IKDControl
    {
        public void LoadSubConfig(JSONObject config)
        {
        }

        public Control GetControl() { return this; }
        
        public LocaleValue LocalText { get; set; }
    }
}
