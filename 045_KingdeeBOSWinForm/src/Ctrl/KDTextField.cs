/*
 * Text box controls configured from JSON. KDTextField masks input with '*' when the config's xtype
 * is passwordbox. KDMobileListField runs that check, then takes its initial text from the config
 * and fixes its height and margin for a mobile list search field.
 */
using DevExpress.XtraEditors;
using Kingdee.BOS.JSON;
using System.Windows.Forms;


namespace Kingdee.BOS.WinForm.Ctrl
{
    /// <summary>
    /// 文本框
    /// </summary>
    public class KDTextField : TextEdit, IKDControl
    {
        /// <summary>
        /// 加载控件配置
        /// </summary>
        public virtual void LoadSubConfig(JSONObject config)
        {
            // Only a non-empty config with xtype passwordbox changes anything, and masking is
            // never turned off again here.
            if (config.Count > 0 && config["xtype"].ToString() == "passwordbox")
            {
                //只要是文本框输入类型控件，它就是在在textcontrol类中实现，它的子类是BaseEdit类，它有一个Properties属性
                Properties.PasswordChar = '*';
            }
        }

        /// <summary>
        /// 获取控件本身
        /// </summary>
        /// <returns></returns>
        public virtual Control GetControl()
        {
            return this;
        }

        /// <summary>
        /// 获取或设置多语言文本
        /// </summary>
        public virtual LocaleValue LocalText { get; set; }
    }

    /// <summary>
    /// 移动端,列表页面模糊查询框
    /// </summary>
    public class KDMobileListField : KDTextField
    {
        public override void LoadSubConfig(JSONObject config)
        {
            base.LoadSubConfig(config);
            // Text is set only when the key exists and holds a non-null value; otherwise the
            // current text stays.
            if (config.ContainsKey("text") && config["text"] != null)
            {
                this.Text = config["text"].ToString();
            }
            //让KDMobileListField不再具有自动缩放特性，也许是这个原因导致高度小于一定像素后显示不全（暂时无法解释原因）
            this.Properties.AutoHeight = false;
            //保证KDMobileListField上下左右没有边距
            this.Margin = new System.Windows.Forms.Padding(1);
        }

    }
}
