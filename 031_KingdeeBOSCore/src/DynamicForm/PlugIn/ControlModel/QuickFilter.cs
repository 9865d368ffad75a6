/*
 * Filter grid variant that can set its expanded state and its filter fields as control properties.
 * FilterFields takes any object as given.
 */
namespace Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel
{
    public class QuickFilter : FilterGrid
    {
        /// <summary>
        /// 设置过滤器是否展开
        /// </summary>
        public void SetIsExpanded(bool expanded)
        {
            this.FormState.SetControlProperty(this.ControlAppearance, "IsExpanded", expanded);
        }

        public void SetFilterFields(object value)
        {
            this.FormState.SetControlProperty(this.ControlAppearance, "FilterFields", value);
        }
    }
}
