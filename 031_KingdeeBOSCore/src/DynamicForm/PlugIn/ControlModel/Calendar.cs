/*
 * Sets a calendar control's icon by storing the given url under the "icon" property of its control
 * appearance in the form state.
 */
using Kingdee.BOS.Core.Metadata;


namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
    /// <summary>
    /// 自定义日历控件
    /// </summary>
    public class Calendar : Control
    {
        /// <summary>
        /// Ico图标的url
        /// </summary>
        public void SetIconUrl(string url)
        {
            this.FormState.SetControlProperty(this.ControlAppearance, "icon", url);
        }
    }
}
