/*
 * A KDColor whose members hide the base ones with new. Since IKDControl is not listed again here,
 * calls made through the interface still run KDColor's versions.
 */
using System.Windows.Forms;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.WinForm.Ctrl
{
    public class KDPopupColor : KDColor
    {
        public new void LoadSubConfig(JSONObject config)
        {
        }

        public new Control GetControl()
        {
            return this;
        }
    }
}
