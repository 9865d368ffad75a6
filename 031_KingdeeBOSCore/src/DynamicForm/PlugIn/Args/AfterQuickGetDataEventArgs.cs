using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 单据头选单依赖查询单按选中查询返回获取数据之后事件参数
    /// </summary>
    public class AfterQuickGetDataEventArgs : EventArgs
    {
    }
}
