/*
 * Common base for list plug-in event arguments; it derives from EventArgs and adds no members.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.List.PlugIn.Args
{
    /// <summary>
    /// 列表插件事件参数基类
    /// </summary>
    public abstract class AbstractListArgs : System.EventArgs
    {
        protected AbstractListArgs()
        {
        }
    }
}
