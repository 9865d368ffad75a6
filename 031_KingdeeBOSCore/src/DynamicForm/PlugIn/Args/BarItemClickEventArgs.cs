using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 用户单击菜单中某一功能项时事件的参数。
    /// </summary>
    /// <remarks></remarks>
    public class BarItemClickEventArgs : EventArgs
    {
        /// <summary>
        /// 初始化功能菜单单击事件参数
        /// </summary>
        /// <param name="menuId">菜单标识</param>
        /// <param name="barItemKey">功能项标识符</param>
        public BarItemClickEventArgs(string menuId, string parentKey, string barItemKey)
        {
            // The constructor takes parentKey before barItemKey, so callers must pass the
            // arguments in that order.
            MenuId = menuId;
            BarItemKey = barItemKey;
            ParentKey = parentKey;
        }

        /// <summary>
        /// 功能项标识符
        /// </summary>
        public string BarItemKey { get; private set; }

        /// <summary>
        /// 菜单标识符
        /// </summary>
        public string MenuId { get; private set; }

        /// <summary>
        /// 是否拦截以后的操作
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// 父菜单项key
        /// </summary>
        public string ParentKey { get; private set; }
    }
}
