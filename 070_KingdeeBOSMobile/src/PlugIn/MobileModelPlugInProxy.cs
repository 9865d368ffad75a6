using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;

namespace Kingdee.BOS.Mobile.PlugIn
{
    /// <summary>
    /// 模型层的事件代理类
    /// </summary>
    public class MobileModelPlugInProxy : DynamicFormModelPlugInProxy
    {
    }
}
