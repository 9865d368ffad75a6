using System;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 导入保存数据之前事件参数
    /// </summary>
    public class BeforeSaveImportDataArgs : EventArgs
    {
    }
}
