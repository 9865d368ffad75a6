/*
 * A button editor whose text-editing style is read from the "textEditStyle" config key.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Kingdee.BOS.Resource;
using DevExpress.XtraEditors.Controls;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.WinForm.Ctrl
{
    public class KDButtonEdit : DevExpress.XtraEditors.ButtonEdit, IKDControl
    {
        /// <summary>
        /// 用于加载普通控件的属性
        /// </summary>
        /// <param name="config"></param>
        public  void LoadSubConfig(JSONObject config)
        {
            int textEditStyle = 0;
            object textEditStyleValue;
            config.TryGetValue("textEditStyle", out textEditStyleValue);

            // If the key is missing, textEditStyleValue stays null and Convert.ToInt32 turns it
            // into 0, so the style becomes the TextEditStyles member whose value is 0.
            textEditStyle = Convert.ToInt32(textEditStyleValue);
            this.Properties.TextEditStyle = (TextEditStyles)textEditStyle;


        }

        public Control GetControl()
        {
            return this;
        }

        public LocaleValue LocalText { get; set; }
    }
}
