/*
 * A control model for a two-dimensional panel. Each method forwards one value to the client,
 * either as a named property through SetControlProperty or as a method call through
 * InvokeControlMethod, keyed by the panel's appearance. Nothing is stored on this object, so these
 * methods only write values and never read them back.
 */
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.JSON;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
    /// <summary>
    /// 二维面板控件模型。
    /// </summary>
    public class DoublePanel : Control
    {
        /// <summary>
        /// 设置是否允许折叠
        /// </summary>
        /// <param name="allow">bool类型</param>
        public void SetAllowHideContent(bool allow)
        {
            this.FormState.SetControlProperty(this.ControlAppearance, "AllowHideContent", allow);
        }

        /// <summary>
        /// 设置界面背景图
        /// </summary>
        /// <param name="url">下层传下来的提供url的服务地址</param>
        public void SetBackGroundImage(string url)
        {
            this.FormState.SetControlProperty(this.ControlAppearance, "SourceUrl", url);
        }


        /// <summary>
        /// 设置背景颜色
        /// </summary>
        /// <param name="rgbstring">6位16进制颜色字符串</param>
        public void SetBackGroundColor(string rgbstring)
        {
            // The parameter notes a six-digit hex string; it is passed through without any check.
            this.FormState.SetControlProperty(this.ControlAppearance, "BackColor", rgbstring);
        }

        public void SetData(JSONObject data)
        {
            this.FormState.SetControlProperty(this.ControlAppearance, "Data", data);
        }

        public void SetHeight(int h)
        {
            // Height and width are sent as plain integers with no unit attached.
            this.FormState.SetControlProperty(this.ControlAppearance, "Height", h);
        }

        public void SetWidth(int w)
        {
            this.FormState.SetControlProperty(this.ControlAppearance, "Width", w);
        }

        public void ReplaceChildrenData(Kingdee.BOS.JSON.JSONObject data)
        {
            // ReplaceChildrenData and SetHTML invoke client methods with a one-element argument
            // array instead of setting properties.
            this.FormState.InvokeControlMethod(this.ControlAppearance, "ReplaceChildrenData", new object[] { data });
        }

        public void SetHTML(string html)
        {
            this.FormState.InvokeControlMethod(this.ControlAppearance, "html", new object[] {html })  ;
        }
    }
}
