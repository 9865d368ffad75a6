/*
 * Describes how a form is opened (show type, open type, target control, cache id, source page id,
 * inline style and theme) and works out the show type for a view. GetShowType walks up from a view
 * through its parent views. It stops at the console form or at a view whose open parameters carry
 * an OpenStyle, and falls back to a default when the chain runs out.
 */
using System;
using Kingdee.BOS.Log;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// 单据表单打开方式
    /// </summary>
    [Serializable]
    public class OpenStyle
    {
        public OpenStyle()
        {
            this.ShowType = ShowType.Default;
            this.OpenType = OpenType.DefaultOpen;
        }

        /// <summary>
        /// 表单显示类型
        /// </summary>
        public ShowType ShowType { get; set; }

        /// <summary>
        /// 表单打开类型
        /// </summary>
        public OpenType OpenType { get; set; }

        /// <summary>
        /// 目标控件Key,业务协同工作台页签使用
        /// </summary>
        public string TagetKey { get; set; }

        #region 同界面打开 ,复制新建 等触发保存 ，会重新刷新功能导航
        /// <summary>
        /// 缓存标识 不为null 界面讲缓存数据
        /// </summary>
        public string CacheId { get; set; }


        /// <summary>
        /// 来源功能pageid
        /// </summary>
        public string FromPageId { get; set; }
        #endregion


        #region 单据样式
        /// <summary>
        /// 单据内嵌框架前端渲染css
        /// </summary>
        public StyleCss InlineStyleCss { get; set; }
        #endregion

        #region 单据主题

        public string FormTheme { get; set; }

        #endregion


        /// <summary>
        /// 获取单据表单需要打开的方式,需要配合单据的解析算法来获取
        /// </summary>
        /// <param name="view"></param>
        /// <param name="defaultShowType"></param>
        public static ShowType GetShowType(IDynamicFormView view, ShowType defaultShowType = ShowType.NonModal)
        {
            // Starts the walk at depth 1, using NonModal as the default unless the caller passes
            // another.
            return GetShowType(view, defaultShowType, 1);
        }

        /// <summary>
        /// 递归获取显示方式
        /// </summary>
        /// <param name="view"></param>
        /// <param name="defaultShowType"></param>
        /// <param name="depth"></param>
        /// <returns></returns>
        private static ShowType GetShowType(IDynamicFormView view, ShowType defaultShowType, int depth)
        {
            // Reached when the caller passes no view, or when the walk climbs past a view whose
            // ParentFormView is null.
            if (view == null)
            {
                return defaultShowType;
            }

            // The console form always shows as a main new tab page, whatever its open parameters
            // hold.
            if (view.BillBusinessInfo.GetForm().Id == view.Context.ConsoleFormId)
            {
                return ShowType.MainNewTabPage;
            }

            // When present, the custom parameter must hold an OpenStyle; a value of any other type
            // makes the cast below throw.
            object param = view.OpenParameter.GetCustomParameter("openstyle");
            if (param != null)
            {
                OpenStyle openStyle = (OpenStyle)param;

                ShowType showType = openStyle.ShowType;
                // Example: a view opened with ShowType.NewTabPage returns MainNewTabPage, while
                // any other stored show type is returned unchanged.
                if (showType == ShowType.NewTabPage)
                {
                    // 新页签显示，要求必须在主页签打开
                    showType = ShowType.MainNewTabPage;
                }

                return showType;
            }
            else
            {
                // When this view has no style, the parent view is asked instead, and
                // RecursionLimitUtils.Run bounds the climb using depth and a limit of 200.
                return RecursionLimitUtils.Run(ref depth, 200,
                 () => GetShowType(view.ParentFormView, defaultShowType, depth), null, null);
            }
        }
    }

    /// <summary>
    /// Margin strings for the inline form frame; the values are passed on as text, with no unit
    /// parsing here.
    /// </summary>
    [Serializable]
    public class StyleCss
    {
        /// <summary>
        /// 偏移量 如果权限提示覆盖工具条，单据内嵌框架销售出库
        /// </summary>
        public string MarginLeft { get; set; }


        /// <summary>
        /// 偏移量 如果权限提示覆盖工具条，单据内嵌框架销售出库
        /// </summary>
        public string MarginRight { get; set; }
    }
}
