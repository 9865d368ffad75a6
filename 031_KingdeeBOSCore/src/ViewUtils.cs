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

        /// <summary>
        /// 进度界面的表单标识: the tree names no progress form, so this id is chosen here.
        /// </summary>
        private const string ProcessFormId = "BOS_ProcessForm";

        /// <summary>
        /// 显示进度界面（模态）: it shows the progress the caller writes to the view's Session["ProcessRateValue"];
        /// closed runs when it is closed. Returns the show parameter used.
        /// </summary>
        public static DynamicFormShowParameter ShowProcessForm(IDynamicFormView view, Action<FormResult> closed, string caption)
        {
            DynamicFormShowParameter param = new DynamicFormShowParameter { FormId = ProcessFormId, Caption = caption };
            param.OpenStyle.ShowType = ShowType.Modal;
            view.ShowForm(param, closed);
            return param;
        }

        private static bool IsConsole(IDynamicFormView view)
        {
            return view.Context != null && view.BillBusinessInfo != null
                && !string.IsNullOrWhiteSpace(view.Context.ConsoleFormId)
                && string.Equals(view.BillBusinessInfo.GetForm().Id, view.Context.ConsoleFormId, StringComparison.OrdinalIgnoreCase);
        }
    }
}
