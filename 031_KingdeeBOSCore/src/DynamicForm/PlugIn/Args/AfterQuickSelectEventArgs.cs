using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 快捷选单后事件参数（弃用，保留以免影响编译）
    /// </summary>
    public class AfterQuickSelectEventArgs : EventArgs
    {
    }
}
