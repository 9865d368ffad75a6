/*
 * Label controls that take their text from a JSON config. KDLinkButton reuses the label loading
 * and then restyles itself as a blue, underlined, borderless link.
 */
using Kingdee.BOS.JSON;
using System.Windows.Forms;
using System.Drawing;

namespace Kingdee.BOS.WinForm.Ctrl
{
    /// <summary>
    /// 标签控件
    /// </summary>
    public class KDLabel : Label, IKDControl
    {
        /// <summary>
        /// 加载控件配置
        /// </summary>
        public virtual void LoadSubConfig(JSONObject config)
        {
            Text = config.GetString("text");
        }

        /// <summary>
        /// 获取控件本身
        /// </summary>
        /// <returns></returns>
        public Control GetControl()
        {
            return this;
        }

        /// <summary>
        /// 获取或设置多语言文本
        /// </summary>
        public LocaleValue LocalText { get; set; }
    }
    /// <summary>
    /// 链接按钮
    /// </summary>
    public class KDLinkButton : KDLabel, IKDControl
    {
        /// <summary>
        /// Because KDLinkButton lists IKDControl again, interface calls map to its own GetControl
        /// and LocalText, which hide the label's versions; a LocalText set through a KDLabel
        /// reference is a separate property from the one used through the interface.
        /// </summary>
        public override void LoadSubConfig(JSONObject config)
        {
            base.LoadSubConfig(config);
            this.ForeColor = Color.Blue;
            this.BorderStyle = System.Windows.Forms.BorderStyle.None;
            // The new font keeps the current family and size, but its style becomes underline
            // only, so a bold font loses its bold.
            this.Font = new Font(this.Font, FontStyle.Underline);

        }

        /// <summary>
        /// 获取控件本身
        /// </summary>
        /// <returns></returns>
        public new Control GetControl()
        {
            return this;
        }

        /// <summary>
        /// 获取或设置多语言文本
        /// </summary>
        public new LocaleValue LocalText { get; set; }
    }
}
