using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 导入时收集失败信息之前事件参数
    /// </summary>
    public class ImportDataBeforeCollectFailInfoArgs : EventArgs
    {
    }
}
