/*
 * A multi-line memo editor used as a generated form control; it reads nothing from its
 * configuration and returns itself as the control.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.WinForm.Ctrl
{
    /// <summary>
    /// 大文本（提示）控件：多行文本编辑
    /// </summary>
    public class KDLargeTextField : MemoEdit, IKDControl
    {
        public void LoadSubConfig(JSONObject config)
        {
        }

        public Control GetControl()
        {
            return this;
        }

        public LocaleValue LocalText { get; set; }
    }
}
