/*
 * Exposes a large text editor's text as one Value property that reads and writes the value
 * property held in FormState.
 */
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
    /// <summary>
    /// 大文本编辑框属性类
    /// </summary>
    public class LargeTextEditor : Control
    {
        /// <summary>
        /// 获取编辑框文本, 设置编辑框文本
        /// </summary>
        public string Value
        {
            get
            {
                object propValue = FormState.GetControlProperty(this.ControlAppearance.Key, 0, "value");
                // If no value has been stored yet, the getter falls back to the control's Caption.
                if (propValue != null)
                    return propValue.ToString();
                //客户端初始化时，填写的是caption属性
                return (string)this.ControlAppearance.Caption;
            }
            set
            {
                // Null is stored as an empty string, so a later read returns "" instead of falling
                // back to the caption.
                FormState.SetControlProperty(this.ControlAppearance.Key, "value", value == null ? string.Empty : value);
            }
        }
    }
}
