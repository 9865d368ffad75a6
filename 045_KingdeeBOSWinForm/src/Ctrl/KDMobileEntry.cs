/*
 * Flow layout panel subtype that adds nothing beyond KDFlowLayoutPanel and an empty constructor.
 */
using DevExpress.XtraEditors;
using System.Windows.Forms;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.WinForm.Ctrl
{
    public class KDMobileEntry : KDFlowLayoutPanel
    {
        public KDMobileEntry()
        {
        }
    }
}
