/*
 * A button editor that joins the IKDControl contract. It ignores config, but LoadSubConfig is
 * virtual so subclasses can read settings.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.WinForm.Ctrl
{
    public class KDFileUpdate : DevExpress.XtraEditors.ButtonEdit, IKDControl
    {
        public virtual void LoadSubConfig(JSONObject config)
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
    }
}
