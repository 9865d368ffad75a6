/*
 * Event data that carries, after a dynamic quick-filter field is created, its display object and
 * its quick-filter record; both can be replaced by a handler.
 */
using Kingdee.BOS.Core.CommonFilter;
using System;

namespace Kingdee.BOS.Core.List.PlugIn.Args
{
    public class AfterCreateFilterFieldEventArgs : EventArgs
    {
        /// <summary>
        /// 已经初始化过的动态快捷过滤字段显示对象
        /// </summary>
        public FilterObject FilterObject { get; set; }

        /// <summary>
        /// 当前过滤字段对象。当状态寄存器中有此快捷过滤字段的记录时，值为状态寄存器中的记录，否则等同于 FilterObject
        /// </summary>
        public QuickFilterObject QuickFilterObject { get; set; }
    }
}
