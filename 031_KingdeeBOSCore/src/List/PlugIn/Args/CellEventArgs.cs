using Kingdee.BOS.Core.DynamicForm;
using System.Collections.Generic;
using System.ServiceModel;

namespace Kingdee.BOS.Core.List.PlugIn.Args
{
    /// <summary>
    /// 列表单元格事件的事件参数类
    /// </summary>
    public class CellEventArgs : AbstractListArgs
    {
    }
}
