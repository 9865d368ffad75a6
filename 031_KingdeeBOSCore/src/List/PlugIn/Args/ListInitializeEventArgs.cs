/*
 * Passes the list open parameter to plug-ins during list initialization. The constructor stores
 * the given object, and the read-only property returns that same reference for the whole event.
 */
using Kingdee.BOS.Core.DynamicForm;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.Core.List.PlugIn.Args
{
    /// <summary>
    /// 列表初始化事件事件参数类
    /// </summary>
    public class ListInitializeEventArgs : AbstractListArgs
    {

        private ListOpenParameter paramter;

        public ListInitializeEventArgs(ListOpenParameter paramter)
        {
            this.paramter = paramter;
        }

        /// <summary>
        /// 列表打开参数
        /// 可通过此对象修改相关参数，影响随后的列表显示
        /// </summary>
        public ListOpenParameter Paramter
        {
            get { return paramter; }
        }
    }
}
