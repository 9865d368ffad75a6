/*
 * Keeps the left, center and right parts of one header or footer position, each in its own
 * RichTextBox, so that plain text and RTF are two views of the same content. ToString gives a
 * display label from the caption or, failing that, from the three texts.
 */
using System.Linq;
using System.Text;
using Kingdee.BOS.WinForm.GARTEDOR20Lib;

namespace Kingdee.BOS.WinForm.SoldeRelCtl
{
    /// <summary>
    /// 页眉页脚设置对象（一个位置(左中右)对象）
    /// </summary>
    internal class HeaderAndFooterEnumItem
    {
        /// <summary>
        /// Each box is the only store for its part. The Text and RTF properties below read and
        /// write the same control, so setting one changes what the other returns.
        /// </summary>
        private System.Windows.Forms.RichTextBox _rtxtLeft;
        private System.Windows.Forms.RichTextBox _rtxtRight;
        private System.Windows.Forms.RichTextBox _rtxtCenter;

        internal HeaderAndFooterEnumItem()
        {
            _rtxtLeft = new System.Windows.Forms.RichTextBox();
            _rtxtCenter = new System.Windows.Forms.RichTextBox();
            _rtxtRight = new System.Windows.Forms.RichTextBox();
        }
        /// <summary>
        /// 左文本
        /// </summary>
        internal string LeftText
        {
            get { return _rtxtLeft.Text; }
            set { _rtxtLeft.Text = value; }
        }
        /// <summary>
        /// 左富文本
        /// </summary>
        internal string LeftRTF
        {
            get { return _rtxtLeft.Rtf; }
            set { _rtxtLeft.Rtf = value; }
        }
        /// <summary>
        /// 中文本
        /// </summary>
        internal string CenterText
        {
            get { return _rtxtCenter.Text; }
            set { _rtxtCenter.Text = value; }
        }
        /// <summary>
        /// 中富文本
        /// </summary>
        internal string CenterRTF
        {
            get { return _rtxtCenter.Rtf; }
            set { _rtxtCenter.Rtf = value; }
        }
        /// <summary>
        /// 右文本
        /// </summary>
        internal string RightText
        {
            get { return _rtxtRight.Text; }
            set { _rtxtRight.Text = value; }
        }
        /// <summary>
        /// 右富文本
        /// </summary>
        internal string RightRTF
        {
            get { return _rtxtRight.Rtf; }
            set { _rtxtRight.Rtf = value; }
        }
        /// <summary>
        /// 标题
        /// </summary>
        internal string Caption { get; set; }

        /// <summary>
        /// 重写ToString方法
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // A non-blank caption wins. Otherwise the non-blank parts are joined with " , ": left
            // "A", a blank center and right "B" give "A , B", and all blank gives an empty string.
            if (!string.IsNullOrWhiteSpace(this.Caption))
            {
                return this.Caption;
            }

            StringBuilder sb = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(this.LeftText))
            {
                sb.Append(this.LeftText);
            }
            if (!string.IsNullOrWhiteSpace(this.CenterText))
            {
                // The separator is added only when something was already appended, so a lone
                // center or right text gets no leading comma.
                sb.AppendFormat("{0}{1}", sb.Length > 0 ? " , " : "", this.CenterText);
            }
            if (!string.IsNullOrWhiteSpace(this.RightText))
            {
                sb.AppendFormat("{0}{1}", sb.Length > 0 ? " , " : "", this.RightText);
            }

            return sb.ToString();
        }
    }
}
