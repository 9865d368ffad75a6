/*
 * Lets plug-in code change a button's look at run time. Each method writes one value into the form
 * state under a fixed property name, against the button's appearance object. Nothing is read back,
 * checked or validated here.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.Metadata.EntityElement;

using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
    public class Button : Control
    {
        /// <summary>
        /// 设置按钮图标样式，建议加在INIT事件中。
        /// </summary>
        /// <param name="url">样式类，如"overflow_1"</param>
        public void SetIconClass(string url)
        {
            // The property-name strings are what gets recorded, so their exact spelling and casing
            // must not change.
            FormState.SetControlProperty(ControlAppearance, "iconCls", url);
        }

        /// <summary>
        /// 设置按钮图标图片url，建议使用图片需要加在INIT事件中。
        /// </summary>
        /// <param name="url">图片url，如"../c_136"</param>
        public void SetIconUrl(string url)
        {
            FormState.SetControlProperty(ControlAppearance, "icon", url);
        }

        /// <summary>
        /// 设置按钮图片，建议使用图片需要加在INIT事件中。
		///  <para>配置视图布局：设置按钮的图片</para>
		///  <para>前提条件：抬头菜单的切换方式为风格切换</para>
        /// </summary>
        /// <param name="url">图片地址</param>
        public void SetImageUrl(string url)
        {
            FormState.SetControlProperty(ControlAppearance, "ImageUrl", url);
        }

        /// <summary>
        /// 设置按钮key
        /// </summary>
        /// <param name="styleKey">key</param>

        public void SetStyleKey(string styleKey)
        {
            // These calls pass the appearance object itself to SetControlProperty, whereas
            // ComboFieldEditor passes its Key.
            FormState.SetControlProperty(ControlAppearance, "StyleKey", styleKey);
        }

        /// <summary>
        /// 配置视图布局：设置按钮的副文本
        /// </summary>
        public void SetViceText(string viceText)
        {
            FormState.SetControlProperty(ControlAppearance, "ViceText", viceText);
        }

        public void SetTextIcon(string viceText)
        {
            // Writes its argument to TextIcon, not ViceText, despite the parameter's name.
            FormState.SetControlProperty(ControlAppearance, "TextIcon", viceText);
        }
    }
}
