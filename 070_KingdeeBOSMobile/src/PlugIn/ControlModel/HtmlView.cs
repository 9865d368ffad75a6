/*
 * Control model for a rich-text view, which renders HTML by pushing code into a custom control
 * property.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Mobile.DataEnties;

namespace Kingdee.BOS.Mobile.PlugIn.ControlModel
{
    /// <summary>
    /// 富文本控件
    /// </summary>
    public class HtmlView : Control
    {
        /// <summary>
        /// 渲染富文本内容
        /// </summary>
        /// <param name="code">html代码</param>
        public void Html(HtmlCode code)
        {
            // Sets the htmlCode custom property to the given object without checking it.
            this.SetCustomPropertyValue("htmlCode", code);
        }

    }
}
