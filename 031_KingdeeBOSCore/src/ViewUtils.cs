using System;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Core
{
    /// <summary>
    /// 视图辅助方法
    /// </summary>
    public static class ViewUtils
    {
        /// <summary>
        /// 视图的业务对象标识 ("" for no view)
        /// </summary>
        public static string GetFormId(this IDynamicFormView view)
        {
            if (view == null)
            {
                return string.Empty;
            }
            if (view.OpenParameter != null && !string.IsNullOrWhiteSpace(view.OpenParameter.FormId))
            {
                return view.OpenParameter.FormId;
            }
            return view.BillBusinessInfo != null ? view.BillBusinessInfo.GetForm().Id : string.Empty;
        }

        /// <summary>
        /// 主控台页面视图: the view itself or the nearest parent that is the console form; null when none.
        /// </summary>
        public static IDynamicFormView GetMainEditPageView(this IDynamicFormView view)
        {
            IDynamicFormView current = view;
            while (current != null)
            {
                if (IsConsole(current))
                {
                    return current;
                }
                current = current.ParentFormView;
            }
            return null;
        }

        /// <summary>
        /// 父视图是否主控台
        /// </summary>
        public static bool IsParentViewConsole(IDynamicFormView view)
        {
            return view != null && view.ParentFormView != null && IsConsole(view.ParentFormView);
        }

        private static bool IsConsole(IDynamicFormView view)
        {
            return view.Context != null && view.BillBusinessInfo != null
                && !string.IsNullOrWhiteSpace(view.Context.ConsoleFormId)
                && string.Equals(view.BillBusinessInfo.GetForm().Id, view.Context.ConsoleFormId, StringComparison.OrdinalIgnoreCase);
        }
    }
}
