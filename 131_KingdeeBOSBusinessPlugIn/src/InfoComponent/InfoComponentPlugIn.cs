/*
 * Base plug-in for embedded component forms. It exposes the hosting page's identity, which is read
 * again from the view's ParentFormView on every access.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn;

namespace Kingdee.BOS.Business.PlugIn.InfoComponent
{
    /// <summary>
    /// 信息组件（首页、工作中心等嵌入页签的小部件）表单插件的基类。
    /// 组件页就是普通的动态表单，派生类只重写动态表单插件的事件。
    /// </summary>
    public class InfoComponentPlugIn : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 承载组件的页面（首页、工作台）的页面标识；组件单独打开时为null
        /// </summary>
        public string ParentPageId
        {
            get
            {
                // View is checked before ParentFormView, so the result is also null before the
                // plug-in is bound to a view.
                return this.View == null || this.View.ParentFormView == null ? null : this.View.ParentFormView.PageId;
            }
        }

        /// <summary>
        /// 承载组件的页面的表单标识；组件单独打开时为null
        /// </summary>
        public string ParentFormId
        {
            get
            {
                // BillBusinessInfo is checked as well because GetForm() is reached through it.
                if (this.View == null || this.View.ParentFormView == null || this.View.ParentFormView.BillBusinessInfo == null)
                {
                    return null;
                }
                return this.View.ParentFormView.BillBusinessInfo.GetForm().Id;
            }
        }
    }
}
