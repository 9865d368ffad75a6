/*
 * Shows client message boxes through XtraMessageBox. When the caller leaves them out, the
 * overloads supply an OK button and a localized default caption.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.WinForm
{
    /// <summary>
    /// 客户端提示框（标题缺省为“系统提示”）
    /// </summary>
    public static class KDMessageBox
    {
        private static string DefaultCaption
        {
            // The caption is looked up again on every call rather than stored.
            get { return ResManager.LoadKDString("系统提示", "002427030007486", SubSystemType.WinForm, new object[0]); }
        }

        public static DialogResult Show(string text)
        {
            return Show(text, DefaultCaption, MessageBoxButtons.OK);
        }

        public static DialogResult Show(string text, string caption)
        {
            return Show(text, caption, MessageBoxButtons.OK);
        }

        public static DialogResult Show(string text, MessageBoxButtons buttons)
        {
            return Show(text, DefaultCaption, buttons);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            return XtraMessageBox.Show(text, caption, buttons);
        }
    }
}
