using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 分录求和处理事件参数
    /// </summary>
    public class EntrySumEventArgs : EventArgs
    {
    }
}
