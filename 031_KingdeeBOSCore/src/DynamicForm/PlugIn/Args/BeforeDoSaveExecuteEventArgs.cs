using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 执行操作系统检测验证之前事件参数
    /// </summary>
    public class BeforeDoSaveExecuteEventArgs : EventArgs
    {
    }
}
